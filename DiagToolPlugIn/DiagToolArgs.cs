/*
 * Holds named arguments for the diagnostic plugins and sets their values in three ways: text
 * through TryParse, scan results through TryUpdate, and typed assignment through the collection
 * indexer. DiagToolArgCreationData carries the name, type, description, setting method and
 * optional parse and scan delegates into the DiagToolArg constructor. The setting method drives
 * IsUpdateableFromScan (Scan, UserOverride) and IsUpdateableByUser (User, UserOverride).
 * UpdateValuesFromScans touches only args of the first kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace DiagToolPlugIn
{
    public class DiagToolArgsCollection : IEnumerable
    {
        Dictionary<string, DiagToolArg> Args;
        public XmlElement XmlRepresentation;
        
        public DiagToolArgsCollection()
        {
            this.Args = new Dictionary<string, DiagToolArg>();
        }

        public void AddArg(DiagToolArg arg)
        {
            // Dictionary.Add throws ArgumentException if an arg with the same name, in the same
            // case, is already present, and ArgumentNullException for a null name.
            Args.Add(arg.Name, arg);
        }

        public IEnumerator GetEnumerator()
        {
            return Args.Values.GetEnumerator();
        }

        /// <summary>
        /// Compares lowercased names, so "Timeout" matches "timeout", then passes the string to
        /// that arg's TryParse. Returns false when no arg matches or when parsing fails; see
        /// TryParse for what a failed parse leaves in Value.
        /// </summary>
        public bool TrySetStringValue(string arg_name, string arg_value_as_string, bool LoadFromFile)
        {
            DiagToolArg modified_arg = null;
            // The loop does not stop at a match, so if two keys differ only in case, the one
            // enumerated last is used.
            foreach (DiagToolArg arg in Args.Values)
            {
                if (arg.Name.ToLower() == arg_name.ToLower())
                {
                    modified_arg = arg;
                }
            }


            if (modified_arg == null) return false;

            return modified_arg.TryParse(arg_value_as_string, LoadFromFile);
        }


        /// <summary>
        /// Tries every scan-updateable arg, even after an earlier one fails, and returns true only
        /// if all of them succeed. Args not updateable from scans count as successes, and an empty
        /// collection returns true.
        /// </summary>
        public bool UpdateValuesFromScans(DiagToolScanResultsCollection ScanResults)
        {
            bool result = true;
            foreach (DiagToolArg arg in Args.Values)
            {
                bool update_result = true;
                if (arg.IsUpdateableFromScan == true)
                {
                    update_result = arg.TryUpdate(ScanResults);
                }
                result = result ? update_result : false;
            }

            return result;
            
        }

        public bool IsEmpty()
        {
            if ((Args == null) || (Args.Count == 0))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Exact, case-sensitive key lookup. Get returns null both for an unknown name and for an
        /// arg whose value is unset.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (this.Args.ContainsKey(name)) return Args[name].Value;
                return null;
            }
            set
            {
                if (this.Args.ContainsKey(name))
                {
                    // Null is accepted for any arg. Otherwise the runtime type must equal
                    // ValueType exactly, so a boxed int assigned to a uint arg, or a derived type,
                    // is silently ignored, as is an unknown name.
                    if ((value == null) || Args[name].ValueType.Equals(value.GetType()))
                    {
                        Args[name].Value = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A class used for creating new DiagToolArg
    /// </summary>
    public class DiagToolArgCreationData
    {
        public DiagToolArg.DiagToolArgTryParseDel TryStringParse;
        public DiagToolArg.DiagToolArgUpdateFromScanResults TryUpdateFromScans;
        public string UpdatingScanName;
        public string Name;
        public Type ValueType;
        public string Description;
        /// <summary>
        /// Defaults to User, so the three-argument constructor gives an arg that
        /// UpdateValuesFromScans skips.
        /// </summary>
        public DiagToolArgSettingMethod SettingMethod = DiagToolArgSettingMethod.User;

        public DiagToolArgCreationData(string name, string description, Type ValueType)
        {
            Name = name;
            this.ValueType = ValueType;
            Description = description;
        }
        public DiagToolArgCreationData(string name, string description, Type ValueType, DiagToolArgSettingMethod SettingMethod)
        {
            Name = name;
            this.ValueType = ValueType;
            Description = description;
            this.SettingMethod = SettingMethod;
        }
    }

    public class DiagToolArg
    {
        public delegate bool DiagToolArgTryParseDel(String s, bool LoadFromFile, ref Object value);
        /// <summary>
        /// TryUpdate passes the DiagToolArg itself in through value, so the delegate can read the
        /// arg's Name or UpdatingScanName. Whatever it leaves in value becomes Value on success.
        /// </summary>
        public delegate bool DiagToolArgUpdateFromScanResults(DiagToolScanResultsCollection ScanResults, ref Object value);

        private DiagToolArgTryParseDel TryStringParse = null;
        private DiagToolArgUpdateFromScanResults TryUpdateFromScans = null;
        public string UpdatingScanName
        {
            get;
            private set;
        }

        public DiagToolArgSettingMethod SettingMethod
        {
            get;
            private set;
        }

        public bool IsUpdateableFromScan
        {
            get
            {
                if ((SettingMethod == DiagToolArgSettingMethod.UserOverride) ||
                    (SettingMethod == DiagToolArgSettingMethod.Scan))
                    return true;
                else
                    return false;
            }
        }

        public bool IsUpdateableByUser
        {
            get
            {
                if ((SettingMethod == DiagToolArgSettingMethod.UserOverride) ||
                    (SettingMethod == DiagToolArgSettingMethod.User))
                    return true;
                else
                    return false;
            }
        }

        public string Name
        {
            get;
            private set;
        }
        public Object Value
        {
            get;
            set;
        }
        public Type ValueType
        {
            get;
            private set;
        }
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Throws a plain Exception for a null or empty name or a null ValueType. Value stays null
        /// until a parse or update succeeds.
        /// </summary>
        public DiagToolArg(DiagToolArgCreationData CreationData)
        {
            if (String.IsNullOrEmpty(CreationData.Name))
            {
                throw new Exception("Invalid Creation Data: Inavlid Name.");
            }
            if (CreationData.ValueType == null)
            {
                throw new Exception("Invalid Creation Data: Invalid Type");
            }
            Value = null;
            Name = CreationData.Name;
            Description = CreationData.Description;
            ValueType = CreationData.ValueType;
            TryUpdateFromScans = CreationData.TryUpdateFromScans;
            TryStringParse = CreationData.TryStringParse;
            UpdatingScanName = CreationData.UpdatingScanName;
            SettingMethod = CreationData.SettingMethod;
        }

        /// <summary>
        /// Builds an arg with no parse or scan delegates, so TryParse handles only String, uint and
        /// Int32, and TryUpdate returns false. Neither the name nor the type is checked.
        /// </summary>
        public DiagToolArg(string name, string Description, Type ValueType, DiagToolArgSettingMethod SettingMethod)
        {
            Value = null;
            Name = name;
            this.Description = Description;
            this.ValueType = ValueType;
            UpdatingScanName = null;
            this.SettingMethod = SettingMethod;
            TryStringParse = null;
            TryUpdateFromScans = null;
        }

        /// <summary>
        /// A custom parser takes precedence over the type-based branches, and only it receives
        /// LoadFromFile. A failed parse leaves Value as it was: for example, "-5" for a uint arg.
        /// Any other type with no parser returns false. Any exception resets Value to null.
        /// </summary>
        public bool TryParse(String arg_as_string, bool LoadFromFile)
        {
            try
            {
                if (TryStringParse != null)
                {
                    Object converted = null;
                    bool res = TryStringParse(arg_as_string, LoadFromFile, ref converted);
                    if (res == true)
                    {
                        Value = converted;
                    }
                    return res;
                }
                else if (ValueType == typeof(String))
                {
                    Value = arg_as_string;
                    return true;
                }
                else if (ValueType == typeof(uint))
                {
                    uint int_val;
                    bool res = uint.TryParse(arg_as_string, out int_val);
                    if (res == true)
                        Value = int_val;

                    return res;


                }
                else if (ValueType == typeof(Int32))
                {
                    Int32 int_val;
                    bool res = Int32.TryParse(arg_as_string, out int_val);

                    if (res == true)
                        Value = int_val;

                    return res;
                }
                else return false;
            }
            catch
            {
                Value = null;
                return false;
            }
        }

        public bool TryUpdate(DiagToolScanResultsCollection coll)
        {
            if (TryUpdateFromScans == null)
                return false;

            if (coll == null)
                return false;

            // Seeded with the arg itself rather than its current Value. If the delegate returns
            // true without assigning, Value becomes this arg object.
            object test_value = this;
            bool result = TryUpdateFromScans(coll, ref test_value);
            if (result == true)
            {
                Value = test_value;
            }

            return result;
        }
    }
}
