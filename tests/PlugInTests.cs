using System;
using System.IO;
using DiagToolPlugIn;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Plug-in arguments: parsing, who may set them, lookups, and numbered result files.
    /// </summary>
    public class PlugInTests
    {
        static DiagToolArg Arg(Type type, DiagToolArgSettingMethod method)
        {
            return new DiagToolArg("A", "", type, method);
        }

        [Fact]
        public void ArgumentsParseTheBuiltInTypesAndPreferACustomParser()
        {
            DiagToolArg number = Arg(typeof(uint), DiagToolArgSettingMethod.User);
            Assert.True(number.TryParse("7", false));
            Assert.Equal(7u, number.Value);
            Assert.False(number.TryParse("-1", false));
            Assert.Equal(7u, number.Value);
            DiagToolArg signed = Arg(typeof(int), DiagToolArgSettingMethod.User);
            Assert.True(signed.TryParse("-1", false));
            Assert.Equal(-1, signed.Value);
            DiagToolArg text = Arg(typeof(string), DiagToolArgSettingMethod.User);
            Assert.True(text.TryParse("x", false));
            Assert.False(Arg(typeof(double), DiagToolArgSettingMethod.User).TryParse("1", false));

            DiagToolArgCreationData data = new DiagToolArgCreationData("B", "", typeof(int));
            data.TryStringParse = delegate(string s, bool file, ref object value)
            {
                if (s == "throw")
                    throw new Exception();
                value = s.Length;
                return file;
            };
            DiagToolArg custom = new DiagToolArg(data);
            Assert.True(custom.TryParse("four", true));
            Assert.Equal(4, custom.Value);
            Assert.False(custom.TryParse("twelve chars", false));
            Assert.Equal(4, custom.Value);
            Assert.False(custom.TryParse("throw", true));
            Assert.Null(custom.Value);
        }

        [Fact]
        public void SettingMethodDecidesWhoUpdatesAnArgument()
        {
            Assert.True(Arg(typeof(string), DiagToolArgSettingMethod.Scan).IsUpdateableFromScan);
            Assert.False(Arg(typeof(string), DiagToolArgSettingMethod.Scan).IsUpdateableByUser);
            Assert.False(Arg(typeof(string), DiagToolArgSettingMethod.User).IsUpdateableFromScan);
            Assert.True(Arg(typeof(string), DiagToolArgSettingMethod.UserOverride).IsUpdateableFromScan);
            Assert.True(Arg(typeof(string), DiagToolArgSettingMethod.UserOverride).IsUpdateableByUser);

            DiagToolArgsCollection args = new DiagToolArgsCollection();
            foreach (DiagToolArgSettingMethod method in new[] { DiagToolArgSettingMethod.Scan, DiagToolArgSettingMethod.User, DiagToolArgSettingMethod.UserOverride })
            {
                DiagToolArgCreationData data = new DiagToolArgCreationData(method.ToString(), "", typeof(string), method);
                data.TryUpdateFromScans = delegate(DiagToolScanResultsCollection results, ref object value)
                {
                    value = "from scan";
                    return results["AMT"] != null;
                };
                args.AddArg(new DiagToolArg(data));
            }
            DiagToolScanResultsCollection scans = new DiagToolScanResultsCollection();
            Assert.False(args.UpdateValuesFromScans(scans));
            HashScanResults amt = new HashScanResults();
            amt.ScanName = "AMT";
            scans.AddResults(amt);
            Assert.True(args.UpdateValuesFromScans(scans));
            Assert.Equal("from scan", args["Scan"]);
            Assert.Null(args["User"]);
            Assert.Equal("from scan", args["UserOverride"]);
        }

        [Fact]
        public void StringValuesMatchNamesIgnoringCaseAndTheIndexerKeepsTheType()
        {
            DiagToolArgsCollection args = new DiagToolArgsCollection();
            args.AddArg(Arg(typeof(int), DiagToolArgSettingMethod.User));
            Assert.True(args.TrySetStringValue("a", "5", false));
            Assert.Equal(5, args["A"]);
            Assert.Null(args["a"]);
            Assert.False(args.TrySetStringValue("b", "5", false));
            args["A"] = "six";
            Assert.Equal(5, args["A"]);
            args["A"] = null;
            Assert.Null(args["A"]);
        }

        [Fact]
        public void ResultFilesTakeTheNextFreeNumber()
        {
            string dir = TestData.NewDir();
            string log = Path.Combine(dir, "log.txt");
            Assert.Equal(log, new FiledScanResults.ResultsFile(log, "").FilePath);
            File.WriteAllText(log, "");
            File.WriteAllText(Path.Combine(dir, "log(1).txt"), "");
            Assert.Equal(Path.Combine(dir, "log(2).txt"), new FiledScanResults.ResultsFile(log, "").FilePath);
            Assert.Throws<IOException>(() => new FiledScanResults.ResultsFile(Path.Combine(dir, "log"), ""));
        }
    }
}
