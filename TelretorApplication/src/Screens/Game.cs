/*
 * In-game HUD. On a fresh round with no restored save, OnShow fades in a tutorial whose Spine skin
 * follows the current scheme. OnSchemeChanged recolours the panels, texts and pause button from
 * the matching scheme. When interactions are disabled, the tutorial fades out and, five seconds
 * later, a speed button pops in; pressing it doubles the time scale and hides the button and its
 * text again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using DG.Tweening;
using Spine.Unity;

using Telretor;
using Telretor.Entities;
using Telretor.Utilities;

namespace Telretor.Application.Screens
{
	public class Game : Screen
	{
		[Header("Game references")]
		public Node tutorial;

		public Node buttonScheme;
		public Node buttonPause;
		public Node buttonSpeed;
		public Node textSpeed;
		
		public Node componentTop;
		public Node componentBottom;
		public Node componentPlaceTop;
		public Node componentPlaceBottom;
		public Node componentTextScoreCurrent;
		public Node componentTextBallsCount;

		public override void OnShow()
		{
			base.OnShow();

			// The skin is set whenever reset is true, even when the tutorial node is not created
			// because a save was restored.
			if(controller.reset == true)
			{				
				if(controller.save.parameters.state == false)
				{
					tutorial.Create(true);
	
					tutorial.SetFade(0.0F);
					tutorial.Sequence(tutorial.Fade(0.5F, 1.0F));
				}
				
				switch(controller.environment.scheme)
				{
					case Environment.Scheme.DARK:

						tutorial.GetComponent<SkeletonAnimation>().skeleton.SetSkin(controller.scheme.Dark.Skins.TutorialSkin);
						
					break;
					
					case Environment.Scheme.BRIGHT:
						
						tutorial.GetComponent<SkeletonAnimation>().skeleton.SetSkin(controller.scheme.Bright.Skins.TutorialSkin);
						
					break;
				}				
			}
		}
		
		public override void OnHide()
		{
			base.OnHide();
		}
		
		public virtual void OnPause()
		{
			// Presses outside the GAME state are ignored.
			switch (controller.state)
			{
				case Controller.State.GAME:
				
					controller.screens.pause.Show();

				break;
			}
		}
		
		public virtual void OnSpeed()
		{
			// Runs the game at double speed. fixedDeltaTime counts scaled time, so 1/240 at scale
			// 2.0 gives 480 physics steps per real second; Pause's onContinue puts this scale back
			// after a pause.
			Time.timeScale = 2.0F;
			Time.fixedDeltaTime = 1.0F / 240.0F;
			
			HideSpeed();
		}
		
		public virtual void ShowSpeed()
		{
			buttonSpeed.Create(true);
			
			// The button starts at scale 0 and grows to 1 over 0.2 s; the text fades in only after
			// the button finishes.
			buttonSpeed.SetScale(0);
			buttonSpeed.SetFade(1);
			buttonSpeed.Sequence
			(
				buttonSpeed.Scale(0.2F, 1.0F),
				buttonSpeed.Finish(() =>
				{
					textSpeed.Create(true);
					
					textSpeed.SetFade(0);
					textSpeed.Sequence(textSpeed.Fade(0.2F, 1.0F));
				})
			);
		}
		
		public virtual void HideSpeed()
		{
			// Stops the pop-in sequence first, because its finish step would otherwise still
			// create textSpeed after it has been faded out.
			buttonSpeed.StopTweens();
			buttonSpeed.Sequence
			(
				buttonSpeed.Fade(0.1F, 0),
				buttonSpeed.Finish(() =>
				{
					buttonSpeed.Destroy(true);
				})
			);
			
			textSpeed.StopTweens();
			textSpeed.Sequence
			(
				textSpeed.Fade(0.1F, 0),
				textSpeed.Finish(() =>
				{
					textSpeed.Destroy(true);
				})
			);
		}

		public override void OnSchemeChanged()
		{
			switch(controller.environment.scheme)
			{
				case Environment.Scheme.DARK:
					
					tutorial.GetComponent<SkeletonAnimation>().skeleton.SetSkin(controller.scheme.Dark.Skins.TutorialSkin);
					
					buttonPause.SetColor(controller.scheme.Dark.Colors.ButtonPauseColor);

					componentTop.SetColor(controller.scheme.Dark.Colors.GamePanelTopColor);
					componentBottom.SetColor(controller.scheme.Dark.Colors.GamePanelBottomColor);
					componentTextScoreCurrent.SetColor(controller.scheme.Dark.Colors.GamePanelTextColor);
					componentTextBallsCount.SetColor(controller.scheme.Dark.Colors.GamePanelTextColor);
					componentPlaceTop.SetColor(controller.scheme.Dark.Colors.GamePanelPlaceTopColor);
					componentPlaceBottom.SetColor(controller.scheme.Dark.Colors.GamePanelPlaceBottomColor);

				break;
				
				case Environment.Scheme.BRIGHT:
					
					tutorial.GetComponent<SkeletonAnimation>().skeleton.SetSkin(controller.scheme.Bright.Skins.TutorialSkin);
					
					buttonPause.SetColor(controller.scheme.Bright.Colors.ButtonPauseColor);

					componentTop.SetColor(controller.scheme.Bright.Colors.GamePanelTopColor);
					componentBottom.SetColor(controller.scheme.Bright.Colors.GamePanelBottomColor);
					componentTextScoreCurrent.SetColor(controller.scheme.Bright.Colors.GamePanelTextColor);
					componentTextBallsCount.SetColor(controller.scheme.Bright.Colors.GamePanelTextColor);
					componentPlaceTop.SetColor(controller.scheme.Bright.Colors.GamePanelPlaceTopColor);
					componentPlaceBottom.SetColor(controller.scheme.Bright.Colors.GamePanelPlaceBottomColor);
										
				break;
			}
		}

		public virtual void OnInteractionsEnable()
		{

		}
		
		public virtual void OnInteractionsDisable()
		{
			tutorial.Sequence
			(
				tutorial.Fade(0.2F, 0),
				tutorial.Finish(() => 
				{
					tutorial.Destroy(true);
				})
			);

			// The delay runs on the controller rather than on this screen, under the name
			// tween.speed.
			controller.Sequence
			(
				controller.Delay(5.0F),
				controller.Name("tween.speed"),
				controller.Finish(() =>
				{
					ShowSpeed();
				})
			);
		}
		
		public virtual void OnControlStart()
		{

		}

		public virtual void OnControlFinish()
		{

		}
	}
}
