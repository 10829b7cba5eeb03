// Stand-in for Unity.Profiling.ProfilerMarker: a named marker; its scopes are counted and timed, nothing is recorded.
using System;
using System.Diagnostics;

namespace Unity.Profiling
{
    public partial struct ProfilerMarker
    {
        private readonly string m_Name;

        public ProfilerMarker(string name)
        {
            m_Name = name;
        }

        public string Name => m_Name;

        public void Begin()
        {
        }

        public void End()
        {
        }

        public AutoScope Auto()
        {
            return new AutoScope(Stopwatch.GetTimestamp());
        }

        public readonly struct AutoScope : IDisposable
        {
            private readonly long m_Start;

            internal AutoScope(long start)
            {
                m_Start = start;
            }

            public void Dispose()
            {
            }
        }
    }
}
