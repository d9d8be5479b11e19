/*
 * Creates the concrete App.Conversion implementations behind the BenchmarkUtility interfaces, so
 * callers depend only on the interfaces. Every method returns a new instance, and none is cached.
 */
namespace Minotec.BenchmarkUtility
{
    public class BenchmarkUtilityFactory
    {
        public static IBenchmarkRun CreateBenchmarkRun()
        {
            // BenchmarkRun's constructor is internal, so code outside its assembly gets a run
            // here.
            return new App.Conversion.BenchmarkRun();
        }

        public static IWorkload CreateWorkload()
        {
            // BenchmarkRun calls this for each engine it starts; a stay-alive workload gets an
            // engine only once per tag in a run.
            return new App.Conversion.ProcessWorkload();
        }

        public static ISettingsParser CreateSettingsParser()
        {
            return new App.Conversion.SettingsParser();
        }

        public static IWorkloadBrokerServer CreateWorkloadBrokerServer()
        {
            return new App.Conversion.WorkloadBrokerServer();
        }

        public static ITimer CreateTimer()
        {
            return new App.Conversion.StopwatchTimer();
        }

        public static IResultBuilder CreateResultBuilder()
        {
            return new App.Conversion.ResultBuilder();
        }

        public static IWorkloadResultBuilder CreateWorkloadResultBuilder()
        {
            return new App.Conversion.WorkloadResultBuilder();
        }

        public static IArchiveReader CreateArchiveReader()
        {
            return new App.Conversion.ArchiveReader();
        }

        public static ISystemInfo CreateSystemInfo()
        {
            // The default system info is the SystemInfoProvider variant from CreateSystemInfo2;
            // CreateSystemInfo1 gives the SystemInfoBasic one.
            return CreateSystemInfo2();
        }

        public static ISystemInfo CreateSystemInfo1()
        {
            return new App.Conversion.SystemInfoBasic();
        }

        public static ISystemInfo CreateSystemInfo2()
        {
            return new App.Conversion.SystemInfoProvider();
        }

        public static IFileChecksumCalculator CreateFileChecksumCalculator()
        {
            return new App.Conversion.FileChecksumCalculator();
        }

        public static IResultPackage CreateResultPackage()
        {
            return new App.Conversion.ResultPackage();
        }

        public static IResultExporter CreateResultExporter()
        {
            return new App.Conversion.ResultExporter();
        }

        public static IApplicationInfoBuilder CreateApplicationInfoBuilder()
        {
            return new App.Conversion.ApplicationInfoBuilder();
        }
    }
}
