/*
 * Show and Hide fall back to Create then OnShow, or Destroy then OnHide, unless CustomShow or
 * CustomHide returns true; OnHide runs Hide's callback once, then clears it.
 */
using System;

namespace Telretor.Screens {

	public class Screen : Node {

		Action action;

		public virtual void Show() {
			if (!CustomShow()) {
				Create();
				OnShow();
			}
		}
		public virtual void Hide(Action action = null) {
			this.action = action;
			if (!CustomHide()) {
				Destroy();
				OnHide();
			}
		}
		public virtual void OnShow() { }
		public virtual void OnHide() {
			Action action = this.action;
			this.action = null;
			if (action != null) action();
		}
		public virtual bool CustomShow() {
			return false;
		}
		public virtual bool CustomHide() {
			return false;
		}
	}
}
