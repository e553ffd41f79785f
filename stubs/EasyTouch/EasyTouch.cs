// Stand-in for EasyTouch's gestures (HedgehogTeam.EasyTouch): events the host raises.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public Vector2 position, deltaPosition, swipeVector;
		public float deltaPinch;
		public GameObject pickedObject;
	}

	public class EasyTouch : MonoBehaviour
	{
		public delegate void SimpleTapHandler(Gesture gesture);
		public delegate void SwipeHandler(Gesture gesture);
		public delegate void PinchHandler(Gesture gesture);
		public static event SimpleTapHandler On_SimpleTap;
		public static event SwipeHandler On_Swipe;
		public static event PinchHandler On_Pinch;

		/// <summary>Host: a tap at this screen position on the picked object (or none).</summary>
		internal static void RaiseTap(GameObject picked, Vector2 position)
		{
			On_SimpleTap?.Invoke(new Gesture { pickedObject = picked, position = position });
		}

		/// <summary>Host: a swipe that moved by delta this frame, over no object.</summary>
		internal static void RaiseSwipe(Vector2 delta)
		{
			On_Swipe?.Invoke(new Gesture { deltaPosition = delta, swipeVector = delta });
		}

		/// <summary>Host: a pinch that opened by delta pixels.</summary>
		internal static void RaisePinch(float delta)
		{
			On_Pinch?.Invoke(new Gesture { deltaPinch = delta });
		}
	}
}
