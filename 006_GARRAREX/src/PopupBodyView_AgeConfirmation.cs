/*
 * Collects a date of birth through three numeric input fields, orders them to match the localised
 * date format, checks the entered date and reports the resulting age. Setup must run first: it
 * stores the body data, works out which field holds the day, month and year, sizes and places the
 * fields, and wires each field's end-edit to OnEndEdit. OnEndEdit reruns ValidateDate, which
 * passes the age, or -1 when the date is not valid, to the data's OnDateUpdatedEvent.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Popup;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

/// <summary>
/// A popup body component used for Getting Age confirmation from the user
/// </summary>
public class PopupBodyView_AgeConfirmation : PopupComponentView
{
	#region Fields
	
	[SerializeField] GARRAREXTextMeshProUGUI m_TxtTop;
	[SerializeField] GARRAREXTextMeshProUGUI m_TxtBottom;
	[SerializeField] GameObject m_Error;
	[SerializeField] RectTransform m_RTInputFieldBackground;

	[SerializeField] private InputField[] m_InputFields;

	private PopupBodyData_AgeConfirmation m_ComponentData;
	private int m_Age = -1;
	/// <summary>
	/// Positions in m_InputFields of the day, month and year fields; the defaults 0, 1, 2 mean
	/// day-month-year order.
	/// </summary>
	private int m_DateIdx, m_MonthIdx=1, m_YearIdx=2;
	#endregion


	#region Api


	#endregion
	public override void Setup(PopupData data)
	{
		base.Setup(data);

		m_ComponentData = data.BodyData as PopupBodyData_AgeConfirmation;

		if(!string.IsNullOrEmpty(m_ComponentData.TopText))
		{
			m_TxtTop.text = m_ComponentData.TopText;
			m_TxtTop.gameObject.SetActive(true);
		}
		else
		{
			m_TxtTop.gameObject.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(m_ComponentData.BottomText))
		{
			m_TxtBottom.text = m_ComponentData.BottomText;
			m_TxtBottom.gameObject.SetActive(true);
		}
		else
		{
			m_TxtBottom.gameObject.SetActive(false);
		}

		var archaicDate = string.Empty;

		// For USEnglish the format depends on country code "US" versus anything else; other
		// languages use the localisation's own format. Lowercasing lets "DD", "MM" and "YYYY"
		// match.
		var dateFormat = Brivator.Localisation.GetLanguage == Brivator.Localisation.Language.USEnglish
		? Brivator.Localisation.GetDateFormat(Brivator.Location.CountryCode == "US"
				 														? Brivator.Localisation.Language.USEnglish
				  														: Brivator.Localisation.Language.UKEnglish).ToLower()
		: Brivator.Localisation.DateFormat.ToLower();

		var ddIndex   = dateFormat.IndexOf("dd");
		var mmIndex   = dateFormat.IndexOf("mm");
		var yyyyIndex = dateFormat.IndexOf("yyyy");

		if(ddIndex < 0 || mmIndex < 0 || yyyyIndex < 0)
		{
			m_DateIdx = 0;
			m_MonthIdx = 1;
			m_YearIdx = 2;
		}
		else
		{
			// Each field's index is the number of other tokens that come before it in the format,
			// e.g. "mm/dd/yyyy" gives dd=3, mm=0, yyyy=6, so day=1, month=0, year=2.
			m_DateIdx = (ddIndex > mmIndex ? 1 : 0) + (ddIndex > yyyyIndex ? 1 : 0);
			m_MonthIdx = (mmIndex > ddIndex ? 1 : 0) + (mmIndex > yyyyIndex ? 1 : 0);
			m_YearIdx = (yyyyIndex > mmIndex ? 1 : 0) + (yyyyIndex > ddIndex ? 1 : 0);
		}

		float width = 0;
		
		// Fields are laid out left to right with a 4-unit gap, 120 wide, and the year field is 180
		// wide. For day-month-year order the x positions are 0, 124 and 248, and the background
		// becomes 432 - 4 = 428 wide.
		for(int i = 0, count = m_InputFields.Length; i < count; i++)
		{
			var charLimit = 2;
			var fieldWidth = 120f;
			string placeholder;
			
			if(i == m_DateIdx)
			{
				placeholder = "DayDD";
			}
			else if(i == m_MonthIdx)
			{
				placeholder = "MonthMM";
			}
			else
			{
				placeholder = "YearYY";
				charLimit = 4;
				fieldWidth *= 1.5f;
			}

			m_InputFields[i].Init(Brivator.Localisation.GetText(placeholder), charLimit, OnEndEdit);
			m_InputFields[i].SetPosition(width);
			m_InputFields[i].SetWidth(fieldWidth);
			width += fieldWidth + 4;
		}

		var size = m_RTInputFieldBackground.sizeDelta;
		size.x = width - 4;
		m_RTInputFieldBackground.sizeDelta = size;
	}

	void ValidateDate()
	{
		m_Age = -1;
		var currentDate = WebServices.ServerTime.Date;
		var year = -1;
		var month = -1;
		var date = -1;
		var inputResults = new bool[3];
		
		// Years from 100 years before the server's current year up to that year are accepted.
		if(m_InputFields[m_YearIdx].GetNumber(out year) && year >= currentDate.Year - 100 && year <= currentDate.Year)
		{
			inputResults[m_YearIdx] = true;
		}
		
		if(m_InputFields[m_MonthIdx].GetNumber(out month) && month > 0 && month < 13)
		{
			inputResults[m_MonthIdx] = true;
		}
		
		if(m_InputFields[m_DateIdx].GetNumber(out date))
		{
			// The real month length is used only once month and year are both valid; otherwise up
			// to 31 is allowed, so day 30 of month 2 fails only when a valid year is also given.
			var maxDays = (inputResults[m_MonthIdx] && inputResults[m_YearIdx]) ? System.DateTime.DaysInMonth(year, month) : 31;
			if(date > 0 && date <= maxDays)
			{
				inputResults[m_DateIdx] = true;
			}
		}

		var validAge = inputResults[0] && inputResults[1] && inputResults[2];

		if(validAge)
		{
			// The birth date must be strictly before today. The age is the year difference, less
			// one if this year's birthday has not yet come.
			if(currentDate.Subtract(new System.DateTime(year, month, date)).Ticks > 0)
			{
				m_Age = currentDate.Year - year;
				if(currentDate.Month < month || (currentDate.Month == month && currentDate.Day < date))
				{
					m_Age--;
				}
			}
			else
			{
				validAge = false;
			}	
		}
		
		// The error shows only when all three fields contain text and the date still fails, so a
		// half-filled form shows no error.
		var hasEmptyField = !validAge && !m_InputFields[0].IsEmpty() && !m_InputFields[1].IsEmpty() && !m_InputFields[2].IsEmpty();
		
		m_Error.SetActive(hasEmptyField);

		m_ComponentData.OnDateUpdatedEvent.AttemptInvoke(m_Age);
	}

	public void OnEndEdit(string text)
	{
		ValidateDate();
	}

	[Serializable] class InputField
	{
		[SerializeField] RectTransform m_RectTransform;
		[SerializeField] LKWDTMPInputField m_InputField;
		[SerializeField] GARRAREXTextMeshProUGUI m_TxtPlaceholder;

		private Action<string> m_OnEndEditEvent;
		
		public void Init(string placeholder, int charLimit, Action<string> onEndEdit)
		{
			m_TxtPlaceholder.text = placeholder;
			m_InputField.characterLimit = charLimit;
			m_OnEndEditEvent = onEndEdit;
			// Removing the listener before adding it keeps a repeated Setup from registering the
			// handler twice.
			m_InputField.onEndEdit.RemoveListener(OnEndEdit);
			m_InputField.onEndEdit.AddListener(OnEndEdit);
		}

		public void SetWidth(float width)
		{
			var size = m_RectTransform.sizeDelta;
			size.x = width;
			m_RectTransform.sizeDelta = size;
		}

		public void SetPosition(float x)
		{
			var pos = m_RectTransform.anchoredPosition;
			pos.x = x;
			m_RectTransform.anchoredPosition = pos;
		}

		public bool IsEmpty()
		{
			return m_InputField.text.IsNullOrWhiteSpace();
		}

		public bool GetNumber(out int val)
		{
			return Int32.TryParse(m_InputField.text, out val);
		}

		public void Select()
		{
			m_InputField.Select();
		}

		void OnEndEdit(string str)
		{
			// A single digit in a two-character field is padded, e.g. "5" becomes "05". The
			// callback still gets the unpadded string, but ValidateDate reads the field text,
			// which parses to the same number.
			if(m_InputField.characterLimit == 2 && str.Length == 1)
			{
				m_InputField.text = "0" + str;
			}
			
			m_OnEndEditEvent.AttemptInvoke(str);
		}
	}
}
