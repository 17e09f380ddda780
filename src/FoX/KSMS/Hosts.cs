using FoX.KSMS;
using Galtarix.KSMS;
using Galtarix.KSMS.ClientInterface;
using Galtarix.KSMS.Global;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;

namespace FoX.KSMS
{
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();
    }

    public class NoHostsAvailableException : Exception
    {
        public NoHostsAvailableException()
        {
        }
    }

    public partial class Hosts : IDisposable
    {
        private List<Host> m_plHosts;
        private int m_nTry;
        private int m_PingTimeOut;

        private readonly mLoggingSettings _loggingSettings;

        #region Private Methods

        private void MeasureHosts(eDBExecutionMode eMode)
        {
            int i;
            Host pHost;

            List<Thread> aThreads = new List<Thread>();
            List<Host> aPingedHosts = new List<Host>();

            // Send out asynchronous calls to poll the servers
            for (i = 0; i < m_plHosts.Count; i++)
            {
                pHost = m_plHosts[i];

                // A host qualifies when its mode flags share at least one bit with the requested
                // mode.
                if ((pHost.GetDBExecutionMode() & eMode) > 0)
                {
                    // Only live hosts that have not been measured (ping -1) are polled again.
                    // Hosts that were already measured keep their earlier ping.
                    if (!pHost.IsDead()  &&
                        pHost.GetPing() == -1)
                    {
                        Thread thrPing = new Thread(PingThread);
                        thrPing.Name = string.Format("Ping - {0}:{1}", pHost.GetHostname(), pHost.GetPort());
                        aThreads.Add(thrPing);
                        aPingedHosts.Add(pHost);
                        mPingThreadParameter pParam = new mPingThreadParameter(pHost, this._loggingSettings);
                        thrPing.Start(pParam);
                    }
                }
            }

            //Start the stopwatch for the ping measurement:
            Stopwatch pPingStopwatch = new Stopwatch();
            pPingStopwatch.Start();

            // Now wait for completion
            for (i = 0; i < aThreads.Count; i++)
            {
                //Calculate the remaining time:
                long lSwTimePassed = pPingStopwatch.ElapsedMilliseconds;
                // The budget is shared by all threads: each Join gets only what remains of
                // m_PingTimeOut since the first Join began, so the total wait stays near one
                // timeout. Example: timeout 10000 ms, 7000 ms already spent, the next Join waits
                // at most 3000 ms.
                int nRemainingTime = Math.Max((int)(m_PingTimeOut - lSwTimePassed), 0);

                //If we reach the timeout:
                if (!aThreads[i].Join(nRemainingTime))
                {
                    aThreads[i].Abort();
                    mLoggingSettings loggingSettingsLocal = this._loggingSettings;
                    if (loggingSettingsLocal != null && loggingSettingsLocal.LogKsmsConnectionError)
                    {
                        // aPingedHosts[i] is the host that thread i pinged.
                        mLogging.LogToFile(
                                           String.Format(
                                                         "Failed to reach the KSMS server '{0}' within the limit of:{1} seconds.",
                                                         aPingedHosts[i].GetAddress(), this.m_PingTimeOut / 1000),
                                           this._loggingSettings.LogFilePath,
                                           mLogLevel.Error,
                                           System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Times a round trip to the host through its proxy; a host that can't be reached is
        /// marked dead with the reason.
        /// </summary>
        private static void PingThread(object pParameter)
        {
            mPingThreadParameter pParam = (mPingThreadParameter)pParameter;
            Host pHost = pParam.KsmsHost;
            try
            {
                Stopwatch pStopwatch = Stopwatch.StartNew();
                pHost.GetProxy().GetServerClientInterfaceVersion();
                pHost.SetPing((int)pStopwatch.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                pHost.SetIsDead(true);
                pHost.SetErrorMessage(ex.Message);
                mLoggingSettings loggingSettingsLocal = pParam.LoggingSettings;
                if (loggingSettingsLocal != null && loggingSettingsLocal.LogKsmsConnectionError)
                {
                    mLogging.LogToFile(
                                       String.Format("Failed to reach the KSMS server '{0}': {1}", pHost.GetAddress(), ex.Message),
                                       loggingSettingsLocal.LogFilePath,
                                       mLogLevel.Error,
                                       System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Stores the role the host's server reports; on failure the role stays as it was.
        /// </summary>
        private static void GetServerRoleThread(object pParameter)
        {
            Host pHost = (Host)pParameter;
            try
            {
                pHost.SetServerRole(pHost.GetProxy().GetServerRole());
            }
            catch (Exception ex)
            {
                pHost.SetErrorMessage(ex.Message);
            }
        }

        #endregion Private Methods

        public Hosts(mLoggingSettings loggingSettings)
        {
            // Zero or negative configured values fall back to 10 s. Example: a setting of 5 gives
            // 5000 ms for every later ping and role wait.
            int nTimeOutInSeconds = mKsmsConfigFile.GetPingTimeOutInSecOrSetDefault(10);

            int nMilliSeconds;

            if (nTimeOutInSeconds > 0)
                nMilliSeconds = nTimeOutInSeconds * 1000;
            else
                nMilliSeconds = 10 * 1000;

            m_plHosts = new List<Host>();
            m_PingTimeOut = nMilliSeconds;
            this._loggingSettings = loggingSettings;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_plHosts != null)
            {
                for (int i = 0; i < m_plHosts.Count; ++i)
                {
                    if (m_plHosts[i] != null)
                        m_plHosts[i].Dispose();
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members

        /// <summary>
        /// Get KsmsQueryProxy channel object to the first KSMS that will handle the mode.
        /// </summary>
        /// <returns></returns>
        public KsmsQueryProxy GetProxy()
        {
            return GetHost(eDBExecutionMode.OCR
                            | eDBExecutionMode.Query
                            | eDBExecutionMode.Statistics
                            | eDBExecutionMode.Validation, -1)
                            .GetProxy();
        }

        /// <summary>
        /// Get KsmsQueryProxy channel object to the first KSMS that will handle the required mode.
        /// </summary>
        /// <param name="eMode"></param>
        /// <returns></returns>
        public KsmsQueryProxy GetProxy(eDBExecutionMode eMode)
        {
            return GetHost(eMode, -1).GetProxy();
        }

        /// <summary>
        /// Get the host object by index
        /// </summary>
        /// <param name="nIndex">host index</param>
        /// <returns>Host object</returns>
        public Host GetHost(int nIndex)
        {
            return m_plHosts[nIndex];
        }

        /// <summary>
        /// Get the first host that handles a certain type of request
        /// </summary>
        /// <param name="eMode">request mode</param>
        /// <returns>Host object</returns>
        public Host GetHost(eDBExecutionMode eMode)
        {
            return GetHost(eMode, -1);
        }

        /// <summary>
        /// Get the host by index that handles a certain type of request
        /// </summary>
        /// <param name="eMode">request mode</param>
        /// <param name="nHostIndex">host index, if -1 the first host that match the request mode will be returned</param>
        /// <returns>Host object</returns>
        public Host GetHost(eDBExecutionMode eMode, int nHostIndex)
        {
            int i;

            // No host has been specified by index
            if (nHostIndex == -1)
            {
                // Check if we have to re-ping the hosts
                // Has to be done if at least one candidate host has not been mesaured before
                bool bReMeasureRequired = false;
                for (i = 0; i < m_plHosts.Count; i++)
                {
                    Host pHost = m_plHosts[i];
                    if ((pHost.GetDBExecutionMode() & eMode) > 0)
                    {
                        // No ping defined for this host
                        if (!pHost.IsDead()  &&
                            pHost.GetPing() == -1)
                        {
                            bReMeasureRequired = true;
                        }
                    }
                }

                // Roles are polled after pinging so the sort below can rank by role first.
                // GetHostServerRoles polls every live inactive host, whatever its mode.
                if (bReMeasureRequired)
                {
                    MeasureHosts(eMode);

                    GetHostServerRoles();
                }

                // Get List of host candidates matching request type and populate with matching request type
                List<Host> pHostCandidates = new List<Host>();
                for (i = 0; i < m_plHosts.Count; i++)
                {
                    Host pHost = m_plHosts[i];
                    if ((pHost.GetDBExecutionMode() & eMode) > 0)
                    {
                        if (!pHost.IsDead())
                        {
                            pHostCandidates.Add(pHost);
                        }
                    }
                }

                // If no host is available for the request type, report the error
                if (pHostCandidates.Count == 0)
                {
                    // Only the first host's stored error is reported, even if that host does not
                    // serve the requested mode.
                    string gcErrorMessage = m_plHosts.Count > 0 ? m_plHosts[0].GetErrorMessage() : null;
                    if (gcErrorMessage != null)
                    {
                        throw new Exception(gcErrorMessage);
                    }

                    Exception ex = new Exception("TODO: No KSMS available that is configured for that mode, or none exists or is unreachable");
                    // The exception type is stored in Data so callers can tell why the request
                    // failed without parsing the message.
                    if (!ex.Data.Contains("KSMS_eExceptionType"))
                    {
                        ex.Data.Add("KSMS_eExceptionType", eExceptionType.KSMS_NoneOfTheHostsServersWasReachable);
                    }
                    throw ex;
                }

                // Sorting puts ACTIVATED hosts before others, INACTIVE last, then shorter pings
                // first. A ping of -1 sorts ahead of every measured ping.
                pHostCandidates.Sort(Host.CompareByServerRoleAndPingTime);

                return pHostCandidates[0];
            }
            else
            // Host has been specified by index
            {
                return m_plHosts[nHostIndex];
            }
        }

        /// <summary>
        /// Resets all host connections (Proxy)
        /// </summary>
        public void ResetAll()
        {
            for (int i = 0; i < m_plHosts.Count; i++)
            {
                m_plHosts[i].Reset();
            }
        }

        /// <summary>
        /// Reset a certain host connection
        /// </summary>
        /// <param name="nHostIndex">host index</param>
        public void Reset(int nHostIndex)
        {
            m_plHosts[nHostIndex].Reset();
        }

        /// <summary>
        /// Get count of KSMS host connections configured
        /// </summary>
        /// <returns>host connections count</returns>
        public int GetHostCount()
        {
            return m_plHosts.Count;
        }

        /// <summary>
        /// Add a new KSMS host connection
        /// </summary>
        /// <param name="sHostname">hostname or IP address</param>
        /// <param name="nPort">port number</param>
        /// <param name="eMode">application mode (OCR, VAL, STAT, QUERY), choice if all</param>
        public void AddHost(string sHostname, int nPort, eDBExecutionMode eMode, string sInstance, NetworkCredential credentials, Enum serverRole, mLoggingSettings loggingSettings)
        {
            m_plHosts.Add(new Host(sHostname, nPort, eMode, sInstance, credentials, serverRole, loggingSettings));
        }

        /// <summary>
        /// Removes a host from the list of hosts
        /// </summary>
        /// <param name="nIndex">Index of host</param>
        public void RemoveHost(int nIndex)
        {
            m_plHosts.RemoveAt(nIndex);
        }

        /// <summary>
        /// Moves host 'nFrom' to index 'nTo'
        /// </summary>
        /// <param name="nFrom">Source host index</param>
        /// <param name="nTo">Target host index</param>
        public void MoveHost(int nFrom, int nTo)
        {
            Host pHost = m_plHosts[nFrom];
            m_plHosts.RemoveAt(nFrom);
            m_plHosts.Insert(nTo, pHost);
        }

        public void GetHostServerRoles()
        {
            Host pHost;

            // Create threads for getting the server roles since it does not support BeginInvoke-method on KsmsQueryProxy:
            List<Thread> aThreads = new List<Thread>();

            for (int i = 0; i < m_plHosts.Count; ++i)
            {
                pHost = m_plHosts[i];
                // Only live hosts whose role is still INACTIVE are queried. Each thread connects
                // itself, so the connects run side by side and a failure stays in its thread.
                if (!pHost.IsDead() &&
                    (ServerRole)pHost.GetServerRole() == ServerRole.SERVERROLE_INACTIVE)
                {
                    System.Diagnostics.Debug.WriteLine(string.Format("{0} - {1} - GetHostServerRoles(), {2}", System.DateTime.Now, NativeMethods.GetCurrentThreadId(), pHost.GetAddress()));
                    Thread thr = new Thread(GetServerRoleThread);
                    thr.Name = "GetServerRole: " + pHost.GetHostname() + ":" + pHost.GetPort();
                    aThreads.Add(thr);
                    thr.Start(pHost);
                }
            }

            //Start the stopwatch for the measurement:
            long lSwTimePassed = 0;

            int nRemainingTime = m_PingTimeOut;
            Stopwatch pPingStopwatch = new Stopwatch();
            pPingStopwatch.Start();

            // Now wait for completion
            for (int i = 0; i < aThreads.Count; i++)
            {
                // Unlike MeasureHosts, the remaining time is recomputed after each Join, so the
                // first Join gets the full timeout.
                if (!aThreads[i].Join(nRemainingTime))
                {
                    aThreads[i].Abort();
                }

                //Calculate the remaining time:
                lSwTimePassed = pPingStopwatch.ElapsedMilliseconds;
                nRemainingTime = Math.Max((int)(m_PingTimeOut - lSwTimePassed), 0);
            }

            // Code for debugging time used:
            for (int i = 0; i < this.m_plHosts.Count; i++)
            {
                System.Diagnostics.Debug.WriteLine(
                    string.Format("{0} - Host: {1} - Server role: {2}",
                        DateTime.Now,
                        this.m_plHosts[i].GetHostname(),
                        this.m_plHosts[i].GetServerRole().ToString()
                        ));
            }
        }

        /// <summary>
        /// True when at least one live host serves a mode bit of eMode. An empty list gives false.
        /// </summary>
        public bool CanTry(eDBExecutionMode eMode)
        {
            if (m_plHosts.Count == 0)
                return false;

            for (int i = 0; i < m_plHosts.Count; ++i)
            {
                Host pHost = m_plHosts[i];
                if ((pHost.GetDBExecutionMode() & eMode) > 0 &&
                    pHost.IsDead() == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On failure rfEx explains why. A caller-supplied exception is kept and only tagged. An
        /// exact FaultException counts as a connection failure; subclasses and other types count as
        /// a host connection error. If none was given, a new one is created.
        /// </summary>
        public bool CanTry(eDBExecutionMode eMode, ref Exception rfEx)
        {
            if (m_plHosts.Count == 0)
            {
                rfEx = new Exception("No hosts defined");
                return false;
            }

            for (int i = 0; i < m_plHosts.Count; ++i)
            {
                Host pHost = m_plHosts[i];
                if ((pHost.GetDBExecutionMode() & eMode) > 0 &&
                    pHost.IsDead() == false)
                {
                    return true;
                }
            }

            if (rfEx != null)
            {
                if (rfEx.GetType() == typeof(FaultException))
                {
                    if (!rfEx.Data.Contains("KSMS_eExceptionType"))
                    {
                        rfEx.Data.Add("KSMS_eExceptionType", eExceptionType.KSMS_ConnectionFailed);
                    }
                    return false;
                }
                else
                {
                    if (!rfEx.Data.Contains("KSMS_eExceptionType"))
                    {
                        rfEx.Data.Add("KSMS_eExceptionType", eExceptionType.KSMS_HostConnectionError);
                    }
                    return false;
                }
            }

            rfEx = new Exception("Internal: No hosts available in the current application mode");

            if (!rfEx.Data.Contains("KSMS_eExceptionType"))
            {
                rfEx.Data.Add("KSMS_eExceptionType", eExceptionType.KSMS_NoneOfTheHostsServersWasReachable);
            }
            return false;
        }

        /// <summary>
        /// Tags the exception with the failing host's name, replacing any earlier tag, and then
        /// marks the host dead so later selection skips it until Reset.
        /// </summary>
        public void TryFailed(Host pHost, Exception pEx)
        {
            if (pHost != null)
            {
                if (pEx != null)
                {
                    // Inject the hostname into the error message:
                    if (pEx.Data.Contains("KSMS_hostname"))
                    {
                        pEx.Data.Remove("KSMS_hostname");
                    }
                    if (!string.IsNullOrEmpty(pHost.GetHostname()))
                    {
                        pEx.Data.Add("KSMS_hostname", pHost.GetHostname());
                    }
                }
                // Mark the host as dead
                pHost.Demote();
            }
        }
    }

    // -------------------------------------------------------------------------

    public partial class Host : IDisposable
    {
        private eDBExecutionMode m_eDBExecutionMode;
        private bool m_bIsDead;
        private int m_nPing;
        private string m_sHostname;
        private int m_nPort;
        private string m_sInstanceName;
        private NetworkCredential mCredentials;
        private Enum m_serverRole;
        private KsmsQueryProxy m_pCachedProxy;
        private Guid m_guid;

        private string _gcErrorMessage;

        private mLoggingSettings _loggingSettings;

        #region Private Methods

        private void InitProxy()
        {
            // Only empty strings are rejected here; a null hostname or instance goes on to
            // Connect.
            if (m_sHostname == string.Empty)
            {
                throw new Exception("No hostname defined.");
            }
            if (m_sInstanceName == string.Empty)
            {
                throw new Exception("No instance defined.");
            }
            if (m_nPort < 1)
            {
                throw new Exception("No port defined.");
            }

            m_pCachedProxy = ConnectionHelper.Connect(m_sHostname, m_sInstanceName, m_nPort, mCredentials);

            System.Diagnostics.Debug.WriteLine(string.Format("{0} - {1} - Created proxy: {2}", System.DateTime.Now, NativeMethods.GetCurrentThreadId(), m_pCachedProxy.ProxyGuid));

            // The server's interface major version must match the client's, and it must be at
            // least 1.2. Otherwise the new proxy is closed and the call throws.
            Version version = m_pCachedProxy.GetServerClientInterfaceVersion();
            if (Galtarix.KSMS.ClientInterface.ClientInterfaceVersion.Value.Major != version.Major
                || version < new Version(1, 2))
            {
                CloseProxy();
                throw new Exception(String.Format(
                                        mCysaLixResourceManager.GetString("KsmsVersionNotCompatible"),
                                        GetAddress()));
            }
        }

        /// <summary>
        /// Closes the cached proxy (a faulted one can only be aborted) and forgets it.
        /// </summary>
        private void CloseProxy()
        {
            if (m_pCachedProxy != null)
            {
                if (m_pCachedProxy.State == CommunicationState.Faulted)
                    m_pCachedProxy.Abort();
                else
                    m_pCachedProxy.Close();
                m_pCachedProxy = null;
            }
        }

        #endregion Private Methods

        public Host(string sHostname, int nPort, eDBExecutionMode eMode, string sInstanceName, NetworkCredential credentials, Enum serverRole, mLoggingSettings loggingSetting)
        {
            m_nPing = -1;
            m_sHostname = sHostname;
            m_nPort = nPort;
            m_sInstanceName = sInstanceName;
            m_eDBExecutionMode = eMode;
            m_pCachedProxy = null;
            this.mCredentials = credentials;
            this.m_serverRole = serverRole;
            this.m_guid = System.Guid.NewGuid();
            _gcErrorMessage = null;
            this._loggingSettings = loggingSetting;
        }

        public Host(string sHostname, int nPort, eDBExecutionMode eMode, string sInstanceName, NetworkCredential credentials,
            mLoggingSettings loggingSetting)
        {
            m_nPing = -1;
            m_sHostname = sHostname;
            m_nPort = nPort;
            m_sInstanceName = sInstanceName;
            m_eDBExecutionMode = eMode;
            m_pCachedProxy = null;
            this.mCredentials = credentials;
            this.m_serverRole = ServerRole.SERVERROLE_INACTIVE;
            this.m_guid = System.Guid.NewGuid();
            _gcErrorMessage = null;
            this._loggingSettings = loggingSetting;
        }

        public Host(string sHostname, int nPort, string sInstanceName, mLoggingSettings loggingSetting)
        {
            m_nPing = -1;
            m_sHostname = sHostname;
            m_nPort = nPort;
            m_sInstanceName = sInstanceName;
            m_eDBExecutionMode = eDBExecutionMode.OCR
                                | eDBExecutionMode.Query
                                | eDBExecutionMode.Statistics
                                | eDBExecutionMode.Validation;
            m_pCachedProxy = null;
            this.mCredentials = null;
            this.m_serverRole = ServerRole.SERVERROLE_INACTIVE;
            this.m_guid = System.Guid.NewGuid();
            _gcErrorMessage = null;
            this._loggingSettings = loggingSetting;
        }

        public Host(string sHostname, int nPort, mLoggingSettings loggingSetting)
        {
            m_nPing = -1;
            m_sHostname = sHostname;
            m_nPort = nPort;
            m_sInstanceName = "Default";
            m_eDBExecutionMode = eDBExecutionMode.OCR
                                | eDBExecutionMode.Query
                                | eDBExecutionMode.Statistics
                                | eDBExecutionMode.Validation;
            m_pCachedProxy = null;
            this.mCredentials = null;
            this.m_serverRole = ServerRole.SERVERROLE_INACTIVE;
            this.m_guid = System.Guid.NewGuid();
            _gcErrorMessage = null;
            this._loggingSettings = loggingSetting;
        }

        /// <summary>
        /// Starts dead, with an empty hostname, so it is never chosen until Reset or SetIsDead
        /// revives it.
        /// </summary>
        public Host()
        {
            m_nPing = -1;
            m_sHostname = String.Empty;
            m_nPort = 22000;
            m_sInstanceName = "Default";
            m_eDBExecutionMode = eDBExecutionMode.OCR
                                | eDBExecutionMode.Query
                                | eDBExecutionMode.Statistics
                                | eDBExecutionMode.Validation;
            m_bIsDead = true;
            m_pCachedProxy = null;
            this.mCredentials = null;
            this.m_serverRole = ServerRole.SERVERROLE_INACTIVE;
            this.m_guid = System.Guid.NewGuid();
            _gcErrorMessage = null;
            this._loggingSettings = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            CloseProxy();
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members

        /// <summary>
        /// Is the host dead or alive
        /// </summary>
        /// <returns>State</returns>
        public bool IsDead()
        {
            return m_bIsDead;
        }

        /// <summary>
        /// Set the host state
        /// </summary>
        /// <param name="bIsDead"></param>
        public void SetIsDead(bool bIsDead)
        {
            m_bIsDead = bIsDead;
        }

        /// <summary>
        /// Compares 2 hosts by server role and ping time
        /// </summary>
        /// <param name="pLeftHost">left host</param>
        /// <param name="pRightHost">right host</param>
        /// <returns>-1 if the roles differ and pRightHost is INACTIVE or pLeftHost is ACTIVATED ELSE 1 if the roles differ and pLeftHost is INACTIVE or pRightHost is ACTIVATED
        /// ELSE the comparison of pLeftHost.GetPing() with pRightHost.GetPing()</returns>
        public static int CompareByServerRoleAndPingTime(Host pLeftHost, Host pRightHost)
        {
            // For instances that has a module configured only the most active KSMS is allowed to take the request.
            // Decision is made based on the ServerRole property that has be polled from the server.

            ServerRole leftRole = (ServerRole)pLeftHost.m_serverRole;
            ServerRole rightRole = (ServerRole)pRightHost.m_serverRole;

            // Two roles that differ but are neither INACTIVE nor ACTIVATED fall through to the
            // ping comparison.
            if (leftRole != rightRole)
            {
                if (rightRole == ServerRole.SERVERROLE_INACTIVE || leftRole == ServerRole.SERVERROLE_ACTIVATED)
                {
                    return -1;
                }
                else if (leftRole == ServerRole.SERVERROLE_INACTIVE || rightRole == ServerRole.SERVERROLE_ACTIVATED)
                {
                    return 1;
                }
            }

            return pLeftHost.m_nPing.CompareTo(pRightHost.m_nPing);
        }

        /// <summary>
        /// Get the KSMS context (hostname, port and database name)
        /// </summary>
        /// <param name="sDatabaseName">database name</param>
        /// <returns>KSMS context string</returns>
        public string GetContext(string sDatabaseName)
        {
            return string.Format("{0};{1};{2};{3}", m_sHostname, m_nPort, m_sInstanceName, sDatabaseName);
        }

        /// <summary>
        /// Gets the database name from a KSMS context that can be returned from KSMS
        /// </summary>
        /// <param name="sContext">context</param>
        /// <returns>database name from context</returns>
        public static string GetDatabasenameFromContext(string sContext)
        {
            // Expects the four-part form built by GetContext. A shorter context throws
            // IndexOutOfRangeException, and a hostname holding ';' shifts the fields.
            return sContext.Split(new char[] { ';' })[3];
        }

        /// <summary>
        /// Set the hostname/IP-address of the host
        /// </summary>
        /// <param name="sHostname">hostname or IP address</param>
        public void SetHostname(string sHostname)
        {
            if (sHostname != m_sHostname)
            {
                m_sHostname = sHostname;
                // Reconnect for the new hostname
                Reset();
            }
        }

        /// <summary>
        /// Gets the hostname/IP-address of the host
        /// </summary>
        /// <returns>hostname</returns>
        public string GetHostname()
        {
            return m_sHostname;
        }

        public string GetAddress()
        {
            // The instance is left out of the address when it is empty or "default" in any letter
            // case.
            if (!String.IsNullOrEmpty(m_sInstanceName) && !m_sInstanceName.ToLower().Equals("default"))
            {
                return string.Format("{0}:{1}:{2}", m_sHostname, m_nPort, m_sInstanceName);
            }
            else
            {
                return string.Format("{0}:{1}", m_sHostname, m_nPort);
            }            
        }

        /// <summary>
        /// Sets the server instance name
        /// </summary>
        /// <param name="sInstanceName"></param>
        public void SetInstanceName(string sInstanceName)
        {
            // Unlike the hostname and port setters, this does not reset the cached proxy.
            m_sInstanceName = sInstanceName;
        }

        /// <summary>
        /// Gets the server instance name
        /// </summary>
        /// <returns>instance name</returns>
        public string GetInstanceName()
        {
            return m_sInstanceName;
        }

        /// <summary>
        /// Sets the error message from whatever error happened on KSMS
        /// </summary>
        /// <param name="gcErrorMessage">error message</param>
        public void SetErrorMessage(string gcErrorMessage)
        {
            _gcErrorMessage = gcErrorMessage;
        }

        /// <summary>
        /// Gets the error message from KSMS
        /// </summary>
        /// <returns>Error message</returns>
        public string GetErrorMessage()
        {
            return this._gcErrorMessage;
        }

        /// <summary>
        /// Set the server port number
        /// </summary>
        /// <param name="nPort">port number</param>
        public void SetPortW(int nPort)
        {
            if (nPort != m_nPort)
            {
                m_nPort = nPort;
                // Reconnect for the new port
                Reset();
            }
        }

        /// <summary>
        /// Get the server port number
        /// </summary>
        /// <returns>port number</returns>
        public int GetPort()
        {
            return m_nPort;
        }

        /// <summary>
        /// Save the current ping time
        /// </summary>
        /// <param name="nPing">ping time in ms</param>
        public void SetPing(int nPing)
        {
            m_nPing = nPing;
        }

        /// <summary>
        /// Measured ping time to the server
        /// </summary>
        /// <returns>ping time in ms</returns>
        public int GetPing()
        {
            return m_nPing;
        }

        /// <summary>
        /// Sets the server role that can be polled from a KSMS server
        /// </summary>
        /// <param name="serverRole">server role</param>
        public void SetServerRole(Enum serverRole)
        {
            m_serverRole = serverRole;
        }

        /// <summary>
        /// Gets the server role that has been polled from a KSMS server
        /// </summary>
        /// <returns>server role</returns>
        public Enum GetServerRole()
        {
            return m_serverRole;
        }

        /// <summary>
        /// Sets the KSMS application mode this host is used for
        /// </summary>
        /// <param name="eMode">mode</param>
        public void SetDBExecutionMode(eDBExecutionMode eMode)
        {
            m_eDBExecutionMode = eMode;
        }

        /// <summary>
        /// Gets the KSMS application mode this host is used for
        /// </summary>
        /// <returns>mode</returns>
        public eDBExecutionMode GetDBExecutionMode()
        {
            return m_eDBExecutionMode;
        }

        /// <summary>
        /// Resets the connection to the host/KSMS so a new proxy will be estabished at the next request
        /// </summary>
        public void Reset()
        {
            // Copied to a local so the null check and the flag read use the same settings object.
            mLoggingSettings loggingSettingsLocal = this._loggingSettings;
            if (loggingSettingsLocal != null && loggingSettingsLocal.EnableTracing)
            {
                string message;

                if (this._loggingSettings.AddStackTrace)
                {
                    message = String.Format("The client host is on being reset. Callstack: {0}", Environment.StackTrace);
                }
                else
                {
                    message = "The client host is on being reset.";
                }

                mLogging.LogToFile(message, this._loggingSettings.LogFilePath, mLogLevel.Tracing, MethodBase.GetCurrentMethod().Name);
            }


            // The proxy is closed and the ping and dead state cleared, so the next GetHost
            // measures this host again.
            CloseProxy();
            m_nPing = -1; // not measured already
            m_bIsDead = false;
            _gcErrorMessage = null;
        }

        /// <summary>
        /// Get KsmsQueryProxy object, the proxy establishes a proxy to the KSMS if it does not already exist.
        /// Use the proxy channel to make a link to the KSMS database
        /// </summary>
        /// <returns>
        /// KsmsQueryProxy object to project management service KSMS
        /// </returns>
        public KsmsQueryProxy GetProxy()
        {
            // Using proxy stored in member variable
            if (m_pCachedProxy != null)
            {
                CommunicationState tmpState = m_pCachedProxy.State;
                // Created, Closed or Faulted proxies are closed (a faulted one aborted) and
                // replaced. Opening or Closing ones are returned unchanged.
                if (tmpState == CommunicationState.Created
                    || tmpState == CommunicationState.Closed
                    || tmpState == CommunicationState.Faulted)
                {
                    Debug.WriteLine(string.Format("{0} - {1} - GetProxy() - InitProxy() {2} because it is in state: {3}", System.DateTime.Now, NativeMethods.GetCurrentThreadId(), m_pCachedProxy.ProxyGuid, m_pCachedProxy.State));
                    CloseProxy();
                    InitProxy();
                }
            }
            // Create new proxy
            else
            {
                Debug.WriteLine(string.Format("{0} - {1} - GetProxy() - InitProxy(). It has not initialized until now.", System.DateTime.Now, NativeMethods.GetCurrentThreadId()));
                InitProxy();
            }
            return m_pCachedProxy;
        }

        /// <summary>
        /// Sets the credentials for a given server
        /// </summary>
        /// <param name="credentials"></param>
        public void SetCredentials(NetworkCredential credentials)
        {
            this.mCredentials = credentials;
        }

        /// <summary>
        /// Gets the credentials for a given server
        /// </summary>
        /// <returns></returns>
        public NetworkCredential GetCredentials()
        {
            return this.mCredentials;
        }

        public void Demote()
        {
            mLoggingSettings loggingSettingsLocal = this._loggingSettings;
            if (loggingSettingsLocal != null && loggingSettingsLocal.EnableTracing)
            {
                string message;

                if (this._loggingSettings.AddStackTrace)
                {
                    message = String.Format("The client host is on being demoted. Callstack: {0}", Environment.StackTrace);
                }
                else
                {
                    message = "The client host is on being demoted.";
                }

                mLogging.LogToFile(message, this._loggingSettings.LogFilePath, mLogLevel.Tracing, MethodBase.GetCurrentMethod().Name);
            }
            // The ping is kept, so once Reset revives the host it is not measured again until its
            // ping is reset.
            CloseProxy();
            m_bIsDead = true;
        }
    }

    // end class Host
}
//end namespace
