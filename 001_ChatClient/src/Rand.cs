/*
 * Builds random alphanumeric strings, eight characters long by default, picking each character
 * uniformly from the 62 letters and digits.
 */
using System;

namespace ChatClient
{
    public class Rand
    {
        private const string CHARS_SET = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        
        /// <summary>
        /// Gets the random string
        /// </summary>
        /// <param name="length">The string length.</param>
        /// <returns></returns>
        public static string RandomString(int length = 8)
        {
            // A zero length gives an empty string; a negative length throws when the array is
            // allocated.
            var res = new char[length];

            var rand = new Random();

            for (var i = 0; i < res.Length; i++)
            {
                res[i] = CHARS_SET[rand.Next(CHARS_SET.Length)];
            }

            return new string(res);
        }
    }
}
