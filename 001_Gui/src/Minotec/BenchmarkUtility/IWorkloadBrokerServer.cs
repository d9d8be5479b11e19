using System.IO;

namespace Minotec.BenchmarkUtility
{
	public interface IWorkloadBrokerServer
	{
		// start listening the input and sending to output

		void Start(IWorkload workload, TextReader input, TextWriter output);
		/// <summary>
		/// Same as above, but it drives an IWorkloadContent instead of an IWorkload.
		/// </summary>
		void Start(IWorkloadContent workloadContent, TextReader input, TextWriter output);
	}
}
