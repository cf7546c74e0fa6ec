/*
 * Every frame, colours the Apogee logo and line from the health flags in API_Table, on both their
 * UI Images and their 3D Renderer materials, and sets the matching cursor. There are three states.
 * Offline is orange with a blue line, a fault is red, and healthy is white with a blue line. For
 * the first 4 seconds after Start a fault shows white UI, the blue cursor and black materials
 * instead of red.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;

public class LightingFunctions : MonoBehaviour
{
    public Vector2 hotSpot = Vector2.zero;
    public Color clrBlue;
    public Color clrRed;
    public Color clrYellow;
    public Color clrOrange;
    public Color clrWhite;
    public Color clrPurple;
    public Color clrBlack;
    public Image Apogee_Logo;
    public Image Apogee_Line;
    public GameObject ApogeeLogo;
    public GameObject ApogeeLine;
    public Texture2D Cursor_Blue;
    public Texture2D Cursor_Red;
    public Texture2D Cursor_Yellow;
    public Texture2D Cursor_Orange;
    public Texture2D Cursor_Purple;
    public CursorMode cursorMode;
    /// <summary>
    /// Set only by WaitForStartup and never cleared, so the grace period applies once per
    /// component.
    /// </summary>
    private bool bStartupComplete;
    void Start()
    {
        StartCoroutine(WaitForStartup());
    }

    void Update()
    {
        ReadAPIValues();
    }

    // Here is where we read the API_Table values
    void ReadAPIValues()
    {
        // Renderer.material gives each renderer its own material instance, so these colour changes
        // do not affect other objects that share the asset. Enabling _EMISSION lets the
        // _EmissionColor set below take effect.
        Renderer rendererLogo = ApogeeLogo.GetComponent<Renderer>();
        Renderer rendererLine = ApogeeLine.GetComponent<Renderer>();
        rendererLogo.material.EnableKeyword("_EMISSION");
        rendererLine.material.EnableKeyword("_EMISSION");
        // Offline is checked first, so fault flags are ignored while the system is offline.
        if (API_Table.bSystemOnline == false)
        {
            Apogee_Logo.color = clrOrange;
            Apogee_Line.color = clrBlue;
            Cursor.SetCursor(Cursor_Orange, hotSpot, cursorMode);
            rendererLogo.material.SetColor("_Color", clrOrange);
            rendererLogo.material.SetColor("_EmissionColor", clrOrange);
            rendererLine.material.SetColor("_Color", clrBlue);
            rendererLine.material.SetColor("_EmissionColor", clrBlue);
        }
        else
        {
            // A fault is any main fan or temperature warning, a software failure, or a ball or
            // club camera that is not initialized. The left-side flags count only when bDualTee is
            // set; on a single tee, for example, bLeftFan1_FailWarning being true changes nothing.
            if ((API_Table.bFan1_FailWarning == true) ||
                (API_Table.bFan2_FailWarning == true) ||  
                (API_Table.bTempA_Warning == true) ||
                (API_Table.bTempB_Warning == true) ||
                (API_Table.bSoftwareFailure == true) ||
                (!API_Table.bBallCamera_Init) ||
                (!API_Table.bClubCamera_Init) ||
                (API_Table.bDualTee && 
                    ((API_Table.bLeftFan1_FailWarning == true) ||
                    (API_Table.bLeftFan2_FailWarning == true) ||  
                    (API_Table.bLeftTempA_Warning == true) ||
                    (API_Table.bLeftTempB_Warning == true) ||
                    (!API_Table.bLeftBallCamera_Init) ||
                    (!API_Table.bLeftClubCamera_Init))
                ))
            {
                if(bStartupComplete)
                {
                    Apogee_Logo.color = clrRed;
                    Apogee_Line.color = clrRed;
                    Cursor.SetCursor(Cursor_Red, hotSpot, cursorMode);
                    rendererLogo.material.SetColor("_Color", clrRed);
                    rendererLogo.material.SetColor("_EmissionColor", clrRed);
                    rendererLine.material.SetColor("_Color", clrRed);
                    rendererLine.material.SetColor("_EmissionColor", clrRed);
                }
                else
                {
                    // During the grace period the materials are set to black, which turns off
                    // their visible emission, while the UI stays white.
                    Apogee_Logo.color = clrWhite;
                    Apogee_Line.color = clrWhite;
                    Cursor.SetCursor(Cursor_Blue, hotSpot, cursorMode);
                    rendererLogo.material.SetColor("_Color", clrBlack);
                    rendererLogo.material.SetColor("_EmissionColor", clrBlack);
                    rendererLine.material.SetColor("_Color", clrBlack);
                    rendererLine.material.SetColor("_EmissionColor", clrBlack);
                }
            }
            else
            {
                Apogee_Logo.color = clrWhite;
                Apogee_Line.color = clrBlue;
                Cursor.SetCursor(Cursor_Blue, hotSpot, cursorMode);
                rendererLogo.material.SetColor("_Color", clrWhite);
                rendererLogo.material.SetColor("_EmissionColor", clrWhite);
                rendererLine.material.SetColor("_Color", clrBlue);
                rendererLine.material.SetColor("_EmissionColor", clrBlue);
            }
        }
    }

    /// <summary>
    /// A single 4-second delay started from Start; faults raised earlier than this do not turn the
    /// logo red.
    /// </summary>
    private IEnumerator WaitForStartup()
    {
        yield return new WaitForSeconds(4);
        bStartupComplete = true;
    }
}
