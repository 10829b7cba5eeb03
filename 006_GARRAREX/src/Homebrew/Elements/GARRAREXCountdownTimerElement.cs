/*
 * Reads countdown settings (duration, end-time epoch, count direction, auto start and time
 * formatting) from an element's data dictionary and gives them to a HomebrewCountdownUI component.
 * SetupElementData parses the settings. PopulateComponent stores the component and initialises it
 * from this element. Later data events for duration or end time update both the element and that
 * stored component.
 */
using GARRAREX.UI.Panels;
using System;
using System.Collections.Generic;
using Homebrew.Core;
using Homebrew.Data;

namespace Homebrew.Elements
{
	public class GARRAREXCountdownTimerElement : AbstractHomebrewElement
	{
		public float Duration { get; private set; }
        public long EndTimeEpoch { get; private set; }
        public bool FormatTime { get; private set; }
        public bool CountUp { get; private set; }
        /// <summary>
        /// Stays true unless the data has a StartAutomatically entry. bool.Parse accepts only
        /// "true" or "false" in any letter case and throws on other text.
        /// </summary>
        public bool StartOnInitialise { get; private set; } = true;
        public string FormatString { get; private set; } = "";
		private HomebrewCountdownUI	m_Countdown;

		public GARRAREXCountdownTimerElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
			: base(elementID, typeof(HomebrewCountdownUI), parentID, panelRef, elementData)
		{
		}

		protected override void SetupElementData(Dictionary<string, object> elementData)
		{
			foreach (var entry in elementData)
			{
				switch (entry.Key)
				{
					case "CountdownDuration":
						Duration = elementData["CountdownDuration"].ParseFloatData();
						break;
					case "CountdownEndTimeEpoch":
						EndTimeEpoch = elementData["CountdownEndTimeEpoch"].ParseLongData();
						break;	
					case "StartAutomatically":
						StartOnInitialise = bool.Parse(elementData["StartAutomatically"].ToString());
						break;
					case "FormatTime":
						// A FormatTime value that reads as a boolean sets the FormatTime flag. Any
						// other text, such as a format pattern, goes into FormatString and leaves
						// the flag false.
						if (bool.TryParse(elementData["FormatTime"].ToString(), out var formatTime))
						{
							FormatTime = formatTime;
						}
						else
						{
							FormatString =  elementData["FormatTime"].ToString();
						}
					break;
					case "CountUp" :
						CountUp = bool.Parse(elementData["CountUp"].ToString());
						break;
				}
			}
		}

		public override object PopulateComponent(object componentObject)
		{
			// SetActive and OnDataEvent both use this stored component, so they depend on this
			// call having run first.
			m_Countdown = (HomebrewCountdownUI)componentObject;
			m_Countdown.InitialiseHomebrewTime(this);
			return m_Countdown;
		}

		public override void ResetComponent(object componentObject)
		{
		}

		public override void SetActive(bool active)
		{
			m_Countdown.gameObject.SetActive(active);
		}

		protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
		{
			var callBase = false;
			// A duration or end-time change is written to both the element and the live component,
			// so the two stay in step. Every other attribute goes to the base handler.
			switch (attribute)
			{
				case "CountdownDuration":
					Duration = Convert.ToSingle(value);
					m_Countdown.TotalDuration = Duration;
					break;
				case "CountdownEndTimeEpoch":
					EndTimeEpoch = Convert.ToInt64(value);
					m_Countdown.CounterEndTimeEpoch = EndTimeEpoch;
					break;
				default:
					callBase = true;
					break;
			}
			
			if (callBase)
			{
				base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
			}
		}
	}
}
