using UnityEngine;

//The query (?) buttons: what the tool tip shows for the last one pressed
public class QueryButton : MonoBehaviour
{
    public static string szToolTipTitle = "";
    public static string szToolTipContents = "";
    public static string szTroubleshootingContents = "";
    public static bool bTroubleshootable = false;
}
