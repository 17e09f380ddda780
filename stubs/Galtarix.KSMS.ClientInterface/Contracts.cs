// Stand-in for the data contracts of the KSMS client-interface assembly: the types and members
// that the client library uses, filled by the in-process server stand-in (KsmsServer).
using System;
using System.Collections.Generic;

namespace Galtarix.KSMS.ClientInterface
{
	public enum ServerRole
	{
		SERVERROLE_INACTIVE,
		SERVERROLE_ACTIVATED,
		Regular
	}

	public enum SearchStringType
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

	public static class ClientInterfaceVersion
	{
		public static readonly Version Value = new Version(1, 2);
	}

	public class SearchQuery
	{
		public string QueryText;
		public SearchStringType StringType;
		public int NumberOfPiggybackRecords;
	}

	public class SearchResultItem
	{
		public ulong RecordId;
		public float Score;
	}

	public class SearchResult
	{
		public List<SearchResultItem> Results = new List<SearchResultItem>();
		/// <summary>The lines of the leading hits, in the order of Results.</summary>
		public List<string> PiggybackRecords = new List<string>();
		public long RevisionNumber;
	}

	public class ColumnInformation
	{
		public List<string> ColumnCaptions = new List<string>();
		public List<bool> ColumnMasks = new List<bool>();
	}

	public class SubstitutionPair
	{
		public string SearchText;
		public string ReplaceText;
	}

	public class DatabaseProperties
	{
		public string DatabaseName;
		public long RevisionNumber;
		public ColumnInformation ColumnInformation = new ColumnInformation();
		public string FieldDelimiter;
		public string SubfieldDelimiter;
		public string IgnoreCharacters;
		public bool IgnoreCase;
		public List<SubstitutionPair> SubstitutionPairs = new List<SubstitutionPair>();
		/// <summary>Every record number given out, the removed records included.</summary>
		public int RecordTotal;
	}
}
