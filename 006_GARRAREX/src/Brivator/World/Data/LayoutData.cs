using System.Collections.Generic;

namespace Brivator.World.Data
{
    /// <summary>An area's saved layout (its placed objects and painted surfaces by room), as one document.</summary>
    public class LayoutData
    {
        public Dictionary<string, object> data = new Dictionary<string, object>();
    }
}
