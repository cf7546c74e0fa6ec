// Starts the example as the program does, anew for each test; the scripts share static state, so tests run one at a time
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Program
{
    public static string sDataPath => Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "QualeLin", "Apogee Intelligent Dashboard");
    public static string sServer = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/apogee_fw"));

    //A new machine: an empty user folder, and the settings file if one is given
    public static void NewMachine(string sSettings = null)
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("aid").FullName);
        Directory.CreateDirectory(sDataPath);
        if (sSettings != null)
            File.WriteAllText(Path.Combine(sDataPath, "AIDSettings.json"), sSettings);
    }

    //Quit, put every static of the program, the engine and the unit back as at launch, and start the example
    public static void Start()
    {
        foreach (GameObject go in GameObject.all.Where(g => g.parent == null).ToList())
            UnityEngine.Object.Destroy(go);
        foreach (Type type in typeof(API_Table).Assembly.GetTypes().Concat(typeof(Player).Assembly.GetTypes()))
            if (!type.IsGenericTypeDefinition)
                type.TypeInitializer?.Invoke(null, null);
        Dashboard.Start();
    }

    public static void Do(params string[] asCommands)
    {
        foreach (string sCommand in asCommands)
            Dashboard.Do(sCommand);
    }

    public static T Get<T>(string sPath) where T : class => Dashboard.Find(sPath).GetComponent<T>();

    public static bool IsOpen(string sPath) => Dashboard.Find(sPath).activeInHierarchy;

    //Frames until a background task has done its part
    public static void Until(Func<bool> condition)
    {
        for (Stopwatch watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(1))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out");
            Player.Frame();
        }
    }
}
