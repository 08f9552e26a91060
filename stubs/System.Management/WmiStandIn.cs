// Stand-in for Windows' WMI (System.Management), which Mono does not implement. It serves the
// instances written in the data file $STUB_DATA/wmi.xml and answers the WQL that the scans send:
//   <wmi>
//     <object class="Win32_NetworkAdapter" key="1">
//       <property name="AdapterTypeId" type="int">0</property>
//       <property name="IPAddress" type="string[]"><item>10.0.0.5</item></property>
//       <property name="SMBiosData" type="byte[]">82 16 ...</property>   (hex bytes)
//     </object>
//   </wmi>
// Types: string (the default), string[], bool, int, byte[]. Only the members the project calls
// are here.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace System.Management
{
    public class ManagementPath
    {
        public string Path;

        public ManagementPath(string path)
        {
            Path = path;
        }
    }

    public class ManagementOperationObserver
    {
    }

    public class PropertyData
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private List<PropertyData> list;

        public PropertyDataCollection(IEnumerable<PropertyData> properties)
        {
            list = new List<PropertyData>(properties);
        }

        /// <summary>
        /// Names match ignoring case, as in WMI; an unknown name gives null.
        /// </summary>
        public PropertyData this[string name]
        {
            get { return list.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        internal string ClassName;
        internal string Key;

        public PropertyDataCollection Properties { get; private set; }

        internal ManagementObject(string className, string key, IEnumerable<PropertyData> properties)
        {
            ClassName = className;
            Key = key;
            Properties = new PropertyDataCollection(properties);
        }

        /// <summary>
        /// Binds to the instance a path such as \\HOST\root\cimv2:Win32_NetworkAdapter.DeviceID="1"
        /// or ...:Win32_NetworkAdapterConfiguration.Index=1 names.
        /// </summary>
        public ManagementObject(ManagementPath path)
        {
            Match m = Regex.Match(path.Path, @":(?<class>\w+)\.\w+=(?:""(?<key>(?:[^""\\]|\\.)*)""|(?<key>\w+))");
            if (!m.Success)
                throw new ArgumentException("Invalid object path: " + path.Path);
            string key = Regex.Replace(m.Groups["key"].Value, @"\\(.)", "$1");
            ManagementObject found = WmiData.Instances(m.Groups["class"].Value).FirstOrDefault(o => o.Key == key);
            if (found == null)
                throw new ArgumentException("Not found: " + path.Path);
            ClassName = found.ClassName;
            Key = found.Key;
            Properties = found.Properties;
        }

        public object this[string name]
        {
            get
            {
                PropertyData pd = Properties[name];
                return pd == null ? null : pd.Value;
            }
        }

        /// <summary>
        /// The stand-in machine has no lease or device to act on, so a method call only checks
        /// that the instance is a network adapter configuration, the one class whose method is
        /// called.
        /// </summary>
        public void InvokeMethod(ManagementOperationObserver watcher, string methodName, object[] args)
        {
            if (ClassName != "Win32_NetworkAdapterConfiguration" || methodName != "ReleaseDHCPLease")
                throw new InvalidOperationException("Method " + methodName + " is not available on " + ClassName);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> list;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
        {
            list = new List<ManagementObject>(objects);
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class ManagementClass
    {
        private string className;

        public ManagementClass(string path)
        {
            className = path.Substring(path.LastIndexOf(':') + 1);
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(WmiData.Instances(className));
        }
    }

    public class ManagementObjectSearcher
    {
        private string query;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// Runs SELECT * or SELECT a, b FROM class with an optional WHERE prop = "value", whose
        /// value may escape \ and " with a backslash. Strings compare ignoring case, as in WQL.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query, @"^\s*SELECT\s+(?<props>\*|\w+(\s*,\s*\w+)*)\s+FROM\s+(?<class>\w+)(\s+WHERE\s+(?<prop>\w+)\s*=\s*""(?<value>(?:[^""\\]|\\.)*)"")?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
                throw new ArgumentException("Invalid query: " + query);
            IEnumerable<ManagementObject> objects = WmiData.Instances(m.Groups["class"].Value);
            if (m.Groups["prop"].Success)
            {
                string prop = m.Groups["prop"].Value;
                string value = Regex.Replace(m.Groups["value"].Value, @"\\(.)", "$1");
                objects = objects.Where(o => o[prop] != null && string.Equals(Convert.ToString(o[prop], CultureInfo.InvariantCulture), value, StringComparison.OrdinalIgnoreCase));
            }
            string props = m.Groups["props"].Value;
            if (props != "*")
            {
                string[] names = props.Split(',').Select(s => s.Trim()).ToArray();
                objects = objects.Select(o => new ManagementObject(o.ClassName, o.Key,
                    o.Properties.Cast<PropertyData>().Where(p => names.Contains(p.Name, StringComparer.OrdinalIgnoreCase))));
            }
            return new ManagementObjectCollection(objects);
        }
    }

    internal static class WmiData
    {
        internal static IEnumerable<ManagementObject> Instances(string className)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Environment.GetEnvironmentVariable("STUB_DATA") ?? ".", "wmi.xml"));
            foreach (XmlElement o in doc.SelectNodes("/wmi/object"))
            {
                if (!string.Equals(o.GetAttribute("class"), className, StringComparison.OrdinalIgnoreCase))
                    continue;
                List<PropertyData> properties = new List<PropertyData>();
                foreach (XmlElement p in o.SelectNodes("property"))
                    properties.Add(new PropertyData(p.GetAttribute("name"), ParseValue(p)));
                yield return new ManagementObject(o.GetAttribute("class"), o.GetAttribute("key"), properties);
            }
        }

        private static object ParseValue(XmlElement p)
        {
            switch (p.GetAttribute("type"))
            {
                case "string[]":
                    return p.SelectNodes("item").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
                case "bool":
                    return bool.Parse(p.InnerText.Trim());
                case "int":
                    return int.Parse(p.InnerText.Trim(), CultureInfo.InvariantCulture);
                case "byte[]":
                    return p.InnerText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                        .Select(b => Convert.ToByte(b, 16)).ToArray();
                default:
                    return p.InnerText;
            }
        }
    }
}
