/*
 * Turns the PDML XML that a capture decoder writes for DHCP traffic into a flat list of DhcpOption
 * records. parse finds the first bootp protocol node holding a DHCP ACK and the first holding a
 * DHCP Request, and hands each one to GetOptions. GetOptions walks the option fields, reads the
 * number, name and value out of each field's show text, and applies per-number rules for the
 * value. ACK options come before Request options in the returned list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;

namespace NetworkInfoNameSpace
{
    /// <summary>
    /// Represents a single option from the DHCP packets
    /// </summary>
    public class DhcpOption
    {
        /// <summary>
        /// Parsed option number, or -1 when the text given to the constructor does not fit an int,
        /// such as a digit run too long to parse.
        /// </summary>
        public int number;
        public string name;
        public string value;
        public DhcpOption(string number, string name, string value)
        {
            this.number = -1;
            int _number;
            if (int.TryParse(number, out _number))
            {
                this.number = _number;
            }
            this.name = name;
            this.value = value;
        }
    }

    public class DHCPParser
    {
        public List<DhcpOption> parse(string XmlString)
        {
            List<DhcpOption> ret = new List<DhcpOption>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(XmlString);
            // The XPath picks the first bootp field whose show text contains DHCP ACK; its parent
            // is the whole bootp protocol node, so every option field of that packet lies under
            // it. Malformed XML makes LoadXml throw out of parse.
            XmlNode DHCPAckNode = xmlDoc.SelectSingleNode("//packet/proto[@name='bootp']/field[contains(@show,'DHCP ACK')]");
            if (DHCPAckNode != null)
            {
                XmlNode DhcpNode = DHCPAckNode.ParentNode;
                List<DhcpOption> ackOptions = GetOptions(DhcpNode);
                if (ackOptions != null)
                {
                    ret.AddRange(ackOptions);
                }
        }

            // Request options are appended after the ACK ones, so a caller that keeps the first
            // value per option number ends up with the ACK value.
            XmlNode DHCPRequestNode = xmlDoc.SelectSingleNode("//packet/proto[@name='bootp']/field[contains(@show,'DHCP Request')]");
            if (DHCPRequestNode != null)
            {
                List<DhcpOption> requestOptions = GetOptions(DHCPRequestNode.ParentNode);
                if (requestOptions != null)
                {
                    ret.AddRange(requestOptions);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null instead of an empty list when no option could be read, which is why parse
        /// checks for null before AddRange.
        /// </summary>
        private List<DhcpOption> GetOptions(XmlNode node)
        {
            List<DhcpOption> ret = new List<DhcpOption>();
                XmlNodeList OptionsNodes = node.SelectNodes("descendant::field[contains(@show,'Option')]");
            if (OptionsNodes ==null)
            {
                return null;
            }
            foreach (XmlNode optionNode in OptionsNodes)
            {
                // Any exception while reading one option skips just that option, and the loop goes
                // on with the next.
                try
                {
                    XmlElement optionNodeEl = (XmlElement)optionNode;
                    // For show text Option: (t=15,l=8) Domain Name = "corp.lan" the groups give
                    // num 15, name Domain Name with its surrounding spaces, and display "corp.lan"
                    // with a leading space. The = and display part are optional, so text without =
                    // leaves display empty.
                    Regex reg = new Regex(@"Option: \(t=(?<num>\d+),l=.+\)(?<name>[^=]*)=?(?<display>.*)");
                    Match M = reg.Match(optionNodeEl.GetAttribute("show"));
                    if (M.Success)
                    {
                        string optionNumber = M.Groups["num"].Value.Trim();
                        string optionValue = optionNodeEl.GetAttribute("value").Trim();
                        // Option 53 is left out of the result altogether.
                        if (optionNumber == "53")
                        {
                            continue;
                        }
                            
                        // Option 81 takes its value from the show text of the nested
                        // bootp.fqdn.name field, and is dropped when that field is absent.
                        if (optionNumber == "81")
                        {
                            XmlNode fqdnNode = optionNode.SelectSingleNode(".//field[@name='bootp.fqdn.name']");
                            if (fqdnNode != null)
                            {
                                optionValue = fqdnNode.Attributes["show"].Value;
                            }
                            else
                            {
                                continue;
                            }
                            
                        }
                        else if (optionNumber == "6" || optionNumber == "44")
                        {
                           
                            XmlNodeList ipTrees = optionNode.SelectNodes(".//field[contains(@show,'IP Address')]");
                            StringBuilder IpString = new StringBuilder();

                            if (ipTrees.Count == 0)
                            {
                                Match IPregmatch = Regex.Match(((XmlElement)optionNode).GetAttribute("show"), @"Server = (?<ip>(\d{1,3}\.){3}\d{1,3})");

                                optionValue = IPregmatch.Groups["ip"].Value;
                            }
                            else
                            {
                                foreach (XmlNode ipNode in ipTrees)
                                {
                                    // Cuts a prefix as long as IP Address : from the front of the
                                    // show text before trimming.
                                    IpString.Append(
                                      ipNode.Attributes["show"].Value.Remove(0, "IP Address :".Length).Trim() + " ");
                                }
                                optionValue = IpString.ToString();
                            }

                        }
                        else if (!string.IsNullOrEmpty(M.Groups["display"].Value))
                        {
                            // Other options prefer the display text with double quotes stripped,
                            // and fall back to the raw value attribute only when display is empty.
                            optionValue = M.Groups["display"].Value.Replace("\"","");
                        }
                        ret.Add(new DhcpOption(optionNumber, M.Groups["name"].Value.Trim(), optionValue.Trim()));
                    }
                }
                catch
                {

                }
            }
            if (ret.Count == 0)
            {
                ret = null;
            }
            return ret;
            }
    }
}
