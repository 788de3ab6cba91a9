/*
 * Runs a daily reward streak screen. Reset reads the saved step from Storage, picks which locked
 * EPIC store item can be offered, and advances the step. OnCreate then marks earlier Element slots
 * complete and the rest normal. The custom slide-in tween ends by calling OnShow, which activates
 * the current slot, reveals a pulsing back button and saves the step with the time.
 */
using System;
using System.Collections.Generic;
using Telretor;
using Telretor.Animations;
using Telretor.Entities;
using Telretor.Objects;

using Telretor.Application.UI.Store;
using Element = Telretor.Application.UI.Promotion.Element;

namespace Telretor.Application.Screens
{
	public class Promotion : Screen 
	{
		[System.Serializable]
		public struct Buttons
		{
			public Telretor.Entities.Button back;
		}

		/// <summary>
		/// Store reference Index offered as the epic reward, or 0 when no EPIC item is locked;
		/// Element slot 6 checks it to choose between the epic and the coin reward.
		/// </summary>
		public int Epic;

		[UnityEngine.Header("Promotion references")]
		public List<Element> elements;
		public Buttons buttons;

		public int Index = 3;

		protected override void OnCreate()
		{
			base.OnCreate();
			Reset();

			// The back button stays hidden until the delayed reveal in OnShow.
			buttons.back.Destroy();

			foreach (Element reference in elements)
			{
				reference.Create();

				// After Reset, Index is one past the current step: with Index 4, slots with Index
				// 3 and up start NORMAL and slots 1 and 2 start COMPLETE.
				if(reference.Index >= this.Index - 1)
				{
					reference.ChangeState(Element.State.NORMAL);
				}
				else
				{
					reference.ChangeState(Element.State.COMPLETE);
				}
			} 
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnShow()
		{
			base.OnShow();

			// Index is 2..7 after Reset, so this list position is 0..5; with Index 4, position 2
			// is activated.
			elements[Index - 2].ChangeState(Element.State.ACTIVE);

			this.Sequence(

		        this.Delay(2),
		        this.Finish(delegate()
		        {
		        	buttons.back.Create();
					buttons.back.SetScale(0.9f);
					buttons.back.SetColor(234 / 255d, 27 / 255d, 110 / 255d, 1d);
					buttons.back.Sequence(
						buttons.back.Scale(0.1f, 1.1f),
						buttons.back.Scale(0.05f, 1f),
						buttons.back.Finish(delegate()
						{
							buttons.back.Sequence(
								buttons.back.Color(0.2f, 238 / 255d, 135 / 255d, 176 / 255d, 1d).SetEase(DG.Tweening.Ease.InOutSine),
								buttons.back.Color(0.2f, 234 / 255d, 27 / 255d, 110 / 255d, 1d).SetEase(DG.Tweening.Ease.InOutSine),
								buttons.back.Loops(-1)
							);
						})
					);
		        })
		    );

		    // Saving here rather than in Reset means the advanced step only persists once the
		    // screen has actually been shown.
		    Save();
		}

		public override void OnHide()
		{
			controller.elements.coin.Clear();

			foreach (Element reference in elements)
			{
				reference.Destroy();
			}

			base.OnHide();
		}

		public override bool CustomShow()
		{
			base.Create();
			this.SetPosition(controller.GetWidth(), 0);

			// Starts at x = controller width and eases to -50, 20, then 0, so OnShow only fires at
			// the end of this slide.
			this.Sequence(

		        this.Move(0.400f, -50f, 0).SetEase(DG.Tweening.Ease.InOutSine),
		        this.Move(0.200f, 20f, 0).SetEase(DG.Tweening.Ease.InOutSine),
		        this.Move(0.100f, 0, 0).SetEase(DG.Tweening.Ease.InOutSine),
		        this.Delay(0.5f),
		        this.Finish(delegate()
		        {
		        	OnShow();
		        }),
				this.Name("tween.custom.show")
		    );

			return true;
		}

		public override bool CustomHide()
		{
			this.Sequence(

		        this.Move(0.100f, 50f, 0).SetEase(DG.Tweening.Ease.InOutSine),
		        this.Move(0.300f, -controller.GetWidth(), 0).SetEase(DG.Tweening.Ease.InOutSine),
		        this.Finish(delegate()
		        {
		            base.Destroy();
		            OnHide();
		        }),
				this.Name("tween.custom.hide")
		    );

		    return true;
		}

		public virtual void OnBack()
		{
			base.Hide(delegate()
			{
				controller.ChangeState(Controller.State.NONE);
			});
		}

		protected virtual void Reset()
		{
			Index = Storage.GetInt("promotion.index");

			if(Controller.Store.GetElementsCount(Reference.Category.EPIC).locked.Count > 0)
			{
				if(Controller.Store.GetReferenceByIndex(1061).state == Telretor.Application.UI.Store.Reference.State.LOCKED)
				{
					Epic = 1061;
				}
				else
				{
					Epic = Controller.Store.GetElementsCount(Reference.Category.EPIC).locked[Math.Random(0, Controller.Store.GetElementsCount(Reference.Category.EPIC).locked.Count - 1)].Index;
				}
			}
			else
			{
				Epic = 0;
			}

			// Out-of-range saved steps restart at 1, and the Index++ below then gives 2..7: a
			// saved 6 becomes 7, and a saved 7 wraps to 1 and then 2.
			if(Index <= 0) Index = 1;
			if(Index >= 7) Index = 1;

			// The streak also restarts when DaysElapsedSince reports two days since the last Save.
			if(Times.DaysElapsedSince("promotion.time", 2))
			{
				Index = 1;
			}

			Index++;
		}

		protected virtual void Save()
		{
			Storage.SetInt("promotion.index", Index);
			Storage.SetInt("promotion.time", Times.Now());
			Storage.Save();
		}

		public virtual bool Available()
		{
			if(Times.DaysElapsedSince("promotion.time", 1))
			{
				return true;
			}

			return false;
		}
	}
}
