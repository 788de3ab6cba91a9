// Replaces DOTween (DG.Tweening): a small working tween engine with only the members that the game
// and Telretor.Tweener call. Own code, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {

	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	/// <summary>
	/// Only five curves exist here; DOTween's Ease offers many more, so any other name will not
	/// compile against this stub.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, OutBounce }
	/// <summary>
	/// DOTween also has Yoyo and Incremental loops; only Restart exists here, and SetLoops ignores
	/// its loopType.
	/// </summary>
	public enum LoopType { Restart }

	public abstract class Tween {

		public object id;
		public float timeScale = 1;
		internal bool nested;
		bool playing = true;
		bool killed;
		TweenCallback onComplete;
		TweenCallback onKill;

		public bool IsPlaying() {
			return this.playing;
		}
		/// <summary>
		/// Kill takes no complete argument here, so it cannot jump to the end value as DOTween's
		/// Kill(true) does; the target keeps its last set value.
		/// </summary>
		public void Kill() {
			if (this.killed) return;
			this.killed = true;
			this.playing = false;
			if (this.onKill != null) this.onKill();
		}
		public Tween OnComplete(TweenCallback action) {
			this.onComplete = action;
			return this;
		}
		public Tween OnKill(TweenCallback action) {
			this.onKill = action;
			return this;
		}
		internal void Update(float dt) {
			dt *= this.timeScale;
			if (!this.playing || dt <= 0 || this.Advance(dt) || !this.playing) return;
			this.playing = false;
			if (this.onComplete != null) this.onComplete();
			this.Kill();
		}
		// Moves on by dt; false once the end is reached.
		internal abstract bool Advance(float dt);
	}

	public class Tweener : Tween {

		readonly DOGetter<float> getter;
		readonly DOSetter<float> setter;
		float from;
		readonly float to;
		internal readonly float duration;
		/// <summary>
		/// A tween that never calls SetEase runs linearly here, unlike DOTween, whose default ease
		/// is OutQuad.
		/// </summary>
		Ease ease = Ease.Linear;
		bool begun;
		float time;

		internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float from, float to, float duration) {
			this.getter = getter;
			this.setter = setter;
			this.from = from;
			this.to = to;
			this.duration = Math.Max(duration, 0);
		}
		public Tweener SetEase(Ease ease) {
			this.ease = ease;
			return this;
		}
		// The getter is read each time the tween starts from its beginning.
		internal void Begin() {
			this.begun = true;
			if (this.getter != null) this.from = this.getter();
		}
		internal void Goto(float time) {
			this.time = Math.Min(time, this.duration);
			float t = this.duration > 0 ? this.time / this.duration : 1;
			this.setter(t >= 1 ? this.to : this.from + (this.to - this.from) * Evaluate(this.ease, t));
		}
		internal override bool Advance(float dt) {
			if (!this.begun) this.Begin();
			this.Goto(this.time + dt);
			return this.time < this.duration;
		}
		static float Evaluate(Ease ease, float t) {
			switch (ease) {
				case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
				case Ease.OutBounce:
					const float k = 7.5625f, w = 2.75f;
					if (t < 1 / w) return k * t * t;
					if (t < 2 / w) return k * (t -= 1.5f / w) * t + 0.75f;
					if (t < 2.5f / w) return k * (t -= 2.25f / w) * t + 0.9375f;
					return k * (t -= 2.625f / w) * t + 0.984375f;
				default: return t;
			}
		}
	}

	public class Sequence : Tween {

		class Part {
			public Tweener tween;
			public TweenCallback callback;
			public float duration;
		}

		readonly List<Part> parts = new List<Part>();
		float length;
		int loops = 1;
		int loop;
		int index;
		bool entered;
		float time;

		public Sequence Append(Tweener tween) {
			tween.nested = true;
			return this.Add(new Part { tween = tween, duration = tween.duration });
		}
		public Sequence AppendCallback(TweenCallback callback) {
			return this.Add(new Part { callback = callback });
		}
		public Sequence AppendInterval(float interval) {
			return this.Add(new Part { duration = Math.Max(interval, 0) });
		}
		public Sequence SetLoops(int loops, LoopType loopType = LoopType.Restart) {
			this.loops = loops < 0 ? -1 : Math.Max(loops, 1);
			return this;
		}
		Sequence Add(Part part) {
			this.parts.Add(part);
			this.length += part.duration;
			return this;
		}
		internal override bool Advance(float dt) {
			while (this.IsPlaying()) {
				if (this.index == this.parts.Count) {
					if (this.loops != -1 && ++this.loop >= this.loops) return false;
					this.index = 0;
					if (this.length <= 0) return true;
				}
				Part part = this.parts[this.index];
				if (!this.entered) {
					this.entered = true;
					this.time = 0;
					if (part.tween != null) part.tween.Begin();
				}
				if (dt < part.duration - this.time) {
					this.time += dt;
					if (part.tween != null) part.tween.Goto(this.time);
					return true;
				}
				dt -= part.duration - this.time;
				this.index++;
				this.entered = false;
				if (part.tween != null) part.tween.Goto(part.duration);
				if (part.callback != null) part.callback();
			}
			return true;
		}
	}

	public static class DOTween {

		static Runner runner;
		static readonly List<Tween> tweens = new List<Tween>();
		static readonly List<Tween> fresh = new List<Tween>();

		public static Sequence Sequence() {
			return Play(new Sequence());
		}
		public static Tweener To(DOSetter<float> setter, float from, float to, float duration) {
			return Play(new Tweener(null, setter, from, to, duration));
		}
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float to, float duration) {
			return Play(new Tweener(getter, setter, 0, to, duration));
		}
		// A new tween starts at the next update pass.
		static T Play<T>(T tween) where T : Tween {
			if (!runner) {
				runner = new GameObject("[DOTween]").AddComponent<Runner>();
				tweens.Clear();
				fresh.Clear();
			}
			fresh.Add(tween);
			return tween;
		}

		class Runner : MonoBehaviour {
			void Update() {
				tweens.AddRange(fresh);
				fresh.Clear();
				foreach (Tween tween in tweens) {
					if (!tween.nested) tween.Update(Time.deltaTime);
				}
				tweens.RemoveAll(t => t.nested || !t.IsPlaying());
			}
		}
	}
}
