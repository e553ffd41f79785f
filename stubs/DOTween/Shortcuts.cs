// Stand-in for DOTween's shortcuts: the DO* methods that tween a target, and the per-target controls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		private static readonly System.Random shakeRandom = new System.Random(1);

		private static Color C(Vector3 v) { return new Color(v.x, v.y, v.z, 0); }

		private static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			return new Tweener(target, () => new Color(get(), 0, 0, 0), c => set(c.r), new Color(end, 0, 0, 0), duration);
		}

		private static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			return new Tweener(target, () => C(get()), c => set(new Vector3(c.r, c.g, c.b)), C(end), duration);
		}

		private static Tweener Axis(Transform t, int axis, float end, float duration)
		{
			return Float(t, () => t.position[axis], v =>
			{
				Vector3 p = t.position;
				p[axis] = v;
				t.position = p;
			}, end, duration);
		}

		/// <summary>
		/// DOTween's DOMove, DOMoveX/Y/Z and DOAnchorPosX/Y take an optional snapping flag that
		/// rounds values to whole numbers. These stubs have no such parameter.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 end, float duration) { return Vector(t, () => t.position, v => t.position = v, end, duration); }
		public static Tweener DOMoveX(this Transform t, float end, float duration) { return Axis(t, 0, end, duration); }
		public static Tweener DOMoveY(this Transform t, float end, float duration) { return Axis(t, 1, end, duration); }
		public static Tweener DOMoveZ(this Transform t, float end, float duration) { return Axis(t, 2, end, duration); }
		public static Tweener DOScaleY(this Transform t, float end, float duration) { return Float(t, () => t.localScale.y, v => t.localScale.y = v, end, duration); }

		public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration)
		{
			return Float(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end, duration);
		}
		public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
		{
			return Float(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration);
		}

		public static Tweener DOFade(this Graphic g, float end, float duration)
		{
			return Float(g, () => g.color.a, v =>
			{
				Color c = g.color;
				c.a = v;
				g.color = c;
			}, end, duration);
		}
		public static Tweener DOColor(this Graphic g, Color end, float duration) { return new Tweener(g, () => g.color, c => g.color = c, end, duration); }
		public static Tweener DOFade(this Material m, float end, float duration) { return Float(m, () => m.color.a, v => m.color.a = v, end, duration); }

		/// <summary>Shakes the camera's local position in random steps (vibrato a second) that fade out, then puts it back.</summary>
		public static Tweener DOShakePosition(this Camera camera, float duration, float strength, int vibrato, float randomness, bool snapping)
		{
			Transform tr = camera.transform;
			int n = Math.Max(1, (int)(vibrato * duration));
			Vector3[] offsets = new Vector3[n];
			for (int i = 0; i < n; i++)
				offsets[i] = new Vector3((float)shakeRandom.NextDouble() * 2 - 1, (float)shakeRandom.NextDouble() * 2 - 1, (float)shakeRandom.NextDouble() * 2 - 1) * strength;
			// The randomness argument is never read here, though DOTween uses it to vary the
			// direction of each shake. The offsets come from a generator with a fixed seed, so a
			// run always shakes through the same sequence.
			Tweener t = Vector(camera, () => tr.localPosition, v => tr.localPosition = v, Vector3.zero, duration);
			t.shake = f =>
			{
				if (f <= 0 || f >= 1) return default(Color);
				Vector3 o = offsets[Math.Min(n - 1, (int)(f * n))] * (1 - f);
				return C(snapping ? new Vector3(Mathf.Round(o.x), Mathf.Round(o.y), Mathf.Round(o.z)) : o);
			};
			return t;
		}

		// Controls of every tween whose target is this object.
		public static int DOPlay(this Component target) { return DOTween.Of(target, t => t.Control(null)); }
		public static int DOPlayForward(this Component target) { return DOTween.Of(target, t => t.Control(true)); }
		public static int DOPlayBackwards(this Component target) { return DOTween.Of(target, t => t.Control(false)); }
		public static int DOPause(this Component target) { return DOTween.Of(target, t => t.Halt()); }
		public static int DORewind(this Component target, bool includeDelay = true) { return DOTween.Of(target, t => t.Rewound(includeDelay)); }
		/// <summary>
		/// DOTween's DOKill takes an optional complete flag that first jumps the tweens to their
		/// end. This stub has no such flag and only kills them.
		/// </summary>
		public static int DOKill(this Component target) { return DOTween.Of(target, t => t.Kill()); }
	}
}
