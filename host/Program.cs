// The start: builds the scene, runs the frame loop and answers typed commands (see README).
using System;
using System.Linq;
using System.Reflection;
using Common.Support;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		StandIn.echoLog = args.Contains("--log");
		Scene.Build();
		// Runs until the start is done and the first screen (Home) is on view.
		StandIn.RunUntil(() => global::Main.isStartDone && UI.instance != null && UI.instance.currentScreen != null, 600);
		Console.WriteLine(Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			string arg = words.Length > 1 ? words[1] : "";
			if (words[0] == "quit")
				return 0;
			Console.WriteLine(Command(words[0], arg));
			if (StandIn.quitRequested)
				return 0;
		}
		return 0;
	}

	/// <summary>Runs one command and returns what it shows.</summary>
	public static string Command(string verb, string arg)
	{
		switch (verb)
		{
		case "frames":
			StandIn.Frames(arg.Length > 0 ? int.Parse(arg) : 1);
			return Screen();
		case "tap":
			GameObject go = Scene.Path(arg);
			if (go == null)
				return "no object " + arg;
			if (!Scene.OnView(go))
				return "not on view: " + arg;
			return Tap(Scene.ScreenPoint(go));
		case "tapat":
		case "doubletap":
			float[] xy = arg.Split(' ').Select(float.Parse).ToArray();
			return Tap(new Vector2(xy[0], xy[1]), verb == "doubletap" ? 2 : 1);
		case "swipe":
			Vector2 from = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
			Vector2 by = arg == "left" ? new Vector2(-300, 0) : arg == "right" ? new Vector2(300, 0) : arg == "up" ? new Vector2(0, 300) : new Vector2(0, -300);
			StandIn.TouchDown(from);
			StandIn.TouchMove(from + by * 0.5f);
			StandIn.TouchMove(from + by);
			StandIn.TouchUp(from + by);
			StandIn.Frames(10);
			return Screen();
		case "back":
			StandIn.PressKey(KeyCode.Escape);
			StandIn.Frames(30);
			return Screen();
		case "menu":
			StandIn.PressKey(KeyCode.Menu);
			StandIn.Frames(2);
			return string.Join("\n", StandIn.GuiLabels);
		case "gui":
			StandIn.ClickGUI(arg);
			StandIn.Frames(2);
			return string.Join("\n", StandIn.GuiLabels);
		case "type":
			string[] field = arg.Split(' ', 2);
			int index;
			if (field.Length == 2 && int.TryParse(field[0], out index))
				StandIn.TypeGUI(field[1], index);
			else
				StandIn.TypeGUI(arg);
			return "";
		case "prompt":
			// The text the player will type into the next native text prompt (none: the prompt is cancelled).
			EtceteraAndroid.nextPromptText = arg;
			return "";
		case "review":
			// How the next native review prompt is answered: `review store` opens the store, else it is closed.
			EtceteraAndroid.nextReviewOpensMarket = arg == "store";
			return "";
		case "call":
			string[] target = arg.Split(' ', 2);
			GameObject on = Scene.Path(target[0]);
			if (on == null)
				return "no object " + target[0];
			string note;
			if (!Call(on, target.Length > 1 ? target[1] : "", out note))
				return note;
			StandIn.Frames(30);
			return note + Screen();
		case "show":
			return Screen();
		case "hit":
			string missed = Scene.Hit(arg);
			StandIn.Frames(30);
			return missed ?? Screen();
		case "land":
			Scene.Land();
			StandIn.Frames(2);
			return Screen();
		case "errors":
			return string.Join("\n", StandIn.exceptions.Select(e => e.GetType().Name + ": " + e.Message));
		default:
			return "unknown command: " + verb;
		}
	}

	/// <summary>
	/// Runs on go's components what the editor's inspector or tweaker would for a label: the method of that
	/// ContextMenu entry, or a Tweak method named by its Label or by its name and the Tweak's arguments
	/// ("_Show Limo"); a Tweak with no arguments on a method that takes some is given the words after the name.
	/// False for an unknown label, with the labels there are as the note; else the note tells of a Tweak run
	/// though its IsEnabled says no, or of an exception.
	/// </summary>
	static bool Call(GameObject go, string label, out string note)
	{
		const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		var labels = new System.Collections.Generic.List<string>();
		foreach (Component c in go.GetComponents<Component>())
			foreach (MethodInfo m in c.GetType().GetMethods(any))
			{
				object[] args = null;
				note = "";
				bool found = false;
				foreach (ContextMenu menu in m.GetCustomAttributes<ContextMenu>())
				{
					labels.Add(menu.menuItem);
					found |= menu.menuItem == label;
				}
				ParameterInfo[] ps = m.GetParameters();
				foreach (Tweak tweak in m.GetCustomAttributes<Tweak>())
				{
					bool typed = !tweak.hasArguments && ps.Length > 0;
					string name = m.Name + (tweak.hasArguments ? " " + string.Join(" ", tweak.Arguments) : "");
					labels.Add(tweak.hasLabel ? tweak.Label : typed ? name + " " + string.Join(" ", ps.Select(p => p.Name)) : name);
					if (found)
						continue;
					if (typed && label.StartsWith(name + " "))
					{
						string[] words = label.Substring(name.Length + 1).Split(' ');
						args = ps.Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i]) : Convert.ChangeType(words[i], p.ParameterType)).ToArray();
					}
					else if (!typed && (label == tweak.Label || label == name))
						args = tweak.hasArguments ? tweak.Arguments : null;
					else
						continue;
					found = true;
					if (tweak.hasIsEnabled && !(bool)c.GetType().GetMethod(tweak.IsEnabled, any).Invoke(c, args))
						note = "(run though " + tweak.IsEnabled + " says no)\n";
				}
				if (!found)
					continue;
				try
				{
					m.Invoke(c, args);
				}
				catch (TargetInvocationException e)
				{
					note += "exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n";
				}
				return true;
			}
		// What the tweaker watches beside the tweaks: each [Watch] field and property with its current value.
		var watched = go.GetComponents<Component>().SelectMany(c => c.GetType().GetMembers(any)
			.Where(m => m.GetCustomAttribute<Watch>() != null && (m is FieldInfo || m is PropertyInfo))
			.Select(m => m.Name + " = " + (m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c))));
		note = "no ContextMenu entry or Tweak \"" + label + "\" on " + Scene.Name(go) + "; there are: " + string.Join(", ", labels.Distinct())
			+ "\nwatched: " + string.Join(", ", watched);
		return false;
	}

	/// <summary>Taps a point once or more, a frame for each touch (two taps fall well within GameInput's double tap interval).</summary>
	static string Tap(Vector2 point, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			StandIn.TouchDown(point);
			StandIn.TouchUp(point);
		}
		StandIn.Frames(45);
		return Screen();
	}

	static int urlsShown;

	/// <summary>What the screen shows: the game state, the screen and tab, the texts and buttons on it.</summary>
	public static string Screen()
	{
		// A native alert shown since the last look (the Etcetera stand-in records it).
		string alert = EtceteraAndroid.lastAlertTitle == null ? "" : "\nalert: " + EtceteraAndroid.lastAlertTitle + ": " + EtceteraAndroid.lastAlertMessage;
		EtceteraAndroid.lastAlertTitle = null;
		// The review prompt and the web view opened since, likewise.
		string review = EtceteraAndroid.lastReviewTitle == null ? "" : "\nreview prompt: " + EtceteraAndroid.lastReviewTitle + ": " + EtceteraAndroid.lastReviewMessage;
		EtceteraAndroid.lastReviewTitle = null;
		string web = EtceteraAndroid.lastWebViewUrl == null ? "" : "\nweb view: " + EtceteraAndroid.lastWebViewUrl;
		EtceteraAndroid.lastWebViewUrl = null;
		// The pages opened in the browser since (a new launch empties the engine's list).
		string opened = string.Concat(StandIn.openedUrls.Skip(Math.Min(urlsShown, StandIn.openedUrls.Count)).Select(url => "\nopened: " + url));
		urlsShown = StandIn.openedUrls.Count;
		return Scene.Describe() + alert + review + web + opened;
	}
}
