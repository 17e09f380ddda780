// Stands in for the startup and shutdown state of the mixed assembly: the native startup state
// (__scrt_*), the progress of each stage, the flags and counters that Module1's load and unload
// code reads (zl .. zy), and the stages themselves: ciy (process-wide), cjm (this domain's load)
// and cjp (process-wide teardown).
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

	// zl: the process-wide stage, zo: native startup within it, zx: this domain's load, zu: the
	// final teardown.
	internal static Progress zl;

	internal static Progress zo;

	internal static Progress zx;

	internal static Progress zu;

	// zs: domains loaded, zt: loads finished, zn: set by the first unload.
	internal static int zs;

	internal static int zt;

	internal static int zn;

	// zp: loaded, zw: a load under way, zr: the process exit list is set up, zy: native startup
	// done, zv: done by this module, which then shuts the C runtime down.
	internal static bool zp;

	internal static bool zw;

	internal static bool zr;

	internal static bool zy;

	internal static bool zv;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ciu()
	{
		return zl == Progress.Started;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool civ()
	{
		return zo == Progress.Started;
	}

	[SecurityCritical]
	internal static void ciy()
	{
		zl = Progress.Started;
		if (!zr)
		{
			_initatexit_m();
			zr = true;
		}
		if (!zy)
		{
			zo = Progress.Started;
			if (__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
			{
				__scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
				zv = true;
			}
			zy = true;
			zo = Progress.Finished;
		}
		zl = Progress.Finished;
	}

	/// <summary>
	/// Each stage stores its failure message first, so a failure names the stage.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void cjm(LanguageSupport* r)
	{
		zx = Progress.Started;
		zw = true;
		ReportDefaultAppDomainFailure(r);
		_initatexit_app_domain();
		RegisterUnloadEvents(r);
		zt++;
		zp = true;
		zw = false;
		zx = Progress.Finished;
	}

	[SecurityCritical]
	internal unsafe static void cjp()
	{
		zu = Progress.Started;
		OnProcessExit(null);
		zp = false;
		zu = Progress.Finished;
	}
}
