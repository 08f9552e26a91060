using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The stand-ins read STUB_DATA and the registry, which every test shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Files and machine data that the tests write for the programs and the stand-ins.
    /// </summary>
    static class TestData
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
        public const string WiredId = "{0000000A-0000-0000-0000-000000000001}";
        public const string WirelessId = "{0000000B-0000-0000-0000-000000000002}";

        static TestData()
        {
            // Every DiagnosticsTool searches for interfaces through WMI, so a machine is always set.
            Machine(Adapters(true));
        }

        /// <summary>
        /// Removes the result folders that DiagnosticsTool names by the minute beside the runner,
        /// as it gives up after 20 in one minute.
        /// </summary>
        public static void ClearResultFolders()
        {
            foreach (string dir in Directory.GetDirectories(Application.StartupPath))
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(Path.GetFileName(dir), @"^[A-Z][a-z]{2}_\d\d_\d\d_\d\d(_v\d+)?$"))
                    Directory.Delete(dir, true);
            }
        }

        public static string File(string name)
        {
            return Path.Combine(Root, "tests", "data", name);
        }

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Points STUB_DATA at a new folder holding wmi.xml and, when given, heci.txt and the
        /// wired adapter's recorded capture; wireshark's path and the hosts file's folder go to
        /// the registry.
        /// </summary>
        public static string Machine(string wmiObjects, string heci = null, string wiredCapture = null, string hosts = null)
        {
            string dir = NewDir();
            System.IO.File.WriteAllText(Path.Combine(dir, "wmi.xml"), "<wmi>" + wmiObjects + "</wmi>");
            if (heci != null)
                System.IO.File.WriteAllText(Path.Combine(dir, "heci.txt"), heci);
            Directory.CreateDirectory(Path.Combine(dir, "captures"));
            if (wiredCapture != null)
                System.IO.File.WriteAllText(Path.Combine(dir, "captures", WiredId + ".pdml"), wiredCapture);
            Directory.CreateDirectory(Path.Combine(dir, "etc"));
            System.IO.File.WriteAllText(Path.Combine(dir, "etc", "hosts"), hosts ?? "127.0.0.1 localhost\n");
            Environment.SetEnvironmentVariable("STUB_DATA", dir);
            SetRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe", "PATH", Path.Combine(Root, "stubs", "wireshark"));
            SetRegistry(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters", "DataBasePath", Path.Combine(dir, "etc"));
            SetRegistry(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + WiredId + @"\Connection", "MEDIASUBTYPE", 1);
            SetRegistry(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + WirelessId + @"\Connection", "MEDIASUBTYPE", 2);
            return dir;
        }

        /// <summary>
        /// A wireless adapter without an address, then a wired one with 10.0.0.5 whose DHCP is on
        /// or off, each with its configuration and the setting that joins them.
        /// </summary>
        public static string Adapters(bool wiredDhcp)
        {
            return Adapter(1, "Wireless Adapter", "0.0.0.0", true, WirelessId) + Adapter(2, "Wired Adapter", "10.0.0.5", wiredDhcp, WiredId);
        }

        public static string Adapter(int i, string name, string ip, bool dhcp, string settingId)
        {
            return "<object class='Win32_NetworkAdapter' key='" + i + "'><property name='AdapterTypeId' type='int'>0</property></object>"
                + "<object class='Win32_NetworkAdapterConfiguration' key='" + i + "'>"
                + "<property name='Caption'>[0000000" + i + "] " + name + "</property><property name='Description'>" + name + "</property>"
                + "<property name='IPEnabled' type='bool'>true</property><property name='DHCPEnabled' type='bool'>" + dhcp.ToString().ToLower() + "</property>"
                + "<property name='IPAddress' type='string[]'><item>" + ip + "</item></property>"
                + "<property name='SettingID'>" + settingId + "</property><property name='DNSDomain'>" + name.Split(' ')[0].ToLower() + ".example.com</property></object>"
                + "<object class='Win32_NetworkAdapterSetting' key='" + i + "'>"
                + "<property name='Element'>\\\\PC\\root\\cimv2:Win32_NetworkAdapter.DeviceID=\"" + i + "\"</property>"
                + "<property name='Setting'>\\\\PC\\root\\cimv2:Win32_NetworkAdapterConfiguration.Index=" + i + "</property></object>";
        }

        /// <summary>
        /// Writes a value under HKEY_LOCAL_MACHINE, or deletes it when value is null.
        /// </summary>
        public static void SetRegistry(string key, string name, object value)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                if (value == null)
                    k.DeleteValue(name, false);
                else
                    k.SetValue(name, value);
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Runs the message loop until done holds, so work that other threads post to the forms
        /// gets done.
        /// </summary>
        public static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 120000, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    
        /// <summary>
        /// Acts on the next dialog of type T (and title, when given) once it is open; modal
        /// dialogs block the caller, so a timer of the message loop finds it.
        /// </summary>
        public static void OnNextDialog<T>(Action<T> act, string title = null) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible && (title == null || f.Text == title))
                    {
                        timer.Stop();
                        act((T)f);
                        return;
                    }
                }
            };
            timer.Start();
        }
    }
}
