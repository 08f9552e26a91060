using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DiagTool;
using DiagTool.Properties;
using DiagToolPlugIn;
using DTool;

namespace DiagToolCore.IO.Parameters
{
    /// <summary>
    /// Runs one command line of DiagTool.exe. The constructor does the whole command; Dispose
    /// closes the log of a run if it is still open.
    /// </summary>
    public class DToolCli : IDisposable
    {
        private DiagnosticsTool DTool;
        private TextWriter Out;
        private bool LogOpen = false;

        public DToolCli(string[] args, TextWriter tw)
        {
            Out = tw;
            DTool = new DiagnosticsTool();

            // Each *Switch resource names the method that handles the switch; no switch, or one
            // not listed here, gets the usage.
            Dictionary<string, string> handlers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            handlers.Add("/run", Resources.RunSwitch);
            handlers.Add("/enumerate", Resources.EnumerateSwitch);
            handlers.Add("/help", Resources.HelpSwitch);
            handlers.Add("/version", Resources.VersionSwitch);
            string handler;
            if (args.Length == 0 || !handlers.TryGetValue(args[0], out handler))
            {
                handler = Resources.HelpSwitch;
            }
            Action<string[]> interp = (Action<string[]>)Delegate.CreateDelegate(typeof(Action<string[]>), this, handler);
            interp(args);
        }

        private void InterpHelp(string[] args)
        {
            Out.WriteLine("Usage:");
            Out.WriteLine("  DiagTool.exe /run <run file>   runs the scans, then the tests, that the run file lists");
            Out.WriteLine("  DiagTool.exe /enumerate        lists each scan and test with its arguments");
            Out.WriteLine("  DiagTool.exe /version          prints the tool's version and each plug-in's");
            Out.WriteLine("  DiagTool.exe /help             prints this text");
            Out.WriteLine();
            Out.WriteLine("The run file:");
            Out.WriteLine("  <{0}>", Resources.RunTag);
            Out.WriteLine("    <{0}>", Resources.InputTag);
            Out.WriteLine("      <{0}>ManagementConsole | vPro | Any</{0}>", Resources.SiteTag);
            Out.WriteLine("      <{0}>", Resources.ScansTag);
            Out.WriteLine("        <{0} {1}=\"scan\"><{2} {1}=\"argument\">value</{2}></{0}>", Resources.PluginTag, Resources.NameAttribute, Resources.ParamTag);
            Out.WriteLine("      </{0}>", Resources.ScansTag);
            Out.WriteLine("      <{0}>", Resources.TestsTag);
            Out.WriteLine("        <{0} {1}=\"test\">", Resources.PluginTag, Resources.NameAttribute);
            Out.WriteLine("          <{0} {1}=\"argument\">value</{0}>", Resources.ParamTag, Resources.NameAttribute);
            Out.WriteLine("          <{0} {1}=\"argument\" {2}=\"true\">file to load the value from</{0}>", Resources.ParamTag, Resources.NameAttribute, Resources.LoadFileAttr);
            Out.WriteLine("          <{0} {1}=\"argument\"><Value>item</Value><Value>item</Value></{0}>", Resources.ParamTag, Resources.NameAttribute);
            Out.WriteLine("        </{0}>", Resources.PluginTag);
            Out.WriteLine("      </{0}>", Resources.TestsTag);
            Out.WriteLine("    </{0}>", Resources.InputTag);
            Out.WriteLine("    <{0}><{1}>folder for the results</{1}></{0}>", Resources.OutputTag, Resources.OutDirectoryTag);
            Out.WriteLine("  </{0}>", Resources.RunTag);
            Out.WriteLine("Scans and tests run in the order listed; a test's params override what the scans found.");
        }

        private void InterpVersion(string[] args)
        {
            Out.WriteLine("DiagTool " + DTool.Version);
            foreach (IDiagToolScanPlugIn scan in DTool.ScanPlugIns)
            {
                Out.WriteLine("  " + scan.Name + " " + scan.Version);
            }
            foreach (IDiagToolTestPlugIn test in DTool.TestPlugIns)
            {
                Out.WriteLine("  " + test.Name + " " + test.Version);
            }
        }

        private void InterpEnumerate(string[] args)
        {
            Out.WriteLine("Scans:");
            foreach (IDiagToolScanPlugIn scan in DTool.ScanPlugIns)
            {
                WritePlugin(scan);
            }
            Out.WriteLine("Tests:");
            foreach (IDiagToolTestPlugIn test in DTool.TestPlugIns)
            {
                WritePlugin(test);
            }
        }

        private void WritePlugin(IDiagToolPlugin plugin)
        {
            Out.WriteLine("  " + plugin.Name + " (" + plugin.Title + "), site " + plugin.Site);
            Out.WriteLine("    " + plugin.ShortDescription);
            if (plugin.Args == null)
            {
                return;
            }
            foreach (DiagToolArg arg in plugin.Args)
            {
                Out.WriteLine("    Argument \"" + arg.Name + "\" (" + arg.ValueType.Name + ", set by " + arg.SettingMethod + "): " + arg.Description);
            }
        }

        private void InterpRun(string[] args)
        {
            if (args.Length < 2)
            {
                Out.WriteLine("No run file given: DiagTool.exe /run <run file>");
                return;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(args[1]);
            }
            catch (Exception ex)
            {
                Out.WriteLine("Cannot read the run file \"" + args[1] + "\": " + ex.Message);
                return;
            }
            XmlElement input = doc.SelectSingleNode("/" + Resources.RunTag + "/" + Resources.InputTag) as XmlElement;
            if (input == null)
            {
                Out.WriteLine("\"" + args[1] + "\" is not a run file: it has no <" + Resources.RunTag + "><" + Resources.InputTag + "> element.");
                return;
            }
            XmlElement site = input[Resources.SiteTag];
            if (site != null)
            {
                try
                {
                    DTool.Site = (RunningSite)Enum.Parse(typeof(RunningSite), site.InnerText.Trim(), true);
                }
                catch (ArgumentException)
                {
                    Out.WriteLine("Unknown site \"" + site.InnerText + "\": use ManagementConsole, vPro or Any.");
                    return;
                }
            }

            string version = GetType().Assembly.GetName().Version.ToString();
            XmlNode outDir = doc.SelectSingleNode("/" + Resources.RunTag + "/" + Resources.OutputTag + "/" + Resources.OutDirectoryTag);
            string resultsFile;
            if (outDir != null && outDir.InnerText.Trim().Length > 0)
            {
                resultsFile = DiagToolPaths.GetOutputPath(outDir.InnerText.Trim()) + "Results.nfo";
                DTool.InitLog(version, resultsFile);
            }
            else
            {
                resultsFile = DTool.InitLog(version) + "Results.nfo";
            }
            LogOpen = true;

            foreach (XmlElement plugin in input.SelectNodes(Resources.ScansTag + "/" + Resources.PluginTag))
            {
                IDiagToolScanPlugIn scan = DTool.ScanPlugIns[plugin.GetAttribute(Resources.NameAttribute)];
                if (scan == null)
                {
                    Out.WriteLine("Scan \"" + plugin.GetAttribute(Resources.NameAttribute) + "\" is not loaded; skipped.");
                    continue;
                }
                SetParams(scan, plugin);
                DiagToolScanResults res;
                try
                {
                    res = scan.RunScan(DTool.LogPath);
                }
                catch (Exception ex)
                {
                    res = new DiagToolScanResults();
                    res.ScanName = scan.Name;
                    res.Status = ScanStatus.ScanError;
                    res.ErrorMessage = "Internal Error: " + ex.Message;
                }
                DTool.LogScanResult(res);
                if (res.Status == ScanStatus.OK)
                {
                    DTool.ScanResults.AddResults(res);
                    Out.WriteLine("Scan " + scan.Title + ": " + res.Status);
                }
                else
                {
                    Out.WriteLine("Scan " + scan.Title + ": " + res.Status + ": " + res.ErrorMessage);
                }
            }

            foreach (XmlElement plugin in input.SelectNodes(Resources.TestsTag + "/" + Resources.PluginTag))
            {
                IDiagToolTestPlugIn test = DTool.TestPlugIns[plugin.GetAttribute(Resources.NameAttribute)];
                if (test == null)
                {
                    Out.WriteLine("Test \"" + plugin.GetAttribute(Resources.NameAttribute) + "\" is not loaded; skipped.");
                    continue;
                }
                // Scan values first, so a param given by the user overrides them.
                test.UpdateArgsFromScanResults(DTool.ScanResults);
                SetParams(test, plugin);
                if (test.CheckArgs() == DiagToolTestInputState.OK)
                {
                    DiagToolTestResult result;
                    try
                    {
                        result = test.RunTest();
                    }
                    catch (Exception ex)
                    {
                        result = DiagToolTestResult.Failed;
                        Out.WriteLine("Test " + test.Title + " stopped: " + ex.Message);
                    }
                    DTool.LogTestResult(test, DiagToolTestInputState.OK);
                    Out.WriteLine("Test " + test.Title + ": " + result);
                    if (test.ResultsOfLastRun != null)
                    {
                        WriteIndented(test.ResultsOfLastRun.ResultsDetails);
                    }
                }
                else
                {
                    DTool.LogTestResult(test, DiagToolTestInputState.DataMissing);
                    Out.WriteLine("Test " + test.Title + ": " + DiagToolTestInputState.DataMissing);
                    WriteIndented(test.LastArgCheckMessage);
                }
            }

            Close();
            Out.WriteLine("Results written to " + Path.GetFullPath(resultsFile.Replace('\\', Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// Sets each param of a plugin element as a RawArg. A param whose content is elements is
        /// handed over as its own XML, any other as its text.
        /// </summary>
        private void SetParams(IDiagToolPlugin plugin, XmlElement pluginElement)
        {
            foreach (XmlElement param in pluginElement.SelectNodes(Resources.ParamTag))
            {
                string value = param.SelectSingleNode("*") != null ? param.OuterXml : param.InnerText;
                RawArg raw = new RawArg(param.GetAttribute(Resources.NameAttribute), value,
                    string.Equals(param.GetAttribute(Resources.LoadFileAttr), "true", StringComparison.OrdinalIgnoreCase));
                if (plugin.Args == null || !plugin.Args.TrySetStringValue(raw.Name, raw.Value, raw.LoadFromFile))
                {
                    Out.WriteLine(plugin.Name + ": param \"" + raw.Name + "\" was not set: the plug-in has no such argument or the value does not parse.");
                }
            }
        }

        private void WriteIndented(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (string line in text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                Out.WriteLine("    " + line);
            }
        }

        private void Close()
        {
            if (LogOpen)
            {
                DTool.CloseLog();
                LogOpen = false;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
