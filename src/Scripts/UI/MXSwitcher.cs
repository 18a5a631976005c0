using UnityEngine;

// An on/off switch: shows its "on" object or its "off" object.
public class MXSwitcher : MonoBehaviour
{
	[SerializeField]
	private GameObject m_on;

	[SerializeField]
	private GameObject m_off;

	public bool Enabled {
		set {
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
