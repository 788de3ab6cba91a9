/*
 * Central state machine and shared tuning for the game. ChangeState records the previous state and
 * dispatches to an On handler. Each handler shows the matching screen and notifies the counter,
 * the environment and the ad, sound and analytics services. Update forwards every frame to the
 * per-state updates of environment and counter. Other components reach the scene through its
 * public references (cameras, element pools, screens, counter) and read its tuning values: launch
 * position, impulses, velocity clamps and collision speeds. It also renders the share camera into
 * a PNG for sharing, and derives view bounds from the main orthographic camera.
 */
using UnityEngine;
using System.IO;
using DG.Tweening;
using Telretor;
using Telretor.Entities;
using Telretor.Application.Entities;
using Telretor.Application.Screens;
using Telretor.Platform;

namespace Telretor.Application {
	public class Controller : Entities.Entity {

		/// <summary>
		/// Static shortcuts assigned in OnStart so code without a controller reference, such as
		/// Ball, can reach these screens; null before OnStart runs.
		/// </summary>
		public static Store Store;
		public static Pinball Pinball;
		public static Promotion Promotion;

		[Header("Controller references")]
		public Cameras cameras;
		public Counter counter;
		public Environment environment;
		public Generator generator;
		public Elements elements;
		public Screens screens;
		public Control control;
		public Scheme scheme;
		public Save save;

		[HideInInspector]
		public State state;
		/// <summary>
		/// State before the last change; ChangeState with NONE returns to it, and OnFinish branches
		/// on it.
		/// </summary>
		[HideInInspector]
		public State previous;
		/// <summary>
		/// Set to true by Reset; nothing here clears it.
		/// </summary>
		[HideInInspector]
		public bool reset;

		[Header("Controller settings")]
		public bool clearStorage = false;

		[Space]
		public float startPositionX;
		public float startPositionY;

		[Space]
		public float finishPositionY;

		[Space]
		public float ballsStartImpulseX;
		public float ballsStartImpulseY;

		[Space]
		public float ballsPinballStartImpulseX;
		public float ballsPinballStartImpulseY;

		[Space]
		public float ballsVelocityMaxX;
		public float ballsVelocityMinX;
		public float ballsVelocityMaxY;
		public float ballsVelocityMinY;

		[Space]
		public float ballsShapeCollisionVelocityX;
		public float ballsShapeCollisionVelocityY;

		[Space]
		public float coinsVelocityMaxX;
		public float coinsVelocityMinX;
		public float coinsVelocityMaxY;
		public float coinsVelocityMinY;

		[Space]
		public float coinsShapeCollisionVelocityX;
		public float coinsShapeCollisionVelocityY;

		[Header("Controller audio references")]
		public Audio audio;

		[System.Serializable]
		public class Screens {

			public Menu menu;
			public Game game;
			public Finish finish;
			public Pause pause;
			public Store store;
			public Pinball pinball;
			public Promotion promotion;
		}
		[System.Serializable]
		public class Cameras {

			public Node main;
			public Node share;
		}
		[System.Serializable]
		public class Elements {

			public Entities.Control controls;
			public Pool triangle;
			public Pool square;
			public Pool circle;
			public Pool ball;
			public Pool coin;
			public Pool control;
			public Pool text;
			public Pool events;
			public Pool bonusBall;
			public Pool shapeDestroyDecoration1;
			public Pool shapeDestroyDecoration2;

			/// <summary>
			/// Clears every pool except control; Controller.Reset and the finish transition call
			/// it.
			/// </summary>
			public void Reset () {
				triangle.Clear();
				square.Clear();
				circle.Clear();
				ball.Clear();
				coin.Clear();
				text.Clear();
				events.Clear();
				bonusBall.Clear();
				shapeDestroyDecoration1.Clear();
				shapeDestroyDecoration2.Clear();
			}
			/// <summary>
			/// Includes the coin and bonusBall pools, so Control.FinishInteractions also stops
			/// their tweens.
			/// </summary>
			public Pool[] GetShapes () {
				return new Pool[]{this.triangle, this.square, this.circle, this.coin, this.bonusBall};
			}
		}
		[System.Serializable]
		public struct Audio {
			public AudioSource game;
			public AudioSource finish;
		}
		public enum State {
			NONE, MENU, GAME, FINISH, STORE, PINBALL, PROMOTION
		}

		public Telretor.Entities.Text test;

		protected override void OnStart () {
			base.OnStart();

			startPositionY = startPositionY * 1f;

			// Multi-touch is off so a single pointer drives the aim.
			UnityEngine.Application.targetFrameRate = 60;
			Input.multiTouchEnabled = false;

			if(clearStorage){
				Storage.Clear();
			}

			Store = screens.store;
			Promotion = screens.promotion;
			Pinball = screens.pinball;

			screens.store.Reset();

			// The first MENU entry goes through a 0.1 s delayed sequence rather than a direct
			// call.
			Sequence(
				Delay(0.1),
				Finish(()=>{
					ChangeState(State.MENU);
				})
			);
		}
		public void OnMenu (int parameter) {
			Reset();

			// An available promotion preempts the menu: the state moves on to PROMOTION and the
			// menu is not shown.
			if(screens.promotion.Available()){
				ChangeState(State.PROMOTION);
			}else{
				screens.menu.Show();
				counter.OnMenu();
				environment.OnMenu();
				Ad.OnMenu();

				Telretor.Platform.Firebase.Events.Send("open_screen_menu");
			}
		}
		public void OnGame (int parameter) {
			screens.game.Show();
			counter.OnGame();
			environment.OnGame();
			Sound.Play(audio.game);
			Ad.OnGame();

			// GAME gravity; OnPinball sets -4000. GAME balls launch with gravity scale 0 until
			// their first collision.
			Physics2D.gravity = new Vector2(0, -5000f);

			Telretor.Platform.Firebase.Events.Send("open_screen_game");
		}
		public void OnFinish (int parameter) {
			if(screens.promotion.Available()){
				ChangeState(State.PROMOTION);
			}else{
				// Coming from GAME: wait 2 s, run the ad flow, and only after the game screen
				// finishes hiding clear the pools and show finish. The finish sound and analytics
				// event fire at once, before the delay. From any other state, finish is shown
				// immediately.
				switch(previous){
					case State.GAME:
					Sequence(
						Delay(2),
						Finish(()=>{
							Ad.OnFinish((state)=>{
								screens.game.Hide(()=>{
									elements.Reset();
									screens.finish.Show();
									counter.OnFinish();
									environment.OnFinish();
								});
							});
						})
					);

					Sound.Play(audio.finish);

					Telretor.Platform.Firebase.Events.Send("open_screen_finish", "score", counter.values.score.current);
					break;
					default:
					screens.finish.Show();
					counter.OnFinish();
					environment.OnFinish();
					break;
				}
			}
		}
		public void OnStore (int parameter) {
			screens.store.Show();
			counter.OnStore();
			environment.OnStore();
		}
		public void OnPinball (int parameter) {
			Reset();

			screens.pinball.Show();
			counter.OnPinball();
			environment.OnPinball();

			Physics2D.gravity = new Vector2(0, -4000f);
		}
		public void OnPromotion (int parameter) {
			screens.promotion.Show();
			counter.OnPromotion();
			environment.OnPromotion();
		}

		public void OnShare (System.Action<Platform.Share.State, Platform.Share.Service> action = null) {
			// Best score is written into this text before the share camera renders.
			this.test.SetData(new int[]{this.counter.values.score.best});

			// Manual render into the share camera's target texture; setting RenderTexture.active
			// is what makes ReadPixels copy from it.
			cameras.share.GetComponent<Camera>().Render();

			RenderTexture renderTexture = cameras.share.GetComponent<Camera>().targetTexture;
			Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
			RenderTexture.active = renderTexture;

			texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
			texture.Apply();

			// Fixed file name, so each share overwrites the previous picture.
			string destination = UnityEngine.Application.persistentDataPath + "/share.picture.png";

			File.WriteAllBytes(destination, texture.EncodeToPNG());
			Destroy(texture);

			// The share dialog opens one second after the file is written.
			Sequence(
				Delay(1),
				Finish(()=>{
					Platform.Share.Picture(destination, "OMG! I scored "+this.counter.values.score.best+" points in #FallingBallz! Try to beat my score!\n"+Telretor.Settings.GetStoreLink());
				})
			);
		}
		public virtual Bounds GetCameraBounds () {
			// Width is height times aspect. Example: orthographic size 960 on a 1080x1920 screen
			// gives height 1920 and width 1080. Bounds are centered at the origin, not at the
			// camera position.
			float ratio = (float)UnityEngine.Screen.width/(float)UnityEngine.Screen.height;
			float height = cameras.main.GetComponent<Camera>().orthographicSize * 2;

			Bounds bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(height * ratio, height, 0));

			return bounds;
		}
		public virtual Vector2 GetBoundsMax () {
			return new Vector2(GetCameraBounds().max.x, GetCameraBounds().max.y);
		}
		public virtual Vector2 GetBoundsMin () {
			return new Vector2(GetCameraBounds().min.x, GetCameraBounds().min.y);
		}
		public override float GetWidth () {
			// Bounds are centered at the origin, so twice max.x is the full width.
			return GetCameraBounds().max.x * 2;
		}
		public override float GetHeight () {
			return GetCameraBounds().max.y * 2;
		}
		public virtual Vector2 GetMousePosition () {
			return Input.mousePosition;
		}
		public virtual bool GetMouseState () {
			return Input.GetMouseButton(0);
		}
		/// <summary>
		/// Stops the controller's tweens, including the "tween.action" launch sequence, before
		/// clearing pools, counter and generator.
		/// </summary>
		public virtual void Reset () {
			reset = true;

			StopTweens();

			elements.Reset();
			counter.Reset();
			generator.Reset();
		}
		public virtual void ChangeState (State state = State.NONE, int parameter = 0) {
			// NONE means go back to the previous state. Example: after GAME to FINISH,
			// ChangeState() enters GAME again, and previous becomes FINISH.
			if(state == State.NONE){
				state = previous;
			}

			// Requesting the current state is a no-op. previous is updated before the handler runs
			// so OnFinish can see where it came from.
			if(this.state != state){
				previous = this.state;
				this.state = state;

				switch(this.state){
					case State.MENU:
					OnMenu(parameter);
					break;
					case State.GAME:
					OnGame(parameter);
					break;
					case State.FINISH:
					OnFinish(parameter);
					break;
					case State.STORE:
					OnStore(parameter);
					break;
					case State.PINBALL:
					OnPinball(parameter);
					break;
					case State.PROMOTION:
					OnPromotion(parameter);
					break;
				}
			}
		}

		private void UpdateMenu () {
			environment.UpdateMenu();
			counter.UpdateMenu();
		}
		private void UpdateGame () {
			environment.UpdateGame();
			counter.UpdateGame();
		}
		private void UpdateFinish () {
			environment.UpdateFinish();
			counter.UpdateFinish();
		}
		private void UpdateStore () {
			environment.UpdateStore();
			counter.UpdateStore();
		}
		private void UpdatePinball () {
			environment.UpdatePinball();
			counter.UpdatePinball();
		}
		private void UpdatePromotion () {
			environment.UpdatePromotion();
			counter.UpdatePromotion();
		}
		private void UpdateStates () {
			switch(state){
				case State.MENU:
				UpdateMenu();
				break;
				case State.GAME:
				UpdateGame();
				break;
				case State.FINISH:
				UpdateFinish();
				break;
				case State.STORE:
				UpdateStore();
				break;
				case State.PINBALL:
				UpdatePinball();
				break;
				case State.PROMOTION:
				UpdatePromotion();
				break;
			}
		}

		protected override void Update () {
			// Runs every frame; NONE has no case and does nothing.
			UpdateStates();
		}
	}
}
