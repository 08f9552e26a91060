/*
 * Runs a diagnostic scan of the ME through its host (HECI) interface and reports the results both
 * as XML and as a hashtable. RunScan first reads the raw SMBIOS tables through WMI for the version
 * and enabled flags. It then asks the native command library for its command list, runs the status
 * command alone, then runs every parameterless command. Each parsed reply is stored by command id
 * and added to the report. RunScan is serialized by one mutex; BeginRunScan runs it on a
 * background thread and raises ScanCompleted unless CancelScan has set the cancel flag under that
 * same mutex.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;
using System.Management;
using DiagToolPlugIn;


namespace AMTInfoNameSpace
{
    public delegate void AmtInfoLogEntryDel(string s);

    /// <summary>
    /// Scan plug-in whose one shared result object is rebuilt on each RunScan call and handed back
    /// to the caller or to ScanCompleted.
    /// </summary>
    public class AmtInfo : IDiagToolScanPlugIn
    {
        /// <summary>
        /// Command ids looked up in the library's list: the status command runs first and on its
        /// own, the hash-entries reply supplies handles, and the hash-entry command is then sent
        /// once per handle with a parameter.
        /// </summary>
        private const int GetAmtStatusCommandId = 0x10000000;
        private const int GetCertHashEntriesCommandId = 0x0400002C;
        private const int GetCertHashEntryCommandId = 0x0400002D;

        /// <summary>
        /// Unnamed mutex, so it only orders threads using this instance: RunScan, the completion
        /// callback in BeginRunScan and CancelScan each hold it.
        /// </summary>
        private Mutex mt;
        /// <summary>
        /// Replaced at the start of every RunScan; InvokeSingleCommand writes into this field
        /// directly.
        /// </summary>
        private HashScanResults result;
        private Thread Worker;
        /// <summary>
        /// Set by CancelScan and read under the mutex to suppress ScanCompleted; RunScan resets it
        /// to false when it starts.
        /// </summary>
        private bool CancelCalled;

        /// <summary>
        /// The scan takes no arguments.
        /// </summary>
        public DiagToolArgsCollection Args { get { return null; } }

        public Type OutputDataType { get { return typeof(HashScanResults); } }

        public string Name { get { return "AMT"; } }

        public string Title { get { return "Intel® AMT"; } }

        public string ShortDescription
        {
            get { return "This scan gathers general information from the ME using its host interface."; }
        }

        public string HelpString
        {
            get { return "This scan gathers general information from the ME using its host interface."; }
        }

        public string Version
        {
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public RunningSite Site { get { return RunningSite.vPro; } }

        public AmtInfo()
        {
            this.mt = new Mutex();
            // Must run before any DisplayStatus call, which reads the table it builds.
            PrepareStatus();
        }

        /// <summary>
        /// Aborts a background scan that is still running when this instance is finalized.
        /// </summary>
        ~AmtInfo() {
            if (Worker != null && Worker.IsAlive)
            {
                Worker.Abort();
            }
        }

        #region RunScan

        /// <summary>
        /// Synchronous scan; returns with Status OK, or with the result cleared and Status
        /// ScanError if the native library fails to load or any uncaught exception occurs.
        /// </summary>
        public DiagToolScanResults RunScan(string OutputPath)
        {
            // Stays true unless the SMBIOS lookup completes and reports the feature disabled. When
            // false, the not-responding note is skipped and command results go under a separate
            // "Attempted HECI commands" subcategory.
            bool AmtDriverNotResponding = true;

            // Blocks a second concurrent scan on another thread until this one releases at the
            // end.
            this.mt.WaitOne();
            CancelCalled = false;
            result = new HashScanResults();
            result.ScanName = Name;

            // Appended so a path can be joined to a file name later. OutputPath is not otherwise
            // read.
            if (!OutputPath.EndsWith("\\"))
                OutputPath += "\\";

            result.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement(Name);

            XmlElement mainXml = result.XmlRepresentation;
            // Target for command results; stays the root element unless the subcategory below
            // replaces it.
            XmlElement subXml = result.XmlRepresentation;
            DiagToolXmlHelper.AddData(mainXml, "Name", Name);
            DiagToolXmlHelper.AddData(mainXml, "Full Name", Title);
            DiagToolXmlHelper.AddData(mainXml, "Description", ShortDescription);

            //Scan SMBios table for AMT blank call status
            try
            {
                // A WMI failure throws into the catch below, which keeps the flag true and goes on
                // with the HECI part.
                if (!FindVersionFromBiosTable(mainXml))
                {
                    DiagToolXmlHelper.AddData(mainXml, "AmtEnabled in SMBios Table", "False");
                    DiagToolXmlHelper.AddData(mainXml, "NOTE:", "False results from Bios table are possible, continuing scan any way.");
                    result.Status = ScanStatus.OK;
                    AmtDriverNotResponding = false;
                }
            }
            catch
            {
                AmtDriverNotResponding = true;
            }
            try
            {
                // A nonzero Init status only adds a note; the command list is still read and the
                // commands still invoked.
                int status = HeciDllImport.Init();
                if (status != 0)
                {
                    if (AmtDriverNotResponding)
                    {
                        DiagToolXmlHelper.AddData(mainXml, "NOTE:", "Heci Driver not responding.");
                    }
                }

                // Copied to a List so the status command can be removed and the whole list
                // cleared.
                List<HeciCommand> CommandsList = HeciDllImport.GetAllCommands().ToList();

                //Get AMT Status
                try
                {
                    // Find returns a default HeciCommand with id 0 when nothing matches, so the id
                    // comparison below is what detects absence.
                    HeciCommand stat = CommandsList.Find(hc => hc.id == GetAmtStatusCommandId);
                    if (stat.id == GetAmtStatusCommandId)
                    {
                        // Removed so the loop below does not invoke it a second time.
                        CommandsList.Remove(stat);
                        Hashtable statusResult = this.InvokeSingleCommand(stat, result, mainXml);
                        if (statusResult == null)
                        {
                            DiagToolXmlHelper.AddData(mainXml, "NOTE:", "AMT or Heci Driver disabled or not working");
                            // A failed status reply empties the list, so no further commands run,
                            // but the hosts-file lookup still does.
                            CommandsList.Clear();
                        }
                    }
                }
                catch { }

                if (!AmtDriverNotResponding)
                {
                    subXml = DiagToolXmlHelper.AddSubCategory(mainXml, "Attempted HECI commands");
                }

                //Invoke commands
                foreach (HeciCommand cmd in CommandsList)
                {
                    // Only EmptyGet commands are invoked, since Invoke sends no parameter;
                    // GeneralGet and Set commands are skipped.
                    if (cmd.attrib == HeciCommandAttrib.EmptyGet)
                    {
                        Hashtable parsedResult = this.InvokeSingleCommand(cmd, result, subXml);

                        //Invoke get hashes data
                        if (parsedResult != null && cmd.id == GetCertHashEntriesCommandId)
                        {
                            // The hash-entries reply lists handles as one comma-separated string.
                            // For "1, 2" each piece is trimmed and parsed, and TryParse yields 0
                            // for a piece that is not a number.
                            if (parsedResult["Handles"] is string)
                            {
                                string[] EntriesHandles = (parsedResult["Handles"] as string).Split(',');
                                // Replaced by a table keyed by decimal handle text whose values
                                // are each entry's parsed reply, or null when that reply did not
                                // parse.
                                parsedResult = new Hashtable();
                                foreach (string handle in EntriesHandles)
                                {
                                    UInt32 intHandle;
                                    UInt32.TryParse(handle.Trim(), out intHandle);
                                    // Four bytes in machine byte order form the parameter buffer
                                    // for the per-handle command.
                                    byte[] paramBytes = BitConverter.GetBytes(intHandle);
                                    string certEntryResult = HeciDllImport.InvokeParam(GetCertHashEntryCommandId, paramBytes);
                                    parsedResult[Convert.ToString(intHandle)] = HeciDllImport.ParseReply(certEntryResult);
                                    // Hash entries go to the root element, not to subXml.
                                    AddCommandResultToXml("Get Hash Entry (" + intHandle + ")", parsedResult[Convert.ToString(intHandle)] as Hashtable, mainXml);
                                }
                                // Hashtable.Add throws on an existing key, which would reach the
                                // outer catch and clear the whole result.
                                result.ResultsHash.Add(GetCertHashEntryCommandId, parsedResult);
                            }
                        }
                    }
                }


                //Look for hostname
                try
                {
                    Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine;
                    // The Tcpip DataBasePath value names the folder holding the hosts file.
                    Microsoft.Win32.RegistryKey key = regkey.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters");
                    if (key != null)
                    {
                        string PathToHosts = (string)key.GetValue("DataBasePath") + "\\hosts";
                        FileStream hostsFileStream = new FileStream(PathToHosts, FileMode.Open);
                        StreamReader hostsStreamReader = new StreamReader(hostsFileStream);
                        bool found = false;
                        // Matches a loopback line ending in the LMS marker; fqdn captures the
                        // first non-space token after the address, e.g. "name.domain".
                        Regex re = new Regex(@"127\.0\.0\.1\s*(?<fqdn>\S*)\s*# LMS GENERATED LINE");

                        // Stops at the first matching line.
                        while (!hostsStreamReader.EndOfStream && !found)
                        {
                            string line = hostsStreamReader.ReadLine();
                            Match m = re.Match(line);
                            if (m.Success)
                            {
                                found = true;
                                XmlElement hostNameXml = DiagToolXmlHelper.AddSubCategory(mainXml, "Host Name");
                                DiagToolXmlHelper.AddData(hostNameXml, "FQDN", m.Groups["fqdn"].Value);
                                // Stores the Regex Group object itself; its Value is the name
                                // text.
                                result.ResultsHash.Add("HostName", m.Groups["fqdn"]);
                            }
                        }
                        hostsStreamReader.Close();
                    }
                }
                catch
                {
                }

                // OK even when individual commands failed; those failures appear only inside the
                // XML.
                result.Status = ScanStatus.OK;

                // Reached only when nothing above threw.
                HeciDllImport.DeInit();
            }
            catch (DllNotFoundException)
            {
                // The first P/Invoke call, Init, raises this when the native library cannot be
                // loaded.
                this.result.Clear();
                this.result.Status = ScanStatus.ScanError;
                this.result.ErrorMessage = "HeciCommands.dll missing or failed to load.";
            }
            catch (Exception)
            {
                this.result.Clear();
                this.result.Status = ScanStatus.ScanError;
            }

            this.mt.ReleaseMutex();

            return this.result;
        }

        // Invoke a single command and add the result to the xml and result object
        private Hashtable InvokeSingleCommand(HeciCommand cmd, HashScanResults results, XmlElement xr)
        {
            // An empty reply counts as an unsupported command: it gets a "not supported" XML entry
            // and null is returned. Otherwise the parsed table is stored under the command id and
            // returned; it can still be null if the text did not match the reply format.
            Hashtable retVal = null;
            // Turns the library's command name into spaced display text via GetDisplayName.
            string commandName = GetDisplayName(HeciDllImport.GetCommandName(cmd.id));
            string response = HeciDllImport.Invoke(cmd.id);

            if (string.IsNullOrEmpty(response))
            {
                this.AddCommandResultToXml(commandName, null, xr);
            }
            else
            {
                retVal = HeciDllImport.ParseReply(response);
                result.ResultsHash.Add(cmd.id, retVal);
                this.AddCommandResultToXml(commandName, retVal, xr);
            }

            return retVal;
        }

        #endregion

        #region BeginRunScan

        /// <summary>
        /// Returns at once if a background scan is still alive, so at most one worker runs per
        /// instance. IsBackground keeps it from holding the process open.
        /// </summary>
        public void BeginRunScan(string OutputPath)
        {
            if (Worker != null && Worker.IsAlive)
            {
                return;
            }

            Worker = new Thread(
                delegate()
                {
                    DiagToolScanResults res = this.RunScan(OutputPath);
                    // Taken after RunScan has released the mutex, so a CancelScan call is either
                    // completed before this check or waits until the callback returns.
                    this.mt.WaitOne();
                    if (this.ScanCompleted != null && !this.CancelCalled)
                        this.ScanCompleted(res);
                    this.mt.ReleaseMutex();
                });
            Worker.IsBackground = true;
            Worker.Start();
        }

        #endregion

        #region CancelScan

        /// <summary>
        /// Waits for the mutex, so while the worker is inside RunScan or the callback this call
        /// blocks until it releases. It then aborts the worker if still alive and sets the flag
        /// that suppresses ScanCompleted.
        /// </summary>
        public void CancelScan()
        {
            this.mt.WaitOne();
            if (Worker != null && Worker.IsAlive)
            {
                Worker.Abort();
            }
            CancelCalled = true;
            this.mt.ReleaseMutex();
        }

        #endregion
        #region Event

        public event ScanCompletedDelegate ScanCompleted;

        #endregion

        #region XmlReport

        /** Add command result to output xml, the Hashtable can be null if command isn't supported
        * @param the name of the command
        * @param the output hashtable
        * @param the relevant xml element
        **/
        private void AddCommandResultToXml(string name, Hashtable ParsedResult, XmlElement xr)
        {
            // Adds one subcategory per command, writing Status first and then every other key. A
            // key such as "Net@IP" is shown as "IP" by cutting at its last '@'. A table without a
            // Status key makes DisplayStatus throw, and the empty catch then leaves the element
            // without data.
            XmlElement command = DiagToolXmlHelper.AddSubCategory(xr, name);
            if (ParsedResult != null)
            {
                try
                {
                    DiagToolXmlHelper.AddData(command, "Status", DisplayStatus(ParsedResult["Status"]));

                    foreach (object Okey in ParsedResult.Keys)
                    {

                        string key = Okey.ToString();
                        if (key == "Status")
                            continue;
                        string keyDisplay = key;
                        int indexOfAt = key.LastIndexOf('@');
                        if (indexOfAt != -1)
                            keyDisplay = key.Substring(indexOfAt + 1);

                        DiagToolXmlHelper.AddData(command, keyDisplay, ParsedResult[key].ToString());
                    }
                }
                catch
                {
                }
            }
            else
            {
                DiagToolXmlHelper.AddData(command, "Status", "Command not supported in current FW version");
            }
        }


        /// <summary>
        /// Example "XX_GetUUIDValue": the prefix cut gives "GetUUIDValue". The first replace gives
        /// " Get UUIDValue", putting a space before each run of capitals. The second splits "DVa"
        /// to give " Get UUID Value". The leading space is kept.
        /// </summary>
        private string GetDisplayName(string name)
        {
            // Remove Prefix
            int indexOfPrefix = name.LastIndexOf('_');
            if (indexOfPrefix != -1)
                name = name.Substring(indexOfPrefix + 1);

            // Put space before upper case letters.
            name = Regex.Replace(name, "([ABCDEFGHIJKLMNOPQRSTUVWXYZ]+)", " $1");

            // Second regex for cases like: UUIDWeirdCase
            name = Regex.Replace(name, "([ABCDEFGHIJKLMNOPQRSTUVWXYZ])([ABCDEFGHIJKLMNOPQRSTUVWXYZ])([abcdefghijklmnopqrstuvwxyz])", "$1 $2$3");

            return name;
        }

        /// <summary>
        /// Maps numeric status codes to text; codes not listed fall back to the bare number in
        /// DisplayStatus.
        /// </summary>
        Dictionary<int, string> Status;

        private void PrepareStatus()
        {
            // Create associative list of statuses
            Status = new Dictionary<int, string>();

            Status.Add(0, "Success");
            Status.Add(1, "Internal Error");
            Status.Add(2, "Not Ready");
            Status.Add(3, "Invalid mode");
            Status.Add(4, "Invalid Message Length");

            Status.Add(5, "Table Fingerprint not available");
            Status.Add(6, "Integrity Check failed");

            Status.Add(7, "Unsupported ISVS Version");
            Status.Add(9, "Invalid Registration Data");
            Status.Add(10, "Application Does Not Exist");

            Status.Add(11, "Not Enough storage");
            Status.Add(12, "Invalid Name");
            Status.Add(13, "Block Does Not Exist");
            Status.Add(14, "Invalid Byte Offset");
            Status.Add(15, "Invalid Byte Count");

            Status.Add(16, "Not Permitted");
            Status.Add(17, "Not Owner");
            Status.Add(18, "Block Locked By Other");
            Status.Add(19, "Block Not Locked");

            Status.Add(20, "Invalid Group Permissions");
            Status.Add(21, "group Does Not Exist");
            Status.Add(22, "Invalid Member Count");
            Status.Add(23, "Max Limit Reached");
            Status.Add(24, "Invalid Auth Type");
            Status.Add(25, "Authentication failed");

            Status.Add(26, "Invalid DHCP Mode");
            Status.Add(27, "Invalid IP Address");
            Status.Add(28, "Invalid Domain Name");

            Status.Add(29, "Unsupported Version");
            Status.Add(30, "Request Unexpected");
            Status.Add(31, "Invalid Table Type");
            Status.Add(32, "Invalid Provisioning Mode");
            Status.Add(33, "Unsupported Object");

            Status.Add(34, "Invalid Time");
            Status.Add(35, "Invalid Index");
            Status.Add(36, "Invalid Parameter");

            Status.Add(38, "Flash Write Limit Exceeded");
            Status.Add(39, "Invalid Image Length");
            Status.Add(40, "Invalid Image Signature");
            Status.Add(42, "Invalid PID format");
            Status.Add(43, "Invalid PPS format");

            Status.Add(44, "BIST Command Blocked");
            Status.Add(45, "Connection failed");
            Status.Add(46, "Connection Too Many");
            Status.Add(47, "RNG Generation In Progress");
            Status.Add(48, "RNG Not Ready");
            Status.Add(49, "Certificate Not Ready");

            Status.Add(50, "Audit Record Not Present");

            Status.Add(512, "Remote Access Not Granted");
            Status.Add(514, "Success Without DDNS");
            Status.Add(515, "Success With DDNS");

            Status.Add(1024, "Disabled By Policy");

            Status.Add(2048, "Network IF Error Base");
            Status.Add(2053, "Invalid Handle");
            Status.Add(2054, "Invalid Password");
            Status.Add(2057, "Data Missing");
            Status.Add(2066, "Unsupported");
            Status.Add(2068, "Not Found");
            Status.Add(2072, "No Association");
            Status.Add(2075, "Audit fail");
            Status.Add(2076, "Blocking Component");
            Status.Add(2077, "Destination Unreachable");
            Status.Add(2078, "Update In Progress");
            Status.Add(2079, "Invalid ID");
            Status.Add(2080, "Deleted");

            Status.Add(2500, "IPv6 Interface Disabled");
            Status.Add(2501, "Interface Does Not Exist");

        }

        /// <summary>
        /// "0" gives "Success (0)", "37" gives "37" because 37 is not in the table, and non-numeric
        /// text is returned unchanged. A null argument throws.
        /// </summary>
        private string DisplayStatus(object o)
        {
            int value;

            bool couldParse = int.TryParse(o.ToString(), out value);
            if (!couldParse)
                return o.ToString();

            if (!Status.ContainsKey(value))
                return value.ToString();

            return Status[value] + " (" + value + ")";
        }

        #endregion

        #region Data from SMBios
        /// <summary>
        /// The constructor sets every version field to 0 and AMTSupported to true until a version
        /// table overwrites them.
        /// </summary>
        internal struct MeCapabilities {
            public bool MEEnabled;
            public bool AMTSupported;
            public int MajorVersion;
            public int MinorVersion;
            public int Build;
            public int Hotfix;
            public MeCapabilities(bool ME) {
                MEEnabled = ME;
                AMTSupported = true;
                MajorVersion=0;
                MinorVersion = 0;
                Build = 0;
                Hotfix = 0;
            }
        }

        /// <summary>
        /// Find AmtEnabled and FW version from SMBios AMT Info tables.
        /// Will not work in a virtual enviorment.
        /// Returns amtEnabled based on the SMbios table, if no table returns true.
        /// </summary>
        /// <param name="xr">Xml object to write to</param>
        private bool FindVersionFromBiosTable(XmlElement xr)
        {
            MeCapabilities MeCapStruct = new MeCapabilities(true);
            // Stays true unless a valid type 130 table says otherwise, so a system without that
            // table reports enabled.
            bool amtEnabled = true;

            // perform the query
            ManagementObjectSearcher managementObjectSearcher =  new ManagementObjectSearcher("root\\wmi", "Select * FROM MSSMBios_RawSMBiosTables");
            ManagementObjectCollection queryCollection = managementObjectSearcher.Get();

            // Process tables
            foreach (ManagementObject m in queryCollection)
            {
                byte[] tables = m["SMBiosData"] as byte[];
                byte[] buffertmp = null;
                int startIndex = 0;
                bool versionTableFound = false;
                bool amtTableFound =false;

                // Walks the structures one after another; GetNextTable returns the offset of the
                // next one, or 0 when it runs past the end.
                while (startIndex < tables.Length)
                {
                    startIndex = GetNextTable(tables, startIndex, ref buffertmp);
                    // Byte 0 of each structure is its type.
                    if (buffertmp[0] == 131)
                        versionTableFound = versionTableFound || VerifyVersionTable(buffertmp, ref MeCapStruct);
                    if (buffertmp[0] == 130)
                        amtTableFound = amtTableFound || VerifyAmtTable(buffertmp, ref amtEnabled);
                    if (startIndex == 0)
                        break;
                }

                if (amtTableFound)
                {
                    XmlElement cat = DiagToolXmlHelper.AddSubCategory(xr, "AMT SMBios Table");
                    DiagToolXmlHelper.AddData(cat, "AMT Enabled", amtEnabled.ToString());
                }

                // Get Major version, VER table type 131 (0x83) in the format indicated by SMBIOS - DSP0134 v.2.8.0.
                if (versionTableFound)
                {
                    XmlElement cat = DiagToolXmlHelper.AddSubCategory(xr, "vPro Verification SMBios Table");
                    // Printed in Major.Minor.Hotfix.Build order.
                    DiagToolXmlHelper.AddData(cat, "FW version", MeCapStruct.MajorVersion + "." + MeCapStruct.MinorVersion + "." +
                        MeCapStruct.Hotfix + "." +MeCapStruct.Build);

                    DiagToolXmlHelper.AddData(cat, "ME Enabled", MeCapStruct.MEEnabled.ToString());
                    DiagToolXmlHelper.AddData(cat, "AMT Supported", MeCapStruct.AMTSupported.ToString());
                }

            }
            // Reflects the last valid type 130 table read across all WMI objects.
            return amtEnabled;
        }

        /// <summary>
        /// Byte 1 is the length of the structure's formatted part; its strings follow and end at
        /// the first pair of zero bytes. With length 16 and strings "A\0\0", the scan starts at 16,
        /// finds the pair at 17–18, copies 19 bytes and returns ind + 19. It returns 0, leaving
        /// outbuff unchanged, when no pair is found before the end.
        /// </summary>
        private int GetNextTable(byte[] buffer, int ind, ref byte[] outbuff)
        {
            int length = buffer[ind + 1];
            int index = ind + length;
            int added = 0;
            while (true)
            {
                if (buffer.Length <= index+1)
                    return 0;
                if (buffer[index] ==0 && buffer[index+1] ==0)
                {
                    added += 2;
                    outbuff = new byte[length+added];
                    for (int i = 0;i < outbuff.Length;i++)
                    {
                        outbuff[i] = buffer[i + ind];
                    }
                    return outbuff.Length + ind;
                }
                added++;
                index++;
            }
        }
        /// <summary>
        /// Accepts only a 66-byte type 131 structure carrying the "vPro" tag at bytes 56–59. It
        /// reads bits 0 and 3 of the flag byte at offset 24, then four 16-bit little-endian values;
        /// for example, bytes 0x34, 0x12 give 4660.
        /// </summary>
        private bool VerifyVersionTable(byte[] table, ref MeCapabilities Cap)
        {
            if (table.Length != 66)
                return false;
            if (table[0] != 131)
                return false;
            if (table[56] != 'v' || table[57] != 'P' || table[58] != 'r' || table[59] != 'o') //'vPro' tag
                return false;
            int structOffset = 24;
            Cap.MEEnabled = (table[structOffset] & 0x1) == 1;
            Cap.AMTSupported = (table[structOffset] & 0x8) == 8;
            Cap.MinorVersion = table[structOffset+4] + table[structOffset + 5] * 256;
            Cap.MajorVersion = table[structOffset +6] + table[structOffset +7] * 256;
            Cap.Build = table[structOffset +8] + table[structOffset +9] * 256;
            Cap.Hotfix = table[structOffset + 10] + table[structOffset + 11] * 256;
            return true;
        }
        /// <summary>
        /// Accepts only a 22-byte type 130 structure with the "$AMT" tag at bytes 4–7; any nonzero
        /// byte 9 means enabled.
        /// </summary>
        private bool VerifyAmtTable(byte[] table, ref bool AmtEnabled)
        {
            if (table.Length != 22)
                return false;
            if (table[0] != 130)
                return false;
            if (table[4] != '$' || table[5] != 'A' || table[6] != 'M' || table[7] != 'T' ) //'$AMT' tag
                return false;
            AmtEnabled = !(table[9] == 0);
            return true;
        }
        #endregion

        #region HECI API

        /** Initialize Heci communication
		@return success
		**/
        public int HeciInit()
        {
            // Returns 0 when the library initialized.
            return HeciDllImport.Init();
        }

        /** De-Initialize Heci communication
		@return none
		**/
        public int HeciDeInit()
        {
            return HeciDllImport.DeInit();
        }

        /** invoke Command using Heci
		 @param message id
		 @return error number and mesage (with Eror$)
		 **/
        public string HeciInvoke(int id)
        {
            // Reply text is read into a 4000-character StringBuilder; an empty string marks an
            // unsupported command.
            return HeciDllImport.Invoke(id);
        }

        /** invoke Command with parameter buffer using Heci
		 @param message id
		 @param parameter buffer
		 @return error number and mesage (with Eror$)
		 **/
        public string HeciInvokeParam(int id, byte[] paramBuf)
        {
            // Same as HeciInvoke, but the library also receives the parameter bytes and their
            // length.
            return HeciDllImport.InvokeParam(id, paramBuf);
        }

        /** Gets the list of available commands in the DLL
		@return array of available commands
		**/
        public HeciCommand[] GetAllHeciCommands()
        {
            return HeciDllImport.GetAllCommands();
        }

        /** Gets the name of a command in the DLL
		@param id of command
		@return Name of command
		**/
        public string GetHeciCommandName(int id)
        {
            return HeciDllImport.GetCommandName(id);
        }

        /** Sends an arbitrary request buffer using Heci
		@param request buffer
		@return response buffer
		**/
        public byte[] InvokeBuffer(byte[] inbuf)
        {
            // The reply is received into an 8000-byte buffer and trimmed to the size the library
            // reports.
            return HeciDllImport.InvokeBuffer(inbuf);
        }

        #endregion
    }
}
