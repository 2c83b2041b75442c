// Stand-in for Unity's UnityEngine.SystemInfo: describes this machine; deviceUniqueIdentifier is a
// stable id made from the machine's id (or its name), as a phone gives a stable one.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity's SystemInfo properties are read-only; here each one has a setter, so the host can
    /// give other values.
    /// </summary>
    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        public static string deviceModel { get; set; } = "Stand-in device (" + RuntimeInformation.OSArchitecture + ")";

        public static string operatingSystem { get; set; } = RuntimeInformation.OSDescription;

        public static bool supportsImageEffects { get; set; } = true;

        /// <summary>In megabytes, as in Unity.</summary>
        public static int systemMemorySize { get; set; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    _deviceUniqueIdentifier = MakeDeviceId();
                }
                return _deviceUniqueIdentifier;
            }
            set { _deviceUniqueIdentifier = value; }
        }

        private static string MakeDeviceId()
        {
            string seed = null;
            try
            {
                if (File.Exists("/etc/machine-id"))
                {
                    seed = File.ReadAllText("/etc/machine-id").Trim();
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            if (string.IsNullOrEmpty(seed))
            {
                seed = Environment.MachineName + "/" + Environment.UserName;
            }
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(seed));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
