/*
 * Per-currency flags for the insufficient popup, plus a loosely typed NoItem map.
 */
using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses
{
    public class InsufficientPopup
    {
        public bool CrownsEnabled;
        public bool CoinsEnabled;
        public bool GemsEnabled;
        public Dictionary<string, object> NoItem;
    }
}
