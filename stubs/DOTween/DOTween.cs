// Stand-in for DOTween (DG.Tweening): tweens and sequences over scaled time, their settings and controls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	/// <summary>
	/// Only these six eases exist in this stub. DOTween's Ease has many more, such as InOutQuad and
	/// the sine, back and elastic families, so code that uses them cannot be built against it.
	/// </summary>
	public enum Ease { Unset, Linear, InQuad, OutQuad, InBounce, OutBounce }
	/// <summary>
	/// DOTween's LoopType also has Incremental, which this stub lacks.
	/// </summary>
	public enum LoopType { Restart, Yoyo }
	[Flags] public enum AutoPlay { None = 0, AutoPlaySequences = 1, AutoPlayTweeners = 2, All = 3 }

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		public static bool defaultAutoKill = true;
		public static AutoPlay defaultAutoPlay = AutoPlay.All;
		// Live tweens not controlled by a sequence.
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween() { Engine.AfterCoroutines += Update; }

		public static Sequence Sequence() { return new Sequence(); }

		/// <summary>Applies op to every live tween of target (not those inside a sequence); returns their number.</summary>
		internal static int Of(object target, Action<Tween> op)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || !ReferenceEquals(t.target, target)) continue;
				n++;
				op?.Invoke(t);
			}
			return n;
		}

		private static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed) continue;
				if (t.Dead()) t.Kill();
				else if (t.playing) t.Update(Time.deltaTime);
			}
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return t * t;
				case Ease.InBounce: return 1 - Bounce(1 - t);
				case Ease.OutBounce: return Bounce(t);
				default: return t * (2 - t);
			}
		}

		private static float Bounce(float t)
		{
			const float k = 7.5625f, d = 2.75f;
			if (t < 1 / d) return k * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
			t -= 2.625f / d;
			return k * t * t + 0.984375f;
		}
	}

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, delayLeft, elapsed; // elapsed: 0 .. Full, delay excluded
		internal int loops = 1, version;
		internal LoopType loopType;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool autoKill = DOTween.defaultAutoKill, playing, backwards, started, killed;
		internal TweenCallback onComplete, onStepComplete;

		internal Tween(bool autoPlay)
		{
			playing = autoPlay;
			DOTween.tweens.Add(this);
		}

		internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }
		internal virtual bool Dead() { return target is UnityEngine.Object o && !o; }
		internal virtual void Startup() { }
		/// <summary>Shows the tween at this time within one loop.</summary>
		internal abstract void Apply(float time);

		internal void Update(float dt)
		{
			if (!backwards && delayLeft > 0)
			{
				delayLeft -= dt;
				if (delayLeft > 0) return;
				dt = -delayLeft;
				delayLeft = 0;
			}
			float from = elapsed, full = Full;
			Seek(Math.Clamp(backwards ? elapsed - dt : elapsed + dt, 0, full));
			float to = elapsed;
			int v = version, steps = to > from ? Loops(to, true) - Loops(from, true) : Loops(from, false) - Loops(to, false);
			for (int i = 0; i < steps; i++)
			{
				Call(onStepComplete);
				if (version != v) return;
			}
			if (backwards ? to > 0 : to < full) return;
			playing = false;
			Call(onStepComplete);
			if (backwards) return;
			Call(onComplete);
			if (autoKill && version == v) Kill();
		}

		// Inner loop ends at or before (inclusive) / before (exclusive) elapsed time e.
		private int Loops(float e, bool inclusive)
		{
			if (duration <= 0) return 0;
			float k = e / duration;
			int n = inclusive ? (int)MathF.Floor(k + 1e-4f) : (int)MathF.Ceiling(k - 1e-4f) - 1;
			return Math.Clamp(n, 0, loops < 0 ? int.MaxValue : loops - 1);
		}

		private static void Call(TweenCallback callback)
		{
			try { callback?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal void Seek(float e)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed = e;
			int loop = duration > 0 ? (int)(e / duration) : 0;
			if (loops > 0 && loop >= loops) loop = loops - 1;
			float pos = e - loop * duration;
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos);
		}

		/// <summary>Plays forward (true), backwards (false) or in the current direction (null).</summary>
		internal void Control(bool? forward)
		{
			if (killed) return;
			version++;
			if (forward.HasValue) backwards = !forward.Value;
			playing = backwards ? elapsed > 0 : elapsed < Full;
		}

		internal void Halt()
		{
			version++;
			playing = false;
		}

		internal void Rewound(bool includeDelay)
		{
			if (killed) return;
			version++;
			playing = backwards = false;
			if (includeDelay) delayLeft = delay;
			if (started) Seek(0);
		}

		internal virtual void Kill()
		{
			version++;
			killed = true;
			playing = false;
			DOTween.tweens.Remove(this);
		}
	}

	/// <summary>A tween of one value, held as a Color (a float in r, a Vector3 in r, g, b).</summary>
	public class Tweener : Tween
	{
		private readonly Func<Color> get;
		private readonly Action<Color> set;
		private Color start, end;
		internal bool from;
		internal Func<float, Color> shake;

		internal Tweener(object target, Func<Color> get, Action<Color> set, Color end, float duration)
			: base((DOTween.defaultAutoPlay & AutoPlay.AutoPlayTweeners) != 0)
		{
			this.target = target;
			this.get = get;
			this.set = set;
			this.end = end;
			this.duration = duration;
		}

		internal override void Startup()
		{
			Color now = get();
			if (from)
			{
				start = end;
				end = now;
			}
			else start = now;
		}

		internal override void Apply(float time)
		{
			float t = duration > 0 ? time / duration : 1;
			set(shake != null ? start + shake(t) : Color.LerpUnclamped(start, end, DOTween.Evaluate(ease, t)));
		}
	}

	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		private float lastInsert, last;

		internal Sequence() : base((DOTween.defaultAutoPlay & AutoPlay.AutoPlaySequences) != 0) { ease = Ease.Linear; }

		public Sequence Append(Tween t) { return Insert(duration, t); }
		public Sequence Join(Tween t) { return Insert(lastInsert, t); }
		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		private Sequence Insert(float at, Tween t)
		{
			DOTween.tweens.Remove(t);
			if (t.loops < 0) t.loops = 1;
			lastInsert = at;
			float start = at + t.delay;
			int i = items.FindIndex(e => e.Key > start);
			items.Insert(i < 0 ? items.Count : i, new KeyValuePair<float, Tween>(start, t));
			duration = Math.Max(duration, start + t.Full);
			return this;
		}

		// Moves each child to its own time, in time order (reverse order going back), touching only those that change.
		internal override void Apply(float time)
		{
			bool forward = time >= last;
			last = time;
			for (int k = 0; k < items.Count; k++)
			{
				var e = items[forward ? k : items.Count - 1 - k];
				float local = Math.Clamp(time - e.Key, 0, e.Value.Full);
				if (local != e.Value.elapsed) e.Value.Seek(local);
			}
		}

		internal override bool Dead() { return items.Exists(e => e.Value.Dead()); }

		internal override void Kill()
		{
			base.Kill();
			foreach (var e in items) e.Value.killed = true;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
			return t;
		}
		public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween
		{
			t.autoKill = autoKill;
			return t;
		}
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = t.delayLeft = delay;
			return t;
		}
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStepComplete = action;
			return t;
		}
		/// <summary>Tweens from the given value to the current one; the target jumps to the given value at once.</summary>
		public static Tweener From(this Tweener t)
		{
			t.from = true;
			t.Seek(0);
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.Control(null);
			return t;
		}
		public static T Pause<T>(this T t) where T : Tween
		{
			t.Halt();
			return t;
		}
		public static void PlayForward(this Tween t) { t.Control(true); }
		public static void PlayBackwards(this Tween t) { t.Control(false); }
		public static void Rewind(this Tween t, bool includeDelay = true) { t.Rewound(includeDelay); }
	}
}
