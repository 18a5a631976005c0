using System.Collections.Generic;
using UnityEngine;

// A list of equally sized items, cloned from the template child and laid out along the list type's axis.
public class MXStaticList : MonoBehaviour
{
	[SerializeField]
	private GameObject m_template;

	private List<GameObject> m_items = new List<GameObject>();

	// data: no item of the game's lists reads it.
	public void Create(int count, int itemSize, object data, ListType type)
	{
		foreach (GameObject old in m_items)
			Destroy(old);
		m_items.Clear();
		m_template.SetActive(false);

		for (int i = 0; i < count; i++) {
			GameObject item = Instantiate(m_template);
			item.name = i.ToString();
			item.transform.parent = transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = type == ListType.Horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			MXStaticListItem listItem = item.GetComponent<MXStaticListItem>();
			listItem.m_index = i;
			item.SetActive(true);
			listItem.UpdateContent();
			m_items.Add(item);
		}
	}

	public GameObject GetItem(int index)
	{
		return m_items[index];
	}

	public int GetIndex(GameObject item)
	{
		return m_items.IndexOf(item);
	}
}
