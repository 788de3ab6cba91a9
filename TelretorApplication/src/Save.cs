/*
 * Persists a round in Unity PlayerPrefs and restores it. Write stores the game counters and
 * generator parameters. For each shape kind it also stores a run of numbered slots, each holding a
 * flag, x, y and value for one created shape. Read loads those counters into parameters and the
 * controller, or fills in defaults when no save exists, and Read(Action) walks the stored slots so
 * a caller can rebuild shapes. OnStart must run before Write or Read(Action), because both iterate
 * the elements list it builds, and Write stores nothing while parameters.state is true, which Read
 * sets after restoring a save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

using Telretor;
using Telretor.Entities;
using Telretor.Utilities;
using Telretor.Platform;

namespace Telretor.Application
{
	public class Save : Telretor.Application.Entities.Entity
	{	
		/// <summary>
		/// Values restored by Read. state is true only when a save with save.index above 1 was
		/// found; otherwise every field holds the defaults Read assigns.
		/// </summary>
		public struct Parameters
		{
			public bool state;
			public int reset;
			public int position;
			public int index;
			public int squaresCounter;
			public int trianglesCounter;
			public int bonusCounter;
			public int coinsCounter;
			public int bonusBallsCounter;
			public int reduceCounter;
			public int reduceValue;
		} 

		/// <summary>
		/// Pairs a shape kind with its pool and a key pattern whose {0} takes a slot number from 1
		/// upward, e.g. "save.coin.{0}" with 2 gives "save.coin.2". The x, y and value keys append
		/// "x", "y" and "value" to that key.
		/// </summary>
		public struct Element
		{
			public enum Type
			{
				TRIANGLE,
				SQUARE,
				CIRCLE,
				BALL,
				COIN
			}
			
			public Type type;
			public Pool elements;
			public string index;
			
			public Element(Type type, string index, Pool elements)
			{
				this.type = type;
				this.index = index;
				this.elements = elements;
			}
		}
		
		public Save.Parameters parameters;
		
		private List<Save.Element> elements;
				
		public Save()
		{
			
		}
		
		protected override void OnStart()
		{	
			// The order here sets the order in which Read(Action) reports slots: triangles,
			// squares, circles, bonus balls, then coins.
			elements = new List<Save.Element>
			{
				new Save.Element(Save.Element.Type.TRIANGLE, "save.triangle.{0}", controller.elements.triangle),
				new Save.Element(Save.Element.Type.SQUARE, "save.square.{0}", controller.elements.square),
				new Save.Element(Save.Element.Type.CIRCLE, "save.circle.{0}", controller.elements.circle),
				new Save.Element(Save.Element.Type.BALL, "save.ball.{0}", controller.elements.bonusBall), 		
				new Save.Element(Save.Element.Type.COIN, "save.coin.{0}", controller.elements.coin)
			};
		}
		
		public virtual void Reset()
		{
			// Read restores only when save.index is above 1, so storing 0 makes the next Read fall
			// back to defaults; the other keys stay but are ignored.
			PlayerPrefs.SetInt("save.index", 0);			
			PlayerPrefs.Save();
		}
		
		public virtual void Write()
		{
			// Skipped while state is true, that is, after Read has restored a save.
			if(parameters.state == false)
			{
				//Game values
				PlayerPrefs.SetInt("save.index", controller.generator.Index);
				PlayerPrefs.SetInt("save.reset", controller.reset == true ? 1 : 0);
				PlayerPrefs.SetInt("save.balls", controller.counter.values.balls);
				PlayerPrefs.SetInt("save.score", controller.counter.values.score.current);
				
				//Parameter values
				PlayerPrefs.SetInt("save.parameters.position", (int) controller.environment.GetPositionY());
				PlayerPrefs.SetInt("save.parameters.squaresCounter", controller.generator.squaresCounter);
				PlayerPrefs.SetInt("save.parameters.trianglesCounter", controller.generator.trianglesCounter);
				PlayerPrefs.SetInt("save.parameters.bonusCounter", controller.generator.bonusCounter);
				PlayerPrefs.SetInt("save.parameters.coinsCounter", controller.generator.coinsCounter);
				PlayerPrefs.SetInt("save.parameters.BBC", controller.generator.bonusBallsCounter);
				PlayerPrefs.SetInt("save.parameters.R", controller.generator.reduceCounter);
				PlayerPrefs.SetInt("save.parameters.VR", controller.generator.reduceValue);
								
				//Remove save elements
				foreach(Save.Element element in elements)
				{
					for(int i = 1; true; i++)
					{
						if(PlayerPrefs.GetInt(string.Format(element.index, i)) == 1)
						{
							PlayerPrefs.SetInt(string.Format(element.index, i), 0);
						}
						else
						{
							break;
						}
					}
				}
				
				//Save all elements
				foreach(Save.Element element in elements)
				{
					// Slots are numbered only for shapes whose states.create is set, so they stay
					// contiguous from 1: a pool of three shapes where the second is not created
					// writes slots 1 and 2.
					int counter = 0;
					
					foreach(Telretor.Application.Entities.Shape shape in element.elements.GetElements())
					{
						if(shape.states.create)
						{
							counter ++;
														
							PlayerPrefs.SetInt(string.Format(element.index, counter), 1);
							// Positions are cast to int, which truncates toward zero, so 12.7 is
							// stored as 12 and -3.9 as -3.
							PlayerPrefs.SetInt(string.Format(element.index, counter) + "x", (int)shape.GetPositionX());
							PlayerPrefs.SetInt(string.Format(element.index, counter) + "y", (int)shape.GetPositionY());
							PlayerPrefs.SetInt(string.Format(element.index, counter) + "value", shape.value);
						}
					}
				}
							
				PlayerPrefs.Save();			
			}
		}
		
		public virtual void Read()
		{
			// Indexes 0 and 1, including the 0 returned for a missing key, count as no save.
			if(PlayerPrefs.GetInt("save.index") > 1)
			{
				parameters.state = true;
				
				parameters.reset = PlayerPrefs.GetInt("save.reset");
				parameters.index = PlayerPrefs.GetInt("save.index");
				parameters.position = PlayerPrefs.GetInt("save.parameters.position");
				parameters.squaresCounter = PlayerPrefs.GetInt("save.parameters.squaresCounter");
				parameters.trianglesCounter = PlayerPrefs.GetInt("save.parameters.trianglesCounter");
				parameters.bonusCounter = PlayerPrefs.GetInt("save.parameters.bonusCounter");
				parameters.coinsCounter = PlayerPrefs.GetInt("save.parameters.coinsCounter");
				parameters.bonusBallsCounter = PlayerPrefs.GetInt("save.parameters.BBC");
				parameters.reduceCounter = PlayerPrefs.GetInt("save.parameters.R");
				parameters.reduceValue = PlayerPrefs.GetInt("save.parameters.VR");
				
				controller.counter.values.balls = PlayerPrefs.GetInt("save.balls");
				controller.counter.values.score.current = PlayerPrefs.GetInt("save.score");
				controller.reset = parameters.reset == 1;
			}
			else
			{
				// Defaults for a new round; reduceCounter is the only one taken from the remote
				// parameter generator_reduce.
				parameters.state = false;
				
				parameters.reset = 0;
				parameters.index = 1;
				parameters.position = 0;
				parameters.squaresCounter = 2;
				parameters.trianglesCounter = 3;
				parameters.bonusCounter = 6;
				parameters.coinsCounter = 0;
				parameters.bonusBallsCounter = 0;
				parameters.reduceCounter = Telretor.Platform.Firebase.Parameters.Value("generator_reduce");
				parameters.reduceValue = 0;
			}
		}
		
		/// <summary>
		/// Calls action(element, i) for every consecutive slot i whose flag is 1, starting at 1 and
		/// stopping at the first that is not; the callback reads the slot's x, y and value keys
		/// itself. For example, flags 1 and 2 set with 3 unset give two calls for that element.
		/// </summary>
		public virtual void Read(Action<Save.Element, int> action)
		{
			foreach(Save.Element element in elements)
			{
				for(int i = 1; true; i++)
				{
					if(PlayerPrefs.GetInt(string.Format(element.index, i)) == 1)
					{
						action(element, i);
					}
					else
					{
						break;
					}
				}
			}
		}
	}
}
