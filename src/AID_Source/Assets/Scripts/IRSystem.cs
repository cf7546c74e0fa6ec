/*
 * Redraws the status of two IR panels every frame from the two public booleans. An online panel
 * shows the online sprite, a thumbs-up and no rotation. An offline panel turns red, shows a
 * thumbs-down and wobbles about its Y axis. The warning object stays visible while either panel is
 * offline.
 */
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;

// IR LED Sysetm class to manage the IR LEDs
public class IRSystem : MonoBehaviour
{
    public Sprite IR_Online;
    public Sprite IR_Offline;
    public Sprite ThumbsUp;
    public Sprite ThumbsDown;
    public GameObject Warning;

    /// <summary>
    /// Public flags; nothing in this class sets them after they start false, so they must be set
    /// from outside or in the Inspector.
    /// </summary>
    public bool bPanel1_Status = false;
    public bool bPanel2_Status = false;

    public Image IR_Panel_1;
    public Image IR_Panel_2;
    public Image IR_Panel1_Status;
    public Image IR_Panel2_Status;

    /// <summary>
    /// Color takes floats where 1 is full intensity, so 255 lies outside that range rather than
    /// being a byte value; only the .7 alpha is inside it. Inspector values for these public fields
    /// replace these defaults.
    /// </summary>
    public Color Online = new Color(0, 255, 0, .7f);
    public Color Offline = new Color(255, 0, 0, .7f);
    public Color Normal = new Color(255, 255, 255, .7f);

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnEnable()
    {
    }


    // Update is called once per frame
    void Update()
    {
        CheckIRStatus();
    }

    public void CheckIRStatus()
    {
        if (bPanel1_Status == true)
        {
            IR_Panel_1.sprite = IR_Online;
            IR_Panel1_Status.sprite = ThumbsUp;
            IR_Panel_1.color = Normal;
            IR_Panel1_Status.color = Online;
            IR_Panel_1.transform.rotation = Quaternion.Euler(0, 0, 0);
            // This only hides the warning when both panels are online. The panel 2 block below
            // runs afterwards and shows it again if panel 2 is offline, so the last write decides.
            if (bPanel2_Status == true)
                Warning.SetActive(false);
        }
        else
        {
            IR_Panel_1.sprite = IR_Offline;
            IR_Panel1_Status.sprite = ThumbsDown;
            IR_Panel_1.color = Offline;
            IR_Panel1_Status.color = Offline;
            // 30 * sin(5t) swings the panel between -30 and +30 degrees, and one full swing takes
            // about 1.26 s (2π/5).
            IR_Panel_1.transform.rotation = Quaternion.Euler(0, 30 * Mathf.Sin(Time.time * 5), 0);
            Warning.SetActive(true);
        }
        if (bPanel2_Status == true)
        {
            IR_Panel_2.sprite = IR_Online;
            IR_Panel2_Status.sprite = ThumbsUp;
            IR_Panel_2.color = Normal;
            IR_Panel2_Status.color = Online;
            IR_Panel_2.transform.rotation = Quaternion.Euler(0, 0, 0);
            if (bPanel1_Status == true)
                Warning.SetActive(false);
        }
        else
        {
            IR_Panel_2.sprite = IR_Offline;
            IR_Panel2_Status.sprite = ThumbsDown;
            IR_Panel_2.color = Offline;
            IR_Panel2_Status.color = Offline;
            IR_Panel_2.transform.rotation = Quaternion.Euler(0, 30 * Mathf.Sin(Time.time * 5), 0);
            Warning.SetActive(true);
        }
        
    }
}
