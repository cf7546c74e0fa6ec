using UnityEngine;

//Software update state shared by the update screens
public class UpdateSystem : MonoBehaviour
{
    /// <summary>
    /// Static, so every update screen shares one value, across scene loads too.
    /// </summary>
    public static bool bUpdateSytemActive = false;          //A firmware update is running
    public static bool bFirmwareUpdateComplete = false;     //Tells ToolsManager to close the firmware update dialog
}
