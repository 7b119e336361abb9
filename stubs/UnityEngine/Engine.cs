// Stand-in for the Unity engine's player loop: the host (example, tests) builds the scene objects,
// steps frames with Engine.Step and says what each scene build index holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class SceneData
		{
			public int BuildIndex;
			public bool IsLoaded = true;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
		static readonly List<Action> s_PendingSceneOps = new List<Action>();
		static readonly Dictionary<int, Action> s_SceneContents = new Dictionary<int, Action>();
		internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
		internal static SceneData ActiveScene, DontDestroyScene, Assets, s_BuildTarget;
		static int s_BuildDepth;
		static GameObject s_MouseTarget;

		static Engine() { Reset(); }

		/// <summary>
		/// Forgets every object and scene; the base scene (build index 0) is loaded and active again.
		/// </summary>
		static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) Forget(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_PendingSceneOps.Clear();
			s_SceneContents.Clear();
			s_Scenes.Clear();
			s_Scenes.Add(ActiveScene = new SceneData { BuildIndex = 0 });
			DontDestroyScene = new SceneData { BuildIndex = -1 };
			Assets = new SceneData { BuildIndex = -2, IsLoaded = false };
			s_BuildTarget = null;
			s_BuildDepth = 0;
			s_MouseTarget = null;
			Time.Reset();
			Input.Reset();
		}

		/// <summary>
		/// What the scene of that build index holds: the host builds its objects when the game loads it.
		/// </summary>
		public static void DefineScene(int buildIndex, Action build) { s_SceneContents[buildIndex] = build; }

		/// <summary>
		/// Builds objects as a scene load does: every Awake runs once the whole build is done.
		/// </summary>
		public static void Build(Action build)
		{
			s_BuildDepth++;
			try { build(); }
			finally { s_BuildDepth--; }
			if (s_BuildDepth == 0)
				foreach (GameObject go in s_Objects.ToArray()) Awaken(go);
		}

		/// <summary>
		/// A prefab: an object outside every scene that only serves as the original of Instantiate.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.MoveToScene(Assets);
			return go;
		}

		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			foreach (Action op in s_PendingSceneOps.ToArray())
			{
				s_PendingSceneOps.Remove(op);
				op();
			}
			SendMouseMessages();
			// Each frame sends only Start and Update to scripts; FixedUpdate, LateUpdate, OnEnable
			// and OnDisable are never sent here, unlike Unity, which calls them in its player
			// loop.
			MonoBehaviour[] behaviours = s_Behaviours.ToArray();
			foreach (MonoBehaviour mb in behaviours)
				if (Runs(mb) && !mb.m_Started)
				{
					mb.m_Started = true;
					Messages.Send(mb, "Start");
				}
			foreach (MonoBehaviour mb in behaviours)
				if (Runs(mb) && mb.m_Started) Messages.Send(mb, "Update");
			RunCoroutines(false);
			RunCoroutines(true);
			foreach (var pending in s_PendingDestroy.ToArray())
				if (pending.time <= Time.time)
				{
					s_PendingDestroy.Remove(pending);
					DestroyNow(pending.obj);
				}
			Input.EndFrame();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds; t += deltaTime) Step(deltaTime);
		}

		/// <summary>
		/// Steps frames until the condition holds; false if it still does not after maxSeconds.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < maxSeconds; t += deltaTime)
			{
				if (condition()) return true;
				Step(deltaTime);
			}
			return condition();
		}

		public static void PauseApplication(bool pause) { Broadcast("OnApplicationPause", pause); }

		public static void QuitApplication() { Broadcast("OnApplicationQuit"); }

		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken) Messages.Send(mb, message, args);
		}

		static bool Runs(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(go => !go.m_Destroyed && go.m_Scene != Assets).ToArray(); }

		internal static void Register(GameObject go)
		{
			go.m_Scene = s_BuildTarget ?? ActiveScene;
			s_Objects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
		}

		/// <summary>
		/// Runs Awake on the components that come alive: on live objects active in hierarchy, outside a build.
		/// </summary>
		internal static void Awaken(GameObject go)
		{
			if (s_BuildDepth > 0 || go.m_Scene == Assets || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Awoken && !mb.m_Destroyed)
				{
					mb.m_Awoken = true;
					Messages.Send(mb, "Awake");
				}
			foreach (Transform child in go.transform.m_Children.ToArray()) Awaken(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null)) s_PendingDestroy.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			// A Transform passed here reaches the last branch and is only marked destroyed while
			// staying on its object, unlike Unity, which refuses to destroy a Transform and logs
			// an error.
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				Forget(go);
			}
			else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.m_Awoken) Messages.Send(mb, "OnDestroy");
			c.m_Destroyed = true;
			if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
			if (c is MonoBehaviour behaviour) s_Behaviours.Remove(behaviour);
		}

		static void Forget(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			s_Objects.Remove(go);
			if (s_MouseTarget == go) s_MouseTarget = null;
		}

		#region Instantiate

		/// <summary>
		/// Copies a hierarchy with its components; references into the original hierarchy point at the copy.
		/// </summary>
		internal static Object Clone(Object original, Transform parent, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			s_BuildDepth++;
			GameObject copy;
			try
			{
				copy = CloneObject(source, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
			}
			finally { s_BuildDepth--; }
			Awaken(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, m_ActiveSelf = source.m_ActiveSelf };
			map[source] = copy;
			if (source.transform is RectTransform) copy.transform.BecomeRect();
			copy.transform.CopyFrom(source.transform);
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_Components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				copy.m_Components.Add(cc);
				Added(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childCopy = CloneObject(child.gameObject, map);
				childCopy.transform.m_Parent = copy.transform;
				copy.transform.m_Children.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>
		/// The engine's own components copy their whole state; game scripts copy what the engine serializes:
		/// public and [SerializeField] fields that are not [NonSerialized], events and delegates left out.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Delegate _: return value;
				case Array array:
					if (array.Rank != 1) return null;
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
					return copy;
				case IList list when value.GetType().IsGenericType:
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, map, engineType));
					return newList;
			}
			Type type = value.GetType();
			if (type.IsValueType) return value;
			// A public or [SerializeField] script field that holds a class without [Serializable]
			// is set to null on the copy, unlike Unity, which does not serialize such a field and
			// leaves the copy with whatever its initializer gave.
			if (!engineType && type.GetCustomAttribute<SerializableAttribute>() == null) return null;
			object clone = Activator.CreateInstance(type, true);
			for (Type t = type; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetCustomAttribute<NonSerializedAttribute>() == null) f.SetValue(clone, CopyValue(f.GetValue(value), map, engineType));
			return clone;
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { m_Owner = owner };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner) co.m_Stopped = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Stopped || co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
				{
					co.m_Done = true;
					s_Coroutines.Remove(co);
					continue;
				}
				if ((co.m_Wait is WaitForEndOfFrame) != endOfFrame) continue;
				// Only null, WaitForEndOfFrame, a WaitForSeconds deadline and a finished Coroutine
				// ever count as ready, so a coroutine that yields any other value, such as a
				// number, never resumes here, unlike Unity, which resumes it the next frame.
				bool ready = co.m_Wait == null || co.m_Wait is WaitForEndOfFrame
					|| (co.m_Wait is float until && Time.time >= until)
					|| (co.m_Wait is Coroutine other && other.m_Done);
				if (ready) Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			while (co.m_Stack.Count > 0)
			{
				IEnumerator top = co.m_Stack.Peek();
				if (!top.MoveNext())
				{
					co.m_Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Wait = current is WaitForSeconds w ? (object)(Time.time + w.m_Seconds) : current;
				return;
			}
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		#endregion

		#region Scenes

		internal static AsyncOperation LoadScene(int buildIndex)
		{
			var op = new AsyncOperation();
			s_PendingSceneOps.Add(() =>
			{
				var scene = new SceneData { BuildIndex = buildIndex };
				s_Scenes.Add(scene);
				s_BuildTarget = scene;
				try
				{
					if (s_SceneContents.TryGetValue(buildIndex, out Action build)) Build(build);
				}
				finally { s_BuildTarget = null; }
				op.isDone = true;
			});
			return op;
		}

		internal static AsyncOperation UnloadScene(int buildIndex)
		{
			var op = new AsyncOperation();
			s_PendingSceneOps.Add(() =>
			{
				SceneData scene = s_Scenes.FirstOrDefault(s => s.BuildIndex == buildIndex);
				if (scene != null)
				{
					foreach (GameObject go in s_Objects.ToArray())
						if (go.m_Scene == scene && go.transform.parent == null) DestroyNow(go);
					scene.IsLoaded = false;
					s_Scenes.Remove(scene);
					if (ActiveScene == scene) ActiveScene = s_Scenes[0];
				}
				op.isDone = true;
			});
			return op;
		}

		#endregion

		/// <summary>
		/// OnMouseDown goes to the object whose collider is nearest under the mouse when the button goes
		/// down, OnMouseDrag to it every frame the button stays down, OnMouseUp when it comes up.
		/// </summary>
		static void SendMouseMessages()
		{
			// Only down, drag and up are sent; OnMouseEnter, OnMouseOver, OnMouseExit and
			// OnMouseUpAsButton never are, unlike Unity, which sends them too.
			if (Input.GetMouseButtonDown(0) && Camera.main != null)
			{
				RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
				s_MouseTarget = hits.Length > 0 ? hits[0].transform.gameObject : null;
				if (s_MouseTarget != null) SendToAll(s_MouseTarget, "OnMouseDown");
			}
			else if (Input.GetMouseButton(0) && s_MouseTarget != null)
				SendToAll(s_MouseTarget, "OnMouseDrag");
			if (Input.GetMouseButtonUp(0) && s_MouseTarget != null)
			{
				GameObject target = s_MouseTarget;
				s_MouseTarget = null;
				SendToAll(target, "OnMouseUp");
			}
		}

		static void SendToAll(GameObject go, string message)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (Runs(mb)) Messages.Send(mb, message);
		}
	}
}
