/*
 * Holds inspector-set look data for the two colour schemes. Dark and Bright each group a button
 * sprite, panel, ball and text colours, a tutorial skin name and four floats. Screens read the
 * group matching controller.environment.scheme in OnSchemeChanged and OnShow and apply it to their
 * nodes.
 */
using UnityEngine;
using System;

namespace Telretor.Application
{
	[Serializable]
	public class Scheme : MonoBehaviour
	{
		/// <summary>
		/// Same layout as BrightScheme. Screens switch on the scheme and read the matching fields
		/// by name, so a field used from one class must also exist in the other.
		/// </summary>
		[Serializable]
		public class DarkScheme
		{
			[Serializable]
			public class SchemeSprites
			{
				public Sprite ButtonScheme;
			}

			[Serializable]
			public class SchemeColors
			{
				public Color GamePanelTopColor;
				public Color GamePanelBottomColor;
				public Color GamePanelPlaceTopColor;
				public Color GamePanelPlaceBottomColor;
				public Color GamePanelTextColor;
				public Color ButtonPauseColor;
				public Color ButtonSchemeColor;
				public Color BackgroundColor;
				public Color BallColor;
				public Color BallTrailColor;
				public Color BonusBallColor;
				public Color ShapesDestroyDecorationColor;
				public Color ControlColor;
				public Color TextPlusColor;
			}
			
			[Serializable]
			public class SchemeSkins
			{
				/// <summary>
				/// Skin name that the Game screen passes to the tutorial's Spine skeleton through
				/// SetSkin.
				/// </summary>
				public string TutorialSkin;
			}
			
			/// <summary>
			/// Initialised here so the nested groups are not null before Unity fills them from the
			/// inspector.
			/// </summary>
			public SchemeSprites Sprites = new SchemeSprites();
			public SchemeColors Colors = new SchemeColors();
			public SchemeSkins Skins = new SchemeSkins();
			
			public float staturation;
			public float value;
			public float staturationCorrected;
			public float valueCorrected;
		}
		
		[Serializable]
		public class BrightScheme
		{
			[Serializable]
			public class SchemeSprites
			{
				public Sprite ButtonScheme;
			}

			[Serializable]
			public class SchemeColors
			{
				public Color GamePanelTopColor;
				public Color GamePanelBottomColor;
				public Color GamePanelPlaceTopColor;
				public Color GamePanelPlaceBottomColor;
				public Color GamePanelTextColor;
				public Color ButtonPauseColor;
				public Color ButtonSchemeColor;
				public Color BackgroundColor;
				public Color BallColor;
				public Color BallTrailColor;
				public Color BonusBallColor;
				public Color ShapesDestroyDecorationColor;
				public Color ControlColor;
				public Color TextPlusColor;
			}
			
			[Serializable]
			public class SchemeSkins
			{
				public string TutorialSkin;
			}
			
			public SchemeSprites Sprites = new SchemeSprites();
			public SchemeColors Colors = new SchemeColors();
			public SchemeSkins Skins = new SchemeSkins();
			
			public float staturation;
			public float value;
			public float staturationCorrected;
			public float valueCorrected;
		}

		/// <summary>
		/// Both schemes exist at once; only controller.environment.scheme decides which one screens
		/// read.
		/// </summary>
		public DarkScheme Dark = new DarkScheme();
		public BrightScheme Bright = new BrightScheme();
	}
}
