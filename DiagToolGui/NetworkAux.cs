using System;
using System.Collections.Generic;          
using System.Management;            
using System.Diagnostics;
using System.IO;
using DiagToolPlugIn;
using Microsoft.Win32;

namespace DiagToolGui
{
    /// <summary>
    /// Lists IP-enabled network adapters by caption and records which one looks like the best
    /// default.
    /// </summary>
    public class NetworkAux
    {
        /// <summary>
        /// Lower value means a better candidate, so the search keeps the smallest value seen.
        /// </summary>
        private enum AdapterType
        {
            WiredWithValidIp = 0,
            WirelessWithValidIp = 1,
            WiredWithoutIp = 2,
            WirelessWithoutIp = 3
        }
        /// <summary>
        /// Index into the list last returned by FindNetworkInterfaces; it keeps its earlier value
        /// if no adapter qualifies.
        /// </summary>
        public static int GuessedInterface { get; private set; }

        public static List<string> FindNetworkInterfaces()
        {
            // Starts at the worst rank so the first qualifying adapter replaces it only if it
            // ranks strictly better.
            AdapterType guessedAdapterType = AdapterType.WirelessWithoutIp;
            List<string> interfaceNames = new List<string>();

            ManagementClass classSetting = new ManagementClass("Win32_NetworkAdapterSetting");

            ManagementObjectCollection settingGroup = classSetting.GetInstances();
            
            string settingId = null;
            string caption = null;

            // Each setting links an adapter (Element) to its configuration (Setting), so both
            // objects are fetched by path.
            foreach (ManagementObject obj in settingGroup)
            {
                string device = (string)obj["Element"];
                ManagementObject objDevice = new ManagementObject(new ManagementPath(device));
                string setting = (string)obj["Setting"];
                ManagementObject objSetting = new ManagementObject(new ManagementPath(setting));
                PropertyData pdAdapterId = objDevice.Properties["AdapterTypeId"];
                // Adapters without an AdapterTypeId, or whose configuration is not IP-enabled, are
                // skipped and never listed.
                if (pdAdapterId != null && pdAdapterId.Value != null && Convert.ToBoolean(objSetting["ipEnabled"]))
                {
                    foreach (PropertyData pd in objSetting.Properties)
                    {
                        if (pd.Name == "SettingID")
                            settingId = (string)pd.Value;

                        if (pd.Name == "Caption")
                            caption = (string)pd.Value;
                    }

                    bool isWired = false;
                    bool hasIP = false;
                    foreach (PropertyData pd in objSetting.Properties)
                    {
                        if (pd.Name == "SettingID")
                            settingId = (string)pd.Value;

                        if (pd.Name == "Caption")
                            caption = (string)pd.Value;

                        if (pd.Name == "IPAddress")
                        {
                            string[] ips = pd.Value as string[];
                            if (ips == null || ips.Length == 0)
                            {
                                hasIP = false;
                            }
                            else
                            {
                                foreach (string ip in ips)
                                {
                                    if (ip != "0.0.0.0")
                                        hasIP = true;
                                }
                            }
                        }
                    }

                    // A missing registry key or value throws here, and the adapter is then ranked
                    // as wireless without an address.
                    try
                    {
                        RegistryKey hkml = Registry.LocalMachine;
                        string associatedKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + settingId + @"\Connection";
                        RegistryKey subkey = hkml.OpenSubKey(@associatedKey.ToUpper());
                        // A MediaSubType of 1 is read as wired; any other value leaves the adapter
                        // as wireless.
                        int type = (int)subkey.GetValue("MediaSubType".ToUpper());
                        if (type == 1)
                        {
                            isWired = true;
                        }
                    }
                    catch
                    {
                        isWired = false;
                        hasIP = false;
                    }

                    AdapterType adapterTypeCandidate = AdapterType.WirelessWithoutIp;
                    if (hasIP && isWired)
                        adapterTypeCandidate = AdapterType.WiredWithValidIp;
                    else if (!hasIP && isWired)
                        adapterTypeCandidate = AdapterType.WiredWithoutIp;
                    else if (hasIP && !isWired)
                        adapterTypeCandidate = AdapterType.WirelessWithValidIp;
                    else if (!hasIP && !isWired)
                        adapterTypeCandidate = AdapterType.WirelessWithoutIp;

                    // A strict comparison means that among equally ranked adapters the first one
                    // found wins. For example, with ranks 3, 0, 0 the index becomes 1.
                    if (guessedAdapterType > adapterTypeCandidate)
                    {
                        guessedAdapterType = adapterTypeCandidate;
                        // The count is read before the add, so it equals the index that this
                        // caption is about to take.
                        GuessedInterface = interfaceNames.Count;
                    }
                    interfaceNames.Add(caption);
                }
            }
            return interfaceNames;
        }

        /// <summary>
        /// Returns the SettingID of the first configuration whose Caption matches, or an empty
        /// string when none matches.
        /// </summary>
        public static string GetSettingId(string Caption)
        {
            string sql = "SELECT SettingID FROM Win32_NetworkAdapterConfiguration WHERE ";
            // Backslashes and double quotes are escaped so the caption cannot end the quoted WQL
            // string early; a null caption becomes an empty string.
            string safeCaption = (Caption ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
            sql += " Caption = \"" + safeCaption + "\"";
            ManagementObjectSearcher objMOS = new ManagementObjectSearcher("root\\CIMV2", sql);
            ManagementObjectCollection objMOC = objMOS.Get();
            foreach (ManagementObject mo in objMOC)
            {
                return mo.Properties["SettingID"].Value.ToString();
            }
            return "";
        }

        /// <summary>
        /// Returns true only when the registry gives a path and tshark at that path runs with -D
        /// and exits with code 0.
        /// </summary>
        public static bool WiresharkTest()
        {
            string WiresharkPath;
            try
            {
                // Check first for any kind of Wireshark versio or dependecny (and get its Path).
                RegistryKey hkml = Registry.LocalMachine;
                string associatedKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe";
                RegistryKey subkey = hkml.OpenSubKey(@associatedKey.ToUpper());
                string path = (string)subkey.GetValue("Path".ToUpper());
                if (path == null)
                    return false;

                WiresharkPath = path + @"\";
            }
            catch (Exception)
            {
                return false;
            }

            Process proc;
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            try
            {
                procStartInfo.Arguments = "-D";
                procStartInfo.FileName = WiresharkPath + "tshark.exe";
                procStartInfo.RedirectStandardOutput = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.CreateNoWindow = true;

                proc = Process.Start(procStartInfo);
                // Blocks the calling thread until tshark exits, with no timeout.
                proc.WaitForExit();
                if (proc.ExitCode != 0)
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
