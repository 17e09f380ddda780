/*
 * Tests the native-layout helpers of Module1 on blocks from its @new heap: copying and destroying
 * NativeVector, the WideString rule of up to 7 chars inline and a heap buffer from 8, growing and
 * clearing a ResultsStore, and the scaled weight of an EdgeItem. The helpers read fields as 4-byte
 * words at byte offsets, which holds because every heap block lies below 2 GB.
 */
using FoX.Care2;
using Std;
using Xunit;
using static Module1;

// Rules of the native half, built through the library's own heap, init and vector helpers.
public unsafe class NativeTests
{
	/// <summary>
	/// Reads the 4-byte word at a byte offset; the vector tests show begin, end and storage end at
	/// offsets 0, 4 and 8.
	/// </summary>
	static int W(void* p, int offset) => *(int*)((byte*)p + offset);

	// n record ids whose high words differ, in storage from AllocateCapacityBuffer.
	static void Ids(NativeVector* v, uint n)
	{
		AllocateCapacityBuffer(v, n);
		// Word 0 holds the storage start; word 4 is set to the end of the n ids so the vector
		// reads as full, and id i is (i << 32) + 7, for i = 2 that is 0x200000007.
		ulong* p = (ulong*)W(v, 0);
		for (uint i = 0; i < n; i++)
			p[i] = ((ulong)i << 32) + 7;
		*(int*)((byte*)v + 4) = (int)(p + n);
	}

	static void AssertSameIds(NativeVector* a, NativeVector* b)
	{
		Assert.Equal(W(a, 4) - W(a, 0), W(b, 4) - W(b, 0));
		for (int i = 0; i < (W(a, 4) - W(a, 0)) / 8; i++)
			Assert.Equal(((ulong*)W(a, 0))[i], ((ulong*)W(b, 0))[i]);
	}

	// A wide string in the library's layout (heap buffer from 8 chars up), to copy from.
	internal static WideString* Str(string s)
	{
		// The capacity word at offset 20 is 7 for the inline form and exactly n for a heap buffer
		// of n + 1 chars, whose address goes into word 0; n * 2 bytes are copied since the chars
		// are UTF-16.
		var r = (WideString*)@new(24u);
		uint n = (uint)s.Length;
		*(int*)((byte*)r + 20) = n < 8 ? 7 : (int)n;
		if (n >= 8)
			*(int*)r = (int)AllocateWideCharBuffer((UShortAllocator*)r, n + 1);
		fixed (char* p = s)
			memmove(GetStringData(r), p, n * 2);
		SetStringLength(r, n);
		return r;
	}

	/// <summary>
	/// The length is the word at offset 16.
	/// </summary>
	internal static string Read(WideString* r) => new string(GetStringData(r), 0, W(r, 16));

	[Fact]
	public void CopyVectorFrom_CopiesIdsIntoNewStorage_DestroyVectorZeroesWords()
	{
		NativeVector a = default, b = default;
		Ids(&a, 3);
		*(int*)&b = 1234; // old words are not read
		NativeVector.CopyVectorFrom(&b, &a);
		Assert.NotEqual(W(&a, 0), W(&b, 0));
		// 3 ids of 8 bytes give exactly 24 bytes of storage.
		Assert.Equal(24, W(&b, 8) - W(&b, 0));
		AssertSameIds(&a, &b);
		NativeVector.DestroyVector(&b);
		Assert.Equal(new[] { 0, 0, 0 }, new[] { W(&b, 0), W(&b, 4), W(&b, 8) });
		NativeVector.DestroyVector(&a);
	}

	[Fact]
	public void CopyVectorFrom_EmptySourceLeavesEmptyVectorWithoutStorage()
	{
		NativeVector a = default, b = default;
		*(int*)&b = *(int*)((byte*)&b + 4) = *(int*)((byte*)&b + 8) = 1234;
		NativeVector.CopyVectorFrom(&b, &a);
		// Zero ids allocate nothing: all three words end at 0, whatever they held before.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { W(&b, 0), W(&b, 4), W(&b, 8) });
	}

	[Fact]
	public void CopyVectorFrom_LargeVectorGets32ByteAlignedBlockAboveItsHeapAddress()
	{
		NativeVector a = default, b = default;
		Ids(&a, 600); // 4800 bytes: from 4096 up blocks go through AllocateLargeAligned
		NativeVector.CopyVectorFrom(&b, &a);
		int p = W(&b, 0);
		// With the raw @new address a in the word below, the block starts at (a + 35) & ~31: for a
		// = 0x1008 that is 0x102B & ~31 = 0x1020, 24 bytes up, leaving room for that word.
		Assert.Equal(0, p & 31);
		Assert.Equal(p, (W((void*)p, -4) + 35) & ~31); // the @new address sits in the word below
		AssertSameIds(&a, &b);
		NativeVector.DestroyVector(&b);
		NativeVector.DestroyVector(&a);
	}

	[Fact]
	public void StringCopyConstruct_KeepsUpTo7CharsInline_8AndMoreInOwnHeapBufferOfExactCapacity()
	{
		WideString* s = Str("1234567"), l = Str("12345678");
		WideString* t = (WideString*)@new(24u), u = (WideString*)@new(24u);
		CopyConstruct(t, s);
		CopyConstruct(u, l);
		// The 7-char copy keeps its data at the struct's own address with a terminator at [7]; the
		// 8-char copy gets capacity exactly 8 and a buffer of its own, not shared with the source.
		Assert.True(GetStringData(t) == (char*)t);
		Assert.Equal("1234567", Read(t));
		Assert.Equal(0, GetStringData(t)[7]);
		Assert.Equal(8, W(u, 20));
		Assert.True(GetStringData(u) != (char*)u && GetStringData(u) != GetStringData(l));
		Assert.Equal("12345678", Read(u));
		Assert.Equal(0, GetStringData(u)[8]);
	}

	[Fact]
	public void StringAssign_ShorterStringReusesHeapBuffer_ReleaseStringLeavesEmptyInline()
	{
		var t = (WideString*)@new(24u);
		CopyConstruct(t, Str("a-long-record-name"));
		char* buffer = GetStringData(t);
		Assign(t, Str("xy"));
		// The 18-char name needs a heap buffer, which Assign of a 2-char string keeps;
		// ReleaseString then returns the string to the empty inline form with capacity 7.
		Assert.True(GetStringData(t) == buffer);
		Assert.Equal("xy", Read(t));
		Assert.Equal(0, buffer[2]);
		Assert.False(IsStringEmpty(t));
		ReleaseString(t);
		Assert.True(IsStringEmpty(t));
		Assert.Equal(7, W(t, 20));
		Assert.True(GetStringData(t) == (char*)t && *(char*)t == 0);
	}

	[Fact]
	public void AddResultsStoreItem_CountsBy40ByteStride_CopiesEdgesAcrossRegrowth_ClearsSorted()
	{
		ResultsStore s = default;
		ResItem64 it = default;
		EdgeItem e = default;
		SetEdgeItemWeight(&e, 0.25f);
		PushBackEdgeItem(GetResItem64Words(&it), &e);
		SetResultsStoreSorted(&s, true);
		for (uint i = 1; i <= 10; i++)
		{
			SetResItem64(&it, 1, 40 + i);
			// Each add returns the new count; ten adds grow the storage, and every copy must still
			// carry its own 28-byte edge storage with weight 0.25, whose address differs from the
			// word at offset 8 of the template.
			Assert.Equal(i, AddResultsStoreItem(&s, &it));
		}
		Assert.Equal(10u, GetResultsStoreCount(&s));
		Assert.Equal(10u, GetResItem64VectorSize(GetResultsStoreItems(&s)));
		// Adding items clears the sorted flag set before the loop.
		Assert.False(IsResultsStoreSorted(&s));
		for (int i = 0; i < 10; i++)
		{
			var r = (ResItem64*)(W(&s, 4) + 40 * i);
			Assert.Equal(41ul + (ulong)i, GetResItem64RecId(r));
			var words = GetResItem64Words(r);
			Assert.NotEqual(W(&it, 8), W(words, 0));
			Assert.Equal(28, W(words, 4) - W(words, 0));
			Assert.Equal(0.25f, GetEdgeItemWeight((EdgeItem*)W(words, 0)));
		}
		ReleaseResultsStore(&s);
		Release(GetResItem64Words(&it));
	}

	[Fact]
	public void ClearResultsStore_EmptiesAndUnsortsButKeepsStorage()
	{
		ResultsStore s = default;
		ResItem64 it = default;
		SetResItem64(&it, 1, 5);
		AddResultsStoreItem(&s, &it);
		AddResultsStoreItem(&s, &it);
		SetResultsStoreSorted(&s, true);
		int first = W(&s, 4), end = W(&s, 12);
		ClearResultsStore(&s);
		Assert.Equal(0u, GetResultsStoreCount(&s));
		Assert.False(IsResultsStoreSorted(&s));
		// Clear sets end back to begin and keeps the storage end, so the next add reuses the
		// storage at first.
		Assert.Equal(new[] { first, first, end }, new[] { W(&s, 4), W(&s, 8), W(&s, 12) });
		Assert.Equal(1u, AddResultsStoreItem(&s, &it));
		Assert.Equal(first, W(&s, 4));
		ReleaseResultsStore(&s);
	}

	[Fact]
	public void EdgeItemScaledWeight_StoresFloorOf50000ths()
	{
		EdgeItem e = default;
		SetEdgeItemScaledWeight(&e, 0.5f);
		// Weights are kept as a ushort of 50000ths at offset 16: 0.5 × 50000 = 25000.
		Assert.Equal(25000, *(ushort*)((byte*)&e + 16));
		Assert.Equal(0.5f, GetEdgeItemScaledWeight(&e));
		SetEdgeItemScaledWeight(&e, 0.7f); // 34999.9994 floors, not rounds
		Assert.Equal(34999, *(ushort*)((byte*)&e + 16));
		// 34999 / 50000 = 0.69998, within 2e-5 below 0.7.
		Assert.InRange(GetEdgeItemScaledWeight(&e), 0.7f - 2e-5f, 0.7f);
	}
}
