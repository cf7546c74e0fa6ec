/*
 * Keeps the program's shared state in static fields, so every script reads and writes the same
 * values without holding a reference to any object. The fields fall into the unit's reported
 * status, requests waiting to go to the unit, firmware versions and update progress, and flags
 * that open or close screens and dialogs. Each initial value is set when the class is first used.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;

//Global state table shared by the dashboard's screens and ApogeeComms, which keeps it in step with the unit
public class API_Table
{
    public class ApogeeVersion
    {
        public string Version;
        public bool EnabledProd;
        public bool EnabledQA;
    }

    public enum eResettingToDefaults { NOT_SET, REQUESTED, SUCCEEDED, FAILED }

    //Unit status, read from the unit by ApogeeComms every frame
    public static bool bSystemOnline = false;
    public static string sDeviceSerial = "";
    public static string sFirmwareVer = "N/A";
    public static bool bFan1_FailWarning, bFan2_FailWarning, bTempA_Warning, bTempB_Warning, bSoftwareFailure;
    public static bool bBallCamera_Init, bClubCamera_Init;
    public static bool bDualTee;
    public static bool bLeftFan1_FailWarning, bLeftFan2_FailWarning, bLeftTempA_Warning, bLeftTempB_Warning;
    public static bool bLeftBallCamera_Init, bLeftClubCamera_Init;

    //Requests from the screens, sent to the unit by ApogeeComms
    public static bool bRightHanded = true;
    public static bool bMic_Online = true;
    public static bool bRestartApogee = false;
    public static eResettingToDefaults resetToDefaults = eResettingToDefaults.NOT_SET;
    public static bool bTestApogeeWiFi = false;

    //Firmware update
    public static Product Apogee = new Product();
    /// <summary>
    /// Copied once, when the class is first used, and not read from Application again.
    /// </summary>
    public static string LocalPath = Application.persistentDataPath;
    /// <summary>
    /// These four lists start empty rather than null, so they can be enumerated before any version
    /// is added.
    /// </summary>
    public static List<ApogeeVersion> prodApogeeVersions = new List<ApogeeVersion>();
    public static List<ApogeeVersion> QAApogeeVersions = new List<ApogeeVersion>();
    public static List<string> stringApogeeVersionsProdList = new List<string>();
    public static List<string> stringApogeeVersionsQAList = new List<string>();
    public static string sLatestFWVersionProd = "N/A";
    public static string sLatestFWVersionQA = "N/A";
    /// <summary>
    /// These stay null until assigned, unlike the version strings, which start at N/A.
    /// </summary>
    public static ApogeeVersion avLatestFWVersionProd, avLatestFWVersionQA, avLatestAPOGEEForAID;
    public static string sSelectedFirmware = "N/A";
    public static bool bForcedFWUpdate, bFirmwareUpdateAvailable, bFWUpdateJustFinished, bFirmwareDowngradePossiblyHappened;
    public static bool bUpdateInProgress, bUpdateComplete, bUpdateFailed, bUpdateRestartApogee;

    //Screens and dialogs
    public static bool bCloseIntroVideo = false;
    public static bool bInCalibration = false;
    public static string sFailDescription = "";
    public static bool bLogsFailed, bIsFetchingLog, bFetchLog;
}
