/*
 * Records which of six game tests and the demo to run, all off at construction, and answers two
 * questions about that choice.
 */
#region Using Directives


using Minotec.BenchmarkUtility;

#endregion

namespace UiCore.Code
{
    // TestSelection
    //
    // This class defines which tests that will be run as part of
    // a benchmark run.

    public class TestSelection
    {
        #region Construction

        public TestSelection()
        {
            GameTest1 = false;
            GameTest2 = false;
            GameTest3 = false;
            GameTest4 = false;
            GameTest5 = false;
            GameTest6 = false;
            Demo = false;
        }

        #endregion

        #region Public Members
        
        public bool GameTest1;
        public bool GameTest2;
        public bool GameTest3;
        public bool GameTest4;
        public bool GameTest5;
        public bool GameTest6;
        public bool Demo;

        /// <summary>
        /// Counts only the six game tests, so the demo is ignored: Demo alone gives false, while
        /// Demo plus GameTest1 gives true.
        /// </summary>
        public bool IsSingleTest()
        {
            int testCountRunning = 0;
            testCountRunning += GameTest1 ? 1 : 0;
            testCountRunning += GameTest2 ? 1 : 0;
            testCountRunning += GameTest3 ? 1 : 0;
            testCountRunning += GameTest4 ? 1 : 0;
            testCountRunning += GameTest5 ? 1 : 0;
            testCountRunning += GameTest6 ? 1 : 0;
            return testCountRunning == 1;
        }

        /// <summary>
        /// Unlike IsSingleTest, this includes the demo, so Demo alone gives true.
        /// </summary>
        public bool IsSomeSelected()
        {
            return GameTest1 || GameTest2 || GameTest3 || GameTest4 || GameTest5 || GameTest6 || Demo;
        }
        #endregion
    }
}
