/*
 * An empty component with no fields or methods.
 */
using UnityEngine;

namespace TankMission
{
	public class TouchEventManager : MonoBehaviour 
	{
	}
}
