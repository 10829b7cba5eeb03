/*
 * Carries the content of one speech popup. The type, main text and optional ID are fixed by the
 * constructor. The title, media links, button texts, localisation flag, callbacks and an extra
 * image are set afterwards through public setters. AdditionalImageData starts from built-in layout
 * and colour defaults and takes only the values that a dictionary supplies.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class SpeechData
	{
		public enum eSpeechType
		{
			Generic = 0,

			Streaming,
			NUX
		}

		public class AdditionalImageData
		{
			public string ImageURL { get; private set; } = null;
			public Vector2 Position { get; private set; } = new Vector2(92, 128);
			public Vector2 OuterSize { get; private set; } = new Vector2(128, 128);
			/// <summary>
			/// Stays null unless "inner_size" is supplied, unlike the other sizes, which have
			/// defaults.
			/// </summary>
			public Vector2? InnerSize { get; private set; } = null;
			public bool UseBackground { get; private set; } = true;
			public Color BackgroundColour { get; private set; } = Color.black;
			public Color BorderColour { get; private set; } = new Color(0f, 0.67f, 1f);
			public bool BackgroundShadow { get; private set; } = true;

			/// <summary>
			/// Each key is read only when GetValidEntry or GetValidVector2 reports a valid entry; a
			/// missing key keeps its default, so an empty dictionary leaves every default in place.
			/// </summary>
			public void Deserialize(IDictionary<string, object> dictionary)
			{
				if (dictionary.GetValidEntry("image_url", out string imageURL))
				{
					ImageURL = imageURL;
				}

				// Reused for all three vectors; each property is set only when its own read
				// succeeds.
				Vector2 value = default;
				if (dictionary.GetValidVector2("position", ref value))
				{
					Position = new Vector2(value.x, value.y);
				}
				if (dictionary.GetValidVector2("outer_size", ref value))
				{
					OuterSize = new Vector2(value.x, value.y);
				}
				if (dictionary.GetValidVector2("inner_size", ref value))
				{
					InnerSize = new Vector2(value.x, value.y);
				}

				if (dictionary.GetValidEntry("use_background", out bool useBackground))
				{
					UseBackground = useBackground;
				}
				if (dictionary.GetValidEntry("background_colour", out string backgroundColour))
				{
					// Colours arrive as hex strings and are turned into Color values by
					// FromHexString.
					BackgroundColour = backgroundColour.FromHexString();
				}
				if (dictionary.GetValidEntry("border_colour", out string borderColour))
				{
					BorderColour = borderColour.FromHexString();
				}
				if (dictionary.GetValidEntry("background_shadow", out bool backgroundShadow))
				{
					BackgroundShadow = backgroundShadow;
				}
			}

			/// <summary>
			/// Shorthand for new plus Deserialize.
			/// </summary>
			public static AdditionalImageData FromDictionary(IDictionary<string, object> dictionary)
			{
				AdditionalImageData instance = new AdditionalImageData();
				instance.Deserialize(dictionary);

				return instance;
			}
		}

		public eSpeechType SpeechType { get; private set; }
		public string MainText { get; private set; }
		public string ID { get; private set; } = null;

		public string TitleText { get; set; } = null;
		public string ImageURL { get; set; } = null;
		public string AudioURL { get; set; } = null;
		public string MiscIconURL { get; set; } = null;
		public string AcceptButtonText { get; set; } = null;
		public string DeclineButtonText { get; set; } = null;
		public bool Localise { get; set; } = true;

		public Action OnAccept { get; set; } = null;
		public Action OnDecline { get; set; } = null;
		public Action OnDismiss { get; set; } = null;
		public AdditionalImageData AdditionalImage { get; set; } = null;

		/// <summary>
		/// Only the type, text and ID come from here; every other property keeps its initializer
		/// until it is set.
		/// </summary>
		public SpeechData(eSpeechType type, string text, string id = null)
		{
			SpeechType = type;
			MainText = text;
			ID = id;
		}
	}
}
