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
			try
			{
				ConfigurationManager.AppSettings[key] = value;
			}
			catch (Exception ex) when (ex is NotSupportedException || ex is ConfigurationErrorsException)
			{
			}
		}

		/// <summary>
		/// The U1 marshalling makes the bool cross to native callers as a single byte.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFunctionsGettingServerAndDatabaseInfoOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "TraceFunctionsGettingServerAndDatabaseInfo";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				// The read failure is rethrown as a plain Exception carrying only the key and the
				// inner message, so the original exception type and stack are lost to callers.
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			// A missing key and an empty value both take the default path, but a whitespace-only
			// value gets here and then fails to parse.
			if (!string.IsNullOrEmpty(text2))
			{
				// bool.Parse accepts only "True" or "False" in any letter case after trimming, so
				// a value like "1" or "yes" throws FormatException instead of falling back.
				return bool.Parse(text2.Trim());
			}
			// This writes to the in-memory settings collection, not the configuration file.
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFunctionsGettingRecordsOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "TraceFunctionsGettingRecords";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFunctionSearchingForQueryOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "TraceFunctionSearchingForQuery";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetTraceFuzzySearchOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "TraceFuzzySearch";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		/// <summary>
		/// Unlike the bool getters, the folder path is returned as text without validation, so any
		/// non-empty string passes.
		/// </summary>
		public static string GetLogFolderPathOrSetDefault(string defaultValue)
		{
			string text = "LogKsmsConnectionFolderPath";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return text2.Trim();
			}
			// A null default is returned as is, so callers get null back when the key
			// is absent.
			StoreDefault(text, defaultValue);
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetLogKsmsConnectionErrorOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "LogKsmsConnectionError";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetLogKsmsConnectionSearchTimeOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "LogKsmsConnectionSearchTime";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		/// <summary>
		/// The timeout is taken in seconds as read. Zero and negative values are not rejected here.
		/// </summary>
		public static int GetPingTimeOutInSecOrSetDefault(int defaultValue)
		{
			string text = "PingTimeOutInSec";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				// int.Parse throws FormatException on non-numeric text and OverflowException
				// outside the Int32 range, for example "3000000000".
				return int.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetEnableTracingOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "KsmsEnableTracing";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetAddStackTraceOrSetDefault([MarshalAs(UnmanagedType.U1)] bool defaultValue)
		{
			string text = "KsmsAddStackTrace";
			string text2 = null;
			try
			{
				text2 = ConfigurationManager.AppSettings[text];
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An error occurred while trying to read the '{0}' value from the configuration file: '{1}'.", text, ex.Message));
			}
			if (!string.IsNullOrEmpty(text2))
			{
				return bool.Parse(text2.Trim());
			}
			StoreDefault(text, defaultValue.ToString());
			return defaultValue;
		}
	}
}
