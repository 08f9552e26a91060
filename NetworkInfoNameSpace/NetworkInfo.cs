/*
 * Runs a DHCP diagnostic scan as a plug-in: it ranks the machine's DHCP-enabled adapters through
 * WMI, or takes the one the user names. It then starts a tshark capture on UDP port 67 for each
 * adapter, releases each adapter's lease and renews all leases with ipconfig, so the DHCP exchange
 * that follows is recorded. The preferred adapter's capture is decoded to PDML and fed to
 * DHCPParser, the options go into the result hash and XML, and the preferred adapter's WMI
 * properties are then added. BeginRunScan runs all of this on a background thread, while
 * CancelScan and the finalizer use ReleaseCalled, Worker and WiresharkProcesses to stop the work,
 * renew released leases and kill the captures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Text;
using System.IO;
using DiagToolPlugIn;
using System.Collections;
using System.Net;
using System.Management;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml;

namespace NetworkInfoNameSpace
{
    public class TSharkException : Exception
    {
        public TSharkException()
        {

        }
        public TSharkException(string msg)
            : base(msg)
        {

        }
    }
    /// <summary>
    /// Numbered in the same order as the precedence FindNetworkInterfaces applies, best first.
    /// </summary>
    public enum AdapterType
    {
        WiredWithValidIp = 0,
        WirelessWithValidIp = 1,
        WiredWithoutIp = 2,
        WirelessWithoutIp = 3,
    }
    public struct NetworkAdapter
    {
        public int ID;
        public string DeviceName;
        public string CurrIP;
    }

    public class NetworkInfo : IDiagToolScanPlugIn
    {
        /// <summary>
        /// Install folder of the capture tool with a trailing backslash. It stays null when the
        /// registry lookup in the constructor fails, and RunWiresharkScan then reports an error.
        /// </summary>
        string TSharkPath;
        /// <summary>
        /// True while a DHCP lease may be released but not yet renewed; DisposeNetwork runs
        /// ipconfig /renew when it is set.
        /// </summary>
        bool ReleaseCalled;
        /// <summary>
        /// Capture processes started by the current scan; KillWSProcesses stops and disposes them.
        /// </summary>
        List<Process> WiresharkProcesses;
        Hashtable ParametersTable;
        /// <summary>
        /// Set by CancelScan so the worker thread does not raise ScanCompleted; RunScan clears it
        /// at the start.
        /// </summary>
        bool CancelCalled;
        ScanCompletedDelegate ScanCompletedHandlers;

        Thread Worker;


        #region IDiagToolScanPlugIn Members
        public Type OutputDataType
        {
            get { return typeof(FileAndHashScanResults); }
        }
        public string Name
        {
            get { return "Network"; }
        }

        public string Title
        {
            get { return "Network"; }
        }

        public string ShortDescription
        {
            get
            {
                string ret = "This scan captures the DHCP transactions which Intel(R) AMT also captures.";
                return ret;
            }
        }

        public string HelpString
        {
            get
            {
                string ret = "This scan captures the DHCP transactions which Intel(R) AMT also captures.\n";
                ret += "It does so by releasing and renewing the current IP from all interfaces and capturing the ensuing transactions.\n";
                ret += "From the interface Intel(R) AMT is listening on the DHCP options are extracted.\n";
                ret += @"This interface is either given by the user as parameter or guessed.The guess is done by examining all network adapters and choosing the one with highest ""precedence"".";
                ret += "\nWhere the precedence order is defined as:\n  ";
                ret += " 1.Wired interface with valid IP.\n  ";
                ret += " 2.Wireless with valid IP.\n  ";
                ret += " 3.Wired with no IP.\n  ";
                ret += " 4.Wireless with no IP.";
                ret += "\nNote that wireshark should be installed on the machine for this scan to yield reliable results.\n";
                ret += "If it is not, the network information is taken from WMI which is less reliable because it is partially configurable by user.";
                return ret;
            }
        }

        public string Version
        {
            get
            {
                return GetType().Assembly.GetName().Version.ToString();
            }
        }

        public RunningSite Site
        {
            get { return RunningSite.vPro; }
        }
        /// <summary>
        /// The accessors are synchronized on the instance, so adding and removing handlers from
        /// different threads does not lose updates to ScanCompletedHandlers.
        /// </summary>
        public event ScanCompletedDelegate ScanCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ScanCompletedHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ScanCompletedHandlers -= value;
            }
        }


        public DiagToolArgsCollection Args { get; private set; }

        /// <summary>
        /// Declares the single Interface argument and looks up the tool's install folder from the
        /// App Paths registry entry for wireshark.exe. A missing key makes OpenSubKey return null
        /// and the GetValue call throw; the empty catch absorbs that and leaves TSharkPath null.
        /// </summary>
        public NetworkInfo()
        {
            ParametersTable = new Hashtable();
            Args = new DiagToolArgsCollection();
            DiagToolArgCreationData NetworkArg = new DiagToolArgCreationData(@"Interface", @"The name of the network adapter on which Intel(R) AMT listens", typeof(string));
            DiagToolArg NetworkInterface = new DiagToolArg(NetworkArg);
            Args.AddArg(NetworkInterface);
            try
            {
                RegistryKey local_machine = Registry.LocalMachine;
                RegistryKey wiresharkRegKey = local_machine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe".ToUpper());
                string WiresharkInstallDir = (string)wiresharkRegKey.GetValue("Path".ToUpper());
                if (WiresharkInstallDir == null)
                {
                    return;
                }
                TSharkPath = WiresharkInstallDir + @"\";
            }
            catch (Exception)
            {
                
            }

        }

        ~NetworkInfo()
        {
            DisposeNetwork();
        }
        /// <summary>
        /// Shared by CancelScan and the finalizer. It stops the worker thread, starts a renew
        /// without waiting for it when a lease was released, and kills the capture processes.
        /// </summary>
        private void DisposeNetwork()
        {
            if (Worker != null && Worker.IsAlive)
            {
                Worker.Abort();
            }
            if (ReleaseCalled)
            {
                ProcessStartInfo ps = new ProcessStartInfo("ipconfig");
                ps.CreateNoWindow = true;
                ps.UseShellExecute = false;
                ps.Arguments = "/renew";
                Process.Start(ps);
                ReleaseCalled = false;
            }
            KillWSProcesses();
        }
        /// <summary>
        /// Each process is killed only if it is still running, and is then disposed; an error on
        /// one process is ignored so the rest are still handled.
        /// </summary>
        private void KillWSProcesses()
        {
            if (WiresharkProcesses != null)
            {
                foreach (Process ws in WiresharkProcesses)
                {
                    try
                    {
                        if (!ws.HasExited)
                        {
                            ws.Kill();
                        }
                        ws.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Builds the result for one run: it picks the adapter list, writes the header data into
        /// the XML, then runs the capture step and the WMI step in that order, both writing into
        /// the same result object. The first entry of Interfaces is treated as the preferred
        /// adapter throughout.
        /// </summary>
        public DiagToolScanResults RunScan(string OutputPath)
        {
            bool interfaceGuessed = true;
            string wsCaptureSaveFile = null;
            CancelCalled = false;
            FileAndHashScanResults res = new FileAndHashScanResults();
            List<ManagementObject> Interfaces = null;
            // With a null Interface argument the ranked list from FindNetworkInterfaces is used.
            // Otherwise the list holds just the adapter whose caption or description matches, or
            // null when none matches, which the check below turns into an error.
            if (Args["Interface"] == null)
            {
                Interfaces = FindNetworkInterfaces();
                interfaceGuessed = true;
            }
            else
            {
                Interfaces = new List<ManagementObject>();
                Interfaces.Add(GetMOFromCaption(Args["Interface"].ToString()));
                res.ResultsHash[@"Interface"] = Args["Interface"].ToString();
                interfaceGuessed = false;
            }

            res.ScanName = Name;
            if (Interfaces == null || Interfaces.Count == 0 || Interfaces[0] == null)
            {
                res.Status = ScanStatus.ScanError;
                res.ErrorMessage = "No network interfaces were found. Make sure the platform is connected.";
                return res;
            }

            res.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement(Name);
            XmlElement resultXml = res.XmlRepresentation;

            DiagToolXmlHelper.AddData(resultXml, @"Name", Name);
            DiagToolXmlHelper.AddData(resultXml, @"Full Name", Title);
            DiagToolXmlHelper.AddData(resultXml, @"Description", ShortDescription);
            if (interfaceGuessed)
            {
                DiagToolXmlHelper.AddData(resultXml, @"Prefered Interface", Interfaces[0]["Caption"] as string);
                DiagToolXmlHelper.AddData(resultXml, @"Prefered Interface Capture", wsCaptureSaveFile);
            }
            else
            {
                DiagToolXmlHelper.AddData(resultXml, @"User input Interface", Args["Interface"].ToString());
            }
            DiagToolXmlHelper.AddData(resultXml, @"Interface Guessed", interfaceGuessed.ToString());



            // Capture file names are appended directly to OutputPath, so it must end with a
            // backslash.
            if (!OutputPath.EndsWith(@"\")) OutputPath += @"\";

            RunWiresharkScan(Interfaces, res, OutputPath);
            RunWMIScan(Interfaces, res);

            return res;
        }
        
        /// <summary>
        /// For each adapter it starts a capture writing DHCP_&lt;n&gt;.pcap, then asks WMI to
        /// release that adapter's lease. After a one-second pause it renews all leases, stops the
        /// captures and decodes only the preferred adapter's file.
        /// </summary>
        private void RunWiresharkScan(List<ManagementObject> Interfaces, FileAndHashScanResults result,string OutputPath)
        {
            List<DhcpOption> options = null;
            // Prefix of the capture driver device name; appending the adapter configuration's
            // SettingId gives the name passed to -i.
            string baseDeviceString = @"\Device\NPF_";

            if (TSharkPath == null)
            {
                result.Status = ScanStatus.ScanError;
                result.ErrorMessage = "Wireshark is not installed on this system. Network scan cannot run";
            }
            else
            {
                int counter = 0;
                KillWSProcesses();
                WiresharkProcesses = new List<Process>();
                Dictionary<string, FiledScanResults.ResultsFile> FileFromCaption = new Dictionary<string, FiledScanResults.ResultsFile>();
                foreach (ManagementObject i in Interfaces)
                {
                    Process p = new Process();
                    try
                    {
                        string Caption = i["Caption"] as string;

                        string SettingId = i["SettingId"] as string;
                        WiresharkProcesses.Add(p);
                        FiledScanResults.ResultsFile file = new FiledScanResults.ResultsFile(OutputPath + @"DHCP_" + counter + ".pcap", "Capture of DHCP transactions");
                        FileFromCaption.Add(i["Caption"] as string, file);
                        result.ResultsFilesList.Add(file);
                        p.EnableRaisingEvents = true;
                        string DeviceName = baseDeviceString + SettingId;
                        // The capture filter udp port 67 limits recording to traffic on that DHCP
                        // port, written raw to the adapter's file.
                        p.StartInfo.Arguments = "-i " + "\"" + DeviceName + "\"" + @" -f ""udp port 67"" -w " + "\"" + file.FilePath + "\"";

                        p.StartInfo.FileName = TSharkPath + "tshark.exe";
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.CreateNoWindow = true;
                        p.Start();

                        counter++;
                        // This InvokeMethod overload with an observer returns without waiting for
                        // the release to finish.
                        i.InvokeMethod(new ManagementOperationObserver(), "ReleaseDHCPLease", null);
                        // Raised as soon as a lease is released, so a cancel or finalizer from
                        // here on renews it.
                        ReleaseCalled = true;

                    }
                    catch
                    {
                        WiresharkProcesses.Remove(p);
                    }
                }
                // Gives the captures a second to start. If the first capture process has already
                // exited, the tool is taken to be broken.
                Thread.Sleep(1000);
                if (WiresharkProcesses.Count == 0 || WiresharkProcesses[0].HasExited)
                {
                    result.Status = ScanStatus.ScanError;
                    result.ErrorMessage = "Check if Wireshark is properly installed";
                    // The leases released above are renewed here too, though no capture is read.
                    try
                    {
                        if (ReleaseCalled)
                        {
                            ProcessStartInfo ps = new ProcessStartInfo("ipconfig");
                            ps.CreateNoWindow = true;
                            ps.UseShellExecute = false;
                            ps.Arguments = "/renew";
                            Process.Start(ps).WaitForExit(50000);
                            ReleaseCalled = false;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        ProcessStartInfo ps = new ProcessStartInfo("ipconfig");
                        ps.CreateNoWindow = true;
                        ps.UseShellExecute = false;
                        // Set before ipconfig is started, so if starting it throws, the flag stays
                        // set and DisposeNetwork retries the renew.
                        ReleaseCalled = true;
                        ps.Arguments = "/renew";
                        Process renew = Process.Start(ps);

                        // Waits at most 50 seconds; the flag is cleared even if the renew is still
                        // running by then.
                        renew.WaitForExit(50000);
                        ReleaseCalled = false;
                    }
                    catch
                    {

                    }
                    // Captures are stopped before the preferred adapter's file is read back.
                    KillWSProcesses();
                    string preferredCaption = Interfaces[0]["Caption"] as string;
          
                    // The preferred adapter is the first entry in Interfaces; its capture file is
                    // found through its caption.
                    string wsCaptureSaveFile = FileFromCaption[preferredCaption].FilePath;

                    
                    try
                    {
                        Process readCapture = new Process();
                        readCapture.StartInfo.FileName = TSharkPath + "tshark.exe";
                        readCapture.StartInfo.RedirectStandardOutput = true;
                        readCapture.StartInfo.UseShellExecute = false;
                        readCapture.StartInfo.CreateNoWindow = true;
                        // -V -T pdml prints every packet as detailed PDML XML, the format that
                        // DHCPParser queries.
                        readCapture.StartInfo.Arguments = "-r " + "\"" + wsCaptureSaveFile + "\"" + @" -V -T pdml";
                        readCapture.Start();

                        StringBuilder sb = new StringBuilder();
                        // Standard output is drained before WaitForExit so the decoder cannot
                        // block on a full pipe; lines are appended without newline separators.
                        while (!readCapture.StandardOutput.EndOfStream)
                        {
                            string line = readCapture.StandardOutput.ReadLine();
                            sb.Append(line);
                        }
                        readCapture.WaitForExit();
                        readCapture.Dispose();

                        var parser = new DHCPParser();
                        options = parser.parse(sb.ToString());

                        // Status OK here is what lets the option processing below run; a decode or
                        // parse error sets ScanError with the exception message instead.
                        result.Status = ScanStatus.OK;
                   }
                    catch (Exception e)
                    {
                        result.Status = ScanStatus.ScanError;
                        result.ErrorMessage = e.Message;
                    }
                }
            }
            if(result.Status == ScanStatus.OK)
            {
                //sorting, in case of several options with same option-number. means we take the value from
                //the item with smaller option order when it was sent in dhcp packets
                result.ResultsHash = new Hashtable();
                //first dictionary insert will be ignored (=preserved)
                // OrderBy is a stable sort, so options of one number keep the order they were
                // seen in.
                options = options.OrderBy(o => o.number).ToList();
                foreach (DhcpOption o in options)
                {
                    if (!result.ResultsHash.ContainsKey(o.number))
                    {
                        result.ResultsHash.Add(o.number, o.value);
                    }
                }

                XmlElement resultXml = result.XmlRepresentation;
                DiagToolXmlHelper.AddData(resultXml, @"Scan done using network capture", @"Yes");
                // The WS key records whether the capture path produced the options: true here,
                // false in the else branch.
                result.ResultsHash.Add(@"WS", true);
                XmlElement capturesXml = DiagToolXmlHelper.AddSubCategory(resultXml, @"Captures");

                XmlElement optionsXml = DiagToolXmlHelper.AddSubCategory(resultXml, @"DHCP Options");
                int i = 0;
                foreach (FiledScanResults.ResultsFile file in result.ResultsFilesList)
                {
                    DiagToolXmlHelper.AddData(capturesXml, @"Capture file " + i, file.FilePath);
                    i++;
                }
                // Unlike the hash, the XML lists every parsed option, duplicates included, in
                // number order.
                foreach (DhcpOption item in options)
                {
                    XmlDocument doc = optionsXml.OwnerDocument;
                    XmlElement dataEl = doc.CreateElement("Data");
                    XmlElement number = doc.CreateElement("Option");
                    number.InnerText = item.number.ToString();

                    XmlElement name = doc.CreateElement("Name");
                    name.InnerText = item.name;

                    XmlElement value = doc.CreateElement("Value");
                    value.InnerText = item.value;

                    dataEl.AppendChild(number);
                    dataEl.AppendChild(name);
                    dataEl.AppendChild(value);

                    optionsXml.AppendChild(dataEl);
                }
            }
            else
            {
                DiagToolXmlHelper.AddData(result.XmlRepresentation, @"Scan done using network capture", @"No");
                result.ResultsHash.Add(@"WS", false);
            }

        }

        /// <summary>
        /// Adds the preferred adapter's WMI properties to the XML. Only properties whose value is a
        /// non-empty string are written, so array values such as address lists are left out;
        /// DNSDomain is also copied into the hash as DhcpDomain. It ends by setting Status to OK
        /// and clearing ErrorMessage, so RunScan returns that status whatever the capture step
        /// reported.
        /// </summary>
        private void RunWMIScan(List<ManagementObject> Interfaces, FileAndHashScanResults result)
        {
            XmlElement resultXml = result.XmlRepresentation;
            XmlElement _interfaces = DiagToolXmlHelper.AddSubCategory(resultXml, @"WMI Network Interfaces");
            ManagementObject prefered = Interfaces[0];
            XmlElement oneInterface = DiagToolXmlHelper.AddSubCategory(_interfaces, prefered["Caption"] as string);
            foreach (PropertyData pd in prefered.Properties)
            {
                string value = pd.Value as string;
                if (!string.IsNullOrEmpty(value))
                {
                    DiagToolXmlHelper.AddData(oneInterface, pd.Name, value);
                    if (pd.Name == "DNSDomain")
                    {
                        result.ResultsHash.Add("DhcpDomain", value);
                    }
                }
            }


            result.Status = ScanStatus.OK;
            result.ErrorMessage = "";

        }

        /// <summary>
        /// Starts RunScan on a background thread, and does nothing if a previous worker is still
        /// running. Handlers run on that worker thread and are skipped when CancelScan was called.
        /// </summary>
        public void BeginRunScan(string OutputPath)
        {
            if (Worker != null && Worker.IsAlive)
            {
                return;
            }
            Worker = new Thread(delegate()
            {
                DiagToolScanResults results = this.RunScan(OutputPath);
                if (this.ScanCompletedHandlers != null && !CancelCalled)
                {
                    this.ScanCompletedHandlers(results);
                }
            });
            Worker.IsBackground = true;
            Worker.Start();

        }



        /// <summary>
        /// Walks the adapter-to-configuration associations and returns configuration objects. It
        /// skips adapters with no AdapterTypeId, and those whose configuration is not IP-enabled or
        /// not DHCP-enabled.
        /// </summary>
        private List<ManagementObject> FindNetworkInterfaces()
        {
            List<ManagementObject> adaptersWithoutIp;
            List<ManagementObject> adaptersWithIp;
            Boolean isWired = false;
            Boolean hasIP = false;
            ManagementClass settingClass = new ManagementClass(@"Win32_NetworkAdapterSetting");
            ManagementObjectCollection settings = settingClass.GetInstances();
            adaptersWithoutIp = new List<ManagementObject>();
            adaptersWithIp = new List<ManagementObject>();

            string settingId = null;
            foreach (ManagementObject o in settings)
            {
                string element = (string)o["Element"];
                ManagementObject adapter = new ManagementObject(new ManagementPath(element));
                string setting = (string)o["Setting"];
                ManagementObject adapterConfig = new ManagementObject(new ManagementPath(setting));

                PropertyData pdtype = adapter.Properties["AdapterTypeId"];
                if (pdtype == null || pdtype.Value == null || !Convert.ToBoolean(adapterConfig["ipEnabled"]) ||
                    !Convert.ToBoolean(adapterConfig["DHCPEnabled"])) continue;

                isWired = false;
                hasIP = false;
                
                string caption = adapterConfig["Caption"] as string;
                string[] IPAddresses = adapterConfig["IPAddress"] as string[];
                // An adapter counts as having an IP when any listed address is not 0.0.0.0.
                if (IPAddresses == null || IPAddresses.Length == 0)
                {
                    hasIP = false;
                }
                else
                {
                    foreach (string IpAddr in IPAddresses)
                    {
                        if (IpAddr != @"0.0.0.0")
                        {
                            hasIP = true;
                        }
                    }
                }
                settingId = adapterConfig["SettingId"] as string;
                try
                {
                    RegistryKey local_machine = Registry.LocalMachine;
                    // A MediaSubType of 1 under the adapter's Connection key marks it as wired. A
                    // missing key or value throws, and the adapter is then treated as wireless
                    // with no IP.
                    string keyString = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + settingId + @"\Connection";
                    RegistryKey reg_key = local_machine.OpenSubKey(keyString.ToUpper());
                    int reg_value = (int)reg_key.GetValue("MediaSubType".ToUpper());
                    reg_key.Close();

                    if (reg_value == 1)
                    {
                        isWired = true;

                    }
                }
                catch
                {
                    isWired = false;
                    hasIP = false;
                }
                List<ManagementObject> chosenList;
                if (hasIP)
                {
                    chosenList = adaptersWithIp;
                }
                else
                {
                    chosenList = adaptersWithoutIp;
                }
                // Wired adapters go to the front of their list and wireless ones to the back,
                // giving the order wired with IP, wireless with IP, wired without IP, wireless
                // without IP. For example, found in the order wired A, wireless B, wired C, all
                // with IP, the result is C, A, B, because each wired insert at 0 pushes earlier
                // wired ones back.
                int index = isWired ? 0 : chosenList.Count;
                
                    chosenList.Insert(index, adapterConfig);
            }//for every possible adapter in the machine
            adaptersWithIp.AddRange(adaptersWithoutIp);
            return adaptersWithIp;
        }


        /// <summary>
        /// Checks every Win32_NetworkAdapterConfiguration, comparing trimmed, lower-cased text with
        /// the Caption first and the Description second. A null Description throws inside the try
        /// and that object is skipped. Returns null when nothing matches.
        /// </summary>
        private ManagementObject GetMOFromCaption(string Caption)
        {

            string WQLQuery = @"SELECT * FROM Win32_NetworkAdapterConfiguration";

            ManagementObjectSearcher WmiSearcher = new ManagementObjectSearcher(@"root\CIMV2", WQLQuery);
            foreach (ManagementObject MO in WmiSearcher.Get())
            {
                string Description = MO["Description"] as string;
                string caption = MO["Caption"] as string;
                if (caption != null)
                {
                    try
                    {
                        if (caption.Trim().ToLower() == Caption.Trim().ToLower())
                        {
                            return MO;
                        }
                        else if (Description.Trim().ToLower() == Caption.Trim().ToLower())
                        {
                            return MO;
                        }
                        
                    }
                    catch
                    {

                    }
                }
            }
            return null;
        }

        private string GetPropertyFromCaption(string Caption, string Property)
        {

            // Backslashes and double quotes are escaped so the caption can sit inside the
            // double-quoted WQL string literal.
            string escapedCaption = (Caption ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
            string WQLQuery = @"SELECT " + Property + " FROM Win32_NetworkAdapterConfiguration WHERE  Caption = \"" + escapedCaption + "\"";

            ManagementObjectSearcher WmiSearcher = new ManagementObjectSearcher(@"root\CIMV2", WQLQuery);
            foreach (ManagementObject MO in WmiSearcher.Get())
            {

                // Only the first matching configuration is used; with no match the method returns
                // null.
                return MO.Properties[Property].Value.ToString();
            }
            return null;

        }

        /// <summary>
        /// Stops the worker, renews released leases and kills the captures before setting
        /// CancelCalled.
        /// </summary>
        public void CancelScan()
        {
            DisposeNetwork();
            CancelCalled = true;
        }
        #endregion
    }
}
