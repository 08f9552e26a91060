/*
 * Checks whether a provisioning certificate fits the network environment it will be used in. The
 * inputs are a project version, the host FQDN, a DNS suffix with a secure flag, a domain name held
 * in Option15, and optionally the certificate chain with a list of accepted root hashes. Setting
 * ProjectVersion looks up a bitmask of ZTC_ATTRIB feature bits in a static version table, and
 * those bits decide which matching rules apply later. Setting RcfgChain fills CNs and SANs from
 * the leaf certificate. CheckParameters is the entry point: it creates the logger every comparison
 * method writes to, picks a comparison strategy from the supplied parameters, runs the name
 * matches, then checks the leaf certificate's purpose fields and the root thumbprint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Collections;


namespace ProvWiz
{
    /// <summary>
    /// Certificate checking class.
    /// See Intel(R) AMT SDK API for explanation
    /// </summary>
    public class PKIParams
    {
        /// <summary>
        /// Feature bits tested with &amp; against ZtcAttributes. Every member is a single bit
        /// except Clear, which has none, and Mult_CN_All, which is Mult_CN_Suffix and Mult_CN_FQDN
        /// together.
        /// </summary>
        enum ZTC_ATTRIB
        {
            Clear =         0x00,
            Secure_Fqdn =   0x01,
            Use_SAN =       0x02,
            Mult_CN_Suffix = 0x04,
            Mult_CN_FQDN = 0x08,
            Mult_CN_All = 0x0C,
            Dot_Net =       0x10,
            TLD =           0x20,
            Reverse =       0x40,
            Wild_Card =     0x80
        }

        private enum MatchFlag : uint
        {
            MathcFlagNone = 0,
            MatchFlagSuffix = 1,
            MatchFlagAllowWildCard = 2,
            MatchFlagTLD = 3
        }

        //Parameters supplied by environment
        public string FQDN { get; set; }
        /// <summary>
        /// Suffix that certificate names must end with, on a label boundary; together with Option15
        /// and FQDN it decides which comparison TlsCheckPKIDomain runs.
        /// </summary>
        public string DnsSuffix { get; set; }
        /// <summary>
        /// Only meaningful with a non-empty DnsSuffix, and CheckParameters clears it otherwise;
        /// when set it makes TlsCheckPKIDomain prefer the suffix-only check over the three-way
        /// check.
        /// </summary>
        public bool DnsIsSecure { get; set; }
        /// <summary>
        /// Logged as the domain name; when set, certificate names must end with it, and in the
        /// three-way check it must also agree with DnsSuffix.
        /// </summary>
        public string Option15 { get; set; }

        //Cert parameters
        public List<string> CNs = new List<string>();
        /// <summary>
        /// Entries read from the leaf certificate's subject alternative name extension; consulted
        /// only when the version has the Use_SAN bit.
        /// </summary>
        public List<string> SANs = new List<string>();
        /// <summary>
        /// Element 0 of this chain is treated as the leaf certificate and the last element as the
        /// root.
        /// </summary>
        private X509Chain _RcfgChain;//= null;
        /// <summary>
        /// Thumbprints accepted for the root certificate; when null the root hash check is skipped,
        /// and spaces and letter case in the entries are ignored.
        /// </summary>
        public List<string> Hashes;// = null;

        public X509Chain RcfgChain
        {
            get
            {
                return _RcfgChain;
            }
            set
            {
                if (value != null)
                {
                    // Assigning a chain replaces CNs and SANs with those of its leaf, while
                    // assigning null keeps the old lists. GetCNs returns null for a subject
                    // without CN, which CheckParameters then reports as missing common names.
                    CNs = GetCNs(value.ChainElements[0].Certificate);
                    SANs = GetSANs(value.ChainElements[0].Certificate);
                }
                _RcfgChain = value;
            }
        }
           
        //Other parameters

        private ProjectVersionType _ProjectVersion;


        /// <summary>
        /// Feature mask for the current ProjectVersion; it stays 0 until ProjectVersion is set, or
        /// when the version has no table entry, and then no optional rule is enabled.
        /// </summary>
        private int ZtcAttributes;// = 0;
        /// <summary>
        /// Created afresh by each CheckParameters call and closed by EndUse at its end; the private
        /// comparison methods write through it and are reached only from inside that call.
        /// </summary>
        private PKILogger Logger;// = null;

        public ProjectVersionType ProjectVersion
        {
            get
            {
                return _ProjectVersion;
            }
            set
            {
                _ProjectVersion = value;
                try
                {
                    ZtcAttributes = GetZtcAttributes(value);
                }
                catch
                {
                    _ProjectVersion = new ProjectVersionType(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Strategies in order of preference. TlsCheckPKIDomain combines them with Math.Min on
        /// their underlying values, so a lower member always beats a higher one. None, the highest,
        /// remains only when no FQDN, DNS suffix or domain name was supplied.
        /// </summary>
        internal enum ComparisonType
        {
            Fqdn,
            SecureDns,
            ThreeWay,
            DomainNameOnly,
            None
        }

        /// <summary>
        /// Setting initial values for parameters
        /// </summary>
        public PKIParams()
        {
            // Fills the static table once, on the first construction. The outer table maps a major
            // version to an inner table, and each inner table maps the full ProjectVersionType of
            // a row to that row's mask. Rows sharing a major version land in the same inner table.
            if (ZtcAttTable == null)
            {
                ZtcAttTable = new Hashtable();
                for (int i = 0; i < ZtcProjAttributes.GetLength(0); i++)
                {
                    Hashtable t;
                    if (ZtcAttTable.ContainsKey(ZtcProjAttributes[i, 0]))
                    {
                        t = ZtcAttTable[ZtcProjAttributes[i, 0]] as Hashtable;
                    }
                    else
                    {
                        t = new Hashtable();
                        ZtcAttTable[ZtcProjAttributes[i, 0]] = t;
                    }
                    // The first four columns build the version key and the fifth is its ZTC_ATTRIB
                    // mask. For example, 158 = 0x9E = Use_SAN | Mult_CN_Suffix | Mult_CN_FQDN |
                    // Dot_Net | Wild_Card, while 239 = 0xEF adds Secure_Fqdn, TLD and Reverse but
                    // lacks Dot_Net.
                    t[new ProjectVersionType(ZtcProjAttributes[i, 0], ZtcProjAttributes[i, 1],
                        ZtcProjAttributes[i, 2], ZtcProjAttributes[i, 3])] = ZtcProjAttributes[i, 4];
                }
            }
            // Unset environment parameters start as empty strings, which TlsCheckPKIDomain treats
            // as not provided.
            FQDN = "";
            Option15 = "";
            DnsSuffix = "";
            DnsIsSecure = false;
        }
        /// <summary>
        /// Check parameters integrity (rather poor currently)
        /// </summary>
        /// <returns>true if parameters are legal, otherwise false</returns>
        public bool CheckParameters(StreamWriter OutputStream)
        {
            // The version and the common names are prerequisites for the name check. A major
            // version of 0 is also what the ProjectVersion setter falls back to when the lookup
            // fails.
            bool valid = false;
            Logger = new PKILogger(OutputStream);
            if (ProjectVersion.MajorVersion == 0)
            {
                Logger.WriteLog("Invalid project version!");
                valid = false;
            }
            else if ((CNs == null) || (CNs.Count == 0))
            {
                Logger.WriteLog("No common names provided!");
                valid = false;
            }
            else
            {
                // A secure flag is dropped when there is no suffix for it to qualify.
                if ((DnsIsSecure) & (String.IsNullOrEmpty(DnsSuffix)))
                {
                    DnsIsSecure = false;
                }

                valid = TlsCheckPKIDomain();
            }

            // The chain checks run even when the name check already failed, so every problem gets
            // logged; they can only turn valid to false, never back to true.
            if (RcfgChain != null)
            {
                Logger.WriteLog("Checking RCFG certificate chain:");
                Logger.inc_ind();
                if (!VerifyOID())
                {
                    valid = false;
                }
                if (Hashes != null)
                {
                    // Thumbprint is a hex string, uppercased here. Each supplied hash is compared
                    // after removing spaces and uppercasing, so "ab cd ef" and "ABCDEF" count
                    // alike.
                    string RootCertHash = RcfgChain.ChainElements[RcfgChain.ChainElements.Count - 1].Certificate.Thumbprint.ToUpper();
                    bool hash_verified = false;
                    foreach (string hash in Hashes)
                    {
                        if (hash.Replace(" ", "").ToUpper() == RootCertHash)
                        {
                            hash_verified = true;
                        }
                    }
                    if (!hash_verified)
                    {
                        Logger.WriteLog("Could not find corresponsing hash");
                        valid = false;
                    }
                    else
                    {
                        Logger.WriteLog("Found corresponsing hash");
                    }
                }
                Logger.dec_ind();                
            }

            Logger.EndUse();
            return valid;
        }

        /// <summary>
        /// Returns the mask of the entry with the same major version that is the greatest one not
        /// above pv in ProjectVersionType ordering. It returns 0 when the major version is absent
        /// or pv sorts below all of its entries. For example, a version sorting between the rows
        /// starting 3,2,20 and 3,2,30 gets 158.
        /// </summary>
        private int GetZtcAttributes(ProjectVersionType pv)
        {
            if (!ZtcAttTable.Contains(pv.MajorVersion))
            {
                return 0;
            }
            Hashtable t = ZtcAttTable[pv.MajorVersion] as Hashtable;
            List<ProjectVersionType> VerList = new List<ProjectVersionType>();
            VerList.AddRange(t.Keys.Cast<ProjectVersionType>());
            VerList.Sort();
            ProjectVersionType val = null;
            foreach (ProjectVersionType v in VerList)
            {
                // The condition holds when v sorts above pv, which ends the walk; entries at or
                // below pv move val forward, so val ends on the last of them.
                if (!(v < pv) && !(v == pv))
                {
                    break;

                }
                val = v;
 
            }
            if (val == null)
            {
                return 0;
            }
            return (int)t[val];
        }

        /// <summary>
        /// A top-level label and how many trailing labels CompareGeneralNameToSuffix compares when
        /// a suffix ends in that label.
        /// </summary>
        struct TLD
        {
            public String tld;
            public int depth;

            public TLD(String s, int dep)
            {
                this.tld = s;
                this.depth = dep;
            }
        }

        /// <summary>
        /// Returns the depth listed for the last label of s. It returns 0 when the version has
        /// neither the TLD nor the Dot_Net bit, when s has no dot, or when the label is not listed.
        /// TLD selects the full table; Dot_Net alone selects the com/net table. With mask 239,
        /// "corp.example.co.uk" ends in "uk" and gives 3; with mask 158, that name gives 0 while
        /// "corp.com" gives 2.
        /// </summary>
        private int CheckTLDDepth(string s)
        {
            int val = 0;
            int i = 0;
            int j = 0;
            int depth = 0;
            TLD[] TLDArray = TLDFirstLevel;
            if ((ZtcAttributes & (int)ZTC_ATTRIB.TLD) == 0)
            {
                TLDArray = RumpedTLDList;
                if ((ZtcAttributes & (int)ZTC_ATTRIB.Dot_Net) == 0)
                {
                    return 0;
                }
            }
            int len = s.Length;
            j = len - 1;
                        // Scans back from the end for the last dot. i counts the characters
                        // passed, so i == len means no dot; otherwise j stops on the dot, and the
                        // increment below moves it to the start of the last label.
                        while (i < len && s[j] != '.')
            {
                i++;
                j--;
            }
            if (i == len)
            {
                return 0;
            }
            j++;
            val = 0;
            string lastLabel=s.Substring(j);
            string entry;
            // Linear search ended by the null sentinel entry. The comparison is case-sensitive, so
            // an uppercase label such as "COM" yields 0.
            do
            {
                entry = TLDArray[val].tld;
                if (entry == lastLabel)
                {
                    depth = TLDArray[val].depth;
                    break;
                }
                val++;
            }
            while (entry != null);
            return depth;
        }

        private bool TlsCheckPKIDomain()
        {
            // Logs the environment, chooses a strategy and runs it. An FQDN given to a version
            // without Secure_Fqdn fails at once, without trying any other parameter.
            ERR_CODE Result = ERR_CODE.ERR_MISMATCH;
            ComparisonType Comparator;
            Logger.WriteLog("Certificate check:");
            Logger.inc_ind();
            Logger.WriteLog("Environment Parameters:");
            Logger.inc_ind();
            Logger.WriteLog("Intel(R) AMT Version: " + ProjectVersion.ToString());

            Comparator = ComparisonType.None;
            if (!String.IsNullOrEmpty(this.FQDN))
            {
                Comparator = ComparisonType.Fqdn;
                Logger.WriteLog("FQDN provided");
                if ((ZtcAttributes & (int)ZTC_ATTRIB.Secure_Fqdn) == 0)
                {
                    Logger.WriteLog("NOTE: FQDN provided although version does not support this option");
                    return false;
                }
            }
            else
            {
                Logger.WriteLog("FQDN not provided");
            }
            if (!String.IsNullOrEmpty(DnsSuffix))
            {
                // Math.Min keeps whichever strategy comes first in ComparisonType. A non-secure
                // suffix plus a domain name gives min(None, ThreeWay) = ThreeWay, then
                // min(ThreeWay, DomainNameOnly) = ThreeWay.
                Comparator = (ComparisonType)Math.Min((uint)Comparator, (uint)ComparisonType.ThreeWay);
                Logger.WriteLog("DNS suffix provided");
                if (DnsIsSecure)
                {
                    Comparator = (ComparisonType)Math.Min((uint)Comparator, (uint)ComparisonType.SecureDns);
                    Logger.WriteLog("DNS suffix is secure");
                }
            }
            else
            {
                Logger.WriteLog("DNS suffix not provided");
            }
            if (!String.IsNullOrEmpty(Option15))
            {
                Comparator = (ComparisonType)Math.Min((uint)Comparator, (uint)ComparisonType.DomainNameOnly);
                Logger.WriteLog("Domain name provided");
            }
            else
            {
                Logger.WriteLog("Domain name not provided");
            }
            // ThreeWay needs Option15 for its second and third steps, so a suffix that is neither
            // secure nor backed by a domain name cannot be checked.
            if ((Comparator == ComparisonType.ThreeWay) && 
                String.IsNullOrEmpty(Option15))
            {
                Logger.WriteLog("Error: No domain name or secure parameter provided\n");
                return false;
            }

            Logger.WriteLog("");
            Logger.dec_ind();
            Logger.dec_ind();

            switch (Comparator)
            {
                case ComparisonType.Fqdn:
                    Logger.WriteLog("Checking certificate against FQDN.");
                    Result = CompareFqdn();
                    break;
                case ComparisonType.SecureDns:
                    Logger.WriteLog("Checking certificate against DNS suffix.");
                    Result = CompareDnsSuffix();
                    break;
                // Three steps run in order, and each runs only if the previous one returned OK:
                // certificate against DNS suffix, certificate against domain name, then domain
                // name against suffix.
                case ComparisonType.ThreeWay:
                    Logger.WriteLog("Checking certificate against Domain name and DNS suffix.");
                    Logger.WriteLog("First checking certificate against DNS suffix.");
                    Result = CompareDnsSuffix();
                    if (Result == ERR_CODE.OK)
                    {
                        Logger.WriteLog("Next checking certificate against Domain name.");
                        Result = CompareOp15();
                    }
                    if (Result == ERR_CODE.OK)
                    {
                        Logger.WriteLog("Finally checking Domain name against DNS suffix.");
                        Result = CompareSuffixes();
                    }
                    break;
                case ComparisonType.DomainNameOnly:
                    Logger.WriteLog("Checking certificate against Domain name only.");
                    Result = CompareOp15();
                    break;
                case ComparisonType.None:
                    Logger.WriteLog("Insufficient environment parameters provided.\r\nPKI Provisioning will not succeed!");
                    return false;
            }
            Logger.WriteLog((Result == ERR_CODE.OK) ? "Test succeeded!" : "Test Failed!");
            Logger.WriteLog("");
            return Result == ERR_CODE.OK;
        }

        /// <summary>
        /// Tries the first CN, then, depending on the version bits, every CN (Mult_CN_Suffix) and
        /// every SAN (Use_SAN), and returns OK on the first success. The first CN goes through
        /// TlsCompareSuffix, which honours wildcards, while the list fallbacks use
        /// CompareGeneralNameToSuffix with its TLD-depth rule. CNs[0] relies on CheckParameters
        /// having rejected an empty CN list.
        /// </summary>
        private ERR_CODE CompareDnsSuffix()
        {
            ERR_CODE Res;

            Logger._2 = "DNS suffix";
            Logger._1 = "Common Name";
            Res = TlsCompareSuffix(CNs[0], DnsSuffix, true, true);
            if (Res == ERR_CODE.OK)
            {
                Logger.WriteComparisonEntry(CNs[0], DnsSuffix, ComparisonWording.B_is_suffix_of_A);
                Logger.WriteLog("Comparison succeeded.");
            }
            else if (((ZtcAttributes & (int)ZTC_ATTRIB.Mult_CN_Suffix) == 0) &&
                        ((ZtcAttributes & (int)ZTC_ATTRIB.Use_SAN) == 0))
            {
                // Failure is logged here only when no fallback follows, because the fallbacks log
                // each of their own comparisons.
                Logger.WriteLog("Comparison Failed.");
            }
            if (Res != ERR_CODE.OK)
            {
                if ((ZtcAttributes & (int)ZTC_ATTRIB.Mult_CN_Suffix) != 0)
                {
                    Res = CompareNameListToSuffix(CNs, DnsSuffix, "Common Name");
                }
                if ((Res != ERR_CODE.OK) && ((ZtcAttributes & (int)ZTC_ATTRIB.Use_SAN) != 0))
                {
                    Logger._1 = "Alternate Name";
                    if (CompareNameListToSuffix(SANs, DnsSuffix, "Subject alternate name") ==
                        ERR_CODE.OK)
                    {
                        Res = ERR_CODE.OK;
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// Same cascade as CompareDnsSuffix, but against Option15, and an empty Option15 is
        /// reported as ERR_CERT_INVALID instead of accepted.
        /// </summary>
        private ERR_CODE CompareOp15()
        {
            ERR_CODE Res;

            Logger._1 = "Common Name";
            Logger._2 = "Domain Name";
            Res = TlsCompareSuffix(CNs[0], Option15, false, true);
            if (Res == ERR_CODE.OK)
            {
                Logger.WriteComparisonEntry(CNs[0], Option15, ComparisonWording.B_is_suffix_of_A);
                Logger.WriteLog("Comparison succeeded.");
            }
            else if (((ZtcAttributes & (int)ZTC_ATTRIB.Mult_CN_Suffix) == 0) &&
                        ((ZtcAttributes & (int)ZTC_ATTRIB.Use_SAN) == 0))
            {
                Logger.WriteLog("Comparison Failed.");
            }
            if (Res != ERR_CODE.OK)
            {
                if ((ZtcAttributes & (int)ZTC_ATTRIB.Mult_CN_Suffix) != 0)
                {
                    Res = CompareNameListToSuffix(CNs, Option15, "Common Name");
                }
                if ((Res != ERR_CODE.OK) && ((ZtcAttributes & (int)ZTC_ATTRIB.Use_SAN) != 0))
                {
                    if (CompareNameListToSuffix(SANs, Option15, "Subject alternate name") ==
                        ERR_CODE.OK)
                    {
                        Res = ERR_CODE.OK;
                    }
                }
            }
            return Res;
        }
        /// <summary>
        /// A name must equal the FQDN ignoring case, or, when Wild_Card is set, match it with a
        /// leading "*." standing for exactly one label. Mult_CN_FQDN widens the check from the
        /// first CN to all CNs, and Use_SAN adds the SANs as a last resort.
        /// </summary>
        private ERR_CODE CompareFqdn()
        {
            ERR_CODE Res;

            Logger._1 = "Common Name";
            Logger._2 = "FQDN";
            if ((ZtcAttributes & (int)ZTC_ATTRIB.Mult_CN_FQDN) > 0)
            {
                Res = CompareNameListToFqdn(CNs, FQDN);
            }
            else
            {
                Res = CompareGeneralNameToFqdn(CNs[0], FQDN);
            }
            if ((Res != ERR_CODE.OK) && ((ZtcAttributes & (int)ZTC_ATTRIB.Use_SAN) != 0))
            {
                Logger._1 = "Alternate Name";
                Res = CompareNameListToFqdn(SANs, FQDN);
            }
            return Res;
        }

        /// <summary>
        /// Wildcards are off here. Domain name "ny.corp.example" with suffix "corp.example" passes
        /// the forward test. With the two values swapped, the forward test fails, and only versions
        /// with the Reverse bit retry with the roles exchanged, which then passes.
        /// </summary>
        private ERR_CODE CompareSuffixes()
        {
            //Match DnsSuffix - OP15
            ERR_CODE Res;

            Logger._1 = "Domain Name";
            Logger._2 = "DNS Suffix";

            Res = CompareGeneralNameToSuffix(Option15, DnsSuffix, false);
            if (Res != ERR_CODE.OK)
            {
                //Match in reverse direction:                
                if ((ZtcAttributes & (int)ZTC_ATTRIB.Reverse) > 0)
                {
                    Logger.WriteLog("Dns suffix is not the suffix of the DHCP domain name. Checking the other way around.");
                    Logger._1 = "DNS Suffix";
                    Logger._2 = "Domain Name";

                    Res = CompareGeneralNameToSuffix(DnsSuffix, Option15, false);
                }
                else
                {
                    Logger.WriteLog("Verification failed. This version of Intel(R) AMT does not support reverse check. Failing.");
                }
            }
            return Res;
        }
        /// <summary>
        /// Checks that SSecond is equal to SFirst or is a suffix of it that starts on a label
        /// boundary. After trimming, a shorter first string fails, equal lengths need an exact
        /// case-sensitive match, and a longer one needs a dot just before its last SSecond.Length
        /// characters, which are then compared. For "pc.corp.com" against "corp.com", 11 - 8 = 3,
        /// First[2] is '.', and the tails match; "pccorp.com" fails because First[1] is 'c'.
        /// </summary>
        private ERR_CODE TlsCompareSuffix(
            string SFirst, string SSecond, 
            bool AllowEmptySuffix, bool AllowWildCard)
        {
            ERR_CODE result;
            StringBuilder First = new StringBuilder(SFirst);
            StringBuilder Second = new StringBuilder(SSecond);
            // Wildcard handling needs the Wild_Card bit of the version, whatever the caller
            // passes.
            if ((ZtcAttributes & (int)ZTC_ATTRIB.Wild_Card) == 0)
            {
                AllowWildCard = false;
            }
            // An empty certificate name fails with ERR_INVALID_POINTER; an empty suffix passes
            // only when AllowEmptySuffix is true.
            if (First.Length == 0)
            {
                result = ERR_CODE.ERR_INVALID_POINTER;

            }
            else if (Second.Length == 0)
            {
                result = AllowEmptySuffix ? ERR_CODE.OK : ERR_CODE.ERR_CERT_INVALID;
                Logger.WriteLog(
                    "_2 is empty. " +
                    ( result == ERR_CODE.OK ? "This is allowed." : "This is NOT allowed."));
            }
            else
            {
                // One trailing NUL is trimmed from each string, and a trailing dot from the first,
                // so "corp.com." compares as "corp.com".
                if (First[First.Length-1] == '\x0000')
                {
                    First.Length--;
                }
                if (Second[Second.Length - 1] == '\x0000')
                {
                    Second.Length--;
                }
                if (First[First.Length - 1] == '.')
                {
                    First.Length--;
                }
                // A leading "*." is dropped when SSecond is exactly the remainder, or ends with a
                // dot followed by the remainder. SSecond is then cut to that tail, so "*.corp.com"
                // with "x.corp.com" reduces both to "corp.com". The dot test also passes
                // "a.b.corp.com", so several labels may stand before the tail.
                if ((AllowWildCard != false) && (First.Length>2) && (First[0]=='*') && 
                    (First[1]=='.'))
                {
                    if ((Second.Length == (First.Length-2)) ||
                        ((Second.Length > (First.Length - 2)) &&
                        (Second[Second.Length - (First.Length-2) - 1] == '.')))
                    {
                        First.Remove(0, 2);
                        if (Second.Length > First.Length)
                        {
                            Second.Remove(0, Second.Length - First.Length);
                        }
                    }
                }
                if (First.Length < Second.Length)
                {
                    result = ERR_CODE.ERR_MISMATCH;
                }
                else if (First.Length == Second.Length)
                {
                    if (First.ToString().Equals(Second.ToString()))
                    {
                        result = ERR_CODE.OK;
                    }
                    else
                    {
                        result = ERR_CODE.ERR_MISMATCH;
                    }
                }
                else if (((First.Length - Second.Length)<2) ||
                    ((First[First.Length - Second.Length - 1]) != '.'))
                {
                    result = ERR_CODE.ERR_MISMATCH;
                }
                else
                {
                    First.Remove(0, First.Length - Second.Length);
                    if (First.ToString().Equals(Second.ToString()))
                    {
                        result = ERR_CODE.OK;
                    }
                    else
                    {
                        result = ERR_CODE.ERR_MISMATCH;
                    }
                }
            }
            return result;
        }
        private ERR_CODE CompareNameListToFqdn(List<string> NameList, string Fqdn)
        {
            // Returns OK for the first name that matches; an empty list gives ERR_MISMATCH.
            ERR_CODE result = ERR_CODE.ERR_MISMATCH;
            if (NameList.Count == 0)
                return result;
            for (int i = 0; i < NameList.Count; i++)
            {
                result = CompareGeneralNameToFqdn(NameList[i], Fqdn);
                if (result == ERR_CODE.OK)
                    break;
            }
            return result;
        }

        /// <summary>
        /// First-match search for suffixes, with wildcards allowed through the two-argument
        /// overload; an empty list skips the loop and returns ERR_MISMATCH.
        /// </summary>
        private ERR_CODE CompareNameListToSuffix(List<string> NameList, string Suffix, string Desc)
        {
            ERR_CODE result = ERR_CODE.ERR_MISMATCH;
            Logger._1 = Desc;
            for (int i = 0; i < NameList.Count; i++)
            {
                result = CompareGeneralNameToSuffix(NameList[i], Suffix);
                if (result == ERR_CODE.OK)
                    break;
            }
            return result;
        }
        /// <summary>
        /// A null or empty name fails without a comparison entry being logged. A name starting with
        /// '*' takes the one-label wildcard path only when the version has Wild_Card; otherwise it
        /// must equal Match apart from case.
        /// </summary>
        private ERR_CODE CompareGeneralNameToFqdn(string Name, string Match)
        {
            ERR_CODE result = ERR_CODE.ERR_MISMATCH;
            Logger.inc_ind();
            if (!String.IsNullOrEmpty(Name))
            {
                Logger.WriteComparisonEntry(Name, Match, ComparisonWording.A_is_equal_to_B);

                if (((ZtcAttributes & (int)ZTC_ATTRIB.Wild_Card) != 0) && (Name[0] == '*'))
                {
                    result = ExecWildCardMatch(Name, Match);
                }
                else
                {
                    result = ExecLiteralMatch(Name, Match);
                }                
            }
            if (result == ERR_CODE.OK)
            {
                Logger.WriteLog("Comparison succeeded.");
            }
            else
            {
                Logger.WriteLog("Comparison failed.");
            }
            Logger.dec_ind();
            return result;
        }
        private ERR_CODE CompareGeneralNameToSuffix(string Name, string Suffix)
        {
            return CompareGeneralNameToSuffix(Name, Suffix, true);
        }
        /// <summary>
        /// Without a special TLD, the name must equal the suffix or end with a dot plus the suffix,
        /// both ignoring case: "pc.corp.example" passes against "corp.example", "pccorp.example"
        /// does not. When CheckTLDDepth returns a depth, only that many trailing labels of each are
        /// compared, so with depth 2 "pc.corp.com" and "mail.x.corp.com" both reduce to "corp.com"
        /// and match.
        /// </summary>
        private ERR_CODE CompareGeneralNameToSuffix(string Name, string Suffix, bool AllowWildCard)
        {
            ERR_CODE result = ERR_CODE.ERR_MISMATCH;
            int TLDDepth = 0;
            if (!String.IsNullOrEmpty(Name))
            {
                Logger.inc_ind();
                Logger.WriteComparisonEntry(Name, Suffix, ComparisonWording.B_is_suffix_of_A);
                if (((ZtcAttributes & (int)ZTC_ATTRIB.Wild_Card) != 0) 
                    && (AllowWildCard != false) && (Name[0] == '*'))
                {
                    result = ExecWildCardMatch(Name, Suffix);
                }
                else
                {
                    TLDDepth = CheckTLDDepth(Suffix);
                    if (TLDDepth == 0)
                    {
                        result = Name.ToLower().EndsWith("." + Suffix.ToLower()) ?
                            ERR_CODE.OK : ERR_CODE.ERR_MISMATCH;
                        //trivial case when they're fully equal
                        if (Name.ToLower() == Suffix.ToLower())
                        {
                            result = ERR_CODE.OK;
                        }
                    }
                    else
                    {
                        Logger.WriteLog("_2 has special TLD, matching only last " 
                            + TLDDepth + " labels");
                        result = ExecLiteralMatch(GetBeheadedName(Name, TLDDepth), 
                            GetBeheadedName(Suffix, TLDDepth));
                    }
                }
            }
            if (result == ERR_CODE.OK)
            {
                Logger.WriteLog("Comparison succeeded.");
            }
            else
            {
                Logger.WriteLog("Comparison failed.");
            }
            Logger.dec_ind();
            return result;
        }
        /// <summary>
        /// Keeps the last TLDDepth dot-separated labels, so "pc.corp.com" with 2 gives "corp.com".
        /// A name with fewer labels than TLDDepth gives null, which ExecLiteralMatch turns into a
        /// mismatch.
        /// </summary>
        private string GetBeheadedName(string Name, int TLDDepth)
        {
            string[] split = Name.Split(new char[] { '.' });
            if ((split.Length - TLDDepth) < 0)
            {
                return null;
            }
            StringBuilder Res = new StringBuilder();
            for (int i = (split.Length - TLDDepth); i < split.Length; i++)
            {
                Res.Append(split[i] + ".");
            }
            Res.Remove(Res.Length - 1, 1);
            return Res.ToString();
        }
        /// <summary>
        /// Expects "*." followed by at least one character. It compares that remainder, ignoring
        /// case, with the same number of characters taken from the end of Match, and the "*"
        /// stands for exactly one label: what precedes the remainder in Match is one label and a
        /// dot. For example, "*.corp.com" matches "pc.corp.com" but not "pc.evilcorp.com" or
        /// "a.pc.corp.com".
        /// </summary>
        private ERR_CODE ExecWildCardMatch(string Name, string Match)
        {
            ERR_CODE result = ERR_CODE.ERR_MISMATCH;
            if ((Name.Length >= 3) && (Name[1] == '.'))
            {
                int BeheadedLength = Name.Length - 2;
                if (Match.Length >= (BeheadedLength + 2))
                {
                    string BeheadedMatch = Match.Substring(Match.Length - BeheadedLength, BeheadedLength);
                    string BeheadedName = Name.Substring(2);
                    // The first dot of Match must sit right before the tail, leaving exactly one
                    // label in front. For "pc.corp.com" against "*.corp.com", the tail length is 8
                    // and the first dot is at 11 - 8 - 1 = 2.
                    if (Match.IndexOf('.') == Match.Length - BeheadedLength - 1)
                        result = ExecLiteralMatch(BeheadedName, BeheadedMatch);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Compares the two names case-insensitively; a null on either side, as GetBeheadedName can
        /// return, counts as a mismatch.
        /// </summary>
        private ERR_CODE ExecLiteralMatch(string BeheadedName, string BeheadedMatch)
        {
            if ((BeheadedName == null) || (BeheadedMatch == null))
            {
                return ERR_CODE.ERR_MISMATCH;
            }
            if (BeheadedName.ToLower() == BeheadedMatch.ToLower())
            {
                return ERR_CODE.OK;
            }
            return ERR_CODE.ERR_MISMATCH;
        }

        /// <summary>
        /// Splits the subject distinguished name into field=value pairs and groups the values by
        /// field, since fields such as CN or OU may repeat. A quoted value may contain commas, and
        /// its quotes are removed. "CN=pc.corp.com, OU=A, OU=B" yields CN -&gt; [pc.corp.com] and
        /// OU -&gt; [A, B].
        /// </summary>
        private static Hashtable ParseDN(X509Certificate2 cert)
        {
            Hashtable dn = new Hashtable();
            Regex DnRegex = new Regex(@"(?<field>[A-z]+)=(?<res>(""(.+)"")|([^,]+))([,\n\r\t]+|$)");
            string dname = cert.SubjectName.Name;
            MatchCollection dnMatches = DnRegex.Matches(dname);
            foreach (Match m in dnMatches)
            {
                string field = m.Result("${field}").Trim();
                string res = m.Result("${res}").Replace("\"", "").Trim();
                if (!dn.ContainsKey(field))
                    dn[field] = new List<string>();
                ((List<string>)dn[field]).Add(res);
            }
            return dn;
        }

        
        
        /// <summary>
        /// Returns the CN values in the order the subject name lists them, or null when the
        /// certificate is null or its subject has no CN.
        /// </summary>
        public static List<string> GetCNs(X509Certificate2 cert)
        {
            if (cert == null)
                return null;
            Hashtable dn = ParseDN(cert);
            return dn["CN"] as List<string>;
        }

        public static List<string> GetSANs(X509Certificate2 cert)
        {
            if (cert == null)
                return null;
            List<string> result = new List<string>();
            Regex SanRegex = new Regex(@"={1}\s*(\S+)\s*");

            X509ExtensionCollection exts = cert.Extensions;
            foreach (X509Extension ext in exts)
            {
                if (ext.Oid.Value == "2.5.29.17")
                {
                    MatchCollection Matches = SanRegex.Matches(ext.Format(true));
                    foreach (Match m in Matches)
                    {
                        result.Add(m.Groups[1].Value);   
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the leaf certificate for the server authentication purpose 1.3.6.1.5.5.7.3.1,
        /// either as an extension OID or in the formatted text of the extended key usage extension
        /// 2.5.29.37. It also needs either the expected OU value or an extension with OID
        /// 2.16.840.1.113741.1.2.3. Returns false without logging when no chain is set.
        /// </summary>
        public bool VerifyOID()
        {
            if (RcfgChain == null)
                return false;
            X509Certificate2 cert = RcfgChain.ChainElements[0].Certificate;
            X509ExtensionCollection exts = cert.Extensions;
            bool IS_OID_FOUND = false;
            bool IS_SECURE_OID_FOUND = false;
            bool IS_OU_FOUND = false;
            Hashtable dn = ParseDN(cert);
            // Null when the subject has no OU field, which counts the same as a missing OU value.
            List<string> ous = dn["OU"] as List<string>;
            if ((ous != null) && ous.Contains("Intel(R) Client Setup Certificate"))
            {
                IS_OU_FOUND = true;
                Logger.WriteLog("Correct OU for provisioning Intel(R) AMT found in leaf certificate");
            }
            else
            {
                Logger.WriteLog("Correct OU for provisioning  Intel(R) AMT not found in leaf certificate");
            }

            foreach (X509Extension ext in exts)
            {
                if (ext.Oid.Value == "1.3.6.1.5.5.7.3.1")
                {
                    IS_OID_FOUND = true;
                }
                if ((ext.Oid.Value == "2.5.29.37") && (ext.Format(true).IndexOf("1.3.6.1.5.5.7.3.1") > 0))
                {
                    IS_OID_FOUND = true;
                }
                if ((ext.Oid.Value == "2.16.840.1.113741.1.2.3"))
                {
                    IS_SECURE_OID_FOUND = true;
                }
            }
            if (IS_OID_FOUND)
            {
                Logger.WriteLog("Correct OID (Server certificate OID) found in leaf certificate");
            }
            else
            {
                Logger.WriteLog("Correct OID (Server certificate OID) not found in leaf certificate");
            }
            if (IS_SECURE_OID_FOUND)
            {
                Logger.WriteLog("Correct OID for provisioning Intel(R) AMT found in leaf certificate");
            }
            else if (!IS_OU_FOUND)
            {
                Logger.WriteLog("Neither OU nor OID for provisioning Intel(R) AMT found in leaf certificate");
            }
            // The server purpose is mandatory; the OU value and the dedicated extension are
            // alternatives, and either one suffices.
            bool result = IS_OID_FOUND && (IS_SECURE_OID_FOUND || IS_OU_FOUND);
            if (result)
            {
                Logger.WriteLog("Leaf certificate appropriate for Intel(R) AMT provisioning");
            }
            else
            {
                Logger.WriteLog("Leaf certificate not appropriate for Intel(R) AMT provisioning");
            }
            return result;
        }

        /// <summary>
        /// Top-level labels with the number of trailing labels compared when the TLD bit is set.
        /// The null entry stops CheckTLDDepth's search, so new entries must go before it.
        /// </summary>
        static TLD[] TLDFirstLevel = { 
new TLD("ar"    , 3),
new TLD("arpa"  , 3),
new TLD("at"    , 3),
new TLD("be"    , 3),
new TLD("bg"    , 2),
new TLD("br"    , 3),
new TLD("ca"    , 3),
new TLD("ch"    , 2),
new TLD("cl"    , 2),
new TLD("cn"    , 3),
new TLD("co"    , 3),
new TLD("com"   , 2),
new TLD("cz"    , 2),
new TLD("de"    , 2),
new TLD("dk"    , 2),
new TLD("edu"   , 2),
new TLD("ee"    , 3),
new TLD("es"    , 3),
new TLD("fi"    , 3),
new TLD("fr"    , 3),
new TLD("gov"   , 2),
new TLD("gr"    , 3),
new TLD("hk"    , 3),
new TLD("hr"    , 3),
new TLD("hu"    , 3),
new TLD("id"    , 3),
new TLD("ie"    , 3),
new TLD("il"    , 3),
new TLD("in"    , 3),
new TLD("lt"    , 3),
new TLD("mx"    , 3),
new TLD("net"   , 2),
new TLD("nl"    , 3),
new TLD("no"    , 3),
new TLD("nz"    , 3),
new TLD("org"   , 2),
new TLD("pl"    , 3),
new TLD("pt"    , 3),
new TLD("ro"    , 3),
new TLD("ru"    , 3),
new TLD("se"    , 3),
new TLD("sg"    , 3),
new TLD("th"    , 3),
new TLD("tr"    , 3),
new TLD("tw"    , 3),
new TLD("ua"    , 3),
new TLD("uk"    , 3),
new TLD("za"    , 3),
new TLD(null, 0)
};
        /// <summary>
        /// Table used when only the Dot_Net bit is set; its null entry must stay last as well.
        /// </summary>
        static TLD[] RumpedTLDList = {
new TLD("com"   , 2),
new TLD("net"   , 2),
new TLD(null, 0) };


        /// <summary>
        /// Hashtables are easier to work with than two dimensional integer arrays
        /// Three dimensional table, in which first array is major version, 
        /// second is a ProjectVersionType, third is attributes for this version.
        /// 
        /// This table is obtained simply by joining Intel(R) AMT SDK tables. 
        /// </summary>
        static int[,] ZtcProjAttributes = new int[,]{
    {2,2,2,   1038,0},
    {2,3,0,   1009,0},
    {2,6,0,    0,158},
    {2,6,30,   1050,158},
    {3,0,0,    0,9},
    {3,0,8,   1132, 9},
    {3,2,0,    0,158}, /* same as 2.6 */
    {3,2,20,  1049, 158},
    {3,2,30,   1054, 159},
    {4,0,0,       0,151},
    {4,0,12,      1147, 151},
    {4,1,0,0,167},
    {4,1,1, 1051 ,167},
    {4,2,0 ,0,167},
    {4,2,10, 1023, 167},
    {5,0,0, 0,215},
    {5,0,3,  1126, 215},
    {5,1,0,0,239},
    {5,1,10, 1175, 239},
    {5,2,0,0,239},
    {5,2,0, 1023, 239},
    {6,0,0,0,239}
                                };

        /// <summary>
        /// Built from ZtcProjAttributes by the first constructor call and shared by all instances
        /// afterwards; GetZtcAttributes reads it.
        /// </summary>
        static Hashtable ZtcAttTable = null;
    }
}
