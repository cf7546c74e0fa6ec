using UnityEngine;
using UnityEngine.UI;

//This class contains alll off hte work for controling a toggle switch
//All the portion referring to getting a value from them and changing something is left out

public class ToggleSwitch : MonoBehaviour
{
    /// <summary>
    /// ToggleSwitch swaps the toggle's background sprite and "Auto"/"Off" label. Its value listener
    /// only logs.
    /// </summary>
    public Image Background;                  //Background for the toggle (you know, like white background colour vs green?)
    public Toggle ThisToggle;                 //The toggle itself
    public Sprite BackgroundOn;               //Background sprite for on
    public Sprite BackgroundOff;              //Background sprite for off
    public Text txtStatus;                    //Actual text in the toggle

    //Start function -------------------------------------
    void Start()
    {
        // Background and label are set from the toggle state once at start. The listener below
        // does not call this again.
        ChangeBackground(); //Swap hte images

        ThisToggle.onValueChanged.AddListener(a =>
        {
            //Executed every time the toggle is clicked
            //a = true / false state
            if (ThisToggle.isOn)
            {
                if(name != null)
                    Debug.Log ("User set " + name + " to ON.");
            }
            else if(!ThisToggle.isOn)
            {
                if (name != null)
                    Debug.Log("User set " + name + " to OFF.");
            }
        });
    }

    //Update function -------------------------------------
    void Update()
    {

    }

    /// <summary>
    /// OnEnable runs before Start, so the initial state is logged before the listener exists.
    /// </summary>
    private void OnEnable()
    {
        ReadInitialStats(); //Read hte status from the toggle
    }

    //Read the initial statuis fromt he toggle
    public void ReadInitialStats()
    {
        if (ThisToggle.isOn)
        {
            if (name != null)
                Debug.Log("Initial state of " + name + " is set to ON.");
        }
        else if (!ThisToggle.isOn)
        {
            if (name != null)
                Debug.Log("Initial state of " + name + " is set to OFF.");
        }
    }

    //Swap the images fomr on to off
    public void ChangeBackground()
    {
        // The "Auto" label goes with the on sprite and "Off" with the off sprite.
        if (ThisToggle.isOn)
        {
            Background.sprite = BackgroundOn;
            txtStatus.text = "Auto";
        }
        else
        {
            Background.sprite = BackgroundOff;
            txtStatus.text = "Off";
        }
    }
}
