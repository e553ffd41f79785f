// Stand-in for Behavior Designer's runtime: BehaviorTree, GlobalVariables and the shared variables.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	public abstract class SharedVariable
	{
		public string Name { get; set; }
		public bool IsShared { get; set; }
		public bool IsGlobal { get; set; }
		public abstract object GetValue();
		public abstract void SetValue(object value);
		public override string ToString() { return Name + " = " + GetValue(); }

		internal static SharedVariable Find(List<SharedVariable> list, string name) { return list.Find(v => v.Name == name); }
		internal static void Add(List<SharedVariable> list, string name, SharedVariable item, bool global)
		{
			item.Name = name;
			item.IsShared = true;
			item.IsGlobal = global;
			list.RemoveAll(v => v.Name == name);
			list.Add(item);
		}
		internal static void SetValue(List<SharedVariable> list, string name, object value)
		{
			SharedVariable v = Find(list, name);
			if (v == null) Debug.LogError("Error: No variable exists with name " + name);
			else v.SetValue(value);
		}
	}

	public abstract class SharedVariable<T> : SharedVariable
	{
		protected T mValue;
		public T Value { get { return mValue; } set { mValue = value; } }
		public override object GetValue() { return mValue; }
		public override void SetValue(object value) { mValue = (T)value; }
	}

	public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) { return new SharedFloat { Value = value }; } }
	public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int value) { return new SharedInt { Value = value }; } }
	public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool value) { return new SharedBool { Value = value }; } }
	public class SharedString : SharedVariable<string> { public static implicit operator SharedString(string value) { return new SharedString { Value = value }; } }
	public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject value) { return new SharedGameObject { Value = value }; } }
	public class SharedTransform : SharedVariable<Transform> { public static implicit operator SharedTransform(Transform value) { return new SharedTransform { Value = value }; } }
	public class SharedGameObjectList : SharedVariable<List<GameObject>>
	{
		public SharedGameObjectList() { mValue = new List<GameObject>(); }
		public static implicit operator SharedGameObjectList(List<GameObject> value) { return new SharedGameObjectList { Value = value }; }
	}

	/// <summary>The global variables every tree can bind to (one set, kept across scenes).</summary>
	public class GlobalVariables
	{
		/// <summary>
		/// This stub keeps the global variables in a plain in-memory object that starts empty,
		/// unlike Behavior Designer, where GlobalVariables is a ScriptableObject asset loaded from
		/// Resources with its variables set up in the editor.
		/// </summary>
		public static GlobalVariables Instance { get; } = new GlobalVariables();
		private readonly List<SharedVariable> variables = new List<SharedVariable>();
		public SharedVariable GetVariable(string name) { return SharedVariable.Find(variables, name); }
		public void SetVariable(string name, SharedVariable item) { SharedVariable.Add(variables, name, item, true); }
		public void SetVariableValue(string name, object value) { SharedVariable.SetValue(variables, name, value); }
	}

	/// <summary>
	/// Runs a task tree built in code (root), one tick a frame. A task's shared field is bound to a
	/// tree or global variable by holding the same SharedVariable instance. Instantiate gives the copy
	/// its own tasks and variables (same sharing, references into the hierarchy mapped), made the
	/// first time the copy is used.
	/// </summary>
	public class BehaviorTree : MonoBehaviour
	{
		private enum State { Stopped, Running, Paused }
		private sealed class Origin { public BehaviorTree tree; }

		public bool startWhenEnabled = true, pauseWhenDisabled, restartWhenComplete;
		private Task rootTask;
		private List<SharedVariable> variables = new List<SharedVariable>();
		private Origin origin;
		[System.NonSerialized] private bool own, awoken;
		[System.NonSerialized] private State state;

		public BehaviorTree() { origin = new Origin { tree = this }; }

		public Task root { get { Own(); return rootTask; } set { Own(); rootTask = value; } }
		public bool isPaused { get { return state == State.Paused; } }
		public bool isRunning { get { return state == State.Running; } }

		public SharedVariable GetVariable(string name) { Own(); return SharedVariable.Find(variables, name); }
		public void SetVariable(string name, SharedVariable item) { Own(); SharedVariable.Add(variables, name, item, false); }
		public void SetVariableValue(string name, object value) { Own(); SharedVariable.SetValue(variables, name, value); }

		public void EnableBehavior()
		{
			Own();
			if (state == State.Running) return;
			if (!awoken && rootTask != null)
			{
				awoken = true;
				Each(rootTask, t => { t.gameObject = gameObject; t.transform = transform; });
				Each(rootTask, t => t.OnAwake());
			}
			if (state == State.Paused) Each(rootTask, t => { if (t.isRunning) t.OnPause(false); });
			state = State.Running;
		}

		public void DisableBehavior(bool pause = false)
		{
			Own();
			if (state == State.Running && pause)
			{
				state = State.Paused;
				Each(rootTask, t => { if (t.isRunning) t.OnPause(true); });
			}
			else if (state != State.Stopped && !pause)
			{
				state = State.Stopped;
				rootTask?.End();
			}
		}

		private void OnEnable() { if (startWhenEnabled || state == State.Paused) EnableBehavior(); }
		private void OnDisable() { DisableBehavior(pauseWhenDisabled); }

		/// <summary>
		/// This stub ticks each tree from its own Update every frame, unlike Behavior Designer,
		/// where one BehaviorManager ticks all trees at its configured update interval.
		/// </summary>
		private void Update()
		{
			Own();
			if (state != State.Running || rootTask == null) return;
			if (rootTask.Run() != TaskStatus.Running && !restartWhenComplete) state = State.Stopped;
		}

		private static void Each(Task t, System.Action<Task> action)
		{
			if (t == null) return;
			action(t);
			if (t.Subtasks != null) foreach (Task c in t.Subtasks) Each(c, action);
		}

		// ---- the copy's own tasks and variables ----

		private void Own()
		{
			if (own) return;
			own = true;
			if (ReferenceEquals(origin.tree, this)) return;
			var done = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Transform from = origin.tree.gameObject.transform;
			rootTask = (Task)Copy(rootTask, done, from);
			variables = (List<SharedVariable>)Copy(variables, done, from);
			origin = new Origin { tree = this };
		}

		private object Copy(object v, Dictionary<object, object> done, Transform from)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is System.Delegate) return v;
			if (v is Object o) return Map(o, from);
			if (v is SharedVariable s && s.IsGlobal) return v;
			if (done.TryGetValue(v, out object copy)) return copy;
			System.Type type = v.GetType();
			if (v is System.Array array)
			{
				System.Array a = (System.Array)array.Clone();
				done[v] = a;
				for (int i = 0; i < a.Length; i++) a.SetValue(Copy(array.GetValue(i), done, from), i);
				return a;
			}
			if (v is IList list && type.IsGenericType)
			{
				IList l = (IList)System.Activator.CreateInstance(type);
				done[v] = l;
				foreach (object item in list) l.Add(Copy(item, done, from));
				return l;
			}
			if (!(v is Task) && !(v is SharedVariable)) return v;
			object n = RuntimeHelpers.GetUninitializedObject(type);
			done[v] = n;
			for (; type != null; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, Copy(f.GetValue(v), done, from));
			return n;
		}

		// An object in the original tree's hierarchy maps to the one at the same place in this one.
		private Object Map(Object o, Transform from)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go is null) return o;
			var path = new List<int>();
			Transform t = go.transform;
			for (; !(t is null) && !ReferenceEquals(t, from); t = t.parent)
				path.Add(t.parent is null ? 0 : t.parent.children.IndexOf(t));
			if (t is null) return o;
			Transform to = transform;
			for (int i = path.Count - 1; i >= 0; i--)
			{
				if (path[i] >= to.childCount) return o;
				to = to.GetChild(path[i]);
			}
			if (o is GameObject) return to.gameObject;
			int k = go.components.IndexOf((Component)o);
			return k < to.gameObject.components.Count ? to.gameObject.components[k] : o;
		}
	}
}
