/*
 * Turns nested keyframe data into a per-property table. Each outer entry that holds a dictionary
 * is copied, then regrouped so that Data[innerKey][outerKey] holds the value.
 */
using System.Collections.Generic;

namespace Homebrew.Animations
{
    public class KeyFrameData
    {
        private Dictionary<string, Dictionary<string, object>> m_Data = new Dictionary<string, Dictionary<string, object>>();
        public Dictionary<string, Dictionary<string, object>> Data { get { return m_Data; } }
        public string ID = "";

        public void ParseData(Dictionary<string, object> data)
        {
            // A missing ID key throws KeyNotFoundException before anything is parsed.
            ID = data["ID"].ToString();

            Dictionary<string, Dictionary<string, object>> joint = new Dictionary<string, Dictionary<string, object>>();
            foreach (var keyVal in data)
            {
                Dictionary<string, object> keyValue = new Dictionary<string, object>();
                // Only values whose runtime type is exactly Dictionary<string, object> are taken;
                // ID and other scalars are skipped, and a null value throws.
                if (keyVal.Value.GetType() == typeof(Dictionary<string, object>))
                {
                    foreach (var val in (Dictionary<string, object>)keyVal.Value)
                    {
                        keyValue.Add(val.Key, val.Value);                        
                    }
                    joint.Add(keyVal.Key, keyValue);
                }
            }

            // For example, {k1: {x: 1, y: 2}, k2: {x: 3}} gives Data[x] = {k1: 1, k2: 3} and
            // Data[y] = {k1: 2}. m_Data persists, so parsing the same keys again throws on the
            // duplicate Add.
            foreach (var key in joint)
            {
                foreach (var para in key.Value)
                {
                    Dictionary<string, object> parsed = new Dictionary<string, object>();
                    if (!m_Data.ContainsKey(para.Key))
                    {
                        m_Data.Add(para.Key, parsed);
                    }
                    parsed = m_Data[para.Key];
                    parsed.Add(key.Key, para.Value);
                }
            }

        }
    }
}
