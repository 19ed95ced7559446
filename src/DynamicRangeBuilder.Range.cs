using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using custom_exception;

namespace cpservices
{
    internal partial class DynamicRangeBuilder : IDisposable
    {
        /// <summary>
        /// Fills the range of an ID field with ID choices for the kind that the item's TYPE field
        /// (typeTag) holds, taken from that TYPE field's choices. A missing TYPE value raises error 1042.
        /// </summary>
        private void BuildTypeRange(string typeTag, int listID, int listLetID, ref XmlDocument rangeDocument, ref XmlDocument fieldDocument)
        {
            XmlElement range = rangeDocument.DocumentElement["RANGE"];
            range.InnerXml = string.Empty;
            range.SetAttribute("type", "choice");

            string kind;
            FindFieldText(typeTag, listID, listLetID, true, ref fieldDocument, out kind);

            string dependency;
            bool itemDependent;
            XmlDocument typeDefinition;
            fieldTables.GetFieldDefinition(typeTag, out dependency, out itemDependent, out typeDefinition);

            XmlNodeList kinds = typeDefinition.DocumentElement["RANGE"].SelectNodes(kind);
            BuildStandardRange(typeTag, listID, listLetID, kinds, true, ref rangeDocument, ref fieldDocument, null);
        }

        /// <summary>
        /// Appends to rangeDocument's RANGE one choice for each source kind: NONE and SELECTED with the
        /// kind's CP, and for a list type every stored item with a non-empty alias (CP = ListLetID
        /// for lettered lists, else ListID) that aliasFilter does not list under that type. In index
        /// mode each choice is an ID&lt;cp&gt; element; otherwise NONE/SELECTED/ALIAS elements with
        /// TypeID and CP. A kind with no list definition raises error 1064.
        /// </summary>
        private void BuildStandardRange(string fldID, int listID, int listLetID, XmlNodeList sourceKinds, bool hasIndexID, ref XmlDocument rangeDocument, ref XmlDocument fieldDocument, ArrayList aliasFilter)
        {
            XmlNode range = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

            foreach (XmlNode source in sourceKinds)
            {
                string name = source.Name;
                if (name.Equals("NONE") || name.Equals("SELECTED"))
                {
                    range.AppendChild(CreateChoice(rangeDocument, name, name, source.Attributes["CP"].Value, string.Empty, hasIndexID));
                    continue;
                }

                string aliasTag;
                bool lettered;
                GetTableInfo(name, out aliasTag, out lettered);
                if (aliasTag == null)
                {
                    CCustomException cce = ErrorFactory.Create(1064u, GetType().ToString(), "GetDynamicRange", Environment.StackTrace);
                    cce.AddErrorMessage(string.Format(CultureInfo.InvariantCulture, "Type ID is out of range: {0} in {1}", name, fldID));
                    throw cce;
                }

                SortedList excluded = GetAliasInfo(aliasFilter, name);
                EmphasisList items = legacyTables.GetTable(aliasTag);
                for (int i = 0; i < items.GetCount(); i++)
                {
                    XmlNode item = items.GetItem(i);
                    string cp = item.Attributes[lettered ? "ListLetID" : "ListID"].Value;
                    if (item.InnerText.Length == 0 || (excluded != null && excluded[Convert.ToInt32(cp, NumberFormatInfo.InvariantInfo)] != null))
                    {
                        continue;
                    }
                    range.AppendChild(CreateChoice(rangeDocument, "ALIAS", name, cp, item.InnerText, hasIndexID));
                }
            }
        }

        /// <summary>One choice: ID&lt;cp&gt; with CP in index mode, else elementName with TypeID, CP and text.</summary>
        private static XmlElement CreateChoice(XmlDocument doc, string elementName, string typeID, string cp, string text, bool hasIndexID)
        {
            XmlElement choice = doc.CreateElement(hasIndexID ? "ID" + cp : elementName);
            if (!hasIndexID)
            {
                choice.SetAttribute("TypeID", typeID);
                choice.InnerText = text;
            }
            choice.SetAttribute("CP", cp);
            return choice;
        }

        /// <summary>The stored nodes named tag whose attribute attrName is attrValue, in stored order.</summary>
        private List<XmlNode> FindInstances(string tag, string attrName, string attrValue)
        {
            List<XmlNode> nodes = nodeFinder.FindNodes(codeplugData, tag);
            nodes.RemoveAll(node => ((XmlElement)node).GetAttribute(attrName) != attrValue);
            return nodes;
        }
    }
}
