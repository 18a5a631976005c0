using UnityEngine;

// An item of an MXStaticList; m_index is its place in the list (and in the list's DataList).
public class MXStaticListItem : MonoBehaviour
{
	protected internal int m_index;

	public virtual void UpdateContent()
	{
	}
}
