// Stand-in for the benchmark's native test engines (the binaries that a workload's Bin setting
// names: hr, perf, extreme). It is not a renderer: it serves the workload protocol on its
// standard input and output with the project's own WorkloadBrokerServer, and for each frame it
// does real timed work, filling a frame buffer of the size the settings give, then reports the
// measured frames per second through the project's WorkloadResultBuilder.
//
// Settings it reads: FrameCount (frames per work step, default 30), Width and Height (frame
// buffer, default 320 x 240), WorkExtraFrames (frames shown after entering work extra,
// default 0) and FailStep (SingleInit, Init, Work or Deinit: that step reports an error).
using System;
using System.Diagnostics;
using Minotec.BenchmarkUtility;

namespace TestEngine
{
    internal class Program
    {
        private static void Main()
        {
            BenchmarkUtilityFactory.CreateWorkloadBrokerServer().Start(new EngineContent(), Console.In, Console.Out);
            // The protocol has ended: exit now rather than wait on idle pool threads, which Mono
            // at times does for many seconds.
            Environment.Exit(0);
        }
    }

    internal class EngineContent : IWorkloadContent
    {
        private ISettingsParser m_settings;
        private IWorkloadResultBuilder m_results = BenchmarkUtilityFactory.CreateWorkloadResultBuilder();
        // Cleared by SingleInit and Init, not by Work: a cancel that arrives before the work
        // starts still cancels it.
        private volatile bool m_cancel;
        private int[] m_frameBuffer;

        public event EventHandler EnterWorkExtra;

        public void Settings(ISettingsParser settings)
        {
            m_settings = settings;
        }

        private bool Fails(string step)
        {
            return m_settings != null && m_settings.GetValue("FailStep") == step;
        }

        private WorkloadContentResult Step(string step)
        {
            if (m_cancel)
                return WorkloadContentResult.Cancel;
            return Fails(step) ? WorkloadContentResult.Error : WorkloadContentResult.OK;
        }

        public WorkloadContentResult SingleInit()
        {
            m_cancel = false;
            return Step("SingleInit");
        }

        public WorkloadContentResult Init()
        {
            m_cancel = false;
            long width = m_settings.GetLongValue("Width", 320);
            long height = m_settings.GetLongValue("Height", 240);
            m_frameBuffer = new int[width * height];
            return Step("Init");
        }

        public WorkloadContentResult Work()
        {
            if (Fails("Work"))
                return WorkloadContentResult.Error;

            long frames = m_settings.GetLongValue("FrameCount", 30);
            m_results.Clear();
            m_results.AddQuantity("FrameTime", "Time to draw one frame");
            Stopwatch frameClock = Stopwatch.StartNew();
            for (long frame = 0; frame < frames; ++frame)
            {
                if (m_cancel)
                    return WorkloadContentResult.Cancel;
                long begin = frameClock.ElapsedTicks;
                DrawFrame(frame);
                m_results.Log("FrameTime", "ms", frameClock.ElapsedMilliseconds, (frameClock.ElapsedTicks - begin) * 1000.0 / Stopwatch.Frequency);
            }

            double seconds = Math.Max(frameClock.ElapsedTicks, 1) / (double)Stopwatch.Frequency;
            m_results.AddPrimaryResult("FramesPerSecond", "fps", frames / seconds);
            m_results.AddSecondaryResultValue("Frames", "frames", frames);
            m_results.AddSecondaryResultValue("Duration", "ms", seconds * 1000.0);

            long extraFrames = m_settings.GetLongValue("WorkExtraFrames", 0);
            if (extraFrames > 0)
            {
                if (EnterWorkExtra != null)
                    EnterWorkExtra(this, EventArgs.Empty);
                for (long frame = 0; frame < extraFrames && !m_cancel; ++frame)
                    DrawFrame(frame);
            }
            return m_cancel ? WorkloadContentResult.Cancel : WorkloadContentResult.OK;
        }

        /// <summary>
        /// Shades every pixel of the frame buffer from its position and the frame number.
        /// </summary>
        private void DrawFrame(long frame)
        {
            for (int i = 0; i < m_frameBuffer.Length; ++i)
                m_frameBuffer[i] = (int)((i * 2654435761L + frame * 40503L) >> 8) | unchecked((int)0xFF000000);
        }

        public void Finish()
        {
        }

        public bool Deinit()
        {
            m_frameBuffer = null;
            return !Fails("Deinit");
        }

        public void Cancel()
        {
            m_cancel = true;
        }

        public string Results()
        {
            return m_results.GetResults() == null ? "" : m_results.GetXMLString();
        }

        public void Cleanup()
        {
            m_frameBuffer = null;
        }
    }
}
