/*
 * Tests the screens that do not drive the unit: the intro video, the main menu button, the support
 * log feed, clearing logs and the email form, the toggle switches and the tool tips. Each test
 * reruns itself in a fresh load context and starts with no settings file. It then sends commands
 * and checks text, visibility, sprite names, animator state, the opened URL and files under the
 * log directories. Support logs are seeded on disk so that clearing them has something to remove,
 * and deleting a folder forces the failure path.
 */
using System;
using System.IO;
using System.Linq;
using Apogee.Comms;
using UnityEngine;
using UnityEngine.UI;
using VSDashboardLogs;
using Xunit;
using static Program;

//The screens: intro video, main menu button, support logs and contact, toggle switches, tool tips
public class ScreenTests
{
    [Fact]
    public void IntroVideoLogsItsOpeningAndDismissSavesTheChoiceForTheNextStart()
    {
        if (RunFresh(this)) return;
        Start();
        // Start has already written the intro video entry to the current dashboard log.
        Assert.Contains("IntroVideoEnabled", GameObject.Find("EntryPoint").GetComponent<VSDashboardLogging>().GetCurrentVSDsahboardLogContents());
        Assert.False(Get<Toggle>("toggleHideIntroVideo").isOn);
        Do("toggleHideIntroVideo isOn true", "IntroVideo Dismiss");
        Assert.False(IsOpen("IntroVideo"));

        // The static is reset before Restart, which keeps the same config directory, so the toggle
        // reading on afterwards must come from the saved settings and not from the static.
        AIDSettings.bHideIntroVideo = false;
        Restart();
        Assert.True(Get<Toggle>("toggleHideIntroVideo").isOn);
    }

    [Fact]
    public void MainMenuButtonPlaysTheCloseAnimationAfterThreeTenthsOfASecond()
    {
        if (RunFresh(this)) return;
        Start();
        Do("MainMenuButton MenuButtonTriggered");
        // Nothing has played right after the trigger; after a 0.125-second wait the close
        // animation has played.
        Assert.Null(Get<Animator>("CloseMenuAnimation").played);
        Do("wait 0.125");
        Assert.Equal("MainMenu_AnimateOut", Get<Animator>("CloseMenuAnimation").played);
    }

    [Fact]
    public void SupportFeedsTheDashboardLogAndClearsOldLogsAfterAsking()
    {
        if (RunFresh(this)) return;
        Start();
        string sVSLogs = Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sVSLogFilePath);
        string sSubmitted = Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sSubmittedLogsFilePath);
        // Seeds an old log, given an old last-write time, and a submitted log package, so that
        // clearing has files to remove.
        string sOldLog = Path.Combine(sVSLogs, "VSDashboard_20200101_000000.log");
        File.WriteAllText(sOldLog, "old");
        File.SetLastWriteTime(sOldLog, new DateTime(2020, 1, 1));
        Directory.CreateDirectory(Path.Combine(sSubmitted, "Package1"));
        File.WriteAllText(Path.Combine(sSubmitted, "Package1", "logs.zip"), "zip");

        // Reopening Support starts the feed: after 4.5 seconds it still shows the fetching text,
        // and half a second later it shows the log contents.
        Do("close Support", "open Support", "wait 4.5");
        Assert.Equal("Fetching Log Feed...", Get<Text>("txtLogFeed").text);
        Do("wait 0.5");
        Assert.Contains("IntroVideoEnabled", Get<Text>("txtLogFeed").text);

        Do("Support ConfirmClearLogs");
        Assert.True(IsOpen("ClearLogConfirmation"));
        // Both cancel and closing the dialog leave the logs on disk.
        Do("Support CancelClearLogs", "Support ConfirmClearLogs", "Support CloseConfirmationDialog");
        Assert.False(IsOpen("ClearLogConfirmation"));
        Assert.True(File.Exists(sOldLog));

        Do("Support ConfirmClearLogs", "Support ClearLogs", "wait 1");
        // After a confirmed clear, only the current dashboard log is left, the unit log folder and
        // the submitted folder are empty, and a success box shows.
        Assert.Equal(new[] { GameObject.Find("EntryPoint").GetComponent<VSDashboardLogging>().GetCurrentVSDashboardLogName() }, Directory.GetFiles(sVSLogs).Select(Path.GetFileName));
        Assert.Empty(Directory.GetFiles(Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sApogeeLogFilePath)));
        Assert.Empty(Directory.GetFileSystemEntries(sSubmitted));
        Assert.True(IsOpen("BaseConfirmBox"));
        Assert.Equal("Logs successfully cleared", Get<Text>("BaseConfirmBox").text);

        // With the submitted folder gone, the next clear reports a failure.
        Directory.Delete(sSubmitted);
        Do("Support CloseConfirmationDialog", "Support ClearLogs", "wait 1");
        Assert.Equal("Failed to clear logs", Get<Text>("BaseConfirmBox").text);
    }

    [Fact]
    public void SupportEmailFormOpensCancelsAndSendsAndTheSupportPageOpens()
    {
        if (RunFresh(this)) return;
        Start();
        Do("Support SubmitToQualelin");
        Assert.True(IsOpen("EmailForm"));
        Do("Support CancelEmail");
        Assert.False(IsOpen("EmailForm"));
        // With bLoading set, sending shows the loader over the still-open form, and the loader is
        // gone after 3 seconds.
        Do("NavigationFunctions bLoading true", "Support SendEmail");
        Assert.True(IsOpen("EmailForm"));
        Assert.True(IsOpen("LoaderTitle"));
        Do("wait 3");
        Assert.False(IsOpen("LoaderTitle"));

        Do("Support OpenSupportURL");
        Assert.Equal("https://support.example/pages/support/", Application.openedURL);

        // Setting the failure flag closes the form and shows the failure box in its place.
        Do("API_Table bLogsFailed true");
        Assert.False(IsOpen("EmailForm"));
        Assert.True(IsOpen("BaseConfirmBox"));
        Assert.Equal("Failed to collect logs to send", Get<Text>("BaseConfirmBox").text);
    }

    [Fact]
    public void ToggleSwitchBackgroundsAndStatusFollowTheirToggles()
    {
        if (RunFresh(this)) return;
        Start();
        // Both switches follow their own toggle: off gives BackgroundOff and the status text
        // "Off", on gives BackgroundOn and "Auto".
        Do("ToggleSwitch/ThisToggle isOn false", "ToggleSwitchPrefab/ThisToggle isOn false");
        Assert.Equal("BackgroundOff", Get<Image>("ToggleSwitch/Background").sprite.name);
        Assert.Equal("Off", Get<Text>("txtStatus").text);
        Assert.Equal("BackgroundOff", Get<Image>("ToggleSwitchPrefab/Background").sprite.name);

        Do("ToggleSwitch/ThisToggle isOn true", "ToggleSwitchPrefab/ThisToggle isOn true");
        Assert.Equal("BackgroundOn", Get<Image>("ToggleSwitch/Background").sprite.name);
        Assert.Equal("Auto", Get<Text>("txtStatus").text);
        Assert.Equal("BackgroundOn", Get<Image>("ToggleSwitchPrefab/Background").sprite.name);
    }

    [Fact]
    public void ToolTipShowsTheQueryButtonsTipSwitchesToTroubleshootingAndCloses()
    {
        if (RunFresh(this)) return;
        Start();
        // Fills the query button's tip fields before activating the tip, so the three texts and
        // the troubleshoot button come from those fields.
        Do("QueryButton szToolTipTitle Fans", "QueryButton szToolTipContents The fans cool the cameras.", "QueryButton szTroubleshootingContents Check the vents.",
            "QueryButton bTroubleshootable true", "NavigationFunctions bToolTipActive true");
        Assert.Equal(new[] { "Fans", "The fans cool the cameras.", "Check the vents." }, new[] { "Title", "ToolTipContents", "TroubleshootingContents" }.Select(s => Get<Text>(s).text));
        Assert.True(IsOpen("TroubleshootButton"));

        // ClickTroubleshoot swaps between the two sections: the title gets a prefix and the button
        // label switches, and a second click restores both.
        Do("ToolTipSystem ClickTroubleshoot");
        Assert.Equal("Troubleshooting: Fans", Get<Text>("Title").text);
        Assert.Equal("Tool Tip", Get<Text>("btnTroubleshoot").text);
        Assert.True(IsOpen("TroubleshootSection"));
        Assert.False(IsOpen("ToolTipSection"));
        Do("ToolTipSystem ClickTroubleshoot");
        Assert.Equal("Fans", Get<Text>("Title").text);
        Assert.True(IsOpen("ToolTipSection"));
        Do("ToolTipSystem CloseToolTip");
        Assert.False(IsOpen("ToolTipSystem"));

        // With bTroubleshootable off, the troubleshoot button stays hidden.
        Do("QueryButton bTroubleshootable false", "NavigationFunctions bToolTipActive true");
        Assert.False(IsOpen("TroubleshootButton"));
        // In the wizard, closing its tool tip closes only the wizard's tip and leaves
        // ToolTipSystem open.
        Do("NavigationFunctions LaunchWizard", "WizardNavigationSystem bWizardToolTipActive true");
        Assert.True(IsOpen("Wizard/ToolTip"));
        Do("ToolTipSystem CloseToolTip");
        Assert.False(IsOpen("Wizard/ToolTip"));
        Assert.True(IsOpen("ToolTipSystem"));
    }
}
