// The host's commands, one a line: screen, tap NAME, touch X Y [X2 Y2] [HOLD], key KEY,
// focus off|on, wait SECONDS, quit. Each is echoed; frames run at the engine's fixed step.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class Commands
{
	readonly bool _realTime;
	readonly Stopwatch _clock = Stopwatch.StartNew();
	double _nextFrame;

	/// <summary>realTime paces frames to the wall clock (the program); tests run them at once.</summary>
	public Commands(bool realTime)
	{
		_realTime = realTime;
	}

	public System.IO.TextWriter Out = Console.Out;

	/// <summary>One frame, paced to the wall clock when asked; none runs while the player is away from the app.</summary>
	public void Frame()
	{
		if (_realTime)
		{
			double wait = _nextFrame - _clock.Elapsed.TotalSeconds;
			if (wait > 0)
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
			_nextFrame = Math.Max(_nextFrame, _clock.Elapsed.TotalSeconds - EngineHost.FrameStep) + EngineHost.FrameStep;
		}
		if (!_away)
			EngineHost.Frame();
	}

	bool _away;

	public void Frames(int count)
	{
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
			Frame();
	}

	/// <summary>Frames for that much unscaled game time.</summary>
	public void Wait(float seconds)
	{
		Frames(Mathf.CeilToInt(seconds / EngineHost.FrameStep));
	}

	/// <summary>Runs one command line; false when it asks to quit.</summary>
	public bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0)
			return true;
		Out.WriteLine("> " + line);
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a[0])
			{
				case "screen": Out.Write(Screen()); break;
				case "tap": Tap(line.Substring(3).Trim()); break;
				case "touch": Touch(a.Skip(1).Select(Num).ToArray()); break;
				case "key": Key(a[1]); break;
				case "focus": Focus(a[1]); break;
				case "wait": Wait(Num(a[1])); break;
				case "quit": return false;
				default: Out.WriteLine("unknown command: " + a[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			Out.WriteLine("bad command: " + line);
		}
		return true;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>Clicks the active tk2dUIItem of that name.</summary>
	public bool Tap(string name)
	{
		var item = Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => i.isActiveAndEnabled && (i.name == name || Path(i) == name));
		if (item == null)
		{
			Out.WriteLine("no active item " + name);
			return false;
		}
		if (!tk2dUIManager.Instance.InputEnabled)
		{
			Out.WriteLine("input is off");
			return false;
		}
		FrameClick.Queue(item);
		Frame();
		return true;
	}

	/// <summary>Presses at world point (x, y), moves to (x2, y2), holds, releases.</summary>
	public void Touch(float[] v)
	{
		if (v.Length < 2)
			throw new FormatException();
		Camera cam = Camera.main;
		Vector3 from = cam.WorldToScreenPoint(new Vector3(v[0], v[1], 0));
		Vector3 to = v.Length >= 4 ? cam.WorldToScreenPoint(new Vector3(v[2], v[3], 0)) : from;
		float hold = v.Length == 3 ? v[2] : v.Length >= 5 ? v[4] : 0;

		Input.HostMouse(from, true);
		Frame();
		if (v.Length >= 4)
			for (int i = 1; i <= 5; i++)
			{
				Input.HostMouse(Vector3.Lerp(from, to, i / 5f), true);
				Frame();
			}
		Wait(hold);
		Input.HostMouse(to, false);
		Frames(2);
	}

	public void Key(string name)
	{
		Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
		Frames(2);
	}

	/// <summary>The player switches away from the app (off), which then stands still, or back to it (on).</summary>
	public void Focus(string state)
	{
		if (state != "on" && state != "off")
			throw new FormatException();
		_away = state == "off";
		EngineHost.Focus(!_away);
		Frame();
	}

	/// <summary>The active scene, the open popup, texts, tappable items and the battle's objects.</summary>
	public static string Screen()
	{
		var s = new StringBuilder();
		s.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		PopUpGUIController popups = PopUpGUIController.Instance;
		string open = "none";
		if (popups != null && popups.IsOpen)
			open = string.Join(", ", popups.ContentRoot.GetChildren().Where(g => g.activeSelf).Select(g => g.name));
		s.AppendLine("popup: " + open);

		// the popup panel's own title and close button count only while a popup is open
		Transform closed = popups != null && !popups.IsOpen ? popups.transform : null;

		s.AppendLine("texts:");
		foreach (var t in Object.FindObjectsOfType<tk2dTextMesh>())
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text) && !Under(t, closed))
				s.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));

		var items = Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.isActiveAndEnabled && !Under(i, closed)).ToArray();
		// a name several items share is given with its parent's
		var buttons = items.Select(i => items.Count(o => o.name == i.name) > 1 ? Path(i) : i.name);
		s.AppendLine("buttons: " + string.Join(", ", buttons));

		Positions(s, "flies", Object.FindObjectsOfType<FlyBase>());
		Positions(s, "bees", Object.FindObjectsOfType<BeeController>());
		Positions(s, "items", Object.FindObjectsOfType<ItemBase>());
		return s.ToString();
	}

	static bool Under(Component c, Transform root)
	{
		for (Transform t = c.transform; root != null && t != null; t = t.parent)
			if (t == root)
				return true;
		return false;
	}

	static string Path(Component c)
	{
		Transform parent = c.transform.parent;
		return parent == null ? c.name : parent.name + "/" + c.name;
	}

	static void Positions(StringBuilder s, string title, Component[] list)
	{
		var active = list.Where(c => c.gameObject.activeInHierarchy).ToArray();
		if (active.Length == 0)
			return;
		s.AppendLine(title + ":");
		foreach (var c in active)
		{
			Vector3 p = c.transform.position;
			s.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0.##}, {2:0.##})", c.name, p.x, p.y));
		}
	}
}
