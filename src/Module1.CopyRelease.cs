using FoX;
using FoX.Care2;
using Std;

internal partial class Module1
{
	/// <summary>
	/// Assigns the wide string A_0 to r. When A_0 is longer than r's capacity, r moves to a new heap
	/// buffer of exactly that capacity and its old heap buffer, if any, is freed.
	/// </summary>
	internal unsafe static void Assign(WideString* r, WideString* A_0)
	{
		if (r == A_0)
			return;
		uint size = (uint)*(int*)((byte*)A_0 + 16);
		uint capacity = (uint)*(int*)((byte*)r + 20);
		if (capacity < size)
		{
			ushort* ptr = AllocateWideCharBuffer((UShortAllocator*)r, size + 1);
			if (8u <= capacity)
				Deallocate((void*)*(int*)r, (capacity + 1) * 2);
			*(int*)r = (int)ptr;
			*(int*)((byte*)r + 20) = (int)size;
		}
		memmove(GetStringData(r), GetStringData(A_0), size * 2);
		SetStringLength(r, size);
	}

	/// <summary>
	/// Frees the heap buffer of the wide string, if it has one, and leaves it empty with the inline
	/// capacity of 7.
	/// </summary>
	internal unsafe static void ReleaseString(WideString* r)
	{
		uint capacity = (uint)*(int*)((byte*)r + 20);
		if (8u <= capacity)
			Deallocate((void*)*(int*)r, (capacity + 1) * 2);
		*(int*)((byte*)r + 20) = 7;
		SetStringLength(r, 0u);
	}

	internal unsafe static WideString* UninitializedCopy(WideString* _First, WideString* _Last, WideString* _Dest, WideStringAllocator* _Al)
	{
		for (; _First != _Last; _First = (WideString*)((byte*)_First + 24))
		{
			CopyConstruct(_Dest, _First);
			_Dest = (WideString*)((byte*)_Dest + 24);
		}
		return _Dest;
	}

	internal unsafe static void DestroyStructuredError(StructuredException* r)
	{
		ReleaseString((WideString*)((byte*)r + 12));
	}

	internal unsafe static void DestroyWinOperationError(WinOperationException* r)
	{
		ReleaseString((WideString*)((byte*)r + 12));
	}

	/// <summary>
	/// Nothing is rejected here: the caller masks a WordIndex above 511.
	/// </summary>
	internal static void NoOpRecordWordIndexCheck(uint WordIndex, uint RecIndex)
	{
	}

	/// <summary>
	/// Releases the index vector at offset 24, then the items at offset 4.
	/// </summary>
	internal unsafe static void DestroyResultsStore(ResultsStore* r)
	{
		Release((MaestroResultVector*)((byte*)r + 24));
		Release((ResItem64Vector*)((byte*)r + 4));
	}

	/// <summary>
	/// Each 40-byte ResItem64 releases its vector at offset 20, then the one at offset 8.
	/// </summary>
	internal unsafe static void DestroyRange(int _First, int _Last, ResItem64Allocator* _Al)
	{
		for (; _First != _Last; _First += 40)
		{
			Release((EdgeItemVector*)(_First + 20));
			Release((EdgeItemVector*)(_First + 8));
		}
	}

	internal unsafe static void DestroyRange(ResItem64* _First, ResItem64* _Last, ResItem64Allocator* _Al)
	{
		DestroyRange((int)_First, (int)_Last, _Al);
	}

	/// <summary>
	/// Copies the 28-byte edge items of A_0 over r's, in a new buffer only when r's is too small.
	/// </summary>
	internal unsafe static void Assign(EdgeItemVector* r, EdgeItemVector* A_0)
	{
		if (r == A_0)
			return;
		uint size = EdgeCount(A_0);
		if ((uint)((*(int*)((byte*)r + 8) - *(int*)r) / 28) < size)
		{
			Release(r);
			*(int*)r = (int)AllocateEdgeBlock((EdgeAllocator*)r, size);
			*(int*)((byte*)r + 8) = *(int*)r + (int)size * 28;
		}
		memmove((void*)*(int*)r, (void*)*(int*)A_0, size * 28);
		*(int*)((byte*)r + 4) = *(int*)r + (int)size * 28;
	}

	/// <summary>
	/// Builds r as a copy of A_0 in new storage; r's old words are not read.
	/// </summary>
	internal unsafe static void CopyConstruct(FullResultItemVector* r, FullResultItemVector* A_0)
	{
		uint size = Size(A_0);
		if (Reserve(r, size))
		{
			memmove((void*)*(int*)r, (void*)*(int*)A_0, size * 12);
			*(int*)((byte*)r + 4) = *(int*)r + (int)size * 12;
		}
	}

	/// <summary>
	/// Builds A_0 as a copy of A_1 in new storage; A_0's old words are not read.
	/// </summary>
	internal unsafe static void CopyConstruct(NativeVector* A_0, NativeVector* A_1)
	{
		uint size = (uint)((*(int*)((byte*)A_1 + 4) - *(int*)A_1) >> 3);
		if (AllocateCapacityBuffer(A_0, size))
			*(int*)((byte*)A_0 + 4) = (int)CopyUlongRangeWithAlloc(A_0, (ulong*)*(int*)A_1, (ulong*)*(int*)((byte*)A_1 + 4), (ulong*)*(int*)A_0);
	}

	internal unsafe static void Tidy(NativeVector* A_0)
	{
		if (*(int*)A_0 != 0)
		{
			Deallocate((void*)*(int*)A_0, (uint)(*(int*)((byte*)A_0 + 8) - *(int*)A_0));
			*(int*)A_0 = 0;
			*(int*)((byte*)A_0 + 4) = 0;
			*(int*)((byte*)A_0 + 8) = 0;
		}
	}

	/// <summary>
	/// A ResItemVector is a vector of 8-byte ResItem, laid out as a NativeVector.
	/// </summary>
	internal unsafe static void Assign(ResItemVector* r, ResItemVector* A_0)
	{
		if (r == A_0)
			return;
		Tidy((NativeVector*)r);
		CopyConstruct((NativeVector*)r, (NativeVector*)A_0);
	}

	internal unsafe static ResItemVector* UninitializedCopy(ResItemVector* _First, ResItemVector* _Last, ResItemVector* _Dest, ResItemVectorAllocator* _Al)
	{
		for (; _First != _Last; _First = (ResItemVector*)((byte*)_First + 12))
		{
			CopyConstruct((NativeVector*)_Dest, (NativeVector*)_First);
			_Dest = (ResItemVector*)((byte*)_Dest + 12);
		}
		return _Dest;
	}
}
