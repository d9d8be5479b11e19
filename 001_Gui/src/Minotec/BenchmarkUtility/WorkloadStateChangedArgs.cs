/*
 * Carries a WorkloadState to StateChanged handlers; the workload State setters create one holding
 * the state just assigned.
 */
using System;

namespace Minotec.BenchmarkUtility
{
    public class WorkloadStateChangedArgs : EventArgs
    {
        private WorkloadState m_state;

        public WorkloadStateChangedArgs(WorkloadState state)
        {
            m_state = state;
        }

        public WorkloadState State
        {
            get { return m_state; }
            set { m_state = value; }
        }
    }
}
