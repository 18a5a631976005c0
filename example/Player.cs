// The host's part of the Unity player, on the console: scenes, frames at 60 a second, taps, touches and a text view
// of the screen. It drives the game's scripts through the engine stand-in's Host calls and adds nothing to the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the game headlessly by turning text commands into Host calls and reporting the results on
/// the output writer. The constructor resets Host, registers the scenes and subscribes the URL and
/// notification handlers. Start loads a scene and runs it for one second. Execute then handles one
/// command at a time, and Stop must be called at the end to unsubscribe the handlers. Press finds a
/// component method by reflection and calls it. Show and Sprites print active objects by their
/// hierarchy paths, which FindObject also matches against.
/// </summary>
public class Player
{
	readonly TextWriter m_out;

	public Player(TextWriter output, string dataPath, int seed)
	{
		m_out = output;
		Host.Reset(dataPath, seed);
		Host.RegisterScene("Game", () => new GameObject("Starter").AddComponent<Starter>());
		Host.RegisterScene("Splash", () => new GameObject("Starter").AddComponent<Starter>());
		// Unlike the other two scenes, Test instantiates the Test prefab rather than a Starter.
		Host.RegisterScene("Test", () => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Test")));
		Host.UrlOpened += OnUrlOpened;
		UtilServiceBinding.NotificationRegistered += OnNotification;
	}

	public void Start(string scene)
	{
		Host.LoadScene(scene);
		Host.Run(1f);
		// With no argument, every error since the reset is printed.
		ReportErrors();
	}

	public void Stop()
	{
		Host.Quit();
		Host.UrlOpened -= OnUrlOpened;
		UtilServiceBinding.NotificationRegistered -= OnNotification;
	}

	void OnUrlOpened(string url) { m_out.WriteLine("open url: " + url); }

	void OnNotification(string text, int seconds) { m_out.WriteLine("notification in {0} s: {1}", seconds, text); }

	/// <summary>Runs one command line; false after `quit`.</summary>
	public bool Execute(string line)
	{
		// A null separator splits on any whitespace, so a blank line does nothing.
		string[] args = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) return true;
		// Only errors added after this count are printed afterwards, so each command reports its
		// own errors.
		int errors = Host.Errors.Count;
		switch (args[0])
		{
			case "press": Press(args[1], args.Length > 2 ? args[2] : null); break;
			case "touch":
				float x = float.Parse(args[1]), y = float.Parse(args[2]);
				// A tap takes two frames: one with the pointer down, then one after it is
				// released.
				Host.SetPointer(x, y, true);
				Host.Frame();
				Host.SetPointer(x, y, false);
				Host.Frame();
				m_out.WriteLine("touched {0} {1}", x, y);
				break;
			case "swipe":
				// The arguments are start x y, end x y, then a press target for the start and one
				// for the release. Each Press runs a frame, so the game sees the pointer down at
				// the start and up at the end.
				Host.SetPointer(float.Parse(args[1]), float.Parse(args[2]), true);
				Press(args[5], null);
				Host.SetPointer(float.Parse(args[3]), float.Parse(args[4]), true);
				Host.Frame();
				Host.SetPointer(float.Parse(args[3]), float.Parse(args[4]), false);
				Press(args[6], null);
				m_out.WriteLine("swiped {0} {1} to {2} {3}", args[1], args[2], args[3], args[4]);
				break;
			case "wait": Host.Run(float.Parse(args[1])); m_out.WriteLine("waited {0} s", args[1]); break;
			case "show": m_out.Write(Show()); break;
			case "sprites": Sprites(args[1]); break;
			case "pause": Host.Pause(true); m_out.WriteLine("paused"); break;
			// One frame is run so the game reacts to resuming before the reply is printed.
			case "resume": Host.Pause(false); Host.Frame(); m_out.WriteLine("resumed"); break;
			case "quit": m_out.WriteLine("quit"); return false;
			default: m_out.WriteLine("unknown command: " + args[0]); break;
		}
		ReportErrors(errors);
		return true;
	}

	void ReportErrors(int from = 0)
	{
		for (int i = from; i < Host.Errors.Count; i++)
			m_out.WriteLine("error: " + Host.Errors[i].GetType().Name + ": " + Host.Errors[i].Message);
	}

	void Press(string target, string objectName)
	{
		// The last dot splits the target, so "A.B.C" gives type "A.B" and method "C".
		int dot = target.LastIndexOf('.');
		if (dot < 0)
		{
			m_out.WriteLine("no <Component>.<Method> in " + target);
			return;
		}
		Type type = Host.FindTypeByName(target.Substring(0, dot));
		string methodName = target.Substring(dot + 1);
		if (type == null)
		{
			m_out.WriteLine("no component type " + target.Substring(0, dot));
			return;
		}
		GameObject pressed = objectName == null ? null : FindObject(objectName);
		if (objectName != null && pressed == null)
		{
			m_out.WriteLine("no active object " + objectName);
			return;
		}
		Component component = null;
		// The search walks up from the pressed object to its ancestors. If none has the component,
		// any active one found by FindObjectOfType is used.
		for (Transform t = pressed != null ? pressed.transform : null; t != null && component == null; t = t.parent)
			component = t.gameObject.GetComponent(type);
		if (component == null) component = UnityEngine.Object.FindObjectOfType(type) as Component;
		if (component == null)
		{
			m_out.WriteLine("no active " + target.Substring(0, dot));
			return;
		}
		MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (method == null)
		{
			m_out.WriteLine("no method " + target);
			return;
		}
		if (pressed != null)
		{
			UIEventTrigger trigger = pressed.GetComponent<UIEventTrigger>();
			// The called method can read the pressed object through UIEventTrigger.current. A
			// trigger is added if the object has none.
			UIEventTrigger.current = trigger != null ? trigger : pressed.AddComponent<UIEventTrigger>();
		}
		// Each parameter receives its default value, or null if it has none.
		object[] parameters = method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
		try
		{
			method.Invoke(component, parameters);
		}
		catch (TargetInvocationException e)
		{
			// An exception thrown by the method is stored as a Host error rather than ending the
			// player, and it is reported after the command.
			Host.Errors.Add(e.InnerException);
		}
		Host.Frame();
		m_out.WriteLine("pressed " + target + (pressed != null ? " on " + Path(pressed) : ""));
	}

	static GameObject FindObject(string nameOrPath)
	{
		// The match is a suffix of the path at a '/' boundary, so "Button" matches "Panel/Button"
		// but not "Panel/MyButton". The last match in Host.Objects wins.
		return Host.Objects.LastOrDefault(go => go.activeInHierarchy && ("/" + Path(go)).EndsWith("/" + nameOrPath));
	}

	static string Path(GameObject go)
	{
		string path = go.name;
		// Parent names are prepended, so the path runs from the root down.
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
		return path;
	}

	/// <summary>The enabled sprites under an active object: path, sprite name and local position.</summary>
	void Sprites(string objectName)
	{
		GameObject root = FindObject(objectName);
		if (root == null) { m_out.WriteLine("no active object " + objectName); return; }
		foreach (UISprite sprite in root.GetComponentsInChildren<UISprite>().Where(s => s.enabled))
		{
			Vector3 p = sprite.transform.localPosition;
			m_out.WriteLine("{0}: {1} at {2} {3}", Path(sprite.gameObject), sprite.spriteName, p.x, p.y);
		}
	}

	/// <summary>The screen as text: the open popups, the minions on the road, then each active label's object path and text.</summary>
	public string Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy))
		{
			Component popup = (Component)go.GetComponent<PopupController>() ?? go.GetComponent<TabPanelController>();
			if (popup != null) text.AppendLine("popup: " + Path(go) + " (" + popup.GetType().Name + ")");
		}
		// A Minion counts only when it is under a Minions parent.
		foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Minion>() != null && o.GetComponentInParent<Minions>() != null))
			text.AppendLine("minion: " + Path(go));
		foreach (GameObject go in Host.Objects.Where(o => o.activeInHierarchy))
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				text.AppendLine(Path(go) + ": " + label.text.Replace("\n", "\\n"));
		}
		return text.ToString();
	}
}
