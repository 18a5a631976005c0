/*
 * Keeps one sprite in a group showing the selected image and the rest the unselected one.
 * SelectButton reads the index from the clicked object's name, applies it and raises
 * OnButtonSelected.
 */
using System;
using UnityEngine;
using UnityExtensions;

public class RadioButtonGroup : MonoBehaviour 
{
	[SerializeField] private UISprite[] m_radioButtonSprite;
	[SerializeField] private string m_selectedSpriteName;
	[SerializeField] private string m_unSelectedSpriteName;

    public MXAction<int> OnButtonSelected;

	private int m_selectedButtonIndex;
	
	void Awake()
	{
		SetSelectedButton(m_selectedButtonIndex);
	}
	
	public void SelectButton()
	{
		int index = Int32.Parse(UIEventTrigger.current.name);
		
		SetSelectedButton(index);

        OnButtonSelected.InvokeEvent(index);
	}
	
	public void SetSelectedButton(int index)
	{
		// Index -1 passes this check and leaves every sprite unselected; any other out-of-range
		// value is ignored.
		if(index < -1 || index > m_radioButtonSprite.Length - 1)
		{
			return;
		}
		
		m_selectedButtonIndex = index;
		
		for(int i = 0, length = m_radioButtonSprite.Length; i < length; i++)
		{
			m_radioButtonSprite[i].spriteName = i == index ? m_selectedSpriteName : m_unSelectedSpriteName;
		}
	}

	public int GetSelectedButtonIndex()
	{
		return m_selectedButtonIndex;
	}
}
