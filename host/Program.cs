using System;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the game. It loads the title scene and takes one
/// command a line from standard input, running one more second of frames after each.
/// </summary>
public static class Program {
	public static void Main() {
		bool quit = false;
		Application.quitting += () => quit = true;
		Engine.Reset();
		Engine.AddScene("title", Scenes.Title);
		Engine.AddScene("menu", Scenes.Menu);
		Engine.AddScene("game", Scenes.Game);
		Engine.Load("title");
		Console.WriteLine("commands: tap [OBJECT] | swipe [OBJECT] up|down|left|right | click PATH | key escape | wait SECONDS | show [PATH] | quit");
		string line;
		while (!quit && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (words[0] == "quit") {
				break;
			}
			if (!Run(words)) {
				Console.WriteLine("unknown command: " + line);
				continue;
			}
			Engine.RunSeconds(1);
		}
	}

	static bool Run(string[] words) {
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
			case "tap":
				return Point(arg, p => Engine.Tap(p));
			case "swipe":
				if (words.Length == 2) {
					Engine.Swipe(new Vector2(360, 640), arg);
					return true;
				}
				return words.Length == 3 && Point(arg, p => Engine.Swipe(p, words[2]));
			case "click":
				if (arg == null) {
					return false;
				}
				Engine.Click(arg);
				return true;
			case "key":
				if (arg != "escape") {
					return false;
				}
				Engine.Key(KeyCode.Escape);
				return true;
			case "wait":
				float s;
				if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) {
					return false;
				}
				Engine.RunSeconds(s);
				return true;
			case "show":
				Console.Write(Engine.Show(arg));
				return true;
		}
		return false;
	}

	// The screen centre, or the screen point of the named active object.
	static bool Point(string name, Action<Vector2> act) {
		if (name == null) {
			act(new Vector2(360, 640));
			return true;
		}
		GameObject go = GameObject.Find(name);
		if (go == null) {
			Console.WriteLine("nothing shown named " + name);
			return true;
		}
		act(Engine.ScreenPoint(go));
		return true;
	}
}
