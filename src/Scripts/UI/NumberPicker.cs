/*
 * Builds a horizontal list of maxNumber cells and centres it on currentNumber, which is 1-based: 3
 * centres index 2.
 */
using UnityEngine;

public class NumberPicker : MonoBehaviour
{
    public UICenterOnChild m_uiCenterOnChild;

	[SerializeField] private MXStaticList m_list;


    public void ShowNumberScroll(int currentNumber, int maxNumber)
    {
        m_list.Create(maxNumber, 180, null, ListType.Horizontal);

        m_uiCenterOnChild.CenterOn(m_list.GetItem(currentNumber -1).transform);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    
}
