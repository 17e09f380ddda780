/*
 * Declares opaque value types for native C++ classes in the global namespace. Each is marked
 * NativeCppClass, has no fields and gets only a byte size from StructLayout, so C# can hold, copy
 * or point at a value of the right size but never read inside it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct EdgeItemVectorCore
{
}

/// <summary>
/// Twelve bytes is three 4-byte words, the width the Std namespace gives its three-word
/// ResItemVector.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct WideStringBuilderCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct WideStringVectorData
{
}

/// <summary>
/// One byte is the least size a C++ object can have, and the size of a class with no data members.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct EdgeItemBuilderCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeVectorCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeVectorData
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct UlongAllocator
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct UlongBuilderCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeLineListCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct RecordAllocator
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeTypeListCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct FieldTypeAllocator
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct RecordBuilderCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct NativeLineListData
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct FieldTypeBuilderCore
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct NativeTypeListData
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct EdgeItemPair
{
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct RecordPair
{
}
