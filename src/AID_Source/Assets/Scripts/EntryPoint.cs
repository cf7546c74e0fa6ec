using System;
using System.IO;
using System.Reflection; // required for MethodInfo
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Apogee.Comms;
using static Apogee.Comms.ApogeeComms;

//Entry point to initialize application storage
public class EntryPoint : MonoBehaviour
{
    // Object Declarations
    private GameObject EntryPointGO;
    private static ApogeeComms apogeeComms;

    //Variables    
    private float fDeltaTime;
    private float fCurrentTime;
    private float fLastTime;

    public UnityEngine.Video.VideoPlayer SplashVideo;
    
    // Called first
    private void Awake()
    {
        //Sets the location of the AID_Source Directories
        string sLocationJsonFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("Roaming", "LocalLow/"), "QualeLin/Apogee Intelligent Dashboard/AIDLocationData.json");
        // On macOS Application.dataPath is the bundle's Contents folder, so two levels up is the
        // folder holding the .app. On Windows it is the _Data folder, so one level up is the exe's
        // folder. Other platforms, including the editor, keep dataPath unchanged.
        string appDataPath = Application.dataPath;
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            appDataPath += ("/../../");
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            appDataPath += ("/../");
        }

        // Both branches write the same content, so the location file is rewritten with the current
        // install path on every launch. Write errors are ignored so startup still continues.
        if (!File.Exists(sLocationJsonFile))
        {
            try
            {
                InstallLocation InstallLocation = new InstallLocation();
                InstallLocation.Location = appDataPath;
                File.WriteAllText(sLocationJsonFile, JsonConvert.SerializeObject(InstallLocation));
            }
            catch (Exception e)
            {
            }
        }
        else
        {
            try
            {
                InstallLocation InstallLocation = new InstallLocation();
                InstallLocation.Location = appDataPath;
                File.WriteAllText(sLocationJsonFile, JsonConvert.SerializeObject(InstallLocation));
            }
            catch (Exception e)
            {
            }
        }

        // Once AID_Source Directories are set, load saved user settings object
        AIDSettings.LoadSettingsFile();

        //This allows the entrypoint object to persist throughout all scenes
        DontDestroyOnLoad(gameObject);

        // Scene 1 loads when the splash video reaches its end. SplashVideo must be assigned in the
        // inspector, or this line throws.
        SplashVideo.loopPointReached += LoadScene;
    }

    void Start()
    {
        //Find the EntryPoint Game Object and attach to global variable
        EntryPointGO = GameObject.Find("EntryPoint");

        // If APOGEE Comms variable is not assigned to an object, find and assign
        if (apogeeComms == null)
        {
            // apogeeComms is static, so the lookup only runs while it is still null. It requires
            // an object named "EntryPoint" that carries an ApogeeComms component.
            apogeeComms = EntryPointGO.GetComponent<ApogeeComms>();
        }

        // Disarm APOGEE
        apogeeComms.Disarm();

        // Millisecond is only the 0–999 component of the wall clock, not an elapsed time.
        fCurrentTime = DateTime.Now.Millisecond;
    }

    public IEnumerator PlaySplashVideo()
    {
        // This only waits six seconds. The scene change is driven by the video's end event, not by
        // this coroutine.
        yield return new WaitForSeconds(6);
    }

    private void LoadScene(VideoPlayer vp)
    {
        SceneManager.LoadScene(1);
    }

    void OnDestroy()
    {
        // Destroys the shared ApogeeComms component when this persistent object is torn down.
        Destroy(apogeeComms);
    }

    // Production Update
    private void Update()
    {

    }
}
