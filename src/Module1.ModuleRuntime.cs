/*
 * Holds low-level runtime helpers for a module that mixes native and managed code: pointer-based
 * accessors for native string, vector and record-search structures, plus the load, unload and exit
 * machinery. Native objects are read at fixed byte offsets. RemoteRecordSearch keeps a reference
 * count at offset 0 and forwards its operations to an inner object at offset 8. Loading stores a
 * stage message in a GCHandle-backed holder before each stage, so a failure can be rethrown as
 * ModuleLoadException naming that stage. Exit-callback lists are growable arrays of encoded
 * function pointers, guarded by a reference-counted lock object, and domainCount decides which
 * unload runs process-wide uninitialization.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using AppDomainSupport;
using FoX;
using FoX.Care2;
using FoX.KSMS;
using Galtarix.KSMS.Global;
using Std;

internal partial class Module1
{
	/// <summary>
	/// Takes over the 12-byte vector header, three 4-byte words, from _Right and zeroes all three
	/// words there, so _Right is left empty and only r owns the buffer afterwards.
	/// </summary>
	internal unsafe static void MoveBuffer(WideStringVector* r, WideStringVector* _Right, AllocatorTag allocatorTag)
	{
		*(int*)r = *(int*)_Right;
		*(int*)((byte*)r + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)r + 8) = *(int*)((byte*)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((byte*)_Right + 4) = 0;
		*(int*)((byte*)_Right + 8) = 0;
	}

	internal unsafe static void ReleaseEmptyState(WideStringVectorCore* r, WideStringVectorCore* _Right)
	{
	}

	internal unsafe static WideStringAllocator* Identity(WideStringAllocator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Writes the new length at offset 16 and a 0 terminator right after the last character.
	/// Nothing here checks _Newsize against the capacity at offset 20, so the caller must keep it
	/// within the buffer.
	/// </summary>
	internal unsafe static void SetStringLength(WideString* r, uint _Newsize)
	{
		*(int*)((byte*)r + 16) = (int)_Newsize;
		char* ptr = (char*)r;
		// The capacity at offset 20 picks the buffer: 8 or more means the characters live behind
		// the pointer at offset 0, below 8 they sit inline from offset 0. For example, capacity 7
		// and _Newsize 3 put the terminator in the fourth inline char.
		if (8u <= (uint)(*(int*)((byte*)r + 20)))
			ptr = (char*)*(int*)r;
		*(short*)(ptr + _Newsize) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsStringEmpty(WideString* r)
	{
		// Only the length word at offset 16 decides emptiness; the character buffer is not read.
		return *(int*)((byte*)r + 16) == 0;
	}

	internal unsafe static char* GetStringData(WideString* r)
	{
		char* ptr = (char*)r;
		// Uses the same capacity test as SetStringLength, so both methods address the same buffer.
		if (8u <= (uint)(*(int*)((byte*)r + 20)))
			ptr = (char*)*(int*)r;
		return ptr;
	}

	/// <summary>
	/// The count is the first 4-byte word and is raised with a plain, non-interlocked add.
	/// </summary>
	internal unsafe static void AddRef(RemoteRecordSearch* r)
	{
		*(int*)r = *(int*)r + 1;
	}

	internal unsafe static void Release(RemoteRecordSearch* r)
	{
		*(int*)r = *(int*)r - 1;
		// At zero or below, the object is torn down and its 16-byte block freed, so r must not be
		// used after the call that drops the last reference.
		if (*(int*)r <= 0)
		{
			DestroyRecordSearch(r);
			delete(r, 16u);
		}
	}

	internal unsafe static void* DeleteRecordSearch(RemoteRecordSearch* r, uint A_0)
	{
		DestroyRecordSearch(r);
		// Bit 0 of A_0 decides whether the 16-byte block is freed; either way the contents are
		// destroyed and r is returned.
		if ((A_0 & 1u) != 0u)
			delete(r, 16u);
		return r;
	}

	/// <summary>
	/// The inner search object at offset 8 is destroyed and freed (24 bytes), and the slot cleared
	/// so a second call skips it; the value at offset 12 is passed to FreeLoggingSettingsHandle on
	/// every call.
	/// </summary>
	internal unsafe static void DestroyRecordSearch(RemoteRecordSearch* r)
	{
		mxRemoteRecordSearch* ptr;
		uint num = (uint)(*(int*)((byte*)r + 8));
		if (num != 0u)
		{
			ptr = (mxRemoteRecordSearch*)num;
			DestroyRecordSearchCore(ptr);
			delete(ptr, 24u);
			*(int*)((byte*)r + 8) = 0;
		}
		FreeLoggingSettingsHandle(*(int*)((byte*)r + 12));
	}

	/// <summary>
	/// Bit 0 of the flag decides whether the 24-byte block is freed after DestroyRecordSearchCore runs.
	/// </summary>
	internal unsafe static void* DeleteRecordSearchCore(mxRemoteRecordSearch* r, uint A_0)
	{
		DestroyRecordSearchCore(r);
		if ((A_0 & 1u) != 0u)
			delete(r, 24u);
		return r;
	}

	internal unsafe static ResultsStore* SearchRecords(RemoteRecordSearch* r, WideString* sDatabaseName, CareQuery* pQuery, [MarshalAs(UnmanagedType.U1)] bool bHighPrioritySearch)
	{
		// Every wrapper from here through ResetInstances reads the inner object pointer stored at
		// offset 8 and hands it, with the same arguments, to the same-named overload. After
		// DestroyRecordSearch has cleared that slot, they pass a null pointer.
		ResultsStore* result = SearchRecords((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName, pQuery, bHighPrioritySearch);
		return result;
	}

	internal unsafe static void RemoveRecord(RemoteRecordSearch* r, WideString* sDatabaseName, WideString* sRecord, ulong RecordID)
	{
		RemoveRecord((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName, sRecord, RecordID);
	}

	internal unsafe static uint GetRecordCount(RemoteRecordSearch* r, WideString* sDatabaseName)
	{
		return GetRecordCount((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName);
	}

	internal unsafe static void GetFieldNames(RemoteRecordSearch* r, WideString* sDatabaseName, WideStringVector* vFieldNames)
	{
		GetFieldNames((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName, vFieldNames);
	}

	internal unsafe static void GetFieldTypes(RemoteRecordSearch* r, WideString* sDatabaseName, NativeTypeList* vFieldTypes)
	{
		GetFieldTypes((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName, vFieldTypes);
	}

	internal unsafe static void GetDatabaseNames(RemoteRecordSearch* r, WideStringVector* vDatabaseNames)
	{
		GetDatabaseNames((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), vDatabaseNames);
	}

	internal unsafe static void GetDatabaseNames(RemoteRecordSearch* r, int nHostIndex, WideStringVector* vDatabaseNames)
	{
		GetDatabaseNames((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nHostIndex, vDatabaseNames);
	}

	internal unsafe static void GetFirstLines(RemoteRecordSearch* r, NativeLineList* vFirstLines, WideString* sDatabaseName, int nNumberOfLines)
	{
		GetFirstLines((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), vFirstLines, sDatabaseName, nNumberOfLines);
	}

	internal unsafe static uint GetRecordTotal(RemoteRecordSearch* r, WideString* sDatabaseName)
	{
		return GetRecordTotal((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasDatabase(RemoteRecordSearch* r, WideString* sDatabaseName)
	{
		return HasDatabase((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDatabaseName);
	}

	internal unsafe static void SetCredentials(RemoteRecordSearch* r, int index, WideString* user, WideString* password)
	{
		SetCredentials((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), index, user, password);
	}

	internal unsafe static void SetHostCredentials(RemoteRecordSearch* r, int hostIndex, WideString* user, WideString* password)
	{
		SetHostCredentials((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), hostIndex, user, password);
	}

	internal unsafe static void SetHostname(RemoteRecordSearch* r, int nIndex, WideString* sHostname)
	{
		SetHostname((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex, sHostname);
	}

	internal unsafe static int GetHostPort(RemoteRecordSearch* r, int nIndex)
	{
		return GetHostPort((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex);
	}

	internal unsafe static void SetHostPort(RemoteRecordSearch* r, int nIndex, int nPort)
	{
		SetHostPort((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex, nPort);
	}

	internal unsafe static int GetHostCount(RemoteRecordSearch* r)
	{
		return GetHostCount((mxRemoteRecordSearch*)*(int*)((byte*)r + 8));
	}

	internal unsafe static int AddHost(RemoteRecordSearch* r, WideString* sHostname, int nPort, eDBExecutionMode eMode, WideString* sInstance, WideString* user, WideString* password)
	{
		return AddHost((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sHostname, nPort, eMode, sInstance, user, password);
	}

	internal unsafe static void RemoveHost(RemoteRecordSearch* r, int nIndex)
	{
		RemoveHost((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex);
	}

	internal unsafe static void MoveHost(RemoteRecordSearch* r, int nHostIndex, int nNewIndex)
	{
		MoveHost((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nHostIndex, nNewIndex);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsProbing(RemoteRecordSearch* r)
	{
		return IsProbing((mxRemoteRecordSearch*)*(int*)((byte*)r + 8));
	}

	internal unsafe static eProbeResult GetProbeResult(RemoteRecordSearch* r)
	{
		return GetProbeResult((mxRemoteRecordSearch*)*(int*)((byte*)r + 8));
	}

	internal unsafe static eProbeResult GetProbeResult(RemoteRecordSearch* r, int nHostIndex)
	{
		return GetProbeResult((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nHostIndex);
	}

	internal unsafe static eProbeResult GetDatabaseProbeResult(RemoteRecordSearch* r, WideString* sDBName)
	{
		return GetDatabaseProbeResult((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), sDBName);
	}

	internal unsafe static void ClearHosts(RemoteRecordSearch* r)
	{
		ClearHosts((mxRemoteRecordSearch*)*(int*)((byte*)r + 8));
	}

	internal unsafe static void SetScriptExecutionMode(RemoteRecordSearch* r, eScriptExecutionMode eMode)
	{
		SetScriptExecutionMode((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), eMode);
	}

	internal unsafe static eScriptExecutionMode GetScriptExecutionMode(RemoteRecordSearch* r)
	{
		return GetScriptExecutionMode((mxRemoteRecordSearch*)*(int*)((byte*)r + 8));
	}

	internal unsafe static eDBExecutionMode GetDbExecutionMode(RemoteRecordSearch* r, int nIndex)
	{
		return GetDbExecutionMode((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex);
	}

	internal unsafe static void SetDbExecutionMode(RemoteRecordSearch* r, int nIndex, eDBExecutionMode eMode)
	{
		SetDbExecutionMode((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex, eMode);
	}

	internal unsafe static void SetInstanceName(RemoteRecordSearch* r, int nIndex, WideString* sInstanceName)
	{
		SetInstanceName((mxRemoteRecordSearch*)*(int*)((byte*)r + 8), nIndex, sInstanceName);
	}

	internal unsafe static void ResetInstances(RemoteRecordSearch* r)
	{
		ResetInstances((mxRemoteRecordSearch*)*(int*)((byte*)r + 8));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringEquals(WideString* _Left, char* _Right)
	{
		return EqualsCString(_Left, _Right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsCString(WideString* r, char* _Ptr)
	{
		// Walks _Ptr to its 0 terminator; the distance in chars is its length, for example 3 for
		// "abc" and 0 when the first char is 0.
		char* ptr = _Ptr;
		if (*(short*)_Ptr != 0)
		{
			do
			{
				ptr++;
			}
			while (*(short*)ptr != 0);
		}
		int num = (int)(ptr - _Ptr);
		char* ptr2 = (char*)r;
		// Picks the string's buffer by the same capacity rule as GetStringData.
		if (8u <= (uint)(*(int*)((byte*)r + 20)))
			ptr2 = (char*)*(int*)r;
		uint num2 = (uint)(*(int*)((byte*)r + 16));
		bool result;
		// Lengths must match before any chars are compared, so "abc" against a length-4 string
		// returns false without calling CompareWideStrings.
		if ((int)num2 == num && CompareWideStrings(ptr2, _Ptr, num2) == 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsWithSize(char* _Left, uint _Left_size, char* _Right, uint _Right_size)
	{
		bool result;
		// Unequal sizes return false at once; equal sizes compare _Left_size chars.
		if (_Left_size == _Right_size && CompareWideStrings(_Left, _Right, _Left_size) == 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Compares at most _Count chars and returns -1 or 1 from the first differing pair, by unsigned
	/// 16-bit value from _First1's side, otherwise 0. For example, 'a' against 'b' gives -1, and
	/// _Count 0 gives 0 without reading either pointer.
	/// </summary>
	internal unsafe static int CompareWideStrings(char* _First1, char* _First2, uint _Count)
	{
		char* ptr = _First2;
		char* ptr2 = _First1;
		while (0u < _Count)
		{
			if (*ptr2 != *ptr)
			{
				int num = -1;
				if (*ptr2 >= *ptr)
				{
					num = -num;
				}
				return num;
			}
			ptr2++;
			ptr++;
			_Count--;
		}
		return 0;
	}

	/// <summary>
	/// Follows the same result rules as CompareWideStrings, advancing _S1 and _S2 directly.
	/// </summary>
	internal unsafe static int wmemcmp(char* _S1, char* _S2, uint _N)
	{
		while (0u < _N)
		{
			if (*_S1 != *_S2)
			{
				int num = -1;
				if (*_S1 >= *_S2)
				{
					num = -num;
				}
				return num;
			}
			_S1++;
			_S2++;
			_N--;
		}
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
	{
		// Passes count through an unchecked cast to the overload that takes an unsigned count.
		Module1.__ehvec_dtor(ptr, size, unchecked((uint)count), destructor);
	}

	internal static void ThrowNestedException(Exception innerException, Exception nestedException)
	{
		// The thrown exception carries both exceptions, so the first load failure is kept
		// alongside the cleanup failure.
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUnloadHandler(System.EventHandler handler)
	{
		// Handlers added here run when ModuleUninitializer raises its event; RegisterUnloadEvents
		// uses this to hook OnDomainUnload.
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal unsafe static Guid ConvertGuid(_GUID* guid)
	{
		// Reads the 16-byte native GUID field by field: a 4-byte Data1 at 0, 2-byte Data2 and
		// Data3 at 4 and 6, then eight single bytes at 8 to 15.
		return new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		int result;
		// Any reason above 1 gives true; 0 and 1 give false.
		if (__scrt_native_dllmain_reason > 1u)
			result = 1;
		else
			result = 0;
		return result != 0;
	}

	[SecuritySafeCritical]
	internal unsafe static int DoNothing(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeToUseNativeState()
	{
		bool result;
		// True while process initialization runs before the exit list is ready, or while native
		// startup runs before it is done and its state is still uninitialized.
		if ((IsInitializingProcess() && !processExitListReady) || (IsStartingNative() && !nativeStartupDone && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitialized()
	{
		return loaded;
	}

	internal static void ResetFinishedLoadCount()
	{
		// OnDomainUnload does nothing while finishedLoadCount is 0, so this reset turns later
		// unload events into no-ops.
		finishedLoadCount = 0;
	}

	internal static void ResetUnloadStarted()
	{
		// Clearing unloadStarted lets the next OnDomainUnload win its Interlocked.Exchange and run
		// the callbacks again.
		unloadStarted = 0;
	}

	internal static void ClearLoading()
	{
		loading = false;
	}

	internal static void ResetLoadProgress()
	{
		// This reset and the three below it return one Progress field each to its default value
		// and touch no other state.
		loadProgress = default(Progress);
	}

	internal static void ResetProcessUninitProgress()
	{
		processUninitProgress = default(Progress);
	}

	internal static void ResetProcessInitProgress()
	{
		processInitProgress = default(Progress);
	}

	internal static void ResetNativeStartupProgress()
	{
		nativeStartupProgress = default(Progress);
	}

	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* r)
	{
		// The message is stored before InitializeProcess runs, so if that call throws,
		// LoadModuleSafely reports this stage.
		SetErrorMessage((NativeHandleHolder*)r, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeProcess();
	}

	[DebuggerStepThrough, SecurityCritical]
	internal unsafe static void RegisterUnloadEvents(LanguageSupport* r)
	{
		// Follows the same stage-message pattern; once registered, domain unload is routed into
		// OnDomainUnload.
		SetErrorMessage((NativeHandleHolder*)r, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(new System.EventHandler(OnDomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		// Runs the app-domain exit list; OnDomainUnload and HandleLoadFailure both call it before
		// any process-wide teardown.
		_app_exit_callback();
	}

	[SecurityCritical]
	internal unsafe static int OnProcessExit(void* cookie)
	{
		// processExitListReady and nativeStartupDone are cleared only after the exit callback runs;
		// the C runtime is shut down only if ownsNativeStartup was set, and then startup state goes
		// back to uninitialized.
		_exit_callback();
		processExitListReady = false;
		if (ownsNativeStartup)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			ownsNativeStartup = false;
		}
		nativeStartupDone = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), PrePrepareMethod, SecurityCritical]
	internal static void OnDomainUnload(object A_0, EventArgs A_1)
	{
		// The exchange lets only the first unload after initialization run the callbacks; the last
		// module, whose decrement reaches zero, also calls UninitializeProcess.
		if (finishedLoadCount != 0 && Interlocked.Exchange(ref unloadStarted, 1) == 0)
		{
			int num = Interlocked.Decrement(ref domainCount);
			RunAppExitCallback();
			if (num == 0)
			{
				UninitializeProcess();
			}
		}
	}

	[DebuggerStepThrough, SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void HandleLoadFailure(LanguageSupport* r, Exception innerException)
	{
		try
		{
			// Undoes the domainCount increment made by LoadModuleSafely, then follows the same
			// exit steps as OnDomainUnload.
			int num = Interlocked.Decrement(ref domainCount);
			RunAppExitCallback();
			if (num == 0)
			{
				UninitializeProcess();
			}
		}
		catch (Exception ex)
		{
			// A cleanup failure is rethrown together with the original load failure.
			ThrowNestedException(innerException, ex);
		}
		catch
		{
			// This clause catches thrown objects that are not Exception, so there is no nested
			// exception to pass on.
			ThrowNestedException(innerException, null);
		}
	}

	[SecurityCritical]
	internal unsafe static LanguageSupport* InitializeLanguageSupport(LanguageSupport* r)
	{
		// Gives the holder a GCHandle with a null target; SetErrorMessage and GetErrorMessage
		// depend on it, and DisposeLanguageSupport must release it.
		AllocateHandle((NativeHandleHolder*)r);
		return r;
	}

	[SecurityCritical]
	internal unsafe static void DisposeLanguageSupport(LanguageSupport* r)
	{
		FreeHandle((NativeHandleHolder*)r);
	}

	[DebuggerStepThrough, SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void LoadModuleSafely(LanguageSupport* r)
	{
		// flag records whether domainCount was raised, so a failure decrements the count only when
		// the increment actually happened.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetErrorMessage((NativeHandleHolder*)r, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// Doing the increment and the flag set inside a finally keeps them together,
				// because a thread abort is not delivered in the middle of a finally block.
				Interlocked.Increment(ref domainCount);
				flag = true;
			}
			// LoadModule may replace the stored message before each later stage.
			LoadModule(r);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				HandleLoadFailure(r, ex);
			}
			// Rethrows with the message that the failing stage stored before it ran, so the error
			// names the stage that failed.
			ThrowModuleLoadException(GetErrorMessage((NativeHandleHolder*)r), ex);
		}
		catch
		{
			// Handles thrown objects that are not Exception the same way, with no inner exception.
			if (flag)
			{
				HandleLoadFailure(r, null);
			}
			ThrowModuleLoadException(GetErrorMessage((NativeHandleHolder*)r), null);
		}
	}

	[SecuritySafeCritical]
	internal unsafe static string GetErrorMessage(NativeHandleHolder* r)
	{
		// The first 4 bytes of the holder hold the GCHandle value stored by AllocateHandle.
		IntPtr intPtrValue = new IntPtr(*(int*)r);
		GCHandle gCHandle = (GCHandle)intPtrValue;
		return (string)gCHandle.Target;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal unsafe static NativeHandleHolder* SetErrorMessage(NativeHandleHolder* r, string message)
	{
		IntPtr intPtrValue = new IntPtr(*(int*)r);
		GCHandle gCHandle = (GCHandle)intPtrValue;
		// Only the target changes; the same handle keeps serving later calls.
		gCHandle.Target = message;
		return r;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal unsafe static void FreeHandle(NativeHandleHolder* r)
	{
		IntPtr intPtrValue = new IntPtr(*(int*)r);
		GCHandle gCHandle = (GCHandle)intPtrValue;
		// The slot is zeroed after freeing, so the holder no longer refers to the released handle.
		gCHandle.Free();
		*(int*)r = 0;
	}

	[SecuritySafeCritical, DebuggerStepThrough]
	internal unsafe static NativeHandleHolder* AllocateHandle(NativeHandleHolder* r)
	{
		// Allocates a normal GCHandle with no target and stores it in the holder as a 4-byte
		// value.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)r = (int)intPtr.ToPointer();
		return r;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal unsafe static ValueType GetLockHandle()
	{
		// Returns a boxed GCHandle built from lockHandle, or null when no handle is stored.
		if (lockHandle != null)
		{
			IntPtr intPtrValue = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(intPtrValue);
		}
		return null;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal unsafe static void SetLockObject(object value)
	{
		// lockHandle is cleared before AllocateLockHandle stores the handle for value.
		lockHandle = 0;
		AllocateLockHandle(value);
	}

	[SecurityCritical, DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		int result;
		// True exactly when GetLockObject yields a non-null object.
		if (GetLockObject() == null)
			result = 0;
		else
			result = 1;
		return result != 0;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal static void IncrementLockCount()
	{
		// The first user creates the lock object and restarts the count; the last
		// DecrementLockCount releases it via FreeLockHandle.
		if (!HasLockObject())
		{
			SetLockObject(new object());
			lockCount = 0;
		}
		lockCount++;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void DecrementLockCount()
	{
		// Each BeginCriticalSection must be matched by one EndCriticalSection. When the count
		// returns to 0 the lock handle is freed, and the next increment creates a fresh object.
		lockCount--;
		if (lockCount == 0)
		{
			FreeLockHandle();
		}
	}

	[SecurityCritical, DebuggerStepThrough]
	internal static void EnterLock()
	{
		// Monitor.Enter throws when given null, so callers use TryEnterLock when the lock object
		// may be missing.
		Monitor.Enter(GetLockObject());
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	[SecurityCritical, DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		// Without a lock object nothing is entered and false is returned; _atexit_helper then
		// registers nothing and returns -1.
		if (HasLockObject())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical, DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		// Mirrors TryEnterLock, so the exit is skipped when there is no lock object.
		if (HasLockObject())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough, SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool BeginCriticalSection()
	{
		// Returns whether a lock object exists after the count has been raised.
		IncrementLockCount();
		return HasLockObject();
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void EndCriticalSection()
	{
		DecrementLockCount();
	}

	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		// flag is only the true value compared against TryEnterLock. added becomes non-null only
		// once func is stored, and that decides between the 0 and -1 results.
		bool flag = true;
		delegate*<void> added = null;
		// A null function is rejected with -1 before the lock is touched.
		if (func == null)
		{
			return -1;
		}
		if (TryEnterLock() == flag)
		{
			try
			{
				try
				{
					// The list bounds are kept encoded and are decoded before use; num is the used
					// size in bytes, 4 per entry.
					delegate*<void>* ptr = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					delegate*<void>* ptr2 = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					int num = (int)((byte*)ptr2 - (byte*)ptr);
					// Grows when the used slot count (bytes / 4) has reached capacity. Growth
					// is the smaller of the current byte size and 2048 bytes; for 32 slots, 128 +
					// 128 bytes and capacity 32 + 32.
					if (*__pexit_list_size - 1u < (uint)num >> 2)
					{
						try
						{
							uint num2 = *__pexit_list_size * 4u;
							uint num3;
							if (num2 < 2048u)
								num3 = num2;
							else
								num3 = 2048u;
							IntPtr intPtr = new IntPtr((int)(num2 + num3));
							IntPtr intPtr2 = new IntPtr((void*)ptr);
							IntPtr intPtr3 = Marshal.ReAllocHGlobal(intPtr2, intPtr);
							// ReAllocHGlobal may move the block, so the end pointer is rebuilt
							// from the new base plus the old used byte count.
							ptr2 = (delegate*<void>*)((byte*)intPtr3.ToPointer() + num);
							ptr = (delegate*<void>*)intPtr3.ToPointer();
							uint num4 = *__pexit_list_size;
							uint num5;
							if (512u < num4)
								num5 = 512u;
							else
								num5 = num4;
							*__pexit_list_size = num4 + num5;
						}
						catch (OutOfMemoryException)
						{
							// If the larger growth fails, a second attempt adds only 16 bytes,
							// which is 4 more slots.
							IntPtr intPtr = new IntPtr((int)(*__pexit_list_size * 4u + 16u));
							IntPtr intPtr2 = new IntPtr((void*)ptr);
							IntPtr intPtr4 = Marshal.ReAllocHGlobal(intPtr2, intPtr);
							// ptr and ptr2 still point into the old block, because the failed
							// ReAllocHGlobal ran before they were updated, so their difference is
							// the used byte count.
							ptr2 = (delegate*<void>*)((byte*)intPtr4.ToPointer() + ((byte*)ptr2 - (byte*)ptr));
							ptr = (delegate*<void>*)intPtr4.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 4u;
						}
					}
					*ptr2 = func;
					ptr2++;
					added = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer(ptr);
					*__ponexitend_e = (delegate*<void>*)EncodePointer(ptr2);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// The lock is released whether or not the append or the growth succeeded.
				TryExitLock();
			}
			// If the fallback growth also runs out of memory, the outer catch swallows it, added
			// stays null and the result is -1.
			if (added != null)
			{
				return 0;
			}
		}
		return -1;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		// Returns 1 only when BeginCriticalSection reports a lock object; otherwise the list is
		// left unset and 0 is returned.
		if (BeginCriticalSection() == flag)
		{
			// 128 bytes give 32 four-byte slots, matching the size of 32 set below; begin equal to
			// end marks an empty list.
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32u;
			result = 1;
		}
		return result;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		// Sets up the app-domain list the same way, but returns 1 even when no lock object exists.
		if (BeginCriticalSection() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// Returns the handle of the module that defines ThisModule, which is used to resolve
		// metadata tokens.
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		// The pointer value is taken as a metadata method token, resolved in this module, and the
		// method's native entry point is returned.
		return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer().ToPointer();
	}
}
