using System;
using FoX.Care2;
using Std;

internal partial class Module1
{
	/// <summary>
	/// Blocks of 4096 bytes or more: 35 bytes more are taken so that the block can start on a
	/// 32-byte boundary with the address @new returned in the word just below it (see Deallocate).
	/// </summary>
	internal unsafe static void* AllocateLargeAligned(uint _Bytes)
	{
		uint size = _Bytes + 35u;
		if (size <= _Bytes)
		{
			throw new OutOfMemoryException();
		}
		uint container = (uint)@new(size);
		uint ptr = (container + 35u) & ~31u;
		*(int*)(ptr - 4) = (int)container;
		return (void*)ptr;
	}

	internal unsafe static void* Allocate(uint _Bytes)
	{
		return _Bytes >= 4096u ? AllocateLargeAligned(_Bytes) : _Bytes != 0u ? @new(_Bytes) : null;
	}

	internal unsafe static void Deallocate(void* ptr, uint _Bytes)
	{
		if (_Bytes >= 4096u)
		{
			ptr = (void*)*((int*)ptr - 1);
			_Bytes += 35u;
		}
		delete(ptr, _Bytes);
	}

	internal unsafe static void XlengthMaestro()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthFullRes()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthWideString()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthFloat()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthStringType()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthUShort()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthResItemVectorList()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static void XlengthUlong()
	{
		throw new InvalidOperationException("vector too long");
	}

	internal unsafe static MaestroSearchResult* AllocateMaestroResults(MaestroAllocator* allocator, uint _Count)
	{
		return (MaestroSearchResult*)Allocate(GetResultAllocationSize(_Count));
	}

	internal unsafe static FullResItem* AllocateFullResItems(FullResAllocator* allocator, uint _Count)
	{
		return (FullResItem*)Allocate(GetResultAllocationSize(_Count));
	}

	/// <summary>
	/// Frees the storage of a vector whose elements need no destruction and zeroes its three words.
	/// </summary>
	internal unsafe static void Tidy(void* self)
	{
		Tidy((NativeVector*)self);
	}

	internal unsafe static void Tidy(MaestroResultVector* self)
	{
		DestroySearchResultRange((MaestroSearchResult*)*(int*)self, (MaestroSearchResult*)*(int*)((byte*)self + 4), (MaestroAllocator*)self);
		Tidy((void*)self);
	}

	internal unsafe static void Tidy(ResItem64Vector* self)
	{
		DestroyRange(*(int*)self, *(int*)((byte*)self + 4), (ResItem64Allocator*)self);
		Tidy((void*)self);
	}

	internal unsafe static void Release(ResItemVector* self)
	{
		Tidy((void*)self);
	}

	internal unsafe static void Tidy(WideStringVector* self)
	{
		DestroyRange((WideString*)*(int*)self, (WideString*)*(int*)((byte*)self + 4), (WideStringAllocator*)self);
		Tidy((void*)self);
	}

	internal unsafe static void DestroyRange(WideString* _First, WideString* _Last, WideStringAllocator* _Al)
	{
		for (; _First != _Last; _First = (WideString*)((byte*)_First + 24))
		{
			ReleaseString(_First);
		}
	}

	/// <summary>
	/// Assigns [_First, _Last) to a vector whose elements of the given size copy as plain bytes.
	/// When the range does not fit, the storage is replaced by one half again as large as the old,
	/// or as large as the range if that is more.
	/// </summary>
	internal unsafe static void AssignTrivialRange(void* self, int _First, int _Last, uint size)
	{
		uint bytes = (uint)(_Last - _First);
		uint capacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self) / size;
		if (bytes > capacity * size)
		{
			uint grown = (capacity + (capacity >> 1)) * size;
			if (grown < bytes)
			{
				grown = bytes;
			}
			Tidy(self);
			int buffer = (int)Allocate(grown);
			*(int*)self = buffer;
			*(int*)((byte*)self + 8) = buffer + (int)grown;
		}
		memmove((void*)*(int*)self, (void*)_First, bytes);
		*(int*)((byte*)self + 4) = *(int*)self + (int)bytes;
	}

	internal unsafe static void AssignRange(FloatVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		AssignTrivialRange(self, _First, _Last, 4u);
	}

	internal unsafe static void AssignRange(StringTypeVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		AssignTrivialRange(self, _First, _Last, 4u);
	}

	internal unsafe static void AssignRange(UShortVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		AssignTrivialRange(self, _First, _Last, 2u);
	}

	internal unsafe static void AssignRange(FullResultItemVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		AssignTrivialRange(self, _First, _Last, 12u);
	}

	internal unsafe static void AssignRange(IntVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		AssignTrivialRange(self, _First, _Last, 4u);
	}

	internal unsafe static void AssignRange(TextItemPointerVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		AssignTrivialRange(self, _First, _Last, 4u);
	}

	/// <summary>
	/// The old items are destroyed first and the range is then built anew, in the same storage when
	/// it is large enough. The range must not lie in self.
	/// </summary>
	internal unsafe static void AssignRange(ResItem64Vector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		uint newSize = (uint)((_Last - _First) / 40);
		Clear(self);
		if (newSize > (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 40))
		{
			uint newCapacity = GetResItem64GrowCapacity(self, newSize);
			Tidy((void*)self);
			int buffer = (int)Allocate(GetResItem64AllocationSize(newCapacity));
			*(int*)self = buffer;
			*(int*)((byte*)self + 8) = buffer + (int)newCapacity * 40;
		}
		*(int*)((byte*)self + 4) = (int)UninitializedCopy((ResItem64*)_First, (ResItem64*)_Last, (ResItem64*)*(int*)self, (ResItem64Allocator*)self);
	}

	internal unsafe static void AssignRange(ResItemVectorList* self, int _First, int _Last, forward_iterator_tag tag)
	{
		uint newSize = (uint)((_Last - _First) / 12);
		DestroyResItemVectorRange((ResItemVector*)*(int*)self, (ResItemVector*)*(int*)((byte*)self + 4), (ResItemVectorAllocator*)self);
		*(int*)((byte*)self + 4) = *(int*)self;
		if (newSize > (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 12))
		{
			uint newCapacity = GetResItemVectorListGrowCapacity(self, newSize);
			Tidy((void*)self);
			ReserveResItemVectorList(self, newCapacity);
		}
		*(int*)((byte*)self + 4) = (int)CopyResItemVectors(self, (ResItemVector*)_First, (ResItemVector*)_Last, (ResItemVector*)*(int*)self);
	}

	internal unsafe static void AssignRange(WideStringVector* self, int _First, int _Last, forward_iterator_tag tag)
	{
		uint newSize = (uint)((_Last - _First) / 24);
		DestroyRange((WideString*)*(int*)self, (WideString*)*(int*)((byte*)self + 4), (WideStringAllocator*)self);
		*(int*)((byte*)self + 4) = *(int*)self;
		if (newSize > (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 24))
		{
			uint newCapacity = GetWideStringGrowCapacity(self, newSize);
			Tidy((void*)self);
			ReserveWideStringVector(self, newCapacity);
		}
		*(int*)((byte*)self + 4) = (int)CopyWideStrings(self, (WideString*)_First, (WideString*)_Last, (WideString*)*(int*)self);
	}

	/// <summary>
	/// Range construction: the vector must be empty, as after InitEmptyIntVectorCore.
	/// </summary>
	internal unsafe static void ConstructRange(IntVector* vector, int* first, int* last, forward_iterator_tag tag)
	{
		AssignRange(vector, (int)first, (int)last, tag);
	}

	internal unsafe static void ConstructRange(TextItemPointerVector* vector, TextItem** first, TextItem** last, forward_iterator_tag tag)
	{
		AssignRange(vector, (int)first, (int)last, tag);
	}

	internal unsafe static void ConstructRange(WideStringVector* vector, WideString* first, WideString* last, forward_iterator_tag tag)
	{
		AssignRange(vector, (int)first, (int)last, tag);
	}

	/// <summary>
	/// Builds a copy of value in raw storage: both edge vectors start empty and are then assigned.
	/// _Where is a long because callers pass the slot as a uint or as an int.
	/// </summary>
	internal unsafe static void ConstructAt(long _Where, ResItem64* value)
	{
		for (int offset = 8; offset < 32; offset += 4)
		{
			*(int*)((byte*)_Where + offset) = 0;
		}
		CopyResItem64((ResItem64*)_Where, value);
	}

	internal unsafe static void ConstructAt(long _Where, WideString* value)
	{
		CopyConstruct((WideString*)_Where, value);
	}

	/// <summary>
	/// The target is raw storage: it is made an empty string (capacity 7) before Assign assigns to it.
	/// </summary>
	internal unsafe static void CopyConstruct(WideString* target, WideString* source)
	{
		*(int*)((byte*)target + 20) = 7;
		SetStringLength(target, 0u);
		Assign(target, source);
	}

	internal unsafe static ResItem64* UninitializedCopy(ResItem64* first, ResItem64* last, ResItem64* dest, ResItem64Allocator* allocator)
	{
		for (; first != last; first = (ResItem64*)((byte*)first + 40))
		{
			ConstructAt((long)dest, first);
			dest = (ResItem64*)((byte*)dest + 40);
		}
		return dest;
	}

	/// <summary>
	/// Moves each item into raw storage; the source keeps its id and score but its two edge vectors
	/// (words 8 to 28) are left empty.
	/// </summary>
	internal unsafe static ResItem64* UninitializedMove(ResItem64* first, ResItem64* last, ResItem64* dest, ResItem64Allocator* allocator)
	{
		for (; first != last; first = (ResItem64*)((byte*)first + 40))
		{
			memmove(dest, first, 40u);
			for (int offset = 8; offset < 32; offset += 4)
			{
				*(int*)((byte*)first + offset) = 0;
			}
			dest = (ResItem64*)((byte*)dest + 40);
		}
		return dest;
	}

	/// <summary>
	/// Moves each string into raw storage, heap buffer and all, and leaves the source empty.
	/// </summary>
	internal unsafe static WideString* UninitializedMove(WideString* first, WideString* last, WideString* dest, WideStringAllocator* allocator)
	{
		for (; first != last; first = (WideString*)((byte*)first + 24))
		{
			memmove(dest, first, 24u);
			*(int*)((byte*)first + 20) = 7;
			SetStringLength(first, 0u);
			dest = (WideString*)((byte*)dest + 24);
		}
		return dest;
	}

	/// <summary>
	/// The new item is built in the new storage before the old items move there, as value may point
	/// into the old storage.
	/// </summary>
	internal unsafe static void EmplaceReallocate(ResItem64Vector* self, uint _Where, ResItem64* value)
	{
		int offset = (int)_Where - *(int*)self;
		uint newSize = Size(self) + 1;
		uint newCapacity = GetResItem64GrowCapacity(self, newSize);
		int buffer = (int)Allocate(GetResItem64AllocationSize(newCapacity));
		ConstructAt(buffer + offset, value);
		MoveResItem64Range(self, (ResItem64*)*(int*)self, (ResItem64*)_Where, (ResItem64*)buffer);
		MoveResItem64Range(self, (ResItem64*)_Where, (ResItem64*)*(int*)((byte*)self + 4), (ResItem64*)(buffer + offset + 40));
		Tidy(self);
		*(int*)self = buffer;
		*(int*)((byte*)self + 4) = buffer + (int)newSize * 40;
		*(int*)((byte*)self + 8) = buffer + (int)newCapacity * 40;
	}

	internal unsafe static void EmplaceReallocate(WideStringVector* self, uint _Where, WideString* value)
	{
		int offset = (int)_Where - *(int*)self;
		uint newSize = Size(self) + 1;
		uint newCapacity = GetWideStringGrowCapacity(self, newSize);
		int buffer = (int)AllocateWideStrings((WideStringAllocator*)self, newCapacity);
		CopyConstruct((WideString*)(buffer + offset), value);
		MoveWideStringRange(self, (WideString*)*(int*)self, (WideString*)_Where, (WideString*)buffer);
		MoveWideStringRange(self, (WideString*)_Where, (WideString*)*(int*)((byte*)self + 4), (WideString*)(buffer + offset + 24));
		Tidy(self);
		*(int*)self = buffer;
		*(int*)((byte*)self + 4) = buffer + (int)newSize * 24;
		*(int*)((byte*)self + 8) = buffer + (int)newCapacity * 24;
	}

	internal unsafe static void EmplaceBack(TextItemPointerVector* self, TextItem** value)
	{
		uint last = (uint)*(int*)((byte*)self + 4);
		if (*(int*)((byte*)self + 8) != (int)last)
		{
			AssignTextItemPtr((TextItemAllocator*)self, (TextItem**)last, value);
			*(int*)((byte*)self + 4) += 4;
		}
		else
		{
			EmplaceReallocate(self, last, value);
		}
	}

	internal unsafe static void EmplaceReallocate(TextItemPointerVector* self, uint _Where, TextItem** value)
	{
		int offset = (int)_Where - *(int*)self;
		uint newSize = Size(self) + 1;
		uint newCapacity = GetTextItemGrowCapacity(self, newSize);
		int buffer = (int)Allocate(newCapacity * 4);
		AssignTextItemPtr((TextItemAllocator*)self, (TextItem**)(buffer + offset), value);
		MoveTextItemRange(self, (TextItem**)*(int*)self, (TextItem**)_Where, (TextItem**)buffer);
		MoveTextItemRange(self, (TextItem**)_Where, (TextItem**)*(int*)((byte*)self + 4), (TextItem**)(buffer + offset + 4));
		Tidy((void*)self);
		*(int*)self = buffer;
		*(int*)((byte*)self + 4) = buffer + (int)newSize * 4;
		*(int*)((byte*)self + 8) = buffer + (int)newCapacity * 4;
	}

	internal unsafe static void EmplaceReallocate(EdgeItemVector* self, EdgeItem* _Where, EdgeItem* value)
	{
		int offset = (int)_Where - *(int*)self;
		uint newSize = EdgeCount(self) + 1;
		uint newCapacity = GrowEdgeCapacity(self, newSize);
		int buffer = (int)AllocateEdgeBlock((EdgeAllocator*)self, newCapacity);
		CopyConstruct((EdgeItem*)(buffer + offset), value);
		MoveEdgeRange(self, (EdgeItem*)*(int*)self, _Where, (EdgeItem*)buffer);
		MoveEdgeRange(self, _Where, (EdgeItem*)*(int*)((byte*)self + 4), (EdgeItem*)(buffer + offset + 28));
		Tidy((void*)self);
		*(int*)self = buffer;
		*(int*)((byte*)self + 4) = buffer + (int)newSize * 28;
		*(int*)((byte*)self + 8) = buffer + (int)newCapacity * 28;
	}

	internal unsafe static void CopyConstruct(EdgeItem* _Ptr, EdgeItem* source)
	{
		memmove(_Ptr, source, 28u);
	}

	internal unsafe static EdgeItem* MoveEdgeBlockReturningEnd(EdgeItem* _First, EdgeItem* _Last, EdgeItem* _Dest, EdgeAllocator* _Al)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (EdgeItem*)((byte*)_Dest + byteCount);
	}

	internal unsafe static void MoveEdgeBlock(EdgeItem* _First, EdgeItem* _Last, EdgeItem* _Dest, EdgeAllocator* _Al)
	{
		MoveEdgeBlockReturningEnd(_First, _Last, _Dest, _Al);
	}

	internal unsafe static WideStringVector* UninitializedMove(WideStringVector* _First, WideStringVector* _Last, WideStringVector* _Dest, RecordAllocator* _Al)
	{
		for (; _First != _Last; _First = (WideStringVector*)((byte*)_First + 12))
		{
			MoveRecordFromRight(_Dest, _First);
			_Dest = (WideStringVector*)((byte*)_Dest + 12);
		}
		return _Dest;
	}

	/// <summary>
	/// Copy construction of a record (a vector of wide strings) in raw storage.
	/// </summary>
	internal unsafe static void CopyConstruct(WideStringVector* _Ptr, WideStringVector* source)
	{
		ZeroVectorHeader(_Ptr);
		ConstructWideStringRange(_Ptr, (WideString*)*(int*)source, (WideString*)*(int*)((byte*)source + 4));
	}

	/// <summary>
	/// Allocates the 32-byte head node. Its three links point at itself, and it is marked black and
	/// nil (bytes 12 and 13), as the head of an empty tree is.
	/// </summary>
	internal unsafe static BlockPointer* AllocateHeadNode(BufferHolder* holder)
	{
		BlockPointer* node = AllocateBlockPointerBuffer((BlockAllocator*)holder, 1u);
		*(int*)node = (int)node;
		*(int*)((byte*)node + 4) = (int)node;
		*(int*)((byte*)node + 8) = (int)node;
		*(byte*)((byte*)node + 12) = 1;
		*(byte*)((byte*)node + 13) = 1;
		return node;
	}
}
