/*
 * Tests how the library reads its settings from the app config, the registry and a log file, and
 * how its assembly resolve handler finds assemblies. Config tests that need other app settings run
 * code in a fresh AppDomain with a generated config file. The registry and file tests create their
 * inputs, check the values read back, and remove the inputs in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using FoX.KSMS;
using Galtarix.KSMS;
using Microsoft.Win32;
using Xunit;

/// <summary>App config, file log, registry and the assembly resolver.</summary>
public class SettingsTests
{
	[Fact]
	public void ConfigFile_GivesTheAppConfigsValues()
	{
		// Each expected value differs from the default passed in (5 vs 3, "." vs "default", false
		// vs true), so passing shows the value came from the test project's app config.
		Assert.Equal(5, mKsmsConfigFile.GetPingTimeOutInSecOrSetDefault(3));
		Assert.Equal(".", mKsmsConfigFile.GetLogFolderPathOrSetDefault("default"));
		Assert.False(mKsmsConfigFile.GetLogKsmsConnectionErrorOrSetDefault(true));
	}

	// A domain of its own, with an app config that holds only the appSettings given.
	static AppDomain WithAppSettings(string appSettings, out string config)
	{
		// The temp path is handed back through out so the caller can delete the file after
		// unloading the domain.
		config = Path.GetTempFileName();
		File.WriteAllText(config, "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
		// ApplicationBase is the current base directory, so the new domain can load this test
		// assembly and the library.
		return AppDomain.CreateDomain("config", null,
			new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
	}

	[Fact]
	public void ConfigFile_ABadPingTimeOut_ThrowsFormatException_AnAbsentOneGivesTheDefault()
	{
		AppDomain bad = WithAppSettings("<add key=\"PingTimeOutInSec\" value=\"five\" />", out string badConfig);
		AppDomain none = WithAppSettings("", out string noConfig);
		try
		{
			// DoCallBack runs ReadPingTimeOut inside the domain; the value "five" fails to parse,
			// and the FormatException comes back to this domain.
			Assert.Throws<FormatException>(() => bad.DoCallBack(ReadPingTimeOut));
			none.DoCallBack(ReadPingTimeOut);
			// The callback cannot return a value across domains, so the read value comes back
			// through domain data; the absent key yields the default 3.
			Assert.Equal(3, none.GetData("PingTimeOutInSec"));
		}
		finally
		{
			AppDomain.Unload(bad);
			AppDomain.Unload(none);
			File.Delete(badConfig);
			File.Delete(noConfig);
		}
	}

	static void ReadPingTimeOut() => AppDomain.CurrentDomain.SetData("PingTimeOutInSec", mKsmsConfigFile.GetPingTimeOutInSecOrSetDefault(3));

	[Fact]
	public void LogToFile_AppendsDatePidLevelFunctionAndMessage()
	{
		string file = Path.GetTempFileName();
		try
		{
			// GetTempFileName creates an empty file, so two lines after two calls shows each call
			// appends.
			mLogging.LogToFile("first", file, mLogLevel.Warn, "Caller");
			mLogging.LogToFile("second", file, mLogLevel.Error, "Caller");
			string[] lines = File.ReadAllLines(file);
			Assert.Equal(2, lines.Length);
			string[] fields = lines[1].Split(';');
			// The first field is a date and time shaped like 2024-01-31_09.05, with dots between
			// hours and minutes.
			Assert.Matches(@"^\d{4}-\d\d-\d\d_\d\d\.\d\d$", fields[0]);
			Assert.Equal(new[] { Process.GetCurrentProcess().Id.ToString(), "Error", "Caller", "second" }, fields.Skip(1));
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void RegistryReader_GivesDefaultsWhenAbsent_ElseTheStoredValues()
	{
		const string key = @"SOFTWARE\Galtarix\Transformation\4.0\RemoteFuzzyDatabaseServer";
		Func<object> read = () => (KsmsRegistryReader.PingTimeOut(), KsmsRegistryReader.ClientCacheSize(),
			KsmsRegistryReader.PiggyBackRecords(), KsmsRegistryReader.HandleCommunicationErrorAsEmptyResult());
		// Passing false means a missing key does not throw, so the first read sees every default.
		Registry.LocalMachine.DeleteSubKeyTree(key, false);
		Assert.Equal((10000, 1000, 100, false), read());
		try
		{
			using (RegistryKey values = Registry.LocalMachine.CreateSubKey(key))
			{
				values.SetValue("PingTimeOut", 2500);
				values.SetValue("ClientCacheSize", 50);
				// This value name differs from the reader method's name, PiggyBackRecords.
				values.SetValue("PiggyBackResultsCount", 7);
				values.SetValue("HandleCommunicationErrorAsEmptyResult", 1);
			}
			Assert.Equal((2500, 50, 7, true), read());
		}
		finally
		{
			Registry.LocalMachine.DeleteSubKeyTree(key, false);
		}
	}

	static Assembly Resolve(string name) => mRemoteRecordSearch.MyResolveEventHandler(null, new ResolveEventArgs(name));

	[Fact]
	public void ResolveHandler_LoadsKsmsAssembliesFromTheLibrarysFolder_NotAMissingSatellite()
	{
		string folder = Path.GetDirectoryName(typeof(mRemoteRecordSearch).Assembly.Location);
		Assembly global = Resolve("Galtarix.KSMS.Global, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
		Assert.Equal("Galtarix.KSMS.Global", global.GetName().Name);
		Assert.Equal(Path.Combine(folder, "Galtarix.KSMS.Global.dll"), global.Location);
		// A satellite resources request is expected to resolve to null rather than fail.
		Assert.Null(Resolve("CysaLix.15.resources, Version=1.0.0.0, Culture=de, PublicKeyToken=null"));
	}

	// A copy of the library alone in a temp folder: its handler finds no KSMS assembly beside it.
	[Fact]
	public void ResolveHandler_ThrowsWhenAKsmsAssemblyIsNotBesideTheLibrary()
	{
		string folder = Path.Combine(Path.GetTempPath(), "cysalix-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		try
		{
			string copy = Path.Combine(folder, "CysaLix.15.dll");
			File.Copy(typeof(mRemoteRecordSearch).Assembly.Location, copy);
			// LoadFile loads the copy as a separate assembly, so its handler looks for KSMS
			// assemblies in the temp folder.
			MethodInfo handler = Assembly.LoadFile(copy).GetType("FoX.KSMS.mRemoteRecordSearch").GetMethod("MyResolveEventHandler");
			var ex = Assert.Throws<TargetInvocationException>(() =>
				handler.Invoke(null, new object[] { null, new ResolveEventArgs("Galtarix.KSMS.ClientInterface, Version=1.0.0.0") }));
			// The handler's exception arrives wrapped by reflection, so the message naming the
			// missing path is on the inner exception.
			Assert.Contains("File not found: " + Path.Combine(folder, "Galtarix.KSMS.ClientInterface.dll"), ex.InnerException.Message);
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}
}
