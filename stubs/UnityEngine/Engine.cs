// Stand-in for the engine's player loop (UnityEngine): messages by name, Awake/Start/Update,
// Invoke, coroutines, deferred destroys and Instantiate. EngineHost is the one public class that
// the host (example/, tests/) uses to run frames; nothing in src/ calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float due; }
		internal class Routine { internal MonoBehaviour owner; internal IEnumerator body; internal string name; internal object wait; internal float until; internal int frame; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Routine> coroutines = new List<Routine>();
		internal static List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		internal static int frameCount;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A method of that name on the class or its bases, whatever its access.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if(methods.TryGetValue((type, name), out m)) return m;
			for(Type t = type; t != null && m == null; t = t.BaseType) {
				foreach(MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				}
			}
			return methods[(type, name)] = m;
		}

		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if(m == null) return false;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch(TargetInvocationException e) {
				Report(e.InnerException);
			}
			return true;
		}

		internal static void Report(Exception e)
		{
			Debug.LogError(e.ToString());
		}

		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if(c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			return c;
		}

		internal static void Awake(MonoBehaviour mb)
		{
			// This stub sends Awake but never OnEnable or OnDisable, which Unity sends as scripts
			// become enabled or disabled.
			if(mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
		}

		/// <summary>Wakes the scripts of an object that has become active, depth first.</summary>
		internal static void Activate(GameObject go)
		{
			if(!go.activeSelf || go.destroyed) return;
			foreach(Component c in go.components.ToArray()) {
				if(c is MonoBehaviour) Awake((MonoBehaviour)c);
				if(!go.activeSelf) return;
			}
			foreach(Transform t in go.transform.children.ToArray()) Activate(t.gameObject);
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			var r = new Routine { owner = owner, body = body, name = name };
			coroutines.Add(r);
			Step(r);
			// The returned handle is not tied to the routine: yielding it waits one frame, whereas
			// in Unity it waits until the nested coroutine ends.
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			bool more;
			try {
				more = r.body.MoveNext();
			}
			catch(Exception e) {
				Report(e);
				more = false;
			}
			if(!more) {
				coroutines.Remove(r);
				return;
			}
			r.wait = r.body.Current;
			r.frame = frameCount;
			if(r.wait is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)r.wait).seconds;
		}

		static bool Ready(Routine r)
		{
			if(r.wait is WaitForSeconds) return Time.time >= r.until;
			if(r.wait is WWW) return ((WWW)r.wait).isDone;
			// Anything other than WaitForSeconds or WWW, WaitForEndOfFrame included, resumes on
			// the next frame; Unity resumes WaitForEndOfFrame at the end of the same frame.
			return frameCount > r.frame;
		}

		internal static void Frame(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			frameCount++;
			for(bool any = true; any; ) {
				any = false;
				foreach(MonoBehaviour mb in behaviours.ToArray()) {
					if(!mb.started && mb.awoken && Live(mb)) {
						mb.started = true;
						any = true;
						Call(mb, "Start", null);
					}
				}
			}
			// Each frame runs only Start and Update; unlike Unity, no FixedUpdate or LateUpdate is
			// ever called.
			foreach(MonoBehaviour mb in behaviours.ToArray()) {
				if(mb.started && Live(mb)) {
					if(mb.update == null) {
						MethodInfo m = FindMethod(mb.GetType(), "Update");
						mb.update = m == null || m.GetParameters().Length > 0 ? delegate { } : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
					}
					try {
						mb.update();
					}
					catch(Exception e) {
						Report(e);
					}
				}
			}
			for(;;) {
				Invocation due = null;
				foreach(Invocation i in invokes) {
					if(i.due <= Time.time && !i.owner.destroyed && i.owner.gameObject.activeInHierarchy && (due == null || i.due < due.due)) due = i;
				}
				if(due == null) break;
				invokes.Remove(due);
				Call(due.owner, due.method, null);
			}
			coroutines.RemoveAll(r => r.owner.destroyed);
			WWW.WaitPending();
			foreach(Routine r in coroutines.ToArray()) {
				// Routines on an inactive object are kept and resume once it is active again;
				// Unity stops them when the object is deactivated.
				if(coroutines.Contains(r) && r.owner.gameObject.activeInHierarchy && Ready(r)) Step(r);
			}
			foreach(var p in pendingDestroys.ToArray()) {
				if(p.Key <= Time.time) {
					pendingDestroys.Remove(p);
					DestroyNow(p.Value);
				}
			}
		}

		static void Hierarchy(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach(Transform t in go.transform.children) Hierarchy(t.gameObject, list);
		}

		internal static void DestroyNow(Object obj)
		{
			if(obj.destroyed) return;
			var comp = obj as Component;
			if(comp != null) {
				if(comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Call(comp, "OnDestroy", null);
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				behaviours.Remove(comp as MonoBehaviour);
				return;
			}
			var go = obj as GameObject;
			if(go == null) {
				obj.destroyed = true;
				return;
			}
			var all = new List<GameObject>();
			Hierarchy(go, all);
			foreach(GameObject g in all) {
				foreach(Component c in g.components.ToArray()) {
					if(c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) Call(c, "OnDestroy", null);
				}
			}
			foreach(GameObject g in all) {
				g.destroyed = true;
				foreach(Component c in g.components) {
					c.destroyed = true;
					if(c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
				}
				objects.Remove(g);
			}
			go.transform.SetParentRaw(null);
		}

		/// <summary>
		/// Clones the hierarchy: fresh components get the original's public fields (stand-in
		/// components get all of theirs), lists and arrays copied, references inside the hierarchy
		/// pointing at their clones.
		/// </summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObject(original, null, map);
			foreach(var pair in map) {
				if(pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			if(root.activeInHierarchy) Activate(root);
			return root;
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			go.active = src.active;
			go.tag = src.tag;
			go.layer = src.layer;
			go.transform.SetParentRaw(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach(Component c in src.components) {
				// MonoBehaviours defined in this stub assembly are left off the clone, while
				// Unity's Instantiate copies every component.
				if(c is Transform || c.destroyed || (c is MonoBehaviour && c.GetType().Assembly == typeof(Engine).Assembly)) continue;
				map[c] = Attach(go, c.GetType());
			}
			foreach(Transform t in src.transform.children) CloneObject(t.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			bool stub = src.GetType().Assembly == typeof(Engine).Assembly;
			for(Type t = src.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
				var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (stub ? BindingFlags.NonPublic : 0);
				foreach(FieldInfo f in t.GetFields(flags)) {
					if(typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			object m;
			if(v == null) return null;
			if(map.TryGetValue(v, out m)) return m;
			var arr = v as Array;
			if(arr != null) {
				var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for(int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
				return copy;
			}
			var list = v as IList;
			if(list != null && v.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach(object o in list) copy.Add(Remap(o, map));
				return copy;
			}
			// Other values, such as instances of plain classes or dictionaries, are shared by the
			// original and the clone; Unity gives the clone its own copies of serializable class
			// instances and does not copy dictionaries at all.
			return v;
		}

		internal static void Reset()
		{
			foreach(GameObject go in objects.ToArray()) {
				if(go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
		}
	}

	/// <summary>
	/// The host's handle on the engine: frames, mouse messages, broadcasts and settings.
	/// </summary>
	public static class EngineHost
	{
		/// <summary>Runs the span of game time in frames of the given length.</summary>
		public static void Run(float seconds, float frame = 1f / 30f)
		{
			for(int i = (int)Math.Round(seconds / frame); i > 0; i--) Engine.Frame(frame);
		}

		/// <summary>Sends a mouse message (OnMouseDown, OnMouseUp, ...) to the object's scripts.</summary>
		public static void SendMouse(GameObject target, string message)
		{
			foreach(Component c in target.components.ToArray()) {
				if(c is MonoBehaviour && !c.destroyed) Engine.Call(c, message, null);
			}
		}

		/// <summary>Sends a message, such as OnApplicationFocus, to every awake script.</summary>
		public static void Broadcast(string message, object arg)
		{
			foreach(MonoBehaviour mb in Engine.behaviours.ToArray()) {
				if(mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Engine.Call(mb, message, arg);
			}
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetMousePosition(Vector3 pos) { Input.mousePosition = pos; }
		public static void SetLanguage(SystemLanguage lang) { Application.systemLanguage = lang; }
		public static void SetSeed(int seed) { Random.Seed(seed); }

		/// <summary>The folder of persistentDataPath, which holds the PlayerPrefs file.</summary>
		public static void SetDataFolder(string path)
		{
			System.IO.Directory.CreateDirectory(path);
			Application.persistentDataPath = path;
			PlayerPrefs.Unload();
		}

		/// <summary>Destroys every object and clears the clock, between two runs.</summary>
		public static void Reset()
		{
			Engine.Reset();
			PlayerPrefs.Unload();
		}
	}
}
