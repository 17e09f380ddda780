/*
 * Joins a native RemoteRecordSearch to a managed mRemoteRecordSearch through @new blocks and a
 * search handle, then drives the native wrappers against a local Site server: adding a host,
 * setting the script mode, reading database and field names, searching into a query's results
 * store, and releasing.
 */
using System.ServiceModel;
using FoX;
using FoX.Care2;
using FoX.KSMS;
using Galtarix.KSMS.Global;
using Std;
using Xunit;
using static Module1;
using static NativeTests;

// A native RemoteRecordSearch as the program joins it, driven through its wrappers against a stand-in server.
public unsafe class BridgeTests
{
	[Fact]
	public void AddHost_Search_Release_RunTheManagedClientAndFillTheQuerysStore()
	{
		using var site = new Site();
		var search = new mRemoteRecordSearch();
		var r = (RemoteRecordSearch*)@new(16u);
		var mx = (mxRemoteRecordSearch*)@new(24u);
		*r = default;
		*mx = default;
		// The mx block gets a handle to search, and mx's address goes into the word at offset 8 of
		// r; keeping addresses as ints works because every @new block lies below 2 GB.
		AllocateRemoteSearchHandle((RemoteSearchHandle*)mx, search);
		*(int*)((byte*)r + 8) = (int)mx;
		*(int*)r = 1;

		Assert.Equal(0, AddHost(r, Str("localhost"), site.Start(), eDBExecutionMode.ANY, Str("Default"), Str(""), Str("")));
		SetScriptExecutionMode(r, eScriptExecutionMode.SILENT);
		Assert.Equal(eScriptExecutionMode.SILENT, search.GetScriptExecutionMode());
		WideStringVector names = default, fields = default;
		GetDatabaseNames(r, &names);
		Assert.Equal(1u, Size(&names));
		Assert.Equal(Site.Db, Read(At(&names, 0)));
		GetFieldNames(r, Str(Site.Db), &fields);
		Assert.Equal("Name", Read(At(&fields, 0)));

		CareQuery q = default;
		var store = (ResultsStore*)@new(44u);
		*store = default;
		*(int*)((byte*)&q + 84) = (int)store;
		// 12 bytes hold the six UTF-16 chars of "berlin" with no terminator, so the word at offset
		// 128 gets the text's start and the word at 132 gets text + 6, its end.
		char* text = (char*)@new(12u);
		fixed (char* p = "berlin")
			memmove(text, p, 12u);
		*(int*)((byte*)&q + 128) = (int)text;
		*(int*)((byte*)&q + 132) = (int)(text + 6);
		// SearchRecords returns the store whose address was put at offset 84 of q; its results lie
		// 40 bytes apart from the address in the store's word at offset 4, here record ids 1 and
		// 3.
		Assert.True(SearchRecords(r, Str(Site.Db), &q, false) == store);
		Assert.Equal(2u, GetResultsStoreCount(store));
		Assert.Equal(1ul, GetResItem64RecId((ResItem64*)*(int*)((byte*)store + 4)));
		Assert.Equal(3ul, GetResItem64RecId((ResItem64*)(*(int*)((byte*)store + 4) + 40)));

		var proxy = search.GetHost(0).GetProxy();
		Assert.Equal(CommunicationState.Opened, proxy.State);
		Release(r);
		Assert.Equal(CommunicationState.Closed, proxy.State); // DestroyRecordSearchCore disposed the client
		ReleaseResultsStore(store);
	}
}
