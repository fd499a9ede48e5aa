// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with the members the game, the host and the tests call. The
// frames, messages and coroutines that bring it to life are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string mName;

		public virtual string name { get => mName; set => mName = value; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			Transform t = obj is Component c ? c.transform : ((GameObject)obj).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = Instantiate(original);
			Transform t = copy is Component c ? c.transform : (copy as GameObject).transform;
			t.SetParent(parent);
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject go = original is Component c ? c.gameObject : original as GameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Engine.Clone(go, map);
			copy.name = go.name + "(Clone)";
			return (T)map[original];
		}

		public override string ToString() => name;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		internal bool asset;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.go = this;
			this.components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			if (value) Engine.Wake();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			if (!activeInHierarchy) return found.ToArray();
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true); }

		// A path "a/b/c" names an active object by its last names up the hierarchy.
		public static GameObject Find(string path)
		{
			string[] names = path.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToList())
			{
				if (!go.activeInHierarchy || go.name != names[names.Length - 1]) continue;
				Transform t = go.transform;
				int i = names.Length - 2;
				while (i >= 0 && t.parent != null && t.parent.name == names[i]) { t = t.parent; i--; }
				if (i < 0 && (!path.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that no object carries gives an empty array here, while Unity throws a
			// UnityException when the tag is not defined in the project.
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field here, so setting it calls no OnEnable or OnDisable, unlike Unity's
		/// enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)Engine.Call(this, methodName, value, true, true));
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => mParent; set => SetParent(value); }
		public int childCount => children.Count;

		public void SetParent(Transform p)
		{
			mParent?.children.Remove(this);
			mParent = p;
			p?.children.Add(this);
		}

		public Transform GetChild(int index) => children[index];

		// Finds a child by path "a/b", inactive children included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == n && !c.go.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		internal virtual void CopyTo(Transform t)
		{
			t.position = position;
			t.rotation = rotation;
			t.localScale = localScale;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		Vector2 mOffsetMin, mOffsetMax;

		// With the anchors together, the size is what lies between the two offsets.
		public Vector2 offsetMin { get => mOffsetMin; set { mOffsetMin = value; sizeDelta = mOffsetMax - value; } }
		public Vector2 offsetMax { get => mOffsetMax; set { mOffsetMax = value; sizeDelta = value - mOffsetMin; } }
		public Rect rect => new Rect { height = sizeDelta.y };

		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			var r = (RectTransform)t;
			r.sizeDelta = sizeDelta;
			r.mOffsetMin = mOffsetMin;
			r.mOffsetMax = mOffsetMax;
		}
	}
}
