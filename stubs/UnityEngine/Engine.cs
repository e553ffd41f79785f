// Stand-in for the Unity player loop: the object registry, the lifecycle messages in Unity's order,
// Instantiate's clone, Destroy at the end of the frame, coroutines and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal const int DontDestroyScene = -1;
		internal static bool BuildingAsset, BuildingScene;
		internal static int ActiveSceneId, ActiveBuildIndex = -1;
		internal static readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
		/// <summary>Engine parts that run each frame: physics before Update, tweens after the coroutines.</summary>
		internal static event Action PhysicsStep, AfterCoroutines, EndOfFrame;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Behaviour> behaviours = new List<Behaviour>();
		private static readonly List<GameObject> built = new List<GameObject>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static int pendingScene = -1;
		private static AsyncOperation pendingOperation;

		internal static IEnumerable<GameObject> LiveObjects() { return objects.ToArray().Where(g => !g.destroyed); }

		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			objects.Add(go);
			if (BuildingScene) built.Add(go);
		}

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b) || c.gameObject.isAsset) return;
			int order = Order(b), i = behaviours.Count;
			while (i > 0 && Order(behaviours[i - 1]) > order) i--;
			behaviours.Insert(i, b);
			if (!BuildingScene && c.gameObject.announcedActive) Wake(b);
		}

		private static int Order(Behaviour b)
		{
			return b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly);
				methods[(type, name)] = m;
			}
			return m;
		}

		internal static object Call(object target, MethodInfo m, object[] args = null)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), message);
			if (m == null) return;
			object result = Call(c, m, m.GetParameters().Length == 0 ? null : args);
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
		}

		// ---- activation ----

		private static void Wake(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.announcedActive) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.announcedEnabled && !b.destroyed && b.gameObject.announcedActive)
			{
				b.announcedEnabled = true;
				Send(b, "OnEnable");
			}
		}

		private static void Sleep(Behaviour b)
		{
			if (!b.announcedEnabled) return;
			b.announcedEnabled = false;
			Send(b, "OnDisable");
		}

		/// <summary>Announces a change of activeInHierarchy to the object and its children.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go.isAsset || go.destroyed || (BuildingScene && built.Contains(go.transform.root.gameObject))) return;
			bool active = go.activeInHierarchy;
			if (active != go.announcedActive)
			{
				go.announcedActive = active;
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
				{
					if (active) Wake(b);
					else
					{
						Sleep(b);
						if (b is MonoBehaviour mb) StopCoroutine(mb, null);
					}
				}
			}
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (b.gameObject.isAsset || !b.gameObject.announcedActive) return;
			if (b.enabled) Wake(b);
			else Sleep(b);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool buildingAsset = BuildingAsset;
			BuildingAsset = true;
			GameObject copy = CloneObject(source, map);
			BuildingAsset = buildingAsset;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, from.GetType().Assembly == typeof(Engine).Assembly);
			foreach (GameObject go in map.Values.OfType<GameObject>())
			{
				go.isAsset = buildingAsset;
				go.scene = ActiveSceneId;
				Register(go);
			}
			foreach (Behaviour b in map.Values.OfType<Behaviour>()) Added(b);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation.Value);
			if (parent != null) copy.transform.SetParent(parent, worldStays);
			Refresh(copy);
			return map[original];
		}

		private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf) copy.SetActive(false);
			copy.transform.CopyFrom(source.transform);
			if (source.transform is RectTransform r)
			{
				RectTransform c = (RectTransform)copy.transform;
				c.sizeDelta = r.sizeDelta;
				c.pivot = r.pivot;
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				map[c] = n;
			}
			foreach (Transform child in source.transform)
			{
				SetChild(copy.transform, CloneObject(child.gameObject, map).transform);
			}
			return copy;
		}

		private static void SetChild(Transform parent, Transform child)
		{
			Vector3 p = child.localPosition, s = child.localScale;
			Quaternion r = child.localRotation;
			child.SetParent(parent, false);
			child.localPosition = p;
			child.localRotation = r;
			child.localScale = s;
		}

		/// <summary>
		/// Copies what Unity serializes: public or [SerializeField] instance fields, not [NonSerialized]
		/// (every field of an engine component), with references into the original hierarchy pointed
		/// at the copy's own objects.
		/// </summary>
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool engineType)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.FieldType.IsSubclassOf(typeof(Delegate))) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engineType && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
				}
			}
		}

		private static bool Serializable(Type t)
		{
			// A jagged array or a list of lists passes this check through the recursion on its
			// element type. Unity's serializer does not store such nested collections, so clones
			// here keep data that an Instantiate in Unity would drop.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && (t.Namespace == "UnityEngine" || t.IsSerializable)) || (t.IsClass && t.IsSerializable && !t.IsGenericType);
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map, engineType));
				return copy;
			}
			if (!value.GetType().IsSerializable) return value;
			object clone = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, clone, map, engineType);
			return clone;
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Sleep(b);
				if (b is MonoBehaviour mb) StopCoroutine(mb, null);
				if (b.awoken) Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, object which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && (which == null || which == c || which == c.root)) Finish(c);
		}

		private static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		private static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait = current;
				c.frame = Time.frameCount;
				c.until = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.until;
			if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			return c.frame < Time.frameCount;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && Ready(c, endOfFrame)) Advance(c);
		}

		// ---- scenes ----

		internal static AsyncOperation LoadScene(int buildIndex)
		{
			pendingScene = buildIndex;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		private static void DoLoadScene()
		{
			int index = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = -1;
			foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && g.scene != DontDestroyScene).ToArray())
				DestroyNow(go);
			ActiveSceneId++;
			ActiveBuildIndex = index;
			BuildingScene = true;
			SceneBuilders[index]();
			BuildingScene = false;
			HashSet<GameObject> created = new HashSet<GameObject>(built);
			built.Clear();
			foreach (GameObject go in created) go.announcedActive = go.activeInHierarchy;
			foreach (Behaviour b in behaviours.ToArray())
				if (created.Contains(b.gameObject)) Wake(b);
			op.isDone = true;
			op.progress = 1f;
		}

		// ---- the frame ----

		internal static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			if (pendingScene >= 0) DoLoadScene();
			// No FixedUpdate message is ever sent; this event stands in for the physics step and
			// runs once per frame. Unity calls FixedUpdate on its fixed timestep, zero or more
			// times a frame, before Update.
			PhysicsStep?.Invoke();
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.destroyed || !b.announcedEnabled || b.started) continue;
				b.started = true;
				Send(b, "Start");
			}
			Pass("Update");
			RunCoroutines(false);
			AfterCoroutines?.Invoke();
			Pass("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is sent once per frame here. Unity calls OnGUI several times a frame, at least
			// once for layout and once for repaint, plus once for each input event.
			Pass("OnGUI");
			RunCoroutines(true);
			EndOfFrame?.Invoke();
			foreach (var pair in pendingDestroy.ToArray())
			{
				if (pair.Value > Time.time) continue;
				pendingDestroy.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		private static void Pass(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b.announcedEnabled && b.started && Method(b.GetType(), message) != null) Send(b, message);
		}
	}
}
