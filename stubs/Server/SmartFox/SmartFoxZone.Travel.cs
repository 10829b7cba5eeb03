// Stand-in for the game's SmartFox zone "Life": what the travel screens read beyond the join (see
// SmartFoxZone.cs): the players' areas the web API keeps, listed in the scene list beside the zone's own.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        /// <summary>The ids of the players' areas the web API keeps (read at each scene list); null when there is none.</summary>
        public Func<IEnumerable<int>> AreaIdsSource { get; set; }

        /// <summary>The zone's own areas and the players' areas (read again, so their ratings show), by id.</summary>
        private IEnumerable<SfsArea> ListedAreas()
        {
            var players = (AreaIdsSource?.Invoke() ?? Enumerable.Empty<int>()).ToList();
            foreach (var id in players)
                FindArea(id);
            return m_Areas.Values.OrderBy(a => a.Id);
        }
    }
}
