// Stand-in for the KSMS server, which is not rebuilt here: a plain in-process server that the
// caller starts for a host name of this machine, a port and an instance. It serves the databases
// it finds in a folder, one plain text file (*.txt) a database, read anew on every call:
//   lines "@Key=Value" set FieldDelimiter, SubfieldDelimiter, IgnoreCharacters, IgnoreCase,
//   Columns (captions joined by the field delimiter), Masks (true/false joined likewise) and
//   Substitution (search=replace, one line a pair); lines starting with '#' are comments; every
//   other non-empty line is a record, numbered from 1.
//   A removed record is kept as "@Removed=" and its line: no longer a record, it keeps its place in
//   the numbering and still counts in the database's RecordTotal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;

namespace Galtarix.KSMS.ClientInterface
{
	public class KsmsServer
	{
		private static readonly Dictionary<string, KsmsServer> s_running = new Dictionary<string, KsmsServer>();

		private readonly string m_sKey;
		private readonly string m_sDatabaseFolder;
		private readonly ServerRole m_role;
		private readonly Version m_version;
		private volatile bool m_bStopped;

		public string LogFilePath { get; }

		private KsmsServer(string sKey, string sDatabaseFolder, ServerRole role, Version version)
		{
			m_sKey = sKey;
			m_sDatabaseFolder = sDatabaseFolder;
			m_role = role;
			m_version = version ?? ClientInterfaceVersion.Value;
			LogFilePath = Path.Combine(sDatabaseFolder, "server.log");
		}

		private static string Key(string sHostname, int nPort, string sInstance)
		{
			return string.Format("{0}:{1}:{2}", sHostname, nPort, sInstance).ToLowerInvariant();
		}

		/// <summary>
		/// Starts a server for a name of this machine (localhost, a loopback address or the
		/// machine's name); the role and the interface version are what it will answer.
		/// </summary>
		public static KsmsServer Start(string sHostname, int nPort, string sInstance, string sDatabaseFolder,
			ServerRole role = ServerRole.Regular, Version version = null)
		{
			IPAddress address;
			bool bLocal = string.Equals(sHostname, "localhost", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(sHostname, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
				|| (IPAddress.TryParse(sHostname, out address) && IPAddress.IsLoopback(address));
			if (!bLocal)
				throw new ArgumentException("The stand-in server runs on this machine only: " + sHostname);
			if (!Directory.Exists(sDatabaseFolder))
				throw new DirectoryNotFoundException(sDatabaseFolder);

			string sKey = Key(sHostname, nPort, sInstance);
			lock (s_running)
			{
				if (s_running.ContainsKey(sKey))
					throw new InvalidOperationException("A server already runs at " + sKey);
				KsmsServer server = new KsmsServer(sKey, sDatabaseFolder, role, version);
				s_running.Add(sKey, server);
				return server;
			}
		}

		public void Stop()
		{
			m_bStopped = true;
			lock (s_running)
			{
				s_running.Remove(m_sKey);
			}
		}

		internal static KsmsServer Find(string sHostname, int nPort, string sInstance)
		{
			KsmsServer server;
			lock (s_running)
			{
				if (!s_running.TryGetValue(Key(sHostname, nPort, sInstance), out server))
					throw new EndpointNotFoundException(string.Format("No KSMS listens at {0}:{1}/{2}.", sHostname, nPort, sInstance));
			}
			return server;
		}

		internal bool IsStopped
		{
			get { return m_bStopped; }
		}

		internal ServerRole Role
		{
			get { return m_role; }
		}

		internal Version Version
		{
			get { return m_version; }
		}

		internal List<string> GetAvailableDatabases()
		{
			return Directory.GetFiles(m_sDatabaseFolder, "*.txt")
				.Select(Path.GetFileNameWithoutExtension)
				.OrderBy(s => s, StringComparer.Ordinal)
				.ToList();
		}

		internal Database Open(string sDatabaseName)
		{
			string sPath = Path.Combine(m_sDatabaseFolder, sDatabaseName + ".txt");
			if (string.IsNullOrEmpty(sDatabaseName) || !File.Exists(sPath))
				throw new FaultException(string.Format("Unknown database '{0}'.", sDatabaseName));
			return new Database(sDatabaseName, File.ReadAllBytes(sPath));
		}

		/// <summary>
		/// The record's line must still be the one given.
		/// </summary>
		internal void RemoveRecord(string sDatabaseName, ulong nRecordId, string sRecord)
		{
			lock (this)
			{
				if (Open(sDatabaseName).GetRecord(nRecordId) != sRecord)
					throw new FaultException(string.Format("Record {0} of database '{1}' is not the line given.", nRecordId, sDatabaseName));
				string sPath = Path.Combine(m_sDatabaseFolder, sDatabaseName + ".txt");
				string[] lines = Encoding.UTF8.GetString(File.ReadAllBytes(sPath)).Split('\n');
				ulong nRecord = 0;
				for (int i = 0; i < lines.Length; i++)
				{
					string sLine = lines[i].TrimEnd('\r');
					if (sLine.Length == 0 || sLine.StartsWith("#") || (sLine.StartsWith("@") && !sLine.StartsWith("@Removed=")) || ++nRecord != nRecordId)
						continue;
					lines[i] = "@Removed=" + lines[i];
					break;
				}
				File.WriteAllText(sPath, string.Join("\n", lines), new UTF8Encoding(false));
			}
		}

		internal void LogMessage(string sMessage)
		{
			lock (this)
			{
				File.AppendAllText(LogFilePath, sMessage + Environment.NewLine);
			}
		}
	}

	/// <summary>
	/// One database file as read: its properties, its records and the hash of its content.
	/// </summary>
	internal class Database
	{
		public readonly DatabaseProperties Properties = new DatabaseProperties();
		/// <summary>The records by number less one; a removed record is null.</summary>
		public readonly List<string> Records = new List<string>();
		public readonly string Hash;

		public Database(string sName, byte[] content)
		{
			byte[] hash;
			using (SHA256 sha = SHA256.Create())
				hash = sha.ComputeHash(content);
			Hash = BitConverter.ToString(hash).Replace("-", "");

			Properties.DatabaseName = sName;
			Properties.RevisionNumber = BitConverter.ToInt64(hash, 0);
			Properties.FieldDelimiter = ";";
			Properties.SubfieldDelimiter = ",";
			Properties.IgnoreCharacters = "";

			string sColumns = null, sMasks = null;
			foreach (string sLine in Encoding.UTF8.GetString(content).Split('\n').Select(l => l.TrimEnd('\r')))
			{
				if (sLine.Length == 0 || sLine.StartsWith("#"))
					continue;
				if (!sLine.StartsWith("@"))
				{
					Records.Add(sLine);
					continue;
				}
				int nEq = sLine.IndexOf('=');
				string sValue = sLine.Substring(nEq + 1);
				switch (sLine.Substring(1, nEq - 1))
				{
					case "FieldDelimiter": Properties.FieldDelimiter = sValue; break;
					case "SubfieldDelimiter": Properties.SubfieldDelimiter = sValue; break;
					case "IgnoreCharacters": Properties.IgnoreCharacters = sValue; break;
					case "IgnoreCase": Properties.IgnoreCase = bool.Parse(sValue); break;
					case "Columns": sColumns = sValue; break;
					case "Masks": sMasks = sValue; break;
					case "Removed": Records.Add(null); break;
					case "Substitution":
						string[] pair = sValue.Split(new[] { '=' }, 2);
						Properties.SubstitutionPairs.Add(new SubstitutionPair { SearchText = pair[0], ReplaceText = pair[1] });
						break;
				}
			}
			if (sColumns != null)
				Properties.ColumnInformation.ColumnCaptions = Split(sColumns);
			if (sMasks != null)
				Properties.ColumnInformation.ColumnMasks = Split(sMasks).Select(bool.Parse).ToList();
			Properties.RecordTotal = Records.Count;
		}

		public List<string> Split(string sLine)
		{
			return sLine.Split(new[] { Properties.FieldDelimiter }, StringSplitOptions.None).ToList();
		}

		public string GetRecord(ulong nRecordId)
		{
			if (nRecordId < 1 || nRecordId > (ulong)Records.Count || Records[(int)nRecordId - 1] == null)
				throw new FaultException(string.Format("Record {0} is not in database '{1}'.", nRecordId, Properties.DatabaseName));
			return Records[(int)nRecordId - 1];
		}

		/// <summary>
		/// The words of a text, with the ignored characters dropped and the case folded where the
		/// database ignores case.
		/// </summary>
		private HashSet<string> Words(string sText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in sText)
			{
				if (Properties.IgnoreCharacters.IndexOf(c) >= 0)
					continue;
				sb.Append(char.IsLetterOrDigit(c) ? (Properties.IgnoreCase ? char.ToLowerInvariant(c) : c) : ' ');
			}
			return new HashSet<string>(sb.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>
		/// Scores each record by the share of the query's words it holds and returns the hits
		/// best first, record order breaking ties.
		/// </summary>
		public SearchResult Search(SearchQuery query)
		{
			HashSet<string> queryWords = Words(query.QueryText ?? "");
			SearchResult result = new SearchResult { RevisionNumber = Properties.RevisionNumber };
			if (queryWords.Count == 0)
				return result;
			for (int i = 0; i < Records.Count; i++)
			{
				if (Records[i] == null)
					continue;
				int nMatched = queryWords.Count(Words(Records[i]).Contains);
				if (nMatched > 0)
					result.Results.Add(new SearchResultItem { RecordId = (ulong)i + 1, Score = (float)nMatched / queryWords.Count });
			}
			result.Results = result.Results.OrderByDescending(r => r.Score).ThenBy(r => r.RecordId).ToList();
			for (int i = 0; i < Math.Min(query.NumberOfPiggybackRecords, result.Results.Count); i++)
				result.PiggybackRecords.Add(GetRecord(result.Results[i].RecordId));
			return result;
		}
	}
}
