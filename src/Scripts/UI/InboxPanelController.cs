using UnityEngine;
using UnityExtensions;

// The detail page of a news (inbox) message.
public class InboxPanelController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_description;

	public void SetContent(InboxMessage message)
	{
		m_description.text = message.description.FixForArabic();
	}
}
