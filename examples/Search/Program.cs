// Example: the host application's part. It starts a stand-in KSMS server on this machine with the
// sample database shipped beside it, adds a host where no server runs and one where it does,
// searches, and prints each hit with its record data, then the field names and the checksum.
using System;
using System.IO;
using FoX.KSMS;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS.Global;

static class Program
{
	const string Database = "customers";

	static void Main(string[] args)
	{
		AppDomain.CurrentDomain.AssemblyResolve += mRemoteRecordSearch.MyResolveEventHandler;
		string sFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "databases");
		KsmsServer server = KsmsServer.Start("localhost", 22001, "Default", sFolder);
		try
		{
			using (mRemoteRecordSearch search = new mRemoteRecordSearch())
			{
				search.AddHost("localhost", 22002, eDBExecutionMode.ANY, "Default", null, ServerRole.SERVERROLE_INACTIVE);
				search.AddHost("localhost", 22001, eDBExecutionMode.ANY, "Default", null, ServerRole.SERVERROLE_INACTIVE);
				search.SetScriptExecutionMode(eScriptExecutionMode.SILENT);

				string sQuery = args.Length > 0 ? string.Join(" ", args) : "Berlin";
				SearchResult result = search.SearchForRecord(Database, new SearchQuery { QueryText = sQuery });
				Console.WriteLine("{0} hit(s) for '{1}':", result.Results.Count, sQuery);
				foreach (SearchResultItem hit in result.Results)
					Console.WriteLine("hit {0} ({1:0.00}): {2}", hit.RecordId, hit.Score, search.GetRecordData(Database, hit.RecordId));
				Console.WriteLine("fields: " + string.Join(", ", search.GetFieldNames(Database)));
				Console.WriteLine("checksum: " + search.GetDatabaseChecksum(-1, Database));
			}
		}
		finally
		{
			server.Stop();
		}
	}
}
