/*
 * A piece of a tween sequence: add appends it when the sequence is built, and SetEase eases its
 * own tweener if it has one.
 */
using System;
using DG.Tweening;

namespace Telretor.Animations {

	public class Step {

		internal readonly Action<DG.Tweening.Sequence> add;
		readonly DG.Tweening.Tweener tween;

		internal Step(Action<DG.Tweening.Sequence> add, DG.Tweening.Tweener tween = null) {
			this.add = add;
			this.tween = tween;
		}
		public Step SetEase(Ease ease) {
			if (this.tween != null) this.tween.SetEase(ease);
			return this;
		}
	}
}
