/*
 * Reads fields from a reply dictionary, so callers get typed values or a fallback instead of raw
 * objects. TryRead hands out a token only when the status entry matches one fixed string.
 * IsPending and TryReadCode test the status against a second string, and TryReadCode also pulls a
 * code, a pairing value, two clamped durations and a URL. Seconds and Text are the shared helpers
 * that bound numbers and string lengths, and Countdown formats a duration. Message picks a display
 * message from a list. Nothing is stored between calls.
 */
namespace Valmetix
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public static class BootstrapReply
    {
        /// <summary>
        /// Gives false and a null token unless the body exists, its status entry is a string
        /// exactly equal to one fixed value, jwt and session are both non-blank, and the candidate
        /// entry is a non-blank string. jwt and session are only checked here, never read further.
        /// </summary>
        public static bool TryRead(Dictionary<string, object> body, string jwt, string session, out string token)
        {
            token = null;
            object status;
            object candidate;
            // `as string` turns a non-string status into null, so the equality test fails rather
            // than throwing.
            if (body == null || !body.TryGetValue(__jb_protection._d("", 4438, 96), out status) || (status as string) != __jb_protection._d("", 9475, 97) || string.IsNullOrWhiteSpace(jwt) || string.IsNullOrWhiteSpace(session) || !body.TryGetValue(__jb_protection._d("", 16458, 98), out candidate) || string.IsNullOrWhiteSpace(candidate as string))
            {
                return false;
            }
            token = (string)candidate;
            return true;
        }

        public static bool IsPending(Dictionary<string, object> body)
        {
            object status;
            return body != null && body.TryGetValue(__jb_protection._d("", 4438, 96), out status) && (status as string) == __jb_protection._d("", 10229, 99);
        }

        /// <summary>
        /// Every out value is assigned before the pending check. So seconds, poll and url hold
        /// usable values even when the method returns false, while code and pairing are nulled.
        /// Example: seconds missing gives 300, 5000 gives 900, and a poll of 0.5 gives 1.
        /// </summary>
        public static bool TryReadCode(Dictionary<string, object> body, out string code, out string pairing, out float seconds, out float poll, out string url)
        {
            code = Text(body, __jb_protection._d("", 23517, 100), 16);
            pairing = Text(body, __jb_protection._d("", 18331, 101), 200);
            seconds = Seconds(body, __jb_protection._d("", 48952, 93), 300f, 1f, 900f);
            poll = Seconds(body, __jb_protection._d("", 1456, 94), 3f, 1f, 30f);
            url = Text(body, __jb_protection._d("", 998, 102), 300);
            // A URL without the fixed prefix (checked ordinally, case-sensitive) is blanked to an
            // empty string, not rejected.
            if (url == null || !url.StartsWith(__jb_protection._d("", 7527, 103), StringComparison.Ordinal))
            {
                url = "";
            }
            if (!IsPending(body) || code == null || pairing == null)
            {
                code = null;
                pairing = null;
                return false;
            }
            return true;
        }

        public static float Seconds(Dictionary<string, object> body, string key, float fallback, float low, float high)
        {
            object value;
            if (body == null || !body.TryGetValue(key, out value) || value == null || value is string || value is bool)
            {
                return fallback;
            }
            try
            {
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return double.IsNaN(number) ? fallback : (float)Math.Min((double)high, Math.Max((double)low, number));
            }
            catch (Exception) { }
            return fallback;
        }

        public static string Countdown(float seconds)
        {
            // Negative input counts as zero and fractions round up, so 125.4 becomes 126, which
            // splits into 2 minutes and 6 seconds before formatting.
            int rounded = (int)Math.Ceiling(Math.Max(0f, seconds));
            return (rounded / 60).ToString(CultureInfo.InvariantCulture) + __jb_protection._d("", 10012, 104) + (rounded % 60).ToString(__jb_protection._d("", 63594, 105), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the first item in the list entry that is a dictionary holding a non-blank
        /// string, cut to 180 characters. Items of any other type are skipped, and a string entry
        /// enumerates as characters, so it is skipped too. Without a match the fixed fallback text
        /// is returned.
        /// </summary>
        public static string Message(Dictionary<string, object> body)
        {
            object raw;
            if (body != null && body.TryGetValue(__jb_protection._d("", 37879, 106), out raw) && raw is System.Collections.IEnumerable messages)
            {
                foreach (object item in messages)
                {
                    Dictionary<string, object> message = item as Dictionary<string, object>;
                    object fallback;
                    string value;
                    if (message != null && message.TryGetValue(__jb_protection._d("", 33908, 107), out fallback) && (value = fallback as string) != null && !string.IsNullOrWhiteSpace(value))
                    {
                        return value.Length > 180 ? value.Substring(0, 180) : value;
                    }
                }
            }
            return __jb_protection._d("", 26898, 108);
        }

        /// <summary>
        /// The length limit is checked before trimming, so surrounding whitespace counts toward it.
        /// Missing, non-string, blank or overlong values all give null.
        /// </summary>
        private static string Text(Dictionary<string, object> body, string key, int longest)
        {
            object raw;
            string text;
            return body != null && body.TryGetValue(key, out raw) && (text = raw as string) != null && !string.IsNullOrWhiteSpace(text) && text.Length <= longest ? text.Trim() : null;
        }
    }
}
