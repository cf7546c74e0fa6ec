//Where the dashboard is installed, written to AIDLocationData.json by EntryPoint
public class InstallLocation
{
    /// <summary>
    /// Written to JSON under this field's name.
    /// </summary>
    public string Location;
}
