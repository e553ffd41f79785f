/*
 * Static helpers that turn grid coordinates and rotations into positions, compute a heading angle,
 * build a fading tip sequence and give Components a RectTransform shortcut.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
	public static class Tools
	{
		/// <summary>
		/// 获取每个角度的四个方向的偏移位置
		/// </summary>
		/// <param name="rotation">角度</param>
		public static Vector3 GetRotationPos(Rotation rotation)
		{
			// 0.625 is a quarter of GRID_WIDTH. A is (-x, +z), B is (+x, +z), C is (+x, -z) and D
			// is (-x, -z). Any other value returns zero.
			var targetPos = Vector3.zero;
			float offset = 0.625f;
			switch (rotation)
			{
				case Rotation.A:
					targetPos.x = -offset;
					targetPos.z = +offset;
					break;
				case Rotation.B:
					targetPos.x = +offset;
					targetPos.z = +offset;
					break;
				case Rotation.C:
					targetPos.x = +offset;
					targetPos.z = -offset;
					break;
				case Rotation.D:
					targetPos.x = -offset;
					targetPos.z = -offset;
					break;
			}

			return targetPos;
		}

		public static Rotation GetNextRotation(Rotation currentrotation, int rotationCount = 4)
		{
			// Cycles through rotationCount values. With 4, the value 3 wraps to 0.
			int nextRotation = (byte)currentrotation < rotationCount - 1 ? (byte)currentrotation + 1 : 0;
			return (Rotation)nextRotation;
		}

		/// <summary>
		/// 获取地图坐标row-col对应的世界坐标
		/// 原点在地图的左下角
		/// </summary>
		public static Vector3 GetPosition(int row, int col)
		{
			Vector3 targetPos;
			// col maps to x and row maps to z, each at the cell's centre. For example, row 2, col
			// 5 gives (13.75, 0, 6.25).
			targetPos.x = col * Config.GRID_WIDTH + Config.GRID_WIDTH * 0.5f;
			targetPos.y = 0;
			targetPos.z = row * Config.GRID_WIDTH + Config.GRID_WIDTH * 0.5f;
			return targetPos;
		}

		/// 获取目标点的方向
		public static float GetAngle(float x, float y)
		{
			// Returns degrees measured from +y toward +x, in the range -180 to 180. (1, 1) gives
			// 45, (1, -1) gives -45 + 180 = 135, and (-1, -1) gives 45 - 180 = -135. y = 0 gives
			// 90 for positive x and -90 otherwise.
			float angle = Mathf.Atan(x / y) * 180 / Mathf.PI;
			if (y < 0)
			{
				angle += x < 0 ? -180 : 180;
			}
			else if (y == 0)
			{
				angle = x > 0 ? 90 : -90;
			}

			return angle;
		}

		public static Sequence GetShowTipSequence(Graphic bgImg, Text tipText, float showTime)
		{
			var sequence = DOTween.Sequence();
			// Fades the background to 0.35 and the text to 1 together over 0.3 s, holds for
			// showTime, then fades both out. The sequence is paused and kept alive so callers can
			// restart it, and on completion both fade to 0 again over 0.2 s.
			sequence.Join(bgImg.DOFade(0.35f, 0.3f))
				.Join(tipText.DOFade(1, 0.3f))
				.AppendInterval(showTime)
				.Append(bgImg.DOFade(0, 0.3f))
				.Join(tipText.DOFade(0, 0.3f)).OnComplete(() =>
				{
					SequenceComplete(bgImg, tipText);
				}).Pause().SetAutoKill(false);
			return sequence;
		}

		private static void SequenceComplete(Graphic bgImg, Text tipText)
		{
			bgImg.DOFade(0, 0.2f);
			tipText.DOFade(0, 0.2f);
		}

		//获取UI组件所在物体的RectTransform
		public static RectTransform rectTransform(this Component c)
		{
			return c.GetComponent<RectTransform>();
		}
	}
}
