using System.IO;
using UnityEngine;
using Newtonsoft.Json;

//The user's settings, kept in AIDSettings.json in persistentDataPath
public class AIDSettings
{
    [JsonProperty] public static bool bHideIntroVideo = false;
    [JsonProperty] public static string sFirmwareServerPath = "https://updates.example/apogee_fw";

    private static string sSettingsFile => Path.Combine(Application.persistentDataPath, "AIDSettings.json");

    //Read the saved settings, if there are any
    public static void LoadSettingsFile()
    {
        if (File.Exists(sSettingsFile))
            JsonConvert.PopulateObject(File.ReadAllText(sSettingsFile), new AIDSettings());
    }

    //Save the settings for the next start
    public static void SaveSettingsFile()
    {
        File.WriteAllText(sSettingsFile, JsonConvert.SerializeObject(new AIDSettings(), Formatting.Indented));
    }
}
