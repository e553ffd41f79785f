/*
 * Marks a picker item with its object type and its group.
 */
using UnityEngine;

namespace TankMission
{
	[System.Serializable]
	public class UIObject : MonoBehaviour 
	{
		public ObjectType objectType;
		public UIObjectGroup.GroupType groupType;
	}
}
