using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace AMTInfoNameSpace
{
    /// <summary>
    /// One entry of the driver's command list. The id is what Invoke and InvokeParam take, and
    /// attrib controls whether RunScan calls the command.
    /// </summary>
    public struct HeciCommand
    {
        public Int32 id;
        public HeciCommandAttrib attrib;
    }

    public enum HeciCommandAttrib
    {
        EmptyGet = 0,
        GeneralGet,
        Set
    }



    internal static class HeciDllImport
    {
        //Identifies dll use.
        private const string _dllLocation = "HeciCommands.dll";

        //Dll Commands

        // Initilazation: returns 0 if initialization succeeded non zero otherwise.
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandInit();

        // Gets the total amount of available command
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandGetNumOfSupportedCommands();

        // Gets all avaialble commands + attributes
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandGetAllCommands(UInt32[] outbuf, UInt32[] cmdsTypes, UInt32 bufsize);

        // Gets the string of command name.
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandGetCommandName(UInt32 CommandId,
            StringBuilder outbuf, UInt32 bufsize);

        // Invoke a empty get command
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandInvoke(UInt32 CommandId,
            StringBuilder outbuf, UInt32 bufsize);

        // Invoke a command with set and general get commands
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandInvokeParam(UInt32 CommandId,
            StringBuilder outbuf, UInt32 bufsize, byte[] paramBuf, UInt32 paramBufSize);

        // De-initialization
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandDeInit();


        //HeciCommandInvokeBuffer - arbitrary heci buffer
        //Input:
        //	RequestBuffer: input buffer buffer as described in Intel AUTHenticate ROM Specification
        //	RequestBufferSize: Buffer allocation size in bytes
        //	ResponseBuffer: Response buffer allocated by the user
        //	ResponseBufferSize: Response buffer allocation size in bytes
        //Output: uint Actal response buffer size in bytes
        [DllImport(_dllLocation)]
        private static extern UInt32 HeciCommandInvokeBuffer(byte[] RequestBuffer, UInt32 RequestBufferSize,
                byte[] ResponseBuffer, UInt32 ResponseBufferSize, ref UInt32 ActualResponseSize);


        #region Public Hooks

        public static int Init()
        {
            return (int)HeciCommandInit();
        }
        public static int DeInit()
        {
            return (int)HeciCommandDeInit();
        }

        public static int GetNumOfAvailableCommands()
        {
            return (int)HeciCommandGetNumOfSupportedCommands();
        }

        /// <summary>
        /// Sizes the buffers from the driver's command count. The status from the fill call is
        /// ignored, so if the fill fails, entries stay zero: id 0 with the EmptyGet attribute.
        /// </summary>
        public static HeciCommand[] GetAllCommands()
        {
            UInt32 maxSize = HeciCommandGetNumOfSupportedCommands();

            HeciCommand[] retCommands = new HeciCommand[maxSize];

            UInt32[] comm = new UInt32[maxSize];
            UInt32[] attrib = new UInt32[maxSize];

            HeciCommandGetAllCommands(comm, attrib, maxSize);

            for (int i = 0; i < maxSize; i++)
            {
                retCommands[i].id = (int)comm[i];
                // Raw attribute values map in order, where 0 is EmptyGet, 1 is GeneralGet and 2 is
                // Set.
                retCommands[i].attrib = (HeciCommandAttrib)attrib[i];
            }

            return retCommands;
        }

        public static string GetCommandName(int id)
        {
            // The capacity is passed as the buffer size. Any return code is discarded, and only
            // the text that was written is returned.
            StringBuilder SB = new StringBuilder("", 4000);
            HeciCommandGetCommandName((uint)id, SB, (uint)SB.Capacity);
            return SB.ToString();
        }

        /// <summary>
        /// Returns the reply text as the driver wrote it. An empty string means the driver produced
        /// nothing.
        /// </summary>
        public static string Invoke(int id)
        {
            StringBuilder SB = new StringBuilder("", 4000);
            HeciCommandInvoke((uint)id, SB, (uint)SB.Capacity);
            return SB.ToString();
        }

        public static string InvokeParam(int id, byte[] paramBuf)
        {
            StringBuilder SB = new StringBuilder("", 4000);
            HeciCommandInvokeParam((uint)id, SB, (uint)SB.Capacity, paramBuf, (uint)paramBuf.Length);
            return SB.ToString();
        }

        /// <summary>
        /// Turns a tab-indented "Key = Value" or "Key:" reply into a flat table. Nested keys are
        /// joined with '@'. For example, "A:" followed by a line "\tB = 1" gives the key "A@B" with
        /// the value "1". Returns null for any line that is not in the expected format.
        /// </summary>
        public static Hashtable ParseReply(string rep)
        {
            Hashtable hashtable = null;

            //create a reader of the given reply object
            StringReader reader = new StringReader(rep);

            //regular expression for a key=value line...
            Regex valueRegex = new Regex(@"^\s*(?<Key>\w{1}[^=]*?)\s*=\s*(?<Value>[^=]*?)\s*$");

            //regular expression for a key: line...
            Regex hashRegex = new Regex(@"^\s*(?<Key>\w{1}[^:]*?)\s*:\s*$");

            //regular expression for tabs - where the key order is saved as string
            Regex tabRegex = new Regex(@"^(?<Tabs>\t*)");

            hashtable = new Hashtable(10);
            string readLine = null;
            StringBuilder keys = new StringBuilder(100);
            int tabsLayer = 0;

            // An empty reply produces an empty table, not null.
            while ((readLine = reader.ReadLine()) != null)
            {
                //find tabs at the current line
                Match regTabs = tabRegex.Match(readLine);
                int layerCommand = regTabs.Groups["Tabs"].Length;

                //returned reply not in correct format - need to see that we are in the correct tab layer
                if ((layerCommand != tabsLayer) && (layerCommand != tabsLayer - 1))
                {
                    hashtable = null;
                    break;
                }

                //in case we have detected out of layer - save that as inner key
                if (layerCommand == tabsLayer - 1)
                {
                    tabsLayer--;
                    string keyString = keys.ToString();
                    // Searching from the second-to-last character skips the trailing '@'. This
                    // cuts the prefix back to the one before it, so "A@B@" becomes "A@", and a
                    // single level "A@" becomes empty.
                    int lastKey = keyString.LastIndexOf("@", keyString.Length - 2);
                    keys.Length = lastKey + 1;
                }


                Match m = valueRegex.Match(readLine);
                //if the readLine has a form of Key=Value update the key / value cuple
                if (m.Success)
                {
                    // A repeated key overwrites the earlier value without raising an error.
                    hashtable[keys.ToString() + m.Groups["Key"].Value] = m.Groups["Value"].Value;
                }
                else
                {
                    //if the readLine has a form of Key: create a sub hash
                    m = hashRegex.Match(readLine);
                    if (m.Success)
                    {
                        keys.Append(m.Groups["Key"].Value + "@");
                        // Each "Key:" line expects the lines that follow it to be indented one tab
                        // deeper.
                        tabsLayer++;
                    }
                    else
                    {
                        //Returned reply not in correct format - not the key=value NOR the key:
                        //report as get method failed, and continue
                        hashtable = null;
                        break;
                    }
                }
            }
            return hashtable;
        }

        /// <summary>
        /// Returns a single field only when the reply parsed and Status is exactly "0". Otherwise
        /// it returns null.
        /// </summary>
        public static string ParseReply(string rep, string field)
        {
            Hashtable reply = ParseReply(rep);
            if (reply == null || reply["Status"] as string != "0")
                return null;
            return reply[field] as string;
        }


        //HeciCommandInvokeBuffer - arbitrary heci buffer
        //Input:
        //	inbuf: input buffer buffer as described in Intel AUTHenticate ROM Specification
        //Output: array Response buffer allocated by the dll, null if communication failed
        public static byte[] InvokeBuffer(byte[] inbuf)
        {
            // The response is limited to 8000 bytes. The driver's return code is ignored, so when
            // the call fails the size stays 0 and an empty array is returned, not null.
            byte[] outbuf = new byte[8000];
            UInt32 outbufsize = 0;

            HeciCommandInvokeBuffer(inbuf, (UInt32)inbuf.Length,
                outbuf, (UInt32)outbuf.Length, ref outbufsize);

            byte[] retbuf = new byte[outbufsize];
            // Copies only the size the driver reported, so the caller never sees the unused buffer
            // tail.
            Array.Copy(outbuf, retbuf, outbufsize);
            return retbuf;
        }


        #endregion
    }
}
