/*
 * Main menu actions. Play resets the controller and enters GAME after the hide finishes, and Store
 * switches state the same way. The remaining handlers open the review page, the publisher page,
 * leaderboards, mediation ads or sharing without leaving the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Telretor;
using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
	public class Menu : Screen
	{
		public override void OnShow()
		{
			base.OnShow();
		}
		
		public override void OnHide()
		{
			base.OnHide();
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
		
		public virtual void OnFacebook()
		{
			Media.OpenPublisherFacebook();
		}
	
		public virtual void OnServices()
		{
			Services.ShowLeaderboards();
		}
		
		public virtual void OnMediations()
		{
			// No result callback is passed for this ad.
			Ad.Show(Ad.Type.MEDIATIONS, null);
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
	}
}
