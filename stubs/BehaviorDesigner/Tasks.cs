// Stand-in for Behavior Designer's tasks: Task, Action, Conditional, the task attributes, and the
// composites and built-in tasks the enemy trees are made of.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }
	public enum AbortType { None, Self, LowerPriority, Both }

	[System.AttributeUsage(System.AttributeTargets.Class)] public class TaskCategoryAttribute : System.Attribute { public TaskCategoryAttribute(string category) { } }
	[System.AttributeUsage(System.AttributeTargets.Class)] public class TaskDescriptionAttribute : System.Attribute { public TaskDescriptionAttribute(string description) { } }
	[System.AttributeUsage(System.AttributeTargets.Class)] public class TaskIconAttribute : System.Attribute { public TaskIconAttribute(string iconPath) { } }
	[System.AttributeUsage(System.AttributeTargets.Field)] public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }

	public abstract class Task
	{
		protected internal GameObject gameObject;
		protected internal Transform transform;
		internal bool isRunning;

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnEnd() { }
		public virtual void OnPause(bool paused) { }
		public virtual void OnReset() { }

		internal virtual List<Task> Subtasks { get { return null; } }

		/// <summary>One tick: OnStart if not running, the update, OnEnd when it finishes.</summary>
		internal TaskStatus Run()
		{
			if (!isRunning)
			{
				isRunning = true;
				OnStart();
			}
			TaskStatus s = Execute();
			if (s != TaskStatus.Running) End();
			return s;
		}
		internal virtual TaskStatus Execute() { return OnUpdate(); }

		/// <summary>Finishes or aborts the task (and its running children): OnEnd if it was running.</summary>
		internal virtual void End()
		{
			if (!isRunning) return;
			isRunning = false;
			OnEnd();
		}
	}

	public abstract class Action : Task { }
	public abstract class Conditional : Task { }

	public abstract class Composite : Task
	{
		public AbortType abortType;
		public List<Task> children = new List<Task>();
		protected int index;

		protected Composite(Task[] tasks) { children.AddRange(tasks); }
		internal override List<Task> Subtasks { get { return children; } }
		public override void OnStart() { index = 0; }

		internal override void End()
		{
			foreach (Task c in children) c.End();
			base.End();
		}

		/// <summary>Re-runs the leading conditional children before upTo: null if there are none, else whether all succeed.</summary>
		internal bool? Conditions(int upTo)
		{
			bool? hold = null;
			for (int i = 0; i < upTo && i < children.Count && children[i] is Conditional; i++)
			{
				TaskStatus s = children[i].Run();
				if (s == TaskStatus.Running) children[i].End();
				if (s != TaskStatus.Success) return false;
				hold = true;
			}
			return hold;
		}
	}

	/// <summary>Runs its children in order until one fails. Abort Self: fails once a leading conditional fails.</summary>
	public class Sequence : Composite
	{
		public Sequence(params Task[] children) : base(children) { }

		internal override TaskStatus Execute()
		{
			if ((abortType == AbortType.Self || abortType == AbortType.Both) && index > 0 && Conditions(index) == false)
				return TaskStatus.Failure;
			for (; index < children.Count; index++)
			{
				TaskStatus s = children[index].Run();
				if (s != TaskStatus.Success) return s;
			}
			return TaskStatus.Success;
		}
	}

	/// <summary>
	/// Runs its children in order until one succeeds. While a later child runs, an earlier composite
	/// child with abort LowerPriority (or Both) whose leading conditionals now all succeed takes over.
	/// </summary>
	public class Selector : Composite
	{
		public Selector(params Task[] children) : base(children) { }

		internal override TaskStatus Execute()
		{
			for (int j = 0; j < index && j < children.Count; j++)
			{
				if (!(children[j] is Composite c) || (c.abortType != AbortType.LowerPriority && c.abortType != AbortType.Both)) continue;
				if (c.Conditions(c.children.Count) != true) continue;
				children[index].End();
				index = j;
				break;
			}
			for (; index < children.Count; index++)
			{
				TaskStatus s = children[index].Run();
				if (s != TaskStatus.Failure) return s;
			}
			return TaskStatus.Failure;
		}
	}

	/// <summary>Runs all children each tick: fails as soon as one fails, succeeds once all have succeeded.</summary>
	public class Parallel : Composite
	{
		private TaskStatus[] status;

		public Parallel(params Task[] children) : base(children) { }
		public override void OnStart() { status = new TaskStatus[children.Count]; }

		internal override TaskStatus Execute()
		{
			bool all = true;
			for (int i = 0; i < children.Count; i++)
			{
				if (status[i] == TaskStatus.Inactive || status[i] == TaskStatus.Running) status[i] = children[i].Run();
				if (status[i] == TaskStatus.Failure) return TaskStatus.Failure;
				all &= status[i] == TaskStatus.Success;
			}
			return all ? TaskStatus.Success : TaskStatus.Running;
		}
	}

	/// <summary>Runs its child again each time it ends, for ever (Behavior Designer's Repeater with repeatForever).</summary>
	public class Repeater : Composite
	{
		public Repeater(Task child) : base(new[] { child }) { }

		internal override TaskStatus Execute()
		{
			children[0].Run();
			return TaskStatus.Running;
		}
	}

	/// <summary>Succeeds after waitTime seconds of scaled time (time paused with the tree does not count).</summary>
	public class Wait : Action
	{
		public SharedFloat waitTime = 1;
		private float startTime, pauseTime;

		public override void OnStart() { startTime = Time.time; }
		public override TaskStatus OnUpdate() { return Time.time - startTime >= waitTime.Value ? TaskStatus.Success : TaskStatus.Running; }
		public override void OnPause(bool paused)
		{
			if (paused) pauseTime = Time.time;
			else startTime += Time.time - pauseTime;
		}
	}

	/// <summary>Stores an active object with the tag in storeValue: Success, or Failure if there is none.</summary>
	public class FindWithTag : Action
	{
		public SharedString tag;
		public SharedGameObject storeValue;

		public override TaskStatus OnUpdate()
		{
			GameObject found = GameObject.FindWithTag(tag.Value);
			storeValue.Value = found;
			return found ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
