/*
 * Runs the intro video panel. Each time it is enabled it logs the event and sets the "hide intro
 * video" toggle from the saved settings. Dismiss saves the toggle's value and raises
 * API_Table.bCloseIntroVideo so that other code can close the panel.
 */
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;


public class IntroVideo : MonoBehaviour {
    public GameObject btnDismiss;
    public GameObject toggleHideIntroVideo;
    private VSDashboardLogs.VSDashboardLogging VSLogs;
    private float fDeltaTimeSeconds;
    private float fCurrentTimeSeconds;
    private float fLastTimeSeconds;
    
    void Start()
    {
        
	}

    void OnEnable()
    {
        GameObject EntryPointGO = GameObject.Find("EntryPoint");
        // The logger is cached after the first enable, but the EntryPoint object is looked up
        // again on every enable.
        if (VSLogs == null)
            VSLogs = EntryPointGO.GetComponent<VSDashboardLogs.VSDashboardLogging>();
        VSLogs.Log(VSDashboardLogs.VSDashboardLogging.eSeverity.eInformation, "IntroVideoEnabled", false, false);
        toggleHideIntroVideo.GetComponent<Toggle>().isOn = AIDSettings.bHideIntroVideo;
        return;
    }

    // Update is called once per frame
    void Update ()
    {
        fLastTimeSeconds = fCurrentTimeSeconds;
        fCurrentTimeSeconds = Time.time;
        fDeltaTimeSeconds = fCurrentTimeSeconds - fLastTimeSeconds;
    }

    public void Dismiss()
    {
        // Settings are saved before the close flag is raised, so the user's choice is already on
        // disk when the panel goes away.
        AIDSettings.bHideIntroVideo = toggleHideIntroVideo.GetComponent<Toggle>().isOn;
        AIDSettings.SaveSettingsFile();
        API_Table.bCloseIntroVideo = true;
    }
}
