using System.Collections.Generic;
using UnityEngine;

// A list of items that each tell their size, cloned from the template child and laid out one after the other
// along the list type's axis (item 0 at the origin); resizing or expanding an item lays the list out again.
public class MXDynamicSizeList : MonoBehaviour
{
	[SerializeField]
	private GameObject m_template;

	private List<MXDynamicSizeListItem> m_items = new List<MXDynamicSizeListItem>();
	private ListType m_type;

	public object DataList { get; private set; }

	public int Count {
		get { return m_items.Count; }
	}

	public void Create(int count, object data, ListType type)
	{
		DataList = data;
		m_type = type;
		foreach (MXDynamicSizeListItem old in m_items)
			Destroy(old.gameObject);
		m_items.Clear();
		m_template.SetActive(false);

		for (int i = 0; i < count; i++) {
			GameObject obj = Instantiate(m_template);
			obj.name = i.ToString();
			obj.transform.parent = transform;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			MXDynamicSizeListItem item = obj.GetComponent<MXDynamicSizeListItem>();
			item.m_list = this;
			item.InitItem(i);
			item.UpdateItem();
			m_items.Add(item);
		}
		Reposition();
	}

	public GameObject GetItem(int index)
	{
		return m_items[index].gameObject;
	}

	public void UpdateItem(int index)
	{
		m_items[index].UpdateItem();
		Reposition();
	}

	public void ToggleExpansion(GameObject obj)
	{
		MXDynamicSizeListItem item = obj.GetComponent<MXDynamicSizeListItem>();
		item.m_expanded = !item.m_expanded;
		item.UpdateItem();
		Reposition();
	}

	private void Reposition()
	{
		float position = 0f;
		for (int i = 0; i < m_items.Count; i++) {
			if (i > 0)
				position += (m_items[i - 1].GetCurrentSize() + m_items[i].GetCurrentSize()) / 2f;
			m_items[i].transform.localPosition = m_type == ListType.Horizontal ? new Vector3(position, 0f, 0f) : new Vector3(0f, -position, 0f);
		}
	}
}
