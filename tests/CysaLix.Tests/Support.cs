using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FoX.KSMS;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS.Global;

/// <summary>A temp folder with copies of databases/sample.txt, and servers on it; Dispose stops and deletes.</summary>
sealed class Site : IDisposable
{
	static int s_nextPort = 23100;
	readonly List<KsmsServer> m_servers = new List<KsmsServer>();

	public const string Db = "sample";
	public static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "databases", "sample.txt");
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "cysalix-" + Guid.NewGuid().ToString("N"));

	public Site(params string[] databases)
	{
		Directory.CreateDirectory(Folder);
		foreach (string name in databases.Length == 0 ? new[] { Db } : databases)
			File.Copy(Sample, Path.Combine(Folder, name + ".txt"));
	}

	/// <summary>A port of its own (unique in the run).</summary>
	public static int FreePort() => Interlocked.Increment(ref s_nextPort);

	/// <summary>Starts a server on the port given, else on a new one; returns the port.</summary>
	public int Start(ServerRole role = ServerRole.Regular, Version version = null, int port = 0)
	{
		port = port == 0 ? FreePort() : port;
		m_servers.Add(KsmsServer.Start("localhost", port, "Default", Folder, role, version));
		return port;
	}

	public KsmsServer Last => m_servers[m_servers.Count - 1];

	public void Dispose()
	{
		foreach (KsmsServer server in m_servers)
			server.Stop();
		Directory.Delete(Folder, true);
	}

	/// <summary>A client as a program sets it up: hosts in order, roles to be polled.</summary>
	public static mRemoteRecordSearch Client(eScriptExecutionMode mode, params int[] ports)
	{
		mRemoteRecordSearch search = new mRemoteRecordSearch();
		foreach (int port in ports)
			search.AddHost("localhost", port, eDBExecutionMode.ANY, "Default", null, ServerRole.SERVERROLE_INACTIVE);
		search.SetScriptExecutionMode(mode);
		return search;
	}

	public static SearchQuery Query(string text) => new SearchQuery { QueryText = text };
}
