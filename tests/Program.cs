// Runs each test in a load context of its own, so that it starts with every static of the program, the engine
// and the unit as at launch, and starts the example as the program does; tests run one at a time
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Program
{
    /// <summary>
    /// A property, so it follows the XDG_CONFIG_HOME that Start sets.
    /// </summary>
    public static string sDataPath => Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "QualeLin", "Apogee Intelligent Dashboard");
    public static string sServer = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/apogee_fw"));

    class FreshContext : AssemblyLoadContext
    {
        /// <summary>
        /// Only these load again; null leaves the others, such as Xunit, shared from the default
        /// context.
        /// </summary>
        protected override Assembly Load(AssemblyName name) => name.Name is "Stubs" or "Assembly-CSharp" or "Example" or "Tests"
            ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    //Runs the calling test again in a fresh load context; false when it is already running in one
    public static bool RunFresh(object test, [CallerMemberName] string sTest = "")
    {
        // Inside the fresh context the test's assembly is not in Default, so the caller runs its
        // body.
        if (AssemblyLoadContext.GetLoadContext(test.GetType().Assembly) != AssemblyLoadContext.Default)
            return false;
        Type type = new FreshContext().LoadFromAssemblyPath(test.GetType().Assembly.Location).GetType(test.GetType().FullName);
        try { type.GetMethod(sTest).Invoke(Activator.CreateInstance(type), null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    //Start on a new machine, with the settings file if one is given
    public static void Start(string sSettings = null)
    {
        // A new folder on each Start stands for a new machine; Restart keeps it.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("aid").FullName);
        Directory.CreateDirectory(sDataPath);
        if (sSettings != null)
            File.WriteAllText(Path.Combine(sDataPath, "AIDSettings.json"), sSettings);
        Dashboard.Start();
    }

    //Quit and start again on the same machine
    public static void Restart()
    {
        // Copied to a list before destroying, as Destroy may change GameObject.all.
        foreach (GameObject go in GameObject.all.Where(g => g.parent == null).ToList())
            UnityEngine.Object.Destroy(go);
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
        // Real time, at most 20 s; the sleep lets background threads move.
        for (Stopwatch watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(1))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out");
            Player.Frame();
        }
    }
}
