/*
 * Serializable inspector data: a group type, its UI objects and a hidden first-object field.
 */
using System;
using UnityEngine;

namespace TankMission
{
	[Serializable]
	public class UIObjectGroup
	{
		public GroupType groupType;
		public GameObject[] UIObjects;
		[HideInInspector]
		public UIObject firstObject;

		public enum GroupType
		{
			Default = 0,
			HightGrade = 1,
			C = 2,
			D = 3,
			E = 4,
			F = 5,
			G = 6,
		}
	}
}
