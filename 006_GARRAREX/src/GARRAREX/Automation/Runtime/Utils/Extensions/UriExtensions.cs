/*
 * Extracts name=value pairs from a URI's path and query into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GARRAREX.Automation.Runtime.Utils.Extensions
{
  public static class UriExtensions
  {
    /// <summary>
    /// A name starts with a word character and may contain dots, and a value runs to the next ? or
    /// &amp;. So "/x?a=1&amp;b.c=2" gives a="1" and "b.c"="2", while "a=" with no value is skipped.
    /// Values are not URL-decoded.
    /// </summary>
    private static readonly Regex _regex = new Regex(@"[?&](\w[\w.]*)=([^?&]+)");

    public static IReadOnlyDictionary<string, string> ParseQueryString(this Uri uri)
    {
      Match match = _regex.Match(uri.PathAndQuery);

      Dictionary<string, string> paramaters = new Dictionary<string, string>();

      while (match.Success)
      {
        // A repeated name makes Dictionary.Add throw ArgumentException.
        paramaters.Add(match.Groups[1].Value, match.Groups[2].Value);
        match = match.NextMatch();
      }

      return paramaters;
    }
  }
}
