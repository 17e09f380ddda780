/*
 * Declares, in namespace Std, more fieldless value types marked NativeCppClass that stand for
 * native C++ types by size alone. The sizes count 4-byte words, as the three-word, 12-byte
 * ResItemVector shows: 12 bytes for most vectors and every pair, 4 for an iterator, 8 for a
 * two-word header or range, and 1 for a type with no data. C# reads nothing inside them, so each
 * Size must equal its native type's size exactly for any layout built on them to line up.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Std
{
	/// <summary>
	/// One byte, the least size a C++ object can have and the size C++ gives a class with no data
	/// members; the tags and allocators in this namespace all take it.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct AllocatorTag
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ArgHolder
	{
	}

	/// <summary>
	/// Four bytes is one word, room for a single pointer; the other two types named with Iterator
	/// at the end, IntVectorIterator and TextItemPointerVectorIterator, have this size too.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct ResItem64VectorIterator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct WideStringAllocator
	{
	}

	/// <summary>Wide string: length at 16, capacity at 20; below capacity 8 the characters sit inline.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct WideString
	{
	}

	/// <summary>
	/// At 12 bytes this pair can't hold even one 24-byte WideString inline, so its three words are
	/// not string values themselves; the same arithmetic holds for the other 12-byte pairs.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct WideStringPair
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct WideStringVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct BlockAllocator
	{
	}

	/// <summary>
	/// 32 bytes, eight 4-byte words, the largest size in this file; a different size here would
	/// shift everything laid out after it in any native type that embeds it.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct BlockPointer
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct BlockPointerAllocator
	{
	}

	/// <summary>
	/// At one byte this type can't contain even one 32-byte BlockPointer, so its size follows its
	/// own native type, not its element.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct BlockPointerVector
	{
	}

	/// <summary>
	/// BufferHolder and BufferHolderBase below are both 8 bytes, two words.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct BufferHolder
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct BufferHolderBase
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct BuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ByteVectorCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct WideStringVectorCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ResItemVectorAllocator
	{
	}

	/// <summary>A vector of 8-byte ResItem: three words.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ResItemVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ResItemVectorList
	{
	}

	/// <summary>
	/// Takes the one byte of a class without data members; this byte is what the Size states,
	/// whatever room the type takes when embedded in another native class.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct _Container_base0
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct CopyTag
	{
	}

	/// <summary>
	/// 8 bytes, two words, while ResItemVectorList above takes 12; keep each size as given rather
	/// than matching it to similar names.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ResItemVectorListCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct BlockBuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct EdgeAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct EdgeItemVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct StringTypeAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct StringTypeVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct FloatAllocator
	{
	}

	/// <summary>
	/// 8 bytes here against 12 for FloatVector below; the other PointerVector types are 8 bytes
	/// too, except FullResultPointerVector and TextItemPointerVector, which take 12.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct FloatPointerVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct FloatVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct forward_iterator_tag
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct FullResAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct FullResPair
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct FullResultItemVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct FullResultPointerVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct _General_ptr_iterator_tag
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct IntAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct IntBuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct IntVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct IntVectorCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct IntVectorIterator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ItemBuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ItemBuilderHolder
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ItemVectorCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ItemVectorCoreHolder
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ItemVectorHolder
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct MaestroAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct MaestroPair
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct MaestroResultPointerVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct MaestroResultVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct NativeLineList
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct NativeTypeList
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct _One_then_variadic_args_t
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct MaestroBuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct OneArgResItemBuilder
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct random_access_iterator_tag
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct _Really_trivial_ptr_iterator_tag
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ResItem64Allocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ResItem64Pair
	{
	}

	/// <summary>
	/// Two 4-byte words, room for two pointers.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ResItem64Range
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ResItem64Vector
	{
	}

	/// <summary>
	/// Not a tag or allocator, yet one byte: ResItemBase, ResItemBuilderCore and ResItemView all
	/// take the size of a class without data members.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ResItemBase
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct ResItemVectorCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ResItemBuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ResItemView
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringTypePointerVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct TextItemAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct TextItemBuilderCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct TextItemPointerVectorIterator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct TextItemPointerVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct TextItemVectorCore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct _Trivially_copyable_ptr_iterator_tag
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct UShortAllocator
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct UshortPointerVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct UShortVector
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct VectorCoreHolder
	{
	}

	/// <summary>
	/// Two words, 8 bytes, one word less than the 12-byte vector types in this namespace.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct VectorHeader
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct _Zero_then_variadic_args_t
	{
	}
}
