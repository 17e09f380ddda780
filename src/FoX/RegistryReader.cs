using Microsoft.Win32;

namespace FoX
{
	/// <summary>
	/// Reads values from a full registry key path ("HKEY_LOCAL_MACHINE\..."; a path joined with '/'
	/// is taken as well), giving the default when the key or the value is absent.
	/// </summary>
	public class RegistryReader
	{
		public static int GetIntegerRegistryValue(string keyPath, string valueName, int defaultValue)
		{
			object value = Registry.GetValue(keyPath.Replace('/', '\\'), valueName, null);
			return value == null ? defaultValue : System.Convert.ToInt32(value);
		}

		public static bool GetBooleanRegistryValue(string keyPath, string valueName, bool defaultValue)
		{
			object value = Registry.GetValue(keyPath.Replace('/', '\\'), valueName, null);
			return value == null ? defaultValue : System.Convert.ToBoolean(value);
		}
	}
}
