// Stands in for the mixed assembly's exit machinery: EncodePointer and DecodePointer, the
// process (__onexit*_m) and app-domain (__onexit*_app_domain) lists of functions registered to
// run at exit, _exit_callback, _app_exit_callback and _cexit, the lock object behind their
// critical section, and the C++ helpers __ehvec_dtor and __ExceptionPtrCopy /
// __ExceptionPtrDestroy.
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	private static readonly long pointerCookie = new Random().Next() | 1L;

	// The list fields are void*: Mono 6.8 fails to load a type or signature that holds a pointer
	// to a function pointer (delegate*<void>*).
	internal unsafe static void* __onexitbegin_m;

	internal unsafe static void* __onexitend_m;

	internal static uint __exit_list_size_m;

	internal unsafe static void* __onexitbegin_app_domain;

	internal unsafe static void* __onexitend_app_domain;

	internal static uint __exit_list_size_app_domain;

	// GCHandle of the lock object, kept in 4 bytes like the other handles here.
	internal static int lockHandle;

	internal static int lockCount;

	internal unsafe static void* EncodePointer(void* ptr)
	{
		return (void*)((long)ptr ^ pointerCookie);
	}

	internal unsafe static void* DecodePointer(void* ptr)
	{
		return (void*)((long)ptr ^ pointerCookie);
	}

	[SecurityCritical]
	internal unsafe static void _exit_callback()
	{
		RunExitList(ref __onexitbegin_m, ref __onexitend_m);
	}

	[SecurityCritical]
	internal unsafe static void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
	}

	/// <summary>
	/// Calls the registered functions last first, frees the list and ends the critical section
	/// that its _initatexit_* began. A list never set up is still null, not an encoded null.
	/// </summary>
	[SecurityCritical]
	private unsafe static void RunExitList(ref void* begin, ref void* end)
	{
		if (begin == null)
			return;
		void** first = (void**)DecodePointer(begin);
		void** last = (void**)DecodePointer(end);
		while (last > first)
		{
			last--;
			((delegate*<void>)*last)();
		}
		Marshal.FreeHGlobal(new IntPtr(first));
		begin = null;
		end = null;
		EndCriticalSection();
	}

	/// <summary>
	/// The exit-time work of the C runtime without ending the process: its streams are flushed.
	/// </summary>
	[SecurityCritical]
	internal static void _cexit()
	{
		Console.Out.Flush();
		Console.Error.Flush();
	}

	[SecurityCritical]
	internal static void AllocateLockHandle(object value)
	{
		lockHandle = (int)GCHandle.ToIntPtr(GCHandle.Alloc(value));
	}

	[SecurityCritical]
	internal static object GetLockObject()
	{
		if (lockHandle == 0)
			return null;
		return GCHandle.FromIntPtr(new IntPtr(lockHandle)).Target;
	}

	[SecurityCritical]
	internal static void FreeLockHandle()
	{
		GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
		lockHandle = 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> destructor)
	{
		// Elements are destroyed last to first, as C++ destroys an array.
		byte* p = (byte*)ptr + size * count;
		while (count-- > 0u)
		{
			p -= size;
			destructor(p);
		}
	}

	/// <summary>
	/// An exception_ptr is two 4-byte words: the GCHandle of the exception and a heap count of
	/// the copies sharing it, released with the last copy.
	/// </summary>
	internal unsafe static void __ExceptionPtrCopy(void* dest, void* src)
	{
		*(int*)dest = *(int*)src;
		*(int*)((byte*)dest + 4) = *(int*)((byte*)src + 4);
		if (*(int*)((byte*)src + 4) != 0)
			*(int*)*(int*)((byte*)src + 4) += 1;
	}

	internal unsafe static void __ExceptionPtrDestroy(void* ptr)
	{
		int* count = (int*)*(int*)((byte*)ptr + 4);
		if (count != null && --*count == 0)
		{
			GCHandle.FromIntPtr(new IntPtr(*(int*)ptr)).Free();
			delete(count, 4u);
		}
		*(int*)ptr = 0;
		*(int*)((byte*)ptr + 4) = 0;
	}
}
