/*
 * Drives mRemoteRecordSearch over local Site servers holding a sample database. The tests cover
 * failover past a port where nothing listens, the tags written into ex.Data on failure,
 * reconnecting after a server restart, refreshing held database properties when a search reports a
 * new revision, reading record data, database information, managing hosts by index, and which
 * script modes let a host serving only MASTER requests answer. Client, Query, Db, FreePort and
 * Sample come from Site.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using FoX.KSMS;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS.Global;
using Xunit;
using static Site;

/// <summary>mRemoteRecordSearch with Hosts, against stand-in servers on localhost.</summary>
public class SearchTests
{
	/// <summary>
	/// Records 1 and 3 of the sample database; a search for "berlin" matches 1 by its city and 3 by
	/// its name, which is why those searches expect two results.
	/// </summary>
	const string Line1 = "Anna Schmidt|Hauptstr. 1|Berlin|030-123";
	const string Line3 = "Clara Berlin|Gartenweg 5|Munich|089-246";
	/// <summary>
	/// Key of the ex.Data entry that tags an exception with an eExceptionType.
	/// </summary>
	const string Type = "KSMS_eExceptionType";

	/// <summary>
	/// A search in the given mode with one localhost host that serves only MASTER requests, so the
	/// mode decides whether the host may answer.
	/// </summary>
	static mRemoteRecordSearch Master(eScriptExecutionMode mode, int port)
	{
		mRemoteRecordSearch search = Client(mode);
		search.AddHost("localhost", port, eDBExecutionMode.MASTER, "Default", null, ServerRole.SERVERROLE_INACTIVE);
		return search;
	}

	// ---- search with failover

	[Fact]
	public void Search_SkipsADeadHost_AndTheLiveOneAnswers()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, FreePort(), site.Start());
		SearchResult result = search.SearchForRecord(Db, Query("berlin"));
		// The first port has no server; the search moves on and the live host answers with ids 1
		// and 3.
		Assert.Equal(new ulong[] { 1, 3 }, result.Results.Select(r => r.RecordId));
	}

	[Fact]
	public void Search_WithEveryHostDown_ThrowsTheLastErrorTagged()
	{
		using var search = Client(eScriptExecutionMode.SILENT, FreePort(), FreePort());
		Exception ex = Assert.ThrowsAny<Exception>(() => search.SearchForRecord(Db, Query("berlin")));
		Assert.StartsWith("No KSMS listens at localhost", ex.Message);
		// With every host down, the last connection error is thrown and tagged
		// HostConnectionError.
		Assert.Equal(eExceptionType.KSMS_HostConnectionError, ex.Data[Type]);
	}

	// The first searches find nothing, so no background prefetch calls the server meanwhile.
	[Fact]
	public void Search_WhenTheServerStoppedAfterTheFirstSearch_TagsTheHost()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		search.SearchForRecord(Db, Query("nothing"));
		// With its only server stopped the search has no host to fail over to, so the endpoint
		// error reaches the caller tagged with the host name.
		site.Last.Stop();
		var ex = Assert.Throws<EndpointNotFoundException>(() => search.SearchForRecord(Db, Query("berlin")));
		Assert.Equal("localhost", ex.Data["KSMS_hostname"]);
		Assert.Equal(eExceptionType.KSMS_HostConnectionError, ex.Data[Type]);
	}

	[Fact]
	public void Search_WhenTheServerRestarted_ReconnectsToTheSameHost()
	{
		using var site = new Site();
		int port = site.Start();
		using var search = Client(eScriptExecutionMode.SILENT, port);
		search.SearchForRecord(Db, Query("nothing"));
		site.Last.Stop();
		// The new server listens on the same port, so the same host answers again.
		site.Start(port: port);
		Assert.Equal(2, search.SearchForRecord(Db, Query("berlin")).Results.Count);
	}

	[Fact]
	public void Search_ReportingANewRevision_DropsTheHeldProperties()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		search.SearchForRecord(Db, Query("nothing"));
		Assert.Equal("Name", search.GetFieldNames(Db)[0]);
		string file = Path.Combine(site.Folder, Db + ".txt");
		// Renaming the first column in the server's file is not seen at once; the held field names
		// change only after the next search.
		File.WriteAllText(file, File.ReadAllText(file).Replace("@Columns=Name|", "@Columns=Surname|"));
		Assert.Equal("Name", search.GetFieldNames(Db)[0]);
		search.SearchForRecord(Db, Query("nothing"));
		Assert.Equal("Surname", search.GetFieldNames(Db)[0]);
	}

	// ---- record data

	[Fact]
	public void RecordData_Whole_Split_AndInBulk()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		Assert.Equal(Line1, search.GetRecordData(Db, 1));
		Assert.Equal(new[] { "Clara Berlin", "Gartenweg 5", "Munich", "089-246" }, search.GetSplitRecordData(Db, 3));
		// Bulk results follow the order of the requested ids, here 3 then 1.
		Assert.Equal(new[] { Line3, Line1 }, search.GetRecordDataBulk(Db, new List<ulong> { 3, 1 }));
	}

	[Theory]
	[InlineData("whole")]
	[InlineData("split")]
	[InlineData("bulk")]
	public void RecordData_OfAMissingRecord_ThrowsTheServersFaultTagged(string how)
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		Action call = how == "whole" ? () => search.GetRecordData(Db, 9)
			: how == "split" ? () => search.GetSplitRecordData(Db, 9)
			: (Action)(() => search.GetRecordDataBulk(Db, new List<ulong> { 1, 9 }));
		// Record 9 is missing; the bulk request fails as a whole even though record 1 exists, and
		// each way raises the server's FaultException tagged ConnectionFailed with the host name.
		var ex = Assert.Throws<FaultException>(call);
		Assert.Equal(eExceptionType.KSMS_ConnectionFailed, ex.Data[Type]);
		Assert.Equal("localhost", ex.Data["KSMS_hostname"]);
	}

	[Fact]
	public void RemoveRecord_KeepsTheNumbersOfTheOthers()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		// Record 2 is removed by its number and whole line; record 3 keeps its number.
		search.RemoveRecord(Db, "Bernd Meyer|Lindenallee 2|Hamburg|040-765", 2);
		Assert.Empty(search.SearchForRecord(Db, Query("hamburg")).Results);
		Assert.Equal(Line3, search.GetRecordData(Db, 3));
		Assert.Equal("Record 2 is not in database 'sample'.", Assert.Throws<FaultException>(() => search.GetRecordData(Db, 2)).Message);
	}

	// ---- database information

	[Fact]
	public void DatabaseInformation_IsTheServersFile()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		Assert.Equal(Db, search.GetDatabaseProperties(Db).DatabaseName);
		Assert.Equal(4u, search.GetFieldCount(Db));
		Assert.Equal(new[] { "Name", "Street", "City", "Phone" }, search.GetFieldNames(Db));
		// The fourth field, Phone, is the only one of type false.
		Assert.Equal(new[] { true, true, true, false }, search.GetFieldTypes(Db));
		Assert.Equal(new[] { "|", "/", ".-" }, new[] { search.GetFieldDelimiter(Db), search.GetSubfieldDelimiter(Db), search.GetCharactersToIgnore(Db) });
		Assert.True(search.GetIgnoreCase(Db));
		Assert.Equal(1u, search.GetSubstitutionPairCount(Db));
		string find = null, replace = null;
		search.GetSubstitutionPair(Db, 0, ref find, ref replace);
		Assert.Equal(("Str.", "Strasse"), (find, replace));
		List<List<string>> first = search.GetFirstLines(Db, 2);
		Assert.Equal(new[] { "Anna Schmidt", "Bernd Meyer" }, first.Select(fields => fields[0]));
		// The checksum is the uppercase hex SHA-256 of the sample file, which is how
		// BitConverter.ToString writes it once the dashes are removed.
		using (SHA256 sha = SHA256.Create())
			Assert.Equal(BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(Sample))).Replace("-", ""), search.GetDatabaseChecksum(-1, Db));
	}

	[Fact]
	public void DatabaseProperties_AreHeldForOneDatabaseName()
	{
		using var site = new Site();
		File.WriteAllText(Path.Combine(site.Folder, "other.txt"), "@Columns=A;B\nx;y\n");
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		Assert.Equal(4u, search.GetFieldCount(Db));
		// Switching between two databases must give each its own field count, 4 for the sample and
		// 2 for other, so properties held for one name do not answer for another.
		Assert.Equal(2u, search.GetFieldCount("other"));
		Assert.Equal(4u, search.GetFieldCount(Db));
	}

	[Fact]
	public void DatabaseProperties_OfAnUnknownDatabase_ThrowTheServersFaultTagged()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		// An unknown database raises the server's fault, tagged ConnectionFailed like a missing
		// record.
		var ex = Assert.Throws<FaultException>(() => search.GetFieldCount("missing"));
		Assert.Equal(eExceptionType.KSMS_ConnectionFailed, ex.Data[Type]);
	}

	[Fact]
	public void DatabaseNames_OfTheChosenHost_OrOfTheHostAtAnIndex()
	{
		using var one = new Site(Db);
		using var two = new Site("extra", Db);
		using var search = Client(eScriptExecutionMode.SILENT, one.Start(), two.Start(ServerRole.SERVERROLE_ACTIVATED));
		// Without an index the chosen host answers, here the second one, whose server is
		// ACTIVATED; index 0 asks the first host.
		Assert.Equal(new[] { "extra", Db }, search.GetDatabaseNames());
		Assert.Equal(new[] { Db }, search.GetDatabaseNames(0));
	}

	// ---- host management

	[Fact]
	public void Hosts_AreAdded_Moved_AndRemoved_ByIndex()
	{
		using var alpha = new Site("alpha");
		using var beta = new Site("beta");
		using var search = Client(eScriptExecutionMode.SILENT);
		Assert.Equal(0, search.AddHost("localhost", alpha.Start(), eDBExecutionMode.ANY, "Default", null, ServerRole.SERVERROLE_INACTIVE));
		Assert.Equal(1, search.AddHost("localhost", beta.Start(), eDBExecutionMode.ANY, "Default", null, ServerRole.SERVERROLE_INACTIVE));
		var credentials = new NetworkCredential("user", "secret");
		search.SetHostCredentials(1, credentials);
		// Moving host 1 to index 0 carries its credentials along; after that host is removed,
		// alpha's host is the only one left.
		search.MoveHost(1, 0);
		Assert.Equal(new[] { "beta" }, search.GetDatabaseNames(0));
		Assert.Same(credentials, search.GetHostCredentials(0));
		search.RemoveHost(0);
		Assert.Equal(new[] { "alpha" }, search.GetDatabaseNames());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HostnameOrPort_AtIndexMinusOne_CreatesTheFirstHost(bool portFirst)
	{
		using var site = new Site();
		int port = site.Start();
		using var search = Client(eScriptExecutionMode.SILENT);
		// Whichever setter runs first at index -1 creates the first host and the second sets that
		// same host, as the count of 1 shows.
		if (portFirst) { search.SetDBPort(-1, port); search.SetHostname(-1, "localhost"); }
		else { search.SetHostname(-1, "localhost"); search.SetDBPort(-1, port); }
		Assert.Equal(1, search.GetHostCount());
		search.SetInstanceName(0, "Default");
		Assert.Equal(2, search.SearchForRecord(Db, Query("berlin")).Results.Count);
	}

	[Fact]
	public void SetDBMode_LetsAHostServeAnotherMode()
	{
		using var site = new Site();
		using var search = Master(eScriptExecutionMode.SLAVE_ONLY, site.Start());
		// SLAVE_ONLY does not use the master-only host until SetDBMode lets it serve SLAVE
		// requests.
		search.SetDBMode(0, eDBExecutionMode.SLAVE);
		Assert.Equal(2, search.SearchForRecord(Db, Query("berlin")).Results.Count);
	}

	// ---- script execution modes

	[Theory]
	[InlineData(eScriptExecutionMode.SILENT, true)]
	[InlineData(eScriptExecutionMode.SEARCH_SERVER, true)]
	[InlineData(eScriptExecutionMode.SLAVE_ONLY, false)]
	public void ScriptMode_UsesAMasterOnlyHost_UnlessItAsksForSlaves(eScriptExecutionMode mode, bool served)
	{
		using var site = new Site();
		using var search = Master(mode, site.Start());
		// SILENT and SEARCH_SERVER use the master-only host; SLAVE_ONLY finds no host and tags
		// NoneOfTheHostsServersWasReachable.
		if (served)
			Assert.Equal(2, search.SearchForRecord(Db, Query("berlin")).Results.Count);
		else
			Assert.Equal(eExceptionType.KSMS_NoneOfTheHostsServersWasReachable,
				Assert.ThrowsAny<Exception>(() => search.SearchForRecord(Db, Query("berlin"))).Data[Type]);
	}

	[Fact]
	public void ScriptMode_LeftAtIgn_Throws()
	{
		using var site = new Site();
		// No script mode is set, so it stays at IGN, the enum's first member with value 0, and the
		// search throws.
		using var search = new mRemoteRecordSearch();
		search.AddHost("localhost", site.Start(), eDBExecutionMode.ANY, "Default", null, ServerRole.SERVERROLE_INACTIVE);
		var ex = Assert.ThrowsAny<Exception>(() => search.SearchForRecord(Db, Query("berlin")));
		Assert.Equal("Unexpected Exception: Unknown ScriptExecutionMode in KSMS", ex.Message);
	}

	[Fact]
	public void LogToServer_ReachesTheServersLog()
	{
		using var site = new Site();
		using var search = Client(eScriptExecutionMode.SILENT, site.Start());
		search.LogToServer("client says hello");
		// The message is read back from the log file of the server started last.
		Assert.Contains("client says hello", File.ReadAllText(site.Last.LogFilePath));
	}

	[Fact]
	public void RecordData_InSearchServerMode_ComesFromTheMasterHost()
	{
		using var site = new Site();
		using var search = Master(eScriptExecutionMode.SEARCH_SERVER, site.Start());
		// With the only host serving MASTER requests, record data in SEARCH_SERVER mode still
		// arrives.
		Assert.Equal(Line1, search.GetRecordData(Db, 1));
	}
}
