/*
 * Visual card for one store Reference. SetReference binds the data, and OnStateChanged clears all
 * state markers before UpdateState rebuilds the ones for NORMAL, SELECTED or LOCKED. OnAction
 * turns taps into closing the store, selecting, buying with coins or opening a social page.
 * ChangeState keeps only one card and one reference SELECTED.
 */
using System;
using Telretor;
using Telretor.Animations;
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Objects;
using UnityEngine;

using Media = Telretor.Platform.Media;

namespace Telretor.Application.UI.Store
{
	public class Element : Entity
	{
		[System.Serializable]
		public struct Action
		{
			public Node element;
			public Telretor.Entities.Text text;
		}

		[System.Serializable]
		public struct Actions
		{
			public Action price;
			public Action facebook;
			public Action instagram;
		}

		[UnityEngine.Header("Element references")]
		public Node element;
		public Node select;
		public Node hide;
		public Actions actions;

		[UnityEngine.Header("Element audio reference")]
		public AudioSource audio_select;
		public AudioSource audio_error;

		[UnityEngine.Header("Element settings (Read Only)")]
		public Reference reference;

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected virtual void OnNormal()
		{
			element.StopTweens();
			// 2.23 is the resting scale; the selected pulse grows to 2.33 and back.
			element.SetScale(2.23f);

			hide.Destroy();
		}

		protected virtual void OnSelect()
		{
			select.Create();

			element.StopTweens();
			element.SetScale(2.23f);
			element.Sequence(
				element.Scale(0.3f, 2.33f).SetEase(DG.Tweening.Ease.InOutSine),
				element.Scale(0.6f, 2.23f).SetEase(DG.Tweening.Ease.InOutSine),
				element.Loops(-1)
			);

			hide.Destroy();
		}

		protected virtual void OnLocked()
		{
			// Any action other than FACEBOOK or INSTAGRAM, including NONE, shows the price label.
			switch(reference.action)
			{
				default:
					actions.price.element.Create();
					actions.price.text.SetData(reference.price); 
				break;

				case Reference.Action.FACEBOOK:
					actions.facebook.element.Create();
				break;

				case Reference.Action.INSTAGRAM:
					actions.instagram.element.Create();
				break;
			}

			hide.Create();
		}

		/// <summary>
		/// Pausing the pulse on press and restarting it in OnPointerUp keeps the selected card at
		/// resting scale while it is held.
		/// </summary>
		public virtual void OnPointerDown()
		{
			switch(reference.state)
			{
				case Reference.State.SELECTED:
					element.StopTweens();
					element.SetScale(2.23f);
				break;
			}
		}

		public virtual void OnPointerUp()
		{
			switch(reference.state)
			{
				case Reference.State.SELECTED:
					OnSelect();
				break;
			}
		}

		public virtual void OnAction()
		{
			switch(reference.state)
			{
				case Reference.State.SELECTED:
					controller.screens.store.Hide(delegate()
					{
						controller.ChangeState(Controller.State.NONE);
					});
				break;

				case Reference.State.NORMAL:
					ChangeState(Reference.State.SELECTED);
					Sound.Play(audio_select);
				break;

				case Reference.State.LOCKED:
					switch(reference.action)
					{
						default:
							// With price 100 and 120 coins, the item becomes selected and the
							// balance drops to 20; with 80 coins, the price label shakes by +10,
							// -20, +20, -10 (net 0) and the error sound plays.
							if(controller.counter.values.currency >= reference.price)
							{
								ChangeState(Reference.State.SELECTED);
								Sound.Play(audio_select);

								controller.counter.OnCoin(-reference.price);
								controller.counter.Save();
							}
							else
							{
								actions.price.element.Sequence(
									actions.price.element.MoveBy(0.1f, 10f, 0).SetEase(DG.Tweening.Ease.InSine),
									actions.price.element.MoveBy(0.1f, -20f, 0).SetEase(DG.Tweening.Ease.InSine),
									actions.price.element.MoveBy(0.1f, 20f, 0).SetEase(DG.Tweening.Ease.InSine),
									actions.price.element.MoveBy(0.1f, -10f, 0).SetEase(DG.Tweening.Ease.InSine)
								);

								Sound.Play(audio_error);
							}
						break;

						case Reference.Action.FACEBOOK:
							Media.OpenPublisherFacebook();
						break;

						case Reference.Action.INSTAGRAM:
							Media.OpenPublisherInstagram();
						break;
					}

					// Social actions switch the item to SELECTED 0.5 s after the page is opened.
					switch(reference.action)
					{
						case Reference.Action.FACEBOOK:
						case Reference.Action.INSTAGRAM:
							Sequence(
								Delay(0.5f),
								Finish(delegate()
								{
									ChangeState(Reference.State.SELECTED);
								})
							);
						break;
					}
				break;
			}
		}

		protected virtual void OnStateChanged()
		{
			// Clearing every marker first stops the price, social button or select marker of the
			// previous state from staying visible after the change.
			select.Destroy();

			actions.price.element.Destroy();
			actions.facebook.element.Destroy();
			actions.instagram.element.Destroy();

			UpdateState();
		}

		public virtual void SetReference(Reference reference)
		{
			this.reference = reference;
			element.ChangeSprite(this.reference.sprite);
			OnStateChanged();
		}

		public virtual void ChangeState(Reference.State state)
		{
			switch(state)
			{
				case Reference.State.SELECTED:
					// Other cards still SELECTED are demoted to NORMAL before this reference
					// changes, so this card is not yet in that state unless it already was.
					foreach(Element store in controller.screens.store.GetElements())
					{
						switch(store.reference.state)
						{
							case Reference.State.SELECTED:
								store.ChangeState(Reference.State.NORMAL);
							break;
						}
					}
				break;

				case Reference.State.NORMAL:
				break;

				case Reference.State.LOCKED:
				break;
			}

			// Reference.SetState also demotes other selected references and writes the state to
			// Storage; OnStateChanged then redraws this card.
			reference.SetState(state);

			OnStateChanged();
		}

		public virtual void UpdateState()
		{
			switch(reference.state)
			{
				case Reference.State.NORMAL:
					OnNormal();
				break;

				case Reference.State.SELECTED:
					OnSelect();
				break;

				case Reference.State.LOCKED:
					OnLocked();
				break;
			}
		}
	}
}
