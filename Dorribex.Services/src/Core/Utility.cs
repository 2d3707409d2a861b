/*
 * Static helpers used across the services: string encoding and SHA-1 hashing, epoch seconds, API
 * path building for devices and users, a network clock that takes its proxy settings from
 * preferences, lookup of the newest firmware file, and license handling. The license methods share
 * one file, License.lic in the license directory. SaveLicense writes it, HasLicense and
 * IsCurrentLicenseValid check it, and GetCurrentLicense parses it. CanDecode combines validation
 * with the license's serial terms to decide whether a device's data may be decoded.
 */
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.QualityControl;
using Dorribex.Services.Views;
using Dorribex.Userware;
using DorribexUsb;
using Licensing;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
namespace Dorribex.Services.Core
{
    public class Utility
    {
        protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// ASCII encoding turns non-ASCII characters into '?' before Base64, so "abc" gives "YWJj"
        /// but "é" encodes as if it were "?".
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes
                  = System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode);
            string returnValue
                  = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        public static double GetEpochUnixTime(DateTime utcDatetime)
        {
            // The epoch has an unspecified DateTimeKind and subtraction ignores kind, so the
            // argument is taken as UTC whatever its Kind says; one day after the epoch gives
            // 86400.
            return (utcDatetime - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static string GetSHA1HashData(string data)
        {
            //create new instance of sha1
            SHA1 sha1 = SHA1.Create();

            //convert the input text to array of bytes
            byte[] hashData = sha1.ComputeHash(Encoding.Default.GetBytes(data));

            //create new instance of StringBuilder to save hashed data
            StringBuilder returnValue = new StringBuilder(hashData.Length * 2);

            //loop for each byte and add it to StringBuilder
            foreach (byte b in hashData)
            {
                // Two lowercase hex digits per byte, so the 20-byte SHA-1 hash becomes a
                // 40-character string.
                returnValue.AppendFormat("{0:x2}", b);
            }

            // return hexadecimal string
            return returnValue.ToString();
        }

        public static string GetDeviceURIFromSerial(string serial)
        {
            // The serial is inserted without escaping, so "A1" gives "/api/device/A1/".
            return "/api/device/" + serial + "/";
        }

        public static string GetUserURIFromId(string userId)
        {
            return "/api/user/" + userId + "/";
        }

        public static DateTime GetNetworkDate(IPreferencesManager prefMgr)
        {
            try
            {
                Logger.DebugFormat("{0} called start.", MethodBase.GetCurrentMethod().Name);
                // With no network available, the local clock is returned and the network time
                // source is not tried.
                if (!CheckForInternetConnection())
                {
                    Logger.DebugFormat("{0} called end.", MethodBase.GetCurrentMethod().Name);
                    return DateTime.Now;
                }

                // The callback applies the proxy from preferences to the web request that
                // NetworkTime passes in.
                DateTime time = new NetworkTime().GetDateTime(prefMgr, (request) =>
                {
                    SetProxyOnWebRequest(request, prefMgr);
                });

                Logger.DebugFormat("{0} called end.", MethodBase.GetCurrentMethod().Name);
                return time;
            }
            catch (Exception e)
            {
                // Errors are logged and rethrown, so callers still receive the original exception.
                Logger.ErrorFormat("Error in GetNetworkDate. Exception : {0}", e);
                throw;
            }
        }

        public static void SetProxyOnWebRequest(WebRequest request, IPreferencesManager prefMgr)
        {
            // A proxy is set only when an address and a port other than -1 are both configured;
            // otherwise the request keeps whatever proxy it already had. Credentials are added
            // only when both user name and password are non-empty.
            if (!string.IsNullOrEmpty(prefMgr.GetProxyAddr())
                && prefMgr.GetProxyPort() != -1)
            {
                WebProxy proxy = new WebProxy(prefMgr.GetProxyAddr(), prefMgr.GetProxyPort());
                if (!string.IsNullOrEmpty(prefMgr.GetProxyUsername())
                    && !string.IsNullOrEmpty(prefMgr.GetProxyPass()))
                {
                    proxy.Credentials= new NetworkCredential(prefMgr.GetProxyUsername(), prefMgr.GetProxyPass());
                }
                request.Proxy = proxy;
            }
        }

        private static UInt32 SwapEndianness(ulong x)
    {
        return (uint)(((x & 0x000000ff) << 24) +
                       ((x & 0x0000ff00) << 8) +
                       ((x & 0x00ff0000) >> 8) +
                       ((x & 0xff000000) >> 24));
    }

        public static bool CheckForInternetConnection()
        {
            Logger.DebugFormat("{0} called start.", MethodBase.GetCurrentMethod().Name);
            try
            {
                // Reports only whether any network interface is up; no host is contacted, so true
                // does not mean the internet is reachable. Any exception counts as no network.
                bool isNetworkAVailable = NetworkInterface.GetIsNetworkAvailable();
                Logger.DebugFormat("{0} called end.", MethodBase.GetCurrentMethod().Name);
                return isNetworkAVailable;
            }
            catch
            {
                Logger.DebugFormat("{0} called end.", MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        public static string GetFirmwareFilePath()
        {
            string localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Directory.GetFiles throws if this folder doesn't exist.
            string firmwareDirectory = Path.Combine(localApplicationDataPath, @"Fabrikam_Labs\FIRMWARE");
            string latestFile = null;

            // Looking for latest firmware file
            Regex firmwareFilePattern = new Regex(@"dorribex_\d+_\d+_\d+.*\.hff");

            foreach (string file in Directory.GetFiles(firmwareDirectory))
            {
                // If pattern matched
                string fileName = Path.GetFileName(file);
                // The pattern is unanchored and tested against the full path, so any path
                // containing dorribex_N_N_N followed later by .hff matches.
                if (firmwareFilePattern.Match(file).Success)
                {
                    // The first match is taken as the latest, and each later match replaces it
                    // only if its parsed version is greater.
                    if (latestFile == null)
                    {
                        latestFile = fileName;
                    }
                    else
                    {
                        // Getting versions and comparing versions
                        Version version1 = Dorribex.Services.Core.Utility.GetVersionFromFirmwareFile(latestFile);
                        // GetVersionFromFirmwareFile strips directory and extension itself, so the
                        // full path here and the bare file name above are compared alike.
                        Version version2 = Dorribex.Services.Core.Utility.GetVersionFromFirmwareFile(file);
                        if (version2 > version1)
                        {
                            latestFile = fileName;
                        }
                    }
                }
            }

            // Returns the full path of the newest match, or null when the folder holds no matching
            // file.
            if (latestFile != null)
            {
                return Path.Combine(firmwareDirectory, latestFile);
            }
            else
            {
                return null;
            }
        }

        public static Version GetVersionFromFirmwareFile(string firmwareFileName)
        {
            string fileName = Path.GetFileNameWithoutExtension(firmwareFileName);
            // Splits on each of the characters '_', 'R' and 'C', dropping the empty parts between
            // them: "dorribex_1_2_3.hff" gives four parts and version 1.2.3,
            // "dorribex_1_2_3_RC4.hff" five parts and version 1.2.3.4.
            string[] split = fileName.Split("_RC".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            // Fewer than four parts gives null, and a part that isn't a number makes int.Parse
            // throw.
            if (split.Length == 4)
            {
                return new Version(int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]));
            }
            else if (split.Length > 4)
            {
                return new Version(int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]));
            }
            else
            {
                return null;
            }
        }

        public static bool ValidateLicense(string path)
        {
            // Reading and parsing the license happen outside the try, so a missing or malformed
            // license file throws instead of returning false. Failures reading public.xml beside
            // the assembly, or during validation, give false. The reasons list filled by
            // validation is not returned.
            string xmlText = File.ReadAllText(path);
            License license = License.BuildLicenseFromXml(xmlText);
            try
            {
                string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string publicKeyFile = Path.Combine(appPath, "public.xml");
                string publicKeyText = File.ReadAllText(publicKeyFile);

                List<string> reasons = new List<string>();
                return License.ValidateLicense(license, publicKeyText, reasons);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string getLicensePath()
        {
            // Shared by HasLicense and GetCurrentLicense; IsCurrentLicenseValid and SaveLicense
            // build the same path themselves.
            return Path.Combine(HxEnvironment.GetLicenseDir(), "License.lic");
        }

        public static void SaveLicense(string licensePath)
        {
            string xmlText = File.ReadAllText(licensePath);
            // Copies the text of the chosen file into License.lic, replacing any earlier license,
            // without validating it.
            File.WriteAllText(Path.Combine(HxEnvironment.GetLicenseDir(), "License.lic"), xmlText);
        }

        public static bool IsCurrentLicenseValid()
        {
            // A missing file gives false without any read; an existing but malformed one throws
            // from ValidateLicense.
            if (!HasLicense())
                return false;

            string licensePath = Path.Combine(HxEnvironment.GetLicenseDir(), "License.lic");
            return ValidateLicense(licensePath);
        }

        public static bool HasLicense()
        {
            string licensePath = getLicensePath();
            return File.Exists(licensePath);
        }

        public static License GetCurrentLicense()
        {
            string licensePath = getLicensePath();
            string xmlText = File.ReadAllText(licensePath);
            return License.BuildLicenseFromXml(xmlText);
        }

        public static bool CanDecode(string serial)
        {
            // The license is validated on every call and then read again to inspect its terms.
            if (!IsCurrentLicenseValid())
                return false;
            License license = GetCurrentLicense();
            // A "*" entry in the license's serial terms allows decoding for every device;
            // otherwise the serial itself must be among those terms.
            if (license.Terms.Dorribexs.Contains("*"))
                return true;
            return license.Terms.Dorribexs.Contains(serial);
        }
    }
}
