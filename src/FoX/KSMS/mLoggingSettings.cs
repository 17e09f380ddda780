/*
 * Holds the switches that Hosts and Host check before calling mLogging.LogToFile; a new instance
 * has every switch off, so nothing is logged until a caller sets them.
 */
using System;
using System.Security.Cryptography;

namespace FoX.KSMS
{
    public class mLoggingSettings : IDisposable
    {
        public string LogFilePath;
        public bool LogKsmsConnectionError;
        public bool LogKsmsConnectionSearchTime;
        public bool EnableTracing;
        /// <summary>
        /// Read only when EnableTracing is set; it adds the call stack to the Reset and Demote
        /// trace messages.
        /// </summary>
        public bool AddStackTrace;

        public mLoggingSettings()
        {
            this.LogFilePath = null;
            this.LogKsmsConnectionError = false;
            this.LogKsmsConnectionSearchTime = false;
            this.EnableTracing = false;
            this.AddStackTrace = false;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
