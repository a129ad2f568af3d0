// Stand-in for the Unity engine (not Unity's code): objects, game objects, components and behaviours.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t)); }

		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here: a component passed as original throws
			// InvalidCastException, whereas Unity clones the component's object.
			var t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The clone is always switched on, whereas Unity's clone keeps the original's active
			// state.
			var go = ((GameObject)original).CloneInactive();
			go.name += "(Clone)";
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(true);
			return go;
		}
	}

	[System.AttributeUsage(System.AttributeTargets.All)]
	public class HideInInspector : System.Attribute { }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy { get { return activeSelf && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (activeInHierarchy) { AwakeTree(); }
		}

		void AwakeTree()
		{
			foreach (var c in components.ToArray()) { Awake(c); }
			foreach (var t in transform.children.ToArray())
			{
				if (t.gameObject.activeSelf) { t.gameObject.AwakeTree(); }
			}
		}

		static void Awake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null && !b.awoken)
			{
				b.awoken = true;
				Engine.Call(b, "Awake");
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) { Awake(c); }
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (var c in components)
			{
				if (c is T && !c.destroyed) { return (T)c; }
			}
			return null;
		}

		/// <summary>
		/// Inactive child objects are searched too, unlike Unity's GetComponentInChildren, which by
		/// default skips inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			var c = GetComponent<T>();
			foreach (var t in transform.children)
			{
				if (c) { break; }
				c = t.gameObject.GetComponentInChildren<T>();
			}
			return c;
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) { Engine.Call((MonoBehaviour)c, methodName, value); }
			}
		}

		public static GameObject Find(string name) { return Engine.Active(o => o.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Active(o => o.tag == tag); }
		/// <summary>
		/// A tag that no object has gives an empty array here, while Unity throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.FindAll(o => o.activeInHierarchy && o.tag == tag).ToArray(); }

		internal GameObject CloneInactive()
		{
			var go = new GameObject(name);
			go.activeSelf = false;
			go.tag = tag;
			go.layer = layer;
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
			foreach (var c in components)
			{
				if (c != transform) { go.components.Add(c.CloneTo(go)); }
			}
			foreach (var t in transform.children)
			{
				var child = t.gameObject.CloneInactive();
				child.activeSelf = t.gameObject.activeSelf;
				child.transform.SetParent(go.transform);
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

		internal virtual Component CloneTo(GameObject go)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Resume();
			return co;
		}

		internal override Component CloneTo(GameObject go)
		{
			var c = (MonoBehaviour)System.Activator.CreateInstance(GetType(), true);
			// Only public fields are copied, and they are copied as they stand. A reference into
			// the original's own hierarchy still points at the original, whereas Unity redirects
			// it to the matching part of the copy.
			foreach (var f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) { f.SetValue(c, f.GetValue(this)); }
			c.gameObject = go;
			return c;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal bool done;
		IEnumerator routine;
		double resumeAt;
		int frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Resume()
		{
			if (!routine.MoveNext()) { done = true; return; }
			var wait = routine.Current as WaitForSeconds;
			resumeAt = Time.now + (wait != null ? wait.seconds : 0);
			frame = Engine.frame;
		}

		internal void Tick()
		{
			if (!owner || !owner.gameObject.activeInHierarchy) { done = true; }
			else if (Engine.frame > frame && Time.now >= resumeAt - 1e-6) { Resume(); }
		}
	}
}
