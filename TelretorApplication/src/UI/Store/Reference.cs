/*
 * Serializable data for one store item, whose state persists in Storage under
 * "store.element.<Index>.state"; SetState keeps a single SELECTED reference across
 * Controller.Store.
 */
using System;
using Telretor;
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Objects;
using UnityEngine;

namespace Telretor.Application.UI.Store
{
	[System.Serializable]
	public class Reference
	{
		public enum State
		{
			NONE 			= 0,
			NORMAL 			= 1,
			SELECTED 		= 2,
			LOCKED 			= 3
		}

		public enum Action
		{
			NONE 			= 0,
			FACEBOOK 		= 1,
			INSTAGRAM 		= 2
		}

		public enum Category
		{
			NONE 			= 0,
			NORMAL 			= 1,
			EPIC			= 2
		}

		public State state;
		public Action action;
		public Category category;

		/// <summary>
		/// Index forms the Storage key and is the value that GetReferenceByIndex and the promotion
		/// Epic match.
		/// </summary>
		public int Index;
		public int price;

		public Sprite sprite;
		public AudioClip sound;
		public AudioClip sound_2;

		public virtual void SetState(State state, bool recursive = false)
		{
			this.state = state;

			switch(state)
			{
				case State.SELECTED:
					foreach(Reference reference in Controller.Store.GetReferences())
					{
						switch(reference.state)
						{
							case State.SELECTED:
								if(reference != this)
								{
									// Demoted references pass recursive true, so they only set
									// their key and leave the single Storage.Save to the outer
									// call.
									reference.SetState(State.NORMAL, true);
								}
							break;
						}
					}
				break;
			}

			Save(recursive);
		}

		public virtual void Reset()
		{
			State state = (State) Storage.GetInt("store.element." + this.Index + ".state");

			// A stored 0 (NONE) keeps the serialized inspector state.
			if(state > 0)
			{
				this.state = state;
			}
		}

		public virtual void Save(bool recursive = false)
		{
			Storage.SetInt("store.element." + this.Index + ".state", (int) state);

			if(recursive) return;
			Storage.Save();
		}
	}
}
