using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, fresh statics and its own PlayerPrefs file, with the
/// scenes registered as the host registers them; it plays as the host does: a command, then a
/// second of frames.
/// </summary>
public abstract class Play : IDisposable {
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	static readonly Dictionary<string, object> initial = typeof(Gaminfo).GetFields().ToDictionary(f => f.Name, f => Copy(f.GetValue(null)));

	static object Copy(object value) {
		if (!(value is Array a)) {
			return value;
		}
		var copy = (Array)a.Clone();
		for (int i = 0; i < a.Length; i++) {
			copy.SetValue(Copy(a.GetValue(i)), i);
		}
		return copy;
	}

	protected Play() {
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Restart();
	}

	public void Dispose() {
		File.Delete(prefs);
	}

	// A new run of the program: statics as at start, PlayerPrefs kept.
	protected static void Restart() {
		foreach (var f in typeof(Gaminfo).GetFields()) {
			f.SetValue(null, Copy(initial[f.Name]));
		}
		SoundManager.instance = null;
		Engine.Reset();
		Engine.AddScene("title", Scenes.Title);
		Engine.AddScene("menu", Scenes.Menu);
		Engine.AddScene("game", Scenes.Game);
	}

	protected static void Open(string scene) {
		Engine.Load(scene);
		Engine.RunSeconds(1);
	}

	// The stage of a mode, level and stage, as the stage list would open it.
	protected static Ball3d StartGame(int mode, int stage) {
		Gaminfo.gamemode = mode;
		Gaminfo.stageselect = stage;
		Gaminfo.mapno = stage.ToString();
		Open("game");
		return Engine.Path("Ball").GetComponent<Ball3d>();
	}

	// Simple maze map1 played to its result: a swipe right to the wall, then down over the last goal.
	protected static void FinishSimpleStage2() {
		Swipe(null, "right");
		Swipe(null, "down");
		Engine.RunSeconds(1);
	}

	protected static bool Shown(string path) => Engine.Path(path) != null;
	protected static string Text(string path) => Engine.Path(path).GetComponent<Text>().text;

	protected static void Click(string path) {
		Assert.True(Engine.Click(path), path);
		Engine.RunSeconds(1);
	}

	protected static void Escape() {
		Engine.Key(KeyCode.Escape);
		Engine.RunSeconds(1);
	}

	protected static void Swipe(string on, string dir) {
		Engine.Swipe(on == null ? new Vector2(360, 640) : Engine.ScreenPoint(GameObject.Find(on)), dir);
		Engine.RunSeconds(2);
	}

	protected static void Tap(string on) {
		Engine.Tap(on == null ? new Vector2(360, 640) : Engine.ScreenPoint(GameObject.Find(on)));
		Engine.RunSeconds(1);
	}

	protected static void AssertCell(int x, int y, Ball3d ball) {
		Assert.Equal(new Vector2(x, y), ball.GetCurrentPos());
	}
}
