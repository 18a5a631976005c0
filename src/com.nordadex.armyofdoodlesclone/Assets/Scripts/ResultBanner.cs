/*
 * Fills a result banner with text, an optional icon and an optional press handler, then slides it
 * in.
 */
using UnityEngine;
using UnityExtensions;

public class ResultBanner : MonoBehaviour
{
	public void Set(string text, int direction, string icon = "", string buttonAction = "", MonoBehaviour target = null)
	{
		this.m_text.text = text;
		if (!string.IsNullOrEmpty(icon))
		{
			this.m_icon.SetSprite(icon, true, 0);
		}
		if (!string.IsNullOrEmpty(buttonAction))
		{
			// Clears first so repeated Set calls leave one handler, which calls the method named
			// buttonAction on target.
			this.m_trigger.onPress.Clear();
			this.m_trigger.onPress.Add(new EventDelegate(target, buttonAction));
		}
		// Direction 0 slides in from the left; any other value slides in from the right.
		if (direction == 0)
		{
			this.m_animation.Play("ResultBannerLeftin");
		}
		else
		{
			this.m_animation.Play("ResultBannerRightin");
		}
	}

	[SerializeField]
	private UILabel m_text;

	[SerializeField]
	private UISprite m_icon;

	[SerializeField]
	private UIEventTrigger m_trigger;

	[SerializeField]
	private Animation m_animation;
}
