/*
 * Gives callers search, record-line retrieval, database metadata and host configuration against a
 * remote record-search service, reached through System.ServiceModel proxies on a list of hosts,
 * with failover and an LRU cache of record lines. Each remote call first maps the script execution
 * mode to a database execution mode. It then loops while the host list allows another try: it
 * takes a host and calls its proxy. On a CommunicationException it resets that host and calls once
 * more, and on any other failure it reports the host as failed and keeps the exception to throw
 * when tries run out. Searches store piggybacked lines in the cache and queue the remaining hit
 * IDs for background prefetch, and the cache loads lines back through Fetch and FetchBulk.
 * Database properties are held for one database at a time and are dropped, together with that
 * database's cache context, when a search returns another revision or a record is removed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.IO;
using System.Runtime.InteropServices;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS;

using System.Reflection;
using Galtarix.KSMS.Global;

namespace FoX.KSMS
{

	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	//-- mRemoteRecordSearch
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------

	public class mRemoteRecordSearch : Galtarix.ICachePreFetchCallback<ulong, string>, IDisposable
	{

		/// <summary>
		/// Record lines keyed by record ID within a context string from
		/// Host.GetContext(databaseName); this object is handed in as the prefetch callback, so the
		/// cache loads lines through Fetch and FetchBulk.
		/// </summary>
		readonly Galtarix.mLRUCache<UInt64, String> m_oCache;
		//return an empty search result instead of throwing on a communication error
		private Boolean m_bHandleCommunicationErrorAsEmptyResult;

		/// <summary>
		/// Set by SetScriptExecutionMode and read again by every remote call; the constructor's IGN
		/// is not among the listed cases in the mode switches, so remote calls throw until a listed
		/// mode is set.
		/// </summary>
		private eScriptExecutionMode m_eScriptExecutionMode;
		private Hosts m_pHosts;
		/// <summary>
		/// Copied into every query by SearchForRecord to ask the server for that many leading hits'
		/// lines along with the result.
		/// </summary>
		private int m_nPiggyBackRecords;
		private Boolean m_bFallBackCacheNeedsUpdate;

		private Host m_pLastUsedHost;
		/// <summary>
		/// Read once, to size the cache in the constructor; it is 0 there.
		/// </summary>
		private int m_nCacheSize;

		/// <summary>
		/// Properties of the one database last fetched; GetDatabaseProperties returns it while the
		/// name matches, and setting it to null forces the next call to the server.
		/// </summary>
		private DatabaseProperties _databaseProperties;
		/// <summary>
		/// Every log call tests this for null first, so a null value turns connection-error logging
		/// off.
		/// </summary>
		private mLoggingSettings _loggingSettings;

		//--------------------------------------------------------------------------
		// GetDBExecutionMode
		//--------------------------------------------------------------------------
		private eDBExecutionMode GetDBExecutionMode()
		{
			// Maps the script mode to the database mode a host must serve: SILENT accepts any
			// host, the two search-server modes need the master, and the failover, local and slave
			// modes use a slave. The remote methods repeat this same switch for the mode they pass
			// to CanTry, so the mode given to CanTry and the one given to GetHost agree.
			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					return eDBExecutionMode.ANY;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					return eDBExecutionMode.MASTER;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					return eDBExecutionMode.SLAVE;
				default:
					// Any mode not listed above, including IGN from the constructor, ends here
					// with an exception.
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}
		}

		//--------------------------------------------------------------------------
		// 
		//--------------------------------------------------------------------------
		#pragma warning disable IDE0060
		public static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
		#pragma warning restore IDE0060
		{
			// Resolves only the two client assemblies and one resources assembly; every other name
			// returns null, leaving the runtime's own handling in place.
			String strApplicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// A full assembly name is comma-separated, so the first part is the simple name used
			// both for matching and for the file name.
			String[] splitName = args.Name.Split(',');
			String name = splitName[0];

			// These two load from the folder of the executing assembly; a missing file throws with
			// the expected path rather than returning null.
			if (name == "Galtarix.KSMS.Global" || name == "Galtarix.KSMS.ClientInterface")
			{
				String assemblyPath = Path.Combine(strApplicationPath, name + ".dll");
				if (!File.Exists(assemblyPath))
				{
					throw new Exception("mRemoteRecordSearch - Assembly loader - File not found: " + assemblyPath + " sender: " + sender);
				}

				return (Assembly.LoadFrom(assemblyPath));
			}

			// The resources assembly name comes from this format with a fixed argument; a match is
			// loaded from a culture subfolder of the application folder.
			const string ResourcesAssemblyNameFormat = "CysaLix.{0}.resources";
			string resourcesAssemblyName = String.Format(ResourcesAssemblyNameFormat, 15);
			if (name == resourcesAssemblyName)
			{
				char[] splitChar = { '=' };
				// The culture is the text after the equals sign in the third comma part, e.g. a
				// part ' Culture=fr' yields 'fr' and the path becomes the application folder, then
				// fr, then name.dll; a name with fewer than three parts throws
				// IndexOutOfRangeException here.
				string culture= splitName[2].Split(splitChar)[1];
				string assemblyPath = Path.Combine(strApplicationPath, culture, name + ".dll");
				if (!File.Exists(assemblyPath))
				{
					// Unlike the client assemblies, a missing culture file is not an error: null
					// lets the runtime carry on without it.
					return null;
				}
				return (Assembly.LoadFrom(assemblyPath));
			}

			return null;
		}

		//----------------------------------------------------------------------
		// class for internal cache prefetch
		//----------------------------------------------------------------------
		public virtual String Fetch(string sContext, UInt64 nKey)
		{
			// Single-key prefetch callback: the cache passes the context the key was queued under,
			// which is turned back into a database name, and the line is read from the server with
			// the usual failover.
			String sDB = Host.GetDatabasenameFromContext(sContext);
			return (this.InternalGetRecordData(sDB, nKey));
		}
		//----------------------------------------------------------------------
		// class for internal cache prefetch
		//----------------------------------------------------------------------
		public virtual List<String> FetchBulk(string sContext, List<UInt64> lnKeys)
		{
			// Bulk prefetch callback; it returns the server's list for the keys as
			// GetRecordDataBulk gives it.
			String sDB = Host.GetDatabasenameFromContext(sContext);
			return (this.GetRecordDataBulk(sDB, lnKeys));
		}
		//--------------------------------------------------------------------------
		// 
		//--------------------------------------------------------------------------
		private String InternalGetRecordData(String databaseName, UInt64 RecordID)
		{
			// Reads one record line from the server without going through the cache; Fetch uses it
			// to fill the cache. exThrow carries the last failure from pass to pass and into
			// CanTry.
			Exception exThrow = null;
			Host pAccess = null;
			String sRet = "";

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			// Failover loop shared by the remote methods: CanTry decides from the mode and the
			// last exception whether another pass is allowed, each pass takes a host, and a failed
			// pass reports that host through TryFailed before CanTry is asked again.
			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						// The revision of the held properties goes with the request; if properties
						// for another database are held, GetDatabaseProperties first fetches them
						// through its own failover loop.
						sRet = pAccess.GetProxy().GetRecordLine(RecordID, databaseName, this.GetDatabaseProperties(databaseName).RevisionNumber);
						return sRet;
					}
					catch (FaultException ex)
					{
						if (_loggingSettings !=null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						// The rethrow is caught by the outer handler below, so a server fault also
						// counts as a failed try on this host instead of leaving the method at
						// once.
						throw;
					}
				
					catch (CommunicationException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						// A communication error gets one retry on the same host after Reset; if
						// that retry throws too, the outer handler counts it as a failed try.
						pAccess.Reset();
						sRet = pAccess.GetProxy().GetRecordLine(RecordID, databaseName, this.GetDatabaseProperties(databaseName).RevisionNumber);
						return sRet;
					}
				}
				catch (Exception ex)
				{
					if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
						mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
					// The host list learns of the failure here before CanTry is asked again.
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			// Reached only when CanTry refuses another pass; exThrow holds the last failure or
			// whatever CanTry set through its ref argument.
			throw exThrow;
		}
		private void ReleaseHosts()
		{
			// The null check lets both Dispose and the finalizer call this.
			if (m_pHosts != null)
			{
				m_pHosts.Dispose();
			}
		}

		//--------------------------------------------------------------------------
		// 
		//--------------------------------------------------------------------------
		public mRemoteRecordSearch()
		{
			// Hosts are added later through AddHost, SetHostname or SetDBPort.
			this.m_pHosts = new Hosts(_loggingSettings);
			this.m_eScriptExecutionMode = eScriptExecutionMode.IGN;
			this.m_pLastUsedHost = null;
			this.m_nCacheSize = 0;
			// Sized from m_nCacheSize, which is 0 at this point, and given this object as its
			// prefetch callback.
			this.m_oCache = new Galtarix.mLRUCache<UInt64, String>((uint)this.m_nCacheSize, this);
			this.m_nPiggyBackRecords = 0;
			this.m_bFallBackCacheNeedsUpdate = false;
			// Being non-null, this placeholder takes part in the revision check of the first
			// search, so a revision that differs from it clears that database's cache context.
			this._databaseProperties = new DatabaseProperties();
			this.m_bHandleCommunicationErrorAsEmptyResult = false;
		}


		//--------------------------------------------------------------------------
		// IntegratedSearch
		//--------------------------------------------------------------------------
		public SearchResult SearchForRecord(String databaseName, SearchQuery pKSMSQuery)
		{
			// Runs a search with failover, then uses the result to refresh the cache: the
			// piggybacked lines are stored, and the IDs of the other hits are queued for
			// background prefetch.
			Exception exThrow = null;
			Host pAccess = null;
			SearchResult pResult = null;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
				
					// The server is asked to attach the lines of this many leading hits to the
					// result.
					pKSMSQuery.NumberOfPiggybackRecords = m_nPiggyBackRecords;

					// stop the prefetch thread to protect the network connection
					this.m_oCache.StopPrefetch();
					try
					{
						pResult = pAccess.GetProxy().Search(pKSMSQuery, databaseName);
					}
					catch (FaultException)
					{
						// As in the other methods, this rethrow lands in the outer handler and
						// counts as a failed try.
						throw;
					}
				
					catch (CommunicationException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						pAccess.Reset();
						pResult = pAccess.GetProxy().Search(pKSMSQuery, databaseName);

					}
					// A result whose revision differs from the held properties drops them and
					// clears this database's cache context, so lines from the old revision are not
					// served. While the properties are null, e.g. after an earlier mismatch or
					// after RemoveRecord, no check happens.
					if (_databaseProperties != null && (_databaseProperties.RevisionNumber != pResult.RevisionNumber))
					{
						_databaseProperties = null;
						this.m_oCache.Clear(pAccess.GetContext(databaseName));
					}

					String context = pAccess.GetContext(databaseName);
					// The i-th piggyback line belongs to the i-th hit, walked from last to first;
					// e.g. 10 hits with 3 piggyback lines insert hits 2, 1 and 0. Results needs at
					// least as many entries as PiggybackRecords, or the indexing throws.
					for (int i = pResult.PiggybackRecords.Count - 1; i >= 0; i--)
					{
						this.m_oCache.Insert(context, pResult.Results[i].RecordId, pResult.PiggybackRecords[i]);
					}

					List<ulong> lnPrefetchKeys = new List<ulong>();


					//now overwrite the records below the piggy back secret, prefetch the rest
					if (pResult.Results.Count > pResult.PiggybackRecords.Count)
					{
						// Continuing the example, hits 3 to 9 become seven prefetch keys under
						// this host's context.
						for (int i = pResult.PiggybackRecords.Count; i < pResult.Results.Count; i++)
						{
							lnPrefetchKeys.Add(pResult.Results[i].RecordId);
						}
						// Prefetch is stopped and waited for before the new keys are assigned,
						// then restarted with them.
						this.m_oCache.StopPrefetchAndWait();
						this.m_oCache.AssignPrefetchKeys(pAccess.GetContext(databaseName), lnPrefetchKeys);

						this.m_oCache.StartPrefetch();
					}
					else
					{
						//if no records are required, to not stop the bacground caching, just start it when all results are in cache
						this.m_oCache.StopPrefetchAndWait();
						// When every hit came with its line, an empty key list is assigned before
						// prefetch is restarted.
						this.m_oCache.AssignPrefetchKeys(pAccess.GetContext(databaseName), lnPrefetchKeys);
						this.m_oCache.StartPrefetch();
					}
					return pResult;
				}
				catch (Exception ex)
				{
					// Unlike the other methods, this handler writes to the debug output and not to
					// the log file.
					System.Diagnostics.Debug.WriteLine("Error in the search: " + ex.Message);
					this.m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			// With this flag set, running out of tries on a plain CommunicationException or
			// FaultException yields an empty SearchResult. The type is compared exactly, so
			// derived types such as FaultException<T> are still thrown.
			if (m_bHandleCommunicationErrorAsEmptyResult)
			{
				Type exceptiontype = exThrow.GetType();

				if (exceptiontype == typeof(CommunicationException) ||
					exceptiontype == typeof(FaultException))

				{
					//return an empty result and continue scanning
					return new SearchResult();
				}
			}

			throw exThrow;
		}

		//--------------------------------------------------------------------------
		// GetSplitRecordData
		//--------------------------------------------------------------------------
		public List<String> GetSplitRecordData(String databaseName, UInt64 RecordID)
		{
			// Same failover and single-retry pattern as InternalGetRecordData, returning the
			// server's split form of one record line; it neither touches the cache nor logs.
			List<String> sRet ;
			Exception exThrow = null;
			Host pAccess = null;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}
			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						sRet = pAccess.GetProxy().GetRecordSplitLine(RecordID, databaseName, this.GetDatabaseProperties(databaseName).RevisionNumber);
						return sRet;
					}
					catch (FaultException)
					{
						throw;
					}
					catch (CommunicationException)
					{
						pAccess.Reset();
						sRet = pAccess.GetProxy().GetRecordSplitLine(RecordID, databaseName, this.GetDatabaseProperties(databaseName).RevisionNumber);
						return sRet;
					}
				}
				catch (Exception ex)
				{
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}
			throw exThrow;
		}
		//--------------------------------------------------------------------------
		// GetRecordData
		//--------------------------------------------------------------------------
		public String GetRecordData(String databaseName, UInt64 RecordID)
		{
			// Reads a record line through the cache, scoped by the context the chosen host gives
			// for the database, so a hit avoids the server and a miss is loaded through the
			// callback.
			Exception exThrow = null;
			Host pAccess = null;
			String sRet = String.Empty;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						sRet = this.m_oCache.Get(pAccess.GetContext(databaseName), RecordID);
						return sRet;
					}
					catch (FaultException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						// A fault clears this database's context before the rethrow, which the
						// outer handler then counts as a failed try.
						this.m_oCache.Clear(pAccess.GetContext(databaseName));
						throw;
					}
					catch (CommunicationException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						// The context is cleared before Reset, so the retried Get cannot return
						// entries that were cached before the communication error.
						this.m_oCache.Clear(pAccess.GetContext(databaseName));
						pAccess.Reset();
						sRet = this.m_oCache.Get(pAccess.GetContext(databaseName), RecordID);
						return sRet;
					}
				}
				catch (Exception ex)
				{
					if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
						mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}

		//--------------------------------------------------------------------------
		// GetRecordDataBulk
		//--------------------------------------------------------------------------
		public List<String> GetRecordDataBulk(String databaseName, List<UInt64> vnRecordIDs)
		{
			// Fetches many lines in one call with the held revision; FetchBulk uses it. It reads
			// from the server directly but clears the database's cache context on errors, as
			// GetRecordData does.
			Exception exThrow = null;
			Host pAccess = null;
			List<String> sRet;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}
			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						sRet = pAccess.GetProxy().GetRecordLines(vnRecordIDs, databaseName, this.GetDatabaseProperties(databaseName).RevisionNumber);
						return sRet;
					}
					catch (FaultException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						this.m_oCache.Clear(pAccess.GetContext(databaseName));
						throw;
					}
					catch (CommunicationException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						this.m_oCache.Clear(pAccess.GetContext(databaseName));
						pAccess.Reset();
						sRet = pAccess.GetProxy().GetRecordLines(vnRecordIDs, databaseName, this.GetDatabaseProperties(databaseName).RevisionNumber);
						return sRet;
					}
				}
				catch (Exception ex)
				{

					if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
						mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}

		//--------------------------------------------------------------------------
		// GetFieldCount
		//--------------------------------------------------------------------------
		public UInt32 GetFieldCount(String databaseName)
		{
			// Column count from the held properties; asking for another database than the last one
			// replaces the held properties with a server fetch.
			return ((UInt32)this.GetDatabaseProperties(databaseName).ColumnInformation.ColumnCaptions.Count);
		}


		//--------------------------------------------------------------------------
		// GetFieldNames
		//--------------------------------------------------------------------------
		public List<String> GetFieldNames(String databaseName)
		{
			return (this.GetDatabaseProperties(databaseName).ColumnInformation.ColumnCaptions);
		}

		//--------------------------------------------------------------------------
		// GetFieldTypes
		//--------------------------------------------------------------------------
		public List<Boolean> GetFieldTypes(String databaseName)
		{

			return (this.GetDatabaseProperties(databaseName).ColumnInformation.ColumnMasks);
		}


		//--------------------------------------------------------------------------
		// GetDatabaseNames
		//--------------------------------------------------------------------------
		public List<String> GetDatabaseNames(int nHostIndex)
		{
			// Lists databases on one chosen host: the index goes to GetHost together with the
			// mode, while CanTry still governs how many passes are made.
			Exception exThrow = null;
			Host pAccess = null;
			List<String> pResult;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode(), nHostIndex);
					try
					{
						pResult = pAccess.GetProxy().GetAvailableDatabases();
						return pResult;
					}
					catch (FaultException)
					{
						throw;
					}
					catch (CommunicationException)
					{
						pAccess.Reset();
						pResult = pAccess.GetProxy().GetAvailableDatabases();
						return pResult;
					}
				}
				catch (Exception ex)
				{
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}

		//--------------------------------------------------------------------------
		// GetDatabaseNames
		//--------------------------------------------------------------------------
		public List<String> GetDatabaseNames()
		{
			// The same listing without a host index, so GetHost picks by mode alone.
			Exception exThrow = null;
			Host pAccess = null;
			List<String> pResult;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						pResult = pAccess.GetProxy().GetAvailableDatabases();
						return pResult;
					}
					catch (FaultException)
					{
						throw;
					}
					catch (CommunicationException)
					{
						pAccess.Reset();
						pResult = pAccess.GetProxy().GetAvailableDatabases();
						return pResult;
					}
				}
				catch (Exception ex)
				{
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;

		}
		//--------------------------------------------------------------------------
		// GetDatabaseChecksum
		//--------------------------------------------------------------------------
		//
		public String GetDatabaseChecksum(int nHostIndex, String databaseName)
		{
			// Asks the host at nHostIndex for the database hash with the same retry and failover;
			// the string is returned as the server sends it.
			Exception exThrow = null;
			Host pAccess = null;
			String pResult;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode(), nHostIndex);
					try
					{
						pResult = pAccess.GetProxy().GetDatabaseHash(databaseName);
						return pResult;
					}
					catch (FaultException)
					{
						throw;
					}
					catch (CommunicationException)
					{
						pAccess.Reset();
						pResult = pAccess.GetProxy().GetDatabaseHash(databaseName);
						return pResult;
					}
				}
				catch (Exception ex)
				{
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}

		//--------------------------------------------------------------------------
		// GetSubfieldDelimiter
		//--------------------------------------------------------------------------
		public String GetSubfieldDelimiter(String databaseName)
		{
			// These property getters read from the held properties, so each may cause a server
			// fetch when the database name differs from the last one asked for.
			return (this.GetDatabaseProperties(databaseName).SubfieldDelimiter);
		}

		//--------------------------------------------------------------------------
		// GetFieldDelimiter
		//--------------------------------------------------------------------------
		public String GetFieldDelimiter(String databaseName)
		{
			return (this.GetDatabaseProperties(databaseName).FieldDelimiter);
		}

		//--------------------------------------------------------------------------
		// GetCharactersToIgnore
		//--------------------------------------------------------------------------
		public String GetCharactersToIgnore(String databaseName)
		{
			return (this.GetDatabaseProperties(databaseName).IgnoreCharacters);
		}

		//--------------------------------------------------------------------------
		// GetFirstLines
		//--------------------------------------------------------------------------
		public List<List<String>> GetFirstLines(String databaseName, int nNumberOfLines)
		{
			// Returns the server's first record lines as lists of strings, with the usual
			// failover; the cache is not involved.
			Exception exThrow = null;
			Host pAccess = null;
			List<List<String>> sRes;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						sRes = pAccess.GetProxy().GetFirstRecordLines(databaseName, nNumberOfLines);
						return sRes;
					}
					catch (FaultException)
					{
						throw;
					}
					catch (CommunicationException)
					{
						pAccess.Reset();
						sRes = pAccess.GetProxy().GetFirstRecordLines(databaseName, nNumberOfLines);
						return sRes;
					}
				}
				catch (Exception ex)
				{
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}

		//--------------------------------------------------------------------------
		// RemoveRecord
		//--------------------------------------------------------------------------
		public void RemoveRecord(String databaseName, String sRecord, UInt64 RecordID)
		{
			// Sends the record ID together with its line text. If every try fails, the method
			// throws and the held properties and cache stay as they were.
			Exception exThrow = null;
			Host pAccess = null;

			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						pAccess.GetProxy().RemoveRecord(RecordID, sRecord, databaseName);
					}
					catch (FaultException)
					{
						throw;
					}
					catch (CommunicationException)
					{
						pAccess.Reset();
						pAccess.GetProxy().RemoveRecord(RecordID, sRecord, databaseName);
					}
					// The database has a new revision, so the held properties and the cached lines
					// are stale.
					_databaseProperties = null;
					this.m_oCache.Clear(pAccess.GetContext(databaseName));
					return;
				}
				catch (Exception ex)
				{
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}

		public void GetSubstitutionPair(String databaseName, int nSubstitutionPairIndex, ref string sSearchText, ref string sReplaceText)
		{
			// The index must lie within SubstitutionPairs; the second call finds the properties
			// already held, so at most one server fetch happens here.
			sSearchText = this.GetDatabaseProperties(databaseName).SubstitutionPairs[nSubstitutionPairIndex].SearchText;
			sReplaceText = this.GetDatabaseProperties(databaseName).SubstitutionPairs[nSubstitutionPairIndex].ReplaceText;
		}

		public UInt32 GetSubstitutionPairCount(String databaseName)
		{
			return ((UInt32)this.GetDatabaseProperties(databaseName).SubstitutionPairs.Count);
		}

		//--------------------------------------------------------------------------
		// GetIgnoreCase
		//--------------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		public Boolean GetIgnoreCase(String databaseName)
		{
			// The U1 marshalling attribute on this method returns the value as a one-byte boolean
			// to native callers.
			return (this.GetDatabaseProperties(databaseName).IgnoreCase);
		}

		//--------------------------------------------------------------------------
		// GetCacheStats
		//--------------------------------------------------------------------------
		//
		public String GetCacheStats()
		{
			return (this.m_oCache.GetCacheStats());
		}

		//--------------------------------------------------------------------------
		// UpdateFallBackCache
		//--------------------------------------------------------------------------
		//
		[return: MarshalAs(UnmanagedType.U1)]
		public Boolean UpdateFallBackCache()
		{
			// Returns the flag without changing it.
			return (m_bFallBackCacheNeedsUpdate);
		}



		//--------------------------------------------------------------------------
		// GetDBPort
		//--------------------------------------------------------------------------
		public Int32 GetDBPort(Int32 nIndex)
		{
			return (this.m_pHosts.GetHost(nIndex).GetPort());
		}


		//--------------------------------------------------------------------------
		// GetDBPort
		//--------------------------------------------------------------------------
		public Int32 GetDBPort()
		{
			// With no host configured this returns 0 instead of asking host 0.
			if (this.m_pHosts.GetHostCount() == 0)
			{
				return 0;
			}
			return (this.m_pHosts.GetHost(0).GetPort());
		}

		//--------------------------------------------------------------------------
		// SetDBPort
		//--------------------------------------------------------------------------
		public void SetDBPort(Int32 nIndex, Int32 nPort)
		{
			// Index -1 targets the first host, or creates it with an empty name, the given port
			// and mode ANY when there is none yet.
			if (nIndex == -1)
			{
				if (this.m_pHosts.GetHostCount() == 0)
				{
					// There is no host configured yet, add a new one
					this.m_pHosts.AddHost(String.Empty, nPort, eDBExecutionMode.ANY, string.Empty, null, ServerRole.Regular, _loggingSettings);
				}
				else
				{
					this.m_pHosts.GetHost(0).SetPortW(nPort);
				}
			}
			else
			{
				this.m_pHosts.GetHost(nIndex).SetPortW(nPort);
			}

			// After any port change the whole cache is cleared and all hosts are reset.
			this.m_oCache.Clear();
			m_pHosts.ResetAll();
		}
		public void SetDBPort(Int32 nPort)
		{
			// Unlike the indexed overload, this one neither clears the cache nor resets the hosts.
			if (this.m_pHosts.GetHostCount() == 0)
			{
				// There is no host configured yet, add a new one
				this.m_pHosts.AddHost(String.Empty, nPort, eDBExecutionMode.ANY, string.Empty, null, ServerRole.Regular, _loggingSettings);
			}
			else
			{
				this.m_pHosts.GetHost(0).SetPortW(nPort);
			}
		}

		public void ResetHosts()
		{
			// Resets every host but leaves the cache as it is, unlike SetDBPort(index, port) and
			// AddHost.
			m_pHosts.ResetAll();
		}


		//--------------------------------------------------------------------------
		// GetHostname
		//--------------------------------------------------------------------------
		public String GetHostname(Int32 nIndex)
		{
			return (this.m_pHosts.GetHost(nIndex).GetHostname());
		}

		//--------------------------------------------------------------------------
		// GetHostCredentials
		//--------------------------------------------------------------------------
		public NetworkCredential GetHostCredentials(Int32 nIndex)
		{
			return m_pHosts.GetHost(nIndex).GetCredentials();
		}

		//--------------------------------------------------------------------------
		// SetHostCredentials
		//--------------------------------------------------------------------------
		public void SetHostCredentials(int hostIndex, NetworkCredential credentials)
		{
			m_pHosts.GetHost(hostIndex).SetCredentials(credentials);
		}

		//--------------------------------------------------------------------------
		// SetHostname
		//--------------------------------------------------------------------------
		public void SetHostname(Int32 nIndex, String sHostname)
		{
			// Same -1 rule as SetDBPort: the first host is renamed or, if none exists, created
			// with port 0; no cache clear or host reset follows.
			if (nIndex == -1)
			{
				if (this.m_pHosts.GetHostCount() == 0)
				{
					// There is no host configured yet, add a new one
					this.m_pHosts.AddHost(sHostname, 0, eDBExecutionMode.ANY, String.Empty, null, ServerRole.Regular, _loggingSettings);
				}
				else
				{
					this.m_pHosts.GetHost(0).SetHostname(sHostname);
				}
			}
			else
			{
				this.m_pHosts.GetHost(nIndex).SetHostname(sHostname);
			}
		}

		//--------------------------------------------------------------------------
		// GetHostCount
		//--------------------------------------------------------------------------
		public Int32 GetHostCount()
		{

			return (this.m_pHosts.GetHostCount()); 
		}

		//--------------------------------------------------------------------------
		// AddHost
		//--------------------------------------------------------------------------
		public Int32 AddHost(String sHostname, Int32 nPort, eDBExecutionMode eMode, String sInstance, NetworkCredential credentials, Enum serverRole)
		{

			// A new host clears the whole cache and resets all hosts, and the result is the host
			// count minus one, e.g. 2 when the list now holds three hosts.
			m_pHosts.AddHost(sHostname, nPort, eMode, sInstance, credentials, serverRole, _loggingSettings);

			m_oCache.Clear();

			m_pHosts.ResetAll();

			return (this.m_pHosts.GetHostCount() - 1);
		}

		//--------------------------------------------------------------------------
		// RemoveHost
		//--------------------------------------------------------------------------
		public void RemoveHost(Int32 nIndex)
		{
			// Neither this nor MoveHost clears the cache or resets the hosts.
			this.m_pHosts.RemoveHost(nIndex);
		}

		public void MoveHost(Int32 nHostIndex, Int32 nNewIndex)
		{
			this.m_pHosts.MoveHost(nHostIndex, nNewIndex);
		}

		//--------------------------------------------------------------------------
		// GetHost
		//--------------------------------------------------------------------------
		public Host GetHost(Int32 nIndex)
		{
			return (this.m_pHosts.GetHost(nIndex));
		}

		//--------------------------------------------------------------------------
		// LogToServer
		//--------------------------------------------------------------------------
		public void LogToServer(String sLogContent)
		{
			eDBExecutionMode currentExecutionMode;

			// Maps the mode like the other remote calls but makes one attempt, with no CanTry loop
			// and no Reset, so any error reaches the caller.
			switch (this.m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					currentExecutionMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					currentExecutionMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					currentExecutionMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			this.m_pHosts.GetHost(currentExecutionMode).GetProxy().LogMessage(sLogContent);
		}

		//--------------------------------------------------------------------------
		// SetScriptExecutionMode
		//--------------------------------------------------------------------------
		public void SetScriptExecutionMode(eScriptExecutionMode eMode)
		{
			// Takes effect on the next remote call, since each call reads the mode afresh.
			this.m_eScriptExecutionMode = eMode;
		}

		//--------------------------------------------------------------------------
		// GetScriptExecutionMode
		//--------------------------------------------------------------------------
		public eScriptExecutionMode GetScriptExecutionMode()
		{
			return (this.m_eScriptExecutionMode);
		}

		//--------------------------------------------------------------------------
		// GetDBMode
		//--------------------------------------------------------------------------
		public eDBExecutionMode GetDBMode(Int32 nIndex)
		{
			return (this.m_pHosts.GetHost(nIndex).GetDBExecutionMode());
		}

		//--------------------------------------------------------------------------
		// SetDBMode
		//--------------------------------------------------------------------------
		public void SetDBMode(Int32 nIndex, eDBExecutionMode eMode)
		{
			this.m_pHosts.GetHost(nIndex).SetDBExecutionMode(eMode);
		}

		//--------------------------------------------------------------------------
		// GetInstanceName
		//--------------------------------------------------------------------------
		public String GetInstanceName(Int32 nIndex)
		{
			return (this.m_pHosts.GetHost(nIndex).GetInstanceName());
		}

		//--------------------------------------------------------------------------
		// SetInstanceName
		//--------------------------------------------------------------------------
		public void SetInstanceName(Int32 nIndex, String sInstanceName)
		{
			this.m_pHosts.GetHost(nIndex).SetInstanceName(sInstanceName);
		}

		public DatabaseProperties GetDatabaseProperties(String databaseName)
		{

			// Single-entry memo: a call for the held database returns at once, while a call for
			// another name fetches from the server and replaces the held entry, so alternating
			// between two databases fetches every time.
			if (this._databaseProperties != null && this._databaseProperties.DatabaseName == databaseName)
				return this._databaseProperties;

			Exception exThrow = null;
			Host pAccess = null;
			DatabaseProperties result;
			eDBExecutionMode taskMode;

			switch (m_eScriptExecutionMode)
			{
				case eScriptExecutionMode.SILENT:
					taskMode = eDBExecutionMode.ANY;
					break;
				case eScriptExecutionMode.SEARCH_SERVER:
				case eScriptExecutionMode.SEARCH_SERVER_FAILOVER:
					taskMode = eDBExecutionMode.MASTER;
					break;
				case eScriptExecutionMode.FAILOVER:
				case eScriptExecutionMode.LOCALONLY:
				case eScriptExecutionMode.SLAVE_PREFERRED:
				case eScriptExecutionMode.SLAVE_ONLY:
				case eScriptExecutionMode.FAILOVER_AND_SLAVE:
				case eScriptExecutionMode.FAILOVER_AND_MASTER:
					taskMode = eDBExecutionMode.SLAVE;
					break;
				default:
					throw new Exception("Unexpected Exception: Unknown ScriptExecutionMode in KSMS");
			}

			while (m_pHosts.CanTry(taskMode, ref exThrow))
			{
				try
				{
					pAccess = m_pHosts.GetHost(GetDBExecutionMode());
					try
					{
						result = pAccess.GetProxy().GetDatabaseProperties(databaseName);

						// Stored before returning, so later getters and revision checks for this
						// database skip the server.
						this._databaseProperties = result;

						return result;
					}
					catch (FaultException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						throw;
					}
					catch (CommunicationException ex)
					{
						if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
							mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
						// One retry on the same host after Reset; a failure here goes to the outer
						// handler as a failed try.
						pAccess.Reset();
						result = pAccess.GetProxy().GetDatabaseProperties(databaseName);
					}
					return result;
				}
				catch (Exception ex)
				{
					if (_loggingSettings != null && _loggingSettings.LogKsmsConnectionError)
						mLogging.LogToFile($"({ex.GetType()}): {ex.Message}", _loggingSettings.LogFilePath, mLogLevel.Error, MethodBase.GetCurrentMethod().Name);
					m_pHosts.TryFailed(pAccess, ex);
					exThrow = ex;
				}
			}

			throw exThrow;
		}



		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
		[SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		~mRemoteRecordSearch()
		{
			// The finalizer releases the hosts only; the cache is disposed only on the explicit
			// Dispose path.
			this.ReleaseHosts();
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
		{
			// disposing is true only when called from Dispose(); the finally makes the cache
			// disposal run even when releasing the hosts throws.
			if (disposing)
			{
				try
				{
					ReleaseHosts();
				}
				finally
				{
					this.m_oCache.Dispose();
				}
			}
			else
			{
				ReleaseHosts();
			}
		}


		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization after the explicit dispose keeps the finalizer from
			// releasing the hosts a second time.
			GC.SuppressFinalize(this);
		}
	}
}
