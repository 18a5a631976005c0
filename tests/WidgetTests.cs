using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The widgets over frames: in the game's prefabs that hold them, else on objects that the test builds.
public class WidgetTests
{
	static Transform Find<T>(string path) where T : Component { return Object.FindObjectOfType<T>().transform.Find(path); }

	[Fact]
	public void TheGamesPrefabsWidgetsDoTheirJobOverFrames()
	{
		using (GameSession game = new GameSession())
		{
			// AspectRatio (popup layer): this screen is wider than 3:2, so the UI is 1280 high.
			Assert.Equal(1280, Object.FindObjectOfType<AspectRatio>().GetComponent<UIRoot>().maximumHeight);
			// Example: a 1920×1080 screen gives 1280 × 1920 / 1080 ≈ 2275.56.
			Assert.Equal(1280f * Screen.width / Screen.height, AspectRatio.ScreenWidth, 2);

			// PulseWidget (the run's hinted button, Paper: RPS 0) swells towards 1.1 and comes back at Reset.
			Find<ButtonController>("InGame").gameObject.SetActive(true);
			Object.FindObjectOfType<InGameButtonsController>().HighlightButton(0);
			Transform icon = Find<InGameButtonsController>("m_rpsButtonsGroup/Paper/Appear/Icon");
			game.Run("wait 0.5");
			Assert.InRange(icon.localScale.x, 1.09f, 1.1f);
			Object.FindObjectOfType<InGameButtonsController>().HighlightButton(1);
			// Highlighting another button resets Paper's scale at once, not over frames.
			Assert.Equal(Vector3.one, icon.localScale);

			// BlinkWidget (the trial offer's last-chance text) fades out and back.
			Find<ButtonController>("Result").gameObject.SetActive(true);
			Object.FindObjectOfType<TrialController>().ShowOffer(4);
			UILabel offer = Find<TrialController>("m_trialOffer/m_offerText").GetComponent<UILabel>();
			game.Run("wait 0.25");
			// About half after 0.25 s and near 0 after 0.5 s: the fade-out takes 0.5 s.
			Assert.InRange(offer.alpha, 0.4f, 0.6f);
			game.Run("wait 0.25");
			Assert.InRange(offer.alpha, 0f, 0.05f);

			// BackgroundLooper (the map's ground) scrolls at the run's speed and puts a piece that left behind the other.
			Object.FindObjectOfType<BgController>().SetSpeed(1200f);
			GameObject[] ground = Object.FindObjectOfType<BgController>().GetComponentsInChildren<BackgroundLooper>()[0].m_loopObjects;
			game.Run("wait 1");
			// 1200 a second for 1 s is -1200, with ±21 for frame steps.
			Assert.InRange(ground[0].transform.localPosition.x, -1221f, -1179f);
			game.Run("wait 2");
			// Three seconds in, the first piece has wrapped and sits 2560 from the second.
			Assert.InRange(ground[0].transform.localPosition.x - ground[1].transform.localPosition.x, 2559f, 2561f);

			// LoadingController (the loading overlay) shows its spinner after 1.5 s, counted again at each show.
			Service.Get<PopupService>().ShowLoading("Saving");
			GameObject spinner = Find<LoadingController>("m_loading").gameObject;
			game.Run("wait 1");
			// The spinner stays hidden at 1 s and shows at 2 s, so it appears between them (1.5
			// s).
			Assert.False(spinner.activeSelf);
			Assert.Contains("Loading(Clone)/Message: Saving", game.Run("wait 1", "show"));
			Assert.True(spinner.activeSelf);
			Service.Get<PopupService>().HideLoading();
			Service.Get<PopupService>().ShowLoading("Again");
			// A new show restarts the count and hides the spinner again.
			Assert.False(spinner.activeSelf);

			// NinePartHighlighter (the tutorial's third highlight) frames its hole with parts that fill the screen.
			Transform highlight = Service.Get<PopupService>().ShowHowToPlay().transform.Find("m_highlight3");
			highlight.gameObject.SetActive(true);
			Func<string, UITexture> part = name => highlight.Find(name).GetComponent<UITexture>();
			Assert.Equal(new Vector3(0f, -225f, 0f), highlight.localPosition);
			// Left + the 1000-wide hole + right spans the screen width; top + the 260-high hole +
			// bottom spans its height.
			Assert.InRange(part("m_left").width + 1000 + part("m_right").width - AspectRatio.ScreenWidth, -2f, 2f);
			Assert.InRange(part("m_top").height + 260 + part("m_bottom").height - AspectRatio.ScreenHeight, -2f, 2f);
			Assert.Equal(part("m_left").width, part("m_topLeft").width);
			Assert.Equal(part("m_bottom").height, part("m_bottomRight").height);
			Assert.Empty(Host.Errors);
		}
	}

	// Widgets that no prefab of the game holds, built from a plain prefab as their screens would hold them.
	const string Built = @"
Rotate RotateWidget
Rotate180 RotateWidget RotateWidget.m_rotateSpeed=180
Fade FadeWidget FadeWidget.m_alpha=0.5 FadeWidget.m_g=0
Fade/Icon UISprite
Tint ChangeColor ChangeColor.m_g=0 ChangeColor.m_a=0.25
Tint/Icon UISprite
Pages PageIndicator
Radio RadioButtonGroup RadioButtonGroup.m_radioButtonSprite=Radio/0,Radio/1,Radio/2 RadioButtonGroup.m_selectedSpriteName=on RadioButtonGroup.m_unSelectedSpriteName=off
Radio/0 UISprite UIEventTrigger
Radio/1 UISprite UIEventTrigger
Radio/2 UISprite UIEventTrigger
Picker NumberPicker NumberPicker.m_list=Picker/Scroll/List NumberPicker.m_uiCenterOnChild=Picker/Scroll/List
Picker/Scroll/List MXStaticList UICenterOnChild
Picker/Scroll/List/m_template NumberPickerCell
Notice Notice
";

	static GameObject Build(string prefab)
	{
		// A fresh temporary folder per call keeps prefab files from different calls apart.
		string root = Host.ResourcesRoot, folder = Path.Combine(Path.GetTempPath(), "rpsrunner-widgets-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "Widgets.prefab"), prefab);
		Host.ResourcesRoot = folder;
		// The finally puts ResourcesRoot back and removes the folder even if loading fails; the
		// instantiated copy stays.
		try { return Object.Instantiate(Resources.Load<GameObject>("Widgets")); }
		finally { Host.ResourcesRoot = root; Directory.Delete(folder, true); }
	}

	[Fact]
	public void BuiltWidgetsDoTheirJobOverFrames()
	{
		using (GameSession game = new GameSession())
		{
			Transform w = Build(Built).transform;
			Func<string, UISprite> sprite = path => w.Find(path).GetComponent<UISprite>();
			game.Run("wait 0.25");
			// RotateWidget turns its speed in degrees a second (360 unless set); FadeWidget and ChangeColor tint their widgets.
			Assert.InRange(w.Find("Rotate").localRotation.eulerAngles.z, 268f, 278f);
			Assert.InRange(w.Find("Rotate180").localRotation.eulerAngles.z, 314f, 319f);
			// m_g=0 takes green out, and m_alpha gives 0.5.
			Assert.Equal(new Color(1f, 0f, 1f, 0.5f), sprite("Fade/Icon").color);
			Assert.Equal(new Color(1f, 0f, 1f, 0.25f), sprite("Tint/Icon").color);

			// PageIndicator: one dot per page, 80 apart, the current page selected.
			PageIndicator pages = w.Find("Pages").GetComponent<PageIndicator>();
			pages.SetCount(3);
			pages.SetPage(2);
			UISprite[] dots = pages.GetComponentsInChildren<UISprite>();
			// Steps of 180: -230, -50, 130.
			Assert.Equal(new[] { -230f, -50f, 130f }, Array.ConvertAll(dots, d => d.transform.localPosition.x));
			Assert.Equal(new[] { "page_unselected", "page_unselected", "page_selected" }, Array.ConvertAll(dots, d => d.spriteName));
			pages.SetCount(2);
			// Lowering the count disables the extra dot rather than removing it.
			Assert.False(dots[2].enabled);

			// RadioButtonGroup: the pressed button is the selected one, and its listener hears its index.
			RadioButtonGroup radio = w.Find("Radio").GetComponent<RadioButtonGroup>();
			int heard = -1;
			radio.OnButtonSelected = i => heard = i;
			// The first button starts selected.
			Assert.Equal("on", sprite("Radio/0").spriteName);
			game.Run("press RadioButtonGroup.SelectButton Radio/2");
			Assert.Equal(new[] { "off", "off", "on" }, new[] { sprite("Radio/0").spriteName, sprite("Radio/1").spriteName, sprite("Radio/2").spriteName });
			Assert.Equal(2, heard);

			// NumberPicker: cells 1..5, 180 apart, the scroll springs to centre the current number; Close hides it.
			w.Find("Picker").GetComponent<NumberPicker>().ShowNumberScroll(3, 5);
			Assert.Contains("Picker/Scroll/List/4/m_number: 5", game.Run("wait 2", "show"));
			// Number 3 is cell 2, at 2 × 180 = 360, so centring it moves the scroll to -360.
			Assert.Equal(-360f, w.Find("Picker/Scroll").localPosition.x);
			game.Run("press NumberPicker.Close");
			Assert.False(w.Find("Picker").gameObject.activeSelf);

			// Notice drops its alert in from the top, holds it, and lifts it away.
			Notice notice = w.Find("Notice").GetComponent<Notice>();
			Transform position = w.Find("Notice/m_position");
			notice.Open("Saved!");
			Assert.Contains("Notice/m_alert: Saved!", game.Run("wait 1", "show"));
			// The alert stops 81 below the top edge.
			Assert.Equal(AspectRatio.ScreenHeight / 2f - 81f, position.localPosition.y);
			game.Run("wait 2");
			// After the hold, the alert is lifted to 1300, above the screen.
			Assert.Equal(1300f, position.localPosition.y);
			Assert.Empty(Host.Errors);
		}
	}
}
