using System.IO;

namespace Assets.Scripts
{
    //A product on the update server: where a version is served, where it is kept, and its download
    public class Product
    {
        public string DisplayName;
        public string ServerPath;
        public string Version;
        public string TempPath;
        public string ManifestName;
        public string ExeName;
        public string LocalPath;
        public ProgramState State;
        public Download Download;

        //The folder that this version is downloaded to
        public string LocalFolder => Path.Combine(LocalPath, TempPath, Version);

        //Set up the download of this version
        public void Init(string sName)
        {
            Download = new Download(this);
            UnityEngine.Debug.Log(sName + " " + Version + " can be downloaded from " + ServerPath);
        }
    }
}
