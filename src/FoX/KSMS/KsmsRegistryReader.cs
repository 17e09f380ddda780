/*
 * Reads settings for a remote fuzzy database server from a single registry key, each falling back
 * to a fixed default when the key or value is absent. The static constructor builds the key path
 * before any getter runs, and every getter passes that path to RegistryReader.
 */
using System.IO;
using System.Runtime.InteropServices;
using FoX;

namespace FoX.KSMS
{
	public class KsmsRegistryReader
	{
		/// <summary>
		/// Set only by the static constructor and shared by all four getters.
		/// </summary>
		private static string _remoteFuzzyRegistryPath;

		public static int PingTimeOut()
		{
			return RegistryReader.GetIntegerRegistryValue(_remoteFuzzyRegistryPath, "PingTimeOut", 10000);
		}

		public static int ClientCacheSize()
		{
			return RegistryReader.GetIntegerRegistryValue(_remoteFuzzyRegistryPath, "ClientCacheSize", 1000);
		}

		public static int PiggyBackRecords()
		{
			// The value name read here is PiggyBackResultsCount, not the method name.
			return RegistryReader.GetIntegerRegistryValue(_remoteFuzzyRegistryPath, "PiggyBackResultsCount", 100);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool HandleCommunicationErrorAsEmptyResult()
		{
			return RegistryReader.GetBooleanRegistryValue(_remoteFuzzyRegistryPath, "HandleCommunicationErrorAsEmptyResult", false);
		}

		static KsmsRegistryReader()
		{
			string[] keyPathParts = new string[]
			{
				"HKEY_LOCAL_MACHINE",
				"SOFTWARE",
				"Galtarix",
				"Transformation",
				"4.0",
				"RemoteFuzzyDatabaseServer"
			};
			// Path.Combine joins the parts with the platform's separator ('/' under Mono), giving
			// a registry key path rather than a file path; RegistryReader takes either.
			_remoteFuzzyRegistryPath = Path.Combine(keyPathParts);
		}
	}
}
