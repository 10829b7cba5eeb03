/*
 * Matches text against a pattern in which ? stands for one character and * for any run of
 * characters, ignoring case.
 */
using System;
using System.Text.RegularExpressions;

namespace GARRAREX.Automation.Runtime.Utils
{
  public class WildcardPattern
  {
    private Regex regex;

    public WildcardPattern(string pattern)
    {
      // Escaping first keeps other regex characters literal; the escaped \? and \* then become .
      // and .*. The anchors force a whole-string match, so "ab*" matches "ABxyz" but not "xab",
      // and Singleline lets the wildcards span newlines.
      pattern = "^" + Regex.Escape(pattern).Replace("\\?", ".").Replace("\\*", ".*") + "$";

      regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
    }

    public bool IsMatch(string text)
    {
      return regex.IsMatch(text);
    }
  }
}
