/*
 * Pause overlay. OnShow saves the current Time.timeScale and sets it to 0, then lays out the
 * settings buttons and the control-mode toggle. onContinue and OnPlay set the saved scale again
 * after calling Hide, so a 2.0 speed-up survives pausing, while OnHide itself sets 1.0. The sound,
 * vibration, scheme and control handlers change the setting and refresh the button sprites, and
 * onRestart and onMenu hide this screen and then the game screen before acting.
 */
using UnityEngine;
using System;
using Spine.Unity;

using Telretor;
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
	public class Pause : Screen
	{
		[Header("Pause references")]
		public Button buttonScheme;
		public Button buttonVibration;
		public Button buttonSound;
		public Button buttonServices;
	
		public Button buttonControlNormal;
		public Button buttonControlReversed;
		
		[Space]
		public Sprite spriteControlNormal0;
		public Sprite spriteControlNormal1;
		public Sprite spriteControlReversed0;
		public Sprite spriteControlReversed1;

		public Sprite spriteButtonVibrationEnabled;
		public Sprite spriteButtonVibrationDisabled;
		public Sprite spriteButtonSoundEnabled;
		public Sprite spriteButtonSoundDisabled;

		/// <summary>
		/// Scale in effect before pausing; it stays 1.0 until OnShow first stores one.
		/// </summary>
		float timeScale = 1.0F;
		
		public override void OnShow()
		{
			base.OnShow();	
						
			timeScale = Time.timeScale;
			Time.timeScale = 0.0F;
			
			UpdateButtonsStates();
			UpdateControlButtons();
		}
		
		public override void OnHide()
		{
			base.OnHide();
	
			Time.timeScale = 1.0F;
		}

		public virtual void onContinue()
		{
			controller.screens.pause.Hide();
			Time.timeScale = timeScale;
		}

		public virtual void onRestart()
		{
			controller.screens.pause.Hide(() => 
			{
				controller.screens.game.Hide(() => 
				{
					// Storing 0 makes Save.Read treat the stored round as absent, since it needs
					// an index above 1, so the restart begins from defaults.
					PlayerPrefs.SetInt("save.index", 0);
					
					controller.Reset();
					controller.OnGame(0);
				});
			});
		}
		
		public virtual void onMenu()
		{
			controller.screens.pause.Hide(() => 
			{
				controller.screens.game.Hide	(() => 
				{
					controller.ChangeState(Controller.State.MENU, 0);
				});
			});
		}

		public virtual void OnPlay()
		{
			Hide(() => 
			{
				controller.ChangeState(Controller.State.GAME, 0);
			});
			Time.timeScale = timeScale;
		}
		
		public virtual void OnServices()
		{
			Services.ShowLeaderboards();
		}

		public virtual void OnSound()
		{
			Sound.ChangeState();
			UpdateButtonsStates();
		}

		public virtual void OnVibration()
		{
			Vibration.ChangeState();
			UpdateButtonsStates();
		}

		public virtual void OnScheme()
		{
			controller.environment.ChangeScheme();
		}
		
		public virtual void OnControlNormal()
		{
			controller.control.SetInverted(false);
	
			UpdateControlButtons();
		}
		
		public virtual void OnControlReverse()
		{
			controller.control.SetInverted(true);
		
			UpdateControlButtons();
		}
		
		public virtual void UpdateButtonsStates()
		{
			// With vibration support, four buttons sit 190 units apart at x -285, -95, 95 and 285.
			// Without it, three sit at -190, 0 and 190 and the vibration button is not created,
			// though its sprite is still set below.
			if(Vibration.Support())
			{
				buttonScheme.Create(true).SetPosition(-285.0F, -610.0F);
				buttonSound.Create(true).SetPosition(-95.0F, -610.0F);
				buttonServices.Create(true).SetPosition(95.0F, -610.0F);
				buttonVibration.Create(true).SetPosition(285.0F, -610.0F);
			}
			else
			{
				buttonScheme.Create(true).SetPosition(-190.0F, -610.0F);
				buttonSound.Create(true).SetPosition(0.0F, -610.0F);
				buttonServices.Create(true).SetPosition(190.0F, -610.0F);
			}
			
			switch(Vibration.state)
			{
				case Vibration.State.ENABLED:
				
					buttonVibration.ChangeSprite(spriteButtonVibrationEnabled);
		
				break;
				
				case Vibration.State.DISABLED:
					
					buttonVibration.ChangeSprite(spriteButtonVibrationDisabled);
					
				break;
			}
			
			switch(Sound.state)
			{
				case Sound.State.ENABLED:
					
					buttonSound.ChangeSprite(spriteButtonSoundEnabled);

				break;
				
				case Sound.State.DISABLED:
					
					buttonSound.ChangeSprite(spriteButtonSoundDisabled);
					
				break;
			}
		}

		public override void OnSchemeChanged()
		{
			switch(controller.environment.scheme)
			{
				case Environment.Scheme.DARK:
					
					buttonScheme.ChangeSprite(controller.scheme.Dark.Sprites.ButtonScheme);

				break;
				
				case Environment.Scheme.BRIGHT:
					
					buttonScheme.ChangeSprite(controller.scheme.Bright.Sprites.ButtonScheme);
					
				break;
			}
		}
		
		protected virtual void UpdateControlButtons()
		{
			// The active mode gets full scale and its "1" sprite, the other gets 0.9 and its "0"
			// sprite; for example, inverted control shows spriteControlNormal0 and
			// spriteControlReversed1.
			if(controller.control.GetInverted())
			{
				buttonControlNormal.SetScale(0.9F);
				buttonControlReversed.SetScale(1.0F);

				buttonControlNormal.ChangeSprite(spriteControlNormal0);
				buttonControlReversed.ChangeSprite(spriteControlReversed1);
			}
			else
			{
				buttonControlNormal.SetScale(1.0F);
				buttonControlReversed.SetScale(0.9F);
				
				buttonControlNormal.ChangeSprite(spriteControlNormal1);
				buttonControlReversed.ChangeSprite(spriteControlReversed0);
			}
		}
	}
}
