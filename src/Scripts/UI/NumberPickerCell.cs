/*
 * Labels each list cell with its zero-based index plus one.
 */
using UnityEngine;
using UnityExtensions;

public class NumberPickerCell : MXStaticListItem
{

	[SerializeField] private UILabel m_number;

    public override void UpdateContent ()
	{
        m_number.text = (m_index + 1).ToString();

    }
}
