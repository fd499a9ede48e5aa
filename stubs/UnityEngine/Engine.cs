// Stand-in for the Unity engine's run-time: it plays the engine's part for the host and the tests.
// Frames at 60 a second, Awake/Start/Update in creation order, SendMessage, coroutines, Destroy at
// the end of the frame, scenes built by registered builders, Instantiate as a deep copy, input set
// from outside, and what a player does: tap, swipe, click and look (Show).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public Func<bool> wait;
			public int frame;
			public Coroutine handle = new Coroutine();
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Routine> sRoutines = new List<Routine>();
		static List<Action> sLater = new List<Action>();
		static List<Object> sDestroy = new List<Object>();
		static readonly List<(string name, Action build)> sScenes = new List<(string, Action)>();
		static int sPendingScene = -1;
		static AsyncOperation sPendingOp;
		static bool sBuilding;
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		public static int frame;
		public static int scene = -1;
		public static readonly List<string> log = new List<string>();
		public static readonly List<string> errors = new List<string>();

		// A fresh engine: no objects, time 0, no input, PlayerPrefs read again from their file.
		public static void Reset()
		{
			objects = new List<GameObject>();
			behaviours = new List<MonoBehaviour>();
			sRoutines = new List<Routine>();
			sLater = new List<Action>();
			sDestroy = new List<Object>();
			sScenes.Clear();
			sPendingScene = -1;
			scene = -1;
			frame = 0;
			log.Clear();
			errors.Clear();
			Time.time = 0;
			Input.Clear();
			Input.axes.Clear();
			Physics.contacts.Clear();
			PlayerPrefs.Load();
		}

		public static void AddScene(string name, Action build) { sScenes.Add((name, build)); }

		public static string sceneName => scene < 0 ? null : sScenes[scene].name;

		internal static int SceneIndex(string name)
		{
			int i = sScenes.FindIndex(s => s.name == name);
			if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
			return i;
		}

		internal static AsyncOperation RequestLoad(int index)
		{
			sPendingScene = index;
			sPendingOp = new AsyncOperation();
			return sPendingOp;
		}

		// Loads a scene now (the host's first scene); the game's loads wait for the frame's end.
		public static void Load(string name)
		{
			RequestLoad(SceneIndex(name));
			LoadPending();
		}

		static void LoadPending()
		{
			int index = sPendingScene;
			AsyncOperation op = sPendingOp;
			sPendingScene = -1;
			foreach (GameObject go in objects.ToList())
			{
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			}
			scene = index;
			sBuilding = true;
			try { sScenes[index].build(); } finally { sBuilding = false; }
			// The load's AsyncOperation finishes at the end of the frame that asked for it.
			// Unity's asynchronous loads run over frames of their own.
			op.isDone = true;
			Wake();
		}

		public static void Prefab(GameObject go) { go.asset = true; }

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (!sBuilding) Wake();
			}
		}

		// Awake for each behaviour that has become active and has not yet woken.
		internal static void Wake()
		{
			if (sBuilding) return;
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (!b.awoken && !b.go.destroyed && b.go.activeInHierarchy)
				{
					b.awoken = true;
					Call(b, "Awake", null, false, false);
				}
			}
		}

		internal static void Later(Action action) { sLater.Add(action); }

		public static void Print(string line)
		{
			log.Add(line);
			Console.WriteLine(line);
		}

		public static void Error(string line)
		{
			errors.Add(line);
			Print("ERROR: " + line);
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!sMethods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
				}
				sMethods[(type, name)] = m;
			}
			return m;
		}

		// Calls a method by name with no argument or one; an exception is printed and play goes on.
		internal static object Call(object target, string name, object value, bool hasValue, bool required)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null)
			{
				if (required) Error(target.GetType().Name + " has no method " + name);
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Error(e.InnerException.ToString()); }
			catch (ArgumentException e) { Error(name + ": " + e.Message); }
			return null;
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				{
					if (Method(b.GetType(), name) == null) continue;
					received = true;
					Call(b, name, value, hasValue, true);
				}
			}
			if (!received) Error("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		// Calls the method on every behaviour of the object that has it (physics callbacks).
		internal static void Notify(GameObject go, string name, object value)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (!go.destroyed) Call(b, name, value, true, false);
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
		{
			var r = new Routine { owner = owner, frame = frame };
			if (e == null) return r.handle;
			r.stack.Push(e);
			Step(r);
			if (!r.handle.done) sRoutines.Add(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Error(e.ToString()); break; }
				if (!more) { r.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { r.stack.Push(inner); continue; }
				if (y is WaitForSeconds w)
				{
					float until = Time.time + w.seconds;
					r.wait = () => Time.time >= until - 1e-4f;
				}
				else if (y is AsyncOperation op) r.wait = () => op.isDone;
				else r.wait = null;
				return;
			}
			r.handle.done = true;
		}

		// One frame: time, queued answers, physics, Start, Update, coroutines, then Destroy and
		// scene loads at its end.
		public static void Frame()
		{
			frame++;
			// Time moves a fixed 1/60 s each frame, so frame 90 gives a Time.time of 1.5. Unity
			// measures real elapsed time instead.
			Time.time = frame / 60f;
			List<Action> later = sLater;
			sLater = new List<Action>();
			foreach (Action a in later)
			{
				try { a(); } catch (Exception e) { Error(e.ToString()); }
			}
			Physics.Step();
			Wake();
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (!b.started && b.enabled && !b.go.destroyed && b.go.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null, false, false);
				}
			}
			// What is shown during this pass gets its first Update next frame.
			foreach (MonoBehaviour b in behaviours.Where(Live).ToList())
			{
				if (Live(b)) Call(b, "Update", null, false, false);
			}
			foreach (Routine r in sRoutines.ToList())
			{
				if (r.owner.go.destroyed || !r.owner.go.activeInHierarchy) { sRoutines.Remove(r); continue; }
				if (r.frame == frame || (r.wait != null && !r.wait())) continue;
				Step(r);
				if (r.handle.done) sRoutines.Remove(r);
			}
			Input.Clear();
			foreach (Object o in sDestroy.ToList()) DestroyNow(o);
			sDestroy.Clear();
			if (sPendingScene >= 0) LoadPending();
		}

		static bool Live(MonoBehaviour b) => b.started && b.enabled && !b.go.destroyed && b.go.activeInHierarchy;

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		public static void RunSeconds(float seconds) { RunFrames((int)Math.Round(seconds * 60)); }

		internal static void Destroy(Object obj)
		{
			if (obj != null) sDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.go.components.Remove(c);
				if (c is MonoBehaviour mb) behaviours.Remove(mb);
				return;
			}
			GameObject go = obj is Transform t ? t.gameObject : (GameObject)obj;
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			go.destroyed = true;
			go.transform.SetParent(null);
			objects.Remove(go);
			foreach (Component k in go.components)
			{
				k.destroyed = true;
				if (k is MonoBehaviour mb) behaviours.Remove(mb);
			}
			sRoutines.RemoveAll(r => r.owner.go == go);
		}

		// Instantiate: a deep copy of the tree; references into the tree point into the copy.
		internal static GameObject Clone(GameObject src, Dictionary<object, object> map)
		{
			bool building = sBuilding;
			sBuilding = true;
			var made = new List<Component>();
			GameObject copy = CloneTree(src, null, map, made);
			foreach (Component c in made)
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsInitOnly) f.SetValue(c, Remap(f.GetValue(c), map));
					}
				}
				if (c is MonoBehaviour b) { b.awoken = false; b.started = false; behaviours.Add(b); }
			}
			sBuilding = building;
			Wake();
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> made)
		{
			var copy = new GameObject(src.name, src.transform.GetType());
			copy.tag = src.tag;
			copy.active = src.active;
			src.transform.CopyTo(copy.transform);
			copy.transform.SetParent(parent);
			map[src] = copy;
			map[src.transform] = copy.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component k = c.Copy();
				k.go = copy;
				copy.components.Add(k);
				map[c] = k;
				made.Add(k);
			}
			foreach (Transform child in src.transform) CloneTree(child.gameObject, copy.transform, map, made);
			return copy;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) n.Add(Remap(item, map));
				return n;
			}
			if (v is Material mat) return new Material { color = mat.color };
			if (v is Events.UnityEventBase e) return e.Copy();
			return v;
		}

		// Input as a player gives it: a touch (Began, Ended a frame later), a swipe of 200 px, a key.
		public static void Touch(Vector2 position, TouchPhase phase)
		{
			Input.touches.Add(new Touch { position = position, phase = phase });
			Input.mousePosition = position;
		}

		public static void Tap(Vector2 position)
		{
			Touch(position, TouchPhase.Began);
			Frame();
			Touch(position, TouchPhase.Ended);
			Frame();
		}

		public static void Swipe(Vector2 from, string direction)
		{
			Vector2 d = direction == "up" ? Vector2.up : direction == "down" ? Vector2.down : direction == "left" ? Vector2.left : Vector2.right;
			Touch(from, TouchPhase.Began);
			Frame();
			Touch(from + d * 200, TouchPhase.Ended);
			Frame();
		}

		public static void Axis(string name, float value) { Input.axes[name] = value; }

		public static void Key(KeyCode key)
		{
			Input.keys.Add(key);
			Frame();
		}

		public static Vector2 ScreenPoint(GameObject go) => Camera.main.WorldToScreenPoint(go.transform.position);

		// An active object by path from a root; a whole number picks that child by index.
		public static GameObject Path(string path)
		{
			string[] names = path.Split('/');
			Transform t = objects.FirstOrDefault(o => o.transform.parent == null && o.name == names[0] && o.activeInHierarchy)?.transform;
			for (int i = 1; i < names.Length && t != null; i++)
			{
				t = int.TryParse(names[i], out int n) ? (n < t.childCount ? t.GetChild(n) : null) : t.Find(names[i]);
			}
			return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
		}

		// Presses a UI element: a Button, an EventTrigger's click entries, or a Slider to its other end.
		public static bool Click(string path)
		{
			GameObject go = Path(path);
			if (go == null) { Print("nothing shown at " + path); return false; }
			try
			{
				Button button = go.GetComponent<Button>();
				EventTrigger trigger = go.GetComponent<EventTrigger>();
				Slider slider = go.GetComponent<Slider>();
				if (button != null) button.onClick.Invoke();
				else if (slider != null) slider.value = slider.value > slider.minValue ? slider.minValue : slider.maxValue;
				else if (trigger != null && trigger.triggers.Any(e => e.eventID == EventTriggerType.PointerClick))
				{
					foreach (EventTrigger.Entry e in trigger.triggers.ToList())
					{
						if (e.eventID == EventTriggerType.PointerClick) e.callback.Invoke(new BaseEventData());
					}
				}
				else { Print(path + " does not respond"); return false; }
			}
			catch (Exception e) { Error(e.ToString()); }
			return true;
		}

		// The active objects below a path: each one's path, its text and, for a body, its position.
		public static string Show(string path)
		{
			var sb = new StringBuilder();
			IEnumerable<GameObject> tops = string.IsNullOrEmpty(path)
				? objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToList()
				: new[] { Path(path) }.Where(o => o != null);
			foreach (GameObject go in tops) Show(go, string.IsNullOrEmpty(path) ? go.name : path, sb);
			return sb.ToString();
		}

		static void Show(GameObject go, string path, StringBuilder sb)
		{
			sb.Append(path);
			Text text = go.GetComponent<Text>();
			if (text != null) sb.Append(" \"" + text.text + "\"");
			if (go.GetComponent<Rigidbody>() != null || go.GetComponent<Rigidbody2D>() != null) sb.Append(" at " + go.transform.position);
			sb.AppendLine();
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeInHierarchy) Show(child.gameObject, path + "/" + child.name, sb);
			}
		}
	}
}
