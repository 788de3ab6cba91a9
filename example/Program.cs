// The start: builds the scene, runs Unity's frame loop and takes typed input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Telretor;
using Telretor.Application;

namespace Example {

	public static class Program {

		/// <summary>
		/// Count of Host.Records entries already printed; Describe shows only the entries after it,
		/// so each output line carries what the last command recorded.
		/// </summary>
		static int printed;

		public static void Main(string[] args) {
			Scene scene = Scene.Build();
			string line;
			while ((line = Console.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				try {
					Command(scene, line);
					Console.WriteLine(Describe(scene));
				} catch (Exception e) {
					// Commands that reach the game through MethodInfo.Invoke get its exceptions
					// wrapped in TargetInvocationException, so the inner one is shown to give the
					// game's own message.
					if (e is TargetInvocationException) e = e.InnerException;
					Console.WriteLine("error: " + line + ": " + e.Message);
				}
			}
		}

		public static void Command(Scene scene, string line) {
			Controller c = scene.controller;
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float x = words.Length > 1 ? Number(words[1]) : 0;
			float y = words.Length > 2 ? Number(words[2]) : 0;
			// n is the one-based index a command picks: the third word when there are three or
			// more words, else the second. So "hit circle 2" gives n 2 and "pocket 3" gives n 3;
			// with no number n is 0, and n - 1 then fails as a list index.
			int n = words.Length > 2 ? (int)y : (int)x;
			switch (words[0]) {
				case "wait":
				Host.Run(x);
				break;
				case "down":
				Input.mousePosition = new Vector3(x, y, 0);
				Input.SetMouseButton(0, true);
				c.control.OnPointerDown();
				break;
				case "move":
				Input.mousePosition = new Vector3(x, y, 0);
				c.control.OnPointerMove();
				break;
				case "up":
				Input.SetMouseButton(0, false);
				c.control.OnPointerUp();
				break;
				case "press":
				// "press store 2" acts on the second created store element; a non-numeric third
				// word makes n 0, so "press store X" falls to the last branch and calls the store
				// screen's method X.
				if (words[1] == "store" && n > 0) {
					((Telretor.Application.UI.Store.Element)Created(c.screens.store.elements)[n - 1]).OnAction();
				} else if (words[1] == "app") {
					// OnPointerClick is not public, so it is looked up with NonPublic; "press app
					// 1" clicks the first entry of finish.applications.
					typeof(Telretor.Entities.Button).GetMethod("OnPointerClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c.screens.finish.applications[n - 1], null);
				} else {
					// The second word names a public field of Controller.Screens and the third a
					// public parameterless method; an unknown name makes a lookup return null and
					// the call throws, which Main prints as an error.
					object screen = typeof(Controller.Screens).GetField(words[1]).GetValue(c.screens);
					screen.GetType().GetMethod(words[2]).Invoke(screen, null);
				}
				break;
				case "hit":
				Node target = Created((Pool)typeof(Controller.Elements).GetField(words[1]).GetValue(c.elements))[n - 1];
				// Bonus balls are hit as triggers with the ball's collider; other kinds get a
				// collision on each side, the target first.
				if (words[1] == "bonusBall") {
					target.SendMessage("OnTriggerEnter2D", Ball(c).GetComponent<Collider2D>());
				} else {
					target.SendMessage("OnCollisionEnter2D", new Collision2D(Ball(c).gameObject));
					Ball(c).SendMessage("OnCollisionEnter2D", new Collision2D(target.gameObject));
				}
				break;
				case "pin":
				Ball(c).SendMessage("OnCollisionEnter2D", new Collision2D(scene.pins[0].gameObject));
				break;
				case "pocket":
				Ball(c).SendMessage("OnTriggerEnter2D", scene.pockets[n - 1]);
				break;
				case "bonus":
				(n == 1 ? c.screens.pinball.bonus1 : c.screens.pinball.bonus2).SendMessage("OnTriggerEnter2D", Ball(c).GetComponent<Collider2D>());
				break;
				default:
				throw new ArgumentException("unknown command");
			}
		}

		public static string Describe(Scene scene) {
			Controller c = scene.controller;
			List<string> screens = new List<string>();
			foreach (FieldInfo field in typeof(Controller.Screens).GetFields()) {
				// Every public field of Controller.Screens is cast to Node, and a screen is listed
				// only while states.create is set.
				if (((Node)field.GetValue(c.screens)).states.create) screens.Add(field.Name);
			}
			List<string> board = new List<string>();
			foreach (string kind in new string[] { "circle", "square", "triangle", "coin", "bonusBall" }) {
				foreach (Node node in Created((Pool)typeof(Controller.Elements).GetField(kind).GetValue(c.elements))) {
					board.Add(kind + " " + ((Telretor.Application.Entities.Shape)node).value + " (" + (int)node.transform.position.x + "," + (int)node.transform.position.y + ")");
				}
			}
			// Fewer records than already printed means the list was emptied or replaced, so
			// printing restarts at its first entry.
			if (printed > Host.Records.Count) printed = 0;
			string records = string.Join("; ", Host.Records.Skip(printed)).Replace("\n", "\\n");
			printed = Host.Records.Count;
			return c.state + " | screens: " + string.Join(" ", screens)
				+ " | score " + Read(c.counter.texts.score) + " best " + Read(c.counter.texts.best)
				+ " coins " + Read(c.counter.texts.currency) + " balls " + Read(c.counter.texts.balls)
				+ " | board: " + string.Join(", ", board) + " | recorded: " + records;
		}

		public static List<Node> Created(Pool pool) {
			return pool.GetElements().Where(node => node.states.create).ToList();
		}

		static Node Ball(Controller c) {
			return Created(c.elements.ball).First();
		}

		static string Read(Node text) {
			UnityEngine.UI.Text label = text.GetComponent<UnityEngine.UI.Text>();
			return label != null ? label.text : text.GetComponent<TextMesh>().text;
		}

		static float Number(string word) {
			float number;
			// A failed parse leaves 0, so non-numeric words count as 0; the invariant culture
			// reads "0.5" alike under every locale.
			float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			return number;
		}
	}
}
