namespace Minotec.BenchmarkUtility
{
	public interface ISystemInfo
	{
		//Initializes the system info
		void Init();

        //Initializes the system info, allows window elevating if specified
        void Init(bool tryElevate);

		//Deinitializes the system info
		void Deinit();

		//Starts a collection, always resets the result before collecting
		void Collect();
		/// <summary>
		/// Poll this until false before calling the getters below, since they need a finished
		/// collect.
		/// </summary>
		bool Collecting { get; }

		// returns results after a collect is done

		string GetXML();
		string GetStyledXML(string style);  // returns xml with xsl styling applied
		int GetMultiGPUCount();
		string GetCPUName();
		string GetGPUName();
		string GetOperatingSystem();
		ulong GetMemory();
		/// <summary>
		/// The XML version and the binary version are reported separately.
		/// </summary>
		string GetXMLVersion();
		string GetBinaryVersion();
	}
}
