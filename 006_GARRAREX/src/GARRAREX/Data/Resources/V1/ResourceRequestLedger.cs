/*
 * Keeps a bounded history of resource requests as display-ready snapshots. Append copies what it
 * needs from a request into an Entry at the time of the call, so later changes to the request do
 * not show up. Once Limit is reached, Append drops the oldest entry. Each Entry pre-formats the
 * name, source, state, colours and a time of day, and GetSubtitle joins them into one rich-text
 * line.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GARRAREX.Utils;
using Cysharp.Text;

namespace GARRAREX.Data.Resources.V1
{
    public class ResourceRequestLedger
    {
        public readonly List<Entry> Entries;
        public readonly int Limit;

        public ResourceRequestLedger(int limit = 32)
        {
            Limit = limit;
            Entries = new List<Entry>(Limit);
        }

        public void Append(ResourceRequest request)
        {
            // The oldest entry sits at index 0; with the default limit of 32, the 33rd Append
            // removes the first entry before adding the new one.
            if (Entries.Count >= Limit)
            {
                Entries.RemoveAt(0);
            }
            Entries.Add(new Entry(request));
        }

        public struct Entry
        {
            public readonly string Filename;
            public readonly string ResourceType;
            public readonly int Version;
            public readonly string Source;
            public readonly string SourceColor;
            public readonly string State;
            public readonly string StateColor;
            public readonly string Timestamp;

            /// <summary>
            /// Reads m_URL, m_Type and m_Options from the request, so all three must be set before
            /// the request is logged.
            /// </summary>
            public Entry(ResourceRequest request)
            {
                var filePathStr = request.m_URL;
                var lastIndex = request.m_URL.LastIndexOf("/", StringComparison.Ordinal);
                // Only the part after the last slash is kept, so "a/b/c.bundle" becomes
                // "c.bundle". A URL with no slash, or whose only slash is its first character, is
                // kept whole.
                if (lastIndex > 0)
                {
                    filePathStr = request.m_URL.Substring(lastIndex + 1);
                }

                Filename = filePathStr;

                ResourceType = request.m_Type.Name;
                // -1 marks a request that has no version.
                Version = request.m_Options.HasVersion ? request.m_Options.Version : -1;

                // CDN is shown as "network"; every other source uses its enum name in lower case,
                // such as "app_cache".
                switch (request.m_Source)
                {
                    case ResourceRequest.Source.CDN:
                        Source = "network";
                        SourceColor = "red";
                        break;
                    case ResourceRequest.Source.APP_CACHE:
                        Source = request.m_Source.ToString().ToLower();
                        SourceColor = "green";
                        break;
                    case ResourceRequest.Source.HDD_CACHE:
                    case ResourceRequest.Source.RAM_CACHE:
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

                // FromUnixTimeMilliseconds yields a zero offset, so the recorded time of day is
                // UTC, down to milliseconds.
                Timestamp = DateTimeOffset
                    .FromUnixTimeMilliseconds(UnixTime.NowUTCMilliSeconds())
                    .ToString("HH:mm:ss.fff");
            }


            public string GetName()
            {
                return Filename;
            }

            public string GetSubtitle()
            {
                // Produces colour tags such as <color=green>COMPLETE</color>, for a UI that
                // renders rich-text markup.
                return ZString.Format("<color={0}>{1}</color> - <color={2}>{3}</color> - {4} - v{5} -- {6}", StateColor, State, SourceColor, Source, ResourceType, Version, Timestamp);
            }
        }
    }
}
