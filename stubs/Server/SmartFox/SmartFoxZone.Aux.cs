// Stand-in for the game's SmartFox zone "Life": an area's aux data, the named values the room keeps beside its scene
// (the room music's sync point under "avabeats"). "aux" ({"id": area}) answers the area's values ("d"); "saux"
// ({"id": area, "f": field, "v": value, "b": broadcast}) sets one, from the area's owner only, and with "b" sends it
// at once to the others in his room as an "aux" answer holding that field. The settings' "SmartFox:Aux:AREA:FIELD"
// give an area its first values (EvleNo's "text" first person, "avtune" size/speed, "action" free camera, …).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        /// <summary>Each area's aux values, by area id.</summary>
        private readonly Dictionary<int, JsonObject> m_AuxData = new();

        /// <summary>The area's aux values as they are now (a copy; empty when none was set).</summary>
        public JsonObject AuxData(int areaId)
        {
            lock (m_AuxData)
            {
                return m_AuxData.TryGetValue(areaId, out var values) ? (JsonObject)values.DeepClone() : new JsonObject();
            }
        }

        /// <summary>Sets one of the area's values.</summary>
        public void SetAuxData(int areaId, string field, JsonNode value)
        {
            lock (m_AuxData)
            {
                if (!m_AuxData.TryGetValue(areaId, out var values))
                    m_AuxData[areaId] = values = new JsonObject();
                values[field] = value;
            }
        }

        /// <summary>"aux": the asked area's values.</summary>
        private void AnswerAux(SfsUser user, JsonObject data)
        {
            int areaId = (int?)data["id"] ?? -1;
            Reply(user, new JsonObject { ["r"] = "aux", ["id"] = areaId, ["d"] = AuxData(areaId) });
        }

        /// <summary>"saux": the area's owner sets one value; broadcast, the others in his room get it.</summary>
        private void SetAux(SfsUser user, JsonObject data)
        {
            int areaId = (int?)data["id"] ?? -1;
            string field = (string)data["f"];
            if (string.IsNullOrEmpty(field) || !m_Areas.TryGetValue(areaId, out var area) || area.Owner != user.Name)
                return;
            JsonNode value = data["v"]?.DeepClone();
            SetAuxData(areaId, field, value);
            if ((bool?)data["b"] == true && user.Room?.Area == area)
            {
                foreach (var member in user.Room.Users.Where(m => m != user))
                    Reply(member, new JsonObject { ["r"] = "aux", ["id"] = areaId, ["d"] = new JsonObject { [field] = value?.DeepClone() } });
            }
        }
    }
}
