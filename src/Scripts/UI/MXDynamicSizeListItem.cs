using UnityEngine;

// An item of an MXDynamicSizeList: its size along the list (m_size, or m_expandedSize while expanded),
// its list (set by the list) and its index there (set by InitItem).
public class MXDynamicSizeListItem : MonoBehaviour
{
	[SerializeField]
	protected int m_size = 100;

	[SerializeField]
	protected int m_expandedSize = 100;

	protected internal MXDynamicSizeList m_list;
	protected internal int m_index;
	protected internal bool m_expanded;

	public virtual int GetCurrentSize()
	{
		return m_expanded ? m_expandedSize : m_size;
	}

	public virtual void InitItem(int index)
	{
		m_index = index;
	}

	public virtual void UpdateItem()
	{
	}
}
