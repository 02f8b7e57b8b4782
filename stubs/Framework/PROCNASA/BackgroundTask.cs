// Stand-in for the host platform's LORVAVEX.PROCNASA.BackgroundTask: progress reporting from a
// background job to whoever listens, and the host's log.
using System;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace LORVAVEX.PROCNASA.BackgroundTask
{
    /// <summary>Avance de un proceso en segundo plano.</summary>
    public class CLS_BackgroundResponseInfo
    {
        public string StepCustom { get; set; }
        public string MssgGral { get; set; }
        public string MssgDet { get; set; }
        public string MssgError { get; set; }
        public string StrValue { get; set; }
        public int IntValue { get; set; }
        public bool BoolValue { get; set; }
        public DataRow Obj { get; set; }
    }

    /// <summary>Canal entre un proceso en segundo plano y quien lo sigue.</summary>
    public class CLS_BackgroundCallBack
    {
        /// <summary>Se dispara con cada avance que el proceso reporta.</summary>
        public event Action<CLS_BackgroundResponseInfo> BackgroundEvent;

        /// <summary>Verdadero cuando quien sigue el proceso pidio cancelarlo.</summary>
        public bool CancellationPending { get; set; }

        public void FireEvent(CLS_BackgroundResponseInfo response)
        {
            BackgroundEvent?.Invoke(response);
        }
    }

    /// <summary>Bitacora del host.</summary>
    public static class CLS_EventLog
    {
        public static string LogFile = Path.Combine(Path.GetTempPath(), "HostFramework.log");

        public static void AppendToLogFile(string text)
        {
            File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
        }

        public static void WriteToEventLog(string source, string message, EventLogEntryType type, string log)
        {
            AppendToLogFile(string.Format("[{0}] {1} {2}: {3}", log, type, source, message));
        }
    }
}
