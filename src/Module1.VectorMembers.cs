/*
 * Gives typed access to fixed-layout native structures through raw pointers: query parameter
 * blocks, query records, and vectors stored as three 32-bit pointer slots (first element, end of
 * used elements, end of capacity, at offsets 0, 4 and 8). Getters and setters read and write
 * fields at fixed byte offsets, so every offset must match the layout the rest of the program
 * writes. Vector helpers get a size by dividing the byte distance between the first two slots by
 * the element size, and they append through EmplaceBack or AppendUnchecked. Buffers pass between
 * vectors by copying the three slots and zeroing the source, and allocators are reached through
 * the vector's own address.
 */
using System;
using FoX;
using FoX.Care2;
using Galtarix.KSMS.ClientInterface;
using Std;

partial class Module1
{
    /// <summary>
    /// Reads the two bytes at offset 36 as a UTF-16 code unit; CopyTaker2Parameters also copies
    /// this slot as a ushort.
    /// </summary>
    internal static unsafe char GetTaker2CharD(Taker2Parameters* self)
    {
        return (char)*(ushort*)((nuint)self + 36);
    }

    /// <summary>
    /// Reads the signed 32-bit value at offset 40 and reinterprets its bits as unsigned, so a
    /// stored -1 comes back as 4294967295.
    /// </summary>
    internal static unsafe uint GetTaker2FirstLimit(Taker2Parameters* self)
    {
        return (uint)(*(int*)((nuint)self + 40));
    }

    /// <summary>
    /// Same reinterpretation as GetTaker2FirstLimit, for the 32-bit slot at offset 44.
    /// </summary>
    internal static unsafe uint GetTaker2SecondLimit(Taker2Parameters* self)
    {
        return (uint)(*(int*)((nuint)self + 44));
    }

    /// <summary>
    /// Copies a Taker2Parameters field by field, each at its own width: bytes 0 to 7 one at a time,
    /// 32-bit values at 8 through 24, a byte at 28, 16-bit values at 30 through 36, and 32-bit
    /// values at 40 and 44. Bytes 29, 38 and 39 are not written, so they keep whatever self held.
    /// Returns self so the call can be chained.
    /// </summary>
    internal static unsafe Taker2Parameters* CopyTaker2Parameters(Taker2Parameters* self, Taker2Parameters* source)
    {
        *(byte*)self = *(byte*)source;
        *(byte*)((nuint)self + 1) = *(byte*)((nuint)source + 1);
        *(byte*)((nuint)self + 2) = *(byte*)((nuint)source + 2);
        *(byte*)((nuint)self + 3) = *(byte*)((nuint)source + 3);
        *(byte*)((nuint)self + 4) = *(byte*)((nuint)source + 4);
        *(byte*)((nuint)self + 5) = *(byte*)((nuint)source + 5);
        *(byte*)((nuint)self + 6) = *(byte*)((nuint)source + 6);
        *(byte*)((nuint)self + 7) = *(byte*)((nuint)source + 7);
        *(int*)((nuint)self + 8) = *(int*)((nuint)source + 8);
        *(int*)((nuint)self + 12) = *(int*)((nuint)source + 12);
        *(int*)((nuint)self + 16) = *(int*)((nuint)source + 16);
        *(int*)((nuint)self + 20) = *(int*)((nuint)source + 20);
        *(int*)((nuint)self + 24) = *(int*)((nuint)source + 24);
        *(byte*)((nuint)self + 28) = *(byte*)((nuint)source + 28);
        *(ushort*)((nuint)self + 30) = *(ushort*)((nuint)source + 30);
        *(ushort*)((nuint)self + 32) = *(ushort*)((nuint)source + 32);
        *(ushort*)((nuint)self + 34) = *(ushort*)((nuint)source + 34);
        *(ushort*)((nuint)self + 36) = *(ushort*)((nuint)source + 36);
        *(int*)((nuint)self + 40) = *(int*)((nuint)source + 40);
        *(int*)((nuint)self + 44) = *(int*)((nuint)source + 44);
        return self;
    }

    /// <summary>
    /// The scenario is the 32-bit value at offset 0, cast straight to the enum with no range check,
    /// so an unlisted number comes through as an undefined enum value.
    /// </summary>
    internal static unsafe eStrOvrlpScenario GetOverlapScenario(QueryParameters* self)
    {
        return (eStrOvrlpScenario)(*(int*)self);
    }

    /// <summary>
    /// Alfa is the double at offset 8, and GetAlfa reads it back.
    /// </summary>
    internal static unsafe void SetAlfa(QueryParameters* self, double alfa)
    {
        *(double*)((nuint)self + 8) = alfa;
    }

    internal static unsafe double GetAlfa(QueryParameters* self)
    {
        return *(double*)((nuint)self + 8);
    }

    /// <summary>
    /// The n-gram length is a single byte at offset 16, so it holds 0 to 255.
    /// </summary>
    internal static unsafe void SetNgramLength(QueryParameters* self, byte ngramlen)
    {
        *(byte*)((nuint)self + 16) = ngramlen;
    }

    internal static unsafe byte GetNgramLength(QueryParameters* self)
    {
        return *(byte*)((nuint)self + 16);
    }

    /// <summary>
    /// Stores the enum's underlying value in the 32-bit slot at offset 20.
    /// </summary>
    internal static unsafe void SetDatabaseSearchType(QueryParameters* self, eDatabaseSearchType type)
    {
        *(int*)((nuint)self + 20) = (int)type;
    }

    internal static unsafe eDatabaseSearchType GetDatabaseSearchType(QueryParameters* self)
    {
        return (eDatabaseSearchType)(*(int*)((nuint)self + 20));
    }

    /// <summary>
    /// Unsigned counts in QueryParameters are written through an int cast and read back through a
    /// uint cast. In the default unchecked context both casts reinterpret the same 32 bits, so
    /// 3000000000 is stored as -1294967296 and read back as 3000000000.
    /// </summary>
    internal static unsafe void SetMaxResults(QueryParameters* self, uint MaxResults)
    {
        *(int*)((nuint)self + 24) = (int)MaxResults;
    }

    internal static unsafe uint GetMaxResults(QueryParameters* self)
    {
        return (uint)(*(int*)((nuint)self + 24));
    }

    /// <summary>
    /// DelMin and DelMax sit in adjacent 32-bit slots at 28 and 32, and nothing here checks that
    /// DelMin does not exceed DelMax.
    /// </summary>
    internal static unsafe void SetDelMin(QueryParameters* self, uint DelMin)
    {
        *(int*)((nuint)self + 28) = (int)DelMin;
    }

    internal static unsafe uint GetDelMin(QueryParameters* self)
    {
        return (uint)(*(int*)((nuint)self + 28));
    }

    internal static unsafe void SetDelMax(QueryParameters* self, uint DelMax)
    {
        *(int*)((nuint)self + 32) = (int)DelMax;
    }

    internal static unsafe uint GetDelMax(QueryParameters* self)
    {
        return (uint)(*(int*)((nuint)self + 32));
    }

    /// <summary>
    /// The secondary limit has its own slot at 36, separate from the primary MaxResults at 24.
    /// </summary>
    internal static unsafe void SetSecondaryMaxResults(QueryParameters* self, uint MaxResults)
    {
        *(int*)((nuint)self + 36) = (int)MaxResults;
    }

    internal static unsafe uint GetSecondaryMaxResults(QueryParameters* self)
    {
        return (uint)(*(int*)((nuint)self + 36));
    }

    /// <summary>
    /// Thresholds are kept in four independent forms: bytes at 40 and 41, a float at 44 and a
    /// double at 48. Setting one does not update the others.
    /// </summary>
    internal static unsafe void SetMinThresh(QueryParameters* self, byte MinThresh)
    {
        *(byte*)((nuint)self + 40) = MinThresh;
    }

    internal static unsafe byte GetMinThresh(QueryParameters* self)
    {
        return *(byte*)((nuint)self + 40);
    }

    internal static unsafe void SetSecondaryMinThresh(QueryParameters* self, byte MinThresh)
    {
        *(byte*)((nuint)self + 41) = MinThresh;
    }

    internal static unsafe byte GetSecondaryMinThresh(QueryParameters* self)
    {
        return *(byte*)((nuint)self + 41);
    }

    /// <summary>
    /// The float threshold at offset 44 sits between the byte thresholds and the double at 48.
    /// </summary>
    internal static unsafe void SetFloatMinThresh(QueryParameters* self, float MinThresh)
    {
        *(float*)((nuint)self + 44) = MinThresh;
    }

    internal static unsafe float GetFloatMinThresh(QueryParameters* self)
    {
        return *(float*)((nuint)self + 44);
    }

    /// <summary>
    /// The double threshold at offset 48 comes right after the float at 44 and is eight-byte
    /// aligned.
    /// </summary>
    internal static unsafe void SetMinThreshold(QueryParameters* self, double MinThreshold)
    {
        *(double*)((nuint)self + 48) = MinThreshold;
    }

    internal static unsafe double GetMinThreshold(QueryParameters* self)
    {
        return *(double*)((nuint)self + 48);
    }

    /// <summary>
    /// Stores the enum as its 32-bit underlying value at offset 56.
    /// </summary>
    internal static unsafe void SetTargetWeight(QueryParameters* self, eWeightEval TargetWeight)
    {
        *(int*)((nuint)self + 56) = (int)TargetWeight;
    }

    internal static unsafe eWeightEval GetTargetWeight(QueryParameters* self)
    {
        return (eWeightEval)(*(int*)((nuint)self + 56));
    }

    /// <summary>
    /// Stores the enum as its 32-bit underlying value at offset 60.
    /// </summary>
    internal static unsafe void SetSearchMap(QueryParameters* self, eSearchMap map)
    {
        *(int*)((nuint)self + 60) = (int)map;
    }

    internal static unsafe eSearchMap GetSearchMap(QueryParameters* self)
    {
        return (eSearchMap)(*(int*)((nuint)self + 60));
    }

    /// <summary>
    /// Any nonzero byte at offset 64 reads as true, not only the value 1.
    /// </summary>
    internal static unsafe bool GetOptimizeForPrecision(QueryParameters* self)
    {
        return *(byte*)((nuint)self + 64) != 0;
    }

    /// <summary>
    /// Writes the bool as one byte at offset 64, the same byte GetOptimizeForPrecision tests.
    /// </summary>
    internal static unsafe void SetOptimizeForPrecision(QueryParameters* self, bool bOptimizeForPrecision)
    {
        *(bool*)((nuint)self + 64) = bOptimizeForPrecision;
    }

    /// <summary>
    /// A 32-bit slot at offset 68, with the same signed/unsigned reinterpretation as the other
    /// counts.
    /// </summary>
    internal static unsafe uint GetMaxIntermediateResults(QueryParameters* self)
    {
        return (uint)(*(int*)((nuint)self + 68));
    }

    internal static unsafe void SetMaxIntermediateResults(QueryParameters* self, uint maxIntermediateResults)
    {
        *(int*)((nuint)self + 68) = (int)maxIntermediateResults;
    }

    /// <summary>
    /// The query text is a vector of 2-byte units whose first and used-end pointers sit at offsets
    /// 128 and 132. The byte distance shifted right by one gives the unit count, so a 20-byte span
    /// gives 10.
    /// </summary>
    internal static unsafe uint GetQueryLength(CareQuery* self)
    {
        return (uint)((*(int*)((nuint)self + 128 + 4) - *(int*)((nuint)self + 128)) >> 1);
    }

    /// <summary>
    /// Computes exactly the same value as GetQueryLength, from the same two slots.
    /// </summary>
    internal static unsafe uint GetQueryTextLength(CareQuery* self)
    {
        return (uint)((*(int*)((nuint)self + 128 + 4) - *(int*)((nuint)self + 128)) >> 1);
    }

    /// <summary>
    /// The query type lives in the 32-bit slot at offset 100.
    /// </summary>
    internal static unsafe void SetQueryType(CareQuery* self, eQueryType queryType)
    {
        *(int*)((nuint)self + 100) = (int)queryType;
    }

    internal static unsafe eQueryType GetQueryType(CareQuery* self)
    {
        return (eQueryType)(*(int*)((nuint)self + 100));
    }

    /// <summary>
    /// Field weights are an array of 16-bit values starting at offset 4272, indexed by which.
    /// Returns the stored value unscaled, and which is not range-checked.
    /// </summary>
    internal static unsafe short GetFieldWeightRaw(CareQuery* self, ushort which)
    {
        return *(short*)(which * 2 + (nint)self + 4272);
    }

    /// <summary>
    /// Field factors are an array of floats starting at offset 176, so fieldID 3 reads offset 188.
    /// fieldID is not range-checked.
    /// </summary>
    internal static unsafe float GetFieldFactor(CareQuery* self, uint fieldID)
    {
        return *(float*)((int)(fieldID * 4u) + (nint)self + 176);
    }

    /// <summary>
    /// Tests the byte at 6320; any nonzero value counts as set.
    /// </summary>
    internal static unsafe bool HasPrimaryFlag(CareQuery* self)
    {
        return *(byte*)((nuint)self + 6320) != 0;
    }

    /// <summary>
    /// Tests the byte at 6321, next to the primary flag.
    /// </summary>
    internal static unsafe bool HasSecondaryFlag(CareQuery* self)
    {
        return *(byte*)((nuint)self + 6321) != 0;
    }

    /// <summary>
    /// Reads the same 16-bit array as GetFieldWeightRaw and divides by 100, so raw values are
    /// hundredths: 150 becomes 1.5f and -25 becomes -0.25f.
    /// </summary>
    internal static unsafe float GetFieldWeight(CareQuery* self, uint fieldID)
    {
        return (float)(*(short*)((int)(fieldID * 2u) + (nint)self + 4272) / 100.0);
    }

    /// <summary>
    /// Sub-queries are held in a vector whose first and used-end pointers are at offsets 104 and
    /// 108, with 24-byte elements, so a 72-byte span gives 3.
    /// </summary>
    internal static unsafe uint GetSubQueryCount(CareQuery* self)
    {
        return (uint)((*(int*)((nuint)self + 104 + 4) - *(int*)((nuint)self + 104)) / 24);
    }

    /// <summary>
    /// The results store pointer is held as a 32-bit value at offset 84 and widened back to a
    /// pointer.
    /// </summary>
    internal static unsafe ResultsStore* GetResultsStore(CareQuery* self)
    {
        return (ResultsStore*)(*(int*)((nuint)self + 84));
    }

    /// <summary>
    /// The merge operation at offset 88 and GetMergeFactor's float at offset 92 are read
    /// independently of each other.
    /// </summary>
    internal static unsafe eMergeOp GetMergeOp(CareQuery* self)
    {
        return (eMergeOp)(*(int*)((nuint)self + 88));
    }

    internal static unsafe float GetMergeFactor(CareQuery* self)
    {
        return *(float*)((nuint)self + 92);
    }

    /// <summary>
    /// The primary and secondary switches are single bytes at 96 and 97, distinct from the flags
    /// that HasPrimaryFlag and HasSecondaryFlag read at 6320 and 6321.
    /// </summary>
    internal static unsafe bool GetPrimarySwitch(CareQuery* self)
    {
        return *(byte*)((nuint)self + 96) != 0;
    }

    internal static unsafe void SetPrimarySwitch(CareQuery* self, bool bNewVal)
    {
        *(bool*)((nuint)self + 96) = bNewVal;
    }

    internal static unsafe bool GetSecondarySwitch(CareQuery* self)
    {
        return *(byte*)((nuint)self + 97) != 0;
    }

    internal static unsafe void SetSecondarySwitch(CareQuery* self, bool bNewVal)
    {
        *(bool*)((nuint)self + 97) = bNewVal;
    }

    /// <summary>
    /// Maps each listed eStrType member one to one onto the SearchStringType member of the same
    /// name.
    /// </summary>
    internal static SearchStringType ConvertStringType(eStrType foxStringType)
    {
        switch (foxStringType)
        {
            case eStrType.Free:
                return SearchStringType.Free;
            case eStrType.RomanNumeral:
                return SearchStringType.RomanNumeral;
            case eStrType.PostalCode:
                return SearchStringType.PostalCode;
            case eStrType.Phone:
                return SearchStringType.Phone;
            case eStrType.DriversLicense:
                return SearchStringType.DriversLicense;
            case eStrType.Vin:
                return SearchStringType.Vin;
            case eStrType.Date:
                return SearchStringType.Date;
            case eStrType.Name:
                return SearchStringType.Name;
            case eStrType.Address:
                return SearchStringType.Address;
            case eStrType.Email:
                return SearchStringType.Email;
            case eStrType.IP:
                return SearchStringType.IP;
            case eStrType.URL:
                return SearchStringType.URL;
            case eStrType.Unknown:
                return SearchStringType.Unknown;
            case eStrType.Fraktur:
                return SearchStringType.Fraktur;
            case eStrType.Keyword:
                return SearchStringType.Keyword;
            // Any value not listed, such as a number cast into the enum, throws
            // NotSupportedException with the numeric value in the message.
            default:
                throw new NotSupportedException(string.Format("ConvertStringType() with parameter = {0}", (int)foxStringType));
        }
    }

    /// <summary>
    /// Returns the address of element _Pos as the first pointer plus _Pos times 4, so _Pos 3 gives
    /// first + 12. There is no bounds check, so the caller must keep _Pos below the vector's size.
    /// </summary>
    internal static unsafe float* At(FloatVector* self, uint _Pos)
    {
        return (float*)((int)(_Pos * 4u) + *(int*)self);
    }

    /// <summary>
    /// Copies _Right's elements into self by passing _Right's first and used-end pointers to
    /// AssignRange.
    /// </summary>
    internal static unsafe FloatVector* Assign(FloatVector* self, FloatVector* _Right)
    {
        // Self-assignment is skipped, so assigning a vector to itself returns it unchanged.
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    /// <summary>
    /// Same indexing as the float overload, with 4-byte elements.
    /// </summary>
    internal static unsafe eStrType* At(StringTypeVector* self, uint _Pos)
    {
        return (eStrType*)((int)(_Pos * 4u) + *(int*)self);
    }

    internal static unsafe StringTypeVector* Assign(StringTypeVector* self, StringTypeVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    /// <summary>
    /// Uses 2-byte elements, so _Pos 5 gives first + 10.
    /// </summary>
    internal static unsafe ushort* At(UShortVector* self, uint _Pos)
    {
        return (ushort*)((int)(_Pos * 2u) + *(int*)self);
    }

    /// <summary>
    /// Takes the used-end minus first in bytes and shifts right by one for 2-byte elements, so a
    /// 14-byte span gives 7.
    /// </summary>
    internal static unsafe uint Size(UShortVector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) >> 1);
    }

    internal static unsafe UShortVector* Assign(UShortVector* self, UShortVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    /// <summary>
    /// Same guarded AssignRange pattern as the other Assign overloads.
    /// </summary>
    internal static unsafe ResItemVectorList* Assign(ResItemVectorList* self, ResItemVectorList* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    /// <summary>
    /// Like the other vector Release methods, passes the vector to Tidy.
    /// </summary>
    internal static unsafe void Release(MaestroResultVector* self)
    {
        Tidy(self);
    }

    /// <summary>
    /// Copy assignment through AssignRange, unlike MoveAssign below, which takes over the buffer
    /// instead of copying elements.
    /// </summary>
    internal static unsafe FullResultItemVector* Assign(FullResultItemVector* self, FullResultItemVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    internal static unsafe void Release(FullResultItemVector* self)
    {
        Tidy(self);
    }

    /// <summary>
    /// Takes over _Right's buffer instead of copying its elements.
    /// </summary>
    internal static unsafe FullResultItemVector* MoveAssign(FullResultItemVector* self, FullResultItemVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            // Self's current contents go through Tidy first. Self then receives _Right's three
            // slots and _Right's slots are zeroed, leaving _Right empty so that a later Release of
            // _Right does not act on the buffer self now holds.
            Tidy(self);
            *(int*)self = *(int*)_Right;
            *(int*)((nuint)self + 4) = *(int*)((nuint)_Right + 4);
            *(int*)((nuint)self + 8) = *(int*)((nuint)_Right + 8);
            *(int*)_Right = 0;
            *(int*)((nuint)_Right + 4) = 0;
            *(int*)((nuint)_Right + 8) = 0;
        }
        return self;
    }

    /// <summary>
    /// Works like MoveAssign but has no self check and does not call Tidy on self, so self is
    /// expected to hold no buffer yet, for example after Initialize.
    /// </summary>
    internal static unsafe FullResultItemVector* MoveConstruct(FullResultItemVector* self, FullResultItemVector* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((nuint)self + 4) = *(int*)((nuint)_Right + 4);
        *(int*)((nuint)self + 8) = *(int*)((nuint)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((nuint)_Right + 4) = 0;
        *(int*)((nuint)_Right + 8) = 0;
        return self;
    }

    /// <summary>
    /// Sets all three slots to zero, the empty state in which Size is 0 and from which Reserve also
    /// starts.
    /// </summary>
    internal static unsafe FullResultItemVector* Initialize(FullResultItemVector* self)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Elements are 40 bytes, so _Pos 2 gives first + 80. There is no bounds check.
    /// </summary>
    internal static unsafe ResItem64* At(ResItem64Vector* self, uint _Pos)
    {
        return (ResItem64*)((int)(_Pos * 40u) + *(int*)self);
    }

    /// <summary>
    /// Divides the byte span by 40, so a 120-byte span gives 3.
    /// </summary>
    internal static unsafe uint Size(ResItem64Vector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) / 40);
    }

    /// <summary>
    /// The vector is empty when the first and used-end pointers are equal, which includes an
    /// all-zero vector.
    /// </summary>
    internal static unsafe bool IsEmpty(ResItem64Vector* self)
    {
        return *(int*)self == *(int*)((nuint)self + 4);
    }

    /// <summary>
    /// Writes the used-end pointer into the caller's iterator and returns that iterator; Begin does
    /// the same with the first pointer.
    /// </summary>
    internal static unsafe ResItem64VectorIterator* End(ResItem64Vector* self, ResItem64VectorIterator* iterator)
    {
        *(int*)iterator = *(int*)((nuint)self + 4);
        return iterator;
    }

    internal static unsafe ResItem64VectorIterator* Begin(ResItem64Vector* self, ResItem64VectorIterator* iterator)
    {
        *(int*)iterator = *(int*)self;
        return iterator;
    }

    /// <summary>
    /// Destroys the elements, then moves the used-end back to first. The capacity slot at offset 8
    /// is left alone, so the buffer stays reserved for later appends.
    /// </summary>
    internal static unsafe void Clear(ResItem64Vector* self)
    {
        // The vector's own address is passed as the allocator argument, as in the GetAllocator
        // overloads.
        DestroyRange((ResItem64*)(*(int*)self), (ResItem64*)(*(int*)((nuint)self + 4)), (ResItem64Allocator*)self);
        *(int*)((nuint)self + 4) = *(int*)self;
    }

    internal static unsafe ResItem64Vector* Assign(ResItem64Vector* self, ResItem64Vector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    /// <summary>
    /// Appends a copy of _Val through EmplaceBack.
    /// </summary>
    internal static unsafe void PushBack(ResItem64Vector* self, ResItem64* _Val)
    {
        EmplaceBack(self, _Val);
    }

    internal static unsafe void EmplaceBack(ResItem64Vector* self, ResItem64* value)
    {
        // There is room when the used-end differs from the capacity end at offset 8.
        uint last = (uint)(*(int*)((nuint)self + 4));
        if (*(int*)((nuint)self + 8) != (int)last)
        {
            // Builds the new element at the old used-end, then advances the used-end by one
            // 40-byte element.
            ConstructAt(last, value);
            *(int*)((nuint)self + 4) = *(int*)((nuint)self + 4) + 40;
        }
        else
        {
            // When the used-end equals the capacity end the buffer is full, and EmplaceReallocate
            // handles the append.
            EmplaceReallocate(self, last, value);
        }
    }

    /// <summary>
    /// Skips EmplaceBack's capacity test, so the caller must already know the used-end differs from
    /// the capacity end, for example after Reserve.
    /// </summary>
    internal static unsafe void AppendUnchecked(ResItem64Vector* self, ResItem64* value)
    {
        ConstructAt(*(int*)((nuint)self + 4), value);
        *(int*)((nuint)self + 4) = *(int*)((nuint)self + 4) + 40;
    }

    internal static unsafe void Release(ResItem64Vector* self)
    {
        Tidy(self);
    }

    /// <summary>
    /// Exchanges the three slots one at a time through temporaries, so each vector ends up with the
    /// other's buffer without copying or freeing any element.
    /// </summary>
    internal static unsafe void Swap(EdgeItemVector* self, EdgeItemVector* _Right)
    {
        // Swapping a vector with itself does nothing.
        if ((nint)self != (nint)_Right)
        {
            EdgeItem* savedEnd;
            EdgeItem* savedLast;
            EdgeItem* savedFirst = (EdgeItem*)(*(int*)self);
            *(int*)self = *(int*)_Right;
            *(int*)_Right = (int)savedFirst;
            savedLast = (EdgeItem*)(*(int*)((nuint)self + 4));
            *(int*)((nuint)self + 4) = *(int*)((nuint)_Right + 4);
            *(int*)((nuint)_Right + 4) = (int)savedLast;
            savedEnd = (EdgeItem*)(*(int*)((nuint)self + 8));
            *(int*)((nuint)self + 8) = *(int*)((nuint)_Right + 8);
            *(int*)((nuint)_Right + 8) = (int)savedEnd;
        }
    }

    internal static unsafe void Release(EdgeItemVector* self)
    {
        Tidy(self);
    }

    internal static unsafe EdgeItemVector* Initialize(EdgeItemVector* self)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Shifts the byte span right by two for 4-byte ints, so a 16-byte span gives 4.
    /// </summary>
    internal static unsafe uint Size(IntVector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) >> 2);
    }

    /// <summary>
    /// Stores the _This address itself in the iterator's single slot.
    /// </summary>
    internal static unsafe IntVectorIterator* InitIterator(IntVectorIterator* self, IntVector* _This)
    {
        *(int*)self = (int)_This;
        return self;
    }

    internal static unsafe IntVector* Assign(IntVector* self, IntVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    internal static unsafe void Release(IntVector* self)
    {
        Tidy(self);
    }

    /// <summary>
    /// Zeroed slots are the empty-vector state.
    /// </summary>
    internal static unsafe IntVector* Initialize(IntVector* self)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Elements are 4-byte pointers, so _Pos 2 gives first + 8; the TextItems they point to are not
    /// touched.
    /// </summary>
    internal static unsafe TextItem** At(TextItemPointerVector* self, uint _Pos)
    {
        return (TextItem**)((int)(_Pos * 4u) + *(int*)self);
    }

    /// <summary>
    /// Shifts the byte span right by two for 4-byte pointers.
    /// </summary>
    internal static unsafe uint Size(TextItemPointerVector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) >> 2);
    }

    internal static unsafe bool IsEmpty(TextItemPointerVector* self)
    {
        return *(int*)self == *(int*)((nuint)self + 4);
    }

    internal static unsafe TextItemPointerVectorIterator* InitIterator(TextItemPointerVectorIterator* self, TextItemPointerVector* _This)
    {
        *(int*)self = (int)_This;
        return self;
    }

    internal static unsafe TextItemPointerVector* Assign(TextItemPointerVector* self, TextItemPointerVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    /// <summary>
    /// Appends the pointer value held at _Val through EmplaceBack.
    /// </summary>
    internal static unsafe void PushBack(TextItemPointerVector* self, TextItem** _Val)
    {
        EmplaceBack(self, _Val);
    }

    internal static unsafe void Release(TextItemPointerVector* self)
    {
        Tidy(self);
    }

    internal static unsafe TextItemPointerVector* Initialize(TextItemPointerVector* self)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Elements are 24-byte WideStrings, so _Pos 2 gives first + 48.
    /// </summary>
    internal static unsafe WideString* At(WideStringVector* self, uint _Pos)
    {
        return (WideString*)((int)(_Pos * 24u) + *(int*)self);
    }

    /// <summary>
    /// Divides the byte span by 24, so a 72-byte span gives 3.
    /// </summary>
    internal static unsafe uint Size(WideStringVector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) / 24);
    }

    internal static unsafe WideStringVector* Assign(WideStringVector* self, WideStringVector* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            forward_iterator_tag tag = default(forward_iterator_tag);
            AssignRange(self, *(int*)_Right, *(int*)((nuint)_Right + 4), tag);
        }
        return self;
    }

    internal static unsafe void PushBack(WideStringVector* self, WideString* _Val)
    {
        EmplaceBack(self, _Val);
    }

    /// <summary>
    /// Uses the same capacity test as the ResItem64 EmplaceBack, advancing the used-end by 24 bytes
    /// per element.
    /// </summary>
    internal static unsafe void EmplaceBack(WideStringVector* self, WideString* value)
    {
        uint last = (uint)(*(int*)((nuint)self + 4));
        if (*(int*)((nuint)self + 8) != (int)last)
        {
            ConstructAt(last, value);
            *(int*)((nuint)self + 4) = *(int*)((nuint)self + 4) + 24;
        }
        else
        {
            EmplaceReallocate(self, last, value);
        }
    }

    /// <summary>
    /// As with the ResItem64 overload, there is no capacity check, so the caller must guarantee
    /// room for another 24-byte WideString.
    /// </summary>
    internal static unsafe void AppendUnchecked(WideStringVector* self, WideString* value)
    {
        ConstructAt(*(int*)((nuint)self + 4), value);
        *(int*)((nuint)self + 4) = *(int*)((nuint)self + 4) + 24;
    }

    /// <summary>
    /// The pointer-vector helpers expose the slots themselves: LastPointer is the address of the
    /// used-end slot at offset 4, and FirstPointer is the vector address, which is also the first
    /// slot.
    /// </summary>
    internal static unsafe float** LastPointer(FloatPointerVector* self)
    {
        return (float**)((nuint)self + 4);
    }

    internal static unsafe float** FirstPointer(FloatPointerVector* self)
    {
        return (float**)self;
    }

    internal static unsafe float** FirstPointerConst(FloatPointerVector* self)
    {
        return (float**)self;
    }

    /// <summary>
    /// The allocator is reached at the vector's own address, and InitAllocator below stores
    /// nothing.
    /// </summary>
    internal static unsafe FloatAllocator* GetAllocator(FloatPointerVector* self)
    {
        return (FloatAllocator*)self;
    }

    internal static unsafe void InitAllocator(FloatPointerVector* self, FloatAllocator* _Al)
    {
    }

    internal static unsafe eStrType** LastPointer(StringTypePointerVector* self)
    {
        return (eStrType**)((nuint)self + 4);
    }

    internal static unsafe eStrType** FirstPointer(StringTypePointerVector* self)
    {
        return (eStrType**)self;
    }

    internal static unsafe eStrType** FirstPointerConst(StringTypePointerVector* self)
    {
        return (eStrType**)self;
    }

    internal static unsafe StringTypeAllocator* GetAllocator(StringTypePointerVector* self)
    {
        return (StringTypeAllocator*)self;
    }

    internal static unsafe void InitAllocator(StringTypePointerVector* self, StringTypeAllocator* _Al)
    {
    }

    internal static unsafe ushort** LastPointer(UshortPointerVector* self)
    {
        return (ushort**)((nuint)self + 4);
    }

    internal static unsafe ushort** FirstPointer(UshortPointerVector* self)
    {
        return (ushort**)self;
    }

    internal static unsafe ushort** FirstPointerConst(UshortPointerVector* self)
    {
        return (ushort**)self;
    }

    internal static unsafe UShortAllocator* GetAllocator(UshortPointerVector* self)
    {
        return (UShortAllocator*)self;
    }

    internal static unsafe void InitAllocator(UshortPointerVector* self, UShortAllocator* _Al)
    {
    }

    internal static unsafe ResItemVector** LastPointer(ResItemVectorListCore* self)
    {
        return (ResItemVector**)((nuint)self + 4);
    }

    internal static unsafe ResItemVector** FirstPointer(ResItemVectorListCore* self)
    {
        return (ResItemVector**)self;
    }

    internal static unsafe ResItemVectorAllocator* GetAllocator(ResItemVectorListCore* self)
    {
        return (ResItemVectorAllocator*)self;
    }

    internal static unsafe void InitAllocator(ResItemVectorListCore* self, ResItemVectorAllocator* _Al)
    {
    }

    /// <summary>
    /// The const and non-const versions return the same slot addresses.
    /// </summary>
    internal static unsafe WideString** LastPointer(WideStringVectorCore* self)
    {
        return (WideString**)((nuint)self + 4);
    }

    internal static unsafe WideString** LastPointerConst(WideStringVectorCore* self)
    {
        return (WideString**)((nuint)self + 4);
    }

    internal static unsafe WideString** FirstPointer(WideStringVectorCore* self)
    {
        return (WideString**)self;
    }

    internal static unsafe WideString** FirstPointerConst(WideStringVectorCore* self)
    {
        return (WideString**)self;
    }

    internal static unsafe WideStringAllocator* GetAllocator(WideStringVectorCore* self)
    {
        return (WideStringAllocator*)self;
    }

    internal static unsafe WideStringAllocator* GetAllocatorConst(WideStringVectorCore* self)
    {
        return (WideStringAllocator*)self;
    }

    /// <summary>
    /// Does nothing; the slots keep whatever they held.
    /// </summary>
    internal static unsafe void Initialize(WideStringVectorCore* self)
    {
    }

    internal static unsafe void InitAllocator(WideStringVectorCore* self, WideStringAllocator* _Al)
    {
    }

    /// <summary>
    /// Copying this allocator changes nothing and simply returns self.
    /// </summary>
    internal static unsafe MaestroAllocator* CopyAllocator(MaestroAllocator* self, MaestroAllocator* _Al)
    {
        return self;
    }

    internal static unsafe MaestroSearchResult** LastPointer(MaestroResultPointerVector* self)
    {
        return (MaestroSearchResult**)((nuint)self + 4);
    }

    internal static unsafe MaestroSearchResult** LastPointerConst(MaestroResultPointerVector* self)
    {
        return (MaestroSearchResult**)((nuint)self + 4);
    }

    internal static unsafe MaestroSearchResult** FirstPointer(MaestroResultPointerVector* self)
    {
        return (MaestroSearchResult**)self;
    }

    internal static unsafe MaestroSearchResult** FirstPointerConst(MaestroResultPointerVector* self)
    {
        return (MaestroSearchResult**)self;
    }

    internal static unsafe MaestroAllocator* GetAllocator(MaestroResultPointerVector* self)
    {
        return (MaestroAllocator*)self;
    }

    /// <summary>
    /// Zeroes all three slots before anything else, so a zero request leaves an empty vector and
    /// returns false.
    /// </summary>
    internal static unsafe bool Reserve(MaestroResultVector* self, uint _Newcapacity)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        if (_Newcapacity == 0)
        {
            return false;
        }
        // 357913941 times the 12-byte element size is 4294967292, the largest multiple of 12 that
        // fits in 32 bits. Larger counts go to XlengthMaestro before any allocation.
        if (_Newcapacity > 357913941)
        {
            XlengthMaestro();
        }
        // After allocation, first and used-end both point at the buffer and the capacity end is
        // the buffer plus count times 12. For 4 elements the capacity end is buffer + 48 and Size
        // is 0.
        MaestroSearchResult* buffer = AllocateMaestroResults((MaestroAllocator*)self, _Newcapacity);
        *(int*)self = (int)buffer;
        *(int*)((nuint)self + 4) = (int)buffer;
        *(int*)((nuint)self + 8) = (int)((uint)_Newcapacity * 12 + (nuint)buffer);
        return true;
    }

    /// <summary>
    /// Divides the byte span by the 12-byte element size.
    /// </summary>
    internal static unsafe uint Size(MaestroResultVector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) / 12);
    }

    internal static unsafe BlockAllocator* CopyAllocator(BlockAllocator* self, BlockAllocator* _Al)
    {
        return self;
    }

    internal static unsafe BlockAllocator* GetAllocator(BufferHolder* self)
    {
        return (BlockAllocator*)self;
    }

    /// <summary>
    /// Frees the block pointer stored in slot 0 through DeallocateBlockPointer, using the holder's
    /// address as the allocator; slot 0 itself is not cleared here.
    /// </summary>
    internal static unsafe void Release(BufferHolder* self)
    {
        DeallocateBlockPointer((BlockAllocator*)self, (BlockPointer*)(*(int*)self));
    }

    internal static unsafe FullResAllocator* CopyAllocator(FullResAllocator* self, FullResAllocator* _Al)
    {
        return self;
    }

    internal static unsafe FullResItem** LastPointer(FullResultPointerVector* self)
    {
        return (FullResItem**)((nuint)self + 4);
    }

    internal static unsafe FullResItem** LastPointerConst(FullResultPointerVector* self)
    {
        return (FullResItem**)((nuint)self + 4);
    }

    internal static unsafe FullResItem** FirstPointer(FullResultPointerVector* self)
    {
        return (FullResItem**)self;
    }

    internal static unsafe FullResItem** FirstPointerConst(FullResultPointerVector* self)
    {
        return (FullResItem**)self;
    }

    internal static unsafe FullResAllocator* GetAllocator(FullResultPointerVector* self)
    {
        return (FullResAllocator*)self;
    }

    internal static unsafe FullResAllocator* GetAllocatorConst(FullResultPointerVector* self)
    {
        return (FullResAllocator*)self;
    }

    internal static unsafe void InitAllocator(FullResultPointerVector* self, FullResAllocator* _Al)
    {
    }

    internal static unsafe void InitAllocatorCopy(FullResultPointerVector* self, FullResAllocator* _Al)
    {
    }

    internal static unsafe FullResultPointerVector* Initialize(FullResultPointerVector* self)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Follows the same steps as the MaestroResultVector Reserve with 12-byte FullResItems. It
    /// zeroes the slots, returns false for zero, and sends counts above 357913941 to
    /// XlengthFullRes. It then sets first and used-end to the buffer and the capacity end to the
    /// buffer plus count times 12.
    /// </summary>
    internal static unsafe bool Reserve(FullResultItemVector* self, uint _Newcapacity)
    {
        *(int*)self = 0;
        *(int*)((nuint)self + 4) = 0;
        *(int*)((nuint)self + 8) = 0;
        if (_Newcapacity == 0)
        {
            return false;
        }
        if (_Newcapacity > 357913941)
        {
            XlengthFullRes();
        }
        FullResItem* buffer = AllocateFullResItems((FullResAllocator*)self, _Newcapacity);
        *(int*)self = (int)buffer;
        *(int*)((nuint)self + 4) = (int)buffer;
        *(int*)((nuint)self + 8) = (int)((uint)_Newcapacity * 12 + (nuint)buffer);
        return true;
    }

    internal static unsafe uint Size(FullResultItemVector* self)
    {
        return (uint)((*(int*)((nuint)self + 4) - *(int*)self) / 12);
    }

    /// <summary>
    /// Does the same three-slot handoff as MoveConstruct: self takes _Right's slots and _Right is
    /// zeroed, and nothing already in self is released.
    /// </summary>
    internal static unsafe void MoveFrom(FullResultItemVector* self, FullResultItemVector* _Right, AllocatorTag tag)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((nuint)self + 4) = *(int*)((nuint)_Right + 4);
        *(int*)((nuint)self + 8) = *(int*)((nuint)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((nuint)_Right + 4) = 0;
        *(int*)((nuint)_Right + 8) = 0;
    }

    /// <summary>
    /// Does the same handoff as MoveFrom.
    /// </summary>
    internal static unsafe void StealFrom(FullResultItemVector* self, FullResultItemVector* _Right, AllocatorTag tag)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((nuint)self + 4) = *(int*)((nuint)_Right + 4);
        *(int*)((nuint)self + 8) = *(int*)((nuint)_Right + 8);
        *(int*)_Right = 0;
        *(int*)((nuint)_Right + 4) = 0;
        *(int*)((nuint)_Right + 8) = 0;
    }

    /// <summary>
    /// Stores the element pointer _Parg as the iterator's position.
    /// </summary>
    internal static unsafe ResItem64VectorIterator* InitIterator(ResItem64VectorIterator* self, ResItem64* _Parg, _Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    internal static unsafe ResItem64Allocator* CopyAllocator(ResItem64Allocator* self, ResItem64Allocator* _Al)
    {
        return self;
    }

    /// <summary>
    /// The range accessors return slot addresses: first at offset 0 and used-end at offset 4.
    /// </summary>
    internal static unsafe ResItem64** LastPointer(ResItem64Range* self)
    {
        return (ResItem64**)((nuint)self + 4);
    }

    internal static unsafe ResItem64** LastPointerConst(ResItem64Range* self)
    {
        return (ResItem64**)((nuint)self + 4);
    }

    internal static unsafe ResItem64** FirstPointer(ResItem64Range* self)
    {
        return (ResItem64**)self;
    }

    internal static unsafe ResItem64** FirstPointerConst(ResItem64Range* self)
    {
        return (ResItem64**)self;
    }

    /// <summary>
    /// Returns the same address retyped, so the range is viewed through the ByteVectorCore layout.
    /// </summary>
    internal static unsafe ByteVectorCore* GetCore(ResItem64Range* self)
    {
        return (ByteVectorCore*)self;
    }

    internal static unsafe ResItem64Allocator* GetAllocator(ResItem64Range* self)
    {
        return (ResItem64Allocator*)self;
    }

    internal static unsafe ResItem64Allocator* GetAllocatorConst(ResItem64Range* self)
    {
        return (ResItem64Allocator*)self;
    }

    /// <summary>
    /// Leaves the range untouched.
    /// </summary>
    internal static unsafe void Cleanup(ResItem64Range* self)
    {
    }
}
