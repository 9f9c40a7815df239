// Stand-in for the Unity engine's SystemInfo (UnityEngine), written for this project: this machine's identity, from the system.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string id;

        // A stable hex id: a hash of the OS machine id (or, lacking one, the machine and user names).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string source = ReadFirst("/etc/machine-id", "/var/lib/dbus/machine-id") ?? Environment.MachineName + "/" + Environment.UserName;
                using (var sha = SHA1.Create())
                    id = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source))).Replace("-", "").ToLowerInvariant();
                return id;
            }
        }

        // The hardware model where the system tells it, else the operating system.
        public static string deviceModel => ReadFirst("/sys/devices/virtual/dmi/id/product_name") ?? RuntimeInformation.OSDescription;

        static string ReadFirst(params string[] paths)
        {
            foreach (var p in paths)
            {
                try { if (File.Exists(p)) { var s = File.ReadAllText(p).Trim(); if (s.Length > 0) return s; } }
                catch (Exception) { }
            }
            return null;
        }
    }
}
