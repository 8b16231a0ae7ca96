// Stand-in for the game engine's object model: objects, game objects, components, behaviours and
// their messages, transforms (2D: rotation about z) and coroutines. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed, destroyPending;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object o)
		{
			if (IsNull(o) || o.destroyPending) return;
			o.destroyPending = true;
			if (o is GameObject go) foreach (Transform t in go.transform.Descendants()) t.gameObject.destroyPending = true;
			Engine.destroyQueue.Add(o);
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here, and a component throws InvalidCastException;
			// the engine clones the component's game object and returns the matching component.
			GameObject go = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = GameObject.CloneTree(go, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) ((Component)pair.Value).CopyFields(c, map);
			copy.transform.localPosition = go.transform.position;
			copy.transform.worldAngle = go.transform.worldAngle;
			if (!Engine.building && copy.activeInHierarchy) Engine.Activate(copy);
			return copy;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		bool _activeSelf = true;

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
			if (Engine.building) Engine.builtObjects.Add(this);
		}

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			if (!value) { if (was) Engine.Deactivate(this); _activeSelf = false; return; }
			_activeSelf = true;
			if (!was && activeInHierarchy) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(new T()); }

		internal Component AddComponent(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (!Engine.building && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
			return null;
		}

		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name + "(Clone)");
			go._activeSelf = src._activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children.ToArray())
			{
				Transform t = CloneTree(child.gameObject, map).transform;
				t.SetParentLocal(go.transform);
				t.localPosition = child.localPosition;
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal bool awoken;

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			foreach (Transform t in transform.Descendants(true))
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components) if (c is T x && !c.destroyed) found.Add(x);
			return found.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal virtual void OnAwake() { }

		/// <summary>Copies the state of a cloned component: an engine component's every field, a
		/// script's public fields; references into the cloned tree point at the clones.</summary>
		internal void CopyFields(Component src, Dictionary<Object, Object> map)
		{
			bool engineType = GetType().Assembly == typeof(Component).Assembly;
			for (Type t = GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A script's private fields are never copied, while the engine also copies
					// private fields marked SerializeField.
					if (!engineType && !f.IsPublic) continue;
					object v = f.GetValue(src);
					if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
					else if (v is Array a && a.GetType().GetElementType().IsSubclassOf(typeof(Object)))
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
						v = copy;
					}
					f.SetValue(this, v);
				}
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (awoken && gameObject.activeInHierarchy)
				{
					if (value) OnBecameEnabled(); else OnBecameDisabled();
				}
			}
		}

		internal virtual void OnBecameEnabled() { }
		internal virtual void OnBecameDisabled() { }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool started;

		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (methods.TryGetValue((type, message), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message) { found = m; break; }
			methods[(type, message)] = found;
			return found;
		}

		/// <summary>Sends a message by name; an exception is printed as the engine's console
		/// would, and the frame goes on.</summary>
		internal object SendMessage(string message, params object[] args)
		{
			MethodInfo m = FindMessage(GetType(), message);
			if (m == null) return null;
			try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Engine.ReportError(e.InnerException); return null; }
		}

		internal override void OnAwake() { SendMessage("Awake"); }
		internal override void OnBecameEnabled() { SendMessage("OnEnable"); }
		internal override void OnBecameDisabled() { SendMessage("OnDisable"); }

		internal void CallStart()
		{
			started = true;
			if (SendMessage("Start") is IEnumerator routine) StartCoroutine(routine);
		}

		/// <summary>Runs the body at once up to its first yield.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			// Nothing is returned, unlike the engine's Coroutine handle, so a caller can neither
			// stop this routine nor yield on it.
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
		}
	}

	internal sealed class Coroutine
	{
		public MonoBehaviour owner;
		public IEnumerator routine;
		public bool done;
		public float resumeAt;
		public int steppedFrame;

		public void Step()
		{
			steppedFrame = Engine.frame;
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e) { done = true; Engine.ReportError(e); return; }
			// Any other yielded value, such as WaitUntil or WaitForEndOfFrame, gets resumeAt 0
			// like a plain yield; the engine would wait for its condition or for the end of the
			// frame.
			resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public sealed class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// World position and angle are kept, but localScale is left as it was, so a parent
				// with a different scale changes the child's world size; the engine keeps the
				// world scale too.
				Vector3 world = position;
				float angle = worldAngle;
				SetParentLocal(value);
				position = world;
				localRotation = Quaternion.Euler(0, 0, angle - (_parent == null ? 0 : _parent.worldAngle));
			}
		}

		internal void SetParentLocal(Transform value)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = value;
			if (value != null) value.children.Add(this);
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		internal float worldAngle
		{
			get { return localRotation.zDegrees + (_parent == null ? 0 : _parent.worldAngle); }
			set { localRotation = Quaternion.Euler(0, 0, value - (_parent == null ? 0 : _parent.worldAngle)); }
		}

		Vector3 lossyScale
		{
			get
			{
				Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		internal Vector3 worldSize(Vector3 size)
		{
			Vector3 s = lossyScale;
			return new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z));
		}

		public Vector3 position
		{
			get
			{
				if (_parent == null) return localPosition;
				Vector3 s = _parent.lossyScale;
				Vector3 scaled = new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
				return _parent.position + Quaternion.Euler(0, 0, _parent.worldAngle).Rotate(scaled);
			}
			set
			{
				if (_parent == null) { localPosition = value; return; }
				Vector3 s = _parent.lossyScale;
				Vector3 d = Quaternion.Euler(0, 0, -_parent.worldAngle).Rotate(value - _parent.position);
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Vector3 up { get { return Quaternion.Euler(0, 0, worldAngle).Rotate(new Vector3(0, 1, 0)); } }
		public Vector3 right { get { return Quaternion.Euler(0, 0, worldAngle).Rotate(new Vector3(1, 0, 0)); } }

		public Transform Find(string name)
		{
			// Only a direct child's exact name matches; the engine also accepts a slash-separated
			// path that reaches deeper children.
			foreach (Transform t in children) if (t.name == name && !t.destroyed) return t;
			return null;
		}

		public Transform FindChild(string name) { return Find(name); }
		public Transform GetChild(int index) { return children[index]; }

		internal IEnumerable<Transform> Descendants(bool self = false)
		{
			if (self) yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform d in c.Descendants(true)) yield return d;
		}
	}
}
