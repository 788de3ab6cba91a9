/*
 * Base for application screens: adds the Controller reference and defaults CustomShow and
 * CustomHide to false, with an empty scheme-change hook.
 */
using Telretor;
using Telretor.Animations;
using Telretor.Entities;
using Telretor.Objects;

namespace Telretor.Application.Screens
{
	public class Screen : Telretor.Screens.Screen
	{
		[UnityEngine.Header("Screen references")]
		public Controller controller;

		public override bool CustomShow()
		{
			return false;
		}

		public override bool CustomHide()
		{
			return false;
		}

		public virtual void OnSchemeChanged()
		{

		}
	}
}
