// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component,
// MonoBehaviour and Transform, with Unity's life cycle as ../shared/HOST.md describes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if(IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Equals compares references only, so a destroyed object does not equal null through it,
		/// though it does through ==; Unity's Equals treats it as null in both cases.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones a GameObject with its children and components, or copies a Material.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if(original is GameObject) return Engine.Clone((GameObject)original);
			if(original is Material) return new Material((Material)original);
			// Any other type throws; Unity also clones a component by cloning its GameObject and
			// returning the matching component of the clone.
			throw new NotSupportedException("Instantiate " + original);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t)
		{
			if(!IsNull(obj)) Engine.pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		/// <summary>Active objects only; the array has the element type asked for.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so asking for GameObject gives an empty array, whereas
			// Unity returns the active GameObjects.
			var found = new List<Object>();
			foreach(GameObject go in Engine.objects.ToArray()) {
				if(!go.destroyed && go.activeInHierarchy) {
					foreach(Component c in go.components) {
						if(type.IsInstanceOfType(c)) found.Add(c);
					}
				}
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for(int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if(active == value) return;
			active = value;
			// Activation sends only Awake to scripts not yet woken; Unity also sends OnEnable
			// here, and OnDisable when an object is switched off.
			if(value && activeInHierarchy) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach(RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if(GetComponent(r.type) == null) AddComponent(r.type);
			}
			var c = Engine.Attach(this, type);
			if(c is MonoBehaviour && activeInHierarchy) Engine.Awake((MonoBehaviour)c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach(Component c in components) {
				if(!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach(Component c in components) {
				if(!c.destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		/// <summary>Calls the method of that name on every component; none found is an error.</summary>
		public void SendMessage(string methodName)
		{
			bool found = false;
			foreach(Component c in components.ToArray()) {
				if(c is MonoBehaviour && !c.destroyed && Engine.Call(c, methodName, null)) found = true;
			}
			if(!found) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal Action update;

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time }); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		/// <summary>Stops the coroutines started by that name.</summary>
		public void StopCoroutine(string methodName) { Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class Transform : Component
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform par;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent {
			get { return par; }
			set {
				if(ReferenceEquals(par, value)) return;
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				SetParentRaw(value);
				position = wp;
				rotation = wr;
				ls = par == null ? ws : new Vector3(Div(ws.x, par.lossyScale.x), Div(ws.y, par.lossyScale.y), Div(ws.z, par.lossyScale.z));
				if(!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
			}
		}
		internal void SetParentRaw(Transform p)
		{
			if(par != null) par.children.Remove(this);
			par = p;
			if(p != null) p.children.Add(this);
		}

		public Vector3 position {
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = lp + lr * Vector3.Scale(ls, p);
			return par == null ? w : par.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if(par != null) p = par.InverseTransformPoint(p);
			Vector3 l = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(l.x, ls.x), Div(l.y, ls.y), Div(l.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Only a direct child whose name matches exactly is found; Unity's lookup also accepts a
		/// slash-separated path to a deeper child.
		/// </summary>
		public Transform FindChild(string childName) { return children.Find(c => c.gameObject.name == childName); }
	}
}
