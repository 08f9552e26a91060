/*
 * Holds a four-part version number (major, minor, hot fix, build) that can be parsed from a dotted
 * string, printed back, and compared by value. All comparison paths, including CompareTo, Equals
 * and the ordering operators, compare the four fields in the same order, major first and build
 * last. GetHashCode is built from the same fields, so versions that are equal also hash equally.
 */
using System;
using System.Text.RegularExpressions;

namespace ProvWiz
{
    public class ProjectVersionType : IComparable
    {
        public Int32 MajorVersion;
        public Int32 MinorVersion;
        public Int32 HotFix;
        public Int32 Build;

        #region IComparable Implementation

        /// <summary>
        /// Returns -1 when the argument sorts after this instance, 1 when it sorts before, and 0
        /// when all four fields match.
        /// </summary>
        public Int32 CompareTo(object obj)
        {
            if ((obj as ProjectVersionType) > this)
                return -1;

            if ((obj as ProjectVersionType) < this)
                return 1;

            return 0;
        }

        #endregion

        public override bool Equals(object obj)
        {
            // The exact type check means an instance of a derived type never equals a
            // ProjectVersionType.
            if (obj == null || obj.GetType() != typeof(ProjectVersionType))
                return false;

            return (this == (ProjectVersionType)obj);
        }

        /// <summary>
        /// For Hash Map Look ups
        /// </summary>
        public override int GetHashCode()
        {
            return Build + (HotFix * 1000) + (MinorVersion * 100000) + (MajorVersion * 10000000);
        }

        #region Operator Comparisons

        /// <summary>
        /// The object casts force reference comparison; comparing the typed values with == would
        /// call this operator again and recurse.
        /// </summary>
        public static bool operator == (ProjectVersionType first, ProjectVersionType second)
        {
            // Null Cases
            if ((object)first == null && (object)second == null)
                return true;
            else if (((object)first == null && (object)second != null) || ((object)first != null && (object)second == null))
                return false;

            if ((first.MajorVersion != second.MajorVersion) || (first.MinorVersion != second.MinorVersion) || (first.HotFix != second.HotFix) || (first.Build != second.Build))
                return false;

            return true;
        }

        public static bool operator !=(ProjectVersionType first, ProjectVersionType second)
        {
            return !(first == second);
        }

        public static bool operator > (ProjectVersionType first, ProjectVersionType second)
        {
            if (first.MajorVersion != second.MajorVersion)
                return first.MajorVersion > second.MajorVersion;
            else if (first.MinorVersion != second.MinorVersion)
                return first.MinorVersion > second.MinorVersion;
            else if (first.HotFix != second.HotFix)
                return first.HotFix > second.HotFix;
            else if (first.Build != second.Build)
                return first.Build > second.Build;

            // Equal versions are not greater, so > and < both return false for them.
            return false;
        }

        public static bool operator <(ProjectVersionType first, ProjectVersionType second)
        {
            if (first.MajorVersion != second.MajorVersion)
                return first.MajorVersion < second.MajorVersion;
            else if (first.MinorVersion != second.MinorVersion)
                return first.MinorVersion < second.MinorVersion;
            else if (first.HotFix != second.HotFix)
                return first.HotFix < second.HotFix;
            else if (first.Build != second.Build)
                return first.Build < second.Build;

            return false;
        }

        #endregion

        public ProjectVersionType(Int32 MajorVersion, Int32 MinorVersion, Int32 HotFix, Int32 Build)
        {
            this.MajorVersion = MajorVersion;
            this.MinorVersion = MinorVersion;
            this.HotFix = HotFix;
            this.Build = Build;
        }

        public ProjectVersionType(String s)
        {
            Regex r = new Regex(@"^(?<MajorVersion>\d+)\.(?<MinorVersion>\d+)\.(?<HotFix>\d+)($|\.(?<Build>\d+))");

            Match m = r.Match(s);

            if (m.Success)
            {
                this.MajorVersion = Convert.ToInt32(m.Groups["MajorVersion"].Value);
                this.MinorVersion = Convert.ToInt32(m.Groups["MinorVersion"].Value);
                this.HotFix = Convert.ToInt32(m.Groups["HotFix"].Value);

                if (!String.IsNullOrEmpty(m.Groups["Build"].Value))
                    this.Build = Convert.ToInt32(m.Groups["Build"].Value);
                else
                    this.Build = 0;
            }
            else
            {
                this.MajorVersion = 0;
                this.MinorVersion = 0;
                this.HotFix = 0;
                this.Build = 0;
            }
        }

        public override string ToString()
        {
            return MajorVersion + "." + MinorVersion + "." + HotFix + "." + Build;
        }
    }
}
