// The short example that does the Unity player's part: it builds scene 0 (the splash) and scene 1 (the dashboard)
// in code, runs frames on the engine stand-in, and reads typed commands that stand for the user's clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Dashboard
{
    /// <summary>
    /// Set only at the end of BuildDashboard; Start runs frames until it turns true.
    /// </summary>
    static bool bDashboardLoaded;

    //Start, then run each typed command
    public static void Main()
    {
        Start();
        Console.WriteLine("Dashboard loaded. Commands: NAME METHOD, NAME MEMBER VALUE, open NAME, close NAME, wait SECONDS, show");
        // Reads until end of input, so a piped file of commands ends the run after its last line.
        for (string sLine; (sLine = Console.ReadLine()) != null;)
            Do(sLine);
    }

    //Load scene 0 and run frames until the splash has played and scene 1 is loaded
    public static void Start()
    {
        // Cleared so that a second Start, as after a restart, waits for scene 1 again.
        bDashboardLoaded = false;
        Application.companyName = "QualeLin";
        Application.productName = "Apogee Intelligent Dashboard";
        Player.Start(BuildSplash, BuildDashboard);
        while (!bDashboardLoaded)
            Player.Frame();
        // One frame more once scene 1 is built, so its scripts have had a frame before the first
        // command.
        Player.Frame();
        Console.WriteLine("Scene 1 loaded");
    }

    //Scene 0: EntryPoint with the link to the unit and the dashboard log, and the splash video
    static void BuildSplash()
    {
        GameObject entryPoint = new GameObject("EntryPoint");
        entryPoint.AddComponent<Apogee.Comms.ApogeeComms>();
        entryPoint.AddComponent<VSDashboardLogs.VSDashboardLogging>();
        VideoPlayer splash = new GameObject("SplashVideo").AddComponent<VideoPlayer>();
        splash.length = 6;
        splash.loopPointReached += source => Console.WriteLine("Splash video ended");
        entryPoint.AddComponent<EntryPoint>().SplashVideo = splash;
    }

    //Scene 1: each script on an object named after its screen, with the dialogs and UI that it names as children
    static void BuildDashboard()
    {
        ToolTipSystem toolTip = Build<ToolTipSystem>("ToolTipSystem");
        // A Text on the button's object gives the button a readable label.
        toolTip.btnTroubleshoot.gameObject.AddComponent<Text>();
        IntroVideo introVideo = Build<IntroVideo>("IntroVideo");
        introVideo.toggleHideIntroVideo.AddComponent<Toggle>();
        WizardNavigationSystem wizard = Build<WizardNavigationSystem>("Wizard");
        // Linked fields are set before Build fills the rest, so they keep these objects instead of
        // getting empty children.
        NavigationFunctions navigation = Build<NavigationFunctions>("NavigationFunctions", n =>
        {
            n.ToolTip = toolTip.gameObject;
            n.IntroVideo = introVideo.gameObject;
            n.Wizard = wizard.gameObject;
        });
        // FirmwareUpdate comes first so Tools can share its overwrite dialog rather than get one
        // of its own.
        FirmwareUpdate firmwareUpdate = Build<FirmwareUpdate>("FirmwareUpdate", f => f.NavigationFunctionsGO = navigation.gameObject);
        Build<ToolsManager>("Tools", t =>
        {
            t.FirmwareUpdateDialog = firmwareUpdate.gameObject;
            t.ConfirmFWOverwriteDialog = firmwareUpdate.ConfirmFWOverwriteDialog;
            t.NavigationFunctionsGO = navigation.gameObject;
        });
        Build<SystemControls>("SystemControls").tglMic.gameObject.AddComponent<CanvasGroup>();
        Build<SystemConnection>("SystemConnection");
        Build<SupportSystem>("Support").BaseConfirmBox.AddComponent<Text>();
        LightingFunctions lighting = Build<LightingFunctions>("Lighting");
        lighting.ApogeeLogo.AddComponent<Renderer>();
        lighting.ApogeeLine.AddComponent<Renderer>();
        // Color is a struct, so Build leaves these fields alone and they would stay all zero.
        lighting.clrBlue = new Color(0, 0, 1, 1);
        lighting.clrRed = new Color(1, 0, 0, 1);
        lighting.clrOrange = new Color(1, 0.5f, 0, 1);
        lighting.clrWhite = new Color(1, 1, 1, 1);
        lighting.clrBlack = new Color(0, 0, 0, 1);
        Build<IRSystem>("IRSystem");
        Build<MainMenuButton>("MainMenuButton");

        //The toggles' On Value Changed event calls ChangeBackground
        HandednessToggleSwitch handedness = Build<HandednessToggleSwitch>("Handedness");
        handedness.ThisToggle.onValueChanged.AddListener(bOn => handedness.ChangeBackground());
        ToggleSwitch toggleSwitch = Build<ToggleSwitch>("ToggleSwitch");
        toggleSwitch.ThisToggle.onValueChanged.AddListener(bOn => toggleSwitch.ChangeBackground());
        ToggleSwitchPrefab toggleSwitchPrefab = Build<ToggleSwitchPrefab>("ToggleSwitchPrefab");
        toggleSwitchPrefab.ThisToggle.onValueChanged.AddListener(bOn => toggleSwitchPrefab.ChangeBackground());

        //Closed until opened
        foreach (string sClosed in new[] { "ToolTipSystem", "Wizard", "FirmwareUpdate", "FirmwareUpdate/RebootTimer", "FirmwareUpdate/RebootConfirmation", "ConfirmFWOverwriteDialog",
            "Tools/RebootTimer", "FactoryResetReminder", "BaseConfirmBox", "LogClearLoader" })
            Find(sClosed).SetActive(false);
        // Set last, once every dialog is closed. Paths like FirmwareUpdate/RebootTimer pick one of
        // two objects with the same name.
        bDashboardLoaded = true;
    }

    //An object holding script T; each field left empty gets a child named after it, or blank art
    static T Build<T>(string sName, Action<T> link = null) where T : Component
    {
        T script = new GameObject(sName).AddComponent<T>();
        // The link runs first, and the loop below skips any field it filled.
        link?.Invoke(script);
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            // Skips fields already set and those that are not engine objects, such as strings,
            // bools and colours.
            if (field.GetValue(script) != null || !type.IsAssignableTo(typeof(UnityEngine.Object)))
                continue;
            if (type == typeof(GameObject))
                field.SetValue(script, new GameObject(field.Name, script.gameObject));
            else if (type.IsSubclassOf(typeof(Component)))
                field.SetValue(script, new GameObject(field.Name, script.gameObject).AddComponent(type));
            else
            {
                // Any other engine object type needs a public parameterless constructor, else
                // Activator throws.
                UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(type);
                art.name = field.Name;
                field.SetValue(script, art);
            }
        }
        return script;
    }

    //Run one typed command, then one frame
    public static void Do(string sLine)
    {
        // At most three words: the third keeps its spaces, so a value may be a sentence or JSON.
        string[] asWords = sLine.Trim().Split(' ', 3);
        try
        {
            // A blank line splits to one empty word and matches nothing, but still runs a frame.
            if (asWords[0] == "show")
                Show();
            else if (asWords[0] == "wait")
                Player.Run(float.Parse(asWords[1], CultureInfo.InvariantCulture));
            else if (asWords[0] == "open" || asWords[0] == "close")
                Find(asWords[1]).SetActive(asWords[0] == "open");
            else if (asWords.Length == 2)
                Click(asWords[0], asWords[1]);
            else if (asWords.Length == 3)
                Set(asWords[0], asWords[1], asWords[2]);
        }
        catch (Exception e)
        {
            // Reflection wraps what Click and Set throw, so the inner exception holds the real
            // message.
            Console.WriteLine("Can't do \"" + sLine + "\": " + (e.InnerException ?? e).Message);
        }
        Player.Frame();
    }

    //A button's click: a public method of a script on the object
    static void Click(string sName, string sMethod)
    {
        foreach (Component component in Find(sName).components)
        {
            // Only public methods without parameters; the first component that has one wins.
            MethodInfo method = component.GetType().GetMethod(sMethod, Type.EmptyTypes);
            if (method != null)
            {
                method.Invoke(component, null);
                return;
            }
        }
        throw new MissingMethodException(sName, sMethod);
    }

    //A user's change of a field or property of a script or UI component on the object, or of a static class
    static void Set(string sName, string sMember, string sValue)
    {
        // An object's name wins over a class's; a static class is searched only when no object
        // matches.
        GameObject go = GameObject.all.FirstOrDefault(g => IsNamed(g, sName));
        var targets = go != null
            ? go.components.Select(c => (type: c.GetType(), target: (object)c))
            : typeof(API_Table).Assembly.GetTypes().Concat(typeof(Player).Assembly.GetTypes()).Where(t => t.Name == sName).Select(t => (type: t, target: (object)null));
        foreach (var (type, target) in targets)
        {
            MemberInfo member = type.GetMember(sMember, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault();
            if (member is FieldInfo field)
                field.SetValue(target, ParseValue(field.FieldType, sValue));
            else if (member is PropertyInfo property)
                property.SetValue(target, ParseValue(property.PropertyType, sValue));
            else
                continue;
            return;
        }
        throw new MissingMemberException(sName, sMember);
    }

    //A typed value: a string or an enum name as it is, else JSON
    static object ParseValue(Type type, string sValue)
    {
        if (type == typeof(string))
            return sValue;
        // Enum names are case sensitive. JSON covers bools, numbers and objects such as
        // {"Version": "1.8.0"}.
        return type.IsEnum ? Enum.Parse(type, sValue) : JsonConvert.DeserializeObject(sValue, type);
    }

    //Every active object with its texts, toggles, dropdown options, sprites and colours
    static void Show()
    {
        foreach (GameObject go in GameObject.all.Where(g => g.activeInHierarchy))
        {
            // Components without a description are dropped; an object with none prints just its
            // path.
            string sParts = string.Join("; ", go.components.Select(Describe).Where(s => s != null));
            Console.WriteLine(PathOf(go) + (sParts == "" ? "" : ": " + sParts));
        }
        Console.WriteLine("Cursor: " + Cursor.current?.name + "; URL opened: " + Application.openedURL);
    }

    static string Describe(Component c) => c switch
    {
        Text text => "\"" + text.text + "\"",
        Image image => "sprite " + image.sprite?.name + ", " + image.color,
        Toggle toggle => (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : ", disabled"),
        Dropdown dropdown => "options " + string.Join(", ", dropdown.options.Select(o => o.text)) + ", selected " + dropdown.value,
        Button button => button.interactable ? "button" : "button, disabled",
        Renderer renderer => "material " + string.Join(", ", renderer.material.colors.Select(kv => kv.Key + " " + kv.Value)),
        CanvasGroup group => "alpha " + group.alpha,
        Animator animator => "played " + animator.played,
        _ => null
    };

    //An object by name, or by a path Parent/Child where names repeat
    public static GameObject Find(string sPath) => GameObject.all.FirstOrDefault(g => IsNamed(g, sPath)) ?? throw new ArgumentException("no object " + sPath);

    /// <summary>
    /// The leading slash makes matches whole names: "/Tools/RebootTimer" ends with "/RebootTimer"
    /// but not "/Timer". The first match in GameObject.all is used.
    /// </summary>
    static bool IsNamed(GameObject go, string sPath) => ("/" + PathOf(go)).EndsWith("/" + sPath);

    static string PathOf(GameObject go) => go.parent == null ? go.name : PathOf(go.parent) + "/" + go.name;
}
