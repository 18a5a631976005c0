/*
 * Share popup: Init fills the title, editable message and screenshot preview; OnShare sends the
 * screenshot as PNG bytes, named after the title, with the message through the Facebook service.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityExtensions;

public class SharePopupController : PopupController
{
	public void Init(string title, string initialString, Texture2D screenshot, MXAction callback)
	{
		this.m_title.text = title;
		this.m_input.value = initialString;
		this.m_input.isSelected = true;
		this.m_texture = screenshot;
		this.m_callback = callback;
		this.m_screenshot.SetTexture(screenshot, false);
	}

	public void OnShare()
	{
		Service.Get<FacebookService>().PostPhoto(this.m_texture.EncodeToPNG(), string.Format("{0}.png", this.m_title.text), this.m_input.value);
	}

	public void OnSubmit()
	{
		// Strips line breaks and tabs from the message on submit.
		this.m_input.value = Regex.Replace(this.m_input.value, "\\n|\\r|\\t", string.Empty);
	}

	[SerializeField]
	private UITexture m_screenshot;

	[SerializeField]
	private UIInput m_input;

	[SerializeField]
	private UILabel m_title;

	private Texture2D m_texture;

	private MXAction m_callback;
}
