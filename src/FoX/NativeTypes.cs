/*
 * Declares native C++ types of the FoX namespace as opaque blocks. Each struct has no fields, only
 * a fixed byte size, so managed code reads and writes their contents through pointers and byte
 * offsets. The two enums name no members, so their values appear as casts such as (eProbeResult)2.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FoX
{
	/// <summary>Vtable word, two ints at 4 and 8, the 24-byte detail text at 12.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36)]
	internal struct BaseException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 64)]
	internal struct FileIOException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 64)]
	internal struct LockException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct LoggingSettingsHandle
	{
	}

	/// <summary>
	/// The first word holds the GCHandle of the managed search object. DestroyRecordSearchCore
	/// frees that handle and zeroes the word.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct mxRemoteRecordSearch
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 44)]
	internal struct OutOfBoundsException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct RemoteRecordSearch
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct RemoteSearchHandle
	{
	}

	/// <summary>
	/// Its destroy function releases the wide string at offset 12.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct StructuredException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36)]
	internal struct UserCanceledException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct WinOperationException
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 60)]
	internal struct XMLFormatException
	{
	}

	internal enum eDatabaseFieldType
	{
	}

	internal enum eProbeResult
	{
	}
}
