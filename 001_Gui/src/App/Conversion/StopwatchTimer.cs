/*
 * Times an interval with both Stopwatch and the UTC clock so the two can be compared.
 */
using System;
using System.Diagnostics;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    class StopwatchTimer : ITimer
    {
        Stopwatch m_stopwatch; // Measured

        long m_utcStart;
        long m_utcStop;

        public StopwatchTimer()
        {   
            m_stopwatch = new Stopwatch();
        }

        public void Start()
        {
            m_stopwatch.Reset();
            m_stopwatch.Start();
            m_utcStart = DateTime.UtcNow.Ticks;
        }

        public void Stop()
        {
            m_stopwatch.Stop();
            m_utcStop = DateTime.UtcNow.Ticks;
        }

        public long Elapsed()
        {
            // In milliseconds: 25,000,000 ticks at a frequency of 10,000,000 give 2500.
            return (1000 * m_stopwatch.ElapsedTicks) / Stopwatch.Frequency; 
        }

        public double GetDeviation()
        {
            // UTC ticks per stopwatch millisecond; 2.5 s on both clocks gives 25,000,000 / 2500 =
            // 10,000.
            return (double)(m_utcStop - m_utcStart) / Elapsed();
        }
    }
}
