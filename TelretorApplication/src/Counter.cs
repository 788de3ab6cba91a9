/*
 * Holds the session's score, currency, ball count and play counters, pushes them to UI texts, and
 * persists them with PlayerPrefs. Reset reloads the persisted values and restarts per-run ones.
 * Save writes them back, writes or resets the save object by controller state, and posts a new
 * best to the leaderboard. The controller calls OnMenu, OnGame and OnFinish on state changes,
 * while gameplay calls OnCount, OnCoin and OnBall.
 */
using UnityEngine;

using Telretor.Entities;
using Telretor.Application.Screens;
using Telretor.Platform;

namespace Telretor.Application {
	public class Counter : Entities.Entity {

		public Values values;
		public Texts texts;

		/// <summary>
		/// Save does nothing until Reset has run once and set this.
		/// </summary>
		private bool state;

		public struct Values {
			public int games;
			
			public int actions;
			public int currency;
			public int balls;
			public int free;
			/// <summary>
			/// Latched once the current run reaches the stored best; cleared on each Reset.
			/// </summary>
			public bool best;
			public Score score;
		}
		public struct Score {
			public int current;
			public int best;
		}
		[System.Serializable]
		public struct Texts {
			public Text currency;
			public Text score;
			public Text best;
			public Text balls;
		}

		protected override void OnStart () {
			Reset();
		}
		public virtual void OnMenu () {
			Reset();
		}
		public virtual void OnGame () {
			// Counted on each GAME entry and persisted at the next Save.
			values.games++;

			Telretor.Platform.Firebase.Parameters.Update();
		}
		public virtual void OnFinish () {
			Save();
		}
		public virtual void OnStore () {}
		public virtual void OnPinball () {}
		public virtual void OnPromotion () {}

		public virtual void OnCount (int count = 1) {
			// Example: best 10, current 9, OnCount(2) makes current 11, sets the flag, raises best
			// to 11 and refreshes the texts.
			values.score.current += count;

			UpdateBest();
			UpdateData();
		}
		public virtual void OnCoin (int count = 1) {
			values.currency += count;

			UpdateData();
		}
		public virtual void OnAction () {}
		public virtual void OnBall (int count = 1) {
			values.balls += count;
		}
		public virtual void OnBest () {
			values.best = true;
		}

		public virtual void Reset () {
			values.score.current = 0;
			values.score.best = PlayerPrefs.GetInt("counter.values.score.best");

			values.currency = PlayerPrefs.GetInt("counter.values.currency");

			values.actions = PlayerPrefs.GetInt("counter.values.actions");

			values.games = PlayerPrefs.GetInt("counter.values.games");

			// Balls per shot restart at 1 on each Reset; OnBall adds to it.
			values.balls = 1;
			values.best = false;

			controller.save.Read();

			state = true;

			UpdateData();
		}
		public virtual void Save () {
			if(state){
				PlayerPrefs.SetInt("counter.values.currency", values.currency);
				PlayerPrefs.SetInt("counter.values.score.best", values.score.best);

				PlayerPrefs.SetInt("counter.values.actions", values.actions);
				
				PlayerPrefs.SetInt("counter.values.games", values.games);

				// MENU and GAME write the save object, FINISH resets it, and other states leave it
				// alone.
				switch(controller.state){
					case Controller.State.MENU:
					case Controller.State.GAME:
					controller.save.Write();
					break;
					case Controller.State.FINISH:
					controller.save.Reset();
					break;
				}

				// The leaderboard is updated only when a new best was reached this run and the
				// save happens in MENU or FINISH.
				if(values.best){
					switch(controller.state){
						case Controller.State.MENU:
						case Controller.State.FINISH:
						Telretor.Platform.Services.UpdateLeaderboard(0, values.score.best);
						break;
					}
				}

				PlayerPrefs.Save();
			}
		}
		public virtual void UpdateMenu () {}
		public virtual void UpdateGame () {}
		public virtual void UpdateFinish () {}
		public virtual void UpdateStore () {}
		public virtual void UpdatePinball () {}
		public virtual void UpdatePromotion () {}

		public virtual void UpdateBest () {
			// The >= means tying the stored best counts; the latch keeps OnBest to one call per
			// run.
			if(!values.best && values.score.current >= values.score.best){
				OnBest();
			}

			values.score.best = Math.Max(values.score.current, values.score.best);
		}
		public virtual void UpdateData () {
			texts.score.SetData(values.score.current);
			texts.best.SetData(values.score.best);

			texts.currency.SetData(values.currency);
		}
		/// <summary>
		/// Only the ball-count text; Control calls it while launching.
		/// </summary>
		public virtual void UpdateData (int value) {
			texts.balls.SetData(value);
		}
	}
}
