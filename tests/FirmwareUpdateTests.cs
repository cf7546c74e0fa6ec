/*
 * Tests the firmware update dialog against a folder used as a file-URI update server, by writing a
 * settings file that points sFirmwareServerPath at it before the dashboard starts. Each test
 * drives the dashboard by commands and reads back component text, dialog visibility and the static
 * state of API_Table and ApogeeUnit. Background work is awaited with Until, which steps frames for
 * up to 20 seconds, while timed steps go through wait commands. The tests cover the apply path
 * from download to completion, and the branches for no manifest or no network, pause, unknown
 * current firmware, a refused file, a verify timeout and a forced update.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using UnityEngine.UI;
using Xunit;
using static Program;

//The firmware update from the update server's folder (stubs/apogee_fw) to the unit
public class FirmwareUpdateTests
{
    static string Settings(string sServerFolder) => "{\"sFirmwareServerPath\": \"" + new Uri(sServerFolder).AbsoluteUri + "\"}";

    /// <summary>
    /// Returns the option texts in dropdown order, so the assertions check the order as well as the
    /// contents.
    /// </summary>
    static string[] Versions() => Get<Dropdown>("FirmwareVersionsDropdown").options.Select(o => o.text).ToArray();

    [Fact]
    public void ApplyDownloadsTheVersionTheUnitInstallsItRebootsAndRunsIt()
    {
        // In the default load context this runs the same method again in a fresh context and
        // returns true, so the outer run stops here; the inner run gets false and goes on with a
        // fresh set of statics.
        if (RunFresh(this)) return;
        Start(Settings(sServer));
        Do("Tools FirmwareUpdate");
        // The stub folder's versions are expected newest first, and the description compares the
        // unit's current 1.9.0 with the latest 2.0.0.
        Assert.Equal(new[] { "2.0.0", "1.9.0", "1.8.0" }, Versions());
        Assert.Equal("Current Firmware: 1.9.0\nLatest Firmware: 2.0.0", Get<Text>("FW_Update_Test_Description").text);

        Do("FirmwareUpdate DownloadFW");
        Until(() => IsOpen("LoaderTitle"));
        Assert.Equal("Verifying and applying firmware", Get<Text>("LoaderTitle").text);
        // The downloaded file already sits under the data path, in a folder named for the version,
        // once the verify loader shows.
        Assert.True(File.Exists(Path.Combine(sDataPath, "AID/Products/Apogee/2.0.0/QualeLinApogee.exe")));
        Until(() => Get<Text>("LoaderTitle").text == "REBOOTING APOGEE HARDWARE");
        // The two waits add up to 61: 29 seconds remain after the first 30, and the further 31
        // pass the end of the countdown.
        Do("wait 30");
        Assert.Equal("29", Get<Text>("FirmwareUpdate/RebootTimerText").text);
        Do("wait 31");
        Assert.True(IsOpen("Confirmation"));
        Assert.Equal("FIRMWARE UPDATE COMPLETE!", Get<Text>("Confirmation").text);
        Assert.False(IsOpen("FirmwareUpdate"));
        // The unit now reports the installed version, and reopening the dialog shows it as
        // current.
        Assert.Equal("2.0.0", ApogeeUnit.sFirmwareVer);

        Do("Tools FirmwareUpdate");
        Assert.StartsWith("Current Firmware: 2.0.0", Get<Text>("FW_Update_Test_Description").text);
    }

    [Fact]
    public void WithNoManifestOrNoNetworkTheListIsNAAndApplyIsDisabled()
    {
        if (RunFresh(this)) return;
        // An empty temporary folder has no manifest, so the list falls back to the single entry
        // "N/A" and apply stays disabled.
        Start(Settings(Directory.CreateTempSubdirectory("no_manifest").FullName));
        Do("Tools FirmwareUpdate");
        Assert.Equal(new[] { "N/A" }, Versions());
        Assert.False(Get<Button>("ApplyFirmwareButton").interactable);

        // The server is set to the working stub folder, but with reachability forced to
        // NotReachable the list is still "N/A".
        Do("close FirmwareUpdate", "AIDSettings sFirmwareServerPath " + new Uri(sServer).AbsoluteUri, "Application internetReachability NotReachable", "Tools FirmwareUpdate");
        Assert.Equal(new[] { "N/A" }, Versions());
        Assert.False(Get<Button>("ApplyFirmwareButton").interactable);

        // Only reachability changes, back to a local network, and that alone makes apply
        // interactable again.
        Do("close FirmwareUpdate", "Application internetReachability ReachableViaLocalAreaNetwork", "Tools FirmwareUpdate");
        Assert.True(Get<Button>("ApplyFirmwareButton").interactable);
    }

    [Fact]
    public void ApplyWhileDownloadingPausesAndApplyAgainStartsAnew()
    {
        if (RunFresh(this)) return;
        Start(Settings(sServer));
        Do("Tools FirmwareUpdate");
        FirmwareUpdate firmwareUpdate = Get<FirmwareUpdate>("FirmwareUpdate");
        // The second call comes while the first download is still running, and it leaves the
        // program Paused rather than starting a second download.
        firmwareUpdate.DownloadFW();
        firmwareUpdate.DownloadFW();
        Assert.Equal(ProgramState.Paused, API_Table.Apogee.State);
        // The real sleep and a one-second wait give any background download time to run; the state
        // still being Paused shows that it did not resume.
        System.Threading.Thread.Sleep(200);
        Do("wait 1");
        Assert.Equal(ProgramState.Paused, API_Table.Apogee.State);

        // A third apply starts again, and the unit's update state leaves "Idle".
        Do("FirmwareUpdate DownloadFW");
        Until(() => ApogeeUnit.sUpdateState != "Idle");
    }

    [Fact]
    public void WithTheCurrentFirmwareUnknownApplyAsksBeforeOverwriting()
    {
        if (RunFresh(this)) return;
        // This is set before Start, so the unit is unplugged from launch and the current firmware
        // is unknown; apply then asks before overwriting.
        ApogeeUnit.bPluggedIn = false;
        Start(Settings(sServer));
        Do("Tools FirmwareUpdate", "FirmwareUpdate DownloadFW");
        Assert.True(IsOpen("ConfirmFWOverwriteDialog"));
        Do("FirmwareUpdate CancelOverrideUnknownCurrentFW");
        Assert.False(IsOpen("ConfirmFWOverwriteDialog"));
        // Cancelling closes the dialog and downloads nothing.
        Assert.Equal(ProgramState.NotDownloaded, API_Table.Apogee.State);

        Do("FirmwareUpdate DownloadFW", "FirmwareUpdate OverrideUnknownCurrentFW");
        Assert.False(IsOpen("ConfirmFWOverwriteDialog"));
        Until(() => API_Table.Apogee.State == ProgramState.Downloaded);
    }

    [Fact]
    public void AFileTheUnitRefusesEndsInError()
    {
        if (RunFresh(this)) return;
        // The bad server copies both manifests from the stub folder, but its firmware file is
        // empty, so the unit refuses it.
        string sBadServer = Directory.CreateTempSubdirectory("bad_server").FullName;
        Directory.CreateDirectory(Path.Combine(sBadServer, "2.0.0"));
        File.Copy(Path.Combine(sServer, "ApogeeVersions.manifest"), Path.Combine(sBadServer, "ApogeeVersions.manifest"));
        File.Copy(Path.Combine(sServer, "2.0.0", "Apogee.manifest"), Path.Combine(sBadServer, "2.0.0", "Apogee.manifest"));
        File.WriteAllText(Path.Combine(sBadServer, "2.0.0", "QualeLinApogee.exe"), "");
        Start(Settings(sBadServer));
        Do("Tools FirmwareUpdate", "FirmwareUpdate DownloadFW");
        Until(() => API_Table.Apogee.State == ProgramState.Error);
        Do("wait 1");
        Assert.False(IsOpen("LoaderTitle"));
        // After the error the loader is closed and the unit keeps its old version.
        Assert.Equal("1.9.0", ApogeeUnit.sFirmwareVer);
    }

    [Fact]
    public void AUnitStillVerifyingPastTheTimeoutEndsInErrorLaterOnADualTeeUnit()
    {
        if (RunFresh(this)) return;
        // A very large number of polls per step keeps the unit verifying, so the timeout is what
        // ends it: still Verifying after 300 seconds, Error by 310.
        ApogeeUnit.iPollsPerStep = 1000000;
        Start(Settings(sServer));
        Do("Tools FirmwareUpdate", "FirmwareUpdate DownloadFW");
        Until(() => IsOpen("LoaderTitle"));
        Do("wait 300");
        Assert.Equal(ProgramState.Verifying, API_Table.Apogee.State);
        Do("wait 10");
        Assert.Equal(ProgramState.Error, API_Table.Apogee.State);
        Assert.False(IsOpen("LoaderTitle"));

        // On a dual-tee unit the same setup is still Verifying at 310 seconds and is in Error by
        // 460, so the timeout is longer.
        Do("close FirmwareUpdate", "ApogeeUnit bDualTee true", "Tools FirmwareUpdate", "FirmwareUpdate DownloadFW");
        Until(() => IsOpen("LoaderTitle"));
        Do("wait 310");
        Assert.Equal(ProgramState.Verifying, API_Table.Apogee.State);
        Do("wait 150");
        Assert.Equal(ProgramState.Error, API_Table.Apogee.State);
    }

    [Fact]
    public void AForcedUpdateStartsTheLatestVersionForAIDAsTheDialogOpens()
    {
        if (RunFresh(this)) return;
        Start(Settings(sServer));
        // With the latest version for AID set to 1.8.0 and the forced flag on, just opening the
        // dialog selects 1.8.0 and starts the update, with no DownloadFW command.
        Do("API_Table avLatestAPOGEEForAID {\"Version\": \"1.8.0\"}", "API_Table bForcedFWUpdate true", "Tools FirmwareUpdate");
        Assert.Equal("1.8.0", API_Table.Apogee.Version);
        Until(() => ApogeeUnit.sUpdateState != "Idle");
    }
}
