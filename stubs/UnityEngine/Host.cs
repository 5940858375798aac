// Stand-in for the Unity player's runtime: the scene and prefab registries the host program
// fills (as the editor's scenes and prefabs would be), waking objects, the simulated frame loop
// with its coroutines, Invoke timers and delayed Destroy, Instantiate's deep copy, and
// SendMessage's call by name. Time is simulated: every frame advances by frameStep seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static float frameStep = 0.05f;
		internal static bool buildingScene, buildingPrefab;
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<GameObject> live = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static int sceneIndex = -1;
		internal static string pendingScene;

		class InvokeTimer
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		/// <summary>Registers a scene; its build index is the order of registration.</summary>
		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		/// <summary>Registers a prefab that Resources.Load&lt;GameObject&gt;(path) returns.</summary>
		public static void AddPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }
		public static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }
		public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		internal static GameObject Prefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build)) return null;
			buildingPrefab = true;
			try { go = build(); }
			finally { buildingPrefab = false; }
			go.name = path.Substring(path.LastIndexOf('/') + 1);
			prefabs[path] = go;
			return go;
		}

		/// <summary>Loads a scene at once: the old scene's objects go, the new one is built, then woken.</summary>
		public static void LoadSceneNow(int index)
		{
			pendingScene = null;
			// Old scene objects get only OnDestroy here. Unity also calls OnDisable on each
			// enabled behaviour when a scene unloads, before destroying it.
			foreach (var go in live.ToArray()) Kill(go);
			live = new List<GameObject>();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			sceneIndex = index;
			buildingScene = true;
			try { scenes[index].Value(); }
			finally { buildingScene = false; }
			foreach (var go in live.ToArray())
				if (go.transform.parent == null) Wake(go);
		}

		/// <summary>Runs one frame of the simulated clock.</summary>
		public static void Frame()
		{
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			var behaviours = LiveObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
			foreach (var b in behaviours) Start(b);
			foreach (var b in behaviours)
				if (!b.destroyed && b.isActiveAndEnabled) Call(b, "Update", null);
			foreach (var t in invokes.ToArray())
			{
				if (!invokes.Contains(t) || t.at > Time.time) continue;
				if (t.owner.destroyed) { invokes.Remove(t); continue; }
				if (t.repeat > 0f) t.at += t.repeat;
				else invokes.Remove(t);
				CallByName(t.owner, t.method, null);
			}
			foreach (var c in coroutines.ToArray())
				if (!c.done && !(c.waitingOn is WaitForEndOfFrame)) Step(c);
			foreach (var b in behaviours)
				if (!b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate", null);
			Time.RaiseFrame();
			foreach (var p in pendingDestroy.ToArray())
				if (p.Value <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.waitingOn is WaitForEndOfFrame) Step(c);
			Input.EndFrame();
			if (pendingScene != null) LoadSceneNow(SceneIndex(pendingScene));
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds; t += frameStep) Frame();
		}

		/// <summary>The loaded scene's objects (not the prefabs), in the order they were made.</summary>
		public static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToArray(); }

		internal static void Register(GameObject go) { if (!go.isPrefab) live.Add(go); }

		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = go;
			go.components.Add(c);
			return c;
		}

		internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		static bool Skip(GameObject go) { return go.isPrefab || buildingScene || !go.activeInHierarchy; }

		/// <summary>Awake and OnEnable for every behaviour now active under go.</summary>
		internal static void Wake(GameObject go)
		{
			if (Skip(go)) return;
			foreach (var c in go.components.OfType<MonoBehaviour>().ToArray()) WakeComponent(c);
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Wake(child.gameObject);
		}

		internal static void WakeComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || b.destroyed || Skip(b.gameObject)) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			if (b.enabled && !b.destroyed) Call(b, "OnEnable", null);
		}

		internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
		{
			return go.activeInHierarchy ? go.GetComponentsInChildren<MonoBehaviour>() .Where(b => b.enabled).ToList() : new List<MonoBehaviour>();
		}

		internal static void Disable(MonoBehaviour b)
		{
			StopCoroutine(b, c => true);
			if (b.awoken) Call(b, "OnDisable", null);
		}

		static void Start(MonoBehaviour b)
		{
			if (b.started || b.destroyed || !b.awoken) return;
			b.started = true;
			var m = FindMethod(b.GetType(), "Start", null);
			if (m == null) return;
			if (m.ReturnType == typeof(IEnumerator)) StartCoroutine(b, (IEnumerator)Invoke(b, m, null));
			else Invoke(b, m, null);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			if (go == null)
			{
				var c = o as Component;
				// An asset such as a texture is only marked destroyed.
				if (c == null) { o.destroyed = true; return; }
				if (c is MonoBehaviour b && b.isActiveAndEnabled) Disable(b);
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (var b in ActiveBehaviours(go)) Disable(b);
			Kill(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static void Kill(GameObject go)
		{
			foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
			foreach (var b in go.components.OfType<MonoBehaviour>())
				if (b.awoken && !b.destroyed) Call(b, "OnDestroy", null);
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
			coroutines.RemoveAll(c => c.owner.gameObject == go);
			invokes.RemoveAll(t => t.owner.gameObject == go);
		}

		internal static void DestroyLater(Object o, float at) { pendingDestroy.Add(new KeyValuePair<Object, float>(o, at)); }

		// ---- calls by name ----
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).ToArray();
				var pick = ms.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
					?? ms.FirstOrDefault(m => m.GetParameters().Length <= 1);
				if (pick != null) return pick;
			}
			return null;
		}

		internal static bool CallByName(MonoBehaviour b, string name, object arg)
		{
			var m = FindMethod(b.GetType(), name, arg);
			if (m == null) return false;
			var result = Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) });
			if (result is IEnumerator e) StartCoroutine(b, e);
			return true;
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			if (arg is string s)
			{
				if (type.IsEnum) return Enum.Parse(type, s);
				return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			return System.Convert.ChangeType(arg, type);
		}

		static void Call(MonoBehaviour b, string name, object arg)
		{
			var m = FindMethod(b.GetType(), name, arg);
			if (m != null) Invoke(b, m, null);
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		/// <summary>Every exception a script threw, as the Unity console would list it.</summary>
		public static readonly List<Exception> errors = new List<Exception>();
		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static bool Waiting(Coroutine c)
		{
			var w = c.waitingOn;
			if (w == null || w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return Time.time < c.resumeAt;
			if (w is Coroutine other) return !other.done;
			return false;
		}

		static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); return; }
			if (Waiting(c)) return;
			c.waitingOn = null;
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); more = false; c.stack.Clear(); break; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction && !nested.MoveNext()))
				{
					if (y is CustomYieldInstruction) { c.waitingOn = null; c.stack.Push(nested); return; }
					c.stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				c.waitingOn = y;
				if (!Waiting(c) && y is Coroutine) { c.waitingOn = null; continue; }
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeTimer { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(t => t.owner == owner && (method == null || t.method == method));
		}

		// ---- Instantiate: deep copy of a hierarchy ----
		internal static Object Instantiate(Object original, Transform parent)
		{
			var srcGo = GameObjectOf(original);
			var map = new Dictionary<object, object>();
			var copy = CopyTree(srcGo, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
			copy.name = srcGo.name + "(Clone)";
			Wake(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.isPrefab = false;
			go.activeSelfValue = src.activeSelfValue;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
				if (!(c is Transform)) map[c] = Attach(go, c.GetType());
			foreach (var child in src.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			// Every instance field is copied, public or private, except the names skipped below
			// and readonly fields. Unity's Instantiate copies only serialized fields (public, or
			// marked SerializeField) and leaves the others at their initial values in the clone.
			for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "destroyed" || f.Name.Contains("<gameObject>") || f.Name == "children" || f.Name == "parentValue"
						|| f.Name == "awoken" || f.Name == "started" || f.IsInitOnly) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array a && !a.GetType().GetElementType().IsValueType)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (value is Array av) return av.Clone();
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value is UnityEngine.Events.UnityEvent e) return e.CopyFor(v => Remap(v, map));
			// A plain [Serializable] class (not the runtime's own) is copied by value, as Unity serializes it.
			var type = value.GetType();
			if (type.IsClass && !(value is Object) && !(value is Delegate) && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
			{
				var copy = Activator.CreateInstance(type, true);
				map[value] = copy;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			// Anything else, such as a Dictionary or an object of a class without Serializable,
			// comes back as the same instance, so the clone and its source share it. Unity does
			// not serialize such fields, so a Unity clone keeps its own initial value for them.
			return value;
		}
	}
}
