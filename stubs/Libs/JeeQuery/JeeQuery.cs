// Stand-in for JeeQuery (the outside JSON query engine that 007's JeeQueryTest screen tests): evaluates path
// expressions on the input — "." (the whole input), ".a.b", ".list[0]", "[1]", ".a[\"odd key\"]" — and returns the
// result as compact JSON text; a path that leads nowhere gives "null", an expression it can't read gives null.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class JeeQuery
{
    public static string Do(string expression, Dictionary<string, object> input)
    {
        if (expression == null) return null;
        object current = input;
        string exp = expression.Trim();
        int i = 0;
        if (exp == ".") return JsonConvert.SerializeObject(current);
        while (i < exp.Length)
        {
            char c = exp[i];
            if (c == '.')
            {
                i++;
                int start = i;
                while (i < exp.Length && exp[i] != '.' && exp[i] != '[') i++;
                if (i == start) return null;
                current = Member(current, exp.Substring(start, i - start));
            }
            else if (c == '[')
            {
                int close = exp.IndexOf(']', i);
                if (close < 0) return null;
                string inside = exp.Substring(i + 1, close - i - 1).Trim();
                i = close + 1;
                if (inside.Length >= 2 && inside[0] == '"' && inside[inside.Length - 1] == '"')
                {
                    current = Member(current, inside.Substring(1, inside.Length - 2));
                }
                else if (int.TryParse(inside, out int index))
                {
                    var list = current as IList;
                    if (list != null && index < 0) index += list.Count;
                    current = list != null && index >= 0 && index < list.Count ? list[index] : null;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        return JsonConvert.SerializeObject(current);
    }

    static object Member(object current, string key)
    {
        var dict = current as IDictionary<string, object>;
        return dict != null && dict.TryGetValue(key, out object v) ? v : null;
    }
}
