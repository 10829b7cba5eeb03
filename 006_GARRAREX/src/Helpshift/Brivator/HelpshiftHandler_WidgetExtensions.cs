/*
 * Adds Helpshift custom issue fields to a dictionary, each stored under its field name as a nested
 * map with "type" and "value" entries. This is the shape the widget handler passes as Cifs. Every
 * helper ignores a null dictionary and uses Dictionary.Add, so adding a key twice throws
 * ArgumentException. Values are converted by type: dates to Unix milliseconds, numbers to
 * invariant-culture strings, booleans kept as bool, and strings kept as-is within their length
 * limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GARRAREX.Utils;

namespace Helpshift.Brivator
{
    public static class HelpshiftHandler_WidgetExtensions
    {
        public static void AddIssueFieldDate(this Dictionary<string, object> dictionary, string key, DateTime dateTime)
        {
            if (dictionary != null)
            {
                // The value is a long of milliseconds, not a formatted string, under type "date".
                long dateTimeAsMilliseconds = UnixTime.DateTimeUTCToMilliSeconds(dateTime);
                var value = new Dictionary<string, object>
                {
                    { "type", "date" },
                    {  "value", dateTimeAsMilliseconds }
                };

                dictionary.Add(key, value);
            }
        }

        public static void AddIssueFieldNumber(this Dictionary<string, object> dictionary, string key, int number)
        {
            if (dictionary != null)
            {
                // Example: 42 is stored as {"type":"number","value":"42"}; the number is kept as a
                // string, not an int.
                var value = new Dictionary<string, object>
                {
                    { "type", "number" },
                    { "value", number.ToString(CultureInfo.InvariantCulture) }
                };

                dictionary.Add(key, value);
            }
        }

        public static void AddIssueFieldNumber(this Dictionary<string, object> dictionary, string key, float number)
        {
            if (dictionary != null)
            {
                // The ".00" format always gives two decimals: 2.5f becomes "2.50" and 3.456f
                // becomes "3.46".
                var value = new Dictionary<string, object>
                {
                    { "type", "number" },
                    { "value", number.ToString(".00", CultureInfo.InvariantCulture) }
                };

                dictionary.Add(key, value);
            }
        }

        public static void AddIssueFieldSingleLineString(this Dictionary<string, object> dictionary, string key, string singleLine)
        {
            // Step 1: check if string exceeds maximum allowable length for singleline
            const int Helpshift_max_characters = 255;
            // A string over 255 characters is dropped without error, so its key is simply absent.
            // singleLine must not be null, because its Length is read whenever the dictionary is
            // non-null.
            if (dictionary != null && singleLine.Length <= Helpshift_max_characters)
            {
                var value = new Dictionary<string, object>
                {
                    { "type", "singleline" },
                    { "value", singleLine }
                };

                dictionary.Add(key, value);
            }
        }

        public static void AddIssueFieldMultiLineString(this Dictionary<string, object> dictionary, string key, string multiLine)
        {
            // Step 1: check if string exceeds maximum allowable length for multiline
            const int Helpshift_max_ML_characters = 100000;
            // Same rule as the single-line helper, with a 100000-character limit and type
            // "multiline".
            if (dictionary != null && multiLine.Length <= Helpshift_max_ML_characters)
            {
                var value = new Dictionary<string, object>
                {
                    { "type", "multiline" },
                    { "value", multiLine }
                };

                dictionary.Add(key, value);
            }
        }

        public static void AddIssueFieldBool(this Dictionary<string, object> dictionary, string key, bool boolean)
        {
            if (dictionary != null)
            {
                // Unlike the number helpers, the value stays a bool under type "checkbox".
                var value = new Dictionary<string, object>
                {
                    { "type", "checkbox" },
                    { "value", boolean }
                };

                dictionary.Add(key, value);
            }
        }

        public static void AddIssueFieldDropDown(this Dictionary<string, object> dictionary, string key, string dropDownValue)
        {
            if (dictionary != null)
            {
                // The value is stored with no length check, under type "dropdown".
                var value = new Dictionary<string, object>
                {
                    { "type", "dropdown" },
                    { "value", dropDownValue }
                };
                dictionary.Add(key, value);
            }
        }
    }
}
