/*
 * Keeps the static API_Table in step with the APOGEE unit and passes on what the screens ask of
 * it. Each frame, Update first reads the unit's status into the table, which also moves a firmware
 * update along. Then, if the unit is online, it acts on the restart, reset, camera and firmware
 * requests that the screens left in the table. Every command sent is written as a line to this
 * session's Apogee log.
 */
using System;
using System.IO;
using UnityEngine;
using Assets.Scripts;

namespace Apogee.Comms
{
    //The link to the APOGEE unit: keeps API_Table in step with the unit and sends it what the screens ask for
    public class ApogeeComms : MonoBehaviour
    {
        /// <summary>
        /// Set once, when the class is first used, from persistentDataPath at that moment. So
        /// companyName and productName must already be set by then.
        /// </summary>
        public static DirectoryInfo primaryLogDirectory = new DirectoryInfo(Path.Combine(Application.persistentDataPath, "Logs"));
        public static string sVSLogFilePath = "VSDashboardLogs";
        public static string sApogeeLogFilePath = "ApogeeLogs";
        public static string sSubmittedLogsFilePath = "SubmittedLogs";

        private string sApogeeLogName;
        private bool bMicSent;          //Camera state last sent to or read from the unit

        //Open the Apogee log and connect to the unit
        void Awake()
        {
            SetupApogeeLogs();
            sApogeeLogName = "Apogee_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
            // Starting from the table's value means the first Update sends nothing unless a screen
            // has changed bMic_Online.
            bMicSent = API_Table.bMic_Online;
            ReadUnit();
        }

        //Follow the unit, and send it the requests in API_Table
        void Update()
        {
            ReadUnit();
            // While the unit is offline, requests wait in API_Table and are acted on once it is
            // back.
            if (!API_Table.bSystemOnline)
                return;

            if (API_Table.bRestartApogee)
            {
                // The flag is cleared first, so a request leads to only one reboot.
                API_Table.bRestartApogee = false;
                Send("Reboot");
                ApogeeUnit.Reboot();
            }

            if (API_Table.resetToDefaults == API_Table.eResettingToDefaults.REQUESTED)
            {
                Send("ResetToDefaults");
                API_Table.resetToDefaults = ApogeeUnit.ResetToDefaults() ? API_Table.eResettingToDefaults.SUCCEEDED : API_Table.eResettingToDefaults.FAILED;
            }

            // Sends only when a screen has changed bMic_Online since the last frame. The next line
            // then copies the unit's camera state back into the table, so a reset to defaults made
            // just above shows up in this same frame.
            if (API_Table.bMic_Online != bMicSent && Send("Camera " + (API_Table.bMic_Online ? "ON" : "OFF")))
                ApogeeUnit.bCamera = API_Table.bMic_Online;
            API_Table.bMic_Online = bMicSent = ApogeeUnit.bCamera;

            UpdateFirmware();
        }

        //Read the unit's status into API_Table
        private void ReadUnit()
        {
            // When the unit is unplugged, only bSystemOnline changes; every other field keeps its
            // last value.
            API_Table.bSystemOnline = ApogeeUnit.bPluggedIn;
            if (!API_Table.bSystemOnline)
                return;

            ApogeeUnit.Poll();
            API_Table.sDeviceSerial = ApogeeUnit.sSerial;
            API_Table.sFirmwareVer = ApogeeUnit.sFirmwareVer;
            API_Table.bFan1_FailWarning = ApogeeUnit.bFan1_FailWarning;
            API_Table.bFan2_FailWarning = ApogeeUnit.bFan2_FailWarning;
            API_Table.bTempA_Warning = ApogeeUnit.bTempA_Warning;
            API_Table.bTempB_Warning = ApogeeUnit.bTempB_Warning;
            API_Table.bSoftwareFailure = ApogeeUnit.bSoftwareFailure;
            API_Table.bBallCamera_Init = ApogeeUnit.bBallCamera_Init;
            API_Table.bClubCamera_Init = ApogeeUnit.bClubCamera_Init;
            API_Table.bDualTee = ApogeeUnit.bDualTee;
            API_Table.bLeftFan1_FailWarning = ApogeeUnit.bLeftFan1_FailWarning;
            API_Table.bLeftFan2_FailWarning = ApogeeUnit.bLeftFan2_FailWarning;
            API_Table.bLeftTempA_Warning = ApogeeUnit.bLeftTempA_Warning;
            API_Table.bLeftTempB_Warning = ApogeeUnit.bLeftTempB_Warning;
            API_Table.bLeftBallCamera_Init = ApogeeUnit.bLeftBallCamera_Init;
            API_Table.bLeftClubCamera_Init = ApogeeUnit.bLeftClubCamera_Init;
        }

        //Send a finished download to the unit, then follow its verifying and installing
        private void UpdateFirmware()
        {
            Product apogee = API_Table.Apogee;
            if (apogee.State == ProgramState.Downloaded)
            {
                // This is the file that the download left in the version's folder.
                string sFile = Path.Combine(apogee.LocalFolder, apogee.ExeName);
                Send("Firmware " + sFile);
                if (ApogeeUnit.SendFirmware(sFile))
                {
                    apogee.State = ProgramState.Verifying;
                    API_Table.bUpdateInProgress = true;
                    API_Table.bUpdateComplete = false;
                }
                else
                {
                    apogee.State = ProgramState.Error;
                }
            }
            else if (apogee.State == ProgramState.Verifying || apogee.State == ProgramState.Installing)
            {
                if (ApogeeUnit.sUpdateState == "Installing")
                    apogee.State = ProgramState.Installing;

                // The state stays Installing after this point, so the check on bUpdateComplete
                // makes these flags get set only once.
                if (ApogeeUnit.sUpdateState == "Installed" && !API_Table.bUpdateComplete)
                {
                    API_Table.bUpdateComplete = true;
                    API_Table.bUpdateRestartApogee = true;
                }
            }
        }

        //Write a command for the unit to the Apogee log; false while the unit is offline
        private bool Send(string sCommand)
        {
            if (!API_Table.bSystemOnline)
                return false;
            // The folder must already exist; Awake makes it through SetupApogeeLogs.
            File.AppendAllText(Path.Combine(primaryLogDirectory.FullName, sApogeeLogFilePath, sApogeeLogName), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " Sent: " + sCommand + Environment.NewLine);
            return true;
        }

        //Make the log folders
        public static void SetupApogeeLogs()
        {
            // Create and CreateSubdirectory do nothing for folders that already exist. That is why
            // the dashboard log's Awake can call this as well.
            primaryLogDirectory.Create();
            primaryLogDirectory.CreateSubdirectory(sVSLogFilePath);
            primaryLogDirectory.CreateSubdirectory(sApogeeLogFilePath);
            primaryLogDirectory.CreateSubdirectory(sSubmittedLogsFilePath);
        }

        //File name of this run's Apogee log
        public string GetApogeeLogName()
        {
            return sApogeeLogName;
        }

        //Disarm the unit
        public void Disarm()
        {
            if (Send("Disarm"))
                ApogeeUnit.bArmed = false;
        }

        //Set the unit right or left handed
        public void SendHandedness(bool bRightHanded)
        {
            if (Send("Handedness " + (bRightHanded ? "RIGHT" : "LEFT")))
                ApogeeUnit.bRightHanded = bRightHanded;
        }
    }
}
