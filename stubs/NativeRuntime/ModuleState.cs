// Stands in for the startup and shutdown state of the mixed assembly: the native startup state
// (__scrt_*), the progress of each stage, the flags and counters that Module1's load and unload
// code reads, and the stages themselves: InitializeProcess (process-wide), LoadModule (this
// domain's load) and UninitializeProcess (process-wide teardown).
using System.Runtime.InteropServices;
using System.Security;
using AppDomainSupport;

internal partial class Module1
{
	internal enum Progress
	{
		NotStarted,
		Started,
		Finished
	}

	internal enum __scrt_native_startup_state
	{
		uninitialized,
		initialized
	}

	// No native DllMain has run for a module loaded as managed code only.
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	// The process-wide stage, native startup within it, this domain's load and the final teardown.
	internal static Progress processInitProgress;

	internal static Progress nativeStartupProgress;

	internal static Progress loadProgress;

	internal static Progress processUninitProgress;

	// unloadStarted is set by the first unload.
	internal static int domainCount;

	internal static int finishedLoadCount;

	internal static int unloadStarted;

	// ownsNativeStartup: native startup was done by this module, which then shuts the C runtime
	// down.
	internal static bool loaded;

	internal static bool loading;

	internal static bool processExitListReady;

	internal static bool nativeStartupDone;

	internal static bool ownsNativeStartup;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitializingProcess()
	{
		return processInitProgress == Progress.Started;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsStartingNative()
	{
		return nativeStartupProgress == Progress.Started;
	}

	[SecurityCritical]
	internal static void InitializeProcess()
	{
		processInitProgress = Progress.Started;
		if (!processExitListReady)
		{
			_initatexit_m();
			processExitListReady = true;
		}
		if (!nativeStartupDone)
		{
			nativeStartupProgress = Progress.Started;
			if (__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
			{
				__scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
				ownsNativeStartup = true;
			}
			nativeStartupDone = true;
			nativeStartupProgress = Progress.Finished;
		}
		processInitProgress = Progress.Finished;
	}

	/// <summary>
	/// Each stage stores its failure message first, so a failure names the stage.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void LoadModule(LanguageSupport* r)
	{
		loadProgress = Progress.Started;
		loading = true;
		InitializeDefaultAppDomain(r);
		_initatexit_app_domain();
		RegisterUnloadEvents(r);
		finishedLoadCount++;
		loaded = true;
		loading = false;
		loadProgress = Progress.Finished;
	}

	[SecurityCritical]
	internal unsafe static void UninitializeProcess()
	{
		processUninitProgress = Progress.Started;
		OnProcessExit(null);
		loaded = false;
		processUninitProgress = Progress.Finished;
	}
}
