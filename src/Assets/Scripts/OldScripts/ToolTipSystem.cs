using UnityEngine;
using UnityEngine.UI;

//Class containing the tooltip and troubleshooting nav/logic
public class ToolTipSystem : MonoBehaviour
{
    /// <summary>
    /// ToolTipSystem fills the popup from static QueryButton fields and switches between the tip
    /// and troubleshooting views.
    /// </summary>
    public Text Title;                 //Title of the troubleshooting y'know bottom tooltip popup
    public Text ToolTipContents;       //Tooltip, when user clicks info
    public Text TroubleshootingContents;//Troubleshooting page if there is one - the bottom popup updates to have various hints and guidelines vs just the tooltip
    public GameObject TroubleshootButton;   // Troubleshoot button toggle
    public GameObject ToolTipSection;       //Switch between tooltip and  troubleshoot section
    public GameObject TroubleshootSection;  //              |
    public Button btnTroubleshoot;          //              |
    public bool bIsTroubleshooting;         //Is Hte User on troubleshooting or tip and button status
                                
    //Start function -------------------------------
    void Start()
    {
    }

    //Update Function -------------------------------
    void Update()
    {
    }

    //On enable brings a new dialog - reset the active troubleshooting and turn off the extra poitn and click buttons
    void OnEnable()
    {
        // Every time the popup opens it returns to the tip view, whatever view it was closed in.
        ToolTipSection.SetActive(true);
        TroubleshootSection.SetActive(false);
        btnTroubleshoot.GetComponentInChildren<Text>().text = "Troubleshoot";
        bIsTroubleshooting = false;

        // Content is read only on enable, so QueryButton's static fields must be set before the
        // popup is activated.
        Title.text = QueryButton.szToolTipTitle.ToString();
        ToolTipContents.text = QueryButton.szToolTipContents.ToString();
        TroubleshootingContents.text = QueryButton.szTroubleshootingContents.ToString();

        if(QueryButton.bTroubleshootable == true)
        {
            TroubleshootButton.SetActive(true);
        }
        else
        {
            TroubleshootButton.SetActive(false);
        }
    }

    //Turn off the tooltip - for long tips it is like taht
    public void CloseToolTip()
    {
        // During calibration the popup belongs to the wizard, so the wizard's flag is cleared
        // instead of the main navigation's.
        if(API_Table.bInCalibration == true) 
        {
            WizardNavigationSystem.bWizardToolTipActive = false;
        }
        else
        {
            NavigationFunctions.bToolTipActive = false;
        }
    }

    //Troubleshooting button pressed - switch to troublehsooting from the click
    public void ClickTroubleshoot()
    {
        bIsTroubleshooting = !bIsTroubleshooting;
        if (bIsTroubleshooting)
        {
            ToolTipSection.SetActive(false);
            TroubleshootSection.SetActive(true);
            // The button is labelled with the view it switches to, not the current one.
            btnTroubleshoot.GetComponentInChildren<Text>().text = "Tool Tip";
            // The troubleshooting title adds a prefix to the same base title, which the else
            // branch restores.
            Title.text = "Troubleshooting: " + QueryButton.szToolTipTitle.ToString();
        }
        else
        {
            ToolTipSection.SetActive(true);
            TroubleshootSection.SetActive(false);
            btnTroubleshoot.GetComponentInChildren<Text>().text = "Troubleshoot";
            Title.text = QueryButton.szToolTipTitle.ToString();
        }
    }
}
