/*
 * Bobs and stretches a water surface along one sine wave: height swings floatRange around its
 * start plus yOffset, and y scale swings scaleRange around 1.
 */
using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 水面上浮动和放缩，不是水本身移动
	/// </summary>
	public class WaterAnimation : MonoBehaviour
	{
		//浮动相关
		private float angle;
		private float floatOriginY;
		[Range(0, 0.5f)]
		public float floatRange = 0.15f;
		[Range(0.1f, 1)]
		public float scaleRange = 0.8f;
		[Range(0, 1)]
		public float speed = 0.2f;
		[Range(0, 0.5f)]
		public float yOffset = 0.3f;

		private void Start()
		{
			// The surface's own starting height is the centre of the bob, raised by yOffset.
			floatOriginY = transform.localPosition.y + yOffset;
			// A random starting phase keeps neighbouring water cells from moving in step.
			angle = Random.Range(-Mathf.PI, Mathf.PI);
		}

		private void Update()
		{
			//浮动
			if (floatRange != 0)
			{
				Float();
			}

			//上下放缩
			Scale();

			//更改角度
			angle += speed * Mathf.PI * Time.deltaTime;
		}

		private void Float()
		{
			float y = floatRange * Mathf.Sin(angle) + floatOriginY;
			Vector3 position = transform.localPosition;
			position.y = y;
			transform.localPosition = position;
		}

		private void Scale()
		{
			// With scaleRange 0.8 the y scale runs from 0.2 to 1.8, peaking together with the
			// height.
			float scale = scaleRange * Mathf.Sin(angle) + 1;
			Vector3 localScale = transform.localScale;
			localScale.y = scale;
			transform.localScale = localScale;
		}
	}
}
