using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//This script controls the connection buttons int he SYSTEM SCREEN
public class SystemConnection : MonoBehaviour
{
    /// <summary>
    /// SystemConnection mirrors API_Table.bSystemOnline every frame: which page is shown and the
    /// system name text.
    /// </summary>
    public GameObject SystemConnected;          //Page showing the system is connected
    public GameObject SystemDisconnected;       //Page showing the system is disconnected
    public Image imgConnected;                  //BT Logo if connected
    public Image imgDisconnected;               //BT Logo if not connected
    public Text txtSystemName;                  //Name of the system, or its offline status
    public Button btnAutoDetect;                //Autodetect System
    public Button btnChangeName;                //Toggle change name
    private bool bSystemConnectionStatus;       //Is the system online, period

    //Start function -------------------------------------------------------------
    void Start()
    {

    }

    //When they navigate in bring back the page with the status displayed
    void OnEnable()
    {
    }

    //Update function --------------------------------------------------------------
    void Update()
    {
        // Reading the flag first means CheckConnection acts on this frame's value.
        ReadAPIValues();    //Go to API, get update on status
        CheckConnection();  //Turn off enable button dependent on status

        //Animal/size change of image indicating system
        imgDisconnected.transform.localScale = new Vector3(Mathf.Lerp(0.8f, 1, Mathf.PingPong(Time.time * 3f, 1f)), Mathf.Lerp(0.8f, 1, Mathf.PingPong(Time.time * 3f, 1f)), transform.localScale.z);

    }

    //Check connection and enable/disable buttons accordingly
    private void CheckConnection()
    {
        if(bSystemConnectionStatus == true)
        {
            SystemConnected.SetActive(true);
            SystemDisconnected.SetActive(false);
        }
        else
        {
            SystemConnected.SetActive(false);
            SystemDisconnected.SetActive(true);
        }
    }

    //REad teh API for updated status
    private void ReadAPIValues()
    {
        // Update calls this every frame, so the name text always follows the current online state.
        bSystemConnectionStatus = API_Table.bSystemOnline;
        if(API_Table.bSystemOnline == false)
        {
            txtSystemName.text = "Offline.";
        }
        else
        {
            // Online shows the device serial. Offline shows a fixed label.
            txtSystemName.text = API_Table.sDeviceSerial.ToString(); //Display the device serial when online
        }
    }

    //Start test case - like on the bluetooth screen
    public void StartTestCase()
    {
        SystemConnected.SetActive(false);
        SystemDisconnected.SetActive(true);
        btnAutoDetect.enabled = true;
        btnAutoDetect.interactable = true;
        txtSystemName.text = "! Not found !";
        btnChangeName.enabled = false;

    }

    //Actually autodetect the bluetooth
    public void TestAutoconnect()
    {
        NavigationFunctions.bLoading = true;
        NavigationFunctions.sLoaderTitle = "Auto Detecting APOGEE";
        NavigationFunctions.sLoaderStatus = "Please wait...";
        StartCoroutine(WaitForAutodetectTest());
    }

    //Actual connect after the bluetooth search
    public IEnumerator WaitForAutodetectTest()
    {
        // After 3 seconds this reads the status Update last copied from the API, not a fresh
        // probe.
        yield return new WaitForSeconds(3f);
        if (bSystemConnectionStatus == true)
        {
            NavigationFunctions.bLoading = false;
            SystemConnected.SetActive(true);
            SystemDisconnected.SetActive(false);
            btnAutoDetect.enabled = false;
            btnAutoDetect.interactable = false;
            NavigationFunctions.sDeviceName = "INSTALLATION01";
            txtSystemName.text = NavigationFunctions.sDeviceName;
            NavigationFunctions.bSuccess = true;
            btnChangeName.enabled = true;

        }
        else
        {
            NavigationFunctions.bLoading = false;
            // On failure the shared loader is cleared and the fail flag raised for the navigation
            // layer to display.
            NavigationFunctions.bFail = true;
        }
    }
}
