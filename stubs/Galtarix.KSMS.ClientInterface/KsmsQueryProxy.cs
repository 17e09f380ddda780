// Stand-in for the client channel of the KSMS client-interface assembly: each call goes to the
// in-process server stand-in (KsmsServer) that Connect found.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;

namespace Galtarix.KSMS.ClientInterface
{
	public static class ConnectionHelper
	{
		/// <summary>
		/// Throws EndpointNotFoundException where no started server matches host, port and instance.
		/// </summary>
		public static KsmsQueryProxy Connect(string sHostname, string sInstance, int nPort, NetworkCredential credentials)
		{
			return new KsmsQueryProxy(KsmsServer.Find(sHostname, nPort, sInstance));
		}
	}

	public class KsmsQueryProxy
	{
		private readonly KsmsServer m_server;

		public Guid ProxyGuid { get; } = Guid.NewGuid();

		public CommunicationState State { get; private set; } = CommunicationState.Opened;

		internal KsmsQueryProxy(KsmsServer server)
		{
			m_server = server;
		}

		/// <summary>
		/// A closed proxy refuses calls; a stopped server faults the proxy.
		/// </summary>
		private KsmsServer Server()
		{
			if (State != CommunicationState.Opened)
				throw new CommunicationObjectFaultedException("The proxy is " + State + ".");
			if (m_server.IsStopped)
			{
				State = CommunicationState.Faulted;
				throw new CommunicationException("The KSMS server closed the connection.");
			}
			return m_server;
		}

		public void Close()
		{
			if (State == CommunicationState.Faulted)
				throw new CommunicationObjectFaultedException("A faulted proxy can't be closed, only aborted.");
			State = CommunicationState.Closed;
		}

		public void Abort()
		{
			State = CommunicationState.Closed;
		}

		public Version GetServerClientInterfaceVersion()
		{
			return Server().Version;
		}

		public ServerRole GetServerRole()
		{
			return Server().Role;
		}

		public void LogMessage(string sMessage)
		{
			Server().LogMessage(sMessage);
		}

		public List<string> GetAvailableDatabases()
		{
			return Server().GetAvailableDatabases();
		}

		public DatabaseProperties GetDatabaseProperties(string sDatabaseName)
		{
			return Server().Open(sDatabaseName).Properties;
		}

		public string GetDatabaseHash(string sDatabaseName)
		{
			return Server().Open(sDatabaseName).Hash;
		}

		public SearchResult Search(SearchQuery query, string sDatabaseName)
		{
			return Server().Open(sDatabaseName).Search(query);
		}

		public string GetRecordLine(ulong nRecordId, string sDatabaseName, long nRevisionNumber)
		{
			return Server().Open(sDatabaseName).GetRecord(nRecordId);
		}

		public List<string> GetRecordLines(List<ulong> lnRecordIds, string sDatabaseName, long nRevisionNumber)
		{
			Database database = Server().Open(sDatabaseName);
			return lnRecordIds.Select(database.GetRecord).ToList();
		}

		public List<string> GetRecordSplitLine(ulong nRecordId, string sDatabaseName, long nRevisionNumber)
		{
			Database database = Server().Open(sDatabaseName);
			return database.Split(database.GetRecord(nRecordId));
		}

		public void RemoveRecord(ulong nRecordId, string sRecord, string sDatabaseName)
		{
			Server().RemoveRecord(sDatabaseName, nRecordId, sRecord);
		}

		public List<List<string>> GetFirstRecordLines(string sDatabaseName, int nNumberOfLines)
		{
			Database database = Server().Open(sDatabaseName);
			return database.Records.Where(r => r != null).Take(nNumberOfLines).Select(database.Split).ToList();
		}
	}
}
