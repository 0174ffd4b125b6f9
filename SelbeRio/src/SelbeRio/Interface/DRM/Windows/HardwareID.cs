/*
 * Builds a machine fingerprint for the HW_ID auth type by running wmic for CPU name, disk serial,
 * video controller name, memory capacity and product UUID. For each query, the output lines other
 * than blanks and the header are Base64-encoded and joined with commas. The five results are then
 * concatenated.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using SelbeRio.Interface.DRM.Helpers;


namespace SelbeRio.Interface.DRM.Windows
{
    public class HardwareID : IPlatformID
    {
        public string getID()
        {
            string returnValue = "";
            returnValue += getWMIInfo("CPU", "Name") + ";";
            returnValue += getWMIInfo("DiskDrive", "SerialNumber") + ";";
            returnValue += getWMIInfo("path Win32_VideoController", "Name") + ";";
            // Memory capacity and UUID are joined with no ';' between them.
            returnValue += getWMIInfo("MemoryChip", "Capacity");
            returnValue += getWMIInfo("csproduct", "UUID");
            return returnValue;
        }

        private string getWMIInfo(string devName, string propName)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "wbem\\wmic.exe"));
            startInfo.CreateNoWindow = true;
            startInfo.Arguments = devName + " GET " + propName;
            startInfo.UseShellExecute = false;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.RedirectStandardOutput = true;
            
            Process process = Process.Start(startInfo);
            
            // Waits for wmic to exit, then reads the whole redirected output line by line.
            process.WaitForExit();
            string line;
            List<string> idParts = new List<string>();
            while ((line = process.StandardOutput.ReadLine()) != null)
            {
                // The header line starts with the property name, for example "SerialNumber", and
                // is dropped; each value line becomes the Base64 of its trimmed UTF-8 text.
                if (!String.IsNullOrEmpty(line.Trim()) && !line.Trim().StartsWith(propName))
                    idParts.Add(Base64Encode(line.Trim()));
            }

            // Several devices, such as two disks, give comma-separated entries, and no value lines
            // give an empty string.
            return string.Join(",", idParts.ToArray());
        }

        private string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public CodeAuthType getAuthType()
        {
            return CodeAuthType.HW_ID;
        }
    }
}
