/*
 * Shows the store. Each Reference in references gets a pooled Element under background, except
 * locked EPIC items, and OnShow scrolls background to the selected element. The rewarded video
 * button grants coins. The query helpers (counts by category, lookup by Index or state) are what
 * Promotion and the elements use to read and change item states.
 */
using System;
using System.Collections.Generic;
using Telretor;
using Telretor.Animations;
using Telretor.Entities;
using Telretor.Objects;
using UnityEngine;

using Telretor.Application.UI.Store;
using ScrollRect = UnityEngine.UI.ScrollRect;

namespace Telretor.Application.Screens
{
	public class Store : Screen
	{
		/// <summary>
		/// Splits references into LOCKED ones and all others (NONE, NORMAL, SELECTED).
		/// </summary>
		public class Count
		{
			public List<Reference> normal = new List<Reference>();
			public List<Reference> locked = new List<Reference>();
		}

		[System.Serializable]
		public struct Buttons
		{
			public Telretor.Entities.Button back;
			public Telretor.Entities.Button video;
		}

		[UnityEngine.Header("Store references")]
		public Node background;
		public Pool elements;
		public Buttons buttons;
		public ScrollRect scroll;

		[UnityEngine.Header("Store items references")]
		public List<Reference> references;

		protected override void OnCreate()
		{
			base.OnCreate();

			this.Sequence(

				this.Delay(0.5f),
				this.Complete(delegate()
				{
					buttons.video.Create();
					buttons.video.SetScale(0.9f);
					buttons.video.Sequence(
						buttons.video.Scale(0.1f, 1.1f),
						buttons.video.Scale(0.05f, 1f)
						
					);
				})
			);

			foreach (Reference reference in references)
			{
				switch (reference.category)
				{
					case Reference.Category.EPIC:
					switch (reference.state)
					{
						case Reference.State.LOCKED:
						// This continue applies to the foreach, so locked EPIC items get no
						// element until their state changes.
						continue;
					}
					break;
				}

				Element element = (Element) elements.Create();
				element.SetParent(background);
				element.SetReference(reference);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			elements.Clear();
			buttons.video.Destroy();
		}

		public override void OnShow()
		{
			base.OnShow();

			scroll.StopMovement();

			this.Sequence(

				this.Delay(0.1f),
				this.Complete(delegate()
				{
					foreach (Element element in elements.GetElements())
					{
						switch(element.reference.state)
						{
							case Reference.State.SELECTED:
								// Target scroll position for background: an element at y -1000
								// gives offset 850, which is then passed through Math.Range with 0
								// and background height minus (controller height - 400).
								float offset = -element.GetPositionY() - 150f;
								double position = Math.Range(offset, 0, background.GetHeight() - (controller.GetHeight() - 400f));

								int direction = position > background.GetPositionY() ? 1 : -1;
								
								// Jumps of 500 or more overshoot by 200 in the travel direction
								// before settling: going from 0 to 850, direction is 1, so
								// background moves to 1050 and then to 850.
								bool far = Math.Abs(background.GetPositionY() - (position)) >= 500;

								// User scrolling is disabled and clamped while the tween moves
								// background, and each Finish restores it to elastic.
								scroll.movementType = ScrollRect.MovementType.Clamped;
								scroll.enabled = false;

								if(far)
								{
									background.Sequence
									(

										background.Move(1f, 0, (float)(position + (200 * direction))).SetEase(DG.Tweening.Ease.InOutSine),
										background.Move(0.3f, 0, (float)position).SetEase(DG.Tweening.Ease.InSine),
										background.Finish(delegate()
										{
											scroll.movementType = ScrollRect.MovementType.Elastic;
											scroll.enabled = true;
										})

									);
								}
								else
								{
									background.Sequence
									(

										background.Move(0.5f, 0, (float)position),
										background.Finish(delegate()
										{
											scroll.movementType = ScrollRect.MovementType.Elastic;
											scroll.enabled = true;
										})

									);
								}
							break;
						}
					}
				})
			);
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public virtual void OnBack()
		{
			base.Hide(delegate()
			{
				controller.ChangeState(Controller.State.NONE);
			});
		}

		public virtual void OnVideo()
		{
			Telretor.Platform.Ad.Show(Telretor.Platform.Ad.Type.INCENTIVIZED, delegate(bool state)
			{
				if(state)
				{
					// Only a completed view (state true) pays the 50 coins, which are saved
					// immediately.
					controller.counter.OnCoin(50);
					controller.counter.Save();
				}
			});
		}

		/// <summary>
		/// Reloads the saved state of every reference from Storage.
		/// </summary>
		public virtual void Reset()
		{
			foreach (Reference reference in references)
			{
				reference.Reset();
			}
		}

		public virtual List<Node> GetElements()
		{
			return this.elements.GetElements();
		}

		public virtual List<Reference> GetReferences()
		{
			return references;
		}

		public virtual Count GetElementsCount(Reference.Category category = Reference.Category.NONE)
		{
			Count count = new Count();

			foreach(Reference reference in references)
			{
				switch(category)
				{
					case Reference.Category.NONE:
					case Reference.Category.NORMAL:
					case Reference.Category.EPIC:
						// Category NONE is 0, so it skips this filter and counts every reference;
						// NORMAL or EPIC keep only matching ones.
						if(category > 0 && reference.category != category)
						{
							continue;
						}

						switch(reference.state)
						{
							case Reference.State.LOCKED:
							count.locked.Add(reference);
							break;

							default:
							count.normal.Add(reference);
							break;
						}
					break;
				}
			}

			return count;
		}

		/// <summary>
		/// Returns the first reference with a matching Index, or null when none matches.
		/// </summary>
		public virtual Reference GetReferenceByIndex(int index)
		{
			foreach (Reference reference in references)
			{
				if(reference.Index == index)
				{
					return reference;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first reference in that state, SELECTED by default, or null.
		/// </summary>
		public virtual Reference GetReferenceByState(Reference.State state = Reference.State.SELECTED)
		{
			foreach (Reference reference in references)
			{
				if(reference.state == state)
				{
					return reference;
				}
			}

			return null;
		}

		public virtual void SetReference(int index)
		{
			GetReferenceByIndex(index).SetState(Reference.State.SELECTED);
		}
	}
}
