/*
 * Ball behaviour. On creation the ball takes its sounds and sprite from the store's selected item,
 * colors itself by scheme and sits at the launch point. Hits on shapes, coins and other balls turn
 * on gravity and push it away from the object. Screen-edge hits widen the horizontal speed limit.
 * During GAME, FixedUpdate clamps horizontal speed. Once the ball drops below the view it is
 * destroyed and may speed up time or trigger the next generator row; in PINBALL the screen is told
 * the ball finished. Pocket triggers award coins.
 */
using UnityEngine;
using DG.Tweening;
using Telretor;
using Telretor.Entities;

namespace Telretor.Application.Entities {
	public class Ball : Element {

		[Header("Ball audio references")]
		public AudioSource audioCoinCollect;
		public AudioSource audioBallCollect;
		public AudioSource audioShapeDestroy;
		public AudioSource audioCollision;
		public AudioSource audioCollision2;
		public Telretor.Audio.State audioCollisionState;
		public Telretor.Audio.State audioShapeDestroyState;
		public Telretor.Audio.State audioCoinCollectState;

		/// <summary>
		/// hits counts shape, coin, ball and screen collisions; hitsWithShapes leaves out the
		/// screen. Pin hits raise neither.
		/// </summary>
		protected int hits;
		protected int hitsWithShapes;

		/// <summary>
		/// Multiplies the horizontal clamp in FixedUpdate: 1 after object hits, 1.5 after
		/// screen-edge hits.
		/// </summary>
		protected float velocityScale = 1;

		protected override void OnCreate () {
			base.OnCreate();

			// Controller.Store is the static shortcut set in Controller.OnStart.
			audioCollision.clip = Controller.Store.GetReferenceByState(Telretor.Application.UI.Store.Reference.State.SELECTED).sound;
			audioCollision2.clip = Controller.Store.GetReferenceByState(Telretor.Application.UI.Store.Reference.State.SELECTED).sound_2;
			ChangeSprite(Controller.Store.GetReferenceByState(Telretor.Application.UI.Store.Reference.State.SELECTED).sprite);

			hits = 0;
			hitsWithShapes = 0;

			EnableTrail(true);
			
			audioCollisionState.Reset();
			audioShapeDestroyState.Reset();

			SetPosition(controller.startPositionX, controller.startPositionY);
			SetSimulate(true);
			SetParent(null);

			// Only store item 1001 is recolored with the scheme's ball color; others keep their
			// sprite colors.
			switch(Controller.Store.GetReferenceByState(Telretor.Application.UI.Store.Reference.State.SELECTED).Index){
				case 1001:
					switch(controller.environment.scheme){
						case Environment.Scheme.DARK:
							SetColor(controller.scheme.Dark.Colors.BallColor);
						break;
						case Environment.Scheme.BRIGHT:
							SetColor(controller.scheme.Bright.Colors.BallColor);
						break;
					}
				break;
			}

			switch(controller.environment.scheme){
				case Environment.Scheme.DARK:
					GetComponent<TrailRenderer>().material.color = controller.scheme.Dark.Colors.BallTrailColor;
				break;
				case Environment.Scheme.BRIGHT:
					GetComponent<TrailRenderer>().material.color = controller.scheme.Bright.Colors.BallTrailColor;
				break;
			}
		}
		protected override void OnDestroy () {
			base.OnDestroy();
		}
		protected override void OnCollisionEnterWithShape (Collision2D collision, Shape shape) {
			base.OnCollisionEnterWithShape(collision, shape);

			hits++;
			hitsWithShapes++;

			velocityScale = 1;

			SetGravityScale(1);

			// Unit direction from the shape center to the ball. Example: (1, 0) gives vx =
			// max(collisionX, current vx) and vy = 0. The max means a rebound never lowers vx
			// below its current value.
			Vector2 point = new Vector2(this.transform.position.x - shape.transform.position.x, this.transform.position.y - shape.transform.position.y);
			point.Normalize();
			SetVelocity(Math.Max(controller.ballsShapeCollisionVelocityX * point.x, GetVelocityX()), controller.ballsShapeCollisionVelocityY * point.y);
		}
		protected override void OnCollisionEnterWithCoin (Collision2D collision, Coin coin) {
			base.OnCollisionEnterWithCoin(collision, coin);

			hits++;
			hitsWithShapes++;

			velocityScale = 1;

			SetGravityScale(1);

			// Only static-bodied coins bounce the ball and play the coin sound.
			switch(coin.GetBodyType()){
				case RigidbodyType2D.Static:
				Vector2 point = new Vector2(this.transform.position.x - coin.transform.position.x, this.transform.position.y - coin.transform.position.y);
				point.Normalize();
				SetVelocity(Math.Max(controller.ballsShapeCollisionVelocityX * point.x, GetVelocityX()), controller.ballsShapeCollisionVelocityY * point.y);

				Sound.Play(audioCoinCollect, 1f, audioCoinCollectState.Update(0.15));
				break;
			}
		}
		protected override void OnCollisionEnterWithBall (Collision2D collision, Ball ball, bool audio = true) {
			base.OnCollisionEnterWithBall(collision, ball);

			hits++;
			hitsWithShapes++;

			velocityScale = 1;

			SetGravityScale(1);

			Vector2 point = new Vector2(this.transform.position.x - ball.transform.position.x, this.transform.position.y - ball.transform.position.y);
			point.Normalize();
			SetVelocity(Math.Max(controller.ballsShapeCollisionVelocityX * point.x, GetVelocityX()), controller.ballsShapeCollisionVelocityY * point.y);
		}
		protected override void OnCollisionEnterWithScreen (Collision2D collision) {
			base.OnCollisionEnterWithScreen(collision);

			hits++;

			velocityScale = 1.5f;

			SetGravityScale(1);
		}
		protected override void OnCollisionEnterWithPin (Collision2D collision, Node pin) {
			base.OnCollisionEnterWithPin(collision, pin);

			SetGravityScale(1);

			// Third argument is drawn at random between 0.5 and 1.5 for each pin hit.
			Sound.Play(audioCollision, 1f, Math.Random(0.5, 1.5));

			// Running tweens are stopped so repeated hits restart the pop instead of stacking.
			pin.StopTweens();
			pin.Sequence(
				pin.Scale(0.0, 1.5),
				pin.Scale(0.1, 1)
			);
		}
		protected override void OnTriggerEnterWithPocket (int index) {
			base.OnTriggerEnterWithPocket(index);

			// Payout is symmetric: pockets 2 and 6 give 20, 3 and 5 give 40, 4 gives 100, and 1
			// and 7 give none.
			switch(index){
				case 1:
				break;
				case 2:
				controller.counter.OnCoin(20);
				break;
				case 3:
				controller.counter.OnCoin(40);
				break;
				case 4:
				controller.counter.OnCoin(100);
				break;
				case 5:
				controller.counter.OnCoin(40);
				break;
				case 6:
				controller.counter.OnCoin(20);
				break;
				case 7:
				break;
			}

			switch(index){
				case 1:
				case 7:
				Sound.Play(audioBallCollect);
				break;
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				Sound.Play(audioCoinCollect);
				break;
			}

			Controller.Pinball.Index = 0;
		}
		protected override void FixedUpdate () {
			base.FixedUpdate();

			switch(controller.state){
				case Controller.State.GAME:
				if(GetGravityScale() > 0){
					// Runs only once gravity is on. Example with MinX 300 and MaxX 500: before any
					// hit the range is [-3000, 5000]; after a hit with scale 1.5 it is [-450,
					// 750].
					SetVelocity(Math.Range(GetVelocityX(), -controller.ballsVelocityMinX * (hits > 0 ? 1 : 10) * velocityScale, controller.ballsVelocityMaxX * (hits > 0 ? 1 : 10) * velocityScale) , GetVelocityY());
				}
				break;
			}

			if(this.transform.position.y < controller.GetBoundsMin().y){
				Destroy(true);

				switch(controller.state){
					case Controller.State.GAME:
					// free rises for each ball leaving without hitting an object and is not reset
					// here. From the third such ball on, timeScale grows by 0.05 and
					// fixedDeltaTime = (1/120)/timeScale keeps 120 physics steps per real second;
					// at 1.05 that is about 0.00794.
					if(hitsWithShapes==0 && (++controller.counter.values.free) >= 3){
						Time.timeScale += 0.05f;
						Time.fixedDeltaTime = 0.008333334f/Time.timeScale;
					}

					
					// The next row is generated only when the launch sequence has ended and the
					// ball pool's count is zero.
					if(controller.GetTween("tween.action")==null && controller.elements.ball.Count()==0){
						controller.generator.Create();
					}
					break;
					case Controller.State.PINBALL:
					controller.screens.pinball.OnFinish();
					break;
				}
			}
		}
	}
}
