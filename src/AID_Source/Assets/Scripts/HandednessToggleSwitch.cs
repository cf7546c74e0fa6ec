/*
 * Mirrors a UI toggle into the shared handedness flag, where on means right-handed and off means
 * left-handed, and sends each change to the ApogeeComms component found on the "EntryPoint"
 * object. Start sets the background sprite once from the toggle's state and registers the change
 * listener. OnEnable only logs the state the toggle starts in.
 */
using System.Diagnostics;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Apogee.Comms;

public class HandednessToggleSwitch : MonoBehaviour
{
    public Image Background;
    public Toggle ThisToggle;
    public Sprite BackgroundOn;
    public Sprite BackgroundOff;
    private ApogeeComms apogeeComms;
    // Start is called before the first frame update
    void Start()
    {
        // The sprite is chosen from the toggle's state at Start only; the listener below does not
        // call this again, so later flips leave the background as it was.
        ChangeBackground();
        GameObject EntryPointGO = GameObject.Find("EntryPoint");
        // If APOGEE Comms variable is not assigned to an object, find and assign
        if (apogeeComms == null)
        {
            apogeeComms = EntryPointGO.GetComponent<ApogeeComms>();
        }
        // Registered in Start, which runs once per component, so the listener is added once. Each
        // change sets API_Table.bRightHanded before sending it, so other readers of the flag see
        // the same value that was sent.
        ThisToggle.onValueChanged.AddListener(delegate
        {
            if (ThisToggle.isOn)
            {
                if(name != null)
                {
                    UnityEngine.Debug.Log("User set " + name + " to RIGHT.");
                    API_Table.bRightHanded = true;
                    apogeeComms.SendHandedness(API_Table.bRightHanded);
                }
            }
            else if (!ThisToggle.isOn)
            {
                if (name != null)
                {
                    UnityEngine.Debug.Log("User set " + name + " to LEFT.");
                    API_Table.bRightHanded = false;
                    apogeeComms.SendHandedness(API_Table.bRightHanded);
                }
            }
        });
    }
    // Update is called once per frame
    void Update()
    {
    }
    void OnEnable()
    {
        ReadInitialStats();
    }

    /// <summary>
    /// Only writes to the log; it sends nothing and changes no flag.
    /// </summary>
    public void ReadInitialStats()
    {
        if (ThisToggle.isOn)
        {
            if (name != null)
            {
                UnityEngine.Debug.Log("Initial state of " + name + " is set to RIGHT.");
            }
        }
        else if (!ThisToggle.isOn)
        {
            if (name != null)
            {
                UnityEngine.Debug.Log("Initial state of " + name + " is set to LEFT.");
            }
        }
    }
    public void ChangeBackground()
    {
        if (ThisToggle.isOn)
            Background.sprite = BackgroundOn;
        else
            Background.sprite = BackgroundOff;
    }
}
