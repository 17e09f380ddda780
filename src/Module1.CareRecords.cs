/*
 * Reads, writes, copies and releases native records by fixed byte offsets from raw pointers. The
 * records covered are error objects, text items and stores, edge items, result items, results
 * stores and parameter blocks. Copy routines move plain integer and float fields directly and hand
 * string and vector members to the matching Assign overload, so owned buffers go through their own
 * copy logic. Results-store mutators clear the two flag bytes at offsets 40 and 41 whenever the
 * item vector changes. Several scores are 16-bit raw values that read back as raw times 2e-05.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Shared error layout: an int at 4, the code at 8 and a Std.WideString at 12. Every Copy*Error
    /// routine below starts by copying these three and never writes offset 0 of the destination, so
    /// whatever r holds there is kept.
    /// </summary>
    internal static unsafe int GetErrorCode(FoX.BaseException* r) {
        return *(int*)((nint)r + 8);
    }

    /// <summary>
    /// Copies the shared error fields from A_0 into r and returns r so the call can be chained.
    /// </summary>
    internal static unsafe FoX.BaseException* CopyErrorBase(FoX.BaseException* r, FoX.BaseException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        // The detail text at offset 12 is copied through Assign rather than bytewise, since it is a
        // Std.WideString and not a plain value.
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        return r;
    }

    /// <summary>
    /// Out-of-range errors add two ints after the shared part. The first starts at 36, 24 bytes
    /// after the detail string at 12.
    /// </summary>
    internal static unsafe int GetOutOfBoundsIndex(FoX.OutOfBoundsException* r) {
        return *(int*)((nint)r + 36);
    }

    /// <summary>
    /// The second out-of-range int sits directly after the index, at offset 40.
    /// </summary>
    internal static unsafe int GetOutOfBoundsLimit(FoX.OutOfBoundsException* r) {
        return *(int*)((nint)r + 40);
    }

    /// <summary>
    /// Copies the shared error fields, then the two extra ints at 36 and 40, in the same order as
    /// the layout.
    /// </summary>
    internal static unsafe FoX.OutOfBoundsException* CopyOutOfBoundsError(FoX.OutOfBoundsException* r, FoX.OutOfBoundsException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        *(int*)((nint)r + 36) = *(int*)((nint)A_0 + 36);
        *(int*)((nint)r + 40) = *(int*)((nint)A_0 + 40);
        return r;
    }

    /// <summary>
    /// Format errors carry a second Std.WideString at 36 in place of the two ints. Both strings go
    /// through Assign so each keeps its own buffer handling.
    /// </summary>
    internal static unsafe FoX.XMLFormatException* CopyXmlFormatError(FoX.XMLFormatException* r, FoX.XMLFormatException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        Assign((Std.WideString*)((nint)r + 36), (Std.WideString*)((nint)A_0 + 36));
        return r;
    }

    /// <summary>
    /// Returns a pointer into r itself, not a copy, so the string is only reachable for as long as
    /// r's storage is.
    /// </summary>
    internal static unsafe Std.WideString* GetFileIoDetail(FoX.FileIOException* r) {
        return (Std.WideString*)((nint)r + 40);
    }

    /// <summary>
    /// File I/O errors add an int at 36 and a second Std.WideString at 40, the one GetFileIoDetail
    /// exposes.
    /// </summary>
    internal static unsafe FoX.FileIOException* CopyFileIoError(FoX.FileIOException* r, FoX.FileIOException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        *(int*)((nint)r + 36) = *(int*)((nint)A_0 + 36);
        Assign((Std.WideString*)((nint)r + 40), (Std.WideString*)((nint)A_0 + 40));
        return r;
    }

    /// <summary>
    /// Same offset as GetFileIoDetail; lock errors use the same extended layout as file I/O errors.
    /// </summary>
    internal static unsafe Std.WideString* GetLockDetail(FoX.LockException* r) {
        return (Std.WideString*)((nint)r + 40);
    }

    /// <summary>
    /// Copies the same five members as CopyFileIoError: three ints, the string at 12, the int at 36
    /// and the string at 40.
    /// </summary>
    internal static unsafe FoX.LockException* CopyLockError(FoX.LockException* r, FoX.LockException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        *(int*)((nint)r + 36) = *(int*)((nint)A_0 + 36);
        Assign((Std.WideString*)((nint)r + 40), (Std.WideString*)((nint)A_0 + 40));
        return r;
    }

    /// <summary>
    /// Canceled errors have nothing past the shared part, so only the three shared members are
    /// copied.
    /// </summary>
    internal static unsafe FoX.UserCanceledException* CopyUserCanceledError(FoX.UserCanceledException* r, FoX.UserCanceledException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        return r;
    }

    /// <summary>
    /// Structured errors add one int at 36, copied directly after the shared members.
    /// </summary>
    internal static unsafe FoX.StructuredException* CopyStructuredError(FoX.StructuredException* r, FoX.StructuredException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        *(int*)((nint)r + 36) = *(int*)((nint)A_0 + 36);
        return r;
    }

    internal static unsafe void* ReleaseStructuredError(FoX.StructuredException* r, uint A_0) {
        // DestroyStructuredError always runs. Bit 0 of A_0 decides whether the 40-byte block is
        // also freed; with bit 0 clear, the caller keeps the storage.
        DestroyStructuredError(r);
        if ((A_0 & 1) != 0) {
            delete(r, 40u);
        }
        // r is returned whether or not it was freed. When bit 0 was set, the returned pointer
        // refers to released storage and must not be dereferenced.
        return r;
    }

    /// <summary>
    /// Same four-member copy as CopyStructuredError: the shared fields plus the int at 36.
    /// </summary>
    internal static unsafe FoX.WinOperationException* CopyWinOperationError(FoX.WinOperationException* r, FoX.WinOperationException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        *(int*)((nint)r + 36) = *(int*)((nint)A_0 + 36);
        return r;
    }

    internal static unsafe void* ReleaseWinOperationError(FoX.WinOperationException* r, uint A_0) {
        // DestroyWinOperationError always runs. Bit 0 of A_0 decides whether the 40-byte block is
        // also freed.
        DestroyWinOperationError(r);
        if ((A_0 & 1) != 0) {
            delete(r, 40u);
        }
        // As in ReleaseStructuredError, the result is r even after the block was freed.
        return r;
    }

    /// <summary>
    /// Same shape as the structured and operation errors: the shared fields plus the int at 36.
    /// </summary>
    internal static unsafe FoX.Care2.CareException* CopyCareError(FoX.Care2.CareException* r, FoX.Care2.CareException* A_0) {
        *(int*)((nint)r + 4) = *(int*)((nint)A_0 + 4);
        *(int*)((nint)r + 8) = *(int*)((nint)A_0 + 8);
        Assign((Std.WideString*)((nint)r + 12), (Std.WideString*)((nint)A_0 + 12));
        *(int*)((nint)r + 36) = *(int*)((nint)A_0 + 36);
        return r;
    }

    /// <summary>
    /// A text item is a single 32-bit handle. Zero marks "holds nothing", and ClearTextItem and
    /// ReleaseTextItem test for that value.
    /// </summary>
    internal static unsafe FoX.Care2.TextItem* InitTextItem(FoX.Care2.TextItem* r) {
        *(int*)r = 0;
        return r;
    }

    /// <summary>
    /// Frees the handle only when it is nonzero and then writes zero back. A second call therefore
    /// finds zero and does nothing.
    /// </summary>
    internal static unsafe void ClearTextItem(FoX.Care2.TextItem* r) {
        uint s = (uint)(*(int*)r);
        if (s != 0) {
            free(s);
            *(int*)r = 0;
        }
    }

    /// <summary>
    /// The store holds two vectors of 4-byte entries, with begin/end at 0/4 and at 12/16. The count
    /// comes from the first vector if it is non-empty. Example: begin 1000, end 1016 gives 16
    /// &gt;&gt; 2 = 4.
    /// </summary>
    internal static unsafe uint GetTextStoreCount(FoX.Care2.TextStore* r) {
        uint s = (uint)((*(int*)((nint)r + 4) - *(int*)r) >> 2);
        if (s > 0) {
            return s;
        }
        // Reached only when the first vector is empty; the count is then taken from the second
        // vector in the same way.
        return (uint)((*(int*)((nint)r + 16) - *(int*)((nint)r + 12)) >> 2);
    }

    /// <summary>
    /// Copies the pointer vector at 0 and the int vector at 12 through their Assign overloads, then
    /// the plain int at 24.
    /// </summary>
    internal static unsafe FoX.Care2.TextStore* CopyTextStore(FoX.Care2.TextStore* r, FoX.Care2.TextStore* A_0) {
        Assign((Std.TextItemPointerVector*)r, (Std.TextItemPointerVector*)A_0);
        Assign((Std.IntVector*)((nint)r + 12), (Std.IntVector*)((nint)A_0 + 12));
        *(int*)((nint)r + 24) = *(int*)((nint)A_0 + 24);
        return r;
    }

    /// <summary>
    /// Does the same free-and-zero as ClearTextItem, then frees the 4-byte item itself when bit 0
    /// of A_0 is set. The result is r in both cases.
    /// </summary>
    internal static unsafe void* ReleaseTextItem(FoX.Care2.TextItem* r, uint A_0) {
        uint s = (uint)(*(int*)r);
        if (s != 0) {
            free(s);
            *(int*)r = 0;
        }
        if ((A_0 & 1) != 0) {
            delete(r, 4u);
        }
        return r;
    }

    /// <summary>
    /// WordIndex fills the low 9 bits and RecIndex the bits above. Example: word 5, rec 3 gives 5 |
    /// 3 &lt;&lt; 9 = 1541. A word index over 511 is masked, so 600 stores as 88. Rec index bits
    /// above bit 22 are shifted out of the 32-bit word.
    /// </summary>
    internal static unsafe void SetRecordWordIndex(FoX.Care2.RWIndex_t* r, uint WordIndex, uint RecIndex) {
        NoOpRecordWordIndexCheck(WordIndex, RecIndex);
        *(int*)r = (int)WordIndex & 0x1FF | (int)RecIndex << 9;
    }

    /// <summary>
    /// Layout: ushorts at 0, 2 and 4, then a byte at 6; all four are zeroed and the order of the
    /// writes does not matter.
    /// </summary>
    internal static unsafe void ResetFullResItemFields(FoX.Care2.sFullResItemFields* r) {
        *(short*)((nint)r + 2) = 0;
        *(short*)r = 0;
        *(sbyte*)((nint)r + 6) = 0;
        *(short*)((nint)r + 4) = 0;
    }

    /// <summary>
    /// Copies the four members one by one. Byte 7 is not part of the copy and keeps whatever r
    /// held.
    /// </summary>
    internal static unsafe void CopyFullResItemFields(FoX.Care2.sFullResItemFields* r, FoX.Care2.sFullResItemFields* ss) {
        *(ushort*)r = *(ushort*)ss;
        *(ushort*)((nint)r + 2) = *(ushort*)((nint)ss + 2);
        *(ushort*)((nint)r + 4) = *(ushort*)((nint)ss + 4);
        *(byte*)((nint)r + 6) = *(byte*)((nint)ss + 6);
    }

    /// <summary>
    /// Zeroes the same four members as ResetFullResItemFields and returns r so it can be used in an
    /// initializer chain.
    /// </summary>
    internal static unsafe FoX.Care2.sFullResItemFields* InitFullResItemFields(FoX.Care2.sFullResItemFields* r) {
        *(short*)((nint)r + 2) = 0;
        *(short*)r = 0;
        *(sbyte*)((nint)r + 6) = 0;
        *(short*)((nint)r + 4) = 0;
        return r;
    }

    /// <summary>
    /// Performs the same member-by-member copy as CopyFullResItemFields and returns r.
    /// </summary>
    [SpecialName]
    internal static unsafe FoX.Care2.sFullResItemFields* AssignFullResItemFields(FoX.Care2.sFullResItemFields* r, FoX.Care2.sFullResItemFields* ss) {
        *(ushort*)r = *(ushort*)ss;
        *(ushort*)((nint)r + 2) = *(ushort*)((nint)ss + 2);
        *(ushort*)((nint)r + 4) = *(ushort*)((nint)ss + 4);
        *(byte*)((nint)r + 6) = *(byte*)((nint)ss + 6);
        return r;
    }

    /// <summary>
    /// All members are plain values, so there is nothing to release.
    /// </summary>
    internal static unsafe void ReleaseFullResItemFields(FoX.Care2.sFullResItemFields* r) {
    }

    /// <summary>
    /// Two floats, at 0 and 4, both set to zero.
    /// </summary>
    internal static unsafe void ResetFullResItemWeights(FoX.Care2.sFullResItemWeights* r) {
        *(float*)r = 0;
        *(float*)((nint)r + 4) = 0;
    }

    /// <summary>
    /// Copies both floats from ww.
    /// </summary>
    internal static unsafe void CopyFullResItemWeights(FoX.Care2.sFullResItemWeights* r, FoX.Care2.sFullResItemWeights* ww) {
        *(float*)r = *(float*)ww;
        *(float*)((nint)r + 4) = *(float*)((nint)ww + 4);
    }

    /// <summary>
    /// Zeroes both floats and returns r.
    /// </summary>
    internal static unsafe FoX.Care2.sFullResItemWeights* InitFullResItemWeights(FoX.Care2.sFullResItemWeights* r) {
        *(float*)r = 0;
        *(float*)((nint)r + 4) = 0;
        return r;
    }

    /// <summary>
    /// Same copy as CopyFullResItemWeights, returning r for chaining.
    /// </summary>
    [SpecialName]
    internal static unsafe FoX.Care2.sFullResItemWeights* AssignFullResItemWeights(FoX.Care2.sFullResItemWeights* r, FoX.Care2.sFullResItemWeights* ww) {
        *(float*)r = *(float*)ww;
        *(float*)((nint)r + 4) = *(float*)((nint)ww + 4);
        return r;
    }

    /// <summary>
    /// Nothing to free; the struct holds only floats.
    /// </summary>
    internal static unsafe void ReleaseFullResItemWeights(FoX.Care2.sFullResItemWeights* r) {
    }

    /// <summary>
    /// Layout: a ushort at 0, an int at 4 and bytes at 8 and 9. Bytes 2 and 3 are padding here and
    /// are never written.
    /// </summary>
    internal static unsafe void ResetFullResItemScores(FoX.Care2.sFullResItemScores* r) {
        *(short*)r = 0;
        *(int*)((nint)r + 4) = 0;
        *(sbyte*)((nint)r + 9) = 0;
        *(sbyte*)((nint)r + 8) = 0;
    }

    /// <summary>
    /// Copies the four members; the padding bytes at 2 and 3 are not copied.
    /// </summary>
    internal static unsafe void CopyFullResItemScores(FoX.Care2.sFullResItemScores* r, FoX.Care2.sFullResItemScores* ss) {
        *(ushort*)r = *(ushort*)ss;
        *(int*)((nint)r + 4) = *(int*)((nint)ss + 4);
        *(byte*)((nint)r + 8) = *(byte*)((nint)ss + 8);
        *(byte*)((nint)r + 9) = *(byte*)((nint)ss + 9);
    }

    /// <summary>
    /// Zeroes the same four members as ResetFullResItemScores and returns r.
    /// </summary>
    internal static unsafe FoX.Care2.sFullResItemScores* InitFullResItemScores(FoX.Care2.sFullResItemScores* r) {
        *(short*)r = 0;
        *(int*)((nint)r + 4) = 0;
        *(sbyte*)((nint)r + 9) = 0;
        *(sbyte*)((nint)r + 8) = 0;
        return r;
    }

    /// <summary>
    /// Same copy as CopyFullResItemScores, returning r.
    /// </summary>
    [SpecialName]
    internal static unsafe FoX.Care2.sFullResItemScores* AssignFullResItemScores(FoX.Care2.sFullResItemScores* r, FoX.Care2.sFullResItemScores* ss) {
        *(ushort*)r = *(ushort*)ss;
        *(int*)((nint)r + 4) = *(int*)((nint)ss + 4);
        *(byte*)((nint)r + 8) = *(byte*)((nint)ss + 8);
        *(byte*)((nint)r + 9) = *(byte*)((nint)ss + 9);
        return r;
    }

    /// <summary>
    /// Nothing to free; all members are plain values.
    /// </summary>
    internal static unsafe void ReleaseFullResItemScores(FoX.Care2.sFullResItemScores* r) {
    }

    /// <summary>
    /// An edge item holds only plain values, so release has nothing to do.
    /// </summary>
    internal static unsafe void ReleaseEdgeItem(FoX.Care2.EdgeItem* r) {
    }

    /// <summary>
    /// Edge item layout: ushorts at 0, 2 and 4 and a byte at 6 (the same offsets as
    /// sFullResItemFields), floats at 8 and 12, a ushort at 16, a uint at 20, and bytes at 24 and
    /// 25.
    /// </summary>
    internal static unsafe void SetEdgeItemField(FoX.Care2.EdgeItem* r, ushort field) {
        *(ushort*)r = field;
    }

    /// <summary>
    /// Reads the ushort at offset 0 that SetEdgeItemField writes.
    /// </summary>
    internal static unsafe ushort GetEdgeItemField(FoX.Care2.EdgeItem* r) {
        return *(ushort*)r;
    }

    /// <summary>
    /// Writes the second ushort, at offset 2.
    /// </summary>
    internal static unsafe void SetEdgeItemSubfield(FoX.Care2.EdgeItem* r, ushort subfield) {
        *(ushort*)((nint)r + 2) = subfield;
    }

    internal static unsafe ushort GetEdgeItemSubfield(FoX.Care2.EdgeItem* r) {
        return *(ushort*)((nint)r + 2);
    }

    /// <summary>
    /// Writes the third ushort, at offset 4.
    /// </summary>
    internal static unsafe void SetEdgeItemFi(FoX.Care2.EdgeItem* r, ushort fi) {
        *(ushort*)((nint)r + 4) = fi;
    }

    internal static unsafe ushort GetEdgeItemFi(FoX.Care2.EdgeItem* r) {
        return *(ushort*)((nint)r + 4);
    }

    /// <summary>
    /// Writes the single byte at offset 6.
    /// </summary>
    internal static unsafe void SetEdgeItemMa(FoX.Care2.EdgeItem* r, byte ma) {
        *(byte*)((nint)r + 6) = ma;
    }

    internal static unsafe byte GetEdgeItemMa(FoX.Care2.EdgeItem* r) {
        return *(byte*)((nint)r + 6);
    }

    /// <summary>
    /// Writes the full-precision float at offset 8.
    /// </summary>
    internal static unsafe void SetEdgeItemWeight(FoX.Care2.EdgeItem* r, float ww) {
        *(float*)((nint)r + 8) = ww;
    }

    internal static unsafe float GetEdgeItemWeight(FoX.Care2.EdgeItem* r) {
        return *(float*)((nint)r + 8);
    }

    /// <summary>
    /// Writes the second full-precision float, at offset 12.
    /// </summary>
    internal static unsafe void SetEdgeItemSecondWeight(FoX.Care2.EdgeItem* r, float ww) {
        *(float*)((nint)r + 12) = ww;
    }

    internal static unsafe float GetEdgeItemSecondWeight(FoX.Care2.EdgeItem* r) {
        return *(float*)((nint)r + 12);
    }

    /// <summary>
    /// Stores floor(ww * 50000) in 16 bits. Example: 0.5 becomes 25000. Anything from 1.31072
    /// upward wraps: 1.5 gives 75000, masked to 9464.
    /// </summary>
    internal static unsafe void SetEdgeItemScaledWeight(FoX.Care2.EdgeItem* r, float ww) {
        *(short*)((nint)r + 16) = (short)(((uint)Math.Floor(ww * 50000d)) & 0xFFFF);
    }

    /// <summary>
    /// Reverses the scaling. Example: raw 25000 times 2e-05 reads 0.5, and raw 9464 reads 0.18928.
    /// </summary>
    internal static unsafe float GetEdgeItemScaledWeight(FoX.Care2.EdgeItem* r) {
        return (float)(((uint)(*(ushort*)((nint)r + 16))) * 2e-05);
    }

    /// <summary>
    /// The uint is written through an int cast, which keeps all 32 bits unchanged.
    /// </summary>
    internal static unsafe void SetEdgeItemFf(FoX.Care2.EdgeItem* r, uint ff) {
        *(int*)((nint)r + 20) = (int)ff;
    }

    internal static unsafe uint GetEdgeItemFf(FoX.Care2.EdgeItem* r) {
        return *(uint*)((nint)r + 20);
    }

    /// <summary>
    /// Flag A is the byte at 25, after flag B at 24, so the names do not follow address order.
    /// </summary>
    internal static unsafe void SetEdgeItemFlagA(FoX.Care2.EdgeItem* r, byte flag) {
        *(byte*)((nint)r + 25) = flag;
    }

    internal static unsafe byte GetEdgeItemFlagA(FoX.Care2.EdgeItem* r) {
        return *(byte*)((nint)r + 25);
    }

    /// <summary>
    /// Flag B is the byte at 24.
    /// </summary>
    internal static unsafe void SetEdgeItemFlagB(FoX.Care2.EdgeItem* r, byte flag) {
        *(byte*)((nint)r + 24) = flag;
    }

    internal static unsafe byte GetEdgeItemFlagB(FoX.Care2.EdgeItem* r) {
        return *(byte*)((nint)r + 24);
    }

    /// <summary>
    /// The record id is at offset 0, the 16-bit score at 32, and two edge vectors at 8 and 20. The
    /// vectors are copied through Assign, which is what makes this a full copy.
    /// </summary>
    internal static unsafe FoX.Care2.ResItem64* CopyResItem64(FoX.Care2.ResItem64* r, FoX.Care2.ResItem64* other) {
        *(long*)r = *(long*)other;
        *(ushort*)((nint)r + 32) = *(ushort*)((nint)other + 32);
        Assign((Std.EdgeItemVector*)((nint)r + 8), (Std.EdgeItemVector*)((nint)other + 8));
        Assign((Std.EdgeItemVector*)((nint)r + 20), (Std.EdgeItemVector*)((nint)other + 20));
        return r;
    }

    /// <summary>
    /// Sets only the record id and the raw score; the two edge vectors at 8 and 20 are left as they
    /// are.
    /// </summary>
    internal static unsafe void SetResItem64(FoX.Care2.ResItem64* r, ushort score, ulong recID) {
        *(ushort*)((nint)r + 32) = score;
        *(long*)r = (long)recID;
    }

    /// <summary>
    /// Unlike CopyResItem64, this copies only the id and the score from ri and leaves r's edge
    /// vectors untouched.
    /// </summary>
    internal static unsafe void AssignResItem64(FoX.Care2.ResItem64* r, FoX.Care2.ResItem64* ri) {
        ulong s = *(ulong*)ri;
        *(ushort*)((nint)r + 32) = *(ushort*)((nint)ri + 32);
        *(long*)r = (long)s;
    }

    /// <summary>
    /// The reverse of AssignResItem64: r's id and score are written into ri, and ri's vectors are
    /// not changed.
    /// </summary>
    internal static unsafe void StoreResItem64To(FoX.Care2.ResItem64* r, FoX.Care2.ResItem64* ri) {
        ulong s = *(ulong*)r;
        *(ushort*)((nint)ri + 32) = *(ushort*)((nint)r + 32);
        *(long*)ri = (long)s;
    }

    internal static unsafe ulong GetResItem64RecId(FoX.Care2.ResItem64* r) {
        return *(ulong*)r;
    }

    /// <summary>
    /// Uses the same 2e-05 scale as the edge weights. Example: raw 50000 reads 1.0.
    /// </summary>
    internal static unsafe float GetResItem64Score(FoX.Care2.ResItem64* r) {
        return (float)(((uint)(*(ushort*)((nint)r + 32))) * 2e-05);
    }

    /// <summary>
    /// Returns a pointer to the live vector at 8, so writes through it change r directly.
    /// </summary>
    internal static unsafe Std.EdgeItemVector* GetResItem64Words(FoX.Care2.ResItem64* r) {
        return (Std.EdgeItemVector*)((nint)r + 8);
    }

    /// <summary>
    /// Returns the same address as GetResItem64Words.
    /// </summary>
    internal static unsafe Std.EdgeItemVector* GetResItem64WordsView(FoX.Care2.ResItem64* r) {
        return (Std.EdgeItemVector*)((nint)r + 8);
    }

    /// <summary>
    /// Returns a pointer to the live vector at 20.
    /// </summary>
    internal static unsafe Std.EdgeItemVector* GetResItem64Weights(FoX.Care2.ResItem64* r) {
        return (Std.EdgeItemVector*)((nint)r + 20);
    }

    /// <summary>
    /// Returns the same address as GetResItem64Weights.
    /// </summary>
    internal static unsafe Std.EdgeItemVector* GetResItem64WeightsView(FoX.Care2.ResItem64* r) {
        return (Std.EdgeItemVector*)((nint)r + 20);
    }

    /// <summary>
    /// Zeroes the first twelve bytes, which are the region GetMaestroSearchResultBase exposes as
    /// the vector.
    /// </summary>
    internal static unsafe FoX.Care2.MaestroSearchResult* ResetMaestroSearchResult(FoX.Care2.MaestroSearchResult* r) {
        *(int*)r = 0;
        *(int*)((nint)r + 4) = 0;
        *(int*)((nint)r + 8) = 0;
        return r;
    }

    /// <summary>
    /// The result is viewed as a FullResultItemVector at offset 0, so this is only a pointer cast.
    /// </summary>
    internal static unsafe Std.FullResultItemVector* GetMaestroSearchResultBase(FoX.Care2.MaestroSearchResult* r) {
        return (Std.FullResultItemVector*)r;
    }

    /// <summary>
    /// Releases the vector at offset 0; the result has no other member to free.
    /// </summary>
    internal static unsafe void ReleaseMaestroSearchResult(FoX.Care2.MaestroSearchResult* r) {
        Release((Std.FullResultItemVector*)r);
    }

    /// <summary>
    /// This and the next three methods forward to the vector operation of the same kind on offset 0
    /// and return r.
    /// </summary>
    [SpecialName]
    internal static unsafe FoX.Care2.MaestroSearchResult* CopyConstructMaestroSearchResult(FoX.Care2.MaestroSearchResult* r, FoX.Care2.MaestroSearchResult* A_0) {
        CopyConstruct((Std.FullResultItemVector*)r, (Std.FullResultItemVector*)A_0);
        return r;
    }

    internal static unsafe FoX.Care2.MaestroSearchResult* AssignMaestroSearchResult(FoX.Care2.MaestroSearchResult* r, FoX.Care2.MaestroSearchResult* A_0) {
        Assign((Std.FullResultItemVector*)r, (Std.FullResultItemVector*)A_0);
        return r;
    }

    internal static unsafe FoX.Care2.MaestroSearchResult* MoveConstructMaestroSearchResult(FoX.Care2.MaestroSearchResult* r, FoX.Care2.MaestroSearchResult* A_0) {
        MoveConstruct((Std.FullResultItemVector*)r, (Std.FullResultItemVector*)A_0);
        return r;
    }

    internal static unsafe FoX.Care2.MaestroSearchResult* MoveAssignMaestroSearchResult(FoX.Care2.MaestroSearchResult* r, FoX.Care2.MaestroSearchResult* A_0) {
        MoveAssign((Std.FullResultItemVector*)r, (Std.FullResultItemVector*)A_0);
        return r;
    }

    /// <summary>
    /// Store layout: a ResItem64Vector at 4 with 40-byte items, an index vector at 24, and flag
    /// bytes at 40 and 41. This copies the items and both flags, and does not touch the index
    /// vector.
    /// </summary>
    internal static unsafe void CopyResultsStore(FoX.Care2.ResultsStore* r, FoX.Care2.ResultsStore* rs) {
        FoX.Care2.ResultsStore* ss = (FoX.Care2.ResultsStore*)((nint)r + 4);
        Std.ResItem64Vector* s = (Std.ResItem64Vector*)ss;
        // DestroyRange gets the current begin..end range before end is reset to begin. Reversing
        // these two steps would hand DestroyRange an empty range. After the reset the vector reads
        // as empty, and the copy from rs starts from there.
        DestroyRange(*(int*)s, *(int*)((nint)s + 4), (Std.ResItem64Allocator*)s);
        *(int*)((nint)s + 4) = *(int*)s;
        Assign((Std.ResItem64Vector*)ss, (Std.ResItem64Vector*)((nint)rs + 4));
        *(byte*)((nint)r + 40) = *(byte*)((nint)rs + 40);
        *(byte*)((nint)r + 41) = *(byte*)((nint)rs + 41);
    }

    /// <summary>
    /// Copies everything CopyResultsStore copies and returns r so assignments can be chained.
    /// </summary>
    internal static unsafe FoX.Care2.ResultsStore* AssignResultsStore(FoX.Care2.ResultsStore* r, FoX.Care2.ResultsStore* rs) {
        CopyResultsStore(r, rs);
        return r;
    }

    internal static unsafe void ClearResultsStore(FoX.Care2.ResultsStore* r) {
        Std.ResItem64Vector* s = (Std.ResItem64Vector*)((nint)r + 4);
        // The old items go through DestroyRange first, then end is set to begin so the count becomes zero.
        // Both sorted flags are cleared, because an empty store has no order to keep.
        DestroyRange(*(int*)s, *(int*)((nint)s + 4), (Std.ResItem64Allocator*)s);
        *(int*)((nint)s + 4) = *(int*)s;
        *(sbyte*)((nint)r + 40) = 0;
        *(sbyte*)((nint)r + 41) = 0;
    }

    /// <summary>
    /// Divides the byte span of the item vector by the 40-byte item size. Example: begin 0x1000 and
    /// end 0x1078 give 120 / 40 = 3.
    /// </summary>
    internal static unsafe uint GetResultsStoreCount(FoX.Care2.ResultsStore* r) {
        return (uint)((*(int*)((nint)r + 8) - *(int*)((nint)r + 4)) / 40);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsResultsStoreEmpty(FoX.Care2.ResultsStore* r) {
        // The store is empty exactly when begin equals end, without computing the count.
        return *(int*)((nint)r + 4) == *(int*)((nint)r + 8);
    }

    /// <summary>
    /// Appends ri and then clears both flags, because the new item may not keep any existing order.
    /// Returns the new count, so a store holding 2 items returns 3.
    /// </summary>
    internal static unsafe uint AddResultsStoreItem(FoX.Care2.ResultsStore* r, FoX.Care2.ResItem64* ri) {
        FoX.Care2.ResultsStore* ss = (FoX.Care2.ResultsStore*)((nint)r + 4);
        PushBack((Std.ResItem64Vector*)ss, ri);
        *(sbyte*)((nint)r + 40) = 0;
        *(sbyte*)((nint)r + 41) = 0;
        Std.ResItem64Vector* vResults = (Std.ResItem64Vector*)ss;
        return (uint)((*(int*)((nint)vResults + 4) - *(int*)vResults) / 40);
    }

    internal static unsafe void ReleaseResultsStore(FoX.Care2.ResultsStore* r) {
        DestroyResultsStore(r);
    }

    /// <summary>
    /// Returns a pointer to the live vector. Changes made through it do not clear the flags at 40
    /// and 41.
    /// </summary>
    internal static unsafe Std.ResItem64Vector* GetResultsStoreItems(FoX.Care2.ResultsStore* r) {
        return (Std.ResItem64Vector*)((nint)r + 4);
    }

    /// <summary>
    /// Destroys the current items, empties the vector, copies vResults in, and then clears both
    /// flags.
    /// </summary>
    internal static unsafe void SetResultsStoreItems(FoX.Care2.ResultsStore* r, Std.ResItem64Vector* vResults) {
        FoX.Care2.ResultsStore* ss = (FoX.Care2.ResultsStore*)((nint)r + 4);
        Std.ResItem64Vector* s = (Std.ResItem64Vector*)ss;
        DestroyRange(*(int*)s, *(int*)((nint)s + 4), (Std.ResItem64Allocator*)s);
        *(int*)((nint)s + 4) = *(int*)s;
        Assign((Std.ResItem64Vector*)ss, vResults);
        *(sbyte*)((nint)r + 40) = 0;
        *(sbyte*)((nint)r + 41) = 0;
    }

    internal static unsafe void CopyResultsStoreItems(FoX.Care2.ResultsStore* r, FoX.Care2.ResultsStore* rs) {
        // Only the item vector of rs is passed to SetResultsStoreItems, which clears both sorted flags.
        SetResultsStoreItems(r, (Std.ResItem64Vector*)((nint)rs + 4));
    }

    /// <summary>
    /// Returns the vector at 24. AddResultsStoreItem, SetResultsStoreItems and ClearResultsStore
    /// all leave it as it is.
    /// </summary>
    internal static unsafe Std.MaestroResultVector* GetResultsStoreIndex(FoX.Care2.ResultsStore* r) {
        return (Std.MaestroResultVector*)((nint)r + 24);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsResultsStoreSorted(FoX.Care2.ResultsStore* r) {
        return *(sbyte*)((nint)r + 40) != 0;
    }

    /// <summary>
    /// The byte at 41 is set to zero on every call, whatever value isSorted has.
    /// </summary>
    internal static unsafe void SetResultsStoreSorted(FoX.Care2.ResultsStore* r, [MarshalAs(UnmanagedType.U1)] bool isSorted) {
        *(bool*)((nint)r + 40) = isSorted;
        *(sbyte*)((nint)r + 41) = 0;
    }

    /// <summary>
    /// A short result item: a uint record offset at 0 and a one-byte score at 4.
    /// </summary>
    internal static unsafe FoX.Care2.ResItem* ResetResItem(FoX.Care2.ResItem* r) {
        *(int*)r = 0;
        *(sbyte*)((nint)r + 4) = 0;
        return r;
    }

    /// <summary>
    /// Stores both members exactly as given, with no scaling.
    /// </summary>
    internal static unsafe FoX.Care2.ResItem* InitResItem(FoX.Care2.ResItem* r, uint recoffs, byte score) {
        *(int*)r = (int)recoffs;
        *(byte*)((nint)r + 4) = score;
        return r;
    }

    /// <summary>
    /// Copies both members and returns r.
    /// </summary>
    [SpecialName]
    internal static unsafe FoX.Care2.ResItem* AssignResItem(FoX.Care2.ResItem* r, FoX.Care2.ResItem* old) {
        *(int*)r = *(int*)old;
        *(byte*)((nint)r + 4) = *(byte*)((nint)old + 4);
        return r;
    }

    /// <summary>
    /// Performs the same copy as AssignResItem.
    /// </summary>
    internal static unsafe FoX.Care2.ResItem* CopyResItem(FoX.Care2.ResItem* r, FoX.Care2.ResItem* old) {
        *(int*)r = *(int*)old;
        *(byte*)((nint)r + 4) = *(byte*)((nint)old + 4);
        return r;
    }

    /// <summary>
    /// Nothing to free; both members are plain values.
    /// </summary>
    internal static unsafe void ReleaseResItem(FoX.Care2.ResItem* r) {
    }

    internal static unsafe uint GetResItemRecOffset(FoX.Care2.ResItem* r) {
        return *(uint*)r;
    }

    /// <summary>
    /// Returns the raw byte as a float from 0 to 255. There is no 2e-05 scaling here, unlike the
    /// 16-bit scores.
    /// </summary>
    internal static unsafe float GetResItemScore(FoX.Care2.ResItem* r) {
        return *(byte*)((nint)r + 4);
    }

    /// <summary>
    /// Writes both members, like InitResItem, but returns nothing.
    /// </summary>
    internal static unsafe void SetResItem(FoX.Care2.ResItem* r, uint recoffs, byte score) {
        *(int*)r = (int)recoffs;
        *(byte*)((nint)r + 4) = score;
    }

    internal static unsafe void SetResItemRecOffset(FoX.Care2.ResItem* r, uint recoffs) {
        *(int*)r = (int)recoffs;
    }

    internal static unsafe void SetResItemScore(FoX.Care2.ResItem* r, byte score) {
        *(byte*)((nint)r + 4) = score;
    }

    /// <summary>
    /// Full result layout: an index word at 0, a word at 4 whose low 24 bits are the record offset,
    /// a 16-bit score at 8 and a query count at 10.
    /// </summary>
    internal static unsafe FoX.Care2.FullResItem* ResetFullResItem(FoX.Care2.FullResItem* r) {
        // NoOpRecordWordIndexCheck gets zeros, matching the zeroed index word at offset 0.
        NoOpRecordWordIndexCheck(0, 0);
        *(int*)r = 0;
        *(short*)((nint)r + 8) = 0;
        *(short*)((nint)r + 10) = 0;
        *(int*)((nint)r + 4) = 0;
        return r;
    }

    internal static unsafe void ReleaseFullResItem(FoX.Care2.FullResItem* r) {
    }

    /// <summary>
    /// Uses the same 2e-05 scale as the other 16-bit scores.
    /// </summary>
    internal static unsafe float GetFullResItemScore(FoX.Care2.FullResItem* r) {
        return (float)(((uint)(*(ushort*)((nint)r + 8))) * 2e-05);
    }

    /// <summary>
    /// Returns the stored 16-bit value without scaling.
    /// </summary>
    internal static unsafe ushort GetFullResItemScoreRaw(FoX.Care2.FullResItem* r) {
        return *(ushort*)((nint)r + 8);
    }

    internal static unsafe ushort GetFullResItemQueryCount(FoX.Care2.FullResItem* r) {
        return *(ushort*)((nint)r + 10);
    }

    /// <summary>
    /// Byte 7 is the top byte of the 32-bit word at offset 4 on a little-endian platform. For a
    /// word of 0x12ABCDEF, this returns 0x12.
    /// </summary>
    internal static unsafe byte GetFullResItemFlag(FoX.Care2.FullResItem* r) {
        return *(byte*)((nint)r + 7);
    }

    /// <summary>
    /// Masks out the top byte that GetFullResItemFlag reads. For 0x12ABCDEF, the record offset is
    /// 0xABCDEF.
    /// </summary>
    internal static unsafe uint GetFullResItemRecOffset(FoX.Care2.FullResItem* r) {
        return (uint)(*(int*)((nint)r + 4) & 0xFFFFFF);
    }

    /// <summary>
    /// Changes only the count at 10; the score and the offsets are not affected.
    /// </summary>
    internal static unsafe void SetFullResItemQueryCount(FoX.Care2.FullResItem* r, ushort qrycnt) {
        *(ushort*)((nint)r + 10) = qrycnt;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2DictionaryMode(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 7) != 0;
    }

    internal static unsafe void SetTaker2DictionaryMode(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bIsDictionary) {
        *(bool*)((nint)r + 7) = bIsDictionary;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2OnDisk(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 1) != 0;
    }

    /// <summary>
    /// Sets byte 1 and all five per-store bytes together. Example: SetTaker2OnDisk(true) then
    /// SetTaker2ACEDisk(false) leaves IsTaker2OnDisk true but IsTaker2ACEDisk false.
    /// </summary>
    internal static unsafe void SetTaker2OnDisk(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bOnDisk) {
        *(bool*)((nint)r + 2) = bOnDisk;
        *(bool*)((nint)r + 3) = bOnDisk;
        *(bool*)((nint)r + 4) = bOnDisk;
        *(bool*)((nint)r + 5) = bOnDisk;
        *(bool*)((nint)r + 6) = bOnDisk;
        *(bool*)((nint)r + 1) = bOnDisk;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2ACEDisk(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 2) != 0;
    }

    /// <summary>
    /// Changes byte 2 alone and leaves the general on-disk byte at 1 as it was.
    /// </summary>
    internal static unsafe void SetTaker2ACEDisk(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bACEDisk) {
        *(bool*)((nint)r + 2) = bACEDisk;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2TextStoreDisk(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 3) != 0;
    }

    /// <summary>
    /// Changes byte 3 alone.
    /// </summary>
    internal static unsafe void SetTaker2TextStoreDisk(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bTextStoreDisk) {
        *(bool*)((nint)r + 3) = bTextStoreDisk;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2FieldStoreDisk(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 4) != 0;
    }

    /// <summary>
    /// Changes byte 4 alone.
    /// </summary>
    internal static unsafe void SetTaker2FieldStoreDisk(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bFieldStoreDisk) {
        *(bool*)((nint)r + 4) = bFieldStoreDisk;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2HashVTableDisk(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 5) != 0;
    }

    /// <summary>
    /// Changes byte 5 alone.
    /// </summary>
    internal static unsafe void SetTaker2HashVTableDisk(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bHashVTableDisk) {
        *(bool*)((nint)r + 5) = bHashVTableDisk;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2DataStoreDisk(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)((nint)r + 6) != 0;
    }

    /// <summary>
    /// Changes byte 6 alone.
    /// </summary>
    internal static unsafe void SetTaker2DataStoreDisk(FoX.Care2.Taker2Parameters* r, [MarshalAs(UnmanagedType.U1)] bool bDataStoreDisk) {
        *(bool*)((nint)r + 6) = bDataStoreDisk;
    }

    internal static unsafe uint GetTaker2MaxTextStore(FoX.Care2.Taker2Parameters* r) {
        return *(uint*)((nint)r + 8);
    }

    /// <summary>
    /// The uint is written through an int cast, so all 32 bits are stored unchanged.
    /// </summary>
    internal static unsafe void SetTaker2MaxTextStore(FoX.Care2.Taker2Parameters* r, uint maxTextStore) {
        *(int*)((nint)r + 8) = (int)maxTextStore;
    }

    internal static unsafe uint GetTaker2MinHashTable(FoX.Care2.Taker2Parameters* r) {
        return *(uint*)((nint)r + 12);
    }

    internal static unsafe void SetTaker2MinHashTable(FoX.Care2.Taker2Parameters* r, uint minHashTable) {
        *(int*)((nint)r + 12) = (int)minHashTable;
    }

    internal static unsafe uint GetTaker2MaxACEStore(FoX.Care2.Taker2Parameters* r) {
        return *(uint*)((nint)r + 16);
    }

    internal static unsafe void SetTaker2MaxACEStore(FoX.Care2.Taker2Parameters* r, uint maxACEStore) {
        *(int*)((nint)r + 16) = (int)maxACEStore;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaker2Enabled(FoX.Care2.Taker2Parameters* r) {
        return *(sbyte*)r != 0;
    }

    /// <summary>
    /// Returns the raw uint at 20 without any interpretation.
    /// </summary>
    internal static unsafe uint GetTaker2Field20(FoX.Care2.Taker2Parameters* r) {
        return *(uint*)((nint)r + 20);
    }

    /// <summary>
    /// Returns the raw uint at 24 without any interpretation.
    /// </summary>
    internal static unsafe uint GetTaker2Field24(FoX.Care2.Taker2Parameters* r) {
        return *(uint*)((nint)r + 24);
    }

    /// <summary>
    /// This and the next two getters each return a constant with a single bit set, and no two share
    /// a bit, so they can be combined with OR without overlap.
    /// </summary>
    internal static byte GetDefaultFlagA() {
        return 0x80;
    }

    internal static byte GetDefaultFlagB() {
        return 4;
    }

    internal static byte GetDefaultFlagC() {
        return 0x40;
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static unsafe char GetTaker2CharA(FoX.Care2.Taker2Parameters* r) {
        return *(char*)((nint)r + 30);
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static unsafe char GetTaker2CharB(FoX.Care2.Taker2Parameters* r) {
        return *(char*)((nint)r + 32);
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static unsafe char GetTaker2CharC(FoX.Care2.Taker2Parameters* r) {
        return *(char*)((nint)r + 34);
    }
}
