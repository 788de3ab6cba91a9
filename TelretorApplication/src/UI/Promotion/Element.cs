/*
 * One slot of the promotion streak. OnCreate shows a coin currency for Index 1–5. For Index 6 it
 * shows either the epic store item's sprite rocking in a loop or, when the promotion Epic is 0,
 * coins. ChangeState switches between NORMAL, COMPLETE and ACTIVE visuals. ACTIVE plays a press
 * animation, pays the slot's reward, spawns flying coin or ball nodes and leaves the slot
 * COMPLETE.
 */
using System;
using Telretor;
using Telretor.Animations;
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Objects;
using UnityEngine;

namespace Telretor.Application.UI.Promotion
{
	public class Element : Entity
	{
		public enum State
		{
			NONE 		= 0,
			NORMAL 		= 1,
			COMPLETE 	= 2,
			ACTIVE 		= 3
		}

		[System.Serializable]
		public struct Currency
		{
			public Node node;
			public Node icon;
		}

		[System.Serializable]
		public struct Currencies
		{
			public Currency normal;
			public Currency epic;
		}

		[UnityEngine.Header("Element reference")]
		public Currencies currencies;

		[UnityEngine.Space]
		public Node active;
		public Node complete;
		public Node decoration;

		[UnityEngine.Header("Element audio reference")]
		public AudioSource sound;

		[UnityEngine.Header("Element settings")]
		public int Index;

		protected override void OnCreate()
		{
			base.OnCreate();

			switch(Index)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					currencies.normal.node.Create();
				break;

				case 6:
					if(controller.screens.promotion.Epic > 0)
					{
						currencies.epic.node.Create();
						currencies.epic.icon.Create();

						currencies.epic.icon.ChangeSprite(controller.screens.store.GetReferenceByIndex(controller.screens.promotion.Epic).sprite);
						// Starting at 10 degrees, rotating by -20 and then +20 swings the icon
						// between 10 and -10 degrees forever.
						currencies.epic.icon.SetRotation(10f);

						currencies.epic.icon.Sequence(
							currencies.epic.icon.RotateBy(1f, -20f),
							currencies.epic.icon.RotateBy(1f, 20f),
							currencies.epic.icon.Loops(-1)
						);
					}
					else
					{
						currencies.normal.node.Create();
					}
				break;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if(currencies.normal.node != null)
			{
				currencies.normal.node.Destroy();
			}

			if(currencies.normal.icon != null)
			{
				currencies.normal.icon.Destroy();
			}

			if(currencies.epic.icon != null)
			{
				currencies.epic.icon.Destroy();
			}

			if(currencies.epic.node != null)
			{
				currencies.epic.node.Destroy();
			}
		}

		protected virtual void OnNormal()
		{
			active.Destroy();
			complete.Destroy();

			decoration.SetColor(30 / 255d, 185 / 255d, 225 / 255d, 1d);
		}

		protected virtual void OnComplete()
		{
			active.Create();
			complete.Create();

			decoration.SetColor(31 / 255d, 172 / 255d, 104 / 255d, 1d);

			// Once the slot is claimed, the epic icon of slot 6 is removed.
			if(currencies.epic.icon != null)
			{
				currencies.epic.icon.Destroy();
			}
		}

		protected virtual void OnActive()
		{
			// Shrinks to 0.9, waits 0.2 s, pays the reward inside Finish, then bounces back to
			// full scale.
			Sequence(
				Scale(0.1f, 0.9f),
				Delay(0.2f),
				Finish(delegate()
				{
					ChangeState(State.COMPLETE);
					Sound.Play(sound);

					int gold = 0;
					int type = 0;

					switch(Index)
					{
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
							type = 0;
						break;

						case 6:
							// Type 1 (the epic item) applies only to slot 6 with an offered Epic;
							// every other case pays coins.
							type = controller.screens.promotion.Epic > 0 ? 1 : 0;
						break;
					}

					switch(Index)
					{
						case 1:
							gold = 50;
						break;

						case 2:
							gold = 150;
						break;

						case 3:
							gold = 250;
						break;

						case 4:
							gold = 500;
						break;

						case 5:
							gold = 750;
						break;

						case 6:
							gold = 900;
						break;
					}

					switch(type)
					{
						case 0:
							controller.counter.OnCoin(gold);
							controller.counter.Save();

							// One coin node is spawned per 10 gold, each started 0.05 s after the
							// last: 250 gold gives 25 coins, with the last starting 1.2 s in.
							for(int i = 0; i < gold / 10; i++)
							{
								Sequence(
									Delay(0.05f * i),
									Finish(delegate()
									{
										Node node = controller.elements.coin.Create();
										node.SetParent(null);

										node.StopTweens();

										node.SetRotation(Math.Random(0, 360));
										node.SetScale(0);
										node.SetBodyType(RigidbodyType2D.Dynamic);
										// Nodes spawn across the controller bounds horizontally
										// and from y 754 up to the top bound, with a dynamic body
										// and a random velocity so that physics moves them.
										node.SetPosition(Math.Random(controller.GetBoundsMin().x, controller.GetBoundsMax().x), Math.Random(754f, controller.GetBoundsMax().y));
										node.SetVelocity(Math.Random(-1f, 1f) * Math.Random(100f, 1000f), Math.Random(-1f, 1f) * Math.Random(0f, 100f));
										node.Sequence(
											node.Scale(Math.Random(0.1f, 0.5f), Math.Random(0.3f, 0.5f))
										);
									})
								);
							}
						break;

						case 1:
							// Marks the epic reference SELECTED, which also demotes any other
							// selected reference and saves; this case adds no coins, so the 900
							// goes unused.
							Controller.Store.GetReferenceByIndex(Controller.Promotion.Epic).SetState(Telretor.Application.UI.Store.Reference.State.SELECTED);

							// Five ball nodes are launched the same way as the coins, but without
							// setting a dynamic body.
							for(int i = 0; i < 5; i++)
							{
								Sequence(
									Delay(0.05f * i),
									Finish(delegate()
									{
										Node node = controller.elements.ball.Create();
										node.SetParent(null);

										node.StopTweens();

										node.SetRotation(Math.Random(0, 360));
										node.SetScale(0);
										node.SetPosition(Math.Random(controller.GetBoundsMin().x, controller.GetBoundsMax().x), Math.Random(754f, controller.GetBoundsMax().y));
										node.SetVelocity(Math.Random(-1f, 1f) * Math.Random(100f, 1000f), Math.Random(-1f, 1f) * Math.Random(0f, 100f));
										node.Sequence(
											node.Scale(0.200f, 1f)
										);
									})
								);
							}
						break;
					}
				}),
				Scale(0.2f, 1f).SetEase(DG.Tweening.Ease.OutBounce)
			);
		}

		public virtual void ChangeState(State state)
		{
			// NONE matches no case and leaves the slot unchanged.
			switch(state)
			{
				case State.NORMAL:
					OnNormal();
				break;

				case State.COMPLETE:
					OnComplete();
				break;

				case State.ACTIVE:
					OnActive();
				break;
			}
		}
	}
}
