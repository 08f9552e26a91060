/*
 * Defines scan result containers and a collection that indexes them by scan name. The base type
 * carries a status, error text, scan name and an XML form. Each subclass overrides Clear and
 * IsClear for its own payload: a list of output files, a key/value table, both, or a string.
 * DiagToolArgsCollection passes the collection to each argument's scan-update delegate.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace DiagToolPlugIn
{
    public class DiagToolScanResults
    {
        public ScanStatus Status;
        public String ErrorMessage;
        public String ScanName;

        public XmlElement XmlRepresentation { get; set; }

        /// <summary>
        /// The base Clear does nothing and the base IsClear is always true; subclasses override
        /// both.
        /// </summary>
        public virtual void Clear()
        {
        }


        public virtual bool IsClear
        {
            get { return true; }
        }
    }




    public class FiledScanResults : DiagToolScanResults
    {
        public List<ResultsFile> ResultsFilesList;

        public FiledScanResults()
        {
            ResultsFilesList = new List<ResultsFile>();
        }

        public override void Clear()
        {
            ResultsFilesList.Clear();
        }


        public override bool IsClear
        {
            get { return ResultsFilesList.Count == 0; }
        }

        public class ResultsFile
        {
            public String FilePath
            {
                get; private set;
            }
            public String Description
            {
                get; protected set;
            }

            /// <summary>
            /// The path is fixed at construction by checking which names already exist. No file is
            /// created here.
            /// </summary>
            public ResultsFile(String fullname, String description)
            {
                FilePath = GetNextAvailableFileName(fullname);
                this.Description = description;
            }

            /// <summary>
            /// Splits at the last dot and, if that name exists, tries numbered variants. For
            /// example, if "scan.log" and "scan(1).log" both exist, the result is "scan(2).log". A
            /// name with no dot throws IOException, and so does the counter reaching 100.
            /// </summary>
            private String GetNextAvailableFileName(String initial_name)
            {
                //split the filename into the base and extension:
                int seperator_index = initial_name.LastIndexOf(".");
                if (seperator_index == -1)
                {
                    throw new IOException("Invalid File Name");
                }

                String base_file = initial_name.Substring(0, seperator_index);
                String file_type = initial_name.Substring(seperator_index + 1);

                // Rebuilds the name from its parts, so a name that is not yet taken is returned
                // unchanged.
                String new_filename = base_file + "." + file_type;

                if (File.Exists(new_filename))
                {
                    //build a list of possible alternative file names and take the first that doesn't exits'. 
                    int i = 1;
                    do
                    {
                        new_filename = base_file + "(" + i + ")." + file_type;
                        ++i;
                    } while ((i < 100) && File.Exists(new_filename));

                    if (i == 100)
                    {
                        throw new IOException("Cannot create HostInfo OutputFile");
                    }
                }

                return new_filename;
            }
        }
    }


    /// <summary>
    /// Files plus a key/value table; clear only when neither holds anything.
    /// </summary>
    public class FileAndHashScanResults : FiledScanResults
    {
        public Hashtable ResultsHash;

        public FileAndHashScanResults()
        {
            ResultsHash = new Hashtable();
        }

        public override void Clear()
        {
            // base.Clear empties the file list, so both payloads are reset.
            base.Clear();
            ResultsHash.Clear();
        }

        public override bool IsClear
        {
            get { return base.IsClear && ResultsHash.Count == 0; }
        }
    }


    public class HashScanResults : DiagToolScanResults
    {
        public Hashtable ResultsHash;

        public HashScanResults()
        {
            ResultsHash = new Hashtable();
        }

        public override void Clear()
        {
            base.Clear();
            ResultsHash.Clear();
        }


        public override bool IsClear
        {
            get { return ResultsHash.Count == 0; }
        }
    }


    public class StringScanResults : DiagToolScanResults
    {
        public string ResultsString;

        public override void Clear()
        {
            ResultsString = null;
            base.Clear();
        }


        public override bool IsClear
        {
            // A null string and an empty string both count as clear.
            get { return String.IsNullOrEmpty(ResultsString); }
        }
    }


    public class DiagToolScanResultsCollection : IEnumerable
    {
        private Hashtable Results;



        public DiagToolScanResultsCollection()
        {
            Results = new Hashtable();
        }

        public void AddResults(DiagToolScanResults ScanResult)
        {
            // Keyed by ScanName, so a later result of the same scan replaces the earlier one. A
            // null ScanName makes Hashtable throw ArgumentNullException.
            Results[ScanResult.ScanName] = ScanResult;
        }

        public IEnumerator GetEnumerator()
        {
            return Results.Values.GetEnumerator();
        }

        /// <summary>
        /// Get returns null for an unknown name. Set stores the value under the given key even when
        /// that key differs from the value's ScanName, and a null value throws
        /// NullReferenceException at GetType.
        /// </summary>
        public DiagToolScanResults this[string name]
        {
            get
            {
                if (Results.ContainsKey(name))
                    return Results[name] as DiagToolScanResults;
                else
                    return null;
            }
            set
            {
                // Results of the base type and of every derived result type are stored.
                if (typeof(DiagToolScanResults).IsAssignableFrom(value.GetType()))
                {
                    Results[name] = value;
                }
            }
        }

    }
}
