/*
 * Turns gradient settings into colour stops, a direction and a bounds option for a
 * LinearGradientMeshEffect. The settings can be a structured Colors array, a compact gradient
 * string, or one of the named presets. ExtractGradient parses compact strings and presets into the
 * same dictionary shape that SetupElementData reads, and GARRAREXImageElement also calls it to
 * attach gradients to image definitions. PopulateComponent copies the parsed values onto the
 * effect and refreshes it, and SetComponentsFromIDs refreshes it again after the base setup.
 */
using Homebrew.Core;
using GARRAREX.UI.Components;
using System.Collections.Generic;

namespace Homebrew.Elements
{
	public class GARRAREXImageGradientElement : AbstractHomebrewElement
	{
		private List<LinearGradientMeshEffect.ColourStop> m_ColourStops = new List<LinearGradientMeshEffect.ColourStop>();
		private LinearGradientMeshEffect.eDirection m_Direction = LinearGradientMeshEffect.eDirection.Right;
		private LinearGradientMeshEffect.eBoundsOption m_BoundOptions;
		private LinearGradientMeshEffect m_GradientEffect;

		/// <summary>
		/// These are named presets: ExtractGradient swaps "std", "green", "red" or "blue" for the
		/// full gradient string stored here.
		/// </summary>
		private static readonly Dictionary<string, string> _defaults = new Dictionary<string, string>(){
			{ "std",	 "Color:(0,255,255,255)Stop:0.0|Color:(0,255,165,255)|Direction:Down" },
			{ "green",   "Color:(0,255,150,255)Stop:0.0|Color:(0,255,99,255)|Direction:Down" },
			{ "red",     "Color:(255,0,89,255)Stop:0.0|Color:(255,30,0,255)|Direction:Down" },
			{ "blue",    "Color:(36,37,90,255)Stop:0.0|Color:(59,98,146,255)|Direction:Down" },
		};

		public GARRAREXImageGradientElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
			: base(elementID, typeof(LinearGradientMeshEffect), parentID, panelRef, elementData)
		{
		}

		protected override void SetupElementData(Dictionary<string, object> elementData)
		{
			// A ColorStr string replaces the whole data dictionary with its parsed form. An empty
			// Colors array is replaced by the "std" preset.
			if (elementData.TryGetValue("ColorStr", out object colourGradient) && colourGradient is string gradientStr)
			{
				elementData = ExtractGradient(gradientStr);
			}
			else if (elementData.TryGetValue("Colors", out object colourStopsData))
			{
				if (colourStopsData is object[] coloursArray)
				{
					if (coloursArray.Length == 0)
					{
						elementData = ExtractGradient("std");
					}
				}
			}

			if (elementData.TryGetValue("Colors", out object colours))
			{
				if (colours is object[] colourArray)
				{
					m_ColourStops = new List<LinearGradientMeshEffect.ColourStop>();

					for (int i = 0; i < colourArray.Length; i++)
					{
						var colourData = colourArray[i];
						// Entries that are not dictionaries are skipped, but they still count in
						// the index and length used to space stops evenly.
						if (colourData is Dictionary<string, object> colourDataDict)
						{
							LinearGradientMeshEffect.ColourStop colour = new LinearGradientMeshEffect.ColourStop();

							if (colourDataDict.TryGetValue("Color", out var colour1))
							{
								colour.Value = colour1.ParseColorData();
							}

							if (colourDataDict.TryGetValue("Stop", out var colour2))
							{
								colour.Position = colour2.ParseFloatData();
							}
							else
							{
								// Missing stops are spaced evenly: with 3 colours, the stops are
								// 0, 0.5 and 1. A single colour with no Stop is placed at 0.
								colour.Position = colourArray.Length > 1 ? i * (1.0f / (colourArray.Length - 1)) : 0f;
							}

							m_ColourStops.Add(colour);
						}
					}
				}
			}

			if (elementData.TryGetValue("Direction", out object direction))
			{
				if (direction is string directionStr)
				{
					// Enum.Parse is case-sensitive and throws on an unknown name; the same holds
					// for Bounds below.
					m_Direction = (LinearGradientMeshEffect.eDirection)System.Enum.Parse(typeof(LinearGradientMeshEffect.eDirection), directionStr);
				}
			}

			if (elementData.TryGetValue("Bounds", out object bounds))
			{
				if (bounds is string boundsStr)
				{
					m_BoundOptions = (LinearGradientMeshEffect.eBoundsOption)System.Enum.Parse(typeof(LinearGradientMeshEffect.eBoundsOption), boundsStr);
				}
			}
		}

		public override void SetComponentsFromIDs(string cloneID = "")
		{
			base.SetComponentsFromIDs(cloneID);

			// m_GradientEffect is set in PopulateComponent, so the refresh needs that to have run.
			m_GradientEffect.Refresh();
		}

		public override object PopulateComponent(object componentObject)
		{
			m_GradientEffect = (LinearGradientMeshEffect)componentObject;

			// The stops are copied into a new array, so the effect does not share the element's
			// list.
			m_GradientEffect.ColourStops = m_ColourStops.ToArray();
			m_GradientEffect.Direction = m_Direction;
			m_GradientEffect.BoundsOption = m_BoundOptions;
			m_GradientEffect.Refresh();

			return m_GradientEffect;
		}

		public override void SetActive(bool active)
		{
			m_GradientEffect.gameObject.SetActive(active);
		}

		public override void ResetComponent(object componentObject)
		{
		}

		public static Dictionary<string, object> ExtractGradient(string colourGradient)
		{
			var result = new Dictionary<string, object>();

			result.Add("ElementType", "lkwdimagegradient");

			if (string.IsNullOrEmpty(colourGradient))
			{
				// Null or empty input falls back to the "std" preset. A name that is not a preset
				// is parsed as a literal gradient string.
				colourGradient = "std";
			}

			if (_defaults.TryGetValue(colourGradient, out string replacement))
			{
				colourGradient = replacement;
			}

			// Example with the "std" preset: spaces are removed and the text is split on '|' into
			// three sections. The first gives Color "(0,255,255,255)", the text after "Color:" (6
			// characters) and up to "Stop", plus Stop "0.0", the text after "Stop:" (5
			// characters). The second gives Color "(0,255,165,255)" with no Stop, and
			// SetupElementData then places it at 1 * (1 / (2 - 1)) = 1. The third gives Direction
			// "Down".
			var split = colourGradient.Replace(" ", "").Split('|');
			var colours = new List<object>();

			foreach (string sec in split)
			{
				var colourIndex = sec.IndexOf("Color");
				if (colourIndex >= 0)
				{
					var stopIndex = sec.IndexOf("Stop");

					var colourData = new Dictionary<string, object>();
					var colourStr = sec.Substring(colourIndex + 6, ((stopIndex >= 0) ? stopIndex : sec.Length) - (colourIndex + 6));
					colourData.Add("Color", colourStr);

					if (stopIndex >= 0)
					{
						var stopStr = sec.Substring(stopIndex + 5, sec.Length - (stopIndex + 5));
						colourData.Add("Stop", stopStr);
					}

					colours.Add(colourData);
				}

				var directionIndex = sec.IndexOf("Direction");
				if (directionIndex >= 0)
				{
					// The offsets 10 and 7 skip "Direction:" and "Bounds:". A second Direction or
					// Bounds section makes Dictionary.Add throw because the key already exists.
					var dirStr = sec.Substring(directionIndex + 10, sec.Length - (directionIndex + 10));
					result.Add("Direction", dirStr);
				}

				var boundsIndex = sec.IndexOf("Bounds");
				if (boundsIndex >= 0)
				{
					var boundsStr = sec.Substring(boundsIndex + 7, sec.Length - (boundsIndex + 7));
					result.Add("Bounds", boundsStr);
				}
			}

			result.Add("Colors", colours.ToArray());

			return result;
		}
	}
}
