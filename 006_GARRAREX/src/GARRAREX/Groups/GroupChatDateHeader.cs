/*
 * Renders a date separator row in the group chat scroller, labelling a GroupChatDateCell's day
 * relative to the server's current day as Today, Yesterday, a weekday name or a formatted date.
 */
using System;
using Brivator;
using TMPro;
using UnityEngine;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.WebService;

namespace GARRAREX.Groups
{
    public class GroupChatDateHeader : EnhancedScrollerCellView
    {
        #region Fields

        #region Main Components

        [Header("Main Components")]

        [SerializeField]
        private UI.Components.GARRAREXTextMeshProUGUI m_TextDate;

        #endregion

        #endregion
        
        #region Public Functions

        public void Initialise(GroupChatDateCell data)
        {
            // A null cell leaves the old text and object name in place.
            if (data != null)
            {
                m_TextDate.text = GetDateTime(data.DateTime);
                name = $"date_{data.DateTime.ToShortDateString()}";
            }
        }

        #endregion
        
        #region Helpers

        private static string GetDateTime(DateTime dateTime)
        {
            // Both values are cut down to midnight, so the time of day never affects the
            // comparison.
            DateTime today = new DateTime(WebServices.ServerTime.Year,WebServices.ServerTime.Month,WebServices.ServerTime.Day);
            DateTime date = new DateTime(dateTime.Year,dateTime.Month,dateTime.Day);
            
            // Check if Today
            if (today == date)
            {
                return LocalisationKeys.Today.Localise();
            }
            
            // Check if Yesterday
            int difference = Mathf.CeilToInt((float)(today - date).TotalDays);
            // Days from the message to today: today the 10th and a message on the 7th gives 3, a
            // weekday name; future days give negatives and, like gaps over six, fall through to
            // the date format.
            if (difference == 1)
            {
                return LocalisationKeys.Yesterday.Localise();
            }
            
            // Check if in last week
            if (difference <= 6 && difference >= 2)
            {
                return Brivator.Localisation.GetText(dateTime.DayOfWeek.ToString());
            }
            
            // Just return date time
            return dateTime.ToString(Brivator.Localisation.DateFormat);
        }

        #endregion
    }
}
