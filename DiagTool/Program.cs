/*
 * Checks that the process runs as a Windows administrator, then passes the command-line arguments
 * and the console output writer to a new DToolCli, prints the message of any exception it throws,
 * and disposes it. Under a debugger the arguments are replaced by a fixed list, and the console
 * waits for Enter before exiting.
 */
using System;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.IO;
using DiagToolCore.IO.Parameters;
using DiagTool.Properties;
using System.Security.Principal;
using System.Diagnostics;

namespace DiagTool
{
    /// <summary>
    /// Holds an argument name, its value, and a flag for loading the value from a file.
    /// </summary>
    class RawArg
    {
        public string Name;
        public string Value;
        public bool LoadFromFile;

        public RawArg(string n, string v, bool lff)
        {
            Name=n;
            Value=v;
            LoadFromFile=lff;
        }
    }

	class Program
	{
		static void Main(string[] args)
		{

            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            bool isRunAsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

            // Non-administrators get a message and the process ends before any arguments are read.
            if (!isRunAsAdmin)
            {
                System.Console.WriteLine("Administrator permissions are required to run this tool. Exiting...");
                return;
            }

            if (Debugger.IsAttached)
            {
                // add the specified arguments here

                string[] debugArgs = "/run C:\\Views\\DiagTool\\VALBEVEL_ACE_Tools\\External_Tools\\DiagTool\\Outputs\\NetworkOnly.xml".Split(' ');
                // Splitting the fixed string on single spaces yields two arguments, the /run
                // switch and an XML path, which replace whatever was passed in.
                args = debugArgs;

            }

            TextWriter tw = System.Console.Out;
            DToolCli dcli = null;
            try
            {
                dcli = new DToolCli(args, tw);
            }
            catch (Exception ex)
            {
                // Only the message is printed, not the stack trace, and Main still returns
                // normally.
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                // dcli stays null if the constructor threw, so there is nothing to dispose in that
                // case.
                if (dcli != null)
                {
                    dcli.Dispose();
                }
            }

            // Keeps the console open under a debugger so the output can be read.
            if (Debugger.IsAttached)
            {
                System.Console.WriteLine("Done");
                System.Console.ReadLine();
            }

        }
	}
}
