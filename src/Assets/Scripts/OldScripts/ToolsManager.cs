using Apogee.Comms;
using Assets.Scripts;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//Class contains all of the logic fo rhte toolsmanahger - the system for controlling the menu functions in the system manager
public class ToolsManager : MonoBehaviour
{
    /// <summary>
    /// ToolsManager runs the tools menu. It enables its buttons from the online state and acts on
    /// the reboot, reset and firmware flags it polls in Update.
    /// </summary>
    public GameObject NavigationFunctionsGO;    //Just the class containing the nav functions

    /// <summary>
    /// Matches the 80 second wait in WaitForReboot, so the countdown reaches zero as the wait ends.
    /// It is reset to 80 there for the next reboot.
    /// </summary>
    private float fRebootTime = 80f;            //80 seconds until the software when we reboot is complete
    private bool bRebooting = false;            //The software can be just finoed, but not restarted yet - only really useful in firmware updates

    //Color of teh buttons
    Color32 colorDisabled = new Color32(190, 190, 190, 50);
    /// <summary>
    /// Both colours are the same grey. Only the alpha differs, 50 disabled versus 255 enabled.
    /// </summary>
    Color32 colorEnabled = new Color32(190, 190, 190, 255);

    private ProgramState _prevApogeeState;

    public GameObject RebootTimer;              //Loader shown while rebooting
    public Text RebootTimerText;                //Countdown for the reboot - ie te above loader

    //All the buttons in the tools menu - the control logic resides in this class, since the system commands call back from Apogee Comms
    public GameObject FirmwareUpdateDialog;     //Firmware update dialog
    public GameObject FactoryResetConfirmation; //Factory Reset Dialog
    public GameObject RebootConfirmation;       //Reboot Dialog
    public GameObject FactoryResetReminder;     //Factory reset Dialog
    public GameObject ConfirmFWOverwriteDialog; //Firmware updater - confirm override dialog
    public GameObject ConnectToWiFiDialog;      //Wife Connection Dialog
    public GameObject ChangeNameDialog;         //Change Name Dialoge - Not used, name changing is disabled
    
    private GameObject EntryPointGO;            //Main app object
    GameObject systemControlsGO;                //systemControls object
    SystemControls systemControls;              //The above
    public Button FirmwareUpdateButton;         //Firmware update button
    public Image FirmwareUpdateButtonImage;     //Image of the update button in the tool box
    public Button ApogeeRebootButton;           //Reboot Button
    public Image ApogeeRebootButtonImage;       //X
    public Button ApogeeResetButton;            //Reset Button
    public Image ApogeeResetButtonImage;        //X
    public Button ConnectToWiFiButton;          //Connection to Wife - only enabled in test mode
    public Image ConnectToWiFiButtonImage;      //X

    ApogeeComms apogeeComms;                    //The Apogee Comms/commands class (all Bluetooth stuff is here)

    public GameObject OfflineNote;              //If the system is not connected, gray out the buttons - if they're on
    private bool bReadyToConfirm;
    public GameObject WiFiButton;

    //Hide the name change dialog and find the Apogee comms
    void Start()
    {
        ChangeNameDialog.SetActive(false);

        EntryPointGO = GameObject.Find("EntryPoint");

        if (apogeeComms == null)
        {
            apogeeComms = EntryPointGO.GetComponent<ApogeeComms>();
        }
    }

    //Sets the initailized values fotr each of the new (opened) dialogs
    void OnEnable()
    {
        if(API_Table.bSystemOnline == false)
        {
            Debug.Log("!!SYSTEM OFFLINE / DISCONNECTED - Unable to establish connection");
        }
        else
        {
            Debug.Log("SYSTEM ONLINE");
        }

        if(systemControlsGO == null)
        {
            // GameObject.Find only returns an active object, and Update calls into systemControls
            // every frame.
            systemControlsGO = GameObject.Find("SystemControls");
        }

        if(systemControls == null)
        {
            systemControls = systemControlsGO.GetComponent<SystemControls>();
        }
        

        FirmwareUpdateDialog.SetActive(false); //Sets them off
        ConfirmFWOverwriteDialog.SetActive(false);
        FactoryResetConfirmation.SetActive(false);
        RebootConfirmation.SetActive(false);
        ConnectToWiFiDialog.SetActive(false);
    }

    //Update function - hadfles dialog turn off, respectively, as well as setting the timers and interactabl status of buttons on the home pages of these other bits 
    void Update()
    {
        if(API_Table.bUpdateRestartApogee == true)
        {
            // Consumed here so a restart request from the API starts a single reboot.
            API_Table.bUpdateRestartApogee = false;
            RebootSystem();
        }

        //Wait for the system reboot timer to go down to zero
        if (bRebooting == true && fRebootTime > 0)
        {
            fRebootTime -= Time.deltaTime;
            // The count is truncated, so 79.6 seconds left shows as "79". It stops at the first
            // value at or below zero.
            RebootTimerText.text = ((int)fRebootTime).ToString();
        }

        // FAILED is not reset, so this branch keeps raising bFail every frame while the state
        // stays FAILED.
        if(API_Table.resetToDefaults == API_Table.eResettingToDefaults.FAILED)
        {
            Debug.Log("Reset to defaults, FAILURE.");
            API_Table.sFailDescription = "UNIT FAILED TO RESET TO DEFAULTS. PLEASE CONTACT QUALELIN SUPPORT FOR ASSISTANCE.";
            NavigationFunctions.bLoading = false;
            NavigationFunctions.bFail = true;
        }
        else if (API_Table.resetToDefaults == API_Table.eResettingToDefaults.SUCCEEDED)
        {
            Debug.Log("Reset to defaults, success.");

            // Reset to NOT_SET before starting the coroutine so the next frame does not start a
            // second one.
            API_Table.resetToDefaults = API_Table.eResettingToDefaults.NOT_SET;
            StartCoroutine(WaitBeforeLaunchingWizard_PostReset());
        }

        //Enable or don't enable the buttons depending on the connection state
        FirmwareUpdateButton.interactable = API_Table.bSystemOnline;
        ApogeeRebootButton.interactable = API_Table.bSystemOnline;
        ApogeeResetButton.interactable = API_Table.bSystemOnline;

        // Buttons are both made non-interactable and disabled, and their image is dimmed to match.
        if (API_Table.bSystemOnline == false)
        {
            FirmwareUpdateButtonImage.color = colorDisabled;
            FirmwareUpdateButton.enabled = false;

            ApogeeRebootButtonImage.color = colorDisabled;
            ApogeeRebootButton.enabled = false;

            ApogeeResetButtonImage.color = colorDisabled;
            ApogeeResetButton.enabled = false;

            // The WiFi button depends only on bTestApogeeWiFi, and the same rule is repeated in
            // both online branches.
            if (API_Table.bTestApogeeWiFi == false)
            {
                ConnectToWiFiButtonImage.color = colorDisabled;   //THIS WIFI BUTTON SHOULD ONLY APPEAR IN TEST MODE
                ConnectToWiFiButton.enabled = false;
            }
            else
            {
                ConnectToWiFiButtonImage.color = colorEnabled;   //THIS WIFI BUTTON SHOULD ONLY APPEAR IN TEST MODE
                ConnectToWiFiButton.enabled = true;
            }
        }
        else
        {
            FirmwareUpdateButtonImage.color = colorEnabled;
            FirmwareUpdateButton.enabled = true;

            ApogeeRebootButtonImage.color = colorEnabled;
            ApogeeRebootButton.enabled = true;

            ApogeeResetButtonImage.color = colorEnabled;
            ApogeeResetButton.enabled = true;

            if (API_Table.bTestApogeeWiFi == false)
            {
                ConnectToWiFiButtonImage.color = colorDisabled;   //THIS WIFI BUTTON SHOULD ONLY APPEAR IN TEST MODE
                ConnectToWiFiButton.enabled = false;
            }
            else
            {
                ConnectToWiFiButtonImage.color = colorEnabled;   //THIS WIFI BUTTON SHOULD ONLY APPEAR IN TEST MODE
                ConnectToWiFiButton.enabled = true;
            }
        }
        
        systemControls.EnableMicToggle(API_Table.bSystemOnline);

        OfflineNote.SetActive(API_Table.bSystemOnline == false ? true : false);

        // A finished firmware update closes its dialog once, and the flag is consumed.
        if(UpdateSystem.bFirmwareUpdateComplete == true)
        {
            FirmwareUpdateDialog.SetActive(false);
            UpdateSystem.bFirmwareUpdateComplete = false;
        }
    }

    //Wait for Wizard to launch
    private IEnumerator WaitBeforeLaunchingWizard_PostReset()
    {
        // A fixed 5 second pause before the wizard opens. The loader and fail flags are cleared
        // first so they do not cover it.
        yield return new WaitForSeconds(5.0f);
        NavigationFunctions.bFail = false;
        NavigationFunctions.bLoading = false;
        FactoryResetReminder.SetActive(true);
        Debug.Log("Launching Wizard post Reset to Defaults.");
        NavigationFunctionsGO.GetComponent<NavigationFunctions>().LaunchWizard();

    }

    //The Below functions just turn off/off the dialogs/confirms... no API interaction now 
    //that occurs in respective class
    public void ChangeDeviceName()
    {
    }

    public void CancelDeviceNameChange()
    {
        ChangeNameDialog.SetActive(false);
    }

    public void OpenNameChange()
    {
        ChangeNameDialog.SetActive(true);
    }

    public void RebootSystem()
    {
        RebootConfirmation.SetActive(false);
        Debug.Log("User clicked REBOOT SYSTEM. Counting down 60 seconds for reboot...");
        // The reboot itself is requested through API_Table. This class only shows the loader and
        // countdown.
        API_Table.bRestartApogee = true;

        bRebooting = true;
        RebootTimer.SetActive(true);

        NavigationFunctions.bLoading = true;
        NavigationFunctions.sLoaderTitle = "REBOOTING APOGEE HARDWARE";
        NavigationFunctions.sLoaderStatus = "Please wait...";
        StartCoroutine(WaitForReboot());


    }

    public IEnumerator WaitForReboot()
    {
        // The wait matches fRebootTime, and the countdown stops when it ends.
        yield return new WaitForSeconds(80f); //Resboot first at 60s, but now always set it to 80s
        Debug.Log("60 second REBOOT CYCLE COMPLETE.");
        NavigationFunctions.bLoading = false;
        bRebooting = false;
        RebootTimer.SetActive(false);
        fRebootTime = 80f;

        // If an update finished before the reboot, the unit is marked as on the latest program and
        // the update as no longer in progress.
        if (API_Table.bUpdateComplete)
        {
            API_Table.Apogee.State = ProgramState.Latest;
            API_Table.bUpdateInProgress = false;
        }
    }

    public void RebootSystemConfirmation()
    {
        RebootConfirmation.SetActive(true);
    }

    public void CancelReboot()
    {
        RebootConfirmation.SetActive(false);
    }

    public void ConnectToWiFi()
    {
        ConnectToWiFiDialog.SetActive(true);
    }

    public void ResetToDefaultsConfirmation()
    {
        FactoryResetConfirmation.SetActive(true);
    }

    public void CancelReset()
    {
        FactoryResetConfirmation.SetActive(false);
    }

    public void ReturnSystemToDefaults()
    {
        FactoryResetConfirmation.SetActive(false);
        Debug.Log("User clicked RESET TO DEFAULTS.");
        NavigationFunctions.bLoading = true;
        NavigationFunctions.sLoaderTitle = "RESETTING APOGEE TO DEFAULTS";
        NavigationFunctions.sLoaderStatus = "Wizard will launch after reset...";

        // Only the request is set here. The outcome comes back through resetToDefaults, which
        // Update polls.
        API_Table.resetToDefaults = API_Table.eResettingToDefaults.REQUESTED;

    }

    public void FactoryResetReminderClose()
    {
        FactoryResetReminder.SetActive(false);
    }

    public void FirmwareUpdate()
    {
        Debug.Log("User selected: Firmware Update."); //Open the FW Update system
        // The overwrite confirmation closes before the update dialog opens.
        ConfirmFWOverwriteDialog.SetActive(false);
        FirmwareUpdateDialog.SetActive(true);
    }
}
