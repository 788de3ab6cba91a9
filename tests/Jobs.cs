/*
 * Drives each player-facing job from end to end through Fixture. Every test gets a fresh engine
 * and its own save folder. Screen handlers are called directly, touches, hits and presses go in as
 * text commands through Program.Command, and Host.Run moves simulated time forward before the test
 * checks controller state, counters, PlayerPrefs and the Host.Records log. Several tests start the
 * program again on the same folder to check what a restart keeps. Records are matched by prefix,
 * so extra words after the checked text do not fail a check.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Example;
using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Screens;
using Reference = Telretor.Application.UI.Store.Reference;

namespace Tests {

	// One test a job of JOBS.md, from the job's entry to its result.
	public class Jobs {

		[Fact]
		public void Start() {
			Fixture game = new Fixture().Start();
			// The publisher setting and the ad network's publisher id are checked before any time
			// passes, straight after the scene is built.
			Assert.Equal(Telretor.Settings.Publisher.KETCHAPP, Telretor.Settings.publisher);
			Assert.Equal("ketchapp", Heyzap.HeyzapAds.publisherId);
			// After 0.05 s the controller is still in NONE. By 0.15 s in total the daily reward
			// screen has opened, because this fresh folder holds no reward time.
			Host.Run(0.05);
			Assert.Equal(Controller.State.NONE, game.controller.state);
			Host.Run(0.1);
			Assert.Equal(Controller.State.PROMOTION, game.controller.state);

			// Menu() stamps today's reward time and restarts on the same folder, so the reward
			// screen is skipped and the menu opens.
			game.Menu();
			Assert.Equal(Controller.State.MENU, game.controller.state);
			Assert.True(game.controller.screens.menu.states.create);
		}

		[Fact]
		public void DailyReward() {
			Fixture game = new Fixture().Start();
			// On a first start the first day's reward is granted. Element 0 is marked complete, 50
			// coins are credited, the stored index moves on to 2, and the reward time is stamped
			// within 5 seconds of now.
			Host.Run(3);
			Promotion promotion = game.controller.screens.promotion;
			Assert.True(promotion.elements[0].complete.states.create);
			Assert.False(promotion.elements[1].complete.states.create);
			Assert.Equal("50", game.Text(game.controller.counter.texts.currency));
			Assert.Equal(2, PlayerPrefs.GetInt("promotion.index"));
			Assert.InRange(Times.Now() - PlayerPrefs.GetInt("promotion.time"), 0, 5);

			// Going back from the reward screen destroys it and opens the menu within one second.
			promotion.OnBack();
			Host.Run(1);
			Assert.Equal(Controller.State.MENU, game.controller.state);
			Assert.False(promotion.states.create);
			Assert.True(game.controller.screens.menu.states.create);
		}

		[Fact]
		public void PlayRound() {
			Fixture game = new Fixture().Menu();
			Controller c = game.controller;
			c.screens.menu.OnPlay();
			Assert.Equal(Controller.State.GAME, c.state);
			Host.Run(1);
			// After one second of the round, the circle pool holds created shapes and the first
			// ball waits at height 560.
			Assert.NotEmpty(Program.Created(c.elements.circle));
			Node ball = c.elements.ball.Element(0);
			Assert.Equal(560, ball.transform.position.y);
			Assert.True(c.screens.game.tutorial.states.create);

			// Three balls are set by hand. The shot drops the shown count to 2 at once, and a
			// second ball is out by 0.15 s.
			c.counter.values.balls = 3;
			game.Shoot();
			Assert.True(ball.GetVelocityY() < 0);
			// The ball's horizontal velocity can be set directly and reads back unchanged.
			ball.SetVelocityX(120);
			Assert.Equal(120, ball.GetVelocityX());
			Assert.Equal("2", game.Text(c.counter.texts.balls));
			Host.Run(0.15);
			Assert.Equal(2, c.elements.ball.Count());
			Host.Run(0.1);
			// The tutorial is gone 0.25 s after the shot.
			Assert.False(c.screens.game.tutorial.states.create);

			// With the ball's simulation stopped the turn cannot end, so after 5 s the speed
			// button shows. Pressing it sets Time.timeScale to 2.
			ball.SetSimulate(false);
			Host.Run(5);
			Assert.True(c.screens.game.buttonSpeed.states.create);
			c.screens.game.OnSpeed();
			Assert.Equal(2, Time.timeScale);
		}

		[Fact]
		public void HitShapes() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			Shape circle = (Shape)Program.Created(c.elements.circle)[0];
			// Hit commands name a pool and a 1-based index into its created list. Hitting the
			// first circle destroys it and scores 1, which is also the new best.
			game.Command("hit circle 1");
			Assert.False(circle.states.create);
			Assert.Equal("1", game.Text(c.counter.texts.score));
			Assert.Equal(1, c.counter.values.score.best);

			Shape square = (Shape)c.elements.square.Create();
			// The command index is the square's place in the created list plus one, because
			// commands count from 1.
			game.Command("hit square " + (Program.Created(c.elements.square).IndexOf(square) + 1));
			Assert.Equal(1, square.value);

			int coins = c.counter.values.currency;
			Shape coin = (Shape)c.elements.coin.Create();
			// A coin hit adds exactly one coin to the currency.
			game.Command("hit coin " + (Program.Created(c.elements.coin).IndexOf(coin) + 1));
			Assert.Equal(coins + 1, c.counter.values.currency);

			c.elements.bonusBall.Create();
			// A bonus ball adds a ball to the count and is gone from its pool within 0.2 s.
			game.Command("hit bonusBall 1");
			Host.Run(0.2);
			Assert.Equal(2, c.counter.values.balls);
			Assert.Equal(0, c.elements.bonusBall.Count());
		}

		[Fact]
		public void NextRow() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			Node circle = Program.Created(c.elements.circle)[0];
			float y = circle.transform.position.y;
			int index = c.generator.Index;
			int shapes = Program.Created(c.elements.circle).Count;
			// One full turn raises the generator index by one, moves the existing circles 130
			// units up, lays more circles, and writes the new index and the first circle slot to
			// PlayerPrefs.
			game.Shoot();
			Host.Run(1.5);
			Assert.Equal(index + 1, c.generator.Index);
			Assert.Equal(y + 130, circle.transform.position.y, 0.5);
			Assert.True(Program.Created(c.elements.circle).Count > shapes);
			Assert.Equal(index + 1, PlayerPrefs.GetInt("save.index"));
			Assert.NotEqual(0, PlayerPrefs.GetInt("save.circle.1"));
		}

		[Fact]
		public void Resume() {
			Fixture game = new Fixture().Play();
			game.Command("hit circle 1");
			game.Shoot();
			Host.Run(1.5);
			// The board is taken after one hit and one turn. A restart through Menu() on the same
			// folder must rebuild it exactly and show the score of 1 again.
			List<string> board = Board(game.controller);

			game.Menu();
			game.controller.screens.menu.OnPlay();
			Host.Run(1);
			Assert.Equal(board, Board(game.controller));
			Assert.Equal("1", game.Text(game.controller.counter.texts.score));
		}

		/// <summary>
		/// Every created shape except coins becomes a line of type name and position. Positions are
		/// cut to whole numbers, so drift below one unit does not count. The lines are sorted, so
		/// creation order does not matter.
		/// </summary>
		static List<string> Board(Controller c) {
			return c.elements.GetShapes().SelectMany(Program.Created).Where(node => !(node is Coin))
				.Select(node => node.GetType().Name + " " + (int)node.GetPositionX() + " " + (int)node.GetPositionY())
				.OrderBy(line => line).ToList();
		}

		[Fact]
		public void GameOver() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			game.Command("hit circle 1");
			// Turns stops as soon as the state leaves GAME, so 20 turns is only an upper bound on
			// how long the round runs.
			game.Turns(20);
			Assert.Equal(Controller.State.FINISH, c.state);
			Host.Run(2.5);
			Assert.True(c.screens.finish.states.create);
			Assert.Equal("1", game.Text(c.screens.finish.texts.score));
			Assert.Equal("1", game.Text(c.screens.finish.texts.best));
			// After game over the stored round index is back to 0 and the finish screen shows
			// score 1 and best 1. Playing again starts at score 0.
			Assert.Equal(0, PlayerPrefs.GetInt("save.index"));

			c.screens.finish.OnPlay();
			Assert.Equal(Controller.State.GAME, c.state);
			Assert.Equal("0", game.Text(c.counter.texts.score));
		}

		[Fact]
		public void Continue() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			Finish finish = c.screens.finish;
			game.Turns(20);
			Host.Run(2.5);
			// The first game over of a round offers the continue and hides the buttons.
			Assert.True(finish.componentContinue.states.create);
			Assert.False(finish.componentButtons.states.create);
			// Continuing plays a rewarded ad and returns to GAME without a reset. Every shape is
			// pushed below height -300.
			finish.OnContinue();
			Assert.True(game.Recorded("ad incentivized shown"));
			Assert.Equal(Controller.State.GAME, c.state);
			Assert.False(c.reset);
			Assert.All(c.elements.GetShapes().SelectMany(Program.Created), node => Assert.True(node.transform.position.y < -300));

			// A second game over in the same round no longer offers the continue. A new round
			// through OnPlay offers it again.
			game.Turns(20);
			Host.Run(2.5);
			Assert.False(finish.componentContinue.states.create);
			Assert.True(finish.componentButtons.states.create);

			finish.OnPlay();
			game.Turns(20);
			Host.Run(2.5);
			Assert.True(finish.componentContinue.states.create);
			// The continue bar drains by about 0.2 per second of run time, within 0.02. Four more
			// seconds close the offer and show the buttons.
			UnityEngine.UI.Image bar = finish.componentContinueProgress.GetComponent<UnityEngine.UI.Image>();
			float fill = bar.fillAmount;
			Host.Run(1);
			Assert.Equal(0.2, fill - bar.fillAmount, 0.02);
			Host.Run(4);
			Assert.False(finish.componentContinue.states.create);
			Assert.True(finish.componentButtons.states.create);
		}

		[Fact]
		public void Pause() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			Pause pause = c.screens.pause;
			c.screens.game.OnPause();
			Assert.True(pause.states.create);
			// Pausing sets Time.timeScale to 0 and continuing sets it back to 1.
			Assert.Equal(0, Time.timeScale);
			pause.onContinue();
			Assert.False(pause.states.create);
			Assert.Equal(1, Time.timeScale);

			game.Shoot();
			Host.Run(1.5);
			c.screens.game.OnPause();
			// Restarting from pause stays in GAME with a new first row, so the generator index is
			// 2 again, as on any fresh round.
			pause.onRestart();
			Assert.Equal(Controller.State.GAME, c.state);
			Assert.Equal(2, c.generator.Index);

			c.screens.game.OnPause();
			pause.onMenu();
			Assert.Equal(Controller.State.MENU, c.state);
			Assert.True(c.screens.menu.states.create);
			Assert.False(c.screens.game.states.create);
		}

		[Fact]
		public void Options() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			// Each option is toggled once from its default. Sound and vibration end up disabled,
			// the bright scheme colours the camera and the scheme button, and the control is
			// inverted.
			c.screens.game.OnPause();
			c.screens.pause.OnSound();
			c.screens.pause.OnVibration();
			c.screens.pause.OnScheme();
			c.screens.pause.OnControlReverse();
			Assert.Equal(Sound.State.DISABLED, Sound.state);
			Assert.Equal(Vibration.State.DISABLED, Vibration.state);
			Assert.Equal(c.scheme.Bright.Colors.BackgroundColor, c.cameras.main.GetComponent<Camera>().backgroundColor);
			Assert.True(c.control.GetInverted());
			Assert.Same(c.scheme.Bright.Sprites.ButtonScheme, c.screens.pause.buttonScheme.GetComponent<UnityEngine.UI.Image>().sprite);
			c.screens.pause.onContinue();
			// The records are cleared first, so only the hit's own records are checked for sound
			// or vibration lines.
			Host.Records.Clear();
			game.Command("hit circle 1");
			Assert.DoesNotContain(Host.Records, line => line.StartsWith("sound") || line.StartsWith("vibrate"));

			// A restart on the same folder keeps all four options. OnControlNormal then turns the
			// inversion off.
			game.Start();
			Host.Run(0.2);
			Assert.Equal(Sound.State.DISABLED, Sound.state);
			Assert.Equal(Vibration.State.DISABLED, Vibration.state);
			Assert.Equal(Environment.Scheme.BRIGHT, game.controller.environment.scheme);
			Assert.True(game.controller.control.GetInverted());
			game.controller.screens.pause.OnControlNormal();
			Assert.False(game.controller.control.GetInverted());
		}

		[Fact]
		public void Store() {
			Fixture game = new Fixture().Menu();
			Controller c = game.controller;
			int coins = c.counter.values.currency;
			c.screens.menu.OnStore();
			Assert.Equal(Controller.State.STORE, c.state);
			// The store lays six elements.
			Assert.Equal(6, c.screens.store.elements.Count());

			// Pressing element 5 records the platform call that opens the publisher's page. 0.6 s
			// later reference 1011 is selected.
			game.Command("press store 5");
			Assert.True(game.Recorded("android com.telretor.media.Media.OpenFacebook(ketchapp)"));
			Host.Run(0.6);
			Reference facebook = c.screens.store.GetReferenceByIndex(1011);
			Assert.Equal(Reference.State.SELECTED, facebook.state);

			// The store video credits 50 coins.
			c.screens.store.OnVideo();
			Assert.Equal(coins + 50, c.counter.values.currency);
			c.screens.store.OnBack();
			Assert.Equal(Controller.State.MENU, c.state);
			// The next round's ball takes the selected reference's sprite and collision sound.
			c.screens.menu.OnPlay();
			Host.Run(1);
			Ball ball = (Ball)c.elements.ball.Element(0);
			Assert.Same(facebook.sprite, ball.GetComponent<SpriteRenderer>().sprite);
			Assert.Same(facebook.sound, ball.audioCollision.clip);
		}

		[Fact]
		public void Pinball() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			Pinball pinball = c.screens.pinball;
			game.Turns(20);
			Host.Run(2.5);
			// From the finish screen the pinball is entered.
			c.screens.finish.OnPinball();
			Assert.Equal(Controller.State.PINBALL, c.state);
			int coins = c.counter.values.currency;
			game.Shoot();
			// A pin hit plays the current skin's hit sound, and pocket 4 pays 100 coins.
			game.Command("pin");
			Assert.True(game.Recorded("sound skin.1001.hit"));
			game.Command("pocket 4");
			Assert.Equal(coins + 100, c.counter.values.currency);
			// With no ball left after 1.5 s, the video button is offered.
			Host.Run(1.5);
			Assert.Equal(0, c.elements.ball.Count());
			Assert.True(pinball.buttons.video.states.create);

			// The video gives back one ball. After a bonus hit the pinball index is 1 and the ball
			// waits again at height 560.
			pinball.OnVideo();
			Assert.Equal(1, c.elements.ball.Count());
			game.Shoot();
			game.Command("bonus 1");
			Host.Run(0.2);
			Assert.Equal(1, pinball.Index);
			Assert.Equal(560, c.elements.ball.Element(0).transform.position.y);

			// Back from pinball returns to the finish screen.
			pinball.OnBack();
			Assert.Equal(Controller.State.FINISH, c.state);
			Assert.True(c.screens.finish.states.create);
		}

		[Fact]
		public void Share() {
			Fixture game = new Fixture().Menu();
			game.controller.screens.menu.OnShare();
			// The picture is written into the save folder at once, and its first four bytes are
			// checked. The share call itself only happens after 1.1 s, with the path and a message
			// carrying score 0.
			string path = Path.Combine(game.folder, "share.picture.png");
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
			Assert.False(game.Recorded("android com.telretor.media.Media.SharePicture"));
			Host.Run(1.1);
			Assert.True(game.Recorded("android com.telretor.media.Media.SharePicture(" + path + ", OMG! I scored 0 points"));
		}

		[Fact]
		public void Leaderboard() {
			Fixture game = new Fixture().Play();
			game.controller.screens.game.OnPause();
			// Services from pause shows the leaderboard. Game over with a score of 1 reports it
			// under the best-score board.
			game.controller.screens.pause.OnServices();
			Assert.True(game.Recorded("leaderboard show"));
			game.controller.screens.pause.onContinue();
			game.Command("hit circle 1");
			game.Turns(20);
			Host.Run(2.5);
			Assert.True(game.Recorded("leaderboard report 1 fallingballz.best"));
		}

		[Fact]
		public void Links() {
			Fixture game = new Fixture().Menu();
			// Rating opens the store listing and marks media.review as true in Storage.
			game.controller.screens.menu.OnRate();
			Assert.True(game.Recorded("android com.telretor.media.Media.OpenStore(com.telretor.fallingballz, com.telretor.fallingballz)"));
			Assert.True(Storage.GetBool("media.review"));
			game.controller.screens.menu.OnFacebook();
			Assert.True(game.Recorded("android com.telretor.media.Media.OpenFacebook(ketchapp)"));
			// App element 2 opens another application.
			game.Command("press app 2");
			Assert.True(game.Recorded("android com.telretor.media.Media.OpenApplication(com.telretor.rollingballz, com.telretor.rollingballz)"));
		}

		[Fact]
		public void Ads() {
			Fixture game = new Fixture().Menu();
			// Reaching the menu records the promotion call and a bottom banner.
			Assert.True(game.Recorded("android com.ketchapp.promotion.Unity3d.Unity3dHelper.showPromotion()"));
			Assert.True(game.Recorded("ad banner shown bottom"));
			game.controller.screens.menu.OnMediations();
			Assert.True(game.Recorded("ad mediations opened"));
		}

		[Fact]
		public void RemoteSettingsAndEvents() {
			Fixture game = new Fixture().Play();
			// At round start the save's reduceCounter is 100 and the remote parameter
			// generator_balls reads 9.
			Assert.Equal(100, game.controller.save.parameters.reduceCounter);
			Assert.Equal(9, Telretor.Platform.Firebase.Parameters.Value("generator_balls"));
			// Opening the menu, the game and the finish screen each logs an analytics event. The
			// finish event carries the score.
			Assert.True(game.Recorded("analytics open_screen_menu"));
			Assert.True(game.Recorded("analytics open_screen_game"));
			game.Turns(20);
			Host.Run(2.5);
			Assert.True(game.Recorded("analytics open_screen_finish score=0"));
		}
	}
}
