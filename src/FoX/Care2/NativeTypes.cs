using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FoX.Care2
{
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct CareException
	{
	}

	/// <summary>Flags at 6320 and 6321 are the last bytes touched; rounded up to a 4-byte multiple.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 6324)]
	internal struct CareQuery
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)]
	internal struct EdgeItem
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct FullResItem
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct MaestroSearchResult
	{
	}

	/// <summary>Ints up to offset 68; rounded up to the 8-byte alignment of its doubles.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 72)]
	internal struct QueryParameters
	{
	}

	/// <summary>An int and a score byte, padded to 4-byte alignment.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ResItem
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct ResItem64
	{
	}

	/// <summary>Flag bytes at 40 and 41 are the last touched; rounded up to a 4-byte multiple.</summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 44)]
	internal struct ResultsStore
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct RWIndex_t
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct sFullResItemFields
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
	internal struct sFullResItemScores
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct sFullResItemWeights
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 48)]
	internal struct Taker2Parameters
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct TextItem
	{
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)]
	internal struct TextStore
	{
	}

	internal enum eDatabaseSearchType
	{
	}

	internal enum eMergeOp
	{
	}

	internal enum eQueryType
	{
	}

	internal enum eSearchMap
	{
	}

	internal enum eStrOvrlpScenario
	{
	}

	internal enum eStrType
	{
		Free,
		RomanNumeral,
		PostalCode,
		Phone,
		DriversLicense,
		Vin,
		Date,
		Name,
		Address,
		Email,
		IP,
		URL,
		Unknown,
		Fraktur,
		Keyword
	}

	internal enum eWeightEval
	{
	}
}
