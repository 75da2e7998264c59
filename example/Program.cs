// The start: loads a scene of the game, starts the publisher server stand-in, then reads the
// player's input as commands from standard input and runs the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// Exactly one argument, the scene name, is accepted. Any other count prints the known
		// scene names and returns 1 before the server is created.
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- SCENE   (" + string.Join(", ", Scenes.CarSelection, Scenes.TrackSelection, Scenes.Race, Scenes.Results, Scenes.UnitsAndProps) + ")");
			return 1;
		}
		// The coupon file path comes from PUBLISHER_COUPONS_FILE and falls back to
		// publisher-coupons.txt. The using block disposes the server once standard input ends.
		using (var server = new PublisherServer(Environment.GetEnvironmentVariable("PUBLISHER_COUPONS_FILE") ?? "publisher-coupons.txt"))
		{
			// The proxy is set before Host.Load because loading already runs one frame.
			WWW.proxy = server.Url;
			Host.Load(args[0]);
			string line;
			// Commands are read until end of input. Blank lines and lines whose first non-space
			// character is # are skipped and not echoed.
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				// Each command is echoed with a "> " prefix, so the output interleaves each
				// command with what it printed.
				Console.WriteLine("> " + line);
				// A failing command only prints its message and the loop goes on with the next
				// line, so one bad command does not end the run.
				try { Host.Run(line); }
				catch (Exception ex) { Console.WriteLine("command failed: " + ex.Message); }
			}
		}
		// Returns 0 once input ends, even if some commands failed.
		return 0;
	}
}

/// <summary>The engine's part: it delivers the player's input to the scene and shows its state.</summary>
public static class Host
{
	/// <summary>
	/// Scenes.Register guards itself, so the load command can call this again for another scene
	/// without registering twice. One frame runs right after loading, so a frame has passed before
	/// the first command is read.
	/// </summary>
	public static void Load(string scene)
	{
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	/// <summary>An object by path from the root, active or not.</summary>
	public static GameObject Find(string path)
	{
		// Splits into at most two parts: the root name and everything after it. For example,
		// "GUI/Info/Speed" gives root "GUI" and child path "Info/Speed".
		var parts = path.Split(new[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
		var root = Engine.Root(parts[0]);
		// With only a root name, the root itself is returned. A missing root and a missing child
		// both end as null and become one ArgumentException naming the whole path.
		var found = root == null || parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
		if (found == null) throw new ArgumentException("no object at " + path);
		return found;
	}

	/// <summary>An object the player can touch: it must be shown.</summary>
	static GameObject Shown(string path)
	{
		var g = Find(path);
		// activeInHierarchy is false when the object or any parent is inactive. So a button under
		// a hidden panel counts as not shown, and the command fails instead of reaching it.
		if (!g.activeInHierarchy) throw new ArgumentException(path + " is not shown");
		return g;
	}

	/// <summary>
	/// Trigger messages need a Collider argument. An object without one gets a BoxCollider added,
	/// and it stays on the object after the command.
	/// </summary>
	static Collider ColliderOf(GameObject g) { return g.GetComponent<Collider>() ?? g.AddComponent<BoxCollider>(); }

	public static void Run(string line)
	{
		// Strips a trailing comment, meaning whitespace followed by # up to the end of the line.
		// For example, "click GUI/Next # go on" runs "click GUI/Next"; a # with no whitespace
		// before it is kept.
		line = Regex.Replace(line, "\\s+#.*$", "");
		// A word is either a double-quoted run, which may hold spaces, or a run of non-space
		// characters, and the quotes are trimmed off. For example, type GUI/Name "New Player"
		// gives the three words type, GUI/Name and New Player.
		var words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToList();
		// rest joins every word after the second with single spaces. So "type X hello   world"
		// sets the text "hello world".
		string rest = string.Join(" ", words.Skip(2));
		switch (words[0])
		{
			case "frames": Engine.Frames(int.Parse(words[1])); break;
			// Seconds become frames by dividing by Time.fixedDeltaTime and rounding up. The number
			// is parsed with the invariant culture, so a dot is always the decimal mark. With a
			// fixedDeltaTime of 0.02, "wait 0.05" gives ceiling(2.5) = 3 frames.
			case "wait": Engine.Frames((int)Math.Ceiling(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) / Time.fixedDeltaTime)); break;
			case "load": Load(words[1]); break;
			case "click":
				var target = Shown(words[1]);
				// OnClick goes to the object's scripts first. When the object has a UIButton, that
				// button's Click is also called, then one frame runs.
				Engine.Message(target, "OnClick");
				target.GetComponent<UIButton>()?.Click();
				Engine.Frame();
				break;
			// The mouse commands only send their message; unlike click, they do not call a
			// UIButton.
			case "mousedown": Engine.Message(Shown(words[1]), "OnMouseDown"); Engine.Frame(); break;
			case "mouseenter": Engine.Message(Shown(words[1]), "OnMouseEnter"); Engine.Frame(); break;
			case "mouseexit": Engine.Message(Shown(words[1]), "OnMouseExit"); Engine.Frame(); break;
			case "key": Input.PressKey(words[1]); Engine.Frame(); break;
			// The toggle turns on only for the exact word "on"; any other word turns it off. Find
			// is used rather than Shown, so hidden toggles can be set too.
			case "toggle": Find(words[1]).GetComponent<UIToggle>().value = words[2] == "on"; Engine.Frame(); break;
			// Fills the input without submitting it and without running a frame.
			case "type": Find(words[1]).GetComponent<UIInput>().value = rest; break;
			case "submit": Find(words[1]).GetComponent<UIInput>().Submit(); Engine.Frame(); break;
			case "answer":
				// Every word after the command is taken as the button caption, so multi-word
				// captions need no quotes. A frame still runs when no dialog has that button.
				if (!NativeDialogs.Instance.Answer(string.Join(" ", words.Skip(1)))) Console.WriteLine("no open dialog has that button");
				Engine.Frame();
				break;
			// hold and release only set pressing and run no frame. A later frames or wait command
			// advances the game while the control stays pressed.
			case "hold": Find(words[1]).GetComponent<RCCNGUIController>().pressing = true; break;
			case "release": Find(words[1]).GetComponent<RCCNGUIController>().pressing = false; break;
			case "enter":
			case "exit":
				var a = Find(words[1]); var b = Find(words[2]);
				string message = words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
				// Both objects get the same trigger message, each with the other's collider as its
				// argument, so scripts on either side see the contact.
				Engine.Message(a, message, ColliderOf(b));
				Engine.Message(b, message, ColliderOf(a));
				Engine.Frame();
				break;
			case "collide":
				var first = Find(words[1]); var second = Find(words[2]);
				// Each side gets a Collision whose contact point is the other object's position.
				Engine.Message(first, "OnCollisionEnter", new Collision(second, new ContactPoint { point = second.transform.position }));
				Engine.Message(second, "OnCollisionEnter", new Collision(first, new ContactPoint { point = first.transform.position }));
				Engine.Frame();
				break;
			// Writes an integer player preference and runs no frame.
			case "pref": PlayerPrefs.SetInt(words[1], int.Parse(words[2])); break;
			case "print":
				// "gui" lists GUI.drawn and "volume" shows AudioListener.volume. Any other word is
				// taken as an object path and described.
				if (words[1] == "gui") Console.WriteLine("GUI: " + string.Join(" | ", GUI.drawn));
				else if (words[1] == "volume") Console.WriteLine("volume " + AudioListener.volume);
				else Console.WriteLine(Describe(Find(words[1])));
				break;
			default: throw new ArgumentException("unknown command " + words[0]);
		}
	}

	/// <summary>An object's state: active, position, and what its components show.</summary>
	public static string Describe(GameObject g)
	{
		var parts = new List<string> { g.name + (g.activeInHierarchy ? "" : " (inactive)"), "at " + g.transform.position };
		// GetComponentsInChildren also returns components of descendants; the filter keeps only
		// those on this object itself.
		foreach (var c in g.GetComponentsInChildren<Component>().Where(c => c.gameObject == g))
		{
			// Each component takes the first case it fits, so a disabled label is reported by its
			// own case with (hidden). The last case catches any other disabled Behaviour, and
			// enabled components of unlisted types add nothing.
			switch (c)
			{
				case UILabel l: parts.Add("label \"" + l.text + "\"" + (l.enabled ? "" : " (hidden)")); break;
				case UITexture t: parts.Add("texture " + (t.mainTexture?.name ?? "none") + (t.enabled ? "" : " (hidden)")); break;
				case UIToggle t: parts.Add("toggle " + (t.value ? "on" : "off")); break;
				case UIInput i: parts.Add("input \"" + i.value + "\"" + (i.enabled ? "" : " (disabled)")); break;
				// The value is printed with two decimals, so 0.5 prints as 0.50.
				case UIProgressBar p: parts.Add("bar " + p.value.ToString("0.00")); break;
				case Renderer r:
					parts.Add("renderer " + (r.enabled ? "shown" : "hidden") + string.Concat(r.material.textures.Select(t => " " + t.Key + "=" + t.Value?.name))
						+ string.Concat(r.material.colors.Select(k => " " + k.Key + "=" + k.Value)));
					break;
				case Animation an: parts.Add("animation " + (an.playing ?? "stopped")); break;
				case AudioSource s: parts.Add("audio " + (s.clip?.name ?? "") + (s.isPlaying ? " playing" : " stopped")); break;
				case Rigidbody rb: parts.Add("velocity " + rb.velocity); break;
				// Speed is rounded to whole km/h, and "(no control)" is added while canControl is
				// false.
				case RCCCarControllerV2 car: parts.Add("speed " + Mathf.RoundToInt(car.speed) + " km/h" + (car.canControl ? "" : " (no control)")); break;
				case Behaviour bh when !bh.enabled: parts.Add(c.GetType().Name + " disabled"); break;
			}
		}
		// Enumerating a Transform yields only its direct children, so grandchildren are not
		// listed.
		parts.Add("children: " + string.Join(", ", g.transform.Cast<Transform>().Select(t => t.name)));
		return string.Join("; ", parts);
	}
}
