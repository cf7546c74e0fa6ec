using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using Newtonsoft.Json;
using Assets.Scripts;
using Apogee.Comms;

/// <summary>
/// Firmware update menu: fetches the version manifest, fills the dropdown and starts or pauses the
/// download. It then follows the Apogee state through Verifying, Installing and Latest, and runs
/// the reboot countdown.
/// </summary>
public class FirmwareUpdate : MonoBehaviour
{
    //Object declarations
    private GameObject EntryPointGO;

    //Object declarations
    public GameObject NavigationFunctionsGO;

    // Variables
    bool bRebooting = false;
    /// <summary>
    /// Must stay equal to the 60 s wait in WaitForReboot. It is reset to 60 after each reboot.
    /// </summary>
    private float fRebootTime = 60.0f;
    /// <summary>
    /// Update acts only when API_Table.Apogee.State differs from this value.
    /// </summary>
    private ProgramState _prevApogeeState;
    public GameObject RebootTimer; 
    public Text RebootTimerText;
    public Text FW_Update_Test_Description;
    public GameObject ConfirmFWOverwriteDialog;
    public GameObject RebootConfirmation;
    public Dropdown FirmwareVersionsDropdown;
    public Button ApplyFirmwareButton;
    /// <summary>
    /// "Loading..." is the marker for an unknown current firmware. Update and DownloadFW compare
    /// against this exact text.
    /// </summary>
    string sCurrentVerison = "Loading...";
    private ApogeeComms apogeeComms;
    /// <summary>
    /// Verify/apply timeout in seconds. OnEnable sets it to 450 for dual tee and 300 otherwise.
    /// </summary>
    float fVerifyTimeoutTime = 300f;
    private bool bReadyToConfirm = false;
    private bool bOverridden;
    private float fTotalWaitForVerifyTime;
    
    // Public Start
    void Start()
    {
        //Find the EntryPoint Game Object and attach to global variable
        EntryPointGO = GameObject.Find("EntryPoint");

        // If APOGEE Comms variable is not assigned to an object, find and assign
        if (apogeeComms == null)
        {
            apogeeComms = EntryPointGO.GetComponent<ApogeeComms>();
        }
    }
    
    void OnEnable()
    {
        bOverridden = false;

        fVerifyTimeoutTime = API_Table.bDualTee == true ? 450f : 300f;

        // A forced update skips the manifest fetch and the dropdown and downloads the latest
        // version for AID at once. The flag is cleared first so this runs once. bOverridden lets
        // DownloadFW proceed even though the current version is still unknown.
        if (API_Table.bForcedFWUpdate == true)
        {
            API_Table.bForcedFWUpdate = false;
            API_Table.sSelectedFirmware = API_Table.avLatestAPOGEEForAID.Version;
            UpdateApogeePaths(API_Table.sSelectedFirmware);
            bOverridden = true;
            DownloadFW();
            return;
        }

        // Grab Apogee versions.  I wouldn't normally put this here, because we may get called multiple times, this will always hit the server, and AID may not always need it.  
        // BUT, since we need it for filtering on QA, or displaying the latest prod firmware value, running this each time we enter the FW Update menu might be beneficial
        GetApogeeVersions();

        // Reset to the marker before CheckFWVersion refreshes it from API_Table.sFirmwareVer.
        sCurrentVerison = "Loading...";
        PopulateFirmwareVersions();
        CheckFWVersion();
    }

    // Update is called once per frame
    private void Update()
    {
        // One-shot request: the flag is cleared before RebootSystem so the reboot starts only
        // once.
        if (API_Table.bUpdateRestartApogee)
        {
            API_Table.bUpdateRestartApogee = false;
            RebootSystem();
        }

        if (bRebooting && fRebootTime > 0.0f)
        {
            fRebootTime -= Time.deltaTime;
            // Shows whole seconds, truncated: 59.7 displays as "59".
            RebootTimerText.text = "" + (int)fRebootTime;
        }

        // If Firmware isn't loading, but was previosuly loading, enable the main menu button and set firmware title to loaded
        if (!API_Table.bSystemOnline && sCurrentVerison == "Loading..." && API_Table.Apogee.Download != null && API_Table.Apogee.Download.LocalVersionExists()) {
            var sFWVersion = API_Table.sFirmwareVer;
            sCurrentVerison = sFWVersion == "N/A" ? "Loading..." : sFWVersion;
            if (FW_Update_Test_Description.text.Contains("Loading..."))
                FW_Update_Test_Description.text = FW_Update_Test_Description.text.Replace("Loading...", sCurrentVerison);
        }

        // If APOGEE state has changed, determine which Firmware loader should be shown
        if (API_Table.Apogee.State != _prevApogeeState)
        {
            // Store the new state first so each transition is handled once.
            _prevApogeeState = API_Table.Apogee.State;

            // If Apogee State is Error, it means that the Apogee module did not verify the firmware file. Close the modal.
            if (API_Table.Apogee.State == ProgramState.Error)
            {
                FirmwareUpdateClose();
            }

            // If APOGEE State is verifying, show the verifying modal.
            if (API_Table.Apogee.State == ProgramState.Verifying)
            {
                NavigationFunctions.sLoaderTitle = "Verifying and applying firmware";
                NavigationFunctions.sLoaderStatus = "DO NOT POWER DOWN APOGEE";
                NavigationFunctions.bLoading = true;

                // Reset before starting the 5 s polling coroutine for this verify phase.
                fTotalWaitForVerifyTime = 0;

                StartCoroutine(CheckTimeoutOfVerifyAndApplyFW());
            }

            if (API_Table.Apogee.State == ProgramState.Installing)
            {
                // Aysnch call had a race condition that could go bad under certain circumstances.
                bReadyToConfirm = true;
            }

            // If APOGEE state is latest, and modal was previously showing verify, complete. 
            if (API_Table.Apogee.State == ProgramState.Latest)
            {
                FirmwareUpdateClose();
                if (bReadyToConfirm)
                {
                    // Show the confirmation modal dismiss
                    NavigationFunctions.sConfirmationTitle = "FIRMWARE UPDATE COMPLETE!";
                    NavigationFunctions.bConfirming = true;
                    bReadyToConfirm = false;
                    API_Table.bFirmwareUpdateAvailable = false;
                    API_Table.bFWUpdateJustFinished = true;

                    // FW downgrade possibly happened
                    API_Table.bFirmwareDowngradePossiblyHappened = true;

                    // Flag Update.cs to close the firmware update modal
                    UpdateSystem.bFirmwareUpdateComplete = true;
                }
            }
        }
    }

    public void RebootSystem()
    {
        RebootConfirmation.SetActive(false);
        
        // Timer to reboot the Nvidia unit after FW Update
        UnityEngine.Debug.Log("Rebooting system after FW Update. Counting down for reboot...");
        // Read elsewhere to issue the restart. This class only runs the countdown.
        API_Table.bRestartApogee = true;
        bRebooting = true;
        RebootTimer.SetActive(true);
        NavigationFunctions.bLoading = true;
        NavigationFunctions.sLoaderTitle = "REBOOTING APOGEE HARDWARE";
        NavigationFunctions.sLoaderStatus = "Please wait...";

        StartCoroutine(WaitForReboot());
    }

    // Wait 60 seconds for the reboot cycle to complete
    public IEnumerator WaitForReboot()
    {
        yield return new WaitForSeconds(60);
        UnityEngine.Debug.Log("60 second REBOOT CYCLE COMPLETE.");
        NavigationFunctions.bLoading = false;
        bRebooting = false;
        RebootTimer.SetActive(false);
        fRebootTime = 60.0f;

        // Marks the product Latest after the countdown only if the update reported completion.
        if (API_Table.bUpdateComplete)
        {
            API_Table.Apogee.State = ProgramState.Latest;
            API_Table.bUpdateInProgress = false;
        }
    }

    /// <summary>
    /// Reschedules itself every 5 s while the state is Verifying or Installing. With a 300 s limit
    /// the check at 305 s is the first where total &gt; limit, so the state becomes Error then. Any
    /// other state resets the counter.
    /// </summary>
    public IEnumerator CheckTimeoutOfVerifyAndApplyFW()
    {
        yield return new WaitForSeconds(5);
        if (API_Table.Apogee.State == ProgramState.Verifying || API_Table.Apogee.State == ProgramState.Installing)
        {
            fTotalWaitForVerifyTime += 5;
            if (fTotalWaitForVerifyTime > fVerifyTimeoutTime)
            {
                API_Table.bUpdateFailed = true;
                API_Table.Apogee.State = ProgramState.Error;
            }
            else
                StartCoroutine(CheckTimeoutOfVerifyAndApplyFW());
        }
        else
            fTotalWaitForVerifyTime = 0;
    }

    private void GetApogeeVersions()
    {
        bool bIntialized = false;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string ApiName = "ApogeeVersions.manifest";
            string ServerPath = AIDSettings.sFirmwareServerPath;

            string destination = Path.Combine(Application.persistentDataPath, "AID/Products/Apogee/" + ApiName);

            // Download new manifest
            FileDownloader fd = new FileDownloader();
            string ManifestDownloadStatus = Download.DownloadManifest(fd, ServerPath + "/" + ApiName, destination);

            if (ManifestDownloadStatus == "Success" && File.Exists(destination))
            {
                try
                {
                    string lines = File.ReadAllText(destination);
                    
                    // Manifest order is kept. A version can land in both the QA and production
                    // lists.
                    List<API_Table.ApogeeVersion> Versions = JsonConvert.DeserializeObject<List<API_Table.ApogeeVersion>>(lines).Distinct().ToList();
                    API_Table.QAApogeeVersions.Clear();
                    API_Table.prodApogeeVersions.Clear();
                    API_Table.stringApogeeVersionsQAList.Clear();
                    API_Table.stringApogeeVersionsProdList.Clear();
                    foreach (var curVersion in Versions)
                    {
                        if (curVersion.EnabledProd)
                        {
                            API_Table.prodApogeeVersions.Add(curVersion);
                            API_Table.stringApogeeVersionsProdList.Add(curVersion.Version);
                        }
                        if (curVersion.EnabledQA)
                        {
                            API_Table.QAApogeeVersions.Add(curVersion);
                            API_Table.stringApogeeVersionsQAList.Add(curVersion.Version);
                        }
                    }

                    if (API_Table.prodApogeeVersions.Count > 0)
                    {
                        // The last enabled entry in manifest order is taken as latest. No version
                        // comparison is made.
                        API_Table.sLatestFWVersionProd = API_Table.prodApogeeVersions[API_Table.prodApogeeVersions.Count - 1].Version;
                        API_Table.avLatestFWVersionProd = API_Table.prodApogeeVersions[API_Table.prodApogeeVersions.Count - 1];
                    }
                    else
                    {
                        API_Table.sLatestFWVersionProd = "N/A";
                    }

                    if (API_Table.QAApogeeVersions.Count > 0)
                    {
                        API_Table.sLatestFWVersionQA = API_Table.QAApogeeVersions[API_Table.QAApogeeVersions.Count-1].Version;
                        API_Table.avLatestFWVersionQA = API_Table.QAApogeeVersions[API_Table.QAApogeeVersions.Count - 1];
                    }
                    else
                    {
                        API_Table.sLatestFWVersionQA = "N/A";
                    }
                    bIntialized = true;
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Failed to parse Json.  Exception: " + ex.ToString());
                }
            }
            else
            {
                UnityEngine.Debug.Log("Failed to fetch Apogee Versions from web");
            }
        }

        // Afterwards both string lists always have at least one entry. The lone "N/A" fallback is
        // what CheckFWVersion uses to disable the Apply button.
        if (!bIntialized)
        {
            API_Table.stringApogeeVersionsProdList = new List<string>() { "N/A" };
            API_Table.stringApogeeVersionsQAList = new List<string>() { "N/A" };                
        }
        else
        {
            if (API_Table.stringApogeeVersionsProdList.Count <= 0)
            {
                API_Table.stringApogeeVersionsProdList = new List<string>() { "N/A" };
            }

            if (API_Table.stringApogeeVersionsQAList.Count <= 0)
            {
                API_Table.stringApogeeVersionsQAList = new List<string>() { "N/A" };
            }
        }
    }

    public void PopulateFirmwareVersions()
    {
        List<string> myList = API_Table.stringApogeeVersionsProdList;

        FirmwareVersionsDropdown.ClearOptions();
        // Go backwards through list to have most recent present at top of list
        for (int i = myList.Count; i > 0; i--)
        {
            Dropdown.OptionData curOptionData = new Dropdown.OptionData(myList[i-1]);
            if (!FirmwareVersionsDropdown.GetComponent<Dropdown>().options.Contains(curOptionData))
            {
                FirmwareVersionsDropdown.options.Add(curOptionData);
            }
        }

        // Select the first object in the list and refresh the UI list
        FirmwareVersionsDropdown.value = 0;
        FirmwareVersionsDropdown.RefreshShownValue();
        // Dropdown.value only fires onValueChanged when the value changes, so the selection is
        // applied explicitly here.
        DropdownItemSelected(FirmwareVersionsDropdown);

        // Listen for changes on the dropdown
        FirmwareVersionsDropdown.onValueChanged.AddListener(delegate
        {
            DropdownItemSelected(FirmwareVersionsDropdown);
        });
    }

    // Function run when user selects FW Update from firmware version options
    private void DropdownItemSelected(Dropdown FirmwareVersionsDropdown)
    {
        int selectedFirmare = FirmwareVersionsDropdown.value;

        // Safe to index because the production list is never empty; it falls back to "N/A".
        API_Table.sSelectedFirmware = FirmwareVersionsDropdown.options[selectedFirmare].text;

        // When dropdown selection is changed, update the APOGEE firmware version
        UpdateApogeePaths(API_Table.sSelectedFirmware);

        UnityEngine.Debug.Log("User has chosen to apply " + API_Table.sSelectedFirmware + " firmware.");
    }

    //Set up the Apogee product for the given firmware version.
    private void UpdateApogeePaths(string firmwareVersion)
    {
        // Populate Apogee Update Manifest
        API_Table.Apogee = new Product()
        {
            DisplayName = "Apogee",
            ServerPath = AIDSettings.sFirmwareServerPath,
            Version = firmwareVersion,
            TempPath = "AID/Products/Apogee",
            ManifestName = "Apogee.manifest",
            ExeName = "QualeLinApogee.exe",
            LocalPath = API_Table.LocalPath
        };
        // Each selection builds a new Product, so state held by the previous one is no longer
        // reachable through API_Table.Apogee.
        API_Table.Apogee.Init("Apogee");
    }

    //Check FW Version
    public void CheckFWVersion()
    {
        List<string> myList = API_Table.stringApogeeVersionsProdList;

        var sFWVersion = API_Table.sFirmwareVer;
        sCurrentVerison = sFWVersion == "N/A" ? "Loading..." : sFWVersion;

        // The last entry is the latest version. "N/A" there means no production firmware is known,
        // so Apply is disabled.
        if (myList[myList.Count - 1] == "N/A")
        {
            ApplyFirmwareButton.interactable = false;
        }
        else {
            ApplyFirmwareButton.interactable = true;
        }

        // Update Description
        FW_Update_Test_Description.text = "Current Firmware: " + API_Table.sFirmwareVer + "\nLatest Firmware: " + myList[myList.Count - 1];
    }

    //Download Apogee FW
    public void DownloadFW()
    {
        //Check to see if there is a current download happing, if so, stop/pause it
        if (sCurrentVerison != "Loading..." || bOverridden == true)
        {
            //Set the global so other scripts know that a software update is active
            UpdateSystem.bUpdateSytemActive = true;

            // The same button toggles: it starts the download, or pauses it while downloading.
            if (API_Table.Apogee.State != ProgramState.Downloading)
            {
                API_Table.Apogee.Download.Start();
            }
            else
            {
                API_Table.Apogee.Download.Pause();
            }
        } else if (sCurrentVerison == "Loading...") {
            // The current firmware is unknown, so ask first. OverrideUnknownCurrentFW then retries
            // with bOverridden set.
            ConfirmFWOverwriteDialog.SetActive(true);
        }
        
    }

    public void OverrideUnknownCurrentFW()
    {
        // Must be set before DownloadFW so its unknown-version check passes.
        bOverridden = true;
        DownloadFW();
        ConfirmFWOverwriteDialog.SetActive(false);
    }

    public void CancelOverrideUnknownCurrentFW()
    {
        ConfirmFWOverwriteDialog.SetActive(false);
    }

    /// <summary>
    /// Only hides the loader and clears the active-update flag. API_Table.Apogee.State is left as
    /// it is.
    /// </summary>
    public void FirmwareUpdateClose()
    {
        // Reset Firmware Update Menu for the next time it opens
        NavigationFunctions.bLoading = false;

        // Clear the update menu state
        UpdateSystem.bUpdateSytemActive = false;
    }

    public void FactoryResetReminderClose()
    {
        
    }
}
