using UnityEngine;

//The calibration wizard, with its own tool tip
public class WizardNavigationSystem : MonoBehaviour
{
    public static bool bWizardToolTipActive = false;
    public GameObject ToolTip;

    //Show or hide the wizard's tool tip
    void Update()
    {
        ToolTip.SetActive(bWizardToolTipActive);
    }
}
