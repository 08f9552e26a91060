/*
 * Builds diagnostic XML as nested Category elements with a name attribute, and Data elements
 * holding an Item child and a Value child.
 */
using System;
using System.Xml;

namespace DiagToolPlugIn
{
    public class DiagToolXmlHelper
    {
        public static XmlElement AddSubCategory(XmlElement elem, String name)
        {
            // Nodes are created from elem's own document because AppendChild rejects nodes from a
            // different document.
            XmlDocument root = elem.OwnerDocument;
            XmlElement sub_category = root.CreateElement("Category");
            sub_category.SetAttribute("name", name);
            elem.AppendChild(sub_category);

            return sub_category;
        }

        public static XmlElement AddData(XmlElement elem, String item, String value)
        {
            XmlDocument root = elem.OwnerDocument;
            XmlElement data = root.CreateElement("Data");

            XmlElement item_elem = root.CreateElement("Item");
            // InnerText escapes markup characters, so item and value are stored as plain text.
            item_elem.InnerText = item;

            XmlElement value_elem = root.CreateElement("Value");
            value_elem.InnerText = value;

            data.AppendChild(item_elem);
            data.AppendChild(value_elem);

            elem.AppendChild(data);

            return data;
        }

        public static XmlElement CreateCategoryElement(String name)
        {
            XmlDocument doc = new XmlDocument();
            // Each call makes a new document and does not attach the element to it. The element's
            // OwnerDocument is still set, so it can serve as the root for AddSubCategory and
            // AddData.
            XmlElement elem = doc.CreateElement("Category");
            elem.SetAttribute("name", name);
            return elem;
        }

    }
}
