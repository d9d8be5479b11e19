using System;
using System.Linq;

namespace Minotec.BenchmarkUtility
{
	/// <summary>
	/// Exception for system information.
	/// </summary>
	public class SystemInfoException : Exception
	{
		/// <summary>
		/// SystemInfoProvider throws this with a resource message in three cases: a getter or
		/// Collect is called before initialization succeeds, a name or memory getter is called
		/// before a collection completes, or Collect is called while a collection is running. Init
		/// also throws it when the component fails to initialize.
		/// </summary>
		public SystemInfoException(String message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Interface for System Information module.
	/// </summary>
	public interface ISystemInfo
	{
		/// <summary>
		/// Initialize the SI module from spawned thread. Note that this will take a period of time.
		/// </summary>
		void Init();

		/// <summary>
		/// Deinitializes the object.
		/// </summary>
		void Deinit();

		/// <summary>
		/// Start collecting the information.
		/// </summary>
		void Collect();

		/// <summary>
		/// Check if the SI is still collecting.
		/// </summary>
		bool Collecting { get; }

		/// <summary>
		/// Initialize the SI module.
		/// </summary>
		/// <param name="tryElevate">
		/// True if it is ok for the module to ask the user for elevation.
		/// </param>
		void Init(bool tryElevate);

		/// <summary>
		/// Gets the SI information in xml form.
		/// </summary>
		/// <returns>
		/// XML string in SI format.
		/// </returns>
		/// <throws>SystemInfoException</throws>
		string GetXML();

		/// <summary>
		/// Gets the SI information in styled xml form.
		/// </summary>
		/// <param name="style">Complete path for XSL style sheet</param>
		/// <returns>
		/// XML string in SI format.
		/// </returns>
		/// <throws>SystemInfoException</throws>
		string GetStyledXML(string style); 

		/// <summary>
		/// Gets the number of GPU's.
		/// </summary>
		/// <returns>The number of GPUs.</returns>
		int GetMultiGPUCount();

		/// <summary>
		/// Gets the CPU name.
		/// 
		/// </summary>
		/// <returns>Name of the CPU as a string.</returns>
		/// <throws>SystemInfoException</throws>
		string GetCPUName();

		/// <summary>
		/// Gets the GPU name.
		/// </summary>
		/// <returns>Name of the GPU.</returns>
		/// <throws>SystemInfoException</throws>
		string GetGPUName();

		/// <summary>
		/// Gets the name of the OS.
		/// </summary>
		/// <returns>Name of the OS as string.</returns>
		/// <throws>SystemInfoException</throws>
		string GetOperatingSystem();

		/// <summary>
		/// Gets the amount of memory in MBs.
		/// </summary>
		/// <returns>Amount of memory in MB.</returns>
		/// <throws>SystemInfoException</throws>
		ulong GetMemory();

		/// <summary>
		/// Returns the XML document version with 3 digits.
		/// 1.1.0
		/// </summary>
		string GetXMLVersion();

		/// <summary>
		/// Returns the binary version with 4 digits.
		/// 1.1.0.1
		/// </summary>
		string GetBinaryVersion();
	}
}
