using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using log4net;
using Newtonsoft.Json;

namespace Dorribex.Services.Core
{
    /// <summary>
    /// Fetches the newest firmware listed by GET ServerUrl/api/firmware/ (no authentication) into
    /// the FIRMWARE folder that Utility.GetFirmwareFilePath reads, as dorribex_X_Y_Z.hff, unless
    /// that file is already there.
    /// </summary>
    public class FirmwareDownloader
    {
        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IPreferencesManager _prefMgr = new PreferencesManager();

        /// <summary>
        /// Runs synchronously; failures propagate to the caller.
        /// </summary>
        public void Download()
        {
            string serverUrl = _prefMgr.GetServerUrl();
            ResponseList<MetaData, FirmwareFile> list;
            using (WebResponse response = Get(serverUrl + "/api/firmware/"))
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                list = JsonConvert.DeserializeObject<ResponseList<MetaData, FirmwareFile>>(reader.ReadToEnd());
            }
            FirmwareFile newest = list.objects.OrderByDescending(f => new Version(f.version)).FirstOrDefault();
            if (newest == null)
                return;

            // Named from the version, in the form Utility.GetFirmwareFilePath looks for.
            Version version = new Version(newest.version);
            string fileName = string.Format("dorribex_{0}_{1}_{2}.hff", version.Major, version.Minor, version.Build);
            string firmwareDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Fabrikam_Labs\FIRMWARE");
            Directory.CreateDirectory(firmwareDirectory);
            string filePath = Path.Combine(firmwareDirectory, fileName);
            if (File.Exists(filePath))
                return;

            Logger.InfoFormat("Downloading firmware {0} from {1}", newest.version, newest.file);
            // Written under a name the firmware pattern does not match, then renamed, so a broken
            // download is never taken for a firmware file.
            string tempPath = Path.Combine(firmwareDirectory, "download.tmp");
            using (WebResponse response = Get(new Uri(new Uri(serverUrl), newest.file).ToString()))
            using (Stream input = response.GetResponseStream())
            using (FileStream output = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
            {
                input.CopyTo(output);
            }
            File.Move(tempPath, filePath);
        }

        private WebResponse Get(string url)
        {
            WebRequest request = WebRequest.Create(url);
            request.Headers["X-Api-Version"] = _prefMgr.GetApiVersion();
            Utility.SetProxyOnWebRequest(request, _prefMgr);
            return request.GetResponse();
        }

        /// <summary>
        /// One item of the firmware list.
        /// </summary>
        private class FirmwareFile
        {
            public string version { get; set; }
            public string file { get; set; }
        }
    }
}
