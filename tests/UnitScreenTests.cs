/*
 * Tests the screens that read or drive the unit, through static ApogeeUnit fields set by commands.
 * They cover handedness, IR panels, lighting colours and cursor, the connection panel, the camera
 * toggle, reboot, reset to defaults and the tools menu buttons. Each test reruns itself in a fresh
 * load context and starts without settings. Commands sent to the unit are checked in its log file,
 * and unplugging the unit is the usual way to reach the offline state.
 */
using System.IO;
using System.Linq;
using Apogee.Comms;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

//The screens that read or drive the unit through ApogeeComms: handedness, IR panels, lighting, connection, controls, tools menu
public class UnitScreenTests
{
    /// <summary>
    /// Reads the single file in the unit log folder; Single throws if there is not exactly one
    /// file.
    /// </summary>
    static string ApogeeLog() => File.ReadAllText(Directory.GetFiles(Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sApogeeLogFilePath)).Single());

    [Fact]
    public void HandednessToggleSetsTheUnitLeftOrRightHanded()
    {
        if (RunFresh(this)) return;
        Start();
        // Off on the handedness toggle makes the unit left-handed and switches the background
        // sprite.
        Do("Handedness/ThisToggle isOn false");
        Assert.False(ApogeeUnit.bRightHanded);
        Assert.Equal("BackgroundOff", Get<Image>("Handedness/Background").sprite.name);

        Do("Handedness/ThisToggle isOn true");
        Assert.True(ApogeeUnit.bRightHanded);
        Assert.Equal("BackgroundOn", Get<Image>("Handedness/Background").sprite.name);
    }

    [Fact]
    public void IRPanelsShowTheirStateAndWarnWhileEitherIsOffline()
    {
        if (RunFresh(this)) return;
        Start();
        IRSystem ir = Get<IRSystem>("IRSystem");
        // With both panels online, all the sprites show online and thumbs up, the colours are
        // normal and online, and there is no warning.
        Do("IRSystem bPanel1_Status true", "IRSystem bPanel2_Status true");
        Assert.Equal(new[] { ir.IR_Online, ir.IR_Online, ir.ThumbsUp, ir.ThumbsUp }, new[] { ir.IR_Panel_1.sprite, ir.IR_Panel_2.sprite, ir.IR_Panel1_Status.sprite, ir.IR_Panel2_Status.sprite });
        Assert.Equal(new[] { ir.Normal, ir.Online }, new[] { ir.IR_Panel_2.color, ir.IR_Panel2_Status.color });
        Assert.False(ir.Warning.activeSelf);

        // One panel offline turns only its own sprites and colours to offline and shows the
        // warning; with both offline the warning stays.
        Do("IRSystem bPanel1_Status false");
        Assert.Equal(new[] { ir.IR_Offline, ir.IR_Online, ir.ThumbsDown, ir.ThumbsUp }, new[] { ir.IR_Panel_1.sprite, ir.IR_Panel_2.sprite, ir.IR_Panel1_Status.sprite, ir.IR_Panel2_Status.sprite });
        Assert.Equal(new[] { ir.Offline, ir.Offline }, new[] { ir.IR_Panel_1.color, ir.IR_Panel1_Status.color });
        Assert.True(ir.Warning.activeSelf);

        Do("IRSystem bPanel2_Status false");
        Assert.Equal(ir.IR_Offline, ir.IR_Panel_2.sprite);
        Assert.True(ir.Warning.activeSelf);
    }

    [Fact]
    public void LightingIsOrangeOfflineWhiteHealthyAndRedOnEitherTeesWarningAfterStartUp()
    {
        if (RunFresh(this)) return;
        Start();
        LightingFunctions lighting = Get<LightingFunctions>("Lighting");
        // Reads the logo material's "_Color" entry, which is the third colour compared below.
        Color LogoMaterial() => lighting.ApogeeLogo.GetComponent<Renderer>().material.colors["_Color"];

        // A fan warning right after start still gives white, white and black with the blue cursor;
        // after 4 seconds all three and the cursor are red.
        Do("ApogeeUnit bFan1_FailWarning true");
        Assert.Equal(new[] { lighting.clrWhite, lighting.clrWhite, lighting.clrBlack }, new[] { lighting.Apogee_Logo.color, lighting.Apogee_Line.color, LogoMaterial() });
        Assert.Equal(lighting.Cursor_Blue, Cursor.current);

        Do("wait 4");
        Assert.Equal(new[] { lighting.clrRed, lighting.clrRed, lighting.clrRed }, new[] { lighting.Apogee_Logo.color, lighting.Apogee_Line.color, LogoMaterial() });
        Assert.Equal(lighting.Cursor_Red, Cursor.current);

        // With the warning cleared and the left club camera not initialised, the colours are
        // white, blue and white.
        Do("ApogeeUnit bFan1_FailWarning false", "ApogeeUnit bLeftClubCamera_Init false");
        Assert.Equal(new[] { lighting.clrWhite, lighting.clrBlue, lighting.clrWhite }, new[] { lighting.Apogee_Logo.color, lighting.Apogee_Line.color, LogoMaterial() });

        // Turning on dual tee, with the camera still not initialised, makes the logo red.
        Do("ApogeeUnit bDualTee true");
        Assert.Equal(lighting.clrRed, lighting.Apogee_Logo.color);

        // Unplugged overrides the others: orange logo and material, blue line and the orange
        // cursor.
        Do("ApogeeUnit bPluggedIn false");
        Assert.Equal(new[] { lighting.clrOrange, lighting.clrBlue, lighting.clrOrange }, new[] { lighting.Apogee_Logo.color, lighting.Apogee_Line.color, LogoMaterial() });
        Assert.Equal(lighting.Cursor_Orange, Cursor.current);
    }

    [Fact]
    public void ConnectionShowsTheSerialOrOfflineAndAutodetectSucceedsOnlyOnline()
    {
        if (RunFresh(this)) return;
        Start();
        // Connected, the panel shows the unit's serial; autodetect shows the loader, then after 3
        // seconds the success box with the installation name.
        Assert.Equal("APG-000123", Get<Text>("txtSystemName").text);
        Assert.True(IsOpen("SystemConnected"));
        Do("SystemConnection TestAutoconnect");
        Assert.Equal("Auto Detecting APOGEE", Get<Text>("LoaderTitle").text);
        Do("wait 3");
        Assert.True(IsOpen("NavigationFunctions/Success"));
        Assert.Equal("INSTALLATION01", Get<Text>("NavigationFunctions/Success").text);
        Assert.False(IsOpen("LoaderTitle"));

        // Unplugged, the panel shows "Offline." and autodetect ends in the fail box.
        Do("NavigationFunctions bSuccess false", "ApogeeUnit bPluggedIn false");
        Assert.Equal("Offline.", Get<Text>("txtSystemName").text);
        Assert.True(IsOpen("SystemDisconnected"));
        Do("SystemConnection TestAutoconnect", "wait 3");
        Assert.True(IsOpen("NavigationFunctions/Fail"));
        Assert.False(IsOpen("NavigationFunctions/Success"));
    }

    [Fact]
    public void CameraToggleSwitchesTheUnitsCameraFollowsTheUnitAndIsDisabledOffline()
    {
        if (RunFresh(this)) return;
        Start();
        Toggle tglMic = Get<Toggle>("tglMic");
        // The tglMic toggle switches the unit's bCamera.
        Do("SystemControls/tglMic isOn false");
        Assert.False(ApogeeUnit.bCamera);
        Do("SystemControls/tglMic isOn true");
        Assert.True(ApogeeUnit.bCamera);

        // Returning to defaults turns the camera back on and resets the toggle to on at full
        // alpha.
        Do("SystemControls/tglMic isOn false", "Tools ReturnSystemToDefaults");
        Assert.True(ApogeeUnit.bCamera);
        Assert.True(tglMic.isOn);
        Assert.Equal(1f, tglMic.GetComponent<CanvasGroup>().alpha);

        // Unplugging disables the toggle and dims it to alpha 0.25.
        Do("ApogeeUnit bPluggedIn false");
        Assert.False(tglMic.interactable);
        Assert.Equal(0.25f, tglMic.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void RebootAsksFirstThenRebootsTheUnitWithAnEightySecondCountdown()
    {
        if (RunFresh(this)) return;
        Start();
        Do("Tools RebootSystemConfirmation");
        Assert.True(IsOpen("Tools/RebootConfirmation"));
        // Cancelling sends nothing, so the log has no reboot entry.
        Do("Tools CancelReboot");
        Assert.False(IsOpen("Tools/RebootConfirmation"));
        Assert.DoesNotContain("Reboot", ApogeeLog());

        Do("Tools RebootSystemConfirmation", "Tools RebootSystem");
        Assert.Contains("Sent: Reboot", ApogeeLog());
        Assert.Equal("REBOOTING APOGEE HARDWARE", Get<Text>("LoaderTitle").text);
        // The timer reads 79 right away, and the loader stays open through a 79-second wait and
        // closes after one more second, 80 in all.
        Assert.Equal("79", Get<Text>("Tools/RebootTimerText").text);
        Do("wait 79");
        Assert.True(IsOpen("LoaderTitle"));
        Do("wait 1");
        Assert.False(IsOpen("LoaderTitle"));
        Assert.False(IsOpen("Tools/RebootTimer"));
    }

    [Fact]
    public void ResetToDefaultsAsksFirstResetsTheUnitThenLaunchesTheWizardOrShowsTheFailure()
    {
        if (RunFresh(this)) return;
        Start();
        // Starts left-handed so that the reset is seen to restore right-handed.
        Do("Handedness/ThisToggle isOn false", "Tools ResetToDefaultsConfirmation");
        Assert.True(IsOpen("FactoryResetConfirmation"));
        Do("Tools ReturnSystemToDefaults");
        Assert.False(IsOpen("FactoryResetConfirmation"));
        Assert.True(ApogeeUnit.bRightHanded);
        Assert.Equal("RESETTING APOGEE TO DEFAULTS", Get<Text>("LoaderTitle").text);
        // After 5 seconds the reminder and the wizard are open, calibration has begun and the
        // loader is closed.
        Do("wait 5");
        Assert.True(IsOpen("FactoryResetReminder"));
        Assert.True(IsOpen("Wizard"));
        Assert.True(API_Table.bInCalibration);
        Assert.False(IsOpen("LoaderTitle"));

        // With the reset set to fail, the fail box shows the failure text within 0.125 seconds and
        // the loader is closed.
        Do("ApogeeUnit bResetFails true", "Tools ReturnSystemToDefaults", "wait 0.125");
        Assert.False(IsOpen("LoaderTitle"));
        Assert.True(IsOpen("NavigationFunctions/Fail"));
        Assert.Equal("UNIT FAILED TO RESET TO DEFAULTS. PLEASE CONTACT QUALELIN SUPPORT FOR ASSISTANCE.", Get<Text>("NavigationFunctions/Fail").text);
    }

    [Fact]
    public void ToolsButtonsFollowTheConnectionWiFiOnlyInTestModeAndDialogsOpenAndClose()
    {
        if (RunFresh(this)) return;
        Start();
        // Online, reboot is enabled, the offline note is hidden and WiFi is disabled; test mode
        // with the unit unplugged enables WiFi, disables the firmware, reboot and reset buttons,
        // and shows the note.
        Assert.True(Get<Button>("ApogeeRebootButton").interactable);
        Assert.False(IsOpen("OfflineNote"));
        Assert.False(Get<Button>("ConnectToWiFiButton").enabled);
        Do("API_Table bTestApogeeWiFi true", "ApogeeUnit bPluggedIn false");
        Assert.True(Get<Button>("ConnectToWiFiButton").enabled);
        Assert.False(Get<Button>("FirmwareUpdateButton").interactable);
        Assert.False(Get<Button>("ApogeeRebootButton").interactable);
        Assert.False(Get<Button>("ApogeeResetButton").interactable);
        Assert.True(IsOpen("OfflineNote"));

        Do("Tools OpenNameChange");
        Assert.True(IsOpen("ChangeNameDialog"));
        Do("Tools CancelDeviceNameChange", "Tools ConnectToWiFi");
        Assert.False(IsOpen("ChangeNameDialog"));
        Assert.True(IsOpen("ConnectToWiFiDialog"));
        // Closing and reopening Tools hides a WiFi dialog left open.
        Do("close Tools", "open Tools");
        Assert.False(IsOpen("ConnectToWiFiDialog"));
    }
}
