/*
 * Builds DOTween sequences for this component from Step objects. Sequence applies each step's add
 * in argument order and tracks the sequence per component until it is killed, so GetTween,
 * StopTween and StopTweens can find it by the id Name sets, or all at once. The value steps cast
 * this to Node.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Telretor.Animations;
using UnityEngine;
using UnityEngine.UI;

namespace Telretor {

	public class Tweener : MonoBehaviour {

		static readonly System.Random random = new System.Random();

		[NonSerialized]
		List<DG.Tweening.Sequence> sequences;

		/* SEQUENCES */

		public Step Sequence(params Step[] steps) {
			DG.Tweening.Sequence sequence = DOTween.Sequence();
			foreach (Step step in steps) {
				if (step.add != null) step.add(sequence);
			}
			List<DG.Tweening.Sequence> sequences = this.Sequences();
			sequences.Add(sequence);
			// OnKill removes the sequence; with DOTween's default auto-kill, completing also kills
			// it, so finished sequences leave the list.
			sequence.OnKill(() => sequences.Remove(sequence));
			return new Step(null);
		}
		public Step Spawn(params Step[] steps) {
			return new Step(null);
		}
		public Step Delay(double duration) {
			return new Step(s => s.AppendInterval((float)duration));
		}
		/// <summary>
		/// Finish runs action at this point of the sequence; Complete instead runs it when the
		/// whole sequence completes.
		/// </summary>
		public Step Finish(Action action) {
			return new Step(s => s.AppendCallback(() => action()));
		}
		public Step Complete(Action action) {
			// OnComplete replaces an earlier callback, so of several Complete steps only the last
			// one's action runs.
			return new Step(s => s.OnComplete(() => action()));
		}
		public Step Starts(double duration, Action action) {
			return new Step(s => s.AppendCallback(() => action()).AppendInterval((float)duration));
		}
		public Step Name(string name) {
			return new Step(s => s.id = name);
		}
		public Step Loops(int loops, LoopType type = LoopType.Restart) {
			return new Step(s => s.SetLoops(loops, type));
		}

		/* VALUES */

		public Step Move(double duration, double x, double y) {
			Node node = this as Node;
			return this.Value(duration, () => {
				// from is read when the step starts, after earlier steps: from (0, 0) to x 10,
				// progress 0.5 sets x 5.
				Vector2 from = node.GetPosition();
				return p => node.SetPosition(from.x + (x - from.x) * p, from.y + (y - from.y) * p);
			});
		}
		public Step MoveBy(double duration, double x, double y) {
			return this.MoveBy(duration, x, y, 0);
		}
		public Step MoveBy(double duration, double x, double y, double z) {
			Node node = this as Node;
			// Adds the motion for progress gained since the last update: MoveBy(1, 10, 0) updated
			// at 0.3 then 0.5 adds 3 then 2.
			return this.By(duration, d => node.SetPosition(node.GetPositionX() + x * d, node.GetPositionY() + y * d, node.GetPositionZ() + z * d));
		}
		public Step RotateBy(double duration, double angle) {
			Node node = this as Node;
			return this.By(duration, d => node.SetRotation(node.transform.localEulerAngles.z + angle * d));
		}
		public Step Scale(double duration, double scale) {
			return this.Scale(duration, scale, scale, scale);
		}
		public Step Scale(double duration, double x, double y, double z) {
			Node node = this as Node;
			return this.Value(duration, () => {
				float x0 = node.GetScaleX(), y0 = node.GetScaleY(), z0 = node.GetScaleZ();
				return p => node.SetScale(x0 + (x - x0) * p, y0 + (y - y0) * p, z0 + (z - z0) * p);
			});
		}
		public Step Fade(double duration, double alpha) {
			Node node = this as Node;
			return this.Value(duration, () => {
				// Starts from the CanvasGroup alpha if there is one, else from the alpha of Tint.
				float from = GetComponent<CanvasGroup>() != null ? GetComponent<CanvasGroup>().alpha : this.Tint().a;
				return p => node.SetFade(from + (alpha - from) * p);
			});
		}
		public Step Color(double duration, double r, double g, double b, double a) {
			Node node = this as Node;
			return this.Value(duration, () => {
				UnityEngine.Color from = this.Tint();
				return p => node.SetColor(new UnityEngine.Color(
					(float)(from.r + (r - from.r) * p), (float)(from.g + (g - from.g) * p),
					(float)(from.b + (b - from.b) * p), (float)(from.a + (a - from.a) * p)));
			});
		}
		// Random offsets, shrinking to none at the end; vibrato turns a second.
		public Step Shake(double duration, int vibrato, double strength, double randomness, bool snapping) {
			Node node = this as Node;
			return this.Value(duration, () => {
				double x0 = 0, y0 = 0;
				// count is the number of legs, at least 2: vibrato 10 over 0.5 s gives 5; x[0] and
				// x[count] stay 0, so the shake starts and ends at rest.
				int count = System.Math.Max(2, (int)(vibrato * duration));
				double[] x = new double[count + 1], y = new double[count + 1];
				double angle = random.NextDouble() * 360;
				for (int i = 1; i < count; i++) {
					// Reach decays linearly: with count 5, legs 1 to 4 reach 0.8, 0.6, 0.4 and 0.2
					// of strength.
					double reach = strength * (count - i) / count;
					x[i] = reach * System.Math.Cos(angle * System.Math.PI / 180);
					y[i] = reach * System.Math.Sin(angle * System.Math.PI / 180);
					angle += 180 + (random.NextDouble() * 2 - 1) * randomness;
				}
				return p => {
					double at = p * count;
					// Clamping i to count - 1 keeps i + 1 in range at p 1, where f is 1 and the
					// offset is x[count], zero.
					int i = System.Math.Min((int)at, count - 1);
					double f = at - i;
					double dx = x[i] + (x[i + 1] - x[i]) * f, dy = y[i] + (y[i + 1] - y[i]) * f;
					if (snapping) {
						dx = System.Math.Round(dx);
						dy = System.Math.Round(dy);
					}
					// Only the change since the last update is applied, so other motion on the
					// node is kept.
					node.SetPosition(node.GetPositionX() + dx - x0, node.GetPositionY() + dy - y0);
					x0 = dx;
					y0 = dy;
				};
			});
		}

		/* TWEENS */

		public DG.Tweening.Sequence GetTween(string name) {
			// First tracked sequence with that id, or null; name must not be null since Equals is
			// called on it.
			return this.Sequences().Find(s => name.Equals(s.id));
		}
		public List<DG.Tweening.Sequence> GetTweens() {
			return new List<DG.Tweening.Sequence>(this.Sequences());
		}
		public void StopTween(string name) {
			// Loops over a copy because Kill fires OnKill, which removes the sequence from the
			// live list.
			foreach (DG.Tweening.Sequence sequence in this.GetTweens()) {
				if (name.Equals(sequence.id)) sequence.Kill();
			}
		}
		public void StopTweens() {
			foreach (DG.Tweening.Sequence sequence in this.GetTweens()) sequence.Kill();
		}

		/* HELPERS */

		List<DG.Tweening.Sequence> Sequences() {
			if (this.sequences == null) this.sequences = new List<DG.Tweening.Sequence>();
			return this.sequences;
		}
		// A step tweening from the value read when it starts playing: start() reads it and gives the setter of progress 0..1.
		Step Value(double duration, Func<Action<float>> start) {
			Action<float> set = null;
			// DOTween calls the getter when the tween starts, so start() fills set before any
			// update; the value runs 0 to 1 over duration.
			DG.Tweening.Tweener tween = DOTween.To(() => {
				set = start();
				return 0f;
			}, p => set(p), 1, (float)duration);
			return new Step(s => s.Append(tween), tween);
		}
		// A relative step: apply(d) adds the share d of the change, so that steps running side by side on one node add up.
		Step By(double duration, Action<float> apply) {
			return this.Value(duration, () => {
				// done is reset each time start() runs: updates at 0.25 then 1 apply 0.25 then
				// 0.75.
				float done = 0;
				return p => {
					apply(p - done);
					done = p;
				};
			});
		}
		UnityEngine.Color Tint() {
			if (GetComponent<SpriteRenderer>() != null) return GetComponent<SpriteRenderer>().color;
			if (GetComponent<Image>() != null) return GetComponent<Image>().color;
			if (GetComponent<UnityEngine.UI.Text>() != null) return GetComponent<UnityEngine.UI.Text>().color;
			if (GetComponent<TextMesh>() != null) return GetComponent<TextMesh>().color;
			if (GetComponent<MeshRenderer>() != null) return GetComponent<MeshRenderer>().material.color;
			return new UnityEngine.Color(1, 1, 1, 1);
		}
	}
}
