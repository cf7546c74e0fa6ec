using System;
using System.IO;
using System.Net.Http;

namespace Assets.Scripts
{
    //Fetches the file at a URL, http(s) or file://, to a local path
    public class FileDownloader
    {
        private static HttpClient client = new HttpClient();

        //Download one file, making its folder; throws when the file can't be had
        public void DownloadFile(string sUrl, string sDestination)
        {
            Uri uri = new Uri(sUrl);
            Directory.CreateDirectory(Path.GetDirectoryName(sDestination));
            if (uri.IsFile)
                File.Copy(uri.LocalPath, sDestination, true);
            else
                File.WriteAllBytes(sDestination, client.GetByteArrayAsync(uri).Result);
        }
    }
}
