/*
 * Holds the performance events, serialised under the JSON key "events", that IngestionRequest
 * posts.
 */
using System.Collections.Generic;
using JsonFx.Json;

namespace GARRAREX.Data.Analytics.Performance
{
	public class MetricData
	{
		[JsonName("events")]
		public List<ClientPerfEvent> Events = new List<ClientPerfEvent>();
		
		public MetricData() { }
	}
}
