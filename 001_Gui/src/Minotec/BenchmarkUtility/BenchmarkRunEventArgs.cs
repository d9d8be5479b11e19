/*
 * Event data for a benchmark run. The Type tells which phase began or ended, or marks a cancel, an
 * error or a workload result. The fields give the set and workload names, zero-based set and
 * repeat indices with their totals, and a message for errors.
 */
using System;

namespace Minotec.BenchmarkUtility
{
    public class BenchmarkRunEventArgs : EventArgs
    {
        public enum Type
        {
            BeginBenchmark,
            EndBenchmark,
            BeginSet,
            EndSet,
            BeginSetInit,
            EndSetInit,
            BeginSetWork,
            EndSetWork,
            BeginSetDeinit,
            EndSetDeinit,
            Cancel,
            Error,
            BeginWorkloadSingleInit,
            EndWorkloadSingleInit,
            BeginWorkloadInit,
            EndWorkloadInit,
            BeginWorkloadWork,
            BeginWorkloadWorkExtra,
            EndWorkloadWork,
            BeginWorkloadDeinit,
            EndWorkloadDeinit,
            WorkloadResult,
        }

        public Type m_Type;
        public string m_Set;
        public string m_Workload;
        public int m_SetIndex;
        public int m_TotalSets;
        public int m_RepeatIndex;
        public int m_TotalRepeats;
        public string m_Message;

        /// <summary>
        /// Resets every field except m_Type, which BenchmarkRun.Raise sets right after.
        /// </summary>
        public void Clear()
        {
            m_Set = "";
            m_Workload = "";
            m_SetIndex = 0;
            m_TotalSets = 0;
            m_RepeatIndex = 0;
            m_TotalRepeats = 0;
            m_Message = "";
        }
    }
}
