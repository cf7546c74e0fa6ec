using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts
{
    //Downloads a product's version in the background: its manifest, then the files that the manifest lists
    public class Download
    {
        private Product product;
        private CancellationTokenSource cancel;

        public Download(Product product)
        {
            this.product = product;
        }

        //Fetch a manifest; returns "Success" or what went wrong
        public static string DownloadManifest(FileDownloader fd, string sUrl, string sDestination)
        {
            try
            {
                fd.DownloadFile(sUrl, sDestination);
                return "Success";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        //Start the download anew, in the background
        public void Start()
        {
            lock (this)
            {
                cancel = new CancellationTokenSource();
                product.State = ProgramState.Downloading;
            }
            CancellationToken token = cancel.Token;
            Task.Run(() => DownloadFiles(token));
        }

        //Stop the download
        public void Pause()
        {
            lock (this)
            {
                cancel?.Cancel();
                product.State = ProgramState.Paused;
            }
        }

        //Whether this version's package is already downloaded
        public bool LocalVersionExists()
        {
            return File.Exists(Path.Combine(product.LocalFolder, product.ExeName));
        }

        //Fetch the version's manifest and its files, then Downloaded, or Error when one can't be had
        private void DownloadFiles(CancellationToken token)
        {
            FileDownloader fd = new FileDownloader();
            string sServerFolder = product.ServerPath + "/" + product.Version + "/";
            string sManifest = Path.Combine(product.LocalFolder, product.ManifestName);
            ProgramState result = ProgramState.Error;
            string sStatus = DownloadManifest(fd, sServerFolder + product.ManifestName, sManifest);
            try
            {
                if (sStatus == "Success")
                {
                    foreach (string sFile in JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(sManifest)))
                    {
                        token.ThrowIfCancellationRequested();
                        fd.DownloadFile(sServerFolder + sFile, Path.Combine(product.LocalFolder, sFile));
                    }
                    result = ProgramState.Downloaded;
                }
            }
            catch (Exception e)
            {
                sStatus = e.Message;
            }
            Debug.Log(product.DisplayName + " " + product.Version + " download: " + (result == ProgramState.Downloaded ? "done" : sStatus));

            lock (this)
            {
                if (!token.IsCancellationRequested) product.State = result;
            }
        }
    }
}
