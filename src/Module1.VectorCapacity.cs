/*
 * Helpers for vector-like containers whose header is three 32-bit words: the address of the first
 * element, one past the last element, and the end of the reserved buffer. Sizes, counts and
 * capacities all come from byte distances between those words divided by the element width (2, 4,
 * 12, 24 or 40 bytes), and most element types have a count limit chosen so that limit times width
 * still fits in a uint. Reserve methods zero a header, allocate a buffer, and point first and last
 * at it with the end word past it. Grow methods pick one and a half times the current capacity, or
 * the requested size when that is larger or growth would pass the limit. Ranges are moved with
 * memmove or the UninitializedMove and UninitializedCopy helpers, 12-byte items are destroyed by
 * calling Release on each one, and many per-type helpers just return their argument or have empty
 * bodies.
 */
using System.Runtime.InteropServices;

using FoX.Care2;

using Std;

internal partial class Module1
{
	/// <summary>
	/// Forwards with a default forward-iterator tag so that ConstructRange receives the
	/// range-construction form.
	/// </summary>
	internal static unsafe void ConstructIntRange(IntVector* vector, int* first, int* last)
	{
		// A default instance is enough here, because the tag's type is what picks the
		// ConstructRange overload that takes a forward_iterator_tag.
		forward_iterator_tag tag = default(forward_iterator_tag);
		ConstructRange(vector, first, last, tag);
	}

	/// <summary>
	/// Zeroes the three header words (first, last and end), so size and capacity both read as 0.
	/// Most Init methods in this file use the same pattern and return the pointer they were given
	/// so the call can be chained.
	/// </summary>
	internal static unsafe IntVectorCore* InitEmptyIntVectorCore(IntVectorCore* core, IntAllocator* allocator)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe int* CopyIntRange(IntVector* vector, int* first, int* last, int* dest)
	{
		// The vector's own address is passed in the allocator position. MemMoveIntRange returns
		// dest advanced by the copied byte count, so the result points just past the last int
		// written.
		return MemMoveIntRange(first, last, dest, (IntAllocator*)vector);
	}

	internal static unsafe TextItemPointerVector* IdentityTextVector(TextItemPointerVector* value)
	{
		return value;
	}

	/// <summary>
	/// Forwards to ConstructRange with a default forward-iterator tag.
	/// </summary>
	internal static unsafe void ConstructTextItemRange(TextItemPointerVector* vector, TextItem** first, TextItem** last)
	{
		forward_iterator_tag tag = default(forward_iterator_tag);
		ConstructRange(vector, first, last, tag);
	}

	internal static unsafe TextItem** IdentityTextItemArg(TextItem** arg)
	{
		return arg;
	}

	internal static unsafe TextItem** IdentityTextItemPtr(TextItem** ptr)
	{
		return ptr;
	}

	/// <summary>
	/// Only the TextItem pointer stored at source is copied into target. The item it points to is
	/// not duplicated, so both slots then refer to the same TextItem.
	/// </summary>
	internal static unsafe void AssignTextItemPtr(TextItemAllocator* allocator, TextItem** target, TextItem** source)
	{
		*target = *source;
	}

	internal static unsafe TextItemVectorCore* InitEmptyTextItemVectorCore(TextItemVectorCore* core, TextItemAllocator* allocator)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe TextItem** CopyTextItemRange(TextItemPointerVector* vector, TextItem** first, TextItem** last, TextItem** dest)
	{
		return MemMoveTextItemRange(first, last, dest, (TextItemAllocator*)vector);
	}

	internal static unsafe WideStringVector* IdentityWideStringVector(WideStringVector* value)
	{
		return value;
	}

	/// <summary>
	/// Forwards to ConstructRange with a default forward-iterator tag.
	/// </summary>
	internal static unsafe void ConstructWideStringRange(WideStringVector* vector, WideString* first, WideString* last)
	{
		forward_iterator_tag tag = default(forward_iterator_tag);
		ConstructRange(vector, first, last, tag);
	}

	internal static unsafe WideString* IdentityWideStringArg(WideString* arg)
	{
		return arg;
	}

	internal static unsafe WideString* IdentityWideStringPtr(WideString* ptr)
	{
		return ptr;
	}

	/// <summary>
	/// The element copy is delegated to CopyConstruct, so wide strings are not copied word by word here.
	/// </summary>
	internal static unsafe void AssignWideStringPtr(WideStringAllocator* allocator, WideString* target, WideString* source)
	{
		CopyConstruct(target, source);
	}

	/// <summary>
	/// The allocator swap methods in this file, tagged or not, all have empty bodies, so swapping
	/// containers of these types exchanges no allocator state.
	/// </summary>
	internal static unsafe void SwapFloatAllocators(FloatAllocator* left, FloatAllocator* right)
	{
	}

	internal static unsafe void SwapStringTypeAllocators(StringTypeAllocator* left, StringTypeAllocator* right)
	{
	}

	internal static unsafe void SwapUShortAllocators(UShortAllocator* left, UShortAllocator* right)
	{
	}

	internal static unsafe void SwapResItemVectorAllocators(ResItemVectorAllocator* left, ResItemVectorAllocator* right)
	{
	}

	internal static unsafe void SwapWideStringAllocators(WideStringAllocator* left, WideStringAllocator* right)
	{
	}

	internal static unsafe void SwapItemAllocators(FullResAllocator* left, FullResAllocator* right)
	{
	}

	internal static unsafe void SwapItemAllocatorsAlt(FullResAllocator* left, FullResAllocator* right)
	{
	}

	/// <summary>
	/// The _Zero_then_variadic_args_t tag only selects this overload. The holder ends up with null
	/// first, last and end, the same as the other zeroing initializers.
	/// </summary>
	internal static unsafe ItemBuilderHolder* InitZeroItemBuilder(ItemBuilderHolder* holder, _Zero_then_variadic_args_t tag)
	{
		((int*)holder)[0] = 0;
		((int*)holder)[1] = 0;
		((int*)holder)[2] = 0;
		return holder;
	}

	internal static unsafe void SwapResItem64Allocators(ResItem64Allocator* left, ResItem64Allocator* right)
	{
	}

	internal static unsafe BuilderCore* InitZeroBuilderCore(BuilderCore* core, _Zero_then_variadic_args_t tag)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe void SwapIntAllocators(IntAllocator* left, IntAllocator* right)
	{
	}

	internal static unsafe IntBuilderCore* InitZeroIntBuilderCore(IntBuilderCore* core, _Zero_then_variadic_args_t tag)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe void SwapTextItemAllocators(TextItemAllocator* left, TextItemAllocator* right)
	{
	}

	internal static unsafe TextItemBuilderCore* InitZeroTextItemBuilderCore(TextItemBuilderCore* core, _Zero_then_variadic_args_t tag)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	/// <summary>
	/// The float range destroy does nothing, and the int, ushort, string-type and pointer-range
	/// destroy methods here are empty in the same way.
	/// </summary>
	internal static unsafe void DestroyFloatRange(float* first, float* last, FloatAllocator* allocator)
	{
	}

	internal static unsafe void DestroyStringTypeRange(eStrType* first, eStrType* last, StringTypeAllocator* allocator)
	{
	}

	internal static unsafe void DestroyUShortRange(ushort* first, ushort* last, UShortAllocator* allocator)
	{
	}

	/// <summary>
	/// Calls Release on each 12-byte item in order. An empty range calls nothing. The range length must
	/// be a multiple of 12 for the loop to reach last.
	/// </summary>
	internal static unsafe void DestroyResItemVectorRange(ResItemVector* first, ResItemVector* last, ResItemVectorAllocator* allocator)
	{
		// Example: a range of three items spans 36 bytes, so Release runs on first, first + 12 and
		// first + 24, and the loop stops when current reaches first + 36.
		ResItemVector* current = first;
		if (current != last)
		{
			do
			{
				Release(current);
				current = (ResItemVector*)((byte*)current + 12);
			}
			while (current != last);
		}
	}

	/// <summary>
	/// Each 12-byte search result is treated as a FullResultItemVector and released with Release. The
	/// range length must be a multiple of 12.
	/// </summary>
	internal static unsafe void DestroySearchResultRange(MaestroSearchResult* first, MaestroSearchResult* last, MaestroAllocator* allocator)
	{
		MaestroSearchResult* current = first;
		if (current != last)
		{
			do
			{
				Release((FullResultItemVector*)current);
				current = (MaestroSearchResult*)((byte*)current + 12);
			}
			while (current != last);
		}
	}

	internal static uint GetResultAllocationSize(uint count)
	{
		// Counts up to 357913941 give an exact byte size, because 357913941 * 12 = 4294967292 fits
		// in a uint. One more, 357913942, would wrap to 8 bytes, so larger counts get
		// uint.MaxValue instead of a small wrapped size.
		if (357913941u >= count)
		{
			return count * 12u;
		}
		return uint.MaxValue;
	}

	internal static unsafe void DeallocateBlockPointer(BlockAllocator* allocator, BlockPointer* ptr)
	{
		// A fixed size of 32 bytes is passed to the sized delete, so ptr has to point to a block
		// allocated with that size.
		delete(ptr, 32u);
	}

	internal static unsafe BlockPointerAllocator* IdentityBlockPointerAllocator(BlockPointerAllocator* value)
	{
		return value;
	}

	internal static unsafe void DestroyFullResRange(FullResItem* first, FullResItem* last, FullResAllocator* allocator)
	{
	}

	internal static uint GetResItem64AllocationSize(uint count)
	{
		// 107374182 * 40 = 4294967280 still fits in a uint. A count of 107374183 would wrap to 24
		// bytes, so counts past the limit report uint.MaxValue.
		if (107374182u >= count)
		{
			return count * 40u;
		}
		return uint.MaxValue;
	}

	internal static unsafe void DestroyEdgeItemRange(EdgeItem* first, EdgeItem* last, EdgeAllocator* allocator)
	{
		// The loop only advances in 28-byte steps and calls nothing for each item. last must
		// therefore be first plus a multiple of 28, or the loop never lands on it.
		EdgeItem* current = first;
		if (current != last)
		{
			do
			{
				current = (EdgeItem*)((byte*)current + 28);
			}
			while (current != last);
		}
	}

	internal static unsafe void DestroyIntRange(int* first, int* last, IntAllocator* allocator)
	{
	}

	internal static unsafe void DestroyTextItemRange(TextItem** first, TextItem** last, TextItemAllocator* allocator)
	{
	}

	internal static unsafe BlockPointerVector* IdentityBlockPointerVector(BlockPointerVector* value)
	{
		return value;
	}

	internal static unsafe void DeallocateBlockPointerVector(BlockAllocator* allocator, BlockPointerVector* ptr)
	{
	}

	/// <summary>
	/// This is a three-step swap through a local. When left and right are the same address, the
	/// value stays unchanged.
	/// </summary>
	internal static unsafe void SwapSBytes(sbyte* left, sbyte* right)
	{
		sbyte held = *left;
		*left = *right;
		*right = held;
	}

	internal static unsafe ArgHolder* IdentityVectorBase(VectorHeader* header, ArgHolder* arg)
	{
		return arg;
	}

	internal static unsafe ItemBuilderCore* InitEmptyItemBuilderCore(ItemBuilderCore* core)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe FullResAllocator* IdentityItemAllocator(FullResAllocator* allocator)
	{
		return allocator;
	}

	internal static unsafe ResItem64* GetResItem64FromIterator(ResItem64VectorIterator* iterator)
	{
		// The iterator's first word is read as the element address and cast to a pointer.
		return (ResItem64*)*(int*)iterator;
	}

	/// <summary>
	/// Stores in result the range's first word plus offset * 40 bytes. For example, offset 3 from a
	/// base of 1000 gives 1120. The product is computed as an int, so offset * 40 has to stay
	/// within int range.
	/// </summary>
	internal static unsafe ResItem64VectorIterator* OffsetResItem64Iterator(ResItem64Range* range, ResItem64VectorIterator* result, uint offset)
	{
		*(int*)result = (int)offset * 40 + *(int*)range;
		return result;
	}

	internal static unsafe uint GetResItem64GrowCapacity(ResItem64Vector* vector, uint newSize)
	{
		// Capacity in elements is the byte distance from first to end divided by 40, so a 400-byte
		// buffer has capacity 10.
		uint capacity = (uint)((((int*)vector)[2] - ((int*)vector)[0]) / 40);
		uint half = capacity >> 1;
		// The test is written as capacity > limit - half so that capacity + half, which could pass
		// the limit or wrap, is never computed first. When growth would exceed 107374182, the
		// requested size is returned as it is.
		if (capacity > 107374182u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		// Growth adds half the current capacity unless the request is larger. Capacity 10 grows to
		// 15, so newSize 12 gives 15 and newSize 20 gives 20. An empty vector grows to 0, so
		// newSize wins.
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe void CopyResItem64Range(ResItem64Vector* vector, ResItem64* first, ResItem64* last, ResItem64* dest)
	{
		UninitializedCopy(first, last, dest, (ResItem64Allocator*)vector);
	}

	internal static unsafe ResItem64* MoveResItem64Range(ResItem64Vector* vector, ResItem64* first, ResItem64* last, ResItem64* dest)
	{
		return UninitializedMove(first, last, dest, (ResItem64Allocator*)vector);
	}

	internal static unsafe ItemVectorCore* InitEmptyItemVectorCore(ItemVectorCore* core)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe EdgeAllocator* IdentityEdgeItemAllocator(EdgeAllocator* allocator)
	{
		return allocator;
	}

	internal static unsafe ItemVectorHolder* InitEmptyItemVectorHolder(ItemVectorHolder* holder)
	{
		((int*)holder)[0] = 0;
		((int*)holder)[1] = 0;
		((int*)holder)[2] = 0;
		return holder;
	}

	internal static unsafe void NoOpIntRange(IntVector* vector, int* first, int* last)
	{
	}

	/// <summary>
	/// This is the same growth rule with 4-byte ints: the byte distance is shifted right by 2, and
	/// growth is capped at 1073741823 because 1073741823 * 4 = 4294967292.
	/// </summary>
	internal static unsafe uint GetIntGrowCapacity(IntVector* vector, uint newSize)
	{
		uint capacity = (uint)(((int*)vector)[2] - ((int*)vector)[0] >> 2);
		uint half = capacity >> 1;
		if (capacity > 1073741823u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe void CopyIntRangeToDest(IntVector* vector, int* first, int* last, int* dest)
	{
		// The copy goes through MoveIntRange, which is a memmove, so overlapping source and
		// destination are handled. The end pointer it returns is discarded.
		MoveIntRange(first, last, dest, (IntAllocator*)vector);
	}

	internal static unsafe IntAllocator* IdentityIntAllocator(IntAllocator* allocator)
	{
		return allocator;
	}

	internal static unsafe ItemVectorCoreHolder* InitEmptyItemVectorCoreHolder(ItemVectorCoreHolder* holder)
	{
		((int*)holder)[0] = 0;
		((int*)holder)[1] = 0;
		((int*)holder)[2] = 0;
		return holder;
	}

	/// <summary>
	/// TextItem pointers take 4 bytes in this layout, so capacity uses the same shift by 2 and the
	/// same 1073741823 cap as the int vector.
	/// </summary>
	internal static unsafe uint GetTextItemGrowCapacity(TextItemPointerVector* vector, uint newSize)
	{
		uint capacity = (uint)(((int*)vector)[2] - ((int*)vector)[0] >> 2);
		uint half = capacity >> 1;
		if (capacity > 1073741823u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe void MoveTextItemRange(TextItemPointerVector* vector, TextItem** first, TextItem** last, TextItem** dest)
	{
		// The end pointer is discarded here. MoveTextItemRangeReturningEnd is the form that passes
		// it back.
		MoveTextItemRangeAlt(first, last, dest, (TextItemAllocator*)vector);
	}

	internal static unsafe TextItem** MoveTextItemRangeReturningEnd(TextItemPointerVector* vector, TextItem** first, TextItem** last, TextItem** dest)
	{
		return MoveTextItemRangeAlt(first, last, dest, (TextItemAllocator*)vector);
	}

	internal static unsafe TextItemAllocator* IdentityTextItemAllocator(TextItemAllocator* allocator)
	{
		return allocator;
	}

	internal static unsafe uint GetWideStringGrowCapacity(WideStringVector* vector, uint newSize)
	{
		// Wide strings are 24 bytes, so the divide is by 24. 178956970 is the largest count whose
		// byte size, times 24, still fits in a uint.
		uint capacity = (uint)((((int*)vector)[2] - ((int*)vector)[0]) / 24);
		uint half = capacity >> 1;
		// Example: capacity 150000000 gives half 75000000. Since 150000000 > 178956970 - 75000000,
		// growth would overrun the limit, so newSize is returned unchanged.
		if (capacity > 178956970u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe void MoveWideStringRange(WideStringVector* vector, WideString* first, WideString* last, WideString* dest)
	{
		UninitializedMove(first, last, dest, (WideStringAllocator*)vector);
	}

	internal static unsafe WideString* MoveWideStringRangeReturningEnd(WideStringVector* vector, WideString* first, WideString* last, WideString* dest)
	{
		return UninitializedMove(first, last, dest, (WideStringAllocator*)vector);
	}

	internal static unsafe uint GetWideStringMaxSize(WideStringVector* vector)
	{
		return 178956970u;
	}

	internal static unsafe WideString* AllocateWideStrings(WideStringAllocator* allocator, uint count)
	{
		// For counts over the limit this product can wrap in unsigned arithmetic. The branch below
		// replaces it with uint.MaxValue before it is used.
		uint size = count * 24u;
		// A count above the element limit gets a byte size of uint.MaxValue rather than a wrapped
		// small size, and that size goes to AllocateLargeAligned.
		if (178956970u < count)
		{
			size = uint.MaxValue;
		}
		else if (size < 4096u)
		{
			// A count of 0 gives size 0 and returns null without allocating. Example: 100 strings
			// take 2400 bytes, which is below 4096, so @new is called. 200 strings take 4800 bytes
			// and go to AllocateLargeAligned.
			if (size != 0u)
			{
				return (WideString*)@new(size);
			}
			return null;
		}
		return (WideString*)AllocateLargeAligned(size);
	}

	internal static unsafe uint GetWideStringAllocatorMaxSize(WideStringAllocator* allocator)
	{
		return 178956970u;
	}

	/// <summary>
	/// Only the holder's address is reinterpreted; no fields are read or converted.
	/// </summary>
	internal static unsafe ArgHolder* CastBufferHolderToVectorBase(BufferHolder* holder)
	{
		return (ArgHolder*)holder;
	}

	internal static unsafe void CopyResItem64RangeTagged(ResItem64Vector* vector, ResItem64* first, ResItem64* last, ResItem64* dest, CopyTag tag)
	{
		UninitializedCopy(first, last, dest, (ResItem64Allocator*)vector);
	}

	internal static unsafe void CopyIntRangeTagged(IntVector* vector, int* first, int* last, int* dest, AllocatorTag tag)
	{
		MoveIntRange(first, last, dest, (IntAllocator*)vector);
	}

	internal static unsafe void MoveTextItemRangeTagged(TextItemPointerVector* vector, TextItem** first, TextItem** last, TextItem** dest, AllocatorTag tag)
	{
		MoveTextItemRangeAlt(first, last, dest, (TextItemAllocator*)vector);
	}

	internal static unsafe void MoveWideStringRangeTagged(WideStringVector* vector, WideString* first, WideString* last, WideString* dest, AllocatorTag tag)
	{
		UninitializedMove(first, last, dest, (WideStringAllocator*)vector);
	}

	internal static unsafe ArgHolder* CastBufferHolderBaseToVectorBase(BufferHolderBase* holder)
	{
		return (ArgHolder*)holder;
	}

	internal static unsafe void SwapEdgeItemPointers(EdgeItem** left, EdgeItem** right)
	{
		EdgeItem* held = *left;
		*left = *right;
		*right = held;
	}

	internal static unsafe void DestroyResItem64Iterators(ResItem64VectorIterator* first, ResItem64VectorIterator* last)
	{
	}

	internal static unsafe void DestroyFloatPointerRange(float** first, float** last)
	{
	}

	internal static unsafe float* IdentityFloatPointer(float* ptr)
	{
		return ptr;
	}

	internal static unsafe void DestroyStringTypePointerRange(eStrType** first, eStrType** last)
	{
	}

	internal static unsafe eStrType* IdentityStringTypePointer(eStrType* ptr)
	{
		return ptr;
	}

	internal static unsafe ushort* IdentityUShortPointer(ushort* ptr)
	{
		return ptr;
	}

	internal static unsafe void DestroyResItemVectorPointerRange(ResItemVector** first, ResItemVector** last)
	{
	}

	internal static unsafe ResItemVector* IdentityResItemVectorPointer(ResItemVector* ptr)
	{
		return ptr;
	}

	internal static unsafe MaestroAllocator* IdentitySearchResultAllocator(MaestroAllocator* arg)
	{
		return arg;
	}

	/// <summary>
	/// This overload accepts an allocator, but the result is the same three zero words that the
	/// _Zero initializers produce.
	/// </summary>
	internal static unsafe MaestroBuilderCore* InitOneMaestroBuilderCore(MaestroBuilderCore* builder, _One_then_variadic_args_t tag, MaestroAllocator* allocator)
	{
		((int*)builder)[0] = 0;
		((int*)builder)[1] = 0;
		((int*)builder)[2] = 0;
		return builder;
	}

	internal static unsafe int CountSearchResults(MaestroSearchResult** first, MaestroSearchResult** last)
	{
		// Both arguments are dereferenced and the stored addresses subtracted. For example,
		// addresses 2000 and 2036 are 36 bytes apart, which is 3 results of 12 bytes.
		return ((int)*last - (int)*first) / 12;
	}

	internal static unsafe BlockAllocator* IdentityBlockAllocator(BlockAllocator* arg)
	{
		return arg;
	}

	/// <summary>
	/// Clears the first two words, then stores the result of AllocateHeadNode in the first word.
	/// </summary>
	internal static unsafe BufferHolder* InitBufferHolder(BufferHolder* holder, ArgHolder* arg, BlockAllocator* allocator)
	{
		((int*)holder)[0] = 0;
		((int*)holder)[1] = 0;
		*(int*)holder = (int)AllocateHeadNode(holder);
		return holder;
	}

	internal static unsafe void DestroyFullResPointerRange(FullResItem** first, FullResItem** last)
	{
	}

	internal static unsafe FullResItem* IdentityFullResPointer(FullResItem* ptr)
	{
		return ptr;
	}

	internal static unsafe FullResAllocator* IdentityItemAllocatorArg(FullResAllocator* arg)
	{
		return arg;
	}

	internal static unsafe ItemBuilderHolder* InitOneItemBuilder(ItemBuilderHolder* holder, _One_then_variadic_args_t tag, FullResAllocator* allocator)
	{
		((int*)holder)[0] = 0;
		((int*)holder)[1] = 0;
		((int*)holder)[2] = 0;
		return holder;
	}

	internal static unsafe int CountFullResItems(FullResItem** first, FullResItem** last)
	{
		return ((int)*last - (int)*first) / 12;
	}

	internal static unsafe void DestroyResItem64PointerRange(ResItem64** first, ResItem64** last)
	{
	}

	internal static unsafe ResItem64* IdentityResItem64Pointer(ResItem64* ptr)
	{
		return ptr;
	}

	internal static unsafe ResItem64Allocator* IdentityResItem64Allocator(ResItem64Allocator* arg)
	{
		return arg;
	}

	internal static unsafe OneArgResItemBuilder* InitOneResItem64Builder(OneArgResItemBuilder* builder, _One_then_variadic_args_t tag, ResItem64Allocator* allocator)
	{
		((int*)builder)[0] = 0;
		((int*)builder)[1] = 0;
		((int*)builder)[2] = 0;
		return builder;
	}

	internal static unsafe int CountResItem64Items(ResItem64** first, ResItem64** last)
	{
		// Divides the byte distance by 40, so element addresses 1000 and 1120 give 3 items.
		return ((int)*last - (int)*first) / 40;
	}

	internal static unsafe void SwapEdgeItemAllocatorsTagged(EdgeAllocator* left, EdgeAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void DestroyIntPointerRange(int** first, int** last)
	{
	}

	internal static unsafe int* IdentityIntPointer(int* ptr)
	{
		return ptr;
	}

	internal static unsafe IntAllocator* IdentityIntAllocatorArg(IntAllocator* arg)
	{
		return arg;
	}

	internal static unsafe IntBuilderCore* InitOneIntBuilderCore(IntBuilderCore* core, _One_then_variadic_args_t tag, IntAllocator* allocator)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe int* MemMoveIntRange(int* first, int* last, int* dest, IntAllocator* allocator)
	{
		// The byte count is taken as unsigned, so last must not come before first. Equal pointers
		// give 0, and memmove then copies nothing.
		uint byteCount = (uint)((byte*)last - (byte*)first);
		// memmove is defined for overlapping blocks, so dest may lie inside the source span.
		memmove(dest, first, byteCount);
		// Returns one past the last int written. Moving 3 ints copies 12 bytes and returns dest +
		// 3.
		return (int*)((byte*)dest + byteCount);
	}

	internal static unsafe int CountIntItems(int** first, int** last)
	{
		// Operator precedence makes this (last - first) >> 2, so a 16-byte span counts as 4 ints.
		return (int)*last - (int)*first >> 2;
	}

	internal static unsafe void DestroyTextItemTriplePointerRange(TextItem*** first, TextItem*** last)
	{
	}

	internal static unsafe TextItem** IdentityTextItemPointerArg(TextItem** ptr)
	{
		return ptr;
	}

	internal static unsafe TextItemAllocator* IdentityTextItemAllocatorArg(TextItemAllocator* arg)
	{
		return arg;
	}

	internal static unsafe TextItemBuilderCore* InitOneTextItemBuilderCore(TextItemBuilderCore* core, _One_then_variadic_args_t tag, TextItemAllocator* allocator)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe TextItem** MemMoveTextItemRange(TextItem** first, TextItem** last, TextItem** dest, TextItemAllocator* allocator)
	{
		uint byteCount = (uint)((byte*)last - (byte*)first);
		memmove(dest, first, byteCount);
		return (TextItem**)((byte*)dest + byteCount);
	}

	internal static unsafe int CountTextItemPointers(TextItem*** first, TextItem*** last)
	{
		// Uses the same byte-to-count conversion as CountIntItems, with 4-byte TextItem pointers.
		return (int)*last - (int)*first >> 2;
	}

	internal static unsafe void DestroyWideStringPointerRange(WideString** first, WideString** last)
	{
	}

	internal static unsafe WideString* IdentityWideStringPointer(WideString* ptr)
	{
		return ptr;
	}

	internal static unsafe void SwapFloatAllocatorsTagged(FloatAllocator* left, FloatAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapStringTypeAllocatorsTagged(StringTypeAllocator* left, StringTypeAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapUShortAllocatorsTagged(UShortAllocator* left, UShortAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapResItemVectorAllocatorsTagged(ResItemVectorAllocator* left, ResItemVectorAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapWideStringAllocatorsTagged(WideStringAllocator* left, WideStringAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapItemAllocatorsTagged(FullResAllocator* left, FullResAllocator* right, AllocatorTag tag)
	{
	}

	internal static unsafe void SwapItemAllocatorsAltTagged(FullResAllocator* left, FullResAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapResItem64AllocatorsTagged(ResItem64Allocator* left, ResItem64Allocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapIntAllocatorsTagged(IntAllocator* left, IntAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void SwapTextItemAllocatorsTagged(TextItemAllocator* left, TextItemAllocator* right, CopyTag tag)
	{
	}

	internal static unsafe void DestroyFloatRangeTagged(float* first, float* last, FloatAllocator* allocator, AllocatorTag tag)
	{
	}

	internal static unsafe void DestroyStringTypeRangeTagged(eStrType* first, eStrType* last, StringTypeAllocator* allocator, AllocatorTag tag)
	{
	}

	internal static unsafe void DestroyUShortRangeTagged(ushort* first, ushort* last, UShortAllocator* allocator, AllocatorTag tag)
	{
	}

	/// <summary>
	/// Walks first forward itself, so the caller's copy of first is not affected. The 12-byte
	/// stride matches DestroyResItemVectorRange.
	/// </summary>
	internal static unsafe void DestroyResItemVectorRangeTagged(ResItemVector* first, ResItemVector* last, ResItemVectorAllocator* allocator, CopyTag tag)
	{
		if (first != last)
		{
			do
			{
				Release(first);
				first = (ResItemVector*)((byte*)first + 12);
			}
			while (first != last);
		}
	}

	/// <summary>
	/// Uses the same 12-byte stride and Release call as DestroySearchResultRange.
	/// </summary>
	internal static unsafe void DestroySearchResultRangeTagged(MaestroSearchResult* first, MaestroSearchResult* last, MaestroAllocator* allocator, CopyTag tag)
	{
		if (first != last)
		{
			do
			{
				Release((FullResultItemVector*)first);
				first = (MaestroSearchResult*)((byte*)first + 12);
			}
			while (first != last);
		}
	}

	internal static unsafe BlockPointer** IdentityBlockPointerPointer(BlockPointer** value)
	{
		return value;
	}

	internal static unsafe void DeallocateBlockPointerPointers(BlockAllocator* allocator, BlockPointer** ptr)
	{
	}

	internal static unsafe void DestroyFullResRangeTagged(FullResItem* first, FullResItem* last, FullResAllocator* allocator, CopyTag tag)
	{
	}

	internal static unsafe void DestroyEdgeItemRangeTagged(EdgeItem* first, EdgeItem* last, EdgeAllocator* allocator, CopyTag tag)
	{
		if (first != last)
		{
			do
			{
				first = (EdgeItem*)((byte*)first + 28);
			}
			while (first != last);
		}
	}

	internal static unsafe void DestroyIntRangeTagged(int* first, int* last, IntAllocator* allocator, AllocatorTag tag)
	{
	}

	internal static unsafe void DestroyTextItemRangeTagged(TextItem** first, TextItem** last, TextItemAllocator* allocator, AllocatorTag tag)
	{
	}

	internal static unsafe sbyte* IdentitySBytePointer(sbyte* arg)
	{
		return arg;
	}

	/// <summary>
	/// Has the same effect as MemMoveTextItemRange: a memmove of the byte span that returns dest
	/// plus that span.
	/// </summary>
	internal static unsafe TextItem** MoveTextItemRangeAlt(TextItem** first, TextItem** last, TextItem** dest, TextItemAllocator* allocator)
	{
		uint byteCount = (uint)((byte*)last - (byte*)first);
		memmove(dest, first, byteCount);
		return (TextItem**)((byte*)dest + byteCount);
	}

	internal static unsafe int CountWideStringPointers(WideString** first, WideString** last)
	{
		// The byte distance divided by 24 gives the count of wide strings.
		return ((int)*last - (int)*first) / 24;
	}

	internal static uint GetWideStringAllocationSize(uint count)
	{
		// 178956970 * 24 = 4294967280 fits in a uint. A count of 178956971 would wrap to 8 bytes,
		// so counts beyond the limit return uint.MaxValue.
		if (178956970u >= count)
		{
			return count * 24u;
		}
		return uint.MaxValue;
	}

	internal static unsafe int* MoveIntRange(int* first, int* last, int* dest, IntAllocator* allocator)
	{
		uint byteCount = (uint)((byte*)last - (byte*)first);
		memmove(dest, first, byteCount);
		return (int*)((byte*)dest + byteCount);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReserveFloatVector(FloatVector* vector, uint newCapacity)
	{
		((int*)vector)[0] = 0;
		((int*)vector)[1] = 0;
		((int*)vector)[2] = 0;
		// The header is zeroed first, so a zero request returns false and leaves an empty vector
		// with no buffer.
		if (newCapacity == 0u)
		{
			return false;
		}
		// 1073741823 is the largest count of 4-byte floats whose byte size fits in 32 bits. Larger
		// requests call XlengthFloat before allocating.
		if (newCapacity > 1073741823u)
		{
			XlengthFloat();
		}
		// The vector address is passed as the allocator. The new buffer becomes both first and
		// last, so size starts at 0 and capacity at newCapacity. For example, 10 floats at address
		// 5000 put end at 5040.
		float* buffer = AllocateFloatBuffer((FloatAllocator*)vector, newCapacity);
		((int*)vector)[0] = (int)buffer;
		((int*)vector)[1] = (int)buffer;
		((int*)vector)[2] = (int)newCapacity * 4 + (int)buffer;
		return true;
	}

	internal static unsafe uint GetFloatVectorGrowCapacity(FloatVector* vector, uint newSize)
	{
		uint capacity = (uint)(((int*)vector)[2] - ((int*)vector)[0] >> 2);
		uint half = capacity >> 1;
		if (capacity > 1073741823u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe uint GetFloatVectorMaxSize(FloatVector* vector)
	{
		return 1073741823u;
	}

	internal static unsafe uint GetFloatVectorSize(FloatVector* vector)
	{
		// Size uses the last word and capacity uses the end word. With first 5000, last 5012 and
		// end 5040, size is 3 and capacity is 10.
		return (uint)(((int*)vector)[1] - ((int*)vector)[0] >> 2);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReserveStringTypeVector(StringTypeVector* vector, uint newCapacity)
	{
		((int*)vector)[0] = 0;
		((int*)vector)[1] = 0;
		((int*)vector)[2] = 0;
		if (newCapacity == 0u)
		{
			return false;
		}
		// Elements here are 4 bytes, so the limit matches the float vector. Larger requests call
		// XlengthStringType.
		if (newCapacity > 1073741823u)
		{
			XlengthStringType();
		}
		// Allocation and header layout match ReserveFloatVector: the end word sits newCapacity * 4
		// bytes past the buffer.
		eStrType* buffer = AllocateStringTypeBuffer((StringTypeAllocator*)vector, newCapacity);
		((int*)vector)[0] = (int)buffer;
		((int*)vector)[1] = (int)buffer;
		((int*)vector)[2] = (int)newCapacity * 4 + (int)buffer;
		return true;
	}

	internal static unsafe uint GetStringTypeVectorGrowCapacity(StringTypeVector* vector, uint newSize)
	{
		uint capacity = (uint)(((int*)vector)[2] - ((int*)vector)[0] >> 2);
		uint half = capacity >> 1;
		if (capacity > 1073741823u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe uint GetStringTypeVectorMaxSize(StringTypeVector* vector)
	{
		return 1073741823u;
	}

	internal static unsafe uint GetStringTypeVectorSize(StringTypeVector* vector)
	{
		return (uint)(((int*)vector)[1] - ((int*)vector)[0] >> 2);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReserveUShortVector(UShortVector* vector, uint newCapacity)
	{
		((int*)vector)[0] = 0;
		((int*)vector)[1] = 0;
		((int*)vector)[2] = 0;
		if (newCapacity == 0u)
		{
			return false;
		}
		// With 2-byte elements the limit is 2147483647. Larger requests call XlengthUShort.
		if (newCapacity > 2147483647u)
		{
			XlengthUShort();
		}
		// The end word is placed newCapacity * 2 bytes past the buffer, so 50 elements put it 100
		// bytes after first.
		ushort* buffer = AllocateWideCharBuffer((UShortAllocator*)vector, newCapacity);
		((int*)vector)[0] = (int)buffer;
		((int*)vector)[1] = (int)buffer;
		((int*)vector)[2] = (int)newCapacity * 2 + (int)buffer;
		return true;
	}

	internal static unsafe uint GetUShortVectorGrowCapacity(UShortVector* vector, uint newSize)
	{
		// Shifting right by 1 converts bytes to 2-byte elements. A 100-byte span is capacity 50,
		// which grows to 75.
		uint capacity = (uint)(((int*)vector)[2] - ((int*)vector)[0] >> 1);
		uint half = capacity >> 1;
		if (capacity > 2147483647u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe uint GetUShortVectorMaxSize(UShortVector* vector)
	{
		return 2147483647u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReserveResItemVectorList(ResItemVectorList* vector, uint newCapacity)
	{
		((int*)vector)[0] = 0;
		((int*)vector)[1] = 0;
		((int*)vector)[2] = 0;
		if (newCapacity == 0u)
		{
			return false;
		}
		// ResItem vectors are 12 bytes, and 357913941 is the largest count of 12-byte items whose byte
		// size fits in 32 bits. Larger requests call XlengthResItemVectorList.
		if (newCapacity > 357913941u)
		{
			XlengthResItemVectorList();
		}
		// The end word is set newCapacity * 12 bytes past the buffer, matching the 12-byte stride
		// used to walk and release these items.
		ResItemVector* buffer = AllocateResItemVectorBuffer((ResItemVectorAllocator*)vector, newCapacity);
		((int*)vector)[0] = (int)buffer;
		((int*)vector)[1] = (int)buffer;
		((int*)vector)[2] = (int)newCapacity * 12 + (int)buffer;
		return true;
	}

	internal static unsafe uint GetResItemVectorListGrowCapacity(ResItemVectorList* vector, uint newSize)
	{
		// Divides by 12 because ResItem vectors are 12 bytes wide.
		uint capacity = (uint)((((int*)vector)[2] - ((int*)vector)[0]) / 12);
		uint half = capacity >> 1;
		if (capacity > 357913941u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe uint GetResItemVectorListMaxSize(ResItemVectorList* vector)
	{
		return 357913941u;
	}

	internal static unsafe uint GetResItemVectorListSize(ResItemVectorList* vector)
	{
		// Example: first 3000 and last 3060 are 60 bytes apart, so the size is 5 items.
		return (uint)((((int*)vector)[1] - ((int*)vector)[0]) / 12);
	}

	internal static unsafe VectorCoreHolder* InitEmptyVectorCoreHolder(VectorCoreHolder* holder)
	{
		((int*)holder)[0] = 0;
		((int*)holder)[1] = 0;
		((int*)holder)[2] = 0;
		return holder;
	}

	internal static unsafe BlockPointerAllocator* CastBufferHolderToBlockPointerAllocator(BufferHolder* holder)
	{
		return (BlockPointerAllocator*)holder;
	}

	/// <summary>
	/// Overwrites only the first word with AllocateHeadNode's result; the second word keeps its value.
	/// </summary>
	internal static unsafe void ResetBufferHolder(BufferHolder* holder)
	{
		*(int*)holder = (int)AllocateHeadNode(holder);
	}

	/// <summary>
	/// Reads the header's second word directly as an unsigned value, with no subtraction or
	/// division as in the vector size methods.
	/// </summary>
	internal static unsafe uint GetVectorHeaderSize(VectorHeader* header)
	{
		return (uint)((int*)header)[1];
	}

	internal static unsafe uint GetSearchResultGrowCapacity(FullResultItemVector* vector, uint newSize)
	{
		// Search result entries are 12 bytes, with the same limit as ResItem vectors.
		uint capacity = (uint)((((int*)vector)[2] - ((int*)vector)[0]) / 12);
		uint half = capacity >> 1;
		if (capacity > 357913941u - half)
		{
			return newSize;
		}
		uint grown = half + capacity;
		return grown >= newSize ? grown : newSize;
	}

	internal static unsafe ByteVectorCore* InitEmptyByteVectorCore(ByteVectorCore* core)
	{
		((int*)core)[0] = 0;
		((int*)core)[1] = 0;
		((int*)core)[2] = 0;
		return core;
	}

	internal static unsafe uint GetResItem64VectorSize(ResItem64Vector* vector)
	{
		// Counts 40-byte elements, so a 200-byte span between first and last gives 5.
		return (uint)((((int*)vector)[1] - ((int*)vector)[0]) / 40);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReserveWideStringVector(WideStringVector* vector, uint newCapacity)
	{
		((int*)vector)[0] = 0;
		((int*)vector)[1] = 0;
		((int*)vector)[2] = 0;
		if (newCapacity == 0u)
		{
			return false;
		}
		// Counts above 178956970 call XlengthWideString before allocating.
		if (newCapacity > 178956970u)
		{
			XlengthWideString();
		}
		// Allocation goes through AllocateWideStrings. Counts needing under 4096 bytes use @new
		// and larger ones use AllocateLargeAligned. The end word lands newCapacity * 24 bytes past
		// the buffer.
		WideString* buffer = AllocateWideStrings((WideStringAllocator*)vector, newCapacity);
		((int*)vector)[0] = (int)buffer;
		((int*)vector)[1] = (int)buffer;
		((int*)vector)[2] = (int)newCapacity * 24 + (int)buffer;
		return true;
	}

	/// <summary>
	/// Returns the same 1073741823 limit as GetFloatVectorMaxSize, so the allocator and the vector
	/// agree on the largest float count.
	/// </summary>
	internal static unsafe uint GetFloatAllocatorMaxSize(FloatAllocator* allocator)
	{
		return 1073741823u;
	}
}
