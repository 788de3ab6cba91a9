/*
 * Bonus pinball screen whose behaviour on each OnShow depends on Index. With Index above 0 it
 * shows the tutorial, resets the generator, replaces the balls with one non-simulated ball without
 * a trail and enables interactions. With Index 0 it hides the tutorial and, after half a second,
 * pops in the video button. A successful incentivized ad sets Index to 1 and reruns OnShow, as
 * does OnFinish after saving the counter; OnHide removes the bonus nodes and resets the
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Telretor;
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
	public class Pinball : Screen
	{
		[Serializable]
		public struct Buttons
		{
			public Telretor.Entities.Button back;
			public Telretor.Entities.Button video;
		}
		
		[Header("Pinball references")]
		public Node tutorial;

		public Node bonus1;
		public Node bonus2;
		
		public Buttons buttons;
		
		public Node componentTop;
		public Node componentBottom;
		public Node componentLeft;
		public Node componentRight;
		public Node componentPlaceTop;
		public Node componentPlaceBottom;
		
		/// <summary>
		/// Above 0, OnShow starts a playable round; at 0 it offers the video button instead.
		/// OnVideo sets it to 1.
		/// </summary>
		public int Index;

		protected override void OnStart()
		{
			base.OnStart();
		}
		
		protected override void OnCreate()
		{
			base.OnCreate();
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnShow()
		{
			base.OnShow();
			
			bonus1.Create(true);
			bonus2.Create(true);
			
			if(Index > 0)
			{
				tutorial.Create(true);
				tutorial.Sequence(tutorial.Fade(0.2F, 1.0F));

				// The video button belongs only to the no-play case, so it is removed when a round
				// starts.
				buttons.video.Destroy(true);
				
				controller.generator.Reset();
				controller.elements.ball.Clear();
				
				// Clearing the pool first means the new ball is the one created for this round.
				Node node = controller.elements.ball.Create();
				node.SetSimulate(false);
				node.DisableTrail();
				
				controller.control.SetInteractions(true);
			}
			else
			{				
				tutorial.Destroy(true);
				
				this.Sequence
				(
					this.Delay(0.5F),
					this.Complete(() => 
					{
						buttons.video.Create(true);
				
						// Pops from 0.9 up to 1.1 in 0.1 s, then settles at 1.0 in 0.05 s.
						buttons.video.SetScale(0.9F);
						buttons.video.Sequence
						(
							buttons.video.Scale(0.1F, 1.1F),
							buttons.video.Scale(0.05F, 1.0F)
						);
					})
				);
			}
		}
		
		public override void OnHide()
		{
			base.OnHide();
			
			bonus1.Destroy(true);
			bonus2.Destroy(true);
			buttons.video.Destroy(true);
			
			controller.Reset();
		}

		public virtual void OnControlStart()
		{
			tutorial.Sequence(tutorial.Fade(0.2F, 0.0F), tutorial.Finish(() =>
			{
				tutorial.Destroy(true);
			}));
		}

		public virtual void OnControlFinish()
		{

		}
		
		public virtual void OnFinish()
		{	
			controller.counter.Save();

			OnShow();
		}
		
		public virtual void OnBack()
		{
			Hide(() => 
			{
				// Leaves for the NONE state rather than a named screen state.
				controller.ChangeState(Controller.State.NONE, 0);	
			});
		}
		
		public virtual void OnVideo()
		{
			Ad.Show(Ad.Type.INCENTIVIZED, state => 
			{
				if(state == true)
				{
					Index = 1;
					OnShow();
				}
			});
		}

		public override void OnSchemeChanged()
		{
			switch(controller.environment.scheme)
			{
				case Environment.Scheme.DARK:

					componentTop.SetColor(controller.scheme.Dark.Colors.GamePanelTopColor);
					componentBottom.SetColor(controller.scheme.Dark.Colors.GamePanelBottomColor);
					// The left and right walls reuse the bottom panel colour; the scheme has no
					// separate colour for them.
					componentLeft.SetColor(controller.scheme.Dark.Colors.GamePanelBottomColor);
					componentRight.SetColor(controller.scheme.Dark.Colors.GamePanelBottomColor);
					componentPlaceTop.SetColor(controller.scheme.Dark.Colors.GamePanelPlaceTopColor);
					componentPlaceBottom.SetColor(controller.scheme.Dark.Colors.GamePanelPlaceBottomColor);
					
				break;
				
				case Environment.Scheme.BRIGHT:

					componentTop.SetColor(controller.scheme.Bright.Colors.GamePanelTopColor);
					componentBottom.SetColor(controller.scheme.Bright.Colors.GamePanelBottomColor);
					componentLeft.SetColor(controller.scheme.Bright.Colors.GamePanelBottomColor);
					componentRight.SetColor(controller.scheme.Bright.Colors.GamePanelBottomColor);
					componentPlaceTop.SetColor(controller.scheme.Bright.Colors.GamePanelPlaceTopColor);
					componentPlaceBottom.SetColor(controller.scheme.Bright.Colors.GamePanelPlaceBottomColor);

				break;
			}
		}
	}
}
