using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Example;
using Telretor;
using Telretor.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {

	// Builds the example's scene on a fresh engine, its saved data in a folder of its own.
	public class Fixture {

		public Scene scene;
		public Controller controller;
		public string folder;

		public Fixture() {
			// A folder per fixture keeps one test's saved data from reaching another. Tests run
			// one at a time because the engine, PlayerPrefs and the ad state are static.
			this.folder = Path.Combine(Path.GetTempPath(), "telretor-tests", Guid.NewGuid().ToString("N"));
		}

		// A new start of the program on the same saved data.
		public Fixture Start() {
			Host.Reset();
			// Set before Scene.Build so the scene reads and writes this fixture's folder. The ad
			// counters and the promotion flag start over on each start.
			UnityEngine.Application.persistentDataPath = this.folder;
			Telretor.Platform.Ad.actions = new Telretor.Platform.Ad.Actions();
			Telretor.Platform.Ad.counters = new Telretor.Platform.Ad.Counters();
			typeof(Telretor.Platform.Ketchapp).GetField("promotion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			this.scene = Scene.Build();
			this.controller = this.scene.controller;
			return this;
		}

		// A start with today's reward taken: the menu comes first.
		public Fixture Menu() {
			Host.Reset();
			UnityEngine.Application.persistentDataPath = this.folder;
			// Stamping today's reward as taken keeps the daily reward screen from opening.
			PlayerPrefs.SetInt("promotion.time", Times.Now());
			PlayerPrefs.Save();
			this.Start();
			Host.Run(0.2);
			return this;
		}

		// From the menu into a round, the first rows laid and the ball waiting.
		public Fixture Play() {
			this.Menu();
			this.controller.screens.menu.OnPlay();
			Host.Run(1);
			return this;
		}

		public void Command(string line) {
			Program.Command(this.scene, line);
		}

		public void Shoot() {
			this.Command("down 375 300");
			this.Command("up");
		}

		// Plays turns, shooting straight down, until the state is left or the turns run out.
		public void Turns(int count) {
			for (int i = 0; i < count && this.controller.state == Controller.State.GAME; i++) {
				this.Shoot();
				Host.Run(1.5);
			}
		}

		public string Text(Node text) {
			return text.GetComponent<UnityEngine.UI.Text>().text;
		}

		public bool Recorded(string start) {
			return Host.Records.Exists(line => line.StartsWith(start));
		}
	}
}
