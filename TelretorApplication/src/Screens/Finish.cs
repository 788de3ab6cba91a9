/*
 * End-of-round screen. OnShow shows score and best. If the previous state was GAME, the
 * controller's reset flag is set and an incentivized ad is available, it offers a continue panel
 * with a draining timer whose sequence ends in OnCancel; otherwise it shows the buttons panel at
 * once. OnContinue plays the ad and, on success, returns to the game with reset cleared and
 * elements reset but without controller.Reset, while OnCancel swaps the continue panel for the
 * buttons. OnPlay, OnStore and OnPinball hide the screen first and change state in the hide
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

using Telretor;
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
	public class Finish : Screen
	{
		[Serializable]
		public struct Texts
		{
			public Telretor.Entities.Text score;
			public Telretor.Entities.Text best;
		}
		
		[Header("Finish references")]
		public Texts texts;
		public Node componentButtons;
		public Node componentContinue;
		public Node componentContinueProgress;
		public List<Node> variants;
		public List<Node> applications;
				
		public override void OnShow()
		{
			base.OnShow();
			
			this.texts.score.SetData(controller.counter.values.score.current);
			this.texts.best.SetData(controller.counter.values.score.best);

			switch (controller.previous)
			{
				case Controller.State.GAME:
				
					Controller.Pinball.Index = 1;

					if(controller.reset && Ad.Available(Ad.Type.INCENTIVIZED))
					{
						// Both variants are removed before one is chosen at random, so a variant
						// left from an earlier showing is not stacked with the new one.
						variants[0].Destroy(true);
						variants[1].Destroy(true);
						variants[Math.Random(0, 1)].Create(true);

						componentContinue.Create(true);
						componentContinue.SetFade(0);
						componentContinue.Sequence(componentContinue.Fade(0.2, 1.0));
						
						this.Sequence
						(
							this.Starts(1.0, () => 
							{
								// Drives the Image fill from 1 to 0 over 5 seconds as the visible
								// countdown.
								DOTween.To(x => componentContinueProgress.GetComponent<Image>().fillAmount = x, 1.0F, 0.0F, 5.0F);
							}),
							this.Delay(4.0F),
							this.Finish(() => 
							{
								OnCancel();
							})
						);						
					}
					else
					{
						componentButtons.Create(true);
						componentButtons.SetFade(1);
					}

				break;
				
				default:
					
					componentButtons.Create(true);
					componentButtons.SetFade(1);
					
				break;
			}
			
			// Shows one application node picked at random, but only once a square ad counter has
			// moved off zero and the Math.Probably(40) check passes.
			if(Ad.counters.square != 0 && Math.Probably(40))
			{
				applications[Math.Random(0, applications.Count - 1)].Create(true);
			}
		}
		
		public override void OnHide()
		{
			base.OnHide();

			componentButtons.Destroy(true);
			componentContinue.Destroy(true);
			
			foreach(Node element in applications)
			{
				element.Destroy(true);
			}

			Ad.Hide(Ad.Type.SQUARE);
		}
		
		public virtual void OnPlay()
		{
			Hide(() => 
			{
				controller.Reset();
				controller.ChangeState(Controller.State.GAME, 0);
			});
		}
		
		public virtual void OnRate()
		{
			Media.OpenReview();
		}
		
		public virtual void OnServices()
		{
			Services.ShowLeaderboards();
		}
		
		public virtual void OnShare()
		{
			controller.OnShare((state, service) => 
			{
				
			});
		}
		
		public virtual void OnStore()
		{
			Hide(() => 
			{
				controller.ChangeState(Controller.State.STORE, 0);
			});
		}
		
		public virtual void OnPinball()
		{
			Hide(() => 
			{
				controller.ChangeState(Controller.State.PINBALL, 0);
			});
		}
		
		public virtual void OnContinue()
		{
			// Stops this screen's tweens, among them the countdown sequence whose finish step
			// would call OnCancel.
			StopTweens();
			
			Ad.Show(Ad.Type.INCENTIVIZED, state => 
			{
				if(state == true)
				{
					Hide(() => 
					{
						// Continuing keeps score and progress: controller.Reset is not called
						// here, unlike in OnPlay.
						controller.reset = false;
						controller.elements.Reset();
						controller.ChangeState(Controller.State.GAME, 0);
					});
				}
				else
				{
					OnCancel();
				}
			});
		}
		
		public virtual void OnCancel()
		{
			StopTweens();
			
			componentContinue.Sequence(
				componentContinue.Fade(0.2, 0),
				componentContinue.Finish(() => 
				{
					componentContinue.Destroy(true);
		
					componentButtons.Create(true);
					componentButtons.SetFade(0);
					componentButtons.Sequence(componentButtons.Fade(0.2, 1.0));
				})
			);
		}
	}
}
