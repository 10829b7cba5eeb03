/*
 * Keeps a bounded, oldest-first log of resource request snapshots for display. Append copies a
 * request's file name, handler type name, version, cache source, state and time of day into a
 * read-only Entry, and drops the oldest entry once Limit is reached. GetSubtitle formats these
 * fields with color tags chosen from the source and the state.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Caching.V2;
using GARRAREX.Utils;

namespace GARRAREX.Data.Resources.V2
{
    using Entry = ResourceRequestLedger.Entry;

    public class ResourceRequestLedger
    {
        public readonly int Limit;
        public readonly List<Entry> Entries;

        public ResourceRequestLedger(int limit = 32)
        {
            Limit = limit;
            // Capacity is preallocated to Limit, since the count never grows past it.
            Entries = new List<Entry>(Limit);
        }

        public void Append(ResourceRequest request)
        {
            // Eviction happens before adding. With the default 32, the 33rd Append first removes
            // index 0, shifting the others down.
            if (Entries.Count >= Limit)
                Entries.RemoveAt(0);
            Entries.Add(new Entry(request));
        }

        public struct Entry
        {
            /// <summary>
            /// The values are copied when Append runs, so later changes to the request do not show
            /// in the entry.
            /// </summary>
            public Entry(ResourceRequest request)
            {
                var filename = request.m_URL;
                var lastIndex = request.m_URL.LastIndexOf("/", StringComparison.Ordinal);
                // Keeps the text after the last slash. "a/b/c.bundle" gives "c.bundle"; a URL with
                // no slash, or only a leading one such as "/x", is kept whole.
                if (lastIndex > 0) filename = request.m_URL.Substring(lastIndex + 1);
                Filename = filename;

                ResourceType = ResourceUtils.ResourceHandlerIdxToTypename(request.m_ResourceTypeIdx);
                // -1 marks a request without a version.
                Version = request.m_Options.HasVersion ? request.m_Options.Version : -1;

				switch (request.m_Source)
				{
					case ICache.Source.NETWORK:
						Source = "network";
						SourceColor = "red";
						break;
					case ICache.Source.INDB:
						Source = request.m_Source.ToString().ToLower();
						SourceColor = "green";
						break;
					default:
                        Source = request.m_Source.ToString().ToLower();
						SourceColor = "yellow";
						break;
				}

				State = request.m_State.ToString();
				switch (request.m_State)
                {
                    case ResourceRequest.State.FAILED:
                        StateColor = "red";
                        break;
                    case ResourceRequest.State.COMPLETE:
                        StateColor = "green";
                        break;
                    case ResourceRequest.State.CANCELLED:
                        StateColor = "yellow";
                        break;
                    default:
                        StateColor = "blue";
                        break;
                }

                // FromUnixTimeMilliseconds gives a zero offset, so this is the UTC time of day,
                // e.g. "14:03:07.125".
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(UnixTime.NowUTCMilliSeconds()).ToString("HH:mm:ss.fff");
            }

            public readonly string Filename;
            public readonly string ResourceType;
            public readonly int Version;
            public readonly string Source;
            public readonly string SourceColor;
            public readonly string State;
            public readonly string StateColor;
            public readonly string Timestamp;
            
            public string GetName()
            {
                return Filename;
            }

            public string GetSubtitle()
            {
                // Renders, for example, "<color=green>COMPLETE</color> -
                // <color=red>network</color> - TypeName - v-1 -- 14:03:07.125".
                return Cysharp.Text.ZString.Format("<color={0}>{1}</color> - <color={2}>{3}</color> - {4} - v{5} -- {6}", StateColor, State, SourceColor, Source, ResourceType, Version, Timestamp);
            }
        }
    }
}
