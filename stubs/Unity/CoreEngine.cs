// Stand-in for Unity's player loop and runtime services (UnityEngine): the frame loop with its
// event functions, coroutines, scene loading, prefabs for Resources.Load, Time, Application,
// Screen, Debug and Cursor. Engine holds the host's calls: register scenes and prefabs, set the
// data folders and screen, advance frames, reset the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Engine.Step runs each frame in order: Start for new scripts, the fixed steps with
	/// FixedUpdate and Physics.Simulate, mouse events, Update, coroutines, LateUpdate, OnGUI, then
	/// queued destroys and any pending scene load. New GameObjects register with Engine, and Wake,
	/// LoadScene and Clone send Awake and OnEnable to the objects they make.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum CursorMode { Auto, ForceSoftware }

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal bool done;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = "";
		public static string streamingAssetsPath { get; internal set; } = "";
		public static string dataPath { get; internal set; } = "";
		/// <summary>
		/// Platform is LinuxPlayer, reachability is the local network and Screen below is 1280 by
		/// 800 until the host changes them, where Unity reports the real platform, network state
		/// and display size.
		/// </summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		// As in Unity, the load happens at the end of the current frame.
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 800;
		public static bool fullScreen { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write("Log", message); }
		public static void LogWarning(object message) { Engine.Write("Warning", message); }
		public static void LogError(object message) { Engine.Write("Error", message); }
		public static void LogException(Exception e) { Engine.exceptions.Add(e); Engine.Write("Exception", e); }
	}

	public static class Cursor
	{
		// What the last SetCursor call set; a host reads it.
		public static Texture2D texture { get; private set; }
		public static Vector2 hotspot { get; private set; }
		public static CursorMode mode { get; private set; }
		public static int setCount { get; private set; }
		public static void SetCursor(Texture2D tex, Vector2 hot, CursorMode cursorMode) { texture = tex; hotspot = hot; mode = cursorMode; setCount++; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Engine.prefabs.TryGetValue(path, out o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<GameObject> sleeping;
		static float fixedTime;
		internal static int buildingPrefab;
		internal static string pendingScene;

		/// <summary>Everything Debug wrote, as "Kind: message".</summary>
		public static readonly List<string> log = new List<string>();
		/// <summary>Exceptions thrown by scripts' event functions; Unity logs them and goes on.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Host names mapped to host:port on this machine for WWW's http requests.</summary>
		public static readonly Dictionary<string, string> hostAliases = new Dictionary<string, string>();
		public static bool echo = true;

		internal static void Write(string kind, object message)
		{
			string line = kind + ": " + message;
			log.Add(line);
			if (echo) Console.WriteLine(line);
		}

		/// <summary>Destroys every object and clears time, input, the screen, GUI draws, scenes and prefabs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parentTransform == null) DestroyNow(go);
			objects.Clear(); scriptables.Clear(); prefabs.Clear(); scenes.Clear();
			coroutines.Clear(); destroyQueue.Clear(); log.Clear(); exceptions.Clear(); hostAliases.Clear();
			pendingScene = null; sleeping = null; buildingPrefab = 0; fixedTime = 0;
			Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0; Time.frameCount = 0;
			Application.loadedLevelName = ""; Application.platform = RuntimePlatform.LinuxPlayer;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Screen.fullScreen = false; Screen.width = 1280; Screen.height = 800;
			Input.Reset(); GUI.Reset();
		}

		public static void SetDataPaths(string persistent, string streamingAssets, string data)
		{
			Application.persistentDataPath = persistent;
			Application.streamingAssetsPath = streamingAssets;
			Application.dataPath = data;
		}
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
		public static void SetReachability(NetworkReachability reachability) { Application.internetReachability = reachability; }

		/// <summary>Registers the builder that creates a scene's objects when the scene loads.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Makes a prefab for Resources.Load(path): it and the objects setup makes are in no scene and never wake.</summary>
		public static GameObject RegisterPrefab(string path, Action<GameObject> setup)
		{
			buildingPrefab++;
			try {
				GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				if (setup != null) setup(go);
				prefabs[path] = go;
				return go;
			} finally { buildingPrefab--; }
		}

		/// <summary>Runs one frame of dt seconds (unscaled).</summary>
		public static void Step(float dt = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			float scaled = dt * Time.timeScale;
			// As in Unity, a script's Start comes before its first FixedUpdate, mouse event and Update.
			ForEachScript(mb => { if (!mb.started) { mb.started = true; Invoke(mb, "Start", null); } });
			fixedTime += scaled;
			// Unity limits the fixed steps per frame through Time.maximumDeltaTime, but this loop
			// has no such limit: Step(1f) at the default 0.02 runs FixedUpdate and
			// Physics.Simulate some 50 times in one frame.
			while (fixedTime >= Time.fixedDeltaTime) {
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachScript(mb => Invoke(mb, "FixedUpdate", null));
				Physics.Simulate();
			}
			Time.deltaTime = scaled;
			Time.time += scaled;
			Input.SendMouseEvents();
			ForEachScript(mb => { if (mb.started) Invoke(mb, "Update", null); });
			RunCoroutines();
			ForEachScript(mb => { if (mb.started) Invoke(mb, "LateUpdate", null); });
			ForEachScript(mb => Invoke(mb, "OnGUI", null));
			EndOfFrame();
			Input.EndFrame();
		}

		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-6f; t += dt) Step(dt);
		}

		/// <summary>Runs frames until the condition holds; false when maxSeconds pass first.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = 1f / 60f)
		{
			for (float t = 0; t < maxSeconds; t += dt) {
				if (condition()) return true;
				Step(dt);
			}
			return condition();
		}

		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

		static void ForEachScript(Action<MonoBehaviour> action)
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && !go.destroyed && mb.awoken && mb.enabledFlag && go.activeInHierarchy) action(mb);
				}
		}

		internal static void Register(GameObject go)
		{
			if (go.isPrefab) return;
			objects.Add(go);
			if (sleeping != null) sleeping.Add(go);
		}

		// Awake and OnEnable for an active object's scripts, then its children's.
		internal static void Wake(GameObject go)
		{
			if (go.isPrefab || go.destroyed || !go.activeInHierarchy || (sleeping != null && sleeping.Contains(go))) return;
			foreach (Component c in go.components.ToArray()) WakeComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		internal static void WakeComponent(Component c)
		{
			GameObject go = c.gameObject;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || go.isPrefab || !go.activeInHierarchy || (sleeping != null && sleeping.Contains(go))) return;
			if (!mb.awoken) { mb.awoken = true; Invoke(mb, "Awake", null); }
			if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed) { mb.enableCalled = true; Invoke(mb, "OnEnable", null); }
		}

		internal static void Deactivate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
			foreach (Component c in go.components.ToArray()) Disable(c);
		}

		static void Disable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			coroutines.ForEach(co => { if (co.owner == mb) co.done = true; });
			if (mb.enableCalled) { mb.enableCalled = false; Invoke(mb, "OnDisable", null); }
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabledFlag && !mb.enableCalled) { mb.enableCalled = true; Invoke(mb, "OnEnable", null); }
			else if (!mb.enabledFlag && mb.enableCalled) { mb.enableCalled = false; Invoke(mb, "OnDisable", null); }
		}

		internal static void QueueDestroy(Object obj)
		{
			if (Object.IsNull(obj) || obj.destroyQueued) return;
			obj.destroyQueued = true;
			destroyQueue.Add(obj);
		}

		static void EndOfFrame()
		{
			ProcessDestroys();
			if (pendingScene != null) {
				LoadScene();
				ProcessDestroys();
			}
		}

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				// Unity refuses to destroy a Transform component and logs an error, but here a
				// queued Transform is marked destroyed and removed from its object's components.
				// Any object that is neither a GameObject nor a Component, such as a
				// ScriptableObject, is only marked destroyed, with no OnDisable or OnDestroy call,
				// though Unity makes both.
				if (o is GameObject) DestroyNow((GameObject)o);
				else if (o is Component && !o.destroyed) {
					Component c = (Component)o;
					Disable(c);
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Invoke((MonoBehaviour)c, "OnDestroy", null);
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				} else o.destroyed = true;
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			if (go.activeInHierarchy) Deactivate(go);
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken) Invoke(mb, "OnDestroy", null);
				c.destroyed = true;
			}
			go.destroyed = true;
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentTransform == null && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = scenes.Keys.ToList().IndexOf(name);
			Action build;
			sleeping = new List<GameObject>();
			List<GameObject> created = sleeping;
			try {
				// A name with no registered builder still clears the old scene's root objects,
				// except those kept by DontDestroyOnLoad, and becomes loadedLevelName with
				// loadedLevel -1. Unity instead logs that the level is not in the build settings
				// and does not load it.
				if (scenes.TryGetValue(name, out build)) build();
			} finally { sleeping = null; }
			foreach (GameObject go in created) if (go.transform.parentTransform == null) Wake(go);
			ForEachScript(mb => Invoke(mb, "OnLevelWasLoaded", Application.loadedLevel));
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> wasSleeping = sleeping;
			sleeping = new List<GameObject>();
			GameObject copy;
			try {
				copy = CloneTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Value is Component && !(pair.Value is Transform)) Remap((Component)pair.Value, map);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			} finally {
				List<GameObject> made = sleeping;
				sleeping = wasSleeping;
				if (wasSleeping != null) wasSleeping.AddRange(made);
			}
			Wake(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			if (source.transform is RectTransform) go.ReplaceTransform();
			go.transform.localPos = source.transform.localPos;
			go.transform.localRot = source.transform.localRot;
			if (parent != null) go.transform.SetParent(parent, false);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				CopyFields(c, copy);
				if (c is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// The fields Unity's serializer keeps: all of the stand-in's own, a script's public and [SerializeField] ones.
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Engine).Assembly || (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField"))))
						yield return f;
		}

		static void CopyFields(Component from, Component to)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType())) {
				object v = f.GetValue(from);
				if (v is Array) v = ((Array)v).Clone();
				else if (v is IList && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), v);
				// Arrays are cloned and generic lists are copied one level deep, but any other
				// reference value, such as a nested class instance or a Dictionary, is shared by
				// the original and the copy. Unity's serializer copies serializable classes by
				// value and does not carry over fields of types it cannot serialize.
				f.SetValue(to, v);
			}
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType())) {
				object v = f.GetValue(c);
				Object o = v as Object, mapped;
				if (o != null && map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
				IList list = v as IList;
				if (list != null)
					for (int i = 0; i < list.Count; i++)
						if (list[i] is Object && map.TryGetValue((Object)list[i], out mapped)) list[i] = mapped;
			}
		}

		// Public strings, arrays and lists of a new script start empty, as Unity's serializer leaves them.
		internal static void SetSerializedDefaults(Component c)
		{
			if (c.GetType().Assembly == typeof(Engine).Assembly) return;
			foreach (FieldInfo f in SerializedFields(c.GetType())) {
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			return m;
		}

		// Calls an event function or message receiver if the script has one; an IEnumerator one runs
		// as a coroutine. An exception is logged and the frame goes on, as in Unity.
		internal static bool Invoke(Object target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			try {
				object result = m.Invoke(target, m.GetParameters().Length == 0 ? new object[0] : new object[] { arg });
				if (result is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg) { return Invoke(mb, name, arg); }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				object w = co.waitingOn;
				// Only null, WaitForSeconds, a finished WWW or a finished Coroutine let a
				// coroutine resume. Any other yielded value, such as an int, leaves it waiting for
				// good, whereas Unity treats such a value like null and resumes on the next frame.
				bool ready = w == null
					|| (w is WaitForSeconds && Time.time >= co.resumeAt - 1e-5f)
					|| (w is WWW && ((WWW)w).isDone)
					|| (w is Coroutine && ((Coroutine)w).done);
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (!more) { co.stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator) { co.stack.Push((IEnumerator)current); continue; }
				co.waitingOn = current;
				if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
			co.done = true;
		}
	}
}
