/*
 * Reads typed settings from the application's appSettings section through ConfigurationManager.
 * Every getter follows the same path: read the key, rethrow any read failure as a plain Exception
 * naming the key, and, when the value is non-empty, trim and parse it; otherwise hand the default
 * to StoreDefault and return it. The only shared state is the process-wide AppSettings collection,
 * so a default stored by one call is what the next call for that key reads back, whatever default
 * that call passes.
 */
namespace Galtarix.KSMS
{
	using System;
	using System.Configuration;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Each getter reads one appSettings key, returns the trimmed value when present, and otherwise
	/// returns the default, stored in the in-memory settings collection where that is writable.
	/// </summary>
	public class mKsmsConfigFile
	{
		/// <summary>
		/// At run time the collection is read-only (NotSupportedException under Mono,
		/// ConfigurationErrorsException under the .NET Framework); the default is then not stored.
		/// </summary>
		private static void StoreDefault(string key, string value)
		{
			// Only these two read-only exceptions are absorbed; any other failure from the indexer
			// propagates to the getter's caller.
			try
			{
				ConfigurationManager.AppSettings[key] = value;
			}
			catch (Exception ex) when (ex is NotSupportedException || ex is ConfigurationErrorsException)
			{
			}
		}

		/// <summary>
		/// U1 marshals the bool as a single byte, on both the return value and the parameter, when
		/// this method is called across an unmanaged boundary.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFunctionsGettingServerAndDatabaseInfoOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			// An absent key makes the AppSettings indexer yield null, which sends control to the
			// default branch.
			string key = "TraceFunctionsGettingServerAndDatabaseInfo";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				// The new exception's message names the key and repeats the original message text.
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			// Null and empty both mean unset, but a whitespace-only value counts as set and
			// reaches the parse, where the trimmed empty string makes bool.Parse throw
			// FormatException.
			if (!string.IsNullOrEmpty(value))
			{
				// bool.Parse accepts True or False in any letter case, so " true " trims to true;
				// other text such as 1 or yes throws FormatException, which is not wrapped.
				return bool.Parse(value.Trim());
			}
			// This writes to the in-memory settings collection, not the configuration file.
			StoreDefault(key, defaultValue.ToString());
			// When the store succeeded, a later call reads back "True" or "False" from ToString,
			// which bool.Parse accepts, so that call returns this default even if it passes a
			// different one.
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFunctionsGettingRecordsOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "TraceFunctionsGettingRecords";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFunctionSearchingForQueryOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "TraceFunctionSearchingForQuery";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFuzzySearchOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "TraceFuzzySearch";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		/// <summary>
		/// Unlike the bool and int getters there is no parse, so any non-empty value is accepted
		/// and returned trimmed.
		/// </summary>
		public static string GetLogFolderPathOrSetDefault(string defaultValue)
		{
			string key = "LogKsmsConnectionFolderPath";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				// A whitespace-only value passes the emptiness check and comes back as an empty
				// string, not as the default.
				return value.Trim();
			}
			// A null default is returned as is, so callers get null back when the key
			// is absent.
			StoreDefault(key, defaultValue);
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetLogKsmsConnectionErrorOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "LogKsmsConnectionError";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetLogKsmsConnectionSearchTimeOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "LogKsmsConnectionSearchTime";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		public static int GetPingTimeOutInSecOrSetDefault(int defaultValue)
		{
			string key = "PingTimeOutInSec";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				// int.Parse turns " 30 " into 30 after the trim, while non-numeric text throws
				// FormatException and a value outside the int range throws OverflowException.
				return int.Parse(value.Trim());
			}
			// The default is stored in its ToString form, which int.Parse reads back on the next
			// call for this key.
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetEnableTracingOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "KsmsEnableTracing";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
		
		/// <summary>
		/// As in the other bool getters, an unset key gives the default, stored where possible, and
		/// a set key must parse as a bool.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetAddStackTraceOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string key = "KsmsAddStackTrace";
			string value = null;
			try
			{
				value = ConfigurationManager.AppSettings[key];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", key, ex.Message));
			}
			if (!string.IsNullOrEmpty(value))
			{
				return bool.Parse(value.Trim());
			}
			StoreDefault(key, defaultValue.ToString());
			return defaultValue;
		}
	}
}
