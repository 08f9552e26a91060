/*
 * Writes indented lines to a caller-supplied StreamWriter. inc_ind and dec_ind change a shared
 * level that WriteLog turns into three spaces per level. WriteLog also replaces each literal "_1"
 * and "_2" token with the current _1 and _2 property values. After EndUse the writer reference is
 * gone, so later writes are skipped.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace ProvWiz
{
    class PKILogger
    {
        private int indentation;
        private StreamWriter sw;

        public string _1 { get; set; }
        public string _2 { get; set; }

        public void inc_ind()
        {
            indentation++;
        }
        public void dec_ind()
        {
            // Clamps at zero, so extra dec_ind calls do not go negative and cancel out later
            // inc_ind calls.
            if ((indentation = indentation - 1) < 0)
            {
                indentation = 0;
            }
        }

        public void WriteLog(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < indentation; i++)
            {
                sb = sb.Append("   ");
            }
            sb.Append(s);
            sb = sb.Replace("_1", _1);
            sb = sb.Replace("_2", _2);

            if (sw != null)
            {
                sw.WriteLine(sb);
            }
        }

        public void WriteComparisonEntry(string A, string B, ComparisonWording CW)
        {
            switch (CW)
            {
                case ComparisonWording.A_is_equal_to_B:
                    WriteLog("Matching _1: \"" + A + "\" with _2: \"" + B + "\"");
                    break;
                case ComparisonWording.B_is_suffix_of_A:
                    WriteLog("Verifying _2: \"" + B + "\" is the suffix of _1: \"" + A + "\"");
                    break;
            }
        }

        public static string ordinalize(int i)
        {
            String[] ord = { "0th", "1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th", "9th", "10th" };
            // Only 0 through 10 are covered: 3 gives "3rd", while 11 or -1 gives null.
            if (i < 0 || i > 10)
            {
                return null;
            }
            return ord[i];
        }

        public PKILogger(StreamWriter OutputStream)
        {
            this.sw = OutputStream;
        }

        public void EndUse()
        {
            if (this.sw != null)
            {
                this.sw.Flush();
                // Rewinds the underlying stream to its start without closing it; clearing sw then
                // makes every later WriteLog a no-op.
                this.sw.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                this.sw = null;
            }
        }
    }
}
