/*
 * Builds a table of logical drives and the physical disks they sit on at construction, then finds
 * the serial number of the disk holding the Windows folder. Allocate sends that serial with a
 * program name, key and email as JSON through postdata, which Base64-encodes the request and
 * decodes the reply. A reply counts only when errorCode is OK and actCode equals the MD5 of
 * errorCode, errorMsg and the serial. Outcomes are left in the shared errorCode and errorMsg
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace System.Sub.Utils
{
    public class HeapSpace
    {
        /// <summary>
        /// Filled once by the constructor, with one entry per logical drive.
        /// </summary>
        public IList<HatuuSanahOi> hatuuSanahOinuud = new List<HatuuSanahOi>();

        /// <summary>
        /// Holds the server's code, or TR, UN or EX for a failed hash check, a reply missing a
        /// field, or an exception.
        /// </summary>
        public string errorCode = "";
        public string errorMsg  = "";

        // The licence server's address, in the form postdata takes it.
        public string serverAddress = "aHR0cDovL3d3dy5hbnVnYWFzLmNvbS9idXJ0Z2VsL2hhZXNoLnBocA==";

        /// <summary>
        /// A failing WMI query throws out of the constructor, since nothing here catches it.
        /// </summary>
        public HeapSpace()
        {
            GetAllDiskDrives();
        }

        /// <summary>
        /// Compares the path's first two characters, upper-cased, with each drive letter:
        /// C:\Windows gives C:, which returns that disk's serial. Blank input or no match returns
        /// empty.
        /// </summary>
        public string ZamaasSanahOinDugaar(string zam)
        {
            if (string.IsNullOrWhiteSpace(zam)) return "";
            string drive = zam.Substring(0, 2).ToUpper();
            foreach (HatuuSanahOi hso in hatuuSanahOinuud)
            {
                if (hso.sanahOIDrive.Substring(0,2) == drive)
                    return hso.sanahOIDugaar;
            }
            return "";
        }

        public string SanahOinDugaarNuutslah(string sanahoinDugaar)
        {
            if (string.IsNullOrWhiteSpace(sanahoinDugaar)) return "";
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(sanahoinDugaar));
                Guid guid   = new Guid(hash);
                return guid.ToString().ToUpper();
            }
        }
        /// <summary>
        /// Only partitions that carry a logical disk produce an entry, so a disk with two lettered
        /// partitions appears twice.
        /// </summary>
        private void GetAllDiskDrives()
        {
            //https://msdn.microsoft.com/en-us/library/windows/desktop/aa394132(v=vs.85).aspx
            ManagementObjectSearcher groupmos = new ManagementObjectSearcher("Select * from Win32_DiskDrive");
            foreach (ManagementObject groupmo in groupmos.Get())
            {
                string deviceid = groupmo["DeviceID"].ToString();
                string serialnumber = groupmo["SerialNumber"].ToString();

                // Backslashes must be doubled to sit inside the quoted WQL key below.
                deviceid = deviceid.Replace(@"\", @"\\");

                ManagementObjectSearcher PartMos = new ManagementObjectSearcher(
                     String.Format("ASSOCIATORS OF {{Win32_DiskDrive.DeviceID=\"{0}\"}} WHERE AssocClass = Win32_DiskDriveToDiskPartition", deviceid));
                foreach (ManagementObject PartMo in PartMos.Get())
                {
                    string devpartid = PartMo["DeviceID"].ToString();
                    ManagementObjectSearcher DiskMos = new ManagementObjectSearcher(
                         String.Format("ASSOCIATORS OF {{Win32_DiskPartition.DeviceID='{0}'}} WHERE AssocClass = Win32_LogicalDiskToPartition", devpartid));
                    foreach (ManagementObject DiskMo in DiskMos.Get())
                    {
                        HatuuSanahOi hso = new HatuuSanahOi();
                        hso.sanahOI       = groupmo["Caption"].ToString();
                        hso.sanahOIHayag  = groupmo["DeviceID"].ToString();
                        // Upper-cased to match the upper-cased lookup in ZamaasSanahOinDugaar.
                        hso.sanahOIDrive  = DiskMo["DeviceID"].ToString().ToUpper();
                        hso.sanahOIDugaar = groupmo["SerialNumber"].ToString();
                        hso.sanahOIPart   = PartMo["DeviceID"].ToString();
                        hatuuSanahOinuud.Add(hso);
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only for a verified OK reply; every other outcome returns false.
        /// </summary>
        public bool Allocate(string prog, string email, string tulhuur)
        {
            bool allowed = false;
            try
            {
                // SystemRoot ties the request to the serial of the disk holding Windows.
                string systemdir = Environment.GetEnvironmentVariable("SystemRoot");
                string sanahoinDugaar = ZamaasSanahOinDugaar(systemdir);
                // Doubled braces become literal JSON braces after String.Format.
                string smsg = "{{\"m\":\"activate\", \"p\":\"{0}\", \"t\": \"{1}\", \"ht\":\"{2}\",\"e\":\"{3}\"}}";
                string msg = string.Format(smsg, prog, tulhuur.ToUpper(), sanahoinDugaar, email);
                string result = postdata(serverAddress, msg);
                // Fields are read by regex and must be non-empty quoted strings.
                Match mervice_name = Regex.Match(result, "\"errorCode\":\"([^\"]+)\"");
                Match mservice_msg = Regex.Match(result, "\"errorMsg\":\"([^\"]+)\"");
                if (mervice_name.Success && mservice_msg.Success)
                {
                    errorCode = mervice_name.Groups[1].Value;
                    errorMsg  = mservice_msg.Groups[1].Value;
                    if (errorCode == "OK")
                    {
                        Match mclient = Regex.Match(result, "\"actCode\":\"([^\"]+)\"");
                        // A missing actCode gives an empty string, which never equals the 32-digit
                        // hash.
                        string clientmd5 = mclient.Groups[1].Value.ToLower();
                        // For example, code OK, message Done and serial ABC hash the string
                        // OKDoneABC, whose lower-case hex MD5 must equal actCode.
                        string recvString = errorCode + errorMsg + sanahoinDugaar;
                        var asciiBytes = Encoding.ASCII.GetBytes(recvString);
                        var hashedBytes = System.Security.Cryptography.MD5.Create().ComputeHash(asciiBytes);
                        recvString = BitConverter.ToString(hashedBytes).Replace("-", "").ToLower();
                        allowed = recvString == clientmd5;
                        if (!allowed)
                        {
                            errorCode = "TR";
                            errorMsg  = "Trashed response!";
                        }
                    }
                }
                else
                {
                    errorCode = "UN";
                    errorMsg  = "Unknown error";
                }
            }
            catch (Exception ex)
            {
                // Network, lookup and Base64 failures all end here.
                errorCode = "EX";
                errorMsg = ex.Message;
            }
            return allowed;
        }

        /// <summary>
        /// Sends the Base64-encoded message as the raw form body and decodes the whole reply as
        /// Base64 UTF-8. Bad Base64 or an HTTP error status throws, and Allocate catches it.
        /// </summary>
        public static string postdata(string url, string postData )
        {
            url      = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(url));
            var http = (HttpWebRequest)WebRequest.Create(url);
            var formData = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(postData)));
            http.Method = "POST";
            http.ContentType = "application/x-www-form-urlencoded";
            http.ContentLength = formData.Length;

            using (var stream = http.GetRequestStream())
            {
                stream.Write(formData, 0, formData.Length);
            }
            {
                var response = (HttpWebResponse)http.GetResponse();
                {
                    var responseString = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    responseString = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(responseString));
                    return responseString;
                }
            }
        }
    }
}
