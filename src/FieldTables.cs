using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using cpservices;

namespace modelhandler
{
    /// <summary>
    /// The field definitions, read from a field-definition document: one FIELD element a tag, with
    /// its DEFAULT value, its DEPENDENCY kind, whether the range depends on the item (ITEM), whether
    /// the field is REQUIRED, and its static RANGE of choices; and one LIST element a list type,
    /// naming the field that holds its items' alias and whether items are told apart by ListLetID.
    /// </summary>
    internal class FieldTables
    {
        private readonly XmlDocument definitions;

        internal FieldTables(XmlDocument fieldDefinitions)
        {
            definitions = fieldDefinitions;
        }

        internal XmlElement Field(string tag)
        {
            return definitions.DocumentElement.SelectSingleNode("FIELD[@TAG='" + tag + "']") as XmlElement;
        }

        internal XmlElement List(string listType)
        {
            return definitions.DocumentElement.SelectSingleNode("LIST[@TYPE='" + listType + "']") as XmlElement;
        }

        /// <summary>
        /// A copy of the field's definition, which the caller may edit; its DocumentElement holds the
        /// RANGE. A tag with no definition gives a null document.
        /// </summary>
        public void GetFieldDefinition(string tag, out string dependency, out bool itemDependent, out XmlDocument definition)
        {
            XmlElement field = Field(tag);
            dependency = field == null ? string.Empty : field.GetAttribute("DEPENDENCY");
            itemDependent = field != null && field.GetAttribute("ITEM") == "true";
            definition = null;
            if (field != null)
            {
                definition = new XmlDocument();
                definition.AppendChild(definition.ImportNode(field, true));
            }
        }

        /// <summary>True when the field is defined with a range; items lists its choices.</summary>
        public bool FieldExists(string tag, out ArrayList items, bool withRange)
        {
            items = new ArrayList();
            XmlElement field = Field(tag);
            XmlNode range = field == null ? null : field["RANGE"];
            if (range == null)
            {
                return false;
            }
            foreach (XmlNode choice in range.ChildNodes)
            {
                items.Add(choice.Name);
            }
            return true;
        }

        public bool IsFieldRequired(string tag)
        {
            XmlElement field = Field(tag);
            return field != null && field.GetAttribute("REQUIRED") == "true";
        }

        /// <summary>True when the field definitions hold the tag.</summary>
        public bool IsDefined(string tag)
        {
            return Field(tag) != null;
        }

        /// <summary>The field's default value; empty for a tag with no definition.</summary>
        public void GetDefault(string tag, out string value)
        {
            XmlElement field = Field(tag);
            value = field == null ? string.Empty : field.GetAttribute("DEFAULT");
        }

        /// <summary>The definition elements that the XPath selects under FIELDS.</summary>
        internal XmlNodeList Select(string xpath)
        {
            return definitions.DocumentElement.SelectNodes(xpath);
        }

        /// <summary>True when a LIST of that type is defined; items lists its child elements. The flag is passed on unread.</summary>
        public bool ListExists(string listType, out ArrayList items, bool withRange)
        {
            items = new ArrayList();
            XmlElement list = List(listType);
            if (list == null)
            {
                return false;
            }
            foreach (XmlNode child in list.ChildNodes)
            {
                items.Add(child.Name);
            }
            return true;
        }

        /// <summary>
        /// The TPL code of the frequency, from the TPL elements (CODE, FREQ) of the code field's
        /// definition; error 1064 when none matches. The flag is passed on unread.
        /// </summary>
        public void GetTplCode(string codeTag, string frequency, ref bool flag, out string code)
        {
            code = Tpl(codeTag, "FREQ", frequency).GetAttribute("CODE");
        }

        /// <summary>The frequency of the TPL code; error 1064 when none matches.</summary>
        public void GetTplFrequency(string codeTag, string code, out string frequency)
        {
            frequency = Tpl(codeTag, "CODE", code).GetAttribute("FREQ");
        }

        private XmlElement Tpl(string codeTag, string attribute, string value)
        {
            XmlElement tpl = definitions.DocumentElement.SelectSingleNode("FIELD[@TAG='" + codeTag + "']/TPL[@" + attribute + "='" + value + "']") as XmlElement;
            if (tpl == null)
            {
                throw ErrorFactory.Create(1064u, GetType().ToString(), "GetTplValue", Environment.StackTrace);
            }
            return tpl;
        }
    }

    /// <summary>The stored codeplug's items, listed by element name.</summary>
    internal class LegacyTables
    {
        private readonly XmlDocument codeplug;

        internal LegacyTables(XmlDocument codeplugData)
        {
            codeplug = codeplugData;
        }

        public DynamicRangeBuilder.EmphasisList GetTable(string tableTag)
        {
            return new DynamicRangeBuilder.EmphasisList(codeplug.SelectNodes("//" + tableTag));
        }
    }

    /// <summary>Searches a codeplug document for nodes.</summary>
    internal class NodeFinder
    {
        public List<XmlNode> FindNodes(XmlDocument doc, string tag)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XmlNode node in doc.SelectNodes("//" + tag))
            {
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>The one node of tag at listId and listLetId, or null.</summary>
        public XmlNode FindNode(XmlDocument doc, string tag, int listId, int listLetId)
        {
            return doc.SelectSingleNode(RangeNodeOps.FieldXPath(tag, listId, listLetId));
        }
    }
}
