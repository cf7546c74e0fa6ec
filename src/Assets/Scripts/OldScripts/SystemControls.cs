using UnityEngine;
using UnityEngine.UI;

//Class to controls the logic within the system controls scren
public class SystemControls : MonoBehaviour
{
    public Toggle tglBluetooth;                //Bluetooth Toggle (not used)
    public Toggle tglLaser;                    //Laser Toggle (not used)
    /// <summary>
    /// SystemControls keeps the mic toggle and API_Table.bMic_Online in sync in both directions.
    /// </summary>
    public Toggle tglMic;                      //Camera (Microphone object) toggle
    public Scrollbar scrlVolume;               //Volume bar (nota used)
    public Text Volume;                        //Volume Text (not used)

    /// <summary>
    /// Setting Toggle.isOn fires onValueChanged synchronously. This flag stops that echo from being
    /// written back to the API.
    /// </summary>
    bool bUpdatingFromAPI = false;        //Stops the Toggles from communicating that the class s  changing them

    //Start function ----------------------------------------
    void Start()
    {
        // The toggle starts greyed and locked. ToolsManager enables it via EnableMicToggle while
        // the system is online.
        tglMic.interactable = false;
        tglMic.GetComponent<CanvasGroup>().alpha = 0.25f;

        // Added in Start, so it is added only once even if the object is disabled and enabled
        // again.
        tglMic.onValueChanged.AddListener(OnMicToggleChanged); //Add the listerner once, at startup
    }

    void OnMicToggleChanged(bool value)
    {
        if (bUpdatingFromAPI) return; //Ignore changes from API sync

        API_Table.bMic_Online = value; //Set the API based on what the user pressed
        // Keeping bPrevMicOnline in step stops Update from treating the user's own change as an
        // API change and rewriting the toggle.
        bPrevMicOnline = value; //Adjust the check value so it doesn't detect the change
    }
    
    //Update the Toggles Based on the values in the API
    public void UpdateToggles()
    {
        bUpdatingFromAPI = true;              //Stops the Toggles from communicating that the API is changing them

        tglMic.isOn = API_Table.bMic_Online;

        bUpdatingFromAPI = false;             //Can comunicate when the user changes something
    }

    //Enable/disable the toggle depending on the activation of the first
    public void EnableMicToggle(bool bEnabled)
    {
        tglMic.interactable = bEnabled;
        if(bEnabled == false)
        {
            tglMic.GetComponent<CanvasGroup>().alpha = 0.25f;
        }
        else
        {
            tglMic.GetComponent<CanvasGroup>().alpha = 1f;
        }
        
    }

    /// <summary>
    /// Starts true, so an API value of false is pushed to the toggle on the first Update.
    /// </summary>
    bool bPrevMicOnline = true; //For change detection

    //Update function ---------------------------------------
    void Update()
    {
        if(API_Table.bMic_Online != bPrevMicOnline) //If the API has changed then reflect the change
        {
            bPrevMicOnline = API_Table.bMic_Online;
            UpdateToggles();
        }
    }
}
