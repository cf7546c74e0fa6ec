/*
 * Checks one fresh start with a hide-intro setting: the install location file, the loaded
 * settings, the EntryPoint components, which objects exist, and that the unit is disarmed with the
 * disarm command in the unit log.
 */
using System.IO;
using Apogee.Comms;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VSDashboardLogs;
using Xunit;
using static Program;

public class StartTests
{
    [Fact]
    public void StartWritesTheInstallLocationLoadsTheSettingsKeepsEntryPointAndDisarms()
    {
        if (RunFresh(this)) return;
        Start("{\"bHideIntroVideo\": true}");

        // The location file holds the application's data path under its "Location" key.
        Assert.Equal(Application.dataPath, (string)JObject.Parse(File.ReadAllText(Path.Combine(sDataPath, "AIDLocationData.json")))["Location"]);
        Assert.True(AIDSettings.bHideIntroVideo);
        GameObject entryPoint = GameObject.Find("EntryPoint");
        Assert.NotNull(entryPoint.GetComponent<ApogeeComms>());
        Assert.NotNull(entryPoint.GetComponent<VSDashboardLogging>());
        Assert.Null(GameObject.Find("SplashVideo"));
        Assert.NotNull(GameObject.Find("NavigationFunctions"));
        Assert.False(ApogeeUnit.bArmed);
        string sApogeeLog = Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sApogeeLogFilePath, entryPoint.GetComponent<ApogeeComms>().GetApogeeLogName());
        Assert.Contains("Sent: Disarm", File.ReadAllText(sApogeeLog));
    }
}
