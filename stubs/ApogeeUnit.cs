// Stand-in for the Apogee unit, the launch monitor box that ApogeeComms talks to. One unit at a time, static,
// so that a run or a test can change or unplug it; it keeps its settings and status and takes a firmware file.
using System.IO;

public static class ApogeeUnit
{
    public static bool bPluggedIn = true;
    public static string sSerial = "APG-000123";
    public static string sFirmwareVer = "1.9.0";
    public static bool bArmed = true;
    public static bool bRightHanded = true;
    public static bool bCamera = true;

    //Status flags, healthy by default
    public static bool bFan1_FailWarning, bFan2_FailWarning, bTempA_Warning, bTempB_Warning, bSoftwareFailure;
    public static bool bBallCamera_Init = true, bClubCamera_Init = true;
    public static bool bDualTee;
    public static bool bLeftFan1_FailWarning, bLeftFan2_FailWarning, bLeftTempA_Warning, bLeftTempB_Warning;
    public static bool bLeftBallCamera_Init = true, bLeftClubCamera_Init = true;

    public static bool bResetFails;                 //Makes a reset to defaults fail
    public static int iPollsPerStep = 3;            //Polls that verifying, then installing, a firmware file take
    public static string sUpdateState = "Idle";     //Idle, Verifying, Installing or Installed
    static string sNewFirmware;
    static int iPolls;

    //Restore the default settings; false when it fails
    public static bool ResetToDefaults()
    {
        if (bResetFails)
            return false;
        bRightHanded = true;
        bCamera = true;
        return true;
    }

    //Restart, bringing up an installed firmware
    public static void Reboot()
    {
        if (sUpdateState == "Installed")
            sFirmwareVer = sNewFirmware;
        sUpdateState = "Idle";
    }

    //Take a firmware file, whose text is its version: refused when missing or empty, else verified and installed over the next polls
    public static bool SendFirmware(string sFile)
    {
        if (!File.Exists(sFile) || new FileInfo(sFile).Length == 0)
            return false;
        sNewFirmware = File.ReadAllText(sFile).Trim();
        sUpdateState = "Verifying";
        iPolls = 0;
        return true;
    }

    //A status request, which moves a firmware update on
    public static void Poll()
    {
        iPolls++;
        if (sUpdateState == "Verifying" && iPolls >= iPollsPerStep)
            sUpdateState = "Installing";
        else if (sUpdateState == "Installing" && iPolls >= 2 * iPollsPerStep)
            sUpdateState = "Installed";
    }
}
