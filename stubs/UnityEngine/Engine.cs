// Stand-in for the engine's player loop: the scene, messages, coroutines, the frame with its fixed steps, and levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int waitKind;
		internal float resumeTime;
		internal int resumeFrame;
		internal List<Coroutine> waiters = new List<Coroutine>();
	}

	internal static class Engine
	{
		const int WaitFrame = 0, WaitTime = 1, WaitFixed = 2, WaitEnd = 3, WaitOther = 4;

		internal static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int buildDepth;
		internal static string pendingLevel;
		static bool inEndOfFrame;

		internal static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			buildDepth = 0;
			pendingLevel = null;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.inScene && go.activeSelf && !go.destroyed)
					yield return go;
		}

		internal static bool Live(GameObject go) { return go != null && go.inScene && go.activeSelf && !go.destroyed; }

		internal static void Wake(GameObject go)
		{
			if (buildDepth > 0 || !Live(go))
				return;
			foreach (Component c in go.components.ToArray())
				if (!c.awoken && !c.destroyed && Live(go)) {
					c.awoken = true;
					Send(c, "Awake");
				}
		}

		internal static void WakeAll()
		{
			foreach (GameObject go in objects.ToArray())
				Wake(go);
		}

		internal static MethodInfo FindMessage(Type type, string name, int nArgs)
		{
			MethodInfo found;
			if (messageCache.TryGetValue((type, name, nArgs), out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == nArgs) {
						found = m;
						break;
					}
				if (found != null)
					break;
			}
			messageCache[(type, name, nArgs)] = found;
			return found;
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed)
				return;
			MethodInfo m = FindMessage(mb.GetType(), message, args.Length);
			if (m == null)
				return;
			object result;
			try {
				result = m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.ToString());
				return;
			}
			if (result is IEnumerator)
				StartCoroutine(mb, (IEnumerator)result, null);
		}

		internal static void Send(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				Send(c, message, args);
		}

		static void Broadcast(string message, bool enabledOnly)
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && mb.started && (mb.enabled || !enabledOnly) && Live(go))
						Send(mb, message);
				}
		}

		static void StartPending()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.started && mb.enabled && Live(go)) {
						mb.started = true;
						Send(mb, "Start");
					}
				}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			co.methodName = methodName;
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName))
					Finish(co, false);
		}

		internal static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner.go == go)
					Finish(co, false);
		}

		static void Finish(Coroutine co, bool resumeWaiters)
		{
			co.done = true;
			coroutines.Remove(co);
			if (!resumeWaiters)
				return;
			foreach (Coroutine w in co.waiters.ToArray())
				if (!w.done)
					Step(w);
			co.waiters.Clear();
		}

		static void Step(Coroutine co)
		{
			while (true) {
				if (co.done)
					return;
				bool more;
				try {
					more = co.routine.MoveNext();
				} catch (Exception e) {
					Debug.LogError(e.ToString());
					more = false;
				}
				if (!more) {
					Finish(co, true);
					return;
				}
				object y = co.routine.Current;
				if (y is WaitForSeconds) {
					co.waitKind = WaitTime;
					co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				} else if (y is WaitForFixedUpdate) {
					co.waitKind = WaitFixed;
				} else if (y is WaitForEndOfFrame) {
					co.waitKind = WaitEnd;
					co.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				} else if (y is Coroutine || y is IEnumerator) {
					Coroutine other = y as Coroutine ?? StartCoroutine(co.owner, (IEnumerator)y, null);
					if (other.done)
						continue;
					co.waitKind = WaitOther;
					other.waiters.Add(co);
				} else {
					co.waitKind = WaitFrame;
					co.resumeFrame = Time.frameCount + 1;
				}
				return;
			}
		}

		static void Resume(int kind)
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.waitKind != kind)
					continue;
				if (co.owner.destroyed || !Live(co.owner.go)) {
					Finish(co, false);
					continue;
				}
				if (kind == WaitTime && Time.time < co.resumeTime)
					continue;
				if ((kind == WaitFrame || kind == WaitEnd) && Time.frameCount < co.resumeFrame)
					continue;
				Step(co);
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null)
				pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent here, unlike Unity, which sends OnDestroy to
		/// each script of a destroyed object.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject) {
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				StopCoroutines(go);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				foreach (Component c in go.components)
					c.destroyed = true;
				objects.Remove(go);
			} else if (obj is Component) {
				Component c = (Component)obj;
				if (c is MonoBehaviour)
					StopCoroutine((MonoBehaviour)c, null);
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
				if (d.Value <= Time.time) {
					pendingDestroys.Remove(d);
					DestroyNow(d.Key);
				}
		}

		/// <summary>
		/// Every frame here lasts exactly 1/60 s times timeScale, and realtimeSinceStartup also
		/// steps 1/60 s per frame; in Unity both follow the real clock. With a fixedDeltaTime of
		/// 0.02, five fixed steps run in every six frames.
		/// </summary>
		internal static void Frame()
		{
			Input.NextFrame();
			Time.frameCount++;
			Time.frameDelta = Time.timeScale / 60f;
			Time.realtimeSinceStartup += 1 / 60f;
			Time.frameTime += Time.frameDelta;
			Time.levelTime += Time.frameDelta;
			StartPending();
			while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5f) {
				Time.inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate", true);
				Physics.Step();
				Resume(WaitFixed);
				Time.inFixedStep = false;
				StartPending();
			}
			Broadcast("Update", true);
			Resume(WaitFrame);
			Resume(WaitTime);
			Broadcast("LateUpdate", true);
			GUI.BeginOnGUIPass();
			// OnGUI is sent once per frame here, unlike Unity, which calls it once per GUI event,
			// at least for layout and repaint each frame.
			Broadcast("OnGUI", true);
			GUI.EndOnGUIPass();
			inEndOfFrame = true;
			Resume(WaitEnd);
			inEndOfFrame = false;
			ProcessDestroys();
			if (pendingLevel != null)
				LoadLevelNow();
		}

		static void LoadLevelNow()
		{
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.root.gameObject.keep)
					DestroyNow(go);
			Time.levelTime = 0;
			Application.loadedLevelName = level;
			Build(Host.levels[level]);
		}

		internal static void Build(Action builder)
		{
			buildDepth++;
			try {
				builder();
			} finally {
				buildDepth--;
			}
			if (buildDepth == 0)
				WakeAll();
		}

		internal static void ApplicationFocus(bool focused)
		{
			foreach (GameObject go in SceneObjects())
				Send(go, "OnApplicationFocus", focused);
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new IdentityComparer());
			GameObject copy = CopyHierarchy(src, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is GameObject)
					Wake((GameObject)pair.Value);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : ""));
			copy.tag = src.tag;
			copy.layer = src.layer;
			copy.isStatic = src.isStatic;
			copy.activeSelf = src.activeSelf;
			map[src] = copy;
			map[src.transform] = copy.transform;
			foreach (Component c in src.components) {
				if (c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children) {
				GameObject childCopy = CopyHierarchy(child.gameObject, map);
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
				childCopy.transform.SetParentKeepLocal(copy.transform);
			}
			return copy;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool engineType;
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				engineType = t.Assembly == typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (f.IsNotSerialized || f.IsInitOnly)
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, engineType));
				}
			}
			if (src is Behaviour)
				((Behaviour)dst).enabled = ((Behaviour)src).enabled;
		}

		static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CopyValue(object v, Dictionary<Object, Object> map, bool engineType)
		{
			if (v is Object) {
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (v is Array) {
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(CopyValue(a.GetValue(i), map, engineType), i);
				return a;
			}
			if (v is ICloneableState)
				return ((ICloneableState)v).CloneState();
			// Serializable class values are copied one level deep here, so objects they refer to
			// stay shared with the original. Unity's Instantiate copies nested serialized data all
			// the way down.
			if (v != null && !engineType && v.GetType().IsClass && v.GetType().IsSerializable && !(v is string) && !(v is Delegate))
				return memberwiseClone.Invoke(v, null);
			return v;
		}

		class IdentityComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	internal interface ICloneableState
	{
		object CloneState();
	}

	public static class Time
	{
		internal static float frameTime, frameDelta, levelTime;
		internal static bool inFixedStep;
		public static int frameCount { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float timeSinceLevelLoad { get { return levelTime; } }
		public static float realtimeSinceStartup { get; internal set; }

		internal static void Reset()
		{
			frameTime = frameDelta = levelTime = 0;
			inFixedStep = false;
			frameCount = 0;
			fixedTime = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1;
			realtimeSinceStartup = 0;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to Host.AddLog instead of Unity's console, and LogError adds an "Error: "
		/// prefix.
		/// </summary>
		public static void Log(object message) { Host.AddLog(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.AddLog("Error: " + message); }
	}
}
