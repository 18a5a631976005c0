/*
 * Drives a tutorial overlay. The public Highlight methods, called from outside, switch highlight
 * frames, a pointing finger and text boxes on and off, placing them from the control layout and
 * screen size. OnProcced handles every tap by running the step for m_status, which the Highlight
 * and ClickOn methods set, so each tap matches the box being shown. Callers read progress through
 * IsSwipeCoinsClicked and IsTutorialCompleted, and the watch-video step closes the popup.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class HowToPlayPopupController : PopupController
{
	private enum Status
	{
		TextBox1,
		TextBox2,
		TextBox3,
		TextBox,
		WatchVideo
	}

	[SerializeField]
	private GameObject m_highlight1;

	[SerializeField]
	private GameObject m_highlight2;

	[SerializeField]
	private GameObject m_highlight3;

	[SerializeField]
	private GameObject m_finger;

	[SerializeField]
	private GameObject m_textBox;

	[SerializeField]
	private UILabel m_textLabel;

	[SerializeField]
	private GameObject m_textBox1;

	[SerializeField]
	private GameObject m_textBox2;

	[SerializeField]
	private GameObject m_textBox3;

	[SerializeField]
	private BoxCollider m_inputer;

	/// <summary>
	/// Cleared by HighlightSwipeTimer and set by ClickOnTextBox3.
	/// </summary>
	private bool m_swipeCoinsClicked;

	private bool m_completedShown;

	private bool m_furyShown;

	private bool m_tutorialCompleted;

	/// <summary>
	/// Suffix of the Tutorial_Weapon_ text key, advanced after each use. If the calls run as paper
	/// at tutorial step 0, then ClickOnTextBox2, scissor and rock, the labels show key 1-3, then 2,
	/// then 3.
	/// </summary>
	private int m_textIndex = 1;

	/// <summary>
	/// Never initialised, so it starts at TextBox1, the first enum member.
	/// </summary>
	private Status m_status;

	private void Awake()
	{
		// The numbered boxes start hidden; HighlightRPSButton, ClickOnTextBox1 and
		// HighlightSwipeTimer each show one.
		this.m_textBox1.SetActive(false);
		this.m_textBox2.SetActive(false);
		this.m_textBox3.SetActive(false);
	}

	/// <summary>
	/// Frames the button of the given weapon type plus a matching area near x 450, points the
	/// finger at the button and shows its text. Type -1 hides these, and any other value only hides
	/// m_highlight3.
	/// </summary>
	public void HighlightRPSButton(int type)
	{
		// On taller screens every button-row y value moves down by 128.
		int tallerOffset = (!Utilities.IsTaller) ? 0 : 128;
		// Example with ScreenWidth 1920: leftControlX is -960 + 176 = -784 and rightControlX is
		// 960 - 836 = 124. Paper, scissor and rock sit at +0, +330 and +660 from these.
		float leftControlX = -AspectRatio.ScreenWidth / 2f + 506f - 330f;
		float rightControlX = AspectRatio.ScreenWidth / 2f - 506f - 330f;
		if (type == RPS.Paper.ToInt())
		{
			this.m_highlight1.SetActive(true);
			this.m_highlight2.SetActive(true);
			this.m_finger.SetActive(true);
			// Example with ScreenHeight 1080: topOffset is 540 + 185 = 725 and bottomOffset is
			// 355. Scissor and rock use 4 and -24 in place of 30, mirrored by highlight2 y values
			// of -4 and 24 against -30 here.
			float topOffset = AspectRatio.ScreenHeight / 2f + 30f + 150f + 5f;
			float bottomOffset = AspectRatio.ScreenHeight - topOffset;
			// The center layout uses fixed x positions instead of values from screen width.
			if (PlayerStatus.ControlType == ButtonControl.Left)
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(leftControlX, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(leftControlX + 160f, -555f - tallerOffset, 0f);
			}
			else if (PlayerStatus.ControlType == ButtonControl.Center)
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(-555f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(-400f, -555f - tallerOffset, 0f);
			}
			else
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(rightControlX, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(rightControlX + 160f, -555f - tallerOffset, 0f);
			}
			this.m_highlight2.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(450f, -30f, 0f), new Vector4(0f, 0f, 0f, bottomOffset));
			// At tutorial step 0 the first numbered box replaces the shared box, and the finger
			// moves to it, overriding the position just set; m_textIndex is not advanced.
			if (GameStatus.TutorialStep == 0)
			{
				this.m_textBox1.SetActive(true);
				this.m_textBox1.transform.localPosition = new Vector3(450f, 345f, 0f);
				this.m_finger.transform.localPosition = new Vector3(645f, 210f, 0f);
			}
			else
			{
				this.m_textBox.SetActive(true);
				this.m_textBox.transform.localPosition = new Vector3(425f, -265f, 0f);
				this.m_textLabel.text = Text.Get(string.Format("Tutorial_Weapon_{0}", this.m_textIndex++)).FixForArabic();
			}
		}
		else if (type == RPS.Scissor.ToInt())
		{
			this.m_highlight1.SetActive(true);
			this.m_highlight2.SetActive(true);
			this.m_finger.SetActive(true);
			this.m_textBox.SetActive(true);
			float topOffset = AspectRatio.ScreenHeight / 2f + 4f + 150f + 5f;
			float bottomOffset = AspectRatio.ScreenHeight - topOffset;
			if (PlayerStatus.ControlType == ButtonControl.Left)
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(leftControlX + 330f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(leftControlX + 330f + 160f, -555f - tallerOffset, 0f);
			}
			else if (PlayerStatus.ControlType == ButtonControl.Center)
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(-221f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(-75f, -555f - tallerOffset, 0f);
			}
			else
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(rightControlX + 330f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(rightControlX + 330f + 160f, -555f - tallerOffset, 0f);
			}
			this.m_highlight2.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(450f, -4f, 0f), new Vector4(0f, 0f, 0f, bottomOffset));
			this.m_textBox.transform.localPosition = new Vector3(425f, -265f, 0f);
			this.m_textLabel.text = Text.Get(string.Format("Tutorial_Weapon_{0}", this.m_textIndex++)).FixForArabic();
		}
		else if (type == RPS.Rock.ToInt())
		{
			this.m_highlight1.SetActive(true);
			this.m_highlight2.SetActive(true);
			this.m_finger.SetActive(true);
			this.m_textBox.SetActive(true);
			float topOffset = AspectRatio.ScreenHeight / 2f - 24f + 150f + 5f;
			float bottomOffset = AspectRatio.ScreenHeight - topOffset;
			if (PlayerStatus.ControlType == ButtonControl.Left)
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(leftControlX + 660f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(leftControlX + 660f + 160f, -555f - tallerOffset, 0f);
			}
			else if (PlayerStatus.ControlType == ButtonControl.Center)
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(111f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(256f, -555f - tallerOffset, 0f);
			}
			else
			{
				this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(rightControlX + 660f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, topOffset, 0f));
				this.m_finger.transform.localPosition = new Vector3(rightControlX + 660f + 160f, -555f - tallerOffset, 0f);
			}
			this.m_highlight2.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(450f, 24f, 0f), new Vector4(0f, 0f, 0f, bottomOffset));
			this.m_textBox.transform.localPosition = new Vector3(425f, -265f, 0f);
			this.m_textLabel.text = Text.Get(string.Format("Tutorial_Weapon_{0}", this.m_textIndex++)).FixForArabic();
		}
		else if (type == -1)
		{
			this.m_highlight1.SetActive(false);
			this.m_highlight2.SetActive(false);
			this.m_finger.SetActive(false);
			this.m_textBox.SetActive(false);
		}
		// Runs for every type, so the watch-video highlight is cleared here.
		this.m_highlight3.SetActive(false);
	}

	/// <summary>
	/// Frames the fury button with an all-zero margin vector. It shows the release text when
	/// charged; otherwise it shows the reminder and sets m_furyShown.
	/// </summary>
	public void HighlighFuryButton(bool isFuryCharged = false)
	{
		int tallerOffset = (!Utilities.IsTaller) ? 0 : 128;
		// With ScreenWidth 1920 these are 750 and -750, so the Left layout puts this button at
		// positive x and the else branch at negative x.
		float leftControlX = AspectRatio.ScreenWidth / 2f - 210f;
		float rightControlX = -AspectRatio.ScreenWidth / 2f + 210f;
		this.m_highlight2.SetActive(false);
		this.m_highlight1.SetActive(true);
		this.m_highlight3.SetActive(false);
		this.m_finger.SetActive(true);
		this.m_textBox.SetActive(true);
		// m_inputer is enabled only for the uncharged reminder.
		this.m_inputer.enabled = !isFuryCharged;
		if (PlayerStatus.ControlType == ButtonControl.Left)
		{
			this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(leftControlX, -500f - tallerOffset, 0f), new Vector4(0f, 0f, 0f, 0f));
			if (isFuryCharged)
			{
				this.m_finger.transform.localPosition = new Vector3(leftControlX + 120f, -563f - tallerOffset, 0f);
				this.m_textLabel.text = Text.Get("Tutorial_Fury_Release").FixForArabic();
			}
			else
			{
				this.m_finger.transform.localPosition = new Vector3(867f, -395f, 0f);
				this.m_textLabel.text = Text.Get("Tutorial_Fury_Reminder").FixForArabic();
				this.m_furyShown = true;
			}
			this.m_textBox.transform.localPosition = new Vector3(425f, -265f, 0f);
		}
		else if (PlayerStatus.ControlType == ButtonControl.Center)
		{
			this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(523f, -500f - tallerOffset, 0f), new Vector4(0f, 0f, 0f, 0f));
			if (isFuryCharged)
			{
				this.m_finger.transform.localPosition = new Vector3(668f, -553f - tallerOffset, 0f);
				this.m_textLabel.text = Text.Get("Tutorial_Fury_Release").FixForArabic();
			}
			else
			{
				this.m_finger.transform.localPosition = new Vector3(867f, -395f, 0f);
				this.m_textLabel.text = Text.Get("Tutorial_Fury_Reminder").FixForArabic();
				this.m_furyShown = true;
			}
			this.m_textBox.transform.localPosition = new Vector3(425f, -265f, 0f);
		}
		else
		{
			this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(new Vector3(rightControlX, -500f - tallerOffset, 0f), new Vector4(0f, 0f, 0f, 0f));
			if (isFuryCharged)
			{
				this.m_finger.transform.localPosition = new Vector3(rightControlX + 120f, -553f - tallerOffset, 0f);
				this.m_textLabel.text = Text.Get("Tutorial_Fury_Release").FixForArabic();
			}
			else
			{
				this.m_finger.transform.localPosition = new Vector3(85f, -395f, 0f);
				this.m_textLabel.text = Text.Get("Tutorial_Fury_Reminder").FixForArabic();
				this.m_furyShown = true;
			}
			// Only this layout puts the text box at negative x.
			this.m_textBox.transform.localPosition = new Vector3(-425f, -265f, 0f);
		}
	}

	/// <summary>
	/// Shows the third numbered box and clears the swipe flag, and sets m_status so that the next
	/// tap runs ClickOnTextBox3.
	/// </summary>
	public void HighlightSwipeTimer()
	{
		this.m_highlight1.SetActive(true);
		this.m_highlight2.SetActive(false);
		this.m_highlight3.SetActive(false);
		this.m_highlight1.GetComponent<NinePartHighlighter>().SetHighlight(Vector3.zero, Vector3.zero);
		this.m_textBox3.SetActive(true);
		this.m_textBox3.transform.localPosition = 410f * Vector3.right;
		this.m_finger.SetActive(true);
		this.m_finger.transform.localPosition = new Vector3(646f, -135f, 0f);
		this.m_swipeCoinsClicked = false;
		this.m_status = Status.TextBox3;
		this.m_inputer.enabled = true;
	}

	/// <summary>
	/// Hides every overlay at once; ShowHighlightCoroutine brings back highlight3 and the finger
	/// 0.3 seconds later. The next tap in this state starts the video and closes the popup.
	/// </summary>
	public void HighlighForWatchVideo(Vector3 position)
	{
		this.m_inputer.enabled = true;
		this.m_highlight1.SetActive(false);
		this.m_highlight2.SetActive(false);
		this.m_highlight3.SetActive(false);
		this.m_textBox.SetActive(false);
		this.m_finger.SetActive(false);
		this.m_status = Status.WatchVideo;
		this.StartTask(this.ShowHighlightCoroutine());
	}

	/// <summary>
	/// Sets m_completedShown, so the next ClickOnTextBox tap swaps this box for the uncharged fury
	/// reminder.
	/// </summary>
	public void ShowComplete()
	{
		this.m_textBox.SetActive(true);
		this.m_textBox.transform.localPosition = Vector3.zero;
		this.m_textLabel.text = Text.Get("Tutorial_Congrats").FixForArabic();
		this.m_finger.SetActive(true);
		this.m_finger.transform.localPosition = new Vector3(550f, -140f, 0f);
		this.m_completedShown = true;
	}

	/// <summary>
	/// Reached only when m_status is TextBox. The first tap after ShowComplete turns into the fury
	/// reminder, and the tap after that reminder marks the tutorial completed and disables
	/// m_inputer; any other tap does nothing.
	/// </summary>
	public void ClickOnTextBox()
	{
		if (this.m_completedShown)
		{
			this.m_completedShown = false;
			this.HighlighFuryButton(false);
			return;
		}
		if (this.m_furyShown)
		{
			this.m_furyShown = false;
			this.m_tutorialCompleted = true;
			this.m_inputer.enabled = false;
			return;
		}
	}

	/// <summary>
	/// Places the second box 350 units above highlight1, and the finger 200 right of and 100 below
	/// that box.
	/// </summary>
	public void ClickOnTextBox1()
	{
		this.m_textBox2.SetActive(true);
		this.m_textBox2.transform.localPosition = this.m_highlight1.transform.localPosition + 350f * Vector3.up;
		this.m_finger.transform.localPosition = this.m_textBox2.transform.localPosition + new Vector3(200f, -100f, 0f);
		this.m_status = Status.TextBox2;
	}

	/// <summary>
	/// Shows the shared box with the combined text key, lets ButtonController press button 0, and
	/// puts the finger on the paper button as HighlightRPSButton does. m_inputer is turned off and
	/// m_status stays TextBox2.
	/// </summary>
	public void ClickOnTextBox2()
	{
		this.m_textBox.SetActive(true);
		this.m_textBox.transform.localPosition = new Vector3(425f, -265f, 0f);
		this.m_textLabel.text = Text.Get("Tutorial_Weapon_1-3").FixForArabic();
		// Advanced so the next HighlightRPSButton text uses the following key.
		this.m_textIndex++;
		(UnityEngine.Object.FindObjectOfType(typeof(ButtonController)) as ButtonController).SetButtonPressable(0);
		int tallerOffset = (!Utilities.IsTaller) ? 0 : 128;
		float leftControlX = -AspectRatio.ScreenWidth / 2f + 506f - 330f;
		float rightControlX = AspectRatio.ScreenWidth / 2f - 506f - 330f;
		if (PlayerStatus.ControlType == ButtonControl.Left)
		{
			this.m_finger.transform.localPosition = new Vector3(leftControlX + 160f, -555f - tallerOffset, 0f);
		}
		else if (PlayerStatus.ControlType == ButtonControl.Center)
		{
			this.m_finger.transform.localPosition = new Vector3(-400f, -555f - tallerOffset, 0f);
		}
		else
		{
			this.m_finger.transform.localPosition = new Vector3(rightControlX + 160f, -555f - tallerOffset, 0f);
		}
		this.m_inputer.enabled = false;
	}

	public void ClickOnTextBox3()
	{
		this.m_textBox3.SetActive(false);
		this.m_highlight1.SetActive(false);
		this.m_finger.SetActive(false);
		this.m_swipeCoinsClicked = true;
		// From here every tap goes to ClickOnTextBox.
		this.m_status = Status.TextBox;
	}

	public void OnProcced()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		switch (this.m_status)
		{
		case Status.TextBox1:
			this.ClickOnTextBox1();
			break;
		case Status.TextBox2:
			this.ClickOnTextBox2();
			break;
		case Status.TextBox3:
			this.ClickOnTextBox3();
			break;
		case Status.TextBox:
			this.ClickOnTextBox();
			break;
		case Status.WatchVideo:
			ButtonController.FindObjectOfType<ButtonController>().OnWatchVideo();
			PlayerStatus.SetWatchedVideo();
			// Closes without an event after the video has been requested and recorded as watched.
			this.CloseWithoutEvent(string.Empty);
			break;
		}
	}

	public bool IsTutorialCompleted()
	{
		return this.m_tutorialCompleted;
	}

	public bool IsSwipeCoinsClicked()
	{
		return this.m_swipeCoinsClicked;
	}

	/// <summary>
	/// Hides the first two numbered boxes, which the ClickOn methods leave visible.
	/// </summary>
	public void HideBox12()
	{
		this.m_textBox1.SetActive(false);
		this.m_textBox2.SetActive(false);
	}

	private IEnumerator ShowHighlightCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		this.m_highlight3.SetActive(true);
		this.m_finger.SetActive(true);
		this.m_finger.transform.localPosition = new Vector3(600f, -50f, 0f);
	}
}
