using Apogee.Comms;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VSDashboardLogs;

//Class containing the work for the System Configuration Screen Logic
public class SupportSystem : MonoBehaviour
{
    /// <summary>
    /// SupportSystem drives the support and log panel: the live log feed, emailing a log bundle and
    /// clearing the log folders. The dialogs below are hidden again each time the panel is enabled.
    /// </summary>
    public GameObject EmailForm;                   //Email form to create an email to the user - support part of the system
    public GameObject EmailConfirmation;           //Confirmation dialog to you know, confirm or not stuff
    public GameObject ClearLogConfirmation;        //Confirmation dialog before the log clearing carries out
    public GameObject BaseConfirmBox;              //Main confirmation dialog that confirms useraction
    public GameObject contentLogFeedScrollView;    //The feed that is populated by the logs that the user may wish to see
    public Text txtEmailConfStatus;

    GameObject EntryPointGO;                        //Entry point of APOGEE application: EntryPointGO
    VSDashboardLogging VSLogs;                      //VSLogs
    ApogeeComms apogeeComms;                        //APogee Comms

    string sVSLogName;                      //Just the filename of the VSLog
    string sApogeeLogName;                  //Just the filename of the Apogee
    string sLogFeedPath;                    //Full path of the VS log that is fed
    string sLogContents;                    //The stream of text that is printed in the feed

    public GameObject goLogReadout;         //The log readout whose height sizes the scroll area
    public Text txtLogFeed;                 //Text that displays the log feed
    public GameObject LogFeedLoader;        //Logo (gif) that loads over the readout/log feed
    public GameObject LogClearLoader;       //Gif that appears when cleraing the logs

    /// <summary>
    /// True while ClearLogs is running. ClearingLogs keeps polling until it goes false and only
    /// then shows the result.
    /// </summary>
    private bool m_bClearingLogs;           //The don't feed and don't clear part of the logs if the user hasen't pressed clear
    private bool m_bClearedLogsSuccessfully;//Did the clearing work, or not?
    private bool m_bClearLogConfirmationActive;//Has the user pressed the clear logs button?
    /// <summary>
    /// Last readout height copied to the scroll content. It starts at 0, so the first Update with a
    /// real height always resizes.
    /// </summary>
    private float m_fLogReadoutHeight;      //The height of the stream of logs

    //Start Function --------------------------------------------------------------
    void Start()
    {

    }

    //Update function --------------------------------------------------------------
    void Update()
    {
        //if the log height has changed in class/data we need to change the size of the scroll area
        if (m_fLogReadoutHeight != goLogReadout.GetComponent<RectTransform>().rect.height)
        {
            // Only resize when the readout height changes. The width is kept and only the height
            // follows the text, so the scroll range matches the log length.
            m_fLogReadoutHeight = goLogReadout.GetComponent<RectTransform>().rect.height;
            float fX = contentLogFeedScrollView.GetComponent<RectTransform>().sizeDelta.x;
            contentLogFeedScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(fX, m_fLogReadoutHeight);
        }

        // API_Table.bLogsFailed is a one-shot signal from log collection. It is cleared here so
        // the failure box opens once per failure rather than every frame.
        if(API_Table.bLogsFailed == true) //Collecting the logs failed
        {
            API_Table.bLogsFailed = false;

            BaseConfirmBox.GetComponentInChildren<Text>().text = "Failed to collect logs to send";
            BaseConfirmBox.SetActive(true);
            EmailForm.SetActive(false);

            // Reset both fetch flags so a new send can start from idle after the failure.
            API_Table.bIsFetchingLog = false;
            API_Table.bFetchLog = false;
        }

    }
    
    //Setet the initial connections of the log feed components - can be called again in case of reset
    public void EstablishLogConnection()
    {
        // GameObject.Find only finds an active object named exactly "EntryPoint". Components are
        // fetched only while their field is still null, so calling this again keeps any existing
        // references.
        EntryPointGO = GameObject.Find("EntryPoint");
        if (VSLogs == null)
        {
            VSLogs = EntryPointGO.GetComponent<VSDashboardLogging>();
        }

        if (apogeeComms == null)
        {
            apogeeComms = EntryPointGO.GetComponent<ApogeeComms>();
        }
    }

    //Get the Log Feed contents to display to the user
    public void GetLogFeed()
    {
        //We search for the entypoint object, but in case we rebooted Apogee - there can be instances were the entrypoint game object fails to load, therefore querying the package to get the logs fails
        //In this case, we must re-initialize everything
        if (VSLogs != null || apogeeComms != null)
        {
            // Log setup runs before any path is built, because the paths below come from
            // ApogeeComms.primaryLogDirectory and its sub-path fields.
            ApogeeComms.SetupApogeeLogs(); //Check the existance

            GetLogNames();      //Initializes the log names for the paths

            if (!Directory.Exists(Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sVSLogFilePath))) //Check for the VS Logs first in the system location
            {
                // The folder is created empty if it is missing, so later reads or clears of this
                // directory do not throw on a missing path.
                ApogeeComms.primaryLogDirectory.CreateSubdirectory(Path.Combine(ApogeeComms.sVSLogFilePath)); //If they don't exist - we make the folder anyway to avoid null exceptions down the road
            }

            
            //Path of the VS log
            sLogFeedPath = Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sVSLogFilePath, sVSLogName);

            // The spinner from FetchLogContentForFeed is hidden only on this branch, once the feed
            // text is about to be written.
            LogFeedLoader.SetActive(false); //The spinner loader that loads over the logs is turned off when the logs have in fact fed

            txtLogFeed.text = VSLogs.GetCurrentVSDsahboardLogContents(); //Put the log feed in the Log Feed Window

        }
        else //If the logs failed to feed, we reconnect them
        {
            // Re-fetch the components from the entry object, then retry the whole feed load.
            EstablishLogConnection();
            GetLogFeed();
        }
    }
    
    //Get the log names for the current fiels of the log paths
    public void GetLogNames()
    {
        // Both names come from the live components, so they follow whichever log file is current
        // when this runs.
        sVSLogName = VSLogs.GetCurrentVSDashboardLogName();
        sApogeeLogName = apogeeComms.GetApogeeLogName();
    }

    //On enable we must load the log feed (ie: when the user navigates from one section of the app to the other)
    void OnEnable()
    {
        // Runs every time the panel is shown, so each visit starts with all dialogs closed and a
        // fresh feed fetch.
        EmailForm.SetActive(false);
        EmailConfirmation.SetActive(false);
        ClearLogConfirmation.SetActive(false);
        m_bClearLogConfirmationActive = false;

        FetchLogContentForFeed(); //Update the logs
    }

    //Fetch the log contents by calling the get log feed functgion and bringing the spinner load
    public void FetchLogContentForFeed()
    {
        LogFeedLoader.SetActive(true);
        // A placeholder is shown while the fetch waits, so the old feed text does not linger for
        // the 5 seconds.
        sLogContents = "Fetching Log Feed...";
        txtLogFeed.text = this.sLogContents.ToString();

        StartCoroutine(WaitToFetchLogs());
    }

    //This function give time for the logs to actually load before feeding
    public IEnumerator WaitToFetchLogs()
    {
        // A fixed 5 second pause before reading. The feed is read once after it and is not polled
        // again.
        yield return new WaitForSeconds(5f);//Give some time for the logs to load

        GetLogFeed();
    }

    //Function to submit the logs by email - calls out the email form and enables the user to enter their/customer's email to send the bundle of logs to
    public void SubmitToQualelin()
    {
        Debug.Log("User clicked SUBMIT TO QUALELIN.");
        EmailForm.SetActive(true);
    }

    //Function to cancel the selection to submit logs - turns off the email form
    public void CancelEmail()
    {
        Debug.Log("User CLOSED email form.");
        EmailForm.SetActive(false);
    }

    //Function to send the email - shows the email form and waits for the send
    public void SendEmail()
    {
        // Clear any earlier collection failure so Update does not show a stale failure box for
        // this send.
        API_Table.bLogsFailed = false;
        EmailForm.SetActive(true);
        StartCoroutine(WaitForEmailSend());
    }

    //Waits for the send, then turns off the loader
    public IEnumerator WaitForEmailSend()
    {
        // After a fixed 3 seconds the shared loader is cleared, whether or not the send finished.
        yield return new WaitForSeconds(3f);

        NavigationFunctions.bLoading = false;
    }

    //This function opens the support page
    public void OpenSupportURL()
    {
        Debug.Log("User opened support website.");

        Application.OpenURL("https://support.example/pages/support/");
    }

    //The User has selected clear logs (pressed the clear logs button in the system screen) - here we opena  confirmation dialog
    public void ConfirmClearLogs()
        {
        ClearLogConfirmation.SetActive(true);
        // Recorded so CloseConfirmationDialog also closes this dialog after the clear result is
        // shown.
        m_bClearLogConfirmationActive = true;
        Debug.Log("User has selected CLEAR LOGS. Opening confirmation dialog.");
    }

    //User Has proceeded to clear logs - here we can also run the logs feed to show that the logs are actually cleared
    public void ClearLogs()
    {
        Debug.Log("User has PROCEEDED to CLEAR LOGS.");

        // Set before the coroutine starts. ClearingLogs waits a full second before its first
        // check, and by then the synchronous clearing below has set both flags.
        m_bClearingLogs = true;
        m_bClearedLogsSuccessfully = false;

        LogClearLoader.SetActive(true); //We would see the clearing logo load in the system screen as logs are cleared

        StartCoroutine(ClearingLogs());

        try
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sVSLogFilePath)); //Links to the directory in the system e.g /data/data/vsdashboard/logs

            // Newest first, so index 0 is the most recent log and the only one the loop below
            // keeps. For example, with logs written at 10:00, 09:00 and 08:00, only the 10:00 file
            // is kept.
            List<FileInfo> files = directoryInfo.GetFiles("*.log", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTime).ToList(); //Collect all the log files (not anymore, but always sorted in descending order)
            // This count covers every file directly in the folder, while the list above holds only
            // .log files from all subfolders.
            if (directoryInfo.GetFiles().Length > 1) //Check that there's more than onmly one file - don't want to delete the last generatored log (some drivers may freeze if we try to clear all of them)
            {
                for (int iFile = 1/*Not zero - leave the most recently generated log - some BT devices don't seem to like the containing folder to be empty*/; iFile < files.Count; iFile++)
                {
                    files[iFile].Delete(); //Clear all the logs in the log actively used
                }
            }
            Debug.Log("VS Logs Cleared, except for most recent/active one.");

            var directoryInfo2 = new DirectoryInfo(Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sApogeeLogFilePath)); //Links to the directory in the system e.g /data/data/apogee/logs
            // Every file here is deleted, including the current one.
            var fileInfo2 = directoryInfo2.GetFiles(); //Only one file can persist in this folder
            foreach (var file in fileInfo2) //Clear said file not using most recent due to some issues that caused crashes
            {
                file.Delete();
            }
            Debug.Log("Apogee Logs Cleared.");

            // Any exception stops the remaining steps, so the folders after the failing one keep
            // their files, and the clear is reported as failed.
            var directoryInfo3 = new DirectoryInfo(Path.Combine(ApogeeComms.primaryLogDirectory.FullName, ApogeeComms.sSubmittedLogsFilePath)); //Links to the log sending folder, temporarily created in /data/data/apogee/logs once the user chooses to email the log files
            var fileInfo3 = directoryInfo3.GetFiles();
            foreach (var file in fileInfo3) //Clear all the files in the folder
            {
                file.Delete();
            }

            var subDirs = directoryInfo3.GetDirectories();
            foreach (var subDir in subDirs) //This portion clears the sub folders within the sending folder mentioned above and clears them
            {
                var subDirfileInfo = subDir.GetFiles();
                foreach (var zipFiles in subDirfileInfo)
                {
                    zipFiles.Delete();
                }
                // DirectoryInfo.Delete() without recursion needs the folder to be empty, so its
                // files are removed first. A folder that holds further folders throws and ends in
                // the catch.
                subDir.Delete();
            }

            Debug.Log("Submission Package Logs Cleared.");

            m_bClearedLogsSuccessfully = true;

        }
        catch (System.Exception e)
        {
            Debug.Log("Failed to clear submission package logs! Exception: " + e.Message);
            m_bClearedLogsSuccessfully = false;
        }
        // Clearing this flag lets the polling ClearingLogs coroutine show the result on its next
        // tick.
        m_bClearingLogs = false; //Terminate the Clear Logs Loader gif
        sLogContents = "";       //Change the log feed
        // The feed text is replaced whether the clear succeeded or failed.
        txtLogFeed.text = "Logs CLEARED.";
    }

    //If the user has pressed clear logs, then hit cancel - return everything to normal
    public void CancelClearLogs()
    {
        Debug.Log("User has CANCELLED clearing LOGS.");

        ClearLogConfirmation.SetActive(false);
        m_bClearLogConfirmationActive = false;
    }

    //This waits a second at a time until the logs are cleared, then shows the result
    public IEnumerator ClearingLogs()
    {
        // Each tick waits a second and then starts a fresh copy of itself while clearing is still
        // marked as running.
        yield return new WaitForSeconds(1f);

        if(m_bClearingLogs == true)
        {
            StartCoroutine(ClearingLogs());
        }

        else
        {
            if(m_bClearedLogsSuccessfully == true)
            {
                BaseConfirmBox.GetComponentInChildren<Text>().text = "Logs successfully cleared";
            }
            else
            {
                BaseConfirmBox.GetComponentInChildren<Text>().text = "Failed to clear logs";
            }

            // Both the loader and the result box change only once clearing is done.
            LogClearLoader.SetActive(false);
            BaseConfirmBox.SetActive(true);
        }
    }

    //Close the confirmation dialog
    public void CloseConfirmationDialog()
    {
        // If the clear-logs confirmation was opened, it closes together with the result box.
        BaseConfirmBox.SetActive(false);
        if(m_bClearLogConfirmationActive == true)
        {
            ClearLogConfirmation.SetActive(false);
        }
    }
}
