/*
 * Builds a runtime navigation mesh from every MeshFilter on the layer named by Config.NAV_MESH and
 * keeps it registered with NavMesh. While enabled, AutoBuild rebuilds it at once and then every
 * updateDeltaTime seconds, and FightingManager also calls Build after building a map. Each build
 * collects the mesh sources, bakes them into fresh NavMeshData within fixed bounds, removes the
 * previous instance and adds the new one. DefaultExecutionOrder(-200) runs its callbacks before
 * scripts with default order, so Instance is set early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace TankMission
{
    [DefaultExecutionOrder(-200)]
    public class GameNavMeshBuilder : MonoBehaviour
    {
        public static GameNavMeshBuilder Instance { get; private set; }

        private NavMeshBuildSettings buildSettings;



        private NavMeshData m_NavMeshData;
        private NavMeshDataInstance m_Instance;

        #region 范围
        /// <summary>
        /// Fixed bake area: 40 by 40 centred on (16.25, 16.25) in x and z, which covers -3.75 to
        /// 36.25 on both axes and 2 units of height.
        /// </summary>
        private Vector3 center = new Vector3(16.25f, 0.5f, 16.25f);
        private Vector3 m_Size = new Vector3(40f, 2f, 40f);
        #endregion


        private List<MeshFilter> m_Meshes = new List<MeshFilter>();
        private List<NavMeshBuildSource> m_Sources = new List<NavMeshBuildSource>();

        /// <summary>
        /// Update the navmesh when time up
        /// </summary>
        public float updateDeltaTime = 10f;

        private void Awake()
        {
            Instance = this;

            InitBuildSettings();
        }
        private Coroutine autoBuild;
        private void OnEnable()
        {
            // Starts the periodic rebuild; OnDisable stops it and removes the registered mesh.
            autoBuild = StartCoroutine(AutoBuild());
        }
        private void OnDisable()
        {
            StopCoroutine(autoBuild);
            m_Instance.Remove();
        }
        IEnumerator AutoBuild()
        {
            while (true)
            {
                Build();

                // A scaled wait, so no rebuilds happen while Time.timeScale is 0.
                yield return new WaitForSeconds(updateDeltaTime);
            }
        }
        /// <summary>
        /// Build the navmesh with the current build settings
        /// </summary>
        /// <param name="asyncUpdate">asynchronous to update the navmesh </param>
        public void Build(bool asyncUpdate = false)
        {
            // Each build uses fresh data, so the previous NavMeshData stays valid until its
            // instance is removed.
            m_NavMeshData = new NavMeshData();

            if (asyncUpdate)
            {
                Collect();
                StartCoroutine(AsyncUpdate());
            }
            else
            {
                Collect();
                // The synchronous path bakes now and swaps the registered instance in the same
                // call.
                NavMeshBuilder.UpdateNavMeshData(m_NavMeshData, buildSettings, m_Sources, QuantizedBounds());
                m_Instance.Remove();
                m_Instance = NavMesh.AddNavMeshData(m_NavMeshData);
            }
        }
        /// <summary>
        /// Asynchronous to update the navmesh
        /// </summary>
        IEnumerator AsyncUpdate()
        {
            // The sources are collected before this coroutine starts; the instance is swapped only
            // after the async bake finishes.
            yield return NavMeshBuilder.UpdateNavMeshDataAsync(m_NavMeshData, buildSettings, m_Sources, QuantizedBounds());

            m_Instance.Remove();
            m_Instance = NavMesh.AddNavMeshData(m_NavMeshData);
        }



        #region 网格重建配置

        /// <summary>
        /// Build settings, called in Awake()
        /// </summary>
        private void InitBuildSettings()
        {
            buildSettings = NavMesh.CreateSettings();

            // With zero climb and zero slope, only flat surfaces are walkable, and the 0.65 radius
            // keeps paths that far from obstacle edges.
            buildSettings.agentClimb = 0f;
            buildSettings.agentHeight = 1f;
            buildSettings.agentRadius = 0.65f;
            buildSettings.agentSlope = 0;

            // Agent type 0 is the default agent type that the settings are baked for.
            buildSettings.agentTypeID = 0;
        }
        /// <summary>
        /// 搜索场景中所有的游戏物体拥有NavMesh层级对应的网格MeshFilter
        /// </summary>
        private void UpdateMeshes()
        {
            m_Meshes.Clear();

            MeshFilter[] filters = FindObjectsOfType<MeshFilter>();


            for (int i = 0; i < filters.Length; i++)
            {
                // A filter is kept only if its GameObject's layer is the one named by
                // Config.NAV_MESH; the search covers all active MeshFilters in the scene.
                if (filters[i].gameObject.layer == LayerMask.NameToLayer(Config.NAV_MESH))
                {
                    m_Meshes.Add(filters[i]);
                }
            }
        }
        /// <summary>
        /// 将所有存在的MeshFilter网格数据收集起来，放到m_Sources列表中
        /// </summary>
        private void Collect()
        {
            if (m_Sources.Count != 0)
            {
                m_Sources.Clear();
            }

            UpdateMeshes();

            for (int i = 0; i < m_Meshes.Count; i++)
            {
                MeshFilter filter = m_Meshes[i];

                // Filters destroyed since the search, or without a shared mesh, are skipped.
                if (filter == null)
                    continue;

                Mesh sharedMesh = filter.sharedMesh;

                if (sharedMesh == null)
                    continue;

                NavMeshBuildSource navSource = new NavMeshBuildSource();

                // a mesh 
                navSource.shape = NavMeshBuildSourceShape.Mesh;

                // the mesh
                navSource.sourceObject = sharedMesh;

                // the transform
                navSource.transform = filter.transform.localToWorldMatrix;

                // add the default area
                navSource.area = 0;

                // add the source
                m_Sources.Add(navSource);
            }
        }


        #region Quantize Bounds

        static Vector3 Quantize(Vector3 v, Vector3 quant)
        {
            // Rounds each component down to a multiple of quant. Example: 16.25 with quant 4 gives
            // 4 × floor(4.0625) = 16, and 0.5 with quant 0.2 gives 0.4.
            float x = quant.x * Mathf.Floor(v.x / quant.x);
            float y = quant.y * Mathf.Floor(v.y / quant.y);
            float z = quant.z * Mathf.Floor(v.z / quant.z);
            return new Vector3(x, y, z);
        }

        Bounds QuantizedBounds()
        {
            // Quantize the bounds to update only when there's a 10% change in size
            return new Bounds(Quantize(center, 0.1f * m_Size), m_Size);
        }

        #endregion

        #endregion

        #region DrawGizmos

        void OnDrawGizmosSelected()
        {
            // Green for the bounds the last bake used, yellow for the quantized bounds, and green
            // again for the raw box.
            if (m_NavMeshData)
            {
                Gizmos.color = Color.green;

                Gizmos.DrawWireCube(m_NavMeshData.sourceBounds.center, m_NavMeshData.sourceBounds.size);
            }

            Gizmos.color = Color.yellow;

            Bounds bounds = QuantizedBounds();

            Gizmos.DrawWireCube(bounds.center, bounds.size);


            Gizmos.color = Color.green;

            Gizmos.DrawWireCube(center, m_Size);
        }

        #endregion
    }
}
