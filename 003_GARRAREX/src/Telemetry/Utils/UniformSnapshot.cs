/*
 * Holds a sorted copy of sample values and computes min, max, mean, sample deviation and
 * interpolated quantiles from it. Sorting once in the constructor lets the min, max and quantile
 * reads index the array directly.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX.Telemetry.Utils
{
    /// <summary>
    /// A sorted copy of sampled values with their statistics. Empty, every statistic is 0.
    /// </summary>
    public sealed class UniformSnapshot
    {
        private readonly long[] m_Values;

        public UniformSnapshot(IEnumerable<long> lValues)
        {
            // Copying first means later changes to the source don't alter the snapshot.
            m_Values = new List<long>(lValues).ToArray();
            Array.Sort(m_Values);
        }

        public int Size()
        {
            return m_Values.Length;
        }

        public long GetMin()
        {
            return m_Values.Length == 0 ? 0 : m_Values[0];
        }

        public long GetMax()
        {
            return m_Values.Length == 0 ? 0 : m_Values[m_Values.Length - 1];
        }

        public double GetMean()
        {
            if (m_Values.Length == 0)
            {
                return 0;
            }
            double lSum = 0;
            foreach (long lValue in m_Values)
            {
                lSum += lValue;
            }
            return lSum / m_Values.Length;
        }

        /// <summary>
        /// The sample standard deviation.
        /// </summary>
        public double GetStdDev()
        {
            // With a single value the n - 1 divisor would be zero, so 0 is returned.
            if (m_Values.Length <= 1)
            {
                return 0;
            }
            double lMean = GetMean();
            double lSum = 0;
            foreach (long lValue in m_Values)
            {
                lSum += (lValue - lMean) * (lValue - lMean);
            }
            // Divides by n - 1: for 2 and 4 the mean is 3 and the squared deviations sum to 2,
            // giving sqrt(2), about 1.41.
            return Math.Sqrt(lSum / (m_Values.Length - 1));
        }

        /// <summary>
        /// The value at the quantile (0 to 1), interpolated between neighbours.
        /// </summary>
        public double GetValue(double lQuantile)
        {
            if (m_Values.Length == 0)
            {
                return 0;
            }
            // The position is 1-based over n + 1 slots. For 10, 20, 30, 40 and quantile 0.5 it is
            // 2.5, so the result is 20 + 0.5 × (30 − 20) = 25.
            double lPosition = lQuantile * (m_Values.Length + 1);
            // Positions below the first slot clamp to the minimum: quantile 0.1 of four values
            // gives position 0.5 and returns 10.
            if (lPosition < 1)
            {
                return m_Values[0];
            }
            // Positions at or past the last slot clamp to the maximum.
            if (lPosition >= m_Values.Length)
            {
                return m_Values[m_Values.Length - 1];
            }
            double lLower = m_Values[(int)lPosition - 1];
            double lUpper = m_Values[(int)lPosition];
            return lLower + (lPosition - Math.Floor(lPosition)) * (lUpper - lLower);
        }
    }
}
