using UnityEngine;
using UnityEngine.UI;

//The modal layer: every frame shows the loader, confirmation, failure, success and tool tip that the screens ask for
public class NavigationFunctions : MonoBehaviour
{
    public static bool bLoading = false;
    public static string sLoaderTitle = "";
    public static string sLoaderStatus = "";
    public static bool bConfirming = false;
    public static string sConfirmationTitle = "";
    public static bool bFail = false;
    public static bool bSuccess = false;
    public static string sDeviceName = "";
    public static bool bToolTipActive = false;

    public Text LoaderTitle;        //Loader shown while the unit is busy
    public Text LoaderStatus;
    public Text Confirmation;       //Confirmation to dismiss
    public Text Fail;               //Failure with API_Table.sFailDescription
    public Text Success;            //Success with the device name
    public GameObject ToolTip;      //ToolTipSystem
    public GameObject IntroVideo;
    public GameObject Wizard;

    //Show the modals that are asked for
    void Update()
    {
        ShowModal(LoaderTitle, bLoading, sLoaderTitle);
        ShowModal(LoaderStatus, bLoading, sLoaderStatus);
        ShowModal(Confirmation, bConfirming, sConfirmationTitle);
        ShowModal(Fail, bFail, API_Table.sFailDescription);
        ShowModal(Success, bSuccess, sDeviceName);
        ToolTip.SetActive(bToolTipActive);

        if (API_Table.bCloseIntroVideo)
        {
            API_Table.bCloseIntroVideo = false;
            IntroVideo.SetActive(false);
        }
    }

    //Show or hide one modal with its text
    private void ShowModal(Text txtModal, bool bShown, string sText)
    {
        txtModal.gameObject.SetActive(bShown);
        txtModal.text = sText;
    }

    //Open the calibration wizard
    public void LaunchWizard()
    {
        Wizard.SetActive(true);
        API_Table.bInCalibration = true;
    }
}
