// The host's part of Unity: builds in code the scene that the game's serialized fields reference.
using System.Collections.Generic;
using UnityEngine;
using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Screens;
using Telretor.Platform;
using Button = Telretor.Entities.Button;
using Text = Telretor.Entities.Text;
using Control = Telretor.Application.Control;
using Settings = Telretor.Application.Settings;
using StoreElement = Telretor.Application.UI.Store.Element;
using PromotionElement = Telretor.Application.UI.Promotion.Element;
using Reference = Telretor.Application.UI.Store.Reference;

namespace Example {

	/// <summary>
	/// Holds what Program drives by hand: the controller, the twelve pinball pins and the seven
	/// pocket colliders, filled in the order Pinball builds them.
	/// </summary>
	public class Scene {

		public Controller controller;
		public List<Node> pins = new List<Node>();
		public List<Collider2D> pockets = new List<Collider2D>();
		/// <summary>
		/// Root of the prefab templates; it is made inactive, so the templates under it stay out of
		/// play and serve only as sources for the pools.
		/// </summary>
		Transform prefabs;

		/// <summary>
		/// Identifier and screen size are set first, so they are in place before Host.Build is
		/// given Create.
		/// </summary>
		public static Scene Build() {
			Scene scene = new Scene();
			UnityEngine.Application.identifier = "com.telretor.fallingballz";
			UnityEngine.Screen.width = 750;
			UnityEngine.Screen.height = 1334;
			Host.Build(scene.Create);
			return scene;
		}

		void Create() {
			// Settings is added without Node; the Controller comes next and must exist before
			// every later Node call, because Node hands this.controller to each Entity and Screen
			// it makes.
			Settings settings = this.Make("Settings", null).AddComponent<Settings>();
			this.controller = this.Node<Controller>("Controller", null, true);
			Controller c = this.controller;

			settings.controller = c;
			settings.publisher = Telretor.Settings.Publisher.KETCHAPP;
			settings.vendor = Telretor.Settings.Vendor.HEYZAP;
			settings.applicationIDApple = "1234567890";
			settings.applicationIDAndroid = "com.telretor.fallingballz";
			settings.ad.banner.display = Ad.BannerDisplaySettings.STATIC;
			settings.ad.interstitial = new Ad.InterstitialSettings { display = Ad.InterstitialDisplaySettings.STATIC, fetch = Ad.FetchSettings.FETCH, frequency = 3 };
			settings.ad.incentivized = new Ad.IncentivizedSettings { display = Ad.DisplaySettings.DISPLAY, fetch = Ad.FetchSettings.FETCH };
			settings.ad.video = new Ad.VideoSettings { display = Ad.DisplaySettings.DISPLAY, fetch = Ad.FetchSettings.FETCH };
			settings.ad.square = new Ad.SquareSettings { display = Ad.DisplaySettings.DISPLAY, frequency = 2 };
			settings.ad.promotion.display = Ad.DisplaySettings.DISPLAY;
			settings.services.leaderboards = new string[] { "fallingballz.best" };

			c.startPositionX = 0;
			// Start at y 560 and finish at y 450 both lie inside the 667 half-height of the
			// cameras below.
			c.startPositionY = 560;
			c.finishPositionY = 450;
			c.ballsStartImpulseX = 3000;
			c.ballsStartImpulseY = 3000;
			c.ballsPinballStartImpulseX = 2500;
			c.ballsPinballStartImpulseY = 2500;
			// Chained assignments give minimum and maximum the same value, so each velocity range
			// collapses to one number: 1500 on x and 3000 on y.
			c.ballsVelocityMaxX = c.ballsVelocityMinX = 1500;
			c.ballsVelocityMaxY = c.ballsVelocityMinY = 3000;
			c.ballsShapeCollisionVelocityX = c.ballsShapeCollisionVelocityY = 1500;
			c.coinsVelocityMaxX = c.coinsVelocityMinX = 800;
			c.coinsVelocityMaxY = c.coinsVelocityMinY = 1500;
			c.coinsShapeCollisionVelocityX = c.coinsShapeCollisionVelocityY = 1000;
			c.audio.game = this.Sound(c.gameObject, "game");
			c.audio.finish = this.Sound(c.gameObject, "finish");

			c.cameras = new Controller.Cameras();
			c.cameras.main = this.Node<Node>("Main Camera", null, true);
			Camera main = c.cameras.main.gameObject.AddComponent<Camera>();
			// 667 is half of the 1334 screen height; an orthographic size of 667 shows the full
			// height at one world unit per pixel.
			main.orthographicSize = 667;
			c.cameras.share = this.Node<Node>("Share Camera", null, true);
			Camera share = c.cameras.share.gameObject.AddComponent<Camera>();
			share.orthographicSize = 667;
			// 150 by 267 is the 750 by 1334 screen scaled down by five (1334 / 5 = 266.8, rounded
			// up).
			share.targetTexture = new RenderTexture(150, 267, 24);
			// This label hangs under the share camera, not under the counter.
			c.test = this.Label<Text>("Share Score", c.cameras.share.transform, true);

			this.prefabs = this.Make("Prefabs", null, false).transform;
			// Scheme is added without Node, so it gets no autocreate flag and no controller.
			c.scheme = this.Make("Scheme", null).AddComponent<Scheme>();
			this.Schemes(c.scheme);
			c.save = this.Node<Save>("Save", null, true);
			c.counter = this.Node<Counter>("Counter", null, true);
			c.counter.texts.currency = this.Label<Text>("Coins", c.counter.transform, true);
			c.counter.texts.score = this.Label<Text>("Score", c.counter.transform, true);
			c.counter.texts.best = this.Label<Text>("Best", c.counter.transform, true);
			c.counter.texts.balls = this.Label<Text>("Balls", c.counter.transform, true);
			c.environment = this.Node<Environment>("Environment", null, true);
			c.generator = this.Node<Generator>("Generator", null, true);
			Generator g = c.generator;
			// Shapes are 100 by 100 with 30 between them, the same 100 by 100 the shape prefabs
			// get in Elements.
			g.shapeWidth = 100;
			g.shapeHeight = 100;
			g.shapeSpaceX = 30;
			g.shapeSpaceY = 30;
			g.startHorizontalCount = 3;
			g.minHorizontalCount = g.maxHorizontalCount = 1;
			g.minVerticalCount = 1;
			g.maxVerticalCount = 3;

			// Elements must have run before this line, which reads c.elements.controls; Screens
			// comes last and, like every Node call, relies on this.controller already being set.
			this.Elements(c);
			c.control = this.Node<Control>("Control", null, true);
			c.control.control = c.elements.controls;
			this.Screens(c);
		}

		/// <summary>
		/// Builds one Pool per element kind from a template under prefabs. Program looks pools up
		/// by these Controller.Elements field names (ball, circle, square, triangle, coin,
		/// bonusBall), so renaming a field changes the command words.
		/// </summary>
		void Elements(Controller c) {
			Controller.Elements e = c.elements = new Controller.Elements();
			// The aim is a live node made at once rather than pooled; its decoration is a child of
			// it.
			e.controls = this.Node<Telretor.Application.Entities.Control>("Aim", null, true);
			e.controls.decoration = this.Picture<Node>("Aim Decoration", e.controls.transform, 20, 20);

			Ball ball = this.Prefab<Ball>("Ball", "BALL", 40, 40);
			ball.gameObject.AddComponent<Rigidbody2D>();
			ball.gameObject.AddComponent<TrailRenderer>();
			// Program's hit and bonus commands fetch this Collider2D with GetComponent, so the
			// ball template must keep it; the coin template gets none.
			ball.gameObject.AddComponent<Collider2D>();
			ball.audioCoinCollect = this.Sound(ball.gameObject, "coin.collect");
			ball.audioBallCollect = this.Sound(ball.gameObject, "ball.collect");
			ball.audioShapeDestroy = this.Sound(ball.gameObject, "shape.destroy");
			ball.audioCollision = this.Sound(ball.gameObject, "collision");
			ball.audioCollision2 = this.Sound(ball.gameObject, "collision.2");
			// Each of the three sounds gets its own Audio.State object instead of a shared one.
			ball.audioCollisionState = new Telretor.Audio.State();
			ball.audioShapeDestroyState = new Telretor.Audio.State();
			ball.audioCoinCollectState = new Telretor.Audio.State();
			e.ball = this.Pool("Balls", ball);

			e.circle = this.Pool("Circles", this.Prefab<Circle>("Circle", "SHAPE", 100, 100));
			e.square = this.Pool("Squares", this.Prefab<Square>("Square", "SHAPE", 100, 100));
			e.triangle = this.Pool("Triangles", this.Prefab<Triangle>("Triangle", "SHAPE", 100, 100));

			Coin coin = this.Prefab<Coin>("Coin", "COIN", 50, 50);
			coin.gameObject.AddComponent<Rigidbody2D>();
			coin.gameObject.AddComponent<TrailRenderer>();
			// As with the ball, min and max match: coins get 300 on x and 800 on y.
			coin.maxVelocityX = coin.minVelocityX = 300;
			coin.maxVelocityY = coin.minVelocityY = 800;
			e.coin = this.Pool("Coins", coin);

			BonusBall bonus = this.Prefab<BonusBall>("Bonus Ball", "BONUS_BALL", 40, 40);
			// The two pinball bonuses go through the same helper, so they get the same ring, sound
			// and velocities.
			this.BonusBall(bonus);
			e.bonusBall = this.Pool("Bonus Balls", bonus);

			// Texts and Events pass world true, so their templates get a TextMesh instead of a UI
			// Text.
			e.text = this.Pool("Texts", this.Label<Text>("Text", this.prefabs, false, true));
			e.events = this.Pool("Events", this.Label<Node>("Plus One", this.prefabs, false, true));
			// Untagged is Unity's default tag; it is passed here because Prefab always assigns a
			// tag.
			e.control = this.Pool("Control Hints", this.Prefab<Node>("Control Hint", "Untagged", 20, 20));
			e.shapeDestroyDecoration1 = this.Pool("Bursts", this.Prefab<Node>("Burst", "Untagged", 100, 100));
			e.shapeDestroyDecoration2 = this.Pool("Sparks", this.Prefab<Node>("Spark", "Untagged", 10, 30));
		}

		/// <summary>
		/// Fills in a bonus ball: an auto-created ring picture under it, the bonus sound, and
		/// new-ball velocities fixed at 500 on x and 1000 on y.
		/// </summary>
		void BonusBall(BonusBall bonus) {
			bonus.decoration = this.Picture<Node>("Ring", bonus.transform, 60, 60, true);
			bonus.audioAction = this.Sound(bonus.gameObject, "bonus");
			bonus.newBallMaxVelocityX = bonus.newBallMinVelocityX = 500;
			bonus.newBallMaxVelocityY = bonus.newBallMinVelocityY = 1000;
		}

		/// <summary>
		/// Every screen hangs under one Canvas object and is made with autocreate left false, while
		/// many of their parts pass true.
		/// </summary>
		void Screens(Controller c) {
			Transform canvas = this.Make("Canvas", null).transform;
			Controller.Screens s = c.screens = new Controller.Screens();

			s.menu = this.Node<Menu>("Menu", canvas);

			Game game = s.game = this.Node<Game>("Game", canvas);
			game.tutorial = this.Image<Node>("Tutorial", game.transform);
			game.tutorial.gameObject.AddComponent<Spine.Unity.SkeletonAnimation>();
			game.buttonScheme = this.Image<Node>("Scheme Button", game.transform, true);
			game.buttonPause = this.Image<Node>("Pause Button", game.transform, true);
			game.buttonSpeed = this.Image<Node>("Speed Button", game.transform);
			game.textSpeed = this.Label<Node>("Speed Text", game.transform, false);
			game.componentTop = this.Image<Node>("Top", game.transform, true);
			game.componentBottom = this.Image<Node>("Bottom", game.transform, true);
			game.componentPlaceTop = this.Image<Node>("Place Top", game.transform, true);
			game.componentPlaceBottom = this.Image<Node>("Place Bottom", game.transform, true);
			game.componentTextScoreCurrent = this.Label<Node>("Score Text", game.transform, true);
			game.componentTextBallsCount = this.Label<Node>("Balls Text", game.transform, true);

			Finish finish = s.finish = this.Node<Finish>("Finish", canvas);
			finish.texts.score = this.Label<Text>("Finish Score", finish.transform, true);
			finish.texts.best = this.Label<Text>("Finish Best", finish.transform, true);
			finish.componentButtons = this.Image<Node>("Buttons", finish.transform);
			finish.componentContinue = this.Image<Node>("Continue", finish.transform);
			// The progress image is a child of Continue, not of the finish screen.
			finish.componentContinueProgress = this.Image<Node>("Continue Progress", finish.componentContinue.transform, true);
			finish.variants = new List<Node> { this.Image<Node>("Variant 1", finish.transform), this.Image<Node>("Variant 2", finish.transform) };
			finish.applications = new List<Node>();
			// Each entry gets the same string as bundle and as id; Program's "press app n" clicks
			// entry n of this list in this order.
			string[] applications = { "com.telretor.jumpingballz", "com.telretor.rollingballz" };
			for (int i = 0; i < applications.Length; i++) {
				Telretor.Application.Entities.Application application = this.Image<Telretor.Application.Entities.Application>("Application " + (i + 1), finish.transform);
				application.bundle = applications[i];
				application.id = applications[i];
				finish.applications.Add(application);
			}

			Pause pause = s.pause = this.Node<Pause>("Pause", canvas);
			pause.buttonScheme = this.Image<Button>("Scheme", pause.transform);
			pause.buttonVibration = this.Image<Button>("Vibration", pause.transform);
			pause.buttonSound = this.Image<Button>("Sound", pause.transform);
			pause.buttonServices = this.Image<Button>("Services", pause.transform);
			pause.buttonControlNormal = this.Image<Button>("Control Normal", pause.transform, true);
			pause.buttonControlReversed = this.Image<Button>("Control Reversed", pause.transform, true);
			pause.spriteControlNormal0 = new Sprite("control.normal.0", 100, 100);
			pause.spriteControlNormal1 = new Sprite("control.normal.1", 100, 100);
			pause.spriteControlReversed0 = new Sprite("control.reversed.0", 100, 100);
			pause.spriteControlReversed1 = new Sprite("control.reversed.1", 100, 100);
			pause.spriteButtonVibrationEnabled = new Sprite("vibration.enabled", 100, 100);
			pause.spriteButtonVibrationDisabled = new Sprite("vibration.disabled", 100, 100);
			pause.spriteButtonSoundEnabled = new Sprite("sound.enabled", 100, 100);
			pause.spriteButtonSoundDisabled = new Sprite("sound.disabled", 100, 100);

			// The screen field is assigned first, then Store and Pinball fill in that same node.
			this.Store(s.store = this.Node<Store>("Store", canvas));
			this.Pinball(s.pinball = this.Node<Pinball>("Pinball", canvas));

			Promotion promotion = s.promotion = this.Node<Promotion>("Promotion", canvas);
			promotion.buttons.back = this.Image<Button>("Back", promotion.transform);
			promotion.elements = new List<PromotionElement>();
			// Six days with Index 1 to 6, each with its own reward sound source.
			for (int i = 1; i <= 6; i++) {
				PromotionElement day = this.Image<PromotionElement>("Day " + i, promotion.transform);
				day.Index = i;
				day.currencies.normal.node = this.Label<Node>("Coins", day.transform, false);
				day.currencies.epic.node = this.Label<Node>("Epic", day.transform, false);
				day.currencies.epic.icon = this.Image<Node>("Epic Icon", day.transform);
				day.active = this.Image<Node>("Active", day.transform);
				day.complete = this.Image<Node>("Complete", day.transform);
				day.decoration = this.Image<Node>("Decoration", day.transform, true);
				day.sound = this.Sound(day.gameObject, "reward");
				promotion.elements.Add(day);
			}
		}

		/// <summary>
		/// The background is 750 wide like the screen and 2400 tall, 1066 more than the 1334 screen
		/// height; the ScrollRect goes on the store object itself.
		/// </summary>
		void Store(Store store) {
			store.background = this.Image<Node>("Background", store.transform, true);
			store.background.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(750, 2400);
			store.buttons.back = this.Image<Button>("Back", store.transform, true);
			store.buttons.video = this.Image<Button>("Video", store.transform);
			store.scroll = store.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();

			// Template for the pooled store items; Program's "press store n" acts on the n-th
			// created one.
			StoreElement element = this.Prefab<StoreElement>("Store Element", "Untagged", 150, 150);
			element.element = this.Image<Node>("Skin", element.transform, true);
			element.select = this.Image<Node>("Select", element.transform);
			element.hide = this.Image<Node>("Hide", element.transform);
			element.actions.price.element = this.Image<Node>("Price", element.transform);
			element.actions.price.text = this.Label<Text>("Price Text", element.actions.price.element.transform, true);
			element.actions.facebook.element = this.Image<Node>("Facebook", element.transform);
			element.actions.instagram.element = this.Image<Node>("Instagram", element.transform);
			element.audio_select = this.Sound(element.gameObject, "select");
			element.audio_error = this.Sound(element.gameObject, "error");
			store.elements = this.Pool("Store Elements", element);

			// Seven skins: 1001 starts selected at price 0, 1002 to 1004 cost 100, 250 and 500,
			// 1011 and 1012 carry the two social actions at price 0, and 1061 is the only epic
			// one.
			store.references = new List<Reference> {
				this.Skin(1001, Reference.State.SELECTED, Reference.Action.NONE, Reference.Category.NORMAL, 0),
				this.Skin(1002, Reference.State.LOCKED, Reference.Action.NONE, Reference.Category.NORMAL, 100),
				this.Skin(1003, Reference.State.LOCKED, Reference.Action.NONE, Reference.Category.NORMAL, 250),
				this.Skin(1004, Reference.State.LOCKED, Reference.Action.NONE, Reference.Category.NORMAL, 500),
				this.Skin(1011, Reference.State.LOCKED, Reference.Action.FACEBOOK, Reference.Category.NORMAL, 0),
				this.Skin(1012, Reference.State.LOCKED, Reference.Action.INSTAGRAM, Reference.Category.NORMAL, 0),
				this.Skin(1061, Reference.State.LOCKED, Reference.Action.NONE, Reference.Category.EPIC, 0)
			};
		}

		/// <summary>
		/// Asset names come from the index: 1002 gives sprite skin.1002 and clips skin.1002.hit and
		/// skin.1002.hit.2.
		/// </summary>
		Reference Skin(int index, Reference.State state, Reference.Action action, Reference.Category category, int price) {
			Reference reference = new Reference();
			reference.Index = index;
			reference.state = state;
			reference.action = action;
			reference.category = category;
			reference.price = price;
			reference.sprite = new Sprite("skin." + index, 40, 40);
			reference.sound = new AudioClip("skin." + index + ".hit");
			reference.sound_2 = new AudioClip("skin." + index + ".hit.2");
			return reference;
		}

		void Pinball(Pinball pinball) {
			pinball.tutorial = this.Image<Node>("Pinball Tutorial", pinball.transform);
			pinball.buttons.back = this.Image<Button>("Back", pinball.transform, true);
			pinball.buttons.video = this.Image<Button>("Video", pinball.transform);
			pinball.componentTop = this.Image<Node>("Top", pinball.transform, true);
			pinball.componentBottom = this.Image<Node>("Bottom", pinball.transform, true);
			pinball.componentLeft = this.Image<Node>("Left", pinball.transform, true);
			pinball.componentRight = this.Image<Node>("Right", pinball.transform, true);
			pinball.componentPlaceTop = this.Image<Node>("Place Top", pinball.transform, true);
			pinball.componentPlaceBottom = this.Image<Node>("Place Bottom", pinball.transform, true);
			// Two bonuses at x -200 and 200, tagged BONUS_BALL like the pooled template; Program's
			// "bonus 1" sends to the one at -200.
			Node[] bonuses = new Node[2];
			for (int i = 0; i < 2; i++) {
				BonusBall bonus = this.Picture<BonusBall>("Pinball Bonus " + (i + 1), pinball.transform, 40, 40);
				bonus.gameObject.tag = "BONUS_BALL";
				this.BonusBall(bonus);
				bonus.SetPosition(i == 0 ? -200 : 200, 0);
				bonuses[i] = bonus;
			}
			pinball.bonus1 = bonuses[0];
			pinball.bonus2 = bonuses[1];
			for (int i = 0; i < 12; i++) {
				Node pin = this.Picture<Node>("Pin " + (i + 1), pinball.transform, 20, 20, true);
				pin.gameObject.tag = "PIN";
				// Integer division makes two rows of six: i % 6 gives x -300, -180, -60, 60, 180,
				// 300 and i / 6 gives y 200 for pins 1 to 6 and 50 for pins 7 to 12; pin 8 (i 7)
				// lands at (-180, 50).
				pin.SetPosition(-300 + 120 * (i % 6), 200 - 150 * (i / 6));
				this.pins.Add(pin);
			}
			for (int i = 1; i <= 7; i++) {
				// Pockets are bare objects with only a Collider2D and tags POCKET_1 to POCKET_7;
				// list position n - 1 holds pocket n.
				GameObject pocket = this.Make("Pocket " + i, pinball.transform);
				pocket.tag = "POCKET_" + i;
				this.pockets.Add(pocket.AddComponent<Collider2D>());
			}
		}

		/// <summary>
		/// Fills both colour schemes; each chained assignment gives one colour to several fields at
		/// once.
		/// </summary>
		void Schemes(Scheme scheme) {
			Scheme.DarkScheme.SchemeColors dark = scheme.Dark.Colors;
			dark.BackgroundColor = new Color(0.11f, 0.11f, 0.15f);
			dark.GamePanelTopColor = dark.GamePanelBottomColor = new Color(0.16f, 0.16f, 0.21f);
			dark.GamePanelPlaceTopColor = dark.GamePanelPlaceBottomColor = new Color(0.2f, 0.2f, 0.26f);
			dark.GamePanelTextColor = dark.ButtonPauseColor = dark.ButtonSchemeColor = new Color(1f, 1f, 1f);
			dark.BallColor = dark.BonusBallColor = dark.ControlColor = dark.TextPlusColor = new Color(1f, 1f, 1f);
			// Alpha 0.5 makes trails and destroy decorations half transparent.
			dark.BallTrailColor = dark.ShapesDestroyDecorationColor = new Color(1f, 1f, 1f, 0.5f);
			scheme.Dark.Sprites.ButtonScheme = new Sprite("scheme.dark", 100, 100);
			scheme.Dark.Skins.TutorialSkin = "dark";
			// Dark uses a higher staturation than bright (0.7 against 0.5) and a lower value (0.9
			// against 1).
			scheme.Dark.staturation = 0.7f;
			scheme.Dark.value = 0.9f;
			scheme.Dark.staturationCorrected = 0.6f;
			scheme.Dark.valueCorrected = 1f;

			Scheme.BrightScheme.SchemeColors bright = scheme.Bright.Colors;
			bright.BackgroundColor = new Color(0.95f, 0.95f, 0.97f);
			bright.GamePanelTopColor = bright.GamePanelBottomColor = new Color(0.88f, 0.88f, 0.92f);
			bright.GamePanelPlaceTopColor = bright.GamePanelPlaceBottomColor = new Color(0.8f, 0.8f, 0.86f);
			bright.GamePanelTextColor = bright.ButtonPauseColor = bright.ButtonSchemeColor = new Color(0.2f, 0.2f, 0.25f);
			bright.BallColor = bright.BonusBallColor = bright.ControlColor = bright.TextPlusColor = new Color(0.2f, 0.2f, 0.25f);
			bright.BallTrailColor = bright.ShapesDestroyDecorationColor = new Color(0.2f, 0.2f, 0.25f, 0.5f);
			scheme.Bright.Sprites.ButtonScheme = new Sprite("scheme.bright", 100, 100);
			scheme.Bright.Skins.TutorialSkin = "bright";
			scheme.Bright.staturation = 0.5f;
			scheme.Bright.value = 1f;
			scheme.Bright.staturationCorrected = 0.4f;
			scheme.Bright.valueCorrected = 0.9f;
		}

		/// <summary>
		/// SetParent with false keeps the new object's local position, rotation and scale instead
		/// of its world ones; with no parent the object stays at the scene root. Objects are active
		/// unless the caller passes false.
		/// </summary>
		GameObject Make(string name, Transform parent, bool active = true) {
			GameObject gameObject = new GameObject(name);
			if (parent != null) gameObject.transform.SetParent(parent, false);
			gameObject.SetActive(active);
			return gameObject;
		}

		/// <summary>
		/// Adds T to a new object and sets its autocreate flag. Entities and screens get
		/// this.controller as it is at call time, so the Controller made in Create would get null
		/// if it were one of them, while every later node gets the controller.
		/// </summary>
		T Node<T>(string name, Transform parent, bool autocreate = false) where T : Node {
			T node = this.Make(name, parent).AddComponent<T>();
			node.autocreate = autocreate;
			if (node is Entity) (node as Entity).controller = this.controller;
			if (node is Telretor.Application.Screens.Screen) (node as Telretor.Application.Screens.Screen).controller = this.controller;
			return node;
		}

		/// <summary>
		/// A world-space picture: a SpriteRenderer whose sprite is named after the node and sized
		/// width by height.
		/// </summary>
		T Picture<T>(string name, Transform parent, float width, float height, bool autocreate = false) where T : Node {
			T node = this.Node<T>(name, parent, autocreate);
			node.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
			return node;
		}

		/// <summary>
		/// A UI picture: every Image gets a 100 by 100 sprite named after the node, whatever its
		/// use, plus a CanvasGroup.
		/// </summary>
		T Image<T>(string name, Transform parent, bool autocreate = false) where T : Node {
			T node = this.Node<T>(name, parent, autocreate);
			node.gameObject.AddComponent<UnityEngine.UI.Image>().sprite = new Sprite(name, 100, 100);
			node.gameObject.AddComponent<CanvasGroup>();
			return node;
		}

		/// <summary>
		/// world picks a TextMesh, otherwise a UI Text; Program.Read accepts either.
		/// </summary>
		T Label<T>(string name, Transform parent, bool autocreate, bool world = false) where T : Node {
			T node = this.Node<T>(name, parent, autocreate);
			if (world) node.gameObject.AddComponent<TextMesh>();
			else node.gameObject.AddComponent<UnityEngine.UI.Text>();
			return node;
		}

		/// <summary>
		/// Templates sit under the inactive prefabs root with autocreate false and take the given
		/// tag.
		/// </summary>
		T Prefab<T>(string name, string tag, float width, float height) where T : Node {
			T node = this.Picture<T>(name, this.prefabs, width, height);
			node.gameObject.tag = tag;
			return node;
		}

		/// <summary>
		/// Each pool is its own active root object, with its prefab field pointing at the template.
		/// </summary>
		Pool Pool(string name, Node prefab) {
			Pool pool = this.Make(name, null).AddComponent<Pool>();
			pool.prefab = prefab;
			return pool;
		}

		/// <summary>
		/// Adds a new AudioSource on each call, so one object can hold several, as the ball does
		/// with five.
		/// </summary>
		AudioSource Sound(GameObject gameObject, string clip) {
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = new AudioClip(clip);
			return source;
		}
	}
}
