/*
 * Turns pointer input into an aiming direction and launches balls. A press records a start point
 * on the launch row. Each move recomputes a unit direction and rotates the aim indicator. A
 * release goes to FinishInteractions, which locks input, stops the pending element tweens and
 * fires the waiting ball. The fields interactions, active and controlVectorPoint carry state
 * between these calls. In GAME state, extra balls are then spawned on a looping sequence named
 * "tween.action", and the inverted flag mirrors the horizontal part of both the indicator and the
 * launch.
 */
using UnityEngine;
using DG.Tweening;
using Telretor;
using Telretor.Entities;
using Telretor.Application.Entities;

namespace Telretor.Application {
	public class Control : Entities.Entity {

		[Header("Control references")]
		public Entities.Control control;

		/// <summary>
		/// Gate set only through SetInteractions; every pointer handler ignores input while it is
		/// false.
		/// </summary>
		protected bool interactions = false;
		protected bool inverted = false;
		/// <summary>
		/// True between a recorded press and its release; OnPointerUp checks it so a release with
		/// no press does nothing.
		/// </summary>
		protected bool active = false;
		/// <summary>
		/// Pointer x projected onto the launch row (controller.startPositionY); origin of the aim
		/// vector.
		/// </summary>
		protected Vector2 pointStart;
		protected Vector2 pointStartInput;
		/// <summary>
		/// Keeps the pointer x but fixes y 200 units below the launch row, so the aim always has a
		/// downward component.
		/// </summary>
		protected Vector2 pointFinish;
		protected Vector2 pointFinishInput;
		/// <summary>
		/// Unit aim direction; FinishInteractions reads it for the first launch and for every ball
		/// spawned later in the same shot.
		/// </summary>
		protected Vector2 controlVectorPoint;
		/// <summary>
		/// Countdown of balls still to be launched in the current GAME shot; decremented once
		/// before the spawn loop and again in each spawned ball's callback.
		/// </summary>
		protected int ballsLeft;

		protected override void OnStart () {
			base.OnStart();

			inverted = Storage.GetBool("states.control");
		}

		public virtual void OnPointerDown () {
			switch(controller.state){
				case Controller.State.GAME:
				if(interactions){
					active = true;
					// Screen-to-world through the main camera; only x is used, since y is snapped
					// to the launch row.
					pointStartInput = (Vector2)controller.cameras.main.GetComponent<Camera>().ScreenToWorldPoint(controller.GetMousePosition());
					pointStart = new Vector2(pointStartInput.x, controller.startPositionY);

					// Called at once so the indicator appears on press without waiting for a move
					// event.
					OnPointerMove();

					controller.screens.game.OnControlStart();
				}
				break;
				case Controller.State.PINBALL:
				if(interactions){
					active = true;
					pointStartInput = (Vector2)controller.cameras.main.GetComponent<Camera>().ScreenToWorldPoint(controller.GetMousePosition());
					pointStart = new Vector2(pointStartInput.x, controller.startPositionY);

					OnPointerMove();

					controller.screens.pinball.OnControlStart();
				}
				break;
			}
		}
		public virtual void OnPointerUp () {
			switch(controller.state){
				case Controller.State.GAME:
				if(interactions && active){
					active = false;

					FinishInteractions();

					controller.screens.game.OnControlFinish();
				}
				break;
				case Controller.State.PINBALL:
				if(interactions && active){
					active = false;

					FinishInteractions();

					controller.screens.pinball.OnControlFinish();
				}
				break;
			}
		}
		public virtual void OnPointerMove () {
			switch(controller.state){
			case Controller.State.GAME:
				if(interactions){
					if(active){
						pointFinishInput = (Vector2)controller.cameras.main.GetComponent<Camera>().ScreenToWorldPoint(controller.GetMousePosition());
						pointFinish = new Vector2(pointFinishInput.x, controller.startPositionY-200);
						// Example: start (0, Y), pointer x 100, finish (100, Y-200) gives (100,
						// -200), which normalizes to about (0.447, -0.894).
						controlVectorPoint = new Vector2(pointFinish.x - pointStart.x, pointFinish.y - pointStart.y);
						controlVectorPoint.Normalize();
						control.Show();
						// The x component is negated unless inverted before the angle is taken,
						// then offset by 180 degrees for the indicator.
						control.SetRotation((((Math.Rad2Deg(Math.Atan2(controlVectorPoint.x * (inverted ? 1 : -1), controlVectorPoint.y))) + 180)));
					}else{
						// A move with no recorded press starts one; OnPointerDown sets active and
						// calls back here, so this recursion stops after one round.
						OnPointerDown();
					}
				}
				break;
				case Controller.State.PINBALL:
				if(interactions){
					if(active){
						pointFinishInput = (Vector2)controller.cameras.main.GetComponent<Camera>().ScreenToWorldPoint(controller.GetMousePosition());
						pointFinish = new Vector2(pointFinishInput.x, controller.startPositionY-200);
						controlVectorPoint = new Vector2(pointFinish.x - pointStart.x, pointFinish.y - pointStart.y);
						controlVectorPoint.Normalize();
						control.Show();
						control.SetRotation((((Math.Rad2Deg(Math.Atan2(controlVectorPoint.x * (inverted ? 1 : -1), controlVectorPoint.y))) + 180)));
					}else{
						OnPointerDown();
					}
				}
				break;
			}
		}
		protected virtual void FinishInteractions () {
			// Clears active, hides the indicator, then disables input (notifying the game screen)
			// so no second shot starts during this launch.
			CancelInteractions();

			SetInteractions(false);

			// For every element flagged states.create in the shape pools, stops its "tween.action"
			// tween and refreshes its color if it carries a Shape.
			foreach(Pool shape in controller.elements.GetShapes()){
				foreach(Node element in shape.GetElements()){
					if(element.states.create){
						element.StopTween("tween.action");

						if(element.GetComponent<Shape>() != null){
							element.GetComponent<Shape>().UpdateColor();
						}
					}
				}
			}

			// Element 0 is the ball already waiting at the start point; zero gravity makes it fly
			// straight until a Ball collision handler sets the scale back to 1.
			controller.elements.ball.Element(0).SetSimulate(true);
			controller.elements.ball.Element(0).SetGravityScale(0);

			switch(controller.state){
				case Controller.State.PINBALL:
				// The x sign flips when inverted, matching the mirrored indicator.
				controller.elements.ball.Element(0).SetVelocity(controller.ballsPinballStartImpulseX * controlVectorPoint.x * (inverted ? -1 : 1), controller.ballsPinballStartImpulseY * controlVectorPoint.y);
				break;
				case Controller.State.GAME:
				controller.elements.ball.Element(0).SetVelocity(controller.ballsStartImpulseX * controlVectorPoint.x * (inverted ? -1 : 1), controller.ballsStartImpulseY * controlVectorPoint.y);
				// Example with counter balls = 3: pre-decrement gives 2, which is shown. The
				// sequence loops twice: the first callback takes it to 1 and shows it, the second
				// to 0 and fades the text. With balls = 1 no sequence is built and the text fades
				// right away.
				ballsLeft = controller.counter.values.balls;
				if((--ballsLeft) > 0){
					controller.counter.UpdateData(ballsLeft);
					// Each round waits 0.1 s, spawns a ball, then waits 0.3 s; Ball.FixedUpdate
					// looks up the name "tween.action" to tell if a launch is still running.
					controller.Sequence(
						controller.Delay(0.1),
						controller.Finish(()=>{
							Node ball = controller.elements.ball.Create();
							// Physics and gravity stay off and scale starts at 0 until the
							// scale-up finishes, then the ball is released.
							ball.SetSimulate(false);
							ball.SetScale(0);
							ball.SetGravityScale(0);

							ball.Sequence(
								ball.Scale(0.3, 1),
								ball.Finish(()=>{
									if((--this.ballsLeft) > 0){
										controller.counter.UpdateData(ballsLeft);
									}else{
										controller.counter.texts.balls.Sequence(controller.counter.texts.balls.Fade(0.2, 0));
									}

									ball.SetSimulate(true);
									// Uses the direction captured at release; controlVectorPoint
									// is not changed while input is disabled.
									ball.SetVelocity(controller.ballsStartImpulseX * controlVectorPoint.x * (inverted ? -1 : 1), controller.ballsStartImpulseY * controlVectorPoint.y);
								})
							);
						}),
						controller.Delay(0.3),
						controller.Name("tween.action"),
						controller.Loops(controller.counter.values.balls-1, LoopType.Restart)
					);
				}else{
					controller.counter.texts.balls.Sequence(
						controller.counter.texts.balls.Fade(0.2, 0)
					);
				}
				break;
			}
		}
		protected virtual void CancelInteractions () {
			// Leaves the interactions flag alone, so new presses are still accepted.
			active = false;

			control.Hide();
		}
		protected virtual void OnInteractionsEnable () {
			// Only the game screen is notified; in PINBALL this does nothing.
			switch(controller.state){
				case Controller.State.GAME:
				controller.screens.game.OnInteractionsEnable();
				break;
				case Controller.State.PINBALL:
				break;
			}
		}
		protected virtual void OnInteractionsDisable () {
			switch(controller.state){
				case Controller.State.GAME:
				controller.screens.game.OnInteractionsDisable();
				break;
				case Controller.State.PINBALL:
				break;
			}
		}
		protected virtual void OnInvertedEnable () {}
		protected virtual void OnInvertedDisable () {}

		public virtual void SetInteractions (bool interactions) {
			this.interactions = interactions;

			if(this.interactions){
				OnInteractionsEnable();
			}else{
				OnInteractionsDisable();
			}
		}
		public virtual void SetInverted(bool inverted){
			this.inverted = inverted;

			// Persisted immediately as 1 or 0.
			PlayerPrefs.SetInt("states.control", this.inverted ? 1 : 0);
			PlayerPrefs.Save();

			if(this.inverted){
				OnInvertedEnable();
			}else{
				OnInvertedDisable();
			}
		}
		public virtual bool GetInteractions () {
			return this.interactions;
		}
		public virtual bool GetInverted () {
			return this.inverted;
		}
	}
}
