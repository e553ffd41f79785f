/*
 * Lays a fading ribbon mesh behind the object. A new quad is added whenever it has moved
 * distanceThreshold or turned rotationThreshold degrees, quads older than disappearTime are
 * removed from the front, and the mesh is rebuilt each LateUpdate from parallel vertex, uv and
 * index lists. Vertices are stored in world space, so the mesh object sits at the origin
 * unrotated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
	public class TankTrack : MonoBehaviour
	{
		public GameObject trackMeshPre;
		GameObject trackMeshInstance;
		Mesh trackMesh;

		Vector3 lastPos;
		float lastRotaY;
		int uvY = 0;

		public float width = 1f;
		public float distanceThreshold = 0.2f;
		public float rotationThreshold = 30f;
		public float disappearTime = 5f;

		List<Vector3> m_vertices = new List<Vector3>();
		List<Vector2> m_uvs = new List<Vector2>();
		List<int> m_triangles = new List<int>();

		List<float> quadTimers = new List<float>();

		private void OnEnable()
		{
			Create();
			Apply();
		}

		private void LateUpdate()
		{
			if (CanGenerate())
			{
				Generate();
			}
			Disappear();
			Apply();
		}

		/// <summary>
		/// The .mesh accessor yields a per-object copy, so it is destroyed here, and OnEnable
		/// builds a fresh strip.
		/// </summary>
		private void OnDisable()
		{
			if (trackMeshInstance)
			{
				Destroy(trackMeshInstance);
			}
			Destroy(trackMesh);
		}

		/// <summary>
		/// 移除超时的四边形
		/// </summary>
		private void Disappear()
		{
			// Timers start at zero and all grow by the same amount, so expired quads always form a
			// prefix of the list.
			int count = 0;
			for (int i = 0; i < quadTimers.Count; i++)
			{
				float timer = (quadTimers[i] += Time.deltaTime);
				if (timer > disappearTime)
				{
					count++;
				}
			}
			for (int i = 0; i < count; i++)
			{
				// Each quad owns its older vertex pair and six indices; the newer pair stays for
				// the following quad.
				m_vertices.RemoveAt(0);
				m_vertices.RemoveAt(0);
				m_uvs.RemoveAt(0);
				m_uvs.RemoveAt(0);
				m_triangles.RemoveAt(0);
				m_triangles.RemoveAt(0);
				m_triangles.RemoveAt(0);
				m_triangles.RemoveAt(0);
				m_triangles.RemoveAt(0);
				m_triangles.RemoveAt(0);
				quadTimers.RemoveAt(0);
				// With no quads left, the lone remaining pair is dropped too, and Generate
				// restarts the strip.
				if (quadTimers.Count == 0)
				{
					m_vertices.Clear();
					m_uvs.Clear();
					m_triangles.Clear();
				}
			}
			if (count > 0)
			{
				for (int i = 0; i < m_triangles.Count; i++)
				{
					// Removing count pairs shifts every vertex down by 2·count; for example,
					// removing one quad turns indices 4,3,2 into 2,1,0.
					m_triangles[i] -= count * 2;
				}
			}
		}

		private void Apply()
		{
			// Clearing first stops Unity rejecting old triangles that point past a shorter vertex
			// array.
			trackMesh.Clear();
			trackMesh.vertices = m_vertices.ToArray();
			trackMesh.uv = m_uvs.ToArray();
			trackMesh.triangles = m_triangles.ToArray();
		}

		/// <summary>
		/// 根据坦克方向和当前位置生成一个新的四边形
		/// </summary>
		private void Generate()
		{
			float halfWidth = this.width / 2;
			//新添加点
			m_vertices.Add(transform.TransformPoint(-halfWidth, 0f, 0f));
			m_vertices.Add(transform.TransformPoint(halfWidth, 0f, 0f));
			//新添加uv
			m_uvs.Add(new Vector2(0, uvY));
			m_uvs.Add(new Vector2(1, uvY));
			// V alternates between 0 and 1 per pair, so each quad spans the texture once, flipped
			// every other quad.
			uvY = uvY ^ 1;
			//新添加三角形
			int start = m_vertices.Count;
			// 带子清空后，这一对点只作为新带子的起边
			if (start < 4)
			{
				return;
			}
			// With six vertices, the new quad joins pair 2,3 to pair 4,5 as triangles 4,3,2 and
			// 4,5,3, with the same winding as the first quad.
			m_triangles.Add(start - 2);
			m_triangles.Add(start - 3);
			m_triangles.Add(start - 4);
			m_triangles.Add(start - 2);
			m_triangles.Add(start - 1);
			m_triangles.Add(start - 3);
			//创建新消失计时器
			quadTimers.Add(0);
		}

		/// <summary>
		/// 创建坦克履带
		/// </summary>
		private void Create()
		{
			trackMeshInstance = Instantiate(trackMeshPre, Vector3.zero, Quaternion.identity);
			trackMesh = trackMeshInstance.GetComponent<MeshFilter>().mesh;
			//记录初始位置和方向
			lastPos = transform.position;
			lastRotaY = transform.rotation.eulerAngles.y;
			//添加初始第一个四边形
			float halfWidth = this.width / 2;
			m_vertices.Clear();
			m_vertices.Add(transform.TransformPoint(-halfWidth, 0f, 0f));
			m_vertices.Add(transform.TransformPoint(halfWidth, 0f, 0f));
			m_vertices.Add(transform.TransformPoint(-halfWidth, 0f, 1));
			m_vertices.Add(transform.TransformPoint(halfWidth, 0f, 1));
			//制定UV值
			m_uvs.Clear();
			m_uvs.Add(new Vector2(0, 0));
			m_uvs.Add(new Vector2(1, 0));
			m_uvs.Add(new Vector2(0, 1));
			m_uvs.Add(new Vector2(1, 1));
			//制定三角形
			m_triangles.Clear();
			m_triangles.Add(2);
			m_triangles.Add(1);
			m_triangles.Add(0);
			m_triangles.Add(2);
			m_triangles.Add(3);
			m_triangles.Add(1);
			//创建新消失计时器
			quadTimers.Clear();
			quadTimers.Add(0);
		}

		/// <summary>
		/// 有可以生成的距离和角度差阈值判断
		/// </summary>
		private bool CanGenerate()
		{
			// The squared comparison avoids a root (0.2 compares as 0.04), and DeltaAngle wraps,
			// so 350° against 10° counts as 20°.
			bool canGenerate =
				(transform.position - lastPos).sqrMagnitude >= distanceThreshold * distanceThreshold
				|| Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y, lastRotaY)) >= rotationThreshold;
			if (canGenerate)
			{
				lastPos = transform.position;
				lastRotaY = transform.rotation.eulerAngles.y;
			}
			return canGenerate;
		}

	}
}
