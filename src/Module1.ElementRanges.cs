/*
 * Provides raw, pointer-based helpers for fixed-size element buffers: floats, string-type codes,
 * 16-bit characters, ints, TextItem pointer arrays and several record types. The allocation
 * helpers turn an element count into a byte size and guard against wrap-around. They then return
 * null, call @new, or call AllocateLargeAligned, depending on the size. Counting, offsetting and
 * copying all use byte arithmetic with a fixed stride per element type (2, 4, 12, 24, 32 or 40
 * bytes), so the count, offset and copy helpers for one type must agree on that stride. Plain
 * element types are copied with one memmove over the whole span, while record types are copied one
 * at a time through CopyResItem64 or Assign. Range pairs keep a start slot, an end slot and an
 * allocator slot: Init sets start and end to the destination, AppendMaestroResult moves the end,
 * Commit copies end into start, and the Release and Clear helpers act on whatever lies between
 * start and end.
 */
using FoX.Care2;

internal partial class Module1
{
    internal unsafe static float* AllocateFloatBuffer(
      Std.FloatAllocator* A_0,
      uint _Count)
    {
      // Shifting left by 2 multiplies by the 4-byte float size. A count of 0x40000000 shifts to 0,
      // which is why the next line tests the count and not this value.
      var _Bytes = _Count << 2;
      // Counts above 0x3FFFFFFF would overflow the 4-byte-per-element size, so they request
      // uint.MaxValue bytes instead of a wrapped small size. Zero bytes yields null rather than an
      // allocation, and sizes of 4096 or more go through AllocateLargeAligned instead of @new.
      void* _AllocPtr = _Count <= (uint)0x3FFFFFFF ? (_Bytes < 4096 ? _Bytes != 0 ? @new(_Bytes) : null : AllocateLargeAligned(_Bytes)) : AllocateLargeAligned(uint.MaxValue);
      return (float*)_AllocPtr;
    }

    /// <summary>
    /// Returns the count limit 0x3FFFFFFF, the same one AllocateStringTypeBuffer compares against
    /// before sizing. The allocator argument is not read.
    /// </summary>
    internal unsafe static uint StringTypeMaxCount(
      Std.StringTypeAllocator* A_0)
    {
      return 1073741823;
    }

    internal unsafe static eStrType* AllocateStringTypeBuffer(
      Std.StringTypeAllocator* A_0,
      uint _Count)
    {
      var _Bytes = _Count << 2;
      // Same guard as the float buffer: over-large counts request uint.MaxValue bytes, zero yields
      // null, and 4096 bytes or more go through AllocateLargeAligned.
      void* _AllocPtr = _Count <= (uint)0x3FFFFFFF ? (_Bytes < 4096 ? _Bytes != 0 ? @new(_Bytes) : null : AllocateLargeAligned(_Bytes)) : AllocateLargeAligned(uint.MaxValue);
      return (eStrType*)_AllocPtr;
    }

    /// <summary>
    /// 2147483647 is 0x7FFFFFFF, the same bound AllocateWideCharBuffer compares the count against.
    /// </summary>
    internal unsafe static uint WideCharMaxCount(
      Std.UShortAllocator* A_0)
    {
      return 2147483647;
    }

    /// <summary>
    /// Each element takes 2 bytes, so 2048 elements reach 4096 bytes and form the smallest count
    /// sent to AllocateLargeAligned.
    /// </summary>
    internal unsafe static ushort* AllocateWideCharBuffer(
      Std.UShortAllocator* A_0,
      uint _Count)
    {
      var _Bytes = _Count << 1;
      // Counts above 0x7FFFFFFF would wrap the two-byte size, so they request uint.MaxValue bytes.
      // Zero yields null, and 4096 bytes or more go through AllocateLargeAligned.
      void* _AllocPtr = _Count <= (uint)0x7FFFFFFF ? (_Bytes < 4096 ? _Bytes != 0 ? @new(_Bytes) : null : AllocateLargeAligned(_Bytes)) : AllocateLargeAligned(uint.MaxValue);
      return (ushort*)_AllocPtr;
    }

    /// <summary>
    /// 357913941 is uint.MaxValue divided by 12 and rounded down, the largest count whose 12-byte
    /// total still fits in a uint.
    /// </summary>
    internal unsafe static uint ResItemVectorMaxCount(
      Std.ResItemVectorAllocator* A_0)
    {
      return 357913941;
    }

    internal unsafe static Std.ResItemVector* AllocateResItemVectorBuffer(
      Std.ResItemVectorAllocator* A_0,
      uint _Count)
    {
      // ResItemVector is taken as 12 bytes, so 5 items need 60 bytes. The multiply wraps past the limit
      // checked on the next line.
      var _Bytes = _Count * 12;
      // 0x55555555 equals 357913941, the same limit that ResItemVectorMaxCount returns. Counts above it would
      // wrap the multiply, so they request uint.MaxValue bytes.
      void* _AllocPtr = _Count <= (uint)0x55555555 ? (_Bytes < 4096 ? _Bytes != 0 ? @new(_Bytes) : null : AllocateLargeAligned(_Bytes)) : AllocateLargeAligned(uint.MaxValue);
      return (Std.ResItemVector*)_AllocPtr;
    }

    /// <summary>
    /// Only reinterprets the pointer, with no change to the address, so both views share the same
    /// memory.
    /// </summary>
    internal unsafe static Std.BlockPointerAllocator* CastToBlockPointerAllocator(
      Std.BlockBuilderCore* r)
    {
      return (Std.BlockPointerAllocator*)r;
    }

    internal unsafe static Std.BlockPointer* AllocateBlockPointerBuffer(
      Std.BlockAllocator* A_0,
      uint _Count)
    {
      var _Bytes = _Count * 32;
      // 134217727 is the largest count whose 32-byte total fits in a uint. One more would wrap the
      // product to exactly 0.
      void* _AllocPtr = _Count <= 134217727 ? (_Bytes < 4096 ? _Bytes != 0 ? @new(_Bytes) : null : AllocateLargeAligned(_Bytes)) : AllocateLargeAligned(uint.MaxValue);
      return (Std.BlockPointer*)_AllocPtr;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal unsafe static EdgeItem** IdentityEdgeItemPtr(EdgeItem** _Arg)
    {
      return _Arg;
    }

    /// <summary>
    /// The body is empty, so both iterators are left untouched whatever A_2 holds.
    /// </summary>
    internal unsafe static void SwapResItem64VectorIterators(
      Std.ResItem64VectorIterator* A_0,
      Std.ResItem64VectorIterator* A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Divides the byte span by the 40-byte record stride. A 120-byte span yields 3, and a span
    /// that is not a multiple of 40 is truncated.
    /// </summary>
    internal unsafe static int CountResItem64(ResItem64* _First, ResItem64* _Last)
    {
      return (int)(((byte*)_Last - (byte*)_First) / 40);
    }

    /// <summary>
    /// Copies from the back: both cursors step back 40 bytes before each CopyResItem64. The
    /// returned pointer is the start of the written block; for example, 2 items with _Dest at byte
    /// 200 return byte 120.
    /// </summary>
    internal unsafe static ResItem64* CopyBackwardResItem64(
      ResItem64* _First,
      ResItem64* _Last,
      ResItem64* _Dest)
    {
      ResItem64* _Next;
      var _Cur = _Dest;
      _Next = _Last;
      // The guard keeps an empty range out of the do-while, which would otherwise step before
      // _Last and copy a record outside the range. An empty range returns _Dest.
      if (_First != _Last)
      {
        do
        {
          _Next = (ResItem64*)((byte*)_Next - 40);
          _Cur = (ResItem64*)((byte*)_Cur - 40);
          CopyResItem64(_Cur, _Next);
        }
        while (_Next != _First);
      }

      return _Cur;
    }

    /// <summary>
    /// Copies front to back with CopyResItem64 and returns one past the last record written, so 3
    /// items return _Dest plus 120 bytes.
    /// </summary>
    internal unsafe static ResItem64* CopyForwardResItem64(
      ResItem64* _First,
      ResItem64* _Last,
      ResItem64* _Dest)
    {
      ResItem64* _Next;
      var _Cur = _Dest;
      _Next = _First;
      if (_First != _Last)
      {
        do
        {
          CopyResItem64(_Cur, _Next);
          _Cur = (ResItem64*)((byte*)_Cur + 40);
          _Next = (ResItem64*)((byte*)_Next + 40);
        }
        while (_Next != _Last);
      }

      return _Cur;
    }

    /// <summary>
    /// Empty body; neither pointer is swapped.
    /// </summary>
    internal unsafe static void SwapFloatPtrs(
      float** A_0,
      float** A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Shifting right by 2 divides the byte span by the 4-byte float size, so 20 bytes count as 5.
    /// </summary>
    internal unsafe static int CountFloats(float* _First, float* _Last)
    {
      return (int)((byte*)_Last - (byte*)_First >> 2);
    }

    /// <summary>
    /// Reinterprets the vector pointer r as its allocator and forwards to CopyFloatsTo, which does
    /// one memmove and does not read the allocator.
    /// </summary>
    internal unsafe static float* CopyFloats(
      Std.FloatVector* r,
      float* _First,
      float* _Last,
      float* _Dest)
    {
      return CopyFloatsTo(_First, _Last, _Dest, (Std.FloatAllocator*)r);
    }

    /// <summary>
    /// _Off counts floats, not bytes. _Off = 3 moves 12 bytes, and a negative offset moves
    /// backward.
    /// </summary>
    internal unsafe static float* OffsetFloat(float* __unnamed000, int _Off)
    {
      return (float*)((byte*)__unnamed000 + (_Off << 2));
    }

    /// <summary>
    /// memmove handles overlapping source and destination, so this also shifts floats within one
    /// buffer. The result is _Dest advanced by the byte count, one past the last moved float.
    /// </summary>
    internal unsafe static float* MoveFloats(
      float* _First,
      float* _Last,
      float* _Dest)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (float*)((byte*)_Dest + _Num);
    }

    internal unsafe static void SwapStringTypePtrs(
      eStrType** A_0,
      eStrType** A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Uses the same 4-byte stride as the float helpers, so 12 bytes count as 3.
    /// </summary>
    internal unsafe static int CountStringTypes(
      eStrType* _First,
      eStrType* _Last)
    {
      return (int)((byte*)_Last - (byte*)_First >> 2);
    }

    /// <summary>
    /// Forwards to CopyStringTypesTo with r reinterpreted as the allocator, which that method does
    /// not read.
    /// </summary>
    internal unsafe static eStrType* CopyStringTypes(
      Std.StringTypeVector* r,
      eStrType* _First,
      eStrType* _Last,
      eStrType* _Dest)
    {
      return CopyStringTypesTo(_First, _Last, _Dest, (Std.StringTypeAllocator*)r);
    }

    /// <summary>
    /// _Off is scaled by 4 bytes, so _Off = 2 moves 8 bytes.
    /// </summary>
    internal unsafe static eStrType* OffsetStringType(
      eStrType* __unnamed000,
      int _Off)
    {
      return (eStrType*)((byte*)__unnamed000 + (_Off << 2));
    }

    /// <summary>
    /// Performs one memmove over the whole byte span and returns _Dest plus that span.
    /// </summary>
    internal unsafe static eStrType* MoveStringTypes(
      eStrType* _First,
      eStrType* _Last,
      eStrType* _Dest)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (eStrType*)((byte*)_Dest + _Num);
    }

    /// <summary>
    /// Shifting right by 1 halves the byte span, so a 10-byte span counts as 5 characters.
    /// </summary>
    internal unsafe static int CountWideChars(
      ushort* _First,
      ushort* _Last)
    {
      return (int)((byte*)_Last - (byte*)_First >> 1);
    }

    /// <summary>
    /// Forwards to CopyWideTo with r reinterpreted as the allocator.
    /// </summary>
    internal unsafe static ushort* CopyWideChars(
      Std.UShortVector* r,
      ushort* _First,
      ushort* _Last,
      ushort* _Dest)
    {
      return CopyWideTo(_First, _Last, _Dest, (Std.UShortAllocator*)r);
    }

    /// <summary>
    /// _Off counts 2-byte units, so _Off = 5 moves 10 bytes.
    /// </summary>
    internal unsafe static ushort* OffsetWideChar(ushort* __unnamed000, int _Off)
    {
      return (ushort*)((byte*)__unnamed000 + (_Off << 1));
    }

    /// <summary>
    /// The byte count, not the element count, goes to memmove. For example, 4 characters move 8
    /// bytes and the return value is _Dest plus 8 bytes.
    /// </summary>
    internal unsafe static ushort* MoveWideChars(
      ushort* _First,
      ushort* _Last,
      ushort* _Dest)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (ushort*)((byte*)_Dest + _Num);
    }

    internal unsafe static void SwapResItemVectorPtrs(
      Std.ResItemVector** A_0,
      Std.ResItemVector** A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Uses the same 12-byte stride as AllocateResItemVectorBuffer and OffsetResItemVector, so a
    /// 36-byte span holds 3 items.
    /// </summary>
    internal unsafe static int CountResItemVectors(Std.ResItemVector* _First, Std.ResItemVector* _Last)
    {
      return (int)(((byte*)_Last - (byte*)_First) / 12);
    }

    /// <summary>
    /// Forwards to UninitializedCopy with r reinterpreted as the ResItemVector allocator.
    /// </summary>
    internal unsafe static Std.ResItemVector* CopyResItemVectors(
      Std.ResItemVectorList* r,
      Std.ResItemVector* _First,
      Std.ResItemVector* _Last,
      Std.ResItemVector* _Dest)
    {
      return UninitializedCopy(_First, _Last, _Dest, (Std.ResItemVectorAllocator*)r);
    }

    /// <summary>
    /// _Off * 12 gives the byte offset, so _Off = 4 moves 48 bytes.
    /// </summary>
    internal unsafe static Std.ResItemVector* OffsetResItemVector(Std.ResItemVector* __unnamed000, int _Off)
    {
      return (Std.ResItemVector*)((byte*)__unnamed000 + _Off * 12);
    }

    /// <summary>
    /// Copies forward with Assign in 12-byte steps and returns one past the last destination item
    /// written.
    /// </summary>
    internal unsafe static Std.ResItemVector* CopyForwardResItemVector(
      Std.ResItemVector* _First,
      Std.ResItemVector* _Last,
      Std.ResItemVector* _Dest)
    {
      Std.ResItemVector* _Next;
      var _Cur = _Dest;
      _Next = _First;
      // An empty range skips the loop and returns _Dest unchanged.
      if (_First != _Last)
      {
        do
        {
          Assign(_Cur, _Next);
          _Cur = (Std.ResItemVector*)((byte*)_Cur + 12);
          _Next = (Std.ResItemVector*)((byte*)_Next + 12);
        }
        while (_Next != _Last);
      }

      return _Cur;
    }

    internal unsafe static MaestroSearchResult* IdentityMaestroResult(
      MaestroSearchResult* _Ptr)
    {
      return _Ptr;
    }

    /// <summary>
    /// Dereferences both iterators and takes the byte gap between them. The cast to int happens
    /// before the division by 12.
    /// </summary>
    internal unsafe static int CountMaestroResults(
      MaestroSearchResult** _First,
      MaestroSearchResult** _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 12;
    }

    /// <summary>
    /// Returns _Src as it is; the int argument is ignored.
    /// </summary>
    internal unsafe static MaestroSearchResult* PassMaestroResult(
      MaestroSearchResult* _Src,
      int __unnamed001)
    {
      return _Src;
    }

    internal unsafe static MaestroSearchResult* ToMaestroResultPtr(
      MaestroSearchResult* _Ptr)
    {
      return _Ptr;
    }

    /// <summary>
    /// Writes the raw pointer into the iterator slot, so _UIt becomes the iterator's new position.
    /// </summary>
    internal unsafe static void SetMaestroIterator(
      MaestroSearchResult** _It,
      MaestroSearchResult* _UIt)
    {
      *_It = _UIt;
    }

    /// <summary>
    /// Writes 0 into the first two 32-bit words at r and returns r. _Val1, s and t are never read,
    /// so nothing from them is stored.
    /// </summary>
    internal unsafe static Std.BufferHolderBase* InitOneThenVariadic(
      Std.BufferHolderBase* r,
      Std._One_then_variadic_args_t __unnamed000,
      Std.ArgHolder* _Val1,
      Std._One_then_variadic_args_t* s,
      Std.BlockAllocator* t)
    {
      ((int*)r)[0] = 0;
      ((int*)r)[1] = 0;
      return r;
    }

    /// <summary>
    /// Empty body; the pointers are not swapped.
    /// </summary>
    internal unsafe static void SwapFullResPtrs(
      FullResItem** A_0,
      FullResItem** A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Uses a 12-byte stride, the same one OffsetFullResItem and CountFullResIterators use, so 24
    /// bytes count as 2.
    /// </summary>
    internal unsafe static int CountFullResItems(FullResItem* _First, FullResItem* _Last)
    {
      return (int)(((byte*)_Last - (byte*)_First) / 12);
    }

    internal unsafe static FullResItem* OffsetFullResItem(
      FullResItem* __unnamed000,
      int _Off)
    {
      return (FullResItem*)((byte*)__unnamed000 + _Off * 12);
    }

    /// <summary>
    /// Reads both positions through the iterator pointers before measuring. The byte gap is cast to
    /// int and then divided by 12.
    /// </summary>
    internal unsafe static int CountFullResIterators(
      FullResItem** _First,
      FullResItem** _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 12;
    }

    internal unsafe static FullResItem* PassFullResItem(
      FullResItem* _Src,
      int __unnamed001)
    {
      return _Src;
    }

    internal unsafe static FullResItem* IdentityFullResItem(
      FullResItem* _Ptr)
    {
      return _Ptr;
    }

    /// <summary>
    /// Stores _UIt as the iterator's new position.
    /// </summary>
    internal unsafe static void SetFullResIterator(FullResItem** _It, FullResItem* _UIt)
    {
      *_It = _UIt;
    }

    internal unsafe static void SwapResItem64Ptrs(
      ResItem64** A_0,
      ResItem64** A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Moves 40 bytes per step; _Off = -1 points at the record just before the given one.
    /// </summary>
    internal unsafe static ResItem64* OffsetResItem64(ResItem64* __unnamed000, int _Off)
    {
      return (ResItem64*)((byte*)__unnamed000 + _Off * 40);
    }

    /// <summary>
    /// Works like CopyForwardResItem64: 40-byte steps, a return value one past the last record
    /// written, and _Dest returned for an empty range.
    /// </summary>
    internal unsafe static ResItem64* CopyResItem64ToEnd(
      ResItem64* _First,
      ResItem64* _Last,
      ResItem64* _Dest)
    {
      ResItem64* _Next;
      var _Cur = _Dest;
      _Next = _First;
      if (_First != _Last)
      {
        do
        {
          CopyResItem64(_Cur, _Next);
          _Cur = (ResItem64*)((byte*)_Cur + 40);
          _Next = (ResItem64*)((byte*)_Next + 40);
        }
        while (_Next != _Last);
      }

      return _Cur;
    }

    /// <summary>
    /// Measures with a 40-byte stride between the two dereferenced iterators.
    /// </summary>
    internal unsafe static int CountResItem64Iterators(
      ResItem64** _First,
      ResItem64** _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 40;
    }

    internal unsafe static ResItem64* PassResItem64(
      ResItem64* _Src,
      int __unnamed001)
    {
      return _Src;
    }

    internal unsafe static void SetResItem64Iterator(ResItem64** _It, ResItem64* _UIt)
    {
      *_It = _UIt;
    }

    /// <summary>
    /// Empty body; neither pointer is swapped.
    /// </summary>
    internal unsafe static void SwapIntPtrs(int** A_0, int** A_1, Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Uses a 4-byte int stride, so a 16-byte span counts as 4.
    /// </summary>
    internal unsafe static int CountInts(int* _First, int* _Last)
    {
      return (int)((byte*)_Last - (byte*)_First >> 2);
    }

    internal unsafe static int* OffsetInt(int* __unnamed000, int _Off)
    {
      return (int*)((byte*)__unnamed000 + (_Off << 2));
    }

    /// <summary>
    /// Performs memmove over the byte span and returns _Dest advanced by that many bytes.
    /// </summary>
    internal unsafe static int* MoveInts(int* _First, int* _Last, int* _Dest)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (int*)((byte*)_Dest + _Num);
    }

    /// <summary>
    /// Unlike CountInts, this first reads both positions through the iterator pointers, then shifts
    /// the byte gap right by 2.
    /// </summary>
    internal unsafe static int CountIntIterators(
      int** _First,
      int** _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) >> 2;
    }

    internal unsafe static int* PassInt(
      int* _Src,
      int __unnamed001)
    {
      return _Src;
    }

    /// <summary>
    /// Returns r unchanged. Neither A_0 nor A_1 is read, and the tag object is not written.
    /// </summary>
    internal unsafe static Std._Really_trivial_ptr_iterator_tag* IntIteratorTag(
      Std._Really_trivial_ptr_iterator_tag* r,
      int** A_0,
      int** A_1)
    {
      return r;
    }

    /// <summary>
    /// Copies the whole span with one memmove. The allocator and both tag arguments are not read.
    /// </summary>
    internal unsafe static int* CopyInts(
      int* _First,
      int* _Last,
      int* _Dest,
      Std.IntAllocator* __unnamed003,
      Std._Really_trivial_ptr_iterator_tag __unnamed004,
      Std.AllocatorTag __unnamed005)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (int*)((byte*)_Dest + _Num);
    }

    internal unsafe static void SetIntIterator(int** _It, int* _UIt)
    {
      *_It = _UIt;
    }

    /// <summary>
    /// Empty body; the pointers are not swapped.
    /// </summary>
    internal unsafe static void SwapTextItemPtrs(
      TextItem*** A_0,
      TextItem*** A_1,
      Std.CopyTag A_2)
    {
    }

    /// <summary>
    /// Uses a 4-byte stride, so a 12-byte span counts as 3 entries.
    /// </summary>
    internal unsafe static int CountTextItems(TextItem** _First, TextItem** _Last)
    {
      return (int)((byte*)_Last - (byte*)_First >> 2);
    }

    internal unsafe static TextItem** OffsetTextItem(TextItem** __unnamed000, int _Off)
    {
      return (TextItem**)((byte*)__unnamed000 + (_Off << 2));
    }

    /// <summary>
    /// Moves the pointer entries themselves, not the TextItem objects they refer to.
    /// </summary>
    internal unsafe static TextItem** MoveTextItems(
      TextItem** _First,
      TextItem** _Last,
      TextItem** _Dest)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (TextItem**)((byte*)_Dest + _Num);
    }

    internal unsafe static int CountTextItemIterators(
      TextItem*** _First,
      TextItem*** _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      // Dereferences the two iterators and shifts the byte gap right by 2.
      return (int)((byte*)(*_Last) - (byte*)(*_First)) >> 2;
    }

    internal unsafe static TextItem** PassTextItem(
      TextItem** _Src,
      int __unnamed001)
    {
      return _Src;
    }

    internal unsafe static Std._Really_trivial_ptr_iterator_tag* TextItemIteratorTag(
      Std._Really_trivial_ptr_iterator_tag* r,
      TextItem*** A_0,
      TextItem*** A_1)
    {
      return r;
    }

    /// <summary>
    /// Performs the same single memmove as CopyInts, applied to the pointer array; the extra
    /// arguments are unused.
    /// </summary>
    internal unsafe static TextItem** CopyTextItems(
      TextItem** _First,
      TextItem** _Last,
      TextItem** _Dest,
      Std.TextItemAllocator* __unnamed003,
      Std._Really_trivial_ptr_iterator_tag __unnamed004,
      Std.AllocatorTag __unnamed005)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (TextItem**)((byte*)_Dest + _Num);
    }

    internal unsafe static void SetTextItemIterator(
      TextItem*** _It,
      TextItem** _UIt)
    {
      *_It = _UIt;
    }

    /// <summary>
    /// Empty body; the pointers are not swapped.
    /// </summary>
    internal unsafe static void SwapWideStringPtrs(
      Std.WideString** A_0,
      Std.WideString** A_1,
      Std.CopyTag A_2)
    {
    }

    internal unsafe static int CountWideStrings(Std.WideString* _First, Std.WideString* _Last)
    {
      // WideString elements are 24 bytes apart, so a 72-byte span holds 3.
      return (int)(((byte*)_Last - (byte*)_First) / 24);
    }

    /// <summary>
    /// Forwards to UninitializedCopy with r reinterpreted as the WideString allocator.
    /// </summary>
    internal unsafe static Std.WideString* CopyWideStrings(
      Std.WideStringVector* r,
      Std.WideString* _First,
      Std.WideString* _Last,
      Std.WideString* _Dest)
    {
      return UninitializedCopy(_First, _Last, _Dest, (Std.WideStringAllocator*)r);
    }

    /// <summary>
    /// _Off * 24 gives the byte offset, so _Off = 2 moves 48 bytes.
    /// </summary>
    internal unsafe static Std.WideString* OffsetWideString(Std.WideString* __unnamed000, int _Off)
    {
      return (Std.WideString*)((byte*)__unnamed000 + _Off * 24);
    }

    /// <summary>
    /// Copies forward with Assign. A destination overlapping after the source is not supported.
    /// </summary>
    internal unsafe static Std.WideString* CopyForwardWideString(
      Std.WideString* _First,
      Std.WideString* _Last,
      Std.WideString* _Dest)
    {
      Std.WideString* _Next;
      var _Cur = _Dest;
      _Next = _First;
      // When _First equals _Last, no Assign runs and _Dest is returned.
      if (_First != _Last)
      {
        do
        {
          Assign(_Cur, _Next);
          _Cur = (Std.WideString*)((byte*)_Cur + 24);
          _Next = (Std.WideString*)((byte*)_Next + 24);
        }
        while (_Next != _Last);
      }

      return _Cur;
    }

    internal unsafe static Std.ResItemVector* IdentityResItemVector(
      Std.ResItemVector* _Ptr)
    {
      return _Ptr;
    }

    /// <summary>
    /// Only Release is called. The storage at _Ptr is not freed here, and the allocator is not
    /// read.
    /// </summary>
    internal unsafe static void DestroyResItemVector(Std.ResItemVectorAllocator* __unnamed000, Std.ResItemVector* _Ptr)
    {
      Release(_Ptr);
    }

    /// <summary>
    /// Passes the result to Release viewed as a FullResultItemVector, the same view
    /// DeleteMaestroResult and ClearMaestroRange use.
    /// </summary>
    internal unsafe static void DestroyMaestroResult(
      Std.MaestroAllocator* __unnamed000,
      MaestroSearchResult* _Ptr)
    {
      Release((Std.FullResultItemVector*)_Ptr);
    }

    /// <summary>
    /// Empty body; no cleanup runs for a FullResItem.
    /// </summary>
    internal unsafe static void DestroyFullResItem(
      Std.FullResAllocator* __unnamed000,
      FullResItem* _Ptr)
    {
    }

    internal unsafe static EdgeItem* IdentityEdgeItem(EdgeItem* _Ptr)
    {
      return _Ptr;
    }

    /// <summary>
    /// Empty body; no cleanup runs for an EdgeItem.
    /// </summary>
    internal unsafe static void DestroyEdgeItem(Std.EdgeAllocator* __unnamed000, EdgeItem* _Ptr)
    {
    }

    /// <summary>
    /// Behaves like TextItemIteratorTag: it returns r and reads neither iterator.
    /// </summary>
    internal unsafe static Std._Really_trivial_ptr_iterator_tag* TextItemIteratorTagAlt(
      Std._Really_trivial_ptr_iterator_tag* r,
      TextItem*** A_0,
      TextItem*** A_1)
    {
      return r;
    }

    /// <summary>
    /// Behaves like CopyTextItems: one memmove over the byte span, with the extra arguments unused.
    /// </summary>
    internal unsafe static TextItem** CopyTextItemsAlt(
      TextItem** _First,
      TextItem** _Last,
      TextItem** _Dest,
      Std.TextItemAllocator* __unnamed003,
      Std._Really_trivial_ptr_iterator_tag __unnamed004,
      Std.AllocatorTag __unnamed005)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (TextItem**)((byte*)_Dest + _Num);
    }

    /// <summary>
    /// Uses a 24-byte stride between the dereferenced iterators, matching CountWideStrings.
    /// </summary>
    internal unsafe static int CountWideStringIterators(
      Std.WideString** _First,
      Std.WideString** _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 24;
    }

    internal unsafe static Std.WideString* PassWideString(Std.WideString* _Src, int __unnamed001)
    {
      return _Src;
    }

    internal unsafe static void SetWideStringIterator(Std.WideString** _It, Std.WideString* _UIt)
    {
      *_It = _UIt;
    }

    /// <summary>
    /// Returns r unchanged without reading A_0 or A_1.
    /// </summary>
    internal unsafe static Std._Really_trivial_ptr_iterator_tag* IntIteratorTagAlt(
      Std._Really_trivial_ptr_iterator_tag* r,
      int** A_0,
      int** A_1)
    {
      return r;
    }

    /// <summary>
    /// Behaves like CopyInts: one memmove, returning _Dest plus the byte span.
    /// </summary>
    internal unsafe static int* CopyIntsAlt(
      int* _First,
      int* _Last,
      int* _Dest,
      Std.IntAllocator* __unnamed003,
      Std._Really_trivial_ptr_iterator_tag __unnamed004,
      Std.AllocatorTag __unnamed005)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (int*)((byte*)_Dest + _Num);
    }

    /// <summary>
    /// Copies the pointer held at r into the slot at _Ptr; the allocator is not read.
    /// </summary>
    internal unsafe static void CopyBlockPointerPtr(
      Std.BlockAllocator* __unnamed000,
      Std.BlockPointer** _Ptr,
      Std.BlockPointer** r)
    {
      *_Ptr = *r;
    }

    /// <summary>
    /// Returns the byte size AllocateBlockPointerBuffer would compute; for example, 10 gives 320.
    /// Once the count passes 134217727, where the 32-byte product would wrap, it returns
    /// uint.MaxValue.
    /// </summary>
    internal static uint GetBlockPointerAllocationSize(uint _Count)
    {
      var value = _Count * 32;
      return _Count > 134217727u ? uint.MaxValue : value;
    }

    /// <summary>
    /// Runs Release on the item first, then frees the 12 bytes only when bit 0 of A_0 is set. Without
    /// that bit the storage stays with the caller. The pointer is returned either way.
    /// </summary>
    internal unsafe static void* DeleteResItemVector(Std.ResItemVector* r, uint A_0)
    {
      // Release runs before the free, so the contents are released while the 12-byte block is
      // still allocated.
      Release(r);
      if ((1u & A_0) != 0)
      {
        delete(r, 12u);
      }

      return r;
    }

    /// <summary>
    /// Same pattern: Release releases the result's contents, and the 12-byte block itself is freed only
    /// when bit 0 is set.
    /// </summary>
    internal unsafe static void* DeleteMaestroResult(
      MaestroSearchResult* r,
      uint A_0)
    {
      Release((Std.FullResultItemVector*)r);
      if ((1u & A_0) != 0)
      {
        delete(r, 12u);
      }

      return r;
    }

    /// <summary>
    /// Unlike the two delete helpers above, this has no Release step. With bit 0 clear, the call
    /// does nothing but return r.
    /// </summary>
    internal unsafe static void* DeleteFullResItem(FullResItem* r, uint A_0)
    {
      if ((1u & A_0) != 0)
      {
        delete(r, 12u);
      }

      return r;
    }

    /// <summary>
    /// Frees 28 bytes when bit 0 of A_0 is set; nothing else runs.
    /// </summary>
    internal unsafe static void* DeleteEdgeItem(EdgeItem* r, uint A_0)
    {
      if ((1u & A_0) != 0)
      {
        delete(r, 28u);
      }

      return r;
    }

    /// <summary>
    /// The pair holds the start in slot 0, the end in slot 1 and the allocator in slot 2. Copying
    /// the end into the start leaves an empty range and returns the new start.
    /// </summary>
    internal unsafe static Std.WideString* AdvanceWideStringRange(Std.WideStringPair* r)
    {
      var _Ret = ((Std.WideString**)r)[1];
      ((Std.WideString**)r)[0] = _Ret;
      return _Ret;
    }

    /// <summary>
    /// Sets start and end both to _Dest so the range starts empty, and stores the allocator in slot
    /// 2.
    /// </summary>
    internal unsafe static Std.WideStringPair* InitWideStringRange(
      Std.WideStringPair* r,
      Std.WideString* _Dest,
      Std.WideStringAllocator* _Al_)
    {
      ((Std.WideString**)r)[0] = _Dest;
      ((Std.WideString**)r)[1] = _Dest;
      ((Std.WideStringAllocator**)r)[2] = _Al_;
      return r;
    }

    /// <summary>
    /// Sets start to end, so a later ReleaseResItem64Range hands DestroyRange an empty range and
    /// the records built so far are kept.
    /// </summary>
    internal unsafe static ResItem64* CommitResItem64Range(Std.ResItem64Pair* r)
    {
      var _Ret = ((ResItem64**)r)[1];
      ((ResItem64**)r)[0] = _Ret;
      return _Ret;
    }

    /// <summary>
    /// Passes start, end and allocator to DestroyRange, covering records added after
    /// InitResItem64Range that were not committed.
    /// </summary>
    internal unsafe static void ReleaseResItem64Range(Std.ResItem64Pair* r)
    {
      DestroyRange(((ResItem64**)r)[0], ((ResItem64**)r)[1], ((Std.ResItem64Allocator**)r)[2]);
    }

    internal unsafe static Std.ResItem64Pair* InitResItem64Range(Std.ResItem64Pair* r, ResItem64* _Dest, Std.ResItem64Allocator* _Al_)
    {
      ((ResItem64**)r)[0] = _Dest;
      ((ResItem64**)r)[1] = _Dest;
      ((Std.ResItem64Allocator**)r)[2] = _Al_;
      return r;
    }

    /// <summary>
    /// Copies the end slot into the start slot and returns it, leaving the range empty.
    /// </summary>
    internal unsafe static FullResItem* CommitFullResRange(Std.FullResPair* r)
    {
      var _Ret = ((FullResItem**)r)[1];
      ((FullResItem**)r)[0] = _Ret;
      return _Ret;
    }

    /// <summary>
    /// Empty body; nothing is destroyed for a FullResItem range, just as DestroyFullResItem does
    /// nothing.
    /// </summary>
    internal unsafe static void ReleaseFullResRange(Std.FullResPair* r)
    {
    }

    /// <summary>
    /// Sets start and end both to _Dest and stores the allocator in slot 2.
    /// </summary>
    internal unsafe static Std.FullResPair* InitFullResRange(
      Std.FullResPair* r,
      FullResItem* _Dest,
      Std.FullResAllocator* _Al_)
    {
      ((FullResItem**)r)[0] = _Dest;
      ((FullResItem**)r)[1] = _Dest;
      ((Std.FullResAllocator**)r)[2] = _Al_;
      return r;
    }

    /// <summary>
    /// Copies the end slot into the start slot and returns that pointer.
    /// </summary>
    internal unsafe static MaestroSearchResult* CommitMaestroRange(Std.MaestroPair* r)
    {
      var _Ret = ((MaestroSearchResult**)r)[1];
      ((MaestroSearchResult**)r)[0] = _Ret;
      return _Ret;
    }

    /// <summary>
    /// Calls Release on each result from the start to the end in 12-byte steps. After CommitMaestroRange
    /// has run, start equals end and nothing is released.
    /// </summary>
    internal unsafe static void ClearMaestroRange(Std.MaestroPair* r)
    {
      var _Last = ((MaestroSearchResult**)r)[1];
      MaestroSearchResult* _UFirst;
      _UFirst = ((MaestroSearchResult**)r)[0];
      if (_UFirst != _Last)
      {
        do
        {
          // Views each result as a FullResultItemVector for Release, as DestroyMaestroResult does.
          Release((Std.FullResultItemVector*)_UFirst);
          _UFirst = (MaestroSearchResult*)((byte*)_UFirst + 12);
        }
        while (_UFirst != _Last);
      }
    }

    /// <summary>
    /// Sets start and end both to _Dest, the position AppendMaestroResult then builds from, and
    /// keeps the allocator in slot 2.
    /// </summary>
    internal unsafe static Std.MaestroPair* InitMaestroRange(
      Std.MaestroPair* r,
      MaestroSearchResult* _Dest,
      Std.MaestroAllocator* _Al_)
    {
      ((MaestroSearchResult**)r)[0] = _Dest;
      ((MaestroSearchResult**)r)[1] = _Dest;
      ((Std.MaestroAllocator**)r)[2] = _Al_;
      return r;
    }

    /// <summary>
    /// Calls Release only; the storage itself stays allocated.
    /// </summary>
    internal unsafe static void ReleaseResItemVector(Std.ResItemVector* r)
    {
      Release(r);
    }

    /// <summary>
    /// The end slot sits at byte offset 8, after the start slot at 0 and the last slot at 4.
    /// ResItemEndPtrAtOffset8 reads the same offset.
    /// </summary>
    internal unsafe static ResItem** ResItemEndPtr(Std.ResItemVectorCore* r)
    {
      return (ResItem**)((byte*)r + 8);
    }

    /// <summary>
    /// Returns the address of the slot, not its value, so callers can read or overwrite the stored
    /// pointer.
    /// </summary>
    internal unsafe static ResItem** ResItemLastPtr(Std.ResItemVectorCore* r)
    {
      return (ResItem**)((byte*)r + 4);
    }

    /// <summary>
    /// Offset 0, the same slot that ResItemFirstPtr returns.
    /// </summary>
    internal unsafe static ResItem** ResItemStartPtr(Std.ResItemVectorCore* r)
    {
      return (ResItem**)r;
    }

    /// <summary>
    /// Pointer reinterpretation only; no offset is applied.
    /// </summary>
    internal unsafe static Std.ResItemBase* CastToResItemBase(Std.ResItemVectorCore* r)
    {
      return (Std.ResItemBase*)r;
    }

    internal unsafe static void NoOpResItemVectorCore(Std.ResItemVectorCore* r)
    {
    }

    internal unsafe static void NoOpResItemVectorRange(Std.ResItemVector* r, ResItem* _First, ResItem* _Last)
    {
    }

    /// <summary>
    /// Reads the pointers in slots 0 and 2, takes their byte difference and shifts it right by 3,
    /// so a 64-byte gap gives 8.
    /// </summary>
    internal unsafe static uint GetResItemVectorCapacity(Std.ResItemVector* r)
    {
      return (uint)((int)(((byte**)r)[2] - ((byte**)r)[0]) >> 3);
    }

    /// <summary>
    /// Reinterprets the builder as its base with no address change.
    /// </summary>
    internal unsafe static Std.ResItemBase* CastToResItemBase(Std.ResItemBuilderCore* r)
    {
      return (Std.ResItemBase*)r;
    }

    internal unsafe static ResItem** ResItemEndPtrAtOffset8(Std.ResItemVectorCore* r)
    {
      return (ResItem**)((byte*)r + 8);
    }

    internal unsafe static ResItem** ResItemFirstPtr(Std.ResItemVectorCore* r)
    {
      return (ResItem**)r;
    }

    /// <summary>
    /// Pointer reinterpretation only; no offset is applied.
    /// </summary>
    internal unsafe static Std.ResItemView* CastToResItemView(Std.ResItemVectorCore* r)
    {
      return (Std.ResItemView*)r;
    }

    internal unsafe static Std.ResItemView* CastToResItemView(Std.ResItemBuilderCore* r)
    {
      return (Std.ResItemView*)r;
    }

    internal unsafe static Std.ResItemView* CastToResItemViewAlt(Std.ResItemVectorCore* r)
    {
      return (Std.ResItemView*)r;
    }

    internal unsafe static Std.ResItemView* CastToResItemViewAlt(Std.ResItemBuilderCore* r)
    {
      return (Std.ResItemView*)r;
    }

    internal unsafe static ResItem64* IdentityResItem64(ResItem64* _Arg)
    {
      return _Arg;
    }

    /// <summary>
    /// Divides by 40 like CountResItem64; the tag argument is not read.
    /// </summary>
    internal unsafe static int CountResItem64Range(
      ResItem64* _First,
      ResItem64* _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      return (int)(((byte*)_Last - (byte*)_First) / 40);
    }

    /// <summary>
    /// Moves _Last and _Dest themselves backward in 40-byte steps and returns _Dest at the first
    /// record written. When the destination lies later in the same buffer, each record is read
    /// before it is overwritten.
    /// </summary>
    internal unsafe static ResItem64* CopyBackwardResItem64Gen(
      ResItem64* _First,
      ResItem64* _Last,
      ResItem64* _Dest,
      Std._General_ptr_iterator_tag __unnamed003)
    {
      if (_First != _Last)
      {
        do
        {
          _Last = (ResItem64*)((byte*)_Last - 40);
          _Dest = (ResItem64*)((byte*)_Dest - 40);
          CopyResItem64(_Dest, _Last);
        }
        while (_Last != _First);
      }

      return _Dest;
    }

    /// <summary>
    /// Advances _First and _Dest together and returns one past the last record written. An empty
    /// range returns _Dest as it was passed.
    /// </summary>
    internal unsafe static ResItem64* CopyForwardResItem64Gen(
      ResItem64* _First,
      ResItem64* _Last,
      ResItem64* _Dest,
      Std._General_ptr_iterator_tag __unnamed003)
    {
      if (_First != _Last)
      {
        do
        {
          CopyResItem64(_Dest, _First);
          _Dest = (ResItem64*)((byte*)_Dest + 40);
          _First = (ResItem64*)((byte*)_First + 40);
        }
        while (_First != _Last);
      }

      return _Dest;
    }

    internal unsafe static int CountFloatIterators(
      float* _First,
      float* _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      // Shifts the byte span right by 2 to count 4-byte floats; the tag is not read.
      return (int)((byte*)_Last - (byte*)_First >> 2);
    }

    /// <summary>
    /// The allocator _Al is not read. The copy is one memmove, so overlapping ranges are handled.
    /// </summary>
    internal unsafe static float* CopyFloatsTo(
      float* _First,
      float* _Last,
      float* _Dest,
      Std.FloatAllocator* _Al)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (float*)((byte*)_Dest + _Num);
    }

    /// <summary>
    /// Dereferences both iterators, casts the byte gap to int, then divides by 4.
    /// </summary>
    internal unsafe static int CountFloatPtrs(float** _First, float** _Last)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 4;
    }

    /// <summary>
    /// Moves the stored pointer in place by _Off floats; _Off = -2 moves it back 8 bytes.
    /// </summary>
    internal unsafe static void AdvanceFloatPtr(float** _Where, int _Off)
    {
      *_Where = (float*)((byte*)(*_Where) + (_Off << 2));
    }

    internal unsafe static Std._Really_trivial_ptr_iterator_tag* FloatIteratorTag(
      Std._Really_trivial_ptr_iterator_tag* r,
      float** A_0,
      float** A_1)
    {
      return r;
    }

    /// <summary>
    /// Performs the same single memmove as CopyFloatsTo; the tag is not read.
    /// </summary>
    internal unsafe static float* CopyFloatsTrivial(
      float* _First,
      float* _Last,
      float* _Dest,
      Std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (float*)((byte*)_Dest + _Num);
    }

    internal unsafe static int CountStringTypeIterators(
      eStrType* _First,
      eStrType* _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      // Shifts the byte span right by 2 to count 4-byte elements.
      return (int)((byte*)_Last - (byte*)_First >> 2);
    }

    /// <summary>
    /// Performs one memmove over the byte span; _Al is not read.
    /// </summary>
    internal unsafe static eStrType* CopyStringTypesTo(
      eStrType* _First,
      eStrType* _Last,
      eStrType* _Dest,
      Std.StringTypeAllocator* _Al)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (eStrType*)((byte*)_Dest + _Num);
    }

    internal unsafe static int CountStringTypePtrs(eStrType** _First, eStrType** _Last)
    {
      // Divides the byte gap between the dereferenced iterators by 4.
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 4;
    }

    /// <summary>
    /// Advances the stored pointer in place by _Off elements of 4 bytes.
    /// </summary>
    internal unsafe static void AdvanceStringTypePtr(eStrType** _Where, int _Off)
    {
      *_Where = (eStrType*)((byte*)(*_Where) + (_Off << 2));
    }

    internal unsafe static Std._Really_trivial_ptr_iterator_tag* StringTypeIteratorTag(
      Std._Really_trivial_ptr_iterator_tag* r,
      eStrType** A_0,
      eStrType** A_1)
    {
      return r;
    }

    internal unsafe static eStrType* CopyStringTypesTrivial(
      eStrType* _First,
      eStrType* _Last,
      eStrType* _Dest,
      Std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
      // Performs one memmove; the tag argument is unused.
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (eStrType*)((byte*)_Dest + _Num);
    }

    internal unsafe static int CountWideIterators(
      ushort* _First,
      ushort* _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      // Halves the byte span to count 2-byte elements.
      return (int)((byte*)_Last - (byte*)_First >> 1);
    }

    /// <summary>
    /// Performs one memmove; _Al is not read.
    /// </summary>
    internal unsafe static ushort* CopyWideTo(
      ushort* _First,
      ushort* _Last,
      ushort* _Dest,
      Std.UShortAllocator* _Al)
    {
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (ushort*)((byte*)_Dest + _Num);
    }

    /// <summary>
    /// Divides the byte gap between the dereferenced iterators by 2.
    /// </summary>
    internal unsafe static int CountWidePtrs(ushort** _First, ushort** _Last)
    {
      return (int)((byte*)(*_Last) - (byte*)(*_First)) / 2;
    }

    /// <summary>
    /// Advances the stored pointer in place by _Off units of 2 bytes.
    /// </summary>
    internal unsafe static void AdvanceWidePtr(ushort** _Where, int _Off)
    {
      *_Where = (ushort*)((byte*)(*_Where) + (_Off << 1));
    }

    internal unsafe static Std._Really_trivial_ptr_iterator_tag* WideIteratorTag(
      Std._Really_trivial_ptr_iterator_tag* r,
      ushort** A_0,
      ushort** A_1)
    {
      return r;
    }

    internal unsafe static ushort* CopyWideTrivial(
      ushort* _First,
      ushort* _Last,
      ushort* _Dest,
      Std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
      // Performs one memmove; the tag argument is unused.
      var _Num = (uint)(int)((byte*)_Last - (byte*)_First);
      memmove(_Dest, _First, _Num);
      return (ushort*)((byte*)_Dest + _Num);
    }

    internal unsafe static int CountResItemVectorIterators(
      Std.ResItemVector* _First,
      Std.ResItemVector* _Last,
      Std.random_access_iterator_tag __unnamed002)
    {
      // Uses a 12-byte stride, as in CountResItemVectors.
      return (int)(((byte*)_Last - (byte*)_First) / 12);
    }

    internal unsafe static int CountResItemVectorPtrs(Std.ResItemVector** _First, Std.ResItemVector** _Last)
    {
      // Reads both positions through the iterator pointers, then divides the byte gap by 12.
      return (int)(((byte*)(*_Last) - (byte*)(*_First)) / 12);
    }

    /// <summary>
    /// Advances the stored pointer in place by _Off items of 12 bytes; _Off = 3 adds 36 bytes.
    /// </summary>
    internal unsafe static void AdvanceResItemVectorPtr(Std.ResItemVector** _Where, int _Off)
    {
      *_Where = (Std.ResItemVector*)((byte*)(*_Where) + _Off * 12);
    }

    /// <summary>
    /// Copies item by item with Assign, front to back, and returns one past the last destination item
    /// written.
    /// </summary>
    internal unsafe static Std.ResItemVector* CopyResItemVectorsGeneral(
      Std.ResItemVector* _First,
      Std.ResItemVector* _Last,
      Std.ResItemVector* _Dest,
      Std._General_ptr_iterator_tag __unnamed003)
    {
      // An empty range skips Assign entirely and returns _Dest.
      if (_First != _Last)
      {
        do
        {
          Assign(_Dest, _First);
          _Dest = (Std.ResItemVector*)((byte*)_Dest + 12);
          _First = (Std.ResItemVector*)((byte*)_First + 12);
        }
        while (_First != _Last);
      }

      return _Dest;
    }

    /// <summary>
    /// Constructs the new result at the current end from s, then advances the end by one 12-byte
    /// element. The end moves only after CopyConstruct returns, so a failed construction is not later
    /// released as if it were built.
    /// </summary>
    internal unsafe static void AppendMaestroResult(Std.MaestroPair* r, MaestroSearchResult* s)
    {
      // Slot 1 is the end of the pair. This method checks no capacity, so the memory there must
      // have room for one more 12-byte result.
      var _Tmp = ((MaestroSearchResult**)r)[1];
      CopyConstruct((Std.FullResultItemVector*)_Tmp, (Std.FullResultItemVector*)s);
      ((MaestroSearchResult**)r)[1] = (MaestroSearchResult*)((byte*)((MaestroSearchResult**)r)[1] + 12);
    }

    internal unsafe static Std.ArgHolder* IdentityArgHolder(Std.ArgHolder* _Arg)
    {
      return _Arg;
    }

    internal unsafe static Std._One_then_variadic_args_t* IdentityOneThen(
      Std._One_then_variadic_args_t* _Arg)
    {
      return _Arg;
    }
}
