using System;
using System.IO;
using UnityEngine;
using Apogee.Comms;

namespace VSDashboardLogs
{
    //The dashboard's log: a file a session in primaryLogDirectory/sVSLogFilePath
    public class VSDashboardLogging : MonoBehaviour
    {
        public enum eSeverity { eInformation, eWarning, eError }

        private string sLogName;

        /// <summary>
        /// Valid only after Awake: before it sLogName is null and Path.Combine throws.
        /// </summary>
        private string sLogFile => Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sVSLogFilePath, sLogName);

        //Make the log folders and name this session's log
        void Awake()
        {
            // Makes the folders itself, so logging does not rely on ApogeeComms having woken
            // first.
            ApogeeComms.SetupApogeeLogs();
            sLogName = "VSDashboard_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
        }

        //Append a line to the log, also to the console with bDebugLog
        public void Log(eSeverity severity, string sMessage, bool bDebugLog, bool bSkipTimestamp)
        {
            string sLine = (bSkipTimestamp ? "" : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ")) + severity + ": " + sMessage;
            File.AppendAllText(sLogFile, sLine + Environment.NewLine);
            if (bDebugLog)
                Debug.Log(sLine);
        }

        //File name of this run's dashboard log
        public string GetCurrentVSDashboardLogName()
        {
            return sLogName;
        }

        //Everything written to this run's dashboard log
        public string GetCurrentVSDsahboardLogContents()
        {
            // Empty before the first line, since only Log creates the file.
            return File.Exists(sLogFile) ? File.ReadAllText(sLogFile) : "";
        }
    }
}
