// Stand-in for Unity's run-time services: Time, Debug, Input, PlayerPrefs (kept in a file),
// Resources (files beside the program), Application, Screen, SceneManager, yield instructions,
// and blank art (renderers, particles, animator, sound) that only holds its state and prints.
// Social sign-in and the Android billing bridge answer as no service is here: sign-in refuses,
// billing always answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		/// <summary>
		/// This is fixed at one sixtieth of a second, unlike Unity, where deltaTime is the measured
		/// time of the last frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message?.ToString()); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape, LeftArrow, RightArrow, UpArrow, DownArrow }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static readonly List<KeyCode> keys = new List<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static int touchCount => touches.Count;
		public static Vector3 mousePosition;

		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

		internal static void Clear()
		{
			touches.Clear();
			keys.Clear();
		}
	}

	// Kept in playerprefs.txt in the working directory, or in the file named by PLAYERPREFS.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> sValues = new Dictionary<string, string>();
		static string sPath;

		internal static void Load()
		{
			sPath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
			sValues.Clear();
			if (!File.Exists(sPath)) return;
			foreach (string line in File.ReadAllLines(sPath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) sValues[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		public static bool HasKey(string key) => sValues.ContainsKey(key);
		public static int GetInt(string key) => HasKey(key) ? int.Parse(sValues[key], CultureInfo.InvariantCulture) : 0;
		public static float GetFloat(string key) => HasKey(key) ? float.Parse(sValues[key], CultureInfo.InvariantCulture) : 0;
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		static void Set(string key, string value)
		{
			sValues[key] = value;
			// Every set rewrites the whole file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllLines(sPath, sValues.Select(kv => kv.Key + "\t" + kv.Value));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }

		public TextAsset(string text) { this.text = text; }
	}

	// Resources.Load("map/x") reads Resources/map/x.json beside the program.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			return new TextAsset(File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
		}
	}

	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		public static event Action quitting;

		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English;

		public static int loadedLevel => Engine.scene;

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		public static void Quit()
		{
			Engine.Print("application quit");
			quitting?.Invoke();
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	// No sign-in service is here: every Authenticate answers false on the next frame.
	public class LocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Engine.Print("sign-in: no service, refused");
			Engine.Later(() => callback(false));
		}
	}

	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();
	}

	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			Engine.Print("java " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
			// No Java method is invoked: every call only prints, and only callAac also schedules
			// the unpaid answer.
			if (methodName == "callAac") Engine.Later(AnswerUnpaid);
		}

		// The billing bridge always answers unpaid: CBBuyItemFail to the active objects that have it.
		static void AnswerUnpaid()
		{
			foreach (GameObject go in Engine.objects.ToList())
			{
				bool listens = go.components.Any(c => c is MonoBehaviour && c.GetType().GetMethod("CBBuyItemFail",
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
				if (listens && go.activeInHierarchy) go.SendMessage("CBBuyItemFail", "billing unavailable: not paid");
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(className + "." + fieldName);
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class Material
	{
		public Color color = Color.white;

		public void SetColor(string name, Color value)
		{
			if (name == "_Color") color = value;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Animator : Behaviour
	{
		public string state { get; private set; }

		public void CrossFade(string stateName, float normalizedTransitionDuration) { state = stateName; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play() { Engine.Print("sound: " + clip?.name); }

		public void Stop() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoad(Engine.SceneIndex(sceneName));
	}
}
