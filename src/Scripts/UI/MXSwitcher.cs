using UnityEngine;

// An on/off switch: shows its "on" object or its "off" object.
public class MXSwitcher : MonoBehaviour
{
	[SerializeField]
	private GameObject m_on;

	[SerializeField]
	private GameObject m_off;

	private bool m_enabled;

	public bool Enabled {
		get { return m_enabled; }
		set {
			m_enabled = value;
			m_on.SetActive(value);
			m_off.SetActive(!value);
		}
	}

	public void On()
	{
		Enabled = true;
	}

	public void Off()
	{
		Enabled = false;
	}
}
