/*
 * Manages raw native memory for four growable arrays and for GCHandle slots that link native
 * structs to managed mRemoteRecordSearch and mLoggingSettings objects. The arrays hold
 * WideStringVector records (12 bytes each), eDatabaseFieldType values (4 bytes), EdgeItem entries
 * (28 bytes) and ulongs (8 bytes). The array headers used here are three 32-bit words: the first
 * element at offset 0, one past the last used element at 4, and the end of storage at 8. Counts,
 * capacities and room checks are byte differences between those words divided by the element size.
 * Allocation sends blocks of 4096 bytes or more to AllocateLargeAligned and smaller ones to @new,
 * and growth proposes one and a half times the current capacity. RecordPair and EdgeItemPair track
 * a range that is still being built, so it can be destroyed if building stops early or committed
 * once it is done.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using FoX;
using FoX.Care2;
using FoX.KSMS;
using Std;

internal unsafe partial class Module1
{
	/// <summary>
	/// The first 32-bit word of the native struct holds a GCHandle value stored there by
	/// AllocateRemoteSearchHandle. Rebuilding the GCHandle from that word gives back the managed
	/// object. The cast throws if the target is some other type, and a null target comes back as
	/// null.
	/// </summary>
	[SecuritySafeCritical]
	internal static mRemoteRecordSearch ReadRemoteSearchHandle(RemoteSearchHandle* self)
	{
		// Only 32 bits are read, the same width that AllocateRemoteSearchHandle writes.
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (mRemoteRecordSearch)gCHandle.Target;
	}

	/// <summary>
	/// Changes which object an already allocated handle refers to, without creating a new handle,
	/// so the word in the native struct stays the same. That word must already hold a handle from
	/// AllocateRemoteSearchHandle. Returns self so calls can be chained.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static RemoteSearchHandle* WriteRemoteSearchHandle(RemoteSearchHandle* self, mRemoteRecordSearch target)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = target;
		return self;
	}

	/// <summary>
	/// Allocates a normal GCHandle, which keeps target reachable while the handle exists, and
	/// writes the handle value into the struct's first word. This must run before
	/// ReadRemoteSearchHandle or WriteRemoteSearchHandle is used on the same struct.
	/// </summary>
	internal static RemoteSearchHandle* AllocateRemoteSearchHandle(RemoteSearchHandle* self, mRemoteRecordSearch target)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(target);
		*(int*)self = (int)intPtr.ToPointer();
		return self;
	}

	/// <summary>
	/// Same read scheme as ReadRemoteSearchHandle, for a handle whose target must be an
	/// mLoggingSettings.
	/// </summary>
	[SecuritySafeCritical]
	internal static mLoggingSettings ReadLoggingSettingsHandle(LoggingSettingsHandle* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (mLoggingSettings)gCHandle.Target;
	}

	/// <summary>
	/// Retargets the handle already stored in the struct's first word, so that word must have been
	/// filled by AllocateLoggingSettingsHandle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static LoggingSettingsHandle* WriteLoggingSettingsHandle(LoggingSettingsHandle* self, mLoggingSettings target)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = target;
		return self;
	}

	/// <summary>
	/// Creates the handle that ReadLoggingSettingsHandle and WriteLoggingSettingsHandle later
	/// rebuild from the struct's first word.
	/// </summary>
	internal static LoggingSettingsHandle* AllocateLoggingSettingsHandle(LoggingSettingsHandle* self, mLoggingSettings target)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(target);
		*(int*)self = (int)intPtr.ToPointer();
		return self;
	}

	/// <summary>
	/// Forwards to AddEdgeItemAtEnd, so both entry points share one capacity check.
	/// </summary>
	internal static void PushBackEdgeItem(EdgeItemVector* self, EdgeItem* value)
	{
		AddEdgeItemAtEnd(self, value);
	}

	/// <summary>
	/// Appends a copy of value to the EdgeItem array whose first, last and end pointers sit at
	/// offsets 0, 4 and 8.
	/// </summary>
	internal static void AddEdgeItemAtEnd(EdgeItemVector* self, EdgeItem* value)
	{
		// The current last pointer is also the address of the slot the new element goes into.
		uint end = (uint)*(int*)((byte*)self + 4);
		int hasRoom;
		// When the last element pointer has reached the end of storage there is no spare slot, and
		// the append goes through EmplaceReallocate instead of constructing in place.
		if (*(int*)((byte*)self + 8) == (int)end)
		{
			hasRoom = 0;
		}
		else
		{
			hasRoom = 1;
		}

		// When there is room, the item is copy-built in the spare slot and last moves forward by
		// one 28-byte element, for example from 0x100 to 0x11C.
		if ((byte)hasRoom != 0)
		{
			CopyConstruct((EdgeItem*)end, value);
			*(int*)((byte*)self + 4) += 28;
		}
		else
		{
			// EmplaceReallocate receives the old last pointer as the position where the new item
			// goes.
			EmplaceReallocate(self, (EdgeItem*)end, value);
		}
	}

	/// <summary>
	/// Does the same as the room branch of AddEdgeItemAtEnd but without the check. The caller must
	/// already know that HasUnusedCapacity(self) is true, or the write goes past the end of
	/// storage.
	/// </summary>
	internal static void AppendEdgeItemUnchecked(EdgeItemVector* self, EdgeItem* value)
	{
		CopyConstruct((EdgeItem*)*(int*)((byte*)self + 4), value);
		*(int*)((byte*)self + 4) += 28;
	}

	/// <summary>
	/// Destroying one record is simply Tidy on its three-word header.
	/// </summary>
	internal static void DestroyRecordEntry(WideStringVector* self)
	{
		Tidy(self);
	}

	/// <summary>
	/// Sets first, last and end to zero, which gives an empty header with no storage. Nothing the
	/// old words pointed to is released here.
	/// </summary>
	internal static WideStringVector* ZeroVectorHeader(WideStringVector* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// The length is the 32-bit word at byte offset 16 of the string.
	/// </summary>
	internal static uint GetStringLength(WideString* self)
	{
		return (uint)*(int*)((byte*)self + 16);
	}

	/// <summary>
	/// Clearing the length goes through SetStringLength with 0 rather than writing offset 16
	/// directly.
	/// </summary>
	internal static void ResetStringLength(WideString* self)
	{
		SetStringLength(self, 0u);
	}

	/// <summary>
	/// Returns the address of the last-used word at offset 4, so a caller can read or move the end
	/// of the used range in place.
	/// </summary>
	internal static WideStringVector** GetLastPointerSlot(NativeLineListCore* self)
	{
		return (WideStringVector**)((byte*)self + 4);
	}

	/// <summary>
	/// The allocator is read from the same address as the list core; no separate allocator field is
	/// read.
	/// </summary>
	internal static RecordAllocator* CastNativeLineListCoreToRecordAllocator(NativeLineListCore* self)
	{
		return (RecordAllocator*)self;
	}

	/// <summary>
	/// Offset 4 of the type list core holds the last-used pointer, while offset 0
	/// (GetFieldSlotAtOffset0) holds the first element.
	/// </summary>
	internal static eDatabaseFieldType** GetFieldSlotAtOffset4(NativeTypeListCore* self)
	{
		return (eDatabaseFieldType**)((byte*)self + 4);
	}

	internal static eDatabaseFieldType** GetFieldSlotAtOffset0(NativeTypeListCore* self)
	{
		return (eDatabaseFieldType**)self;
	}

	internal static FieldTypeAllocator* CastNativeTypeListCoreToFieldTypeAllocator(NativeTypeListCore* self)
	{
		return (FieldTypeAllocator*)self;
	}

	internal static void NoOpNativeTypeListCoreRelease(NativeTypeListCore* self)
	{
	}

	internal static UlongAllocator* CopyAllocatorState(UlongAllocator* self, UlongAllocator* allocator)
	{
		return self;
	}

	internal static UlongAllocator* CastNativeVectorCoreToUlongAllocator(NativeVectorCore* self)
	{
		return (UlongAllocator*)self;
	}

	internal static void NoOpRecordRangeClear(NativeLineList* self, WideStringVector* first, WideStringVector* last)
	{
	}

	/// <summary>
	/// There is spare room exactly when the end of storage (offset 8) differs from last (offset 4).
	/// An all-zero empty header therefore reports no room.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasUnusedCapacity(NativeLineList* self)
	{
		int result;
		if (*(int*)((byte*)self + 8) == *(int*)((byte*)self + 4))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}

		return (byte)result != 0;
	}

	internal static void NoOpFieldRangeFill(NativeTypeList* self, eDatabaseFieldType* first, eDatabaseFieldType* last)
	{
	}

	internal static void NoOpFieldRangeRemove(NativeTypeList* self, eDatabaseFieldType* _First, eDatabaseFieldType* _Last)
	{
	}

	/// <summary>
	/// Same test for the field type list: end at offset 8 against last at offset 4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasUnusedCapacity(NativeTypeList* self)
	{
		int result;
		if (*(int*)((byte*)self + 8) == *(int*)((byte*)self + 4))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}

		return (byte)result != 0;
	}

	/// <summary>
	/// The header is zeroed first, so a request for zero leaves an empty vector and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AllocateCapacityBuffer(NativeVector* self, uint _Newcapacity)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		if (_Newcapacity == 0)
		{
			return false;
		}

		// 536870911 is the largest count whose byte size, times 8, still fits in 32 bits. Larger
		// requests go to XlengthUlong before any allocation.
		if (_Newcapacity > 536870911)
		{
			XlengthUlong();
		}

		// First and last both point at the new block, so the vector is empty but has its full
		// capacity. For _Newcapacity 3 the end word becomes ptr + 24.
		ulong* ptr = AllocateUlongStorage((UlongAllocator*)self, _Newcapacity);
		*(int*)self = (int)ptr;
		*(int*)((byte*)self + 4) = (int)ptr;
		*(int*)((byte*)self + 8) = (int)_Newcapacity * 8 + (int)ptr;
		return true;
	}

	/// <summary>
	/// Zeroes first, last and end, giving an empty header.
	/// </summary>
	internal static WideStringVectorCore* ResetStringHeader(WideStringVectorCore* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static void NoOpEdgeRangeFill(EdgeItemVector* self, EdgeItem* first, EdgeItem* last)
	{
	}

	/// <summary>
	/// Same spare-room test for the EdgeItem array, used before an unchecked append.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasUnusedCapacity(EdgeItemVector* self)
	{
		int result;
		if (*(int*)((byte*)self + 8) == *(int*)((byte*)self + 4))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}

		return (byte)result != 0;
	}

	internal static RecordAllocator* CastRecordBuilderCoreToRecordAllocator(RecordBuilderCore* self)
	{
		return (RecordAllocator*)self;
	}

	/// <summary>
	/// Offset 8 is the end of storage, as opposed to the last-used pointer at offset 4.
	/// </summary>
	internal static WideStringVector** GetEndPointerSlot(NativeLineListCore* self)
	{
		return (WideStringVector**)((byte*)self + 8);
	}

	internal static WideStringVector** GetLastPointerSlotAtOffset4(NativeLineListCore* self)
	{
		return (WideStringVector**)((byte*)self + 4);
	}

	internal static NativeLineListData* CastNativeLineListCoreToData(NativeLineListCore* self)
	{
		return (NativeLineListData*)self;
	}

	internal static FieldTypeAllocator* CastFieldTypeBuilderCoreToFieldTypeAllocator(FieldTypeBuilderCore* self)
	{
		return (FieldTypeAllocator*)self;
	}

	internal static eDatabaseFieldType** GetEndFieldSlot(NativeTypeListCore* self)
	{
		return (eDatabaseFieldType**)((byte*)self + 8);
	}

	internal static eDatabaseFieldType** GetLastFieldSlot(NativeTypeListCore* self)
	{
		return (eDatabaseFieldType**)((byte*)self + 4);
	}

	internal static NativeTypeListData* CastNativeTypeListCoreToData(NativeTypeListCore* self)
	{
		return (NativeTypeListData*)self;
	}

	internal static UlongAllocator* CastUlongBuilderCoreToUlongAllocator(UlongBuilderCore* self)
	{
		return (UlongAllocator*)self;
	}

	/// <summary>
	/// 536870911 × 8 = 4294967288, which is the largest ulong count whose byte size fits in a uint.
	/// </summary>
	internal static uint NativeVectorMaxCapacity(NativeVector* self)
	{
		return 536870911u;
	}

	/// <summary>
	/// The byte size is the count shifted left by 3. Counts above 536870911 would wrap around, so
	/// the size saturates to uint.MaxValue instead.
	/// </summary>
	internal static ulong* AllocateUlongStorage(UlongAllocator* self, uint _Count)
	{
		uint byteCount = _Count << 3;
		if (536870911 < _Count)
		{
			byteCount = uint.MaxValue;
		}

		void* ptr;
		// Blocks of 4096 bytes or more use AllocateLargeAligned: 512 ulongs make exactly 4096
		// bytes and go there, while 511 ulongs (4088 bytes) go through @new. A zero count returns
		// null without allocating.
		if (byteCount >= 4096)
		{
			ptr = AllocateLargeAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			ptr = @new(byteCount);
		}
		else
		{
			ptr = null;
		}

		return (ulong*)ptr;
	}

	/// <summary>
	/// Offset 4 of the edge core holds the last-used pointer.
	/// </summary>
	internal static EdgeItem** GetEdgeLastSlot(EdgeItemVectorCore* self)
	{
		return (EdgeItem**)((byte*)self + 4);
	}

	internal static NativeLineListData* CastRecordBuilderCoreToNativeLineListData(RecordBuilderCore* self)
	{
		return (NativeLineListData*)self;
	}

	internal static NativeLineListData* CastNativeLineListCoreToDataAlt(NativeLineListCore* self)
	{
		return (NativeLineListData*)self;
	}

	internal static NativeTypeListData* CastFieldTypeBuilderCoreToNativeTypeListData(FieldTypeBuilderCore* self)
	{
		return (NativeTypeListData*)self;
	}

	internal static NativeTypeListData* CastNativeTypeListCoreToDataAlt(NativeTypeListCore* self)
	{
		return (NativeTypeListData*)self;
	}

	/// <summary>
	/// Returns the same limit as NativeVectorMaxCapacity, here reached through the allocator.
	/// </summary>
	internal static uint UlongMaxCapacity(UlongAllocator* allocator)
	{
		return 536870911u;
	}

	internal static NativeLineListData* CastRecordBuilderCoreToNativeLineListDataAlt(RecordBuilderCore* self)
	{
		return (NativeLineListData*)self;
	}

	internal static NativeTypeListData* CastFieldTypeBuilderCoreToNativeTypeListDataAlt(FieldTypeBuilderCore* self)
	{
		return (NativeTypeListData*)self;
	}

	internal static WideStringVector* IdentityRecord(WideStringVector* _Arg)
	{
		return _Arg;
	}

	internal static WideStringVector* IdentityRecordPtr(WideStringVector* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// The allocator is not used; the record is copy-built directly at _Ptr.
	/// </summary>
	internal static void ConstructRecordAt(RecordAllocator* allocator, WideStringVector* _Ptr, WideStringVector* source)
	{
		CopyConstruct(_Ptr, source);
	}

	internal static eDatabaseFieldType* IdentityFieldType(eDatabaseFieldType* _Arg)
	{
		return _Arg;
	}

	internal static eDatabaseFieldType* IdentityFieldTypeAlt(eDatabaseFieldType* _Arg)
	{
		return _Arg;
	}

	internal static eDatabaseFieldType* IdentityFieldTypePtr(eDatabaseFieldType* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// A field type is a single 32-bit value, so constructing one is a plain word copy.
	/// </summary>
	internal static void AssignFieldTypeAt(FieldTypeAllocator* allocator, eDatabaseFieldType* _Ptr, eDatabaseFieldType* source)
	{
		*(int*)_Ptr = *(int*)source;
	}

	/// <summary>
	/// Zeroes the header; the allocator argument is not stored.
	/// </summary>
	internal static NativeVectorCore* ResetAllocatorHeader(NativeVectorCore* self, UlongAllocator* _Al)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// The vector's own address is passed as the allocator argument.
	/// </summary>
	internal static ulong* CopyUlongRangeWithAlloc(NativeVector* self, ulong* _First, ulong* _Last, ulong* _Dest)
	{
		return CopyUlongRange(_First, _Last, _Dest, (UlongAllocator*)self);
	}

	internal static EdgeItem* IdentityEdgeItem2(EdgeItem* _Arg)
	{
		return _Arg;
	}

	internal static void ConstructEdgeItemAt(EdgeAllocator* allocator, EdgeItem* _Ptr, EdgeItem* source)
	{
		CopyConstruct(_Ptr, source);
	}

	internal static void NoOpFieldRangeDestroy(eDatabaseFieldType* _First, eDatabaseFieldType* _Last, FieldTypeAllocator* _Al)
	{
	}

	internal static WideStringBuilderCore* InitEmptyWideStringBuilderCore(WideStringBuilderCore* self, _Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static WideStringVector** GetFirstPointerSlot(NativeLineListCore* self)
	{
		return (WideStringVector**)self;
	}

	/// <summary>
	/// Capacity is (end − first) / 12. With 120 bytes allocated the capacity is 10 and the proposal
	/// is 10 + 5 = 15, so a request for 11 gets 15 and a request for 20 gets 20.
	/// </summary>
	internal static uint GrowRecordCapacity(NativeLineList* self, uint _Newsize)
	{
		uint capacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 12);
		uint grown = capacity >> 1;
		// 357913941 is the largest record count whose byte size, times 12, fits in 32 bits. If
		// adding half again would pass it, the requested size is returned as it is.
		if (capacity > 357913941 - grown)
		{
			return _Newsize;
		}

		grown += capacity;
		uint result;
		if (grown >= _Newsize)
		{
			result = grown;
		}
		else
		{
			result = _Newsize;
		}

		return result;
	}

	/// <summary>
	/// Walks the range in 12-byte steps and calls Tidy on each record. An empty range does nothing.
	/// _Last must be reachable from _First in whole 12-byte steps, or the loop does not stop at it.
	/// </summary>
	internal static void DestroyRecordRange(NativeLineList* self, WideStringVector* _First, WideStringVector* _Last)
	{
		WideStringVector* ptr = _First;
		if (ptr != _Last)
		{
			do
			{
				Tidy(ptr);
				ptr = (WideStringVector*)((byte*)ptr + 12);
			}
			while (ptr != _Last);
		}
	}

	/// <summary>
	/// Returns nothing; MoveRecordRangeReturn makes the same call and also returns the end of the
	/// moved range.
	/// </summary>
	internal static void MoveRecordRange(NativeLineList* self, WideStringVector* _First, WideStringVector* _Last, WideStringVector* _Dest)
	{
		UninitializedMove(_First, _Last, _Dest, (RecordAllocator*)self);
	}

	internal static WideStringVector* MoveRecordRangeReturn(NativeLineList* self, WideStringVector* _First, WideStringVector* _Last, WideStringVector* _Dest)
	{
		return UninitializedMove(_First, _Last, _Dest, (RecordAllocator*)self);
	}

	internal static uint MaxRecordCount(NativeLineList* self)
	{
		return 357913941u;
	}

	/// <summary>
	/// The count is (last − first) / 12; for example, a 36-byte used range holds 3 records.
	/// </summary>
	internal static uint RecordCount(NativeLineList* self)
	{
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 12);
	}

	internal static WideStringVector* AllocateRecordBlock(RecordAllocator* self, uint _Count)
	{
		uint byteCount = _Count * 12;
		if (357913941 < _Count)
		{
			byteCount = uint.MaxValue;
		}

		void* ptr;
		if (byteCount >= 4096)
		{
			ptr = AllocateLargeAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			ptr = @new(byteCount);
		}
		else
		{
			ptr = null;
		}

		return (WideStringVector*)ptr;
	}

	/// <summary>
	/// Capacity is (end − first) shifted right by 2. With 40 bytes allocated the capacity is 10 and
	/// the proposal is 15. The cap is 1073741823, whose byte size, times 4, still fits in a uint.
	/// </summary>
	internal static uint GrowFieldCapacity(NativeTypeList* self, uint _Newsize)
	{
		uint capacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
		uint grown = capacity >> 1;
		if (capacity > 1073741823 - grown)
		{
			return _Newsize;
		}

		grown += capacity;
		uint result;
		if (grown >= _Newsize)
		{
			result = grown;
		}
		else
		{
			result = _Newsize;
		}

		return result;
	}

	/// <summary>
	/// Field types are moved as raw bytes through MoveFieldBlock.
	/// </summary>
	internal static void MoveFieldRange(NativeTypeList* self, eDatabaseFieldType* _First, eDatabaseFieldType* _Last, eDatabaseFieldType* _Dest)
	{
		MoveFieldBlock(_First, _Last, _Dest, (FieldTypeAllocator*)self);
	}

	internal static eDatabaseFieldType* MoveFieldRangeReturn(NativeTypeList* self, eDatabaseFieldType* _First, eDatabaseFieldType* _Last, eDatabaseFieldType* _Dest)
	{
		return MoveFieldBlock(_First, _Last, _Dest, (FieldTypeAllocator*)self);
	}

	internal static uint MaxFieldCount(NativeTypeList* self)
	{
		return 1073741823u;
	}

	/// <summary>
	/// The count is the used byte range divided by 4; for example, 16 bytes hold 4 field types.
	/// </summary>
	internal static uint FieldCount(NativeTypeList* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 2);
	}

	/// <summary>
	/// Field counts over 1073741823 saturate the byte size to uint.MaxValue. Otherwise 1024 fields
	/// is 4096 bytes and goes through AllocateLargeAligned.
	/// </summary>
	internal static eDatabaseFieldType* AllocateFieldBlock(FieldTypeAllocator* self, uint _Count)
	{
		uint byteCount = _Count << 2;
		if (1073741823 < _Count)
		{
			byteCount = uint.MaxValue;
		}

		void* ptr;
		if (byteCount >= 4096)
		{
			ptr = AllocateLargeAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			ptr = @new(byteCount);
		}
		else
		{
			ptr = null;
		}

		return (eDatabaseFieldType*)ptr;
	}

	internal static WideStringVectorData* ZeroInitWideStringVectorData(WideStringVectorData* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Capacity is (end − first) / 28, so 280 bytes give 10 and a proposal of 15. The cap is
	/// 153391689, because 153391689 × 28 = 4294967292 still fits in a uint.
	/// </summary>
	internal static uint GrowEdgeCapacity(EdgeItemVector* self, uint _Newsize)
	{
		uint capacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 28);
		uint grown = capacity >> 1;
		if (capacity > 153391689 - grown)
		{
			return _Newsize;
		}

		grown += capacity;
		uint result;
		if (grown >= _Newsize)
		{
			result = grown;
		}
		else
		{
			result = _Newsize;
		}

		return result;
	}

	/// <summary>
	/// MoveEdgeRange calls MoveEdgeBlock, while MoveEdgeRangeReturn calls a different helper,
	/// MoveEdgeBlockReturningEnd.
	/// </summary>
	internal static void MoveEdgeRange(EdgeItemVector* self, EdgeItem* _First, EdgeItem* _Last, EdgeItem* _Dest)
	{
		MoveEdgeBlock(_First, _Last, _Dest, (EdgeAllocator*)self);
	}

	internal static EdgeItem* MoveEdgeRangeReturn(EdgeItemVector* self, EdgeItem* _First, EdgeItem* _Last, EdgeItem* _Dest)
	{
		return MoveEdgeBlockReturningEnd(_First, _Last, _Dest, (EdgeAllocator*)self);
	}

	internal static uint MaxEdgeCount(EdgeItemVector* self)
	{
		return 153391689u;
	}

	internal static uint EdgeCount(EdgeItemVector* self)
	{
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 28);
	}

	internal static EdgeItem* AllocateEdgeBlock(EdgeAllocator* self, uint _Count)
	{
		uint byteCount = _Count * 28;
		if (153391689 < _Count)
		{
			byteCount = uint.MaxValue;
		}

		void* ptr;
		if (byteCount >= 4096)
		{
			ptr = AllocateLargeAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			ptr = @new(byteCount);
		}
		else
		{
			ptr = null;
		}

		return (EdgeItem*)ptr;
	}

	internal static WideStringAllocator* IdentityWideStringAllocatorRef(WideStringAllocator* self)
	{
		return self;
	}

	internal static uint MaxRecordCount(RecordAllocator* allocator)
	{
		return 357913941u;
	}

	internal static WideStringVector** GetEndPointerAtOffset8(NativeLineListCore* self)
	{
		return (WideStringVector**)((byte*)self + 8);
	}

	internal static WideStringVector** GetFirstPointerSlotAtOffset0(NativeLineListCore* self)
	{
		return (WideStringVector**)self;
	}

	internal static RecordAllocator* CastNativeLineListCoreToRecordAllocatorAlt(NativeLineListCore* self)
	{
		return (RecordAllocator*)self;
	}

	internal static void NoOpNativeLineListCoreRelease(NativeLineListCore* self)
	{
	}

	internal static uint MaxFieldCount(FieldTypeAllocator* allocator)
	{
		return 1073741823u;
	}

	internal static eDatabaseFieldType** GetFieldSlotAtOffset8(NativeTypeListCore* self)
	{
		return (eDatabaseFieldType**)((byte*)self + 8);
	}

	internal static eDatabaseFieldType** GetFirstFieldSlot(NativeTypeListCore* self)
	{
		return (eDatabaseFieldType**)self;
	}

	internal static FieldTypeAllocator* CastNativeTypeListCoreToFieldTypeAllocatorAlt(NativeTypeListCore* self)
	{
		return (FieldTypeAllocator*)self;
	}

	/// <summary>
	/// The tag is not read; the move is the same as MoveRecordRange.
	/// </summary>
	internal static void MoveRecordRangeTagged(NativeLineList* self, WideStringVector* _First, WideStringVector* _Last, WideStringVector* _Dest, AllocatorTag tag)
	{
		UninitializedMove(_First, _Last, _Dest, (RecordAllocator*)self);
	}

	/// <summary>
	/// Capacity counts allocated slots up to end (offset 8), whereas RecordCount stops at last
	/// (offset 4).
	/// </summary>
	internal static uint RecordCapacity(NativeLineList* self)
	{
		return (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 12);
	}

	internal static void MoveFieldRangeTagged(NativeTypeList* self, eDatabaseFieldType* _First, eDatabaseFieldType* _Last, eDatabaseFieldType* _Dest, AllocatorTag tag)
	{
		MoveFieldBlock(_First, _Last, _Dest, (FieldTypeAllocator*)self);
	}

	/// <summary>
	/// Counts allocated field slots up to end, unlike FieldCount, which stops at last.
	/// </summary>
	internal static uint FieldCapacity(NativeTypeList* self)
	{
		return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
	}

	internal static WideStringAllocator* CopyWideStringAllocator(WideStringAllocator* self, WideStringAllocator* _Al)
	{
		return self;
	}

	internal static uint MaxEdgeCount(EdgeAllocator* allocator)
	{
		return 153391689u;
	}

	internal static EdgeAllocator* CastEdgeItemVectorCoreToEdgeAllocator(EdgeItemVectorCore* self)
	{
		return (EdgeAllocator*)self;
	}

	internal static void MoveEdgeRangeTagged(EdgeItemVector* self, EdgeItem* _First, EdgeItem* _Last, EdgeItem* _Dest, CopyTag tag)
	{
		MoveEdgeBlock(_First, _Last, _Dest, (EdgeAllocator*)self);
	}

	internal static RecordAllocator* CastRecordBuilderCoreToRecordAllocatorAlt(RecordBuilderCore* self)
	{
		return (RecordAllocator*)self;
	}

	internal static FieldTypeAllocator* CastFieldTypeBuilderCoreToFieldTypeAllocatorAlt(FieldTypeBuilderCore* self)
	{
		return (FieldTypeAllocator*)self;
	}

	internal static EdgeAllocator* CastEdgeItemBuilderCoreToEdgeAllocator(EdgeItemBuilderCore* self)
	{
		return (EdgeAllocator*)self;
	}

	internal static UlongAllocator* IdentityAllocator(UlongAllocator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The allocator argument is not stored; the core starts as an all-zero header.
	/// </summary>
	internal static UlongBuilderCore* ConstructUlongBuilderCoreFromOne(UlongBuilderCore* self, _One_then_variadic_args_t tag, UlongAllocator* _Val1)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// memmove copes with overlap between the source and destination. The result is the address
	/// just past the copied bytes: 3 ulongs move 24 bytes and return _Dest + 24, and an empty range
	/// returns _Dest.
	/// </summary>
	internal static ulong* CopyUlongRange(ulong* _First, ulong* _Last, ulong* _Dest, UlongAllocator* _Al)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (ulong*)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Takes the addresses of two iterator variables and reads the pointers they hold. The byte gap
	/// shifted right by 3 gives the element count.
	/// </summary>
	internal static int UlongPtrCount(ulong** _First, ulong** _Last)
	{
		return *(int*)_Last - *(int*)_First >> 3;
	}

	internal static void NoOpFieldRangeTagged(eDatabaseFieldType* first, eDatabaseFieldType* last, FieldTypeAllocator* allocator, AllocatorTag tag)
	{
	}

	internal static void DestroyRecordRangeAlt(WideStringVector* _First, WideStringVector* _Last, RecordAllocator* _Al)
	{
		WideStringVector* ptr = _First;
		if (ptr != _Last)
		{
			do
			{
				Tidy(ptr);
				ptr = (WideStringVector*)((byte*)ptr + 12);
			}
			while (ptr != _Last);
		}
	}

	/// <summary>
	/// Reads the two pointers held by the iterator variables and divides their byte gap by the
	/// 12-byte record size.
	/// </summary>
	internal static int RecordPtrCount(WideStringVector** _First, WideStringVector** _Last)
	{
		return (*(int*)_Last - *(int*)_First) / 12;
	}

	/// <summary>
	/// Copies the 4-byte enum values as raw bytes, with the same overlap handling and return value
	/// as CopyUlongRange.
	/// </summary>
	internal static eDatabaseFieldType* MoveFieldBlock(eDatabaseFieldType* _First, eDatabaseFieldType* _Last, eDatabaseFieldType* _Dest, FieldTypeAllocator* _Al)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (eDatabaseFieldType*)((byte*)_Dest + byteCount);
	}

	internal static int FieldPtrCount(eDatabaseFieldType** _First, eDatabaseFieldType** _Last)
	{
		return *(int*)_Last - *(int*)_First >> 2;
	}

	internal static int EdgePtrCount(EdgeItem** _First, EdgeItem** _Last)
	{
		return (*(int*)_Last - *(int*)_First) / 28;
	}

	/// <summary>
	/// Saturates like AllocateEdgeBlock but allocates nothing: 153391689 gives 4294967292, while
	/// 153391690 gives uint.MaxValue.
	/// </summary>
	internal static uint ClampEdgeByteCount(uint _Count)
	{
		uint byteCount = _Count * 28;
		return 153391689 >= _Count ? byteCount : uint.MaxValue;
	}

	internal static WideStringVectorCore* ConstructWideStringVectorCoreFromAllocator(WideStringVectorCore* self, WideStringAllocator* _Al)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static NativeVectorData* ResetNativeVectorData(NativeVectorData* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static ulong* IdentityUlongPtr(ulong* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Gives the same result as UlongPtrCount; the iterator tag is not read.
	/// </summary>
	internal static int UlongIteratorDistance(ulong** _First, ulong** _Last, random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First >> 3;
	}

	internal static ulong* IdentityUlongSrc(ulong* _Src, int offset)
	{
		return _Src;
	}

	internal static _Really_trivial_ptr_iterator_tag* IdentityIteratorTag(_Really_trivial_ptr_iterator_tag* self, ulong** first, ulong** last)
	{
		return self;
	}

	/// <summary>
	/// Neither tag changes the copy, which is a plain memmove returning the end of the destination.
	/// </summary>
	internal static ulong* CopyUlongRangeTagged(ulong* _First, ulong* _Last, ulong* _Dest, UlongAllocator* allocator, _Really_trivial_ptr_iterator_tag iteratorTag, AllocatorTag tag)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (ulong*)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Stores the raw pointer into the iterator variable as a 32-bit word.
	/// </summary>
	internal static void AssignUlongIterator(ulong** _It, ulong* _UIt)
	{
		*(int*)_It = (int)_UIt;
	}

	/// <summary>
	/// Moves _First itself forward in 12-byte steps, calling Tidy on each record until it reaches
	/// _Last.
	/// </summary>
	internal static void DestroyRecordRangeTagged(WideStringVector* _First, WideStringVector* _Last, RecordAllocator* _Al, CopyTag tag)
	{
		if (_First != _Last)
		{
			do
			{
				Tidy(_First);
				_First = (WideStringVector*)((byte*)_First + 12);
			}
			while (_First != _Last);
		}
	}

	internal static WideStringVector* IdentityRecordPtrAlt(WideStringVector* _Ptr)
	{
		return _Ptr;
	}

	internal static int RecordPtrIteratorDistance(WideStringVector** _First, WideStringVector** _Last, random_access_iterator_tag tag)
	{
		return (*(int*)_Last - *(int*)_First) / 12;
	}

	internal static WideStringVector* IdentityRecordSrc(WideStringVector* _Src, int offset)
	{
		return _Src;
	}

	internal static void AssignRecordIterator(WideStringVector** _It, WideStringVector* _UIt)
	{
		*(int*)_It = (int)_UIt;
	}

	internal static eDatabaseFieldType* IdentityFieldTypePtrAlt(eDatabaseFieldType* _Ptr)
	{
		return _Ptr;
	}

	internal static int FieldPtrIteratorDistance(eDatabaseFieldType** _First, eDatabaseFieldType** _Last, random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First >> 2;
	}

	internal static eDatabaseFieldType* IdentityFieldSrc(eDatabaseFieldType* _Src, int offset)
	{
		return _Src;
	}

	internal static _Really_trivial_ptr_iterator_tag* IdentityFieldIteratorTag(_Really_trivial_ptr_iterator_tag* self, eDatabaseFieldType** first, eDatabaseFieldType** last)
	{
		return self;
	}

	internal static eDatabaseFieldType* MoveFieldRangeTaggedAlt(eDatabaseFieldType* _First, eDatabaseFieldType* _Last, eDatabaseFieldType* _Dest, FieldTypeAllocator* allocator, _Really_trivial_ptr_iterator_tag iteratorTag, AllocatorTag tag)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (eDatabaseFieldType*)((byte*)_Dest + byteCount);
	}

	internal static void AssignFieldIterator(eDatabaseFieldType** _It, eDatabaseFieldType* _UIt)
	{
		*(int*)_It = (int)_UIt;
	}

	internal static EdgeItem* IdentityEdgePtr(EdgeItem* _Ptr)
	{
		return _Ptr;
	}

	internal static int EdgePtrIteratorDistance(EdgeItem** _First, EdgeItem** _Last, random_access_iterator_tag tag)
	{
		return (*(int*)_Last - *(int*)_First) / 28;
	}

	internal static EdgeItem* IdentityEdgeSrc(EdgeItem* _Src, int offset)
	{
		return _Src;
	}

	internal static void AssignEdgeIterator(EdgeItem** _It, EdgeItem* _UIt)
	{
		*(int*)_It = (int)_UIt;
	}

	internal static WideStringAllocator* IdentityWideStringAllocatorValue(WideStringAllocator* _Arg)
	{
		return _Arg;
	}

	internal static WideStringBuilderCore* ConstructWideStringBuilderCoreFromOne(WideStringBuilderCore* self, _One_then_variadic_args_t tag, WideStringAllocator* _Val1)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Moves begin up to end, so the items built so far count as committed, and returns the new
	/// begin.
	/// </summary>
	internal static EdgeItem* ResetEdgeItemPairToEnd(EdgeItemPair* self)
	{
		int end = *(int*)((byte*)self + 4);
		*(int*)self = end;
		return (EdgeItem*)end;
	}

	internal static void DestroyEdgeItemPair(EdgeItemPair* self)
	{
		EdgeItem* ptr;
		EdgeItem* ptr2 = (EdgeItem*)*(int*)((byte*)self + 4);
		for (ptr = (EdgeItem*)*(int*)self; ptr != ptr2; ptr = (EdgeItem*)((byte*)ptr + 28))
		{
		}
	}

	/// <summary>
	/// Begin and end both start at _Dest, so the pair covers an empty range; the allocator pointer
	/// sits at offset 8.
	/// </summary>
	internal static EdgeItemPair* InitEdgeItemPair(EdgeItemPair* self, EdgeItem* _Dest, EdgeAllocator* _Al_)
	{
		*(int*)self = (int)_Dest;
		*(int*)((byte*)self + 4) = (int)_Dest;
		*(int*)((byte*)self + 8) = (int)_Al_;
		return self;
	}

	/// <summary>
	/// Moving begin to end commits the constructed records. After that, DestroyRecordPair has nothing
	/// left between begin and end to destroy.
	/// </summary>
	internal static WideStringVector* ResetRecordPairToEnd(RecordPair* self)
	{
		int end = *(int*)((byte*)self + 4);
		*(int*)self = end;
		return (WideStringVector*)end;
	}

	/// <summary>
	/// Destroys only the records built between begin and end, for example after a failure part way
	/// through. It does nothing once ResetRecordPairToEnd has run.
	/// </summary>
	internal static void DestroyRecordPair(RecordPair* self)
	{
		WideStringVector* ptr;
		WideStringVector* ptr2 = (WideStringVector*)*(int*)((byte*)self + 4);
		for (ptr = (WideStringVector*)*(int*)self; ptr != ptr2; ptr = (WideStringVector*)((byte*)ptr + 12))
		{
			Tidy(ptr);
		}
	}

	/// <summary>
	/// Starts an empty range at _Dest. AppendRecordFromPtr then extends end, and DestroyRecordPair
	/// or ResetRecordPairToEnd closes it.
	/// </summary>
	internal static RecordPair* InitRecordPair(RecordPair* self, WideStringVector* _Dest, RecordAllocator* _Al_)
	{
		*(int*)self = (int)_Dest;
		*(int*)((byte*)self + 4) = (int)_Dest;
		*(int*)((byte*)self + 8) = (int)_Al_;
		return self;
	}

	internal static WideStringVector* IdentityRecordRef(WideStringVector* _Arg)
	{
		return _Arg;
	}

	internal static EdgeItem* IdentityEdgeRef(EdgeItem* _Arg)
	{
		return _Arg;
	}

	internal static ulong* CopyUlongRangeAlt(ulong* _First, ulong* _Last, ulong* _Dest)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (ulong*)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// The allocator is not used; only the record's Tidy runs.
	/// </summary>
	internal static void DestroyRecordAt(RecordAllocator* allocator, WideStringVector* _Ptr)
	{
		Tidy(_Ptr);
	}

	/// <summary>
	/// Moves source into the slot at the pair's end and advances end by one 12-byte record, so
	/// DestroyRecordPair covers it if building stops early. Afterwards source is left zeroed.
	/// </summary>
	internal static void AppendRecordFromPtr(RecordPair* self, WideStringVector* source)
	{
		MoveRecordFromRight((WideStringVector*)*(int*)((byte*)self + 4), source);
		*(int*)((byte*)self + 4) += 12;
	}

	internal static eDatabaseFieldType* CopyFieldRange(eDatabaseFieldType* _First, eDatabaseFieldType* _Last, eDatabaseFieldType* _Dest)
	{
		uint byteCount = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (eDatabaseFieldType*)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Copies rather than moves the item into the slot at end and advances 28 bytes, leaving source
	/// unchanged.
	/// </summary>
	internal static void AppendEdgeItemFromPtr(EdgeItemPair* self, EdgeItem* source)
	{
		CopyConstruct((EdgeItem*)*(int*)((byte*)self + 4), source);
		*(int*)((byte*)self + 4) += 28;
	}

	internal static void AppendEdgeItemFromPtrAlt(EdgeItemPair* self, EdgeItem* source)
	{
		CopyConstruct((EdgeItem*)*(int*)((byte*)self + 4), source);
		*(int*)((byte*)self + 4) += 28;
	}

	/// <summary>
	/// Tidies the record, then frees its 12 bytes only when bit 0 of flags is set; with flags 0 the
	/// storage stays allocated. Returns the same address in both cases.
	/// </summary>
	internal static void* ReleaseRecordBlock(WideStringVector* self, uint flags)
	{
		Tidy(self);
		if ((flags & 1) != 0)
		{
			delete(self, 12u);
		}

		return (void*)self;
	}

	internal static WideStringVector* IdentityRecordArg(WideStringVector* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Unlike ConstructRecordAt, this moves the record, leaving source zeroed.
	/// </summary>
	internal static void MoveConstructRecordAt(RecordAllocator* allocator, WideStringVector* _Ptr, WideStringVector* source)
	{
		MoveRecordFromRight(_Ptr, source);
	}

	internal static EdgeItem* IdentityEdgeArg(EdgeItem* _Arg)
	{
		return _Arg;
	}

	internal static void ConstructEdgeItemAtAlt(EdgeAllocator* allocator, EdgeItem* _Ptr, EdgeItem* source)
	{
		CopyConstruct(_Ptr, source);
	}

	internal static EdgeItem* IdentityEdgeValue(EdgeItem* _Arg)
	{
		return _Arg;
	}

	internal static void ConstructEdgeItemAtBeta(EdgeAllocator* allocator, EdgeItem* _Ptr, EdgeItem* source)
	{
		CopyConstruct(_Ptr, source);
	}

	/// <summary>
	/// After the three words are taken, the source is zeroed so that a later Tidy on it cannot
	/// release what the destination now owns.
	/// </summary>
	internal static WideStringVector* MoveRecordFromRight(WideStringVector* self, WideStringVector* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((byte*)_Right + 4) = 0;
		*(int*)((byte*)_Right + 8) = 0;
		return self;
	}
}
