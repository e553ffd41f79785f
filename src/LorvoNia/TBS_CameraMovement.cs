/*
 * Moves the camera back and forth forever between its start position and targePosition. Each leg
 * is a linear move lasting about duration seconds, and the selected-object gizmo draws the path.
 */
using System.Collections;
using UnityEngine;

namespace LorvoNia
{
	public class TBS_CameraMovement : MonoBehaviour
	{
		#region Variables

		[SerializeField] private Vector3 targePosition;
		private Vector3 startPostion;

		[SerializeField] private float duration = 25;

		#endregion

		#region Loops
		private IEnumerator Start()
		{
			startPostion = transform.position;
			while (true)
			{
				yield return StartCoroutine(MoveCamera(startPostion, targePosition));
				yield return StartCoroutine(MoveCamera(targePosition, startPostion));
			}
		}
		#endregion
		
		#region Functions
		private IEnumerator MoveCamera(Vector3 startPoint, Vector3 targetPoint)
		{
			float i = 0;
			// i rises by deltaTime/duration each frame, so the default 25 gives 25-second legs; a
			// final overshoot past 1 is clamped by Lerp.
			float rate = 1f / duration;
			while (i < 1f)
			{
				i += Time.deltaTime * rate;
				transform.position = Vector3.Lerp(startPoint, targetPoint, i);
				yield return null;
			}
		}

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, 0.3f);
			Gizmos.DrawLine(transform.position, targePosition);
			Gizmos.DrawWireSphere(targePosition, 0.3f);
		}
		#endregion
	}
} //end of namespace
