using UnityEngine;
using UnityEngine.UI;

//Here we have the same thing for the subordinate class controlling the history of the toggle switch for the history - same thing as the above
public class ToggleSwitchPrefab : MonoBehaviour
{
    /// <summary>
    /// ToggleSwitchPrefab matches ToggleSwitch but swaps only the sprite, with no status text.
    /// </summary>
    public Image Background;
    public Toggle ThisToggle;
    public Sprite BackgroundOn;
    public Sprite BackgroundOff;

    void Start()
    {
        // Set once at start. Value changes afterwards only log and do not change the sprite.
        ChangeBackground();

        ThisToggle.onValueChanged.AddListener(a =>
        {
            //Executed every time the toggle is clicked
            //a = true / false state
            if (ThisToggle.isOn)
            {
                if (name != null)
                    Debug.Log("User set " + name + " to ON.");
            }
            else if (!ThisToggle.isOn)
            {
                if (name != null)
                    Debug.Log("User set " + name + " to OFF.");
            }
        });
    }

    void Update()
    {

    }

    /// <summary>
    /// Runs before Start on first enable, so the initial log comes before the listener exists.
    /// </summary>
    private void OnEnable()
    {
        ReadInitialStats();
    }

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

    public void ChangeBackground()
    {
        if (ThisToggle.isOn)
            Background.sprite = BackgroundOn;
        else
            Background.sprite = BackgroundOff;
    }
}
