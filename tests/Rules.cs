/*
 * Checks the lower-level rules the jobs depend on: math helpers, Storage over PlayerPrefs, day
 * counting, element pools, tweens, ad frequency and failures, the best score, the saved round,
 * purchases, the daily reward's days and the generator's counters. Cases that touch only static
 * helpers use Prefs(), which resets the engine and points persistent data at a new folder without
 * building a scene. The other cases build the scene through Fixture. Cases that restart on the
 * same folder check what PlayerPrefs keeps across a start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Example;
using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.UI.Store;
using Telretor.Platform;
using StoreElement = Telretor.Application.UI.Store.Element;

namespace Tests {

	// The rules the jobs rest on, a group of related cases each.
	public class Rules {

		// A fresh engine with PlayerPrefs in a folder of its own, for the static rules.
		static Fixture Prefs() {
			// No scene is built here, so only static helpers can be used on the result.
			Fixture game = new Fixture();
			Host.Reset();
			UnityEngine.Application.persistentDataPath = game.folder;
			return game;
		}

		[Fact]
		public void MathRangesAndClamp() {
			bool zero = false, one = false;
			// If both ends were equally likely, missing one in 200 draws would have a chance of
			// about 2 in 10^60.
			for (int i = 0; i < 200; i++) {
				// The integer Random includes its upper bound.
				int value = Telretor.Math.Random(0, 1);
				Assert.InRange(value, 0, 1);
				zero |= value == 0;
				one |= value == 1;
			}
			Assert.True(zero && one, "Random(0, 1) draws both ends: Finish.cs picks variants[Random(0, 1)]");
			for (int i = 0; i < 200; i++) {
				Assert.InRange(Telretor.Math.Random(2.5, 3.5), 2.5f, 3.5f);
				// Probably takes a percentage: 0 never passes and 100 always does.
				Assert.False(Telretor.Math.Probably(0));
				Assert.True(Telretor.Math.Probably(100));
			}
			// Range clamps its value: -5 becomes 0, 15 becomes 10, and 4 is kept.
			Assert.Equal(0, Telretor.Math.Range(-5, 0, 10));
			Assert.Equal(10, Telretor.Math.Range(15, 0, 10));
			Assert.Equal(4, Telretor.Math.Range(4, 0, 10));
		}

		[Fact]
		public void StorageKeysAndBools() {
			Fixture game = Prefs();
			// Booleans are stored as the ints 1 and 0 under the same key.
			Storage.SetBool("states.vibration", true);
			Assert.Equal(1, PlayerPrefs.GetInt("states.vibration"));
			Storage.SetBool("states.vibration", false);
			Assert.Equal(0, PlayerPrefs.GetInt("states.vibration"));
			// Control.cs writes with PlayerPrefs.SetInt what it reads back with Storage.GetBool
			PlayerPrefs.SetInt("states.control", 1);
			Assert.True(Storage.GetBool("states.control"));
			PlayerPrefs.SetInt("states.control", 0);
			Assert.False(Storage.GetBool("states.control"));
			// After Save and setting the path again, GetInt still returns 4. After Clear the key
			// reads as 0.
			Storage.SetInt("promotion.index", 4);
			Storage.Save();
			UnityEngine.Application.persistentDataPath = game.folder;
			Assert.Equal(4, Storage.GetInt("promotion.index"));
			Storage.Clear();
			Assert.Equal(0, PlayerPrefs.GetInt("promotion.index"));
		}

		[Fact]
		public void TimesDaysElapsed() {
			Prefs();
			// A key that was never stored counts as elapsed.
			Assert.True(Times.DaysElapsedSince("promotion.time", 1));
			Storage.SetInt("promotion.time", Times.Now());
			Assert.False(Times.DaysElapsedSince("promotion.time", 1));
			// Two days back passes the checks for 1 and 2 days but not for 3, so a check passes
			// once at least that many whole days have gone by.
			Storage.SetInt("promotion.time", Times.Now() - 2 * 86400);
			Assert.True(Times.DaysElapsedSince("promotion.time", 1));
			Assert.True(Times.DaysElapsedSince("promotion.time", 2));
			Assert.False(Times.DaysElapsedSince("promotion.time", 3));
		}

		[Fact]
		public void PoolReuseAndCount() {
			Fixture game = new Fixture().Menu();
			Pool pool = game.controller.elements.circle;
			// Element(i) indexes the created nodes in order.
			Node a = pool.Create(), b = pool.Create(), c = pool.Create();
			Assert.Equal(3, pool.Count());
			Assert.Same(b, pool.Element(1));
			// c is destroyed before a, yet a comes back first. Reuse follows each node's place in
			// the pool's list, not the order of destruction. The list stays at three nodes.
			c.Destroy();
			a.Destroy();
			Assert.Equal(1, pool.Count());
			Assert.Same(a, pool.Create());
			Assert.Same(c, pool.Create());
			Assert.Equal(3, pool.GetElements().Count);
			// Clear destroys every node but keeps them in the pool's list.
			pool.Clear();
			Assert.Equal(0, pool.Count());
			Assert.All(pool.GetElements(), node => Assert.False(node.states.create));
			// destroyed with their action: each circle's number text went with it
			Assert.Equal(0, game.controller.elements.text.Count());
		}

		[Fact]
		public void TweenerOrderLoopsAndStops() {
			Fixture game = new Fixture().Menu();
			Node node = game.controller.save;
			List<string> log = new List<string>();
			// Timeline: a fires when the 0.5 s delay ends, b at the start of the next 0.5 s step,
			// and c when that step ends at 1.0 s. The Complete callback runs last. So by 0.6 s
			// only a and b have fired, and by 1.1 s all four have fired and the named tween is
			// gone.
			node.Sequence(node.Complete(() => log.Add("end")), node.Delay(0.5), node.Finish(() => log.Add("a")),
				node.Starts(0.5, () => log.Add("b")), node.Finish(() => log.Add("c")), node.Name("tween.order"));
			Host.Run(0.3);
			Assert.Empty(log);
			Assert.NotNull(node.GetTween("tween.order"));
			Host.Run(0.3);
			Assert.Equal(new[] { "a", "b" }, log);
			Host.Run(0.3);
			Assert.Equal(new[] { "a", "b" }, log);
			Host.Run(0.2);
			Assert.Equal(new[] { "a", "b", "c", "end" }, log);
			Assert.Null(node.GetTween("tween.order"));

			log.Clear();
			// Loops(3) runs the 0.1 s body three times, then the Complete callback once.
			node.Sequence(node.Complete(() => log.Add("end")), node.Delay(0.1), node.Finish(() => log.Add("loop")), node.Loops(3));
			Host.Run(1);
			Assert.Equal(new[] { "loop", "loop", "loop", "end" }, log);

			log.Clear();
			node.Sequence(node.Delay(0.2), node.Finish(() => log.Add("x")), node.Name("tween.x"));
			node.Sequence(node.Delay(0.2), node.Finish(() => log.Add("y")), node.Name("tween.y"));
			// StopTween removes only the named tween, so only y fires.
			node.StopTween("tween.x");
			Assert.Null(node.GetTween("tween.x"));
			Assert.NotNull(node.GetTween("tween.y"));
			Host.Run(0.5);
			Assert.Equal(new[] { "y" }, log);
			// StopTweens removes named and unnamed tweens alike, and neither z fires.
			node.Sequence(node.Delay(0.2), node.Finish(() => log.Add("z")));
			node.Sequence(node.Delay(0.2), node.Finish(() => log.Add("z")), node.Name("tween.z"));
			node.StopTweens();
			Assert.Empty(node.GetTweens());
			Host.Run(0.5);
			Assert.Equal(new[] { "y" }, log);

			// paused: the tweens stand still
			Time.timeScale = 0;
			// With timeScale 0 a whole second passes without progress. Then 0.2 s at scale 1
			// finishes the 0.1 s delay.
			node.Sequence(node.Delay(0.1), node.Finish(() => log.Add("p")));
			Host.Run(1);
			Assert.Equal(new[] { "y" }, log);
			Time.timeScale = 1;
			Host.Run(0.2);
			Assert.Equal(new[] { "y", "p" }, log);
		}

		[Fact]
		public void AdInterstitialFrequency() {
			new Fixture().Menu();
			List<bool> shown = new List<bool>();
			// Each finish raises the counter, and the third shows an interstitial, reports true
			// and resets the counter to 0. Time scale is 1 afterwards.
			Ad.OnFinish(state => shown.Add(state));
			Ad.OnFinish(state => shown.Add(state));
			Assert.Equal(2, Ad.counters.interstitial);
			Assert.DoesNotContain("ad interstitial shown", Host.Records);
			Ad.OnFinish(state => shown.Add(state));
			Assert.Equal(new[] { false, false, true }, shown);
			Assert.Single(Host.Records, "ad interstitial shown");
			Assert.Equal(0, Ad.counters.interstitial);
			Assert.Equal(1f, Time.timeScale);
			Ad.OnFinish(state => shown.Add(state));
			Assert.Equal(new[] { false, false, true, false }, shown);
			Assert.Equal(1, Ad.counters.interstitial);

			// none loaded when the count comes round: the next finish with one loaded shows it
			Telretor.Settings.ad.interstitial.fetch = Ad.FetchSettings.NONE;
			Ad.Show(Ad.Type.INTERSTITIAL);
			Ad.OnFinish();
			Ad.OnFinish();
			Assert.Equal(3, Ad.counters.interstitial);
			Ad.Fetch(Ad.Type.INTERSTITIAL);
			Ad.OnFinish();
			Assert.Equal(3, Host.Records.Count(line => line == "ad interstitial shown"));
			Assert.Equal(0, Ad.counters.interstitial);
		}

		[Fact]
		public void CounterBest() {
			Fixture game = new Fixture().Play();
			Counter counter = game.controller.counter;
			// With best at 3, a score of 2 leaves best and the flag alone. OnCount(2) takes the
			// score to 4, which raises best and sets the flag. The next count makes both 5.
			counter.values.score.best = 3;
			counter.OnCount();
			counter.OnCount();
			Assert.Equal(3, counter.values.score.best);
			Assert.False(counter.values.best);
			counter.OnCount(2);
			Assert.Equal(4, counter.values.score.best);
			Assert.True(counter.values.best);
			counter.OnCount();
			Assert.Equal(5, counter.values.score.best);
			Assert.True(counter.values.best);
			Assert.Equal("5", game.Text(counter.texts.best));
			// Currency starts at 0 here because Menu() skipped the reward, so 7 coins are saved.
			// Both values come back after a restart.
			counter.OnCoin(7);
			counter.Save();
			Assert.Equal(5, PlayerPrefs.GetInt("counter.values.score.best"));
			Assert.Equal(7, PlayerPrefs.GetInt("counter.values.currency"));
			game.Start();
			Assert.Equal(5, game.controller.counter.values.score.best);
			Assert.Equal(7, game.controller.counter.values.currency);
		}

		[Fact]
		public void SaveWriteAndRead() {
			Fixture game = new Fixture().Play();
			Controller c = game.controller;
			game.Shoot();
			game.Command("hit circle 1");
			Host.Run(2);
			Assert.Equal(Controller.State.GAME, c.state);
			// the next row is laid; one more burst leaves a destroyed circle in the pool, then the row-end write
			game.Command("hit circle 1");
			// The counter is saved by hand so that save.score holds the two hits.
			c.counter.Save();
			Assert.Equal(2, c.counter.values.score.current);
			int index = c.generator.Index;
			Assert.Equal(index, PlayerPrefs.GetInt("save.index"));
			Assert.Equal(c.counter.values.balls, PlayerPrefs.GetInt("save.balls"));
			Assert.Equal(2, PlayerPrefs.GetInt("save.score"));
			List<Node> circles = Program.Created(c.elements.circle);
			Assert.NotEmpty(circles);
			// Circle i is stored under save.circle.(i+1), with flag 1 and its x, y and value cut
			// to ints.
			for (int i = 0; i < circles.Count; i++) {
				string key = "save.circle." + (i + 1);
				Assert.Equal(1, PlayerPrefs.GetInt(key));
				Assert.Equal((int)circles[i].GetPositionX(), PlayerPrefs.GetInt(key + "x"));
				Assert.Equal((int)circles[i].GetPositionY(), PlayerPrefs.GetInt(key + "y"));
				Assert.Equal(((Shape)circles[i]).value, PlayerPrefs.GetInt(key + "value"));
			}
			// The slot after the last live circle is not flagged 1, so the destroyed circle is not
			// written as live.
			Assert.NotEqual(1, PlayerPrefs.GetInt("save.circle." + (circles.Count + 1)));
			int[] counters = { c.generator.squaresCounter, c.generator.trianglesCounter, c.generator.bonusCounter, c.generator.coinsCounter, c.generator.bonusBallsCounter, c.generator.reduceCounter, c.generator.reduceValue };

			// A restart reads the round back: state set, same index, all seven generator counters,
			// and score 2.
			game.Start();
			Save.Parameters saved = game.controller.save.parameters;
			Assert.True(saved.state);
			Assert.Equal(index, saved.index);
			Assert.Equal(counters, new int[] { saved.squaresCounter, saved.trianglesCounter, saved.bonusCounter, saved.coinsCounter, saved.bonusBallsCounter, saved.reduceCounter, saved.reduceValue });
			Assert.Equal(2, game.controller.counter.values.score.current);

			// A stored index of 1 makes the next start fresh: state off, reduceCounter at 100, and
			// score 0.
			PlayerPrefs.SetInt("save.index", 1);
			PlayerPrefs.Save();
			game.Start();
			Save.Parameters fresh = game.controller.save.parameters;
			Assert.False(fresh.state);
			Assert.Equal(1, fresh.index);
			Assert.Equal(100, fresh.reduceCounter);
			Assert.Equal(0, game.controller.counter.values.score.current);
		}

		[Fact]
		public void StorePurchase() {
			Fixture game = new Fixture().Menu();
			Controller c = game.controller;
			// With 300 coins, pressing element 2 buys reference 1002 for 100 coins. It is selected
			// and 1001 is set back to normal, both states and the currency are written, and the
			// select marker moves.
			c.counter.OnCoin(300);
			c.screens.menu.OnStore();
			Host.Run(1);
			Reference first = c.screens.store.GetReferenceByIndex(1001), bought = c.screens.store.GetReferenceByIndex(1002);
			game.Command("press store 2");
			Assert.Equal(Reference.State.SELECTED, bought.state);
			Assert.Equal(Reference.State.NORMAL, first.state);
			Assert.Equal(200, c.counter.values.currency);
			Assert.Equal((int)Reference.State.SELECTED, PlayerPrefs.GetInt("store.element.1002.state"));
			Assert.Equal((int)Reference.State.NORMAL, PlayerPrefs.GetInt("store.element.1001.state"));
			List<Node> elements = Program.Created(c.screens.store.elements);
			Assert.False(((StoreElement)elements[0]).select.states.create);
			Assert.True(((StoreElement)elements[1]).select.states.create);
			Assert.Equal(200, PlayerPrefs.GetInt("counter.values.currency"));
			Assert.False(game.Recorded("sound error"));

			// With 200 coins left, pressing element 4 leaves it locked, keeps the selection and
			// the coins, and plays the error sound.
			game.Command("press store 4");
			Assert.Equal(Reference.State.LOCKED, c.screens.store.GetReferenceByIndex(1004).state);
			Assert.Equal(Reference.State.SELECTED, bought.state);
			Assert.Equal(200, c.counter.values.currency);
			Assert.True(game.Recorded("sound error"));
		}

		// A start with the given day stored and the reward last taken that many days ago.
		static Fixture Reward(int index, double days) {
			Fixture game = Prefs();
			PlayerPrefs.SetInt("promotion.index", index);
			// The cast cuts any fraction of a second.
			PlayerPrefs.SetInt("promotion.time", Times.Now() - (int)(days * 86400));
			PlayerPrefs.Save();
			game.Start();
			Host.Run(3);
			return game;
		}

		[Fact]
		public void DailyRewardDays() {
			// Day 3 taken 1.5 days after the last one pays 250 coins, marks element 2, moves the
			// index to 4, and makes the reward unavailable for the rest of the day.
			Fixture game = Reward(3, 1.5);
			Telretor.Application.Screens.Promotion promotion = game.controller.screens.promotion;
			Assert.Equal(Controller.State.PROMOTION, game.controller.state);
			Assert.Equal(250, game.controller.counter.values.currency);
			Assert.True(promotion.elements[2].complete.states.create);
			Assert.False(promotion.elements[3].complete.states.create);
			Assert.Equal(4, PlayerPrefs.GetInt("promotion.index"));
			Assert.False(promotion.Available());

			// A stored index of 7 starts over with the first day's 50 coins and index 2.
			game = Reward(7, 1.5);
			Assert.Equal(50, game.controller.counter.values.currency);
			Assert.Equal(2, PlayerPrefs.GetInt("promotion.index"));

			// A three-day gap also starts over, while a 1.5-day gap continues.
			game = Reward(3, 3);
			Assert.Equal(50, game.controller.counter.values.currency);
			Assert.Equal(2, PlayerPrefs.GetInt("promotion.index"));
		}

		[Fact]
		public void GeneratorCounters() {
			Fixture game = new Fixture().Play();
			Generator g = game.controller.generator;
			// the first row, two lines from 2, 3, 6, 0: a coin on the first, a square on the second
			Assert.Equal(2, g.Index);
			Assert.Equal(5, g.squaresCounter);
			Assert.Equal(3, g.trianglesCounter);
			Assert.Equal(4, g.bonusCounter);
			Assert.Equal(9, g.coinsCounter);
			Assert.Equal(98, g.reduceCounter);
			// Three more turns reach the fifth line. Its triangle resets trianglesCounter to 6,
			// and squaresCounter falls to 4.
			game.Turns(3);
			// a triangle on the fifth line
			Assert.Equal(5, g.Index);
			Assert.Equal(6, g.trianglesCounter);
			Assert.Equal(4, g.squaresCounter);
			game.Turns(1);
			// the first bonus ball on the sixth line
			Assert.Equal(6, g.Index);
			Assert.Equal(1, g.bonusBallsCounter);
			Assert.Equal(6, g.bonusCounter);

			// With bonusCounter at 1 the next line lays a bonus ball and bonusBallsCounter rises
			// to 2. The counter is reset to 9 plus the reduceValue before its raise: 9 + 2 = 11.
			// reduceCounter at 0 raises reduceValue to 3 and resets reduceCounter to 100.
			game.controller.elements.Reset();
			g.bonusCounter = 1;
			g.reduceValue = 2;
			g.reduceCounter = 0;
			g.Create();
			Assert.Equal(1, game.controller.elements.bonusBall.Count());
			Assert.Equal(2, g.bonusBallsCounter);
			Assert.Equal(9 + 2, g.bonusCounter);
			Assert.Equal(3, g.reduceValue);
			Assert.Equal(100, g.reduceCounter);
			Assert.Equal(7, g.Index);
		}

		[Fact]
		public void AdErrorPaths() {
			Fixture game = new Fixture().Menu();
			List<bool> shown = new List<bool>();
			Telretor.Settings.ad.interstitial.fetch = Ad.FetchSettings.NONE;
			// With fetching off, the first show uses the loaded ad and reports true. The second
			// has none, reports false and records the failure.
			Ad.Show(Ad.Type.INTERSTITIAL, state => shown.Add(state));
			Ad.Show(Ad.Type.INTERSTITIAL, state => shown.Add(state));
			Assert.True(game.Recorded("ad interstitial failed"));
			Assert.Equal(new[] { true, false }, shown);

			game = new Fixture().Menu();
			// When a rewarded ad does not complete, the store video shows but credits nothing.
			Heyzap.HZIncentivizedAd.complete = false;
			game.controller.screens.store.OnVideo();
			Assert.True(game.Recorded("ad incentivized shown"));
			Assert.Equal(0, game.controller.counter.values.currency);

			game = new Fixture().Play();
			// An incomplete rewarded ad on continue keeps the state at FINISH, closes the continue
			// offer and shows the buttons.
			Heyzap.HZIncentivizedAd.complete = false;
			game.Turns(20);
			Host.Run(3);
			Telretor.Application.Screens.Finish finish = game.controller.screens.finish;
			Assert.True(finish.componentContinue.states.create);
			Assert.False(finish.componentButtons.states.create);
			finish.OnContinue();
			Host.Run(0.5);
			Assert.Equal(Controller.State.FINISH, game.controller.state);
			Assert.False(finish.componentContinue.states.create);
			Assert.True(finish.componentButtons.states.create);
		}
	}
}
