// Stand-in for DOTween (DG.Tweening), the tweening library of the projector scripts. It is not
// DOTween: tweens and sequences with Append, Join, AppendInterval, OnComplete, SetEase, Play and
// Kill, DOLocalMove, DOLocalRotate and ToAlpha, advanced by the stand-in player's frames. A tween
// takes its start value when it first runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	public enum AutoPlay
	{
		None,
		AutoPlaySequences,
		AutoPlayTweeners,
		All,
	}

	/// <summary>
	/// Only three of DOTween's many ease types are here, and Eased knows just Linear's straight
	/// line and the OutQuad curve.
	/// </summary>
	public enum Ease
	{
		Unset,
		Linear,
		OutQuad,
	}

	public enum RotateMode
	{
		Fast,
	}

	public abstract class Tween
	{
		internal float Duration;
		internal float Position;
		internal bool Playing;
		internal bool Killed;
		internal bool Completed;
		internal bool Sequenced;
		internal Ease Ease = Ease.OutQuad;
		internal TweenCallback Complete;

		/// <summary>Puts the tween at time position (0 to Duration) and applies its values.</summary>
		internal abstract void Seek(float position);

		internal void Advance(float deltaTime)
		{
			Position = Math.Min(Position + deltaTime, Duration);
			Seek(Position);
			if (Position >= Duration)
			{
				Completed = true;
				Killed = true;
				Complete?.Invoke();
			}
		}

		internal float Eased(float position)
		{
			float t = Duration <= 0 ? 1 : position / Duration;
			return Ease == Ease.Linear ? t : -t * (t - 2);
		}
	}

	public class Tweener : Tween
	{
		private readonly Func<Action<float>> _startup;
		private Action<float> _apply;

		internal Tweener(float duration, Func<Action<float>> startup)
		{
			Duration = duration;
			_startup = startup;
		}

		internal override void Seek(float position)
		{
			if (_apply == null)
			{
				_apply = _startup();
			}
			_apply?.Invoke(Eased(position));
		}
	}

	public sealed class Sequence : Tween
	{
		internal readonly List<(float Start, Tween Tween)> Items = new List<(float, Tween)>();
		internal float LastStart;

		internal Sequence()
		{
			Ease = Ease.Linear;
		}

		internal void Insert(float start, Tween tween)
		{
			tween.Sequenced = true;
			LastStart = start;
			Items.Add((start, tween));
			Duration = Math.Max(Duration, start + tween.Duration);
		}

		internal override void Seek(float position)
		{
			foreach ((float start, Tween tween) in Items)
			{
				if (start <= position && !tween.Killed)
				{
					tween.Seek(Math.Min(position - start, tween.Duration));
				}
			}
		}
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();

		public static AutoPlay defaultAutoPlay = AutoPlay.All;

		/// <summary>
		/// Does nothing in this stub, unlike DOTween, whose Init sets up its engine and settings;
		/// tweens here work without it.
		/// </summary>
		public static void Init() { }

		/// <summary>Capacity is a memory hint: the lists here grow as needed.</summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

		public static Sequence Sequence() => Add(new Sequence(), AutoPlay.AutoPlaySequences);

		/// <summary>Tweens the alpha of the colour that getter gives to endValue.</summary>
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
			Add(new Tweener(duration, () =>
			{
				float start = getter().a;
				return t =>
				{
					Color color = getter();
					color.a = start + (endValue - start) * t;
					setter(color);
				};
			}), AutoPlay.AutoPlayTweeners);

		internal static Tweener To(Transform target, float duration, Func<Action<float>> startup) =>
			Add(new Tweener(duration, () => target == null ? null : startup()), AutoPlay.AutoPlayTweeners);

		private static T Add<T>(T tween, AutoPlay kind) where T : Tween
		{
			tween.Playing = defaultAutoPlay == AutoPlay.All || defaultAutoPlay == kind;
			_tweens.Add(tween);
			return tween;
		}

		/// <summary>Advances every playing tween that no sequence holds by the frame's time.</summary>
		internal static void Update(float deltaTime)
		{
			_tweens.RemoveAll(tween => tween.Killed || tween.Sequenced);
			foreach (Tween tween in _tweens.ToList())
			{
				if (tween.Playing && !tween.Killed)
				{
					tween.Advance(deltaTime);
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Insert(s.Duration, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Insert(s.LastStart, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.LastStart = s.Duration;
			s.Duration += interval;
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.Complete = action;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.Ease = ease;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.Playing = true;
			return t;
		}

		/// <summary>Stops the tween for good; with complete, it first jumps to its end.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.Killed)
			{
				return;
			}
			if (complete)
			{
				t.Advance(t.Duration);
			}
			t.Killed = true;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// snapping is ignored in this stub, unlike DOTween, which rounds the moved values to whole
		/// numbers when it is true.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			DOTween.To(target, duration, () =>
			{
				Vector3 start = target.localPosition;
				return t => target.localPosition = Vector3.Lerp(start, endValue, t);
			});

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			DOTween.To(target, duration, () =>
			{
				Quaternion start = target.localRotation;
				Quaternion end = Quaternion.Euler(endValue);
				return t => target.localRotation = Quaternion.Slerp(start, end, t);
			});
	}
}
