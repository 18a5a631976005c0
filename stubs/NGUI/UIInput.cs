// Stand-in for NGUI's UIInput: a text field's value and whether it has the keyboard focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    [SerializeField] private string m_value = string.Empty;

    public string value
    {
        get { return m_value; }
        set { m_value = value ?? string.Empty; }
    }

    public bool isSelected { get; set; }
}
