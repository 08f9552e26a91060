using System;
using System.Management;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using DiagToolPlugIn;

namespace NetworkInfoNameSpace
{
    /// <summary>
    /// Scan of the host itself: its name, and the domain name that DHCP gave its first
    /// DHCP-enabled adapter. The Host Name, DNS and PKI Provisioning tests read its XML.
    /// </summary>
    public class HostInfo : IDiagToolScanPlugIn
    {
        bool CancelCalled;
        ScanCompletedDelegate ScanCompletedHandlers;
        Thread Worker;

        #region IDiagToolScanPlugIn Members
        public Type OutputDataType
        {
            get { return typeof(StringScanResults); }
        }

        public string Name
        {
            get { return "Host"; }
        }

        public string Title
        {
            get { return "Host"; }
        }

        public string ShortDescription
        {
            get { return "This scan finds the host's name and the domain name DHCP gave it."; }
        }

        public string HelpString
        {
            get
            {
                string ret = "This scan finds the host's name and the domain name DHCP gave it.\n";
                ret += "The domain name is the one of the first adapter that takes its address from DHCP, as WMI lists them.";
                return ret;
            }
        }

        public string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public RunningSite Site
        {
            get { return RunningSite.vPro; }
        }

        public DiagToolArgsCollection Args { get { return null; } }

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

        public DiagToolScanResults RunScan(string OutputPath)
        {
            CancelCalled = false;
            StringScanResults res = new StringScanResults();
            res.ScanName = Name;
            try
            {
                res.ResultsString = Dns.GetHostName();
                res.XmlRepresentation = DiagToolXmlHelper.CreateCategoryElement(Name);
                XmlElement resultXml = res.XmlRepresentation;
                DiagToolXmlHelper.AddData(resultXml, @"Name", Name);
                DiagToolXmlHelper.AddData(resultXml, @"Full Name", Title);
                DiagToolXmlHelper.AddData(resultXml, @"Description", ShortDescription);
                XmlElement hostXml = DiagToolXmlHelper.AddSubCategory(resultXml, @"Host Name");
                DiagToolXmlHelper.AddData(hostXml, @"Name", res.ResultsString);

                ManagementClass configurations = new ManagementClass(@"Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject config in configurations.GetInstances())
                {
                    if (Convert.ToBoolean(config["DHCPEnabled"]))
                    {
                        string domain = config["DNSDomain"] as string;
                        if (!string.IsNullOrEmpty(domain))
                        {
                            XmlElement domainXml = DiagToolXmlHelper.AddSubCategory(resultXml, @"Dhcp Domain Name");
                            DiagToolXmlHelper.AddData(domainXml, @"Name", domain);
                        }
                        break;
                    }
                }
                res.Status = ScanStatus.OK;
            }
            catch (Exception e)
            {
                res.Clear();
                res.Status = ScanStatus.ScanError;
                res.ErrorMessage = e.Message;
            }
            return res;
        }

        public void BeginRunScan(string OutputPath)
        {
            if (Worker != null && Worker.IsAlive)
            {
                return;
            }
            Worker = new Thread(delegate()
            {
                DiagToolScanResults results = this.RunScan(OutputPath);
                // Results of a cancelled scan are not delivered to subscribers.
                if (this.ScanCompletedHandlers != null && !CancelCalled)
                {
                    this.ScanCompletedHandlers(results);
                }
            });
            Worker.IsBackground = true;
            Worker.Start();
        }

        public void CancelScan()
        {
            if (Worker != null && Worker.IsAlive)
            {
                Worker.Abort();
            }
            CancelCalled = true;
        }
        #endregion
    }
}
