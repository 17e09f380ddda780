using Galtarix.KSMS;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Galtarix.KSMS
{
    /// <summary>
    /// Appends one line per call to a log file that several processes may share.
    /// </summary>
    public class mLogging
    {
        /// <summary>
        /// This is an application-wide Mutex to let the processes wait in turn to access the log file and write to it.
        /// </summary>
        public static Mutex LogFileAccessMutex = new Mutex(false, "LogFileAccessMutex");

        public static void LogToFile(string message, string filePath, mLogLevel logLevel, string functionName)
        {
            // The caller gets an exception, not a lost line, when the file stays locked for 10 s.
            if (!LogFileAccessMutex.WaitOne(10000))
            {
                //After 10s waiting the mutex was not released. Abort debugging and throw an exception.
                throw new Exception(
                                    String.Format("Failed to get an access to the log file {0}. The mutex was not released within the time period of 10s.",
                                                    filePath
                                                 ));
            }

            StreamWriter writer = null;
            try
            {
                string delimiter = ";";
                writer = new StreamWriter(filePath, true, Encoding.UTF8, 4096);
                StringBuilder sb = new StringBuilder();
                // Each line is date_minute;process id;level;function;message. The message is not
                // escaped, so a ';' in it adds fields.
                sb.Append(DateTime.Now.ToString("yyyy-MM-dd_HH.mm"));
                sb.Append(delimiter);
                sb.Append(Process.GetCurrentProcess().Id);
                sb.Append(delimiter);
                sb.Append(logLevel);
                sb.Append(delimiter);
                sb.Append(functionName);
                sb.Append(delimiter);
                sb.Append(message);
                writer.WriteLine(sb.ToString());
                writer.Flush();
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                // The mutex is released in finally so a failed write does not block other
                // processes. It must be released on the thread that acquired it.
                LogFileAccessMutex.ReleaseMutex();
            }
        }

    }


}
