// Stand-in for UnityEngine.AI: NavMeshAgent (drives straight to its destination) and the nav mesh
// building calls, which keep what they are given.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	/// <summary>
	/// Drives straight toward its destination at speed, turning toward it at angularSpeed (degrees/s),
	/// and stops within stoppingDistance. A velocity set in a frame replaces that frame's move. It
	/// moves after the scripts' Update (in LateUpdate), as Unity's navigation does.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, angularSpeed = 120f, stoppingDistance;
		public bool isStopped;
		[System.NonSerialized] private Vector3 target, moved, forced;
		[System.NonSerialized] private bool hasTarget, isForced;

		public Vector3 destination { get { return hasTarget ? target : transform.position; } set { SetDestination(value); } }
		public bool hasPath { get { return hasTarget; } }
		public float remainingDistance { get { return hasTarget ? Flat(target - transform.position).magnitude : 0f; } }
		public Vector3 velocity
		{
			get { return moved; }
			set { forced = value; isForced = true; }
		}

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasTarget = true;
			return true;
		}

		private static Vector3 Flat(Vector3 v) { v.y = 0; return v; }

		private void OnDisable() { hasTarget = isForced = false; moved = Vector3.zero; }

		private void LateUpdate()
		{
			bool forcedNow = isForced;
			isForced = false;
			moved = Vector3.zero;
			if (isStopped || !hasTarget) return;
			float dt = Time.deltaTime;
			Vector3 to = Flat(target - transform.position);
			float distance = to.magnitude;
			if (distance <= Mathf.Max(stoppingDistance, 1e-4f) && !forcedNow) return;
			if (distance > 1e-4f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(to), angularSpeed * dt);
			Vector3 step = forcedNow ? forced * dt : to / distance * Mathf.Min(speed * dt, distance - stoppingDistance);
			transform.position += step;
			moved = dt > 0 ? step / dt : Vector3.zero;
		}
	}

	public sealed class NavMeshData : Object
	{
		public Bounds sourceBounds { get; internal set; }
		internal NavMeshBuildSettings settings;
		internal List<NavMeshBuildSource> sources = new List<NavMeshBuildSource>();
	}

	public struct NavMeshDataInstance
	{
		internal NavMeshData data;
		public void Remove() { if (data != null) NavMesh.added.Remove(data); }
	}

	public struct NavMeshBuildSettings
	{
		public int agentTypeID;
		public float agentRadius, agentHeight, agentSlope, agentClimb;
	}

	public enum NavMeshBuildSourceShape { Mesh }

	public struct NavMeshBuildSource
	{
		public NavMeshBuildSourceShape shape;
		public Object sourceObject;
		public Matrix4x4 transform;
		public int area;
	}

	public static class NavMesh
	{
		/// <summary>The nav mesh data in use, in the order added.</summary>
		internal static readonly List<NavMeshData> added = new List<NavMeshData>();

		public static NavMeshBuildSettings CreateSettings()
		{
			return new NavMeshBuildSettings { agentRadius = 0.5f, agentHeight = 2f, agentSlope = 45f, agentClimb = 0.75f };
		}
		public static NavMeshDataInstance AddNavMeshData(NavMeshData data)
		{
			added.Add(data);
			return new NavMeshDataInstance { data = data };
		}
	}

	public static class NavMeshBuilder
	{
		public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
		{
			data.settings = buildSettings;
			data.sources = new List<NavMeshBuildSource>(sources);
			data.sourceBounds = localBounds;
			return true;
		}
		public static AsyncOperation UpdateNavMeshDataAsync(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
		{
			UpdateNavMeshData(data, buildSettings, sources, localBounds);
			return new AsyncOperation { isDone = true, progress = 1f };
		}
	}
}
