/*
 * On Awake, publishes the patrol point objects and the eagle point as the Behavior Designer
 * globals EnemyPatrolPoints and EnemyPatrolPointsBase.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace TankMission
{
    //更新行为树里的全局变量
    public class UpdateBehaviorDesignerGlobalVariable : MonoBehaviour
    {
        public Transform enemyPatrolPointsParent,eaglePoint;

        private List<GameObject> enemyPatrolPoints = new List<GameObject>();
        private List<GameObject> enemyPatrolPointsBase = new List<GameObject>();

        void Awake()
        {
            UpdateVariable();
        }

        void UpdateVariable()
        {
            var points = enemyPatrolPointsParent.GetComponentsInChildren<Transform>();
            // Starts at 1 because index 0 is the parent itself; deeper descendants are included
            // too.
            for (int i = 1; i < points.Length; i++)
            {
                enemyPatrolPoints.Add(points[i].gameObject);
            }
            GlobalVariables.Instance.SetVariableValue("EnemyPatrolPoints",enemyPatrolPoints);

            // The base list holds only the eagle point.
            enemyPatrolPointsBase.Add(eaglePoint.gameObject);
            GlobalVariables.Instance.SetVariableValue("EnemyPatrolPointsBase", enemyPatrolPointsBase);
        }
    }
}
