using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using custom_exception;
using modelhandler;

namespace cpservices
{
    /// <summary>
    /// What the builder reads: the stored codeplug, the field definitions and the radio's facts. The
    /// field document that a call is handed holds the edits not yet saved; readers look there first
    /// and then in the stored codeplug.
    /// </summary>
    internal partial class DynamicRangeBuilder : IDisposable
    {
        /// <summary>Number of revert channels offered for the TRC 15-frequency wireline mode.</summary>
        internal const int Trc15Frequencies = 15;

        internal readonly RadioInfo radioInfo;
        internal readonly FieldTables fieldTables;
        internal readonly LegacyTables legacyTables;
        internal readonly NodeFinder nodeFinder = new NodeFinder();
        internal readonly XmlDocument codeplugData;
        internal readonly AttributeHandlers attributeHandlers = new AttributeHandlers();

        /// <summary>When set, built reference ranges are kept in perTimeCache under their field.</summary>
        internal bool enableCaching;
        internal readonly Hashtable perTimeCache = new Hashtable();

        internal DynamicRangeBuilder(XmlDocument codeplug, XmlDocument fieldDefinitions, XmlDocument radioProfile)
        {
            codeplugData = codeplug;
            fieldTables = new FieldTables(fieldDefinitions);
            legacyTables = new LegacyTables(codeplug);
            radioInfo = new RadioInfo(radioProfile);
            DeviceFeatures.Radio = radioInfo;
            new ChannelAttributeApplier(this).Register(attributeHandlers);
        }

        public void Dispose()
        {
            perTimeCache.Clear();
        }

        internal RadioInfo GetRadioFeatures()
        {
            return radioInfo;
        }

        internal FieldTables GetFieldTables()
        {
            return fieldTables;
        }

        private static XmlNode SelectField(XmlDocument doc, string tag, int listID, int listLetID)
        {
            return doc == null || doc.DocumentElement == null ? null : doc.SelectSingleNode(RangeNodeOps.FieldXPath(tag, listID, listLetID));
        }

        /// <summary>The field's text, from the field document or else the stored codeplug; null when neither holds it.</summary>
        internal void GetFieldText(string tag, int listID, int listLetID, ref XmlDocument fieldDocument, out string text)
        {
            FindFieldNode(tag, listID, listLetID, ref fieldDocument, out XmlNode node);
            text = node == null ? null : node.InnerText;
        }

        internal string GetFieldValue(string tag, int listID, int listLetID, int unused, ref XmlDocument fieldDocument)
        {
            GetFieldText(tag, listID, listLetID, ref fieldDocument, out string text);
            return text;
        }

        /// <summary>The field's node, from the field document or else the stored codeplug; null when neither holds it.</summary>
        internal void FindFieldNode(string tag, int listID, int listLetID, ref XmlDocument fieldDocument, out XmlNode node)
        {
            node = SelectField(fieldDocument, tag, listID, listLetID) ?? SelectField(codeplugData, tag, listID, listLetID);
        }

        /// <summary>As the five-argument form; a required field that is missing raises error 1042.</summary>
        internal void FindFieldNode(string tag, int listID, int listLetID, bool required, ref XmlDocument fieldDocument, out XmlNode node)
        {
            FindFieldNode(tag, listID, listLetID, ref fieldDocument, out node);
            if (node == null && required)
            {
                CCustomException cce = ErrorFactory.Create(1042u, GetType().ToString(), "GetDynamicRange", Environment.StackTrace);
                cce.AddErrorMessage(tag);
                throw cce;
            }
        }

        /// <summary>The stored field's node, or null.</summary>
        internal void FindFieldNode(string tag, int listID, int listLetID, out XmlNode node)
        {
            node = SelectField(codeplugData, tag, listID, listLetID);
        }

        /// <summary>The field's node in the field document only, or null.</summary>
        internal void GetFieldNode(string tag, int listID, int listLetID, ref XmlDocument fieldDocument, out XmlNode node)
        {
            node = SelectField(fieldDocument, tag, listID, listLetID);
        }

        internal void FindFieldText(string tag, int listID, int listLetID, bool required, ref XmlDocument fieldDocument, out string text)
        {
            FindFieldNode(tag, listID, listLetID, required, ref fieldDocument, out XmlNode node);
            text = node == null ? null : node.InnerText;
        }

        /// <summary>The stored value; value is left as it is when the codeplug does not hold the field.</summary>
        internal void ReadFieldValue(string tag, int listID, int listLetID, ref string value)
        {
            XmlNode node = SelectField(codeplugData, tag, listID, listLetID);
            if (node != null)
            {
                value = node.InnerText;
            }
        }

        /// <summary>The stored item or list node, or null.</summary>
        internal void GetListNode(string tag, int listID, int listLetID, out XmlNode node)
        {
            node = SelectField(codeplugData, tag, listID, listLetID);
        }

        /// <summary>The field that holds the alias of a list type's items, and whether they are told apart by ListLetID.</summary>
        internal void GetTableInfo(string listType, out string tableTag, out bool isLettered)
        {
            XmlElement list = fieldTables.List(listType);
            tableTag = list == null ? null : list.GetAttribute("ALIAS");
            isLettered = list != null && list.GetAttribute("LETTERED") == "true";
        }

        /// <summary>The list in aliasFilter whose entries are of listType, keyed by item id; null when there is none.</summary>
        internal SortedList GetAliasInfo(ArrayList aliasFilter, string listType)
        {
            if (aliasFilter == null)
            {
                return null;
            }
            foreach (SortedList entries in aliasFilter)
            {
                if (entries.Count > 0 && ((ChannelEntry)entries.GetByIndex(0)).FieldId == listType)
                {
                    return entries;
                }
            }
            return null;
        }

        /// <summary>The radio's band, such as "VHF" or "800".</summary>
        internal string GetBandName()
        {
            radioInfo.GetFrequencyBand(out string band);
            return band;
        }

        /// <summary>
        /// One band sub-range: Min and Max from the stored band limits minTag and maxTag, and the
        /// given step size.
        /// </summary>
        internal XmlNode CreateBandRange(string minTag, string maxTag, string stepSize, XmlDocument doc)
        {
            string min = string.Empty;
            string max = string.Empty;
            ReadFieldValue(minTag, 0, -1, ref min);
            ReadFieldValue(maxTag, 0, -1, ref max);
            XmlNode band = doc.CreateNode(XmlNodeType.Element, "BAND", string.Empty);
            foreach (string[] part in new[] { new[] { "Min", min }, new[] { "Max", max }, new[] { "StepSize", stepSize } })
            {
                XmlNode child = doc.CreateNode(XmlNodeType.Element, part[0], string.Empty);
                child.InnerText = part[1];
                band.AppendChild(child);
            }
            return band;
        }

        /// <summary>
        /// The call features of a digital or Capacity Plus contact (list 0, ListLetID): its call
        /// type's FLAGS in the call-type field's definition.
        /// </summary>
        internal FeatureFlags GetCallFeatures(CallNodeType kind, int listID, int listLetID, XmlDocument fieldDocument)
        {
            string callTypeTag = kind == CallNodeType.Digital ? "DU_CALLTYPE" : "CAPPLUSUCL_CALLTYPE";
            GetFieldText(callTypeTag, listID, listLetID, ref fieldDocument, out string callType);
            XmlElement field = fieldTables.Field(callTypeTag);
            XmlElement choice = field == null || callType == null ? null : field.SelectSingleNode("RANGE/" + callType) as XmlElement;
            if (choice == null || choice.GetAttribute("FLAGS") == string.Empty)
            {
                return FeatureFlags.None;
            }
            return (FeatureFlags)Enum.Parse(typeof(FeatureFlags), choice.GetAttribute("FLAGS"));
        }

        /// <summary>An indexed list of codeplug nodes.</summary>
        internal class EmphasisList
        {
            private readonly List<XmlNode> items = new List<XmlNode>();

            internal EmphasisList(XmlNodeList nodes)
            {
                foreach (XmlNode node in nodes)
                {
                    items.Add(node);
                }
            }

            public int GetCount()
            {
                return items.Count;
            }

            public XmlNode GetItem(int index)
            {
                return items[index];
            }
        }
    }

    /// <summary>One item of a deletion or of an alias filter: its type, ListID and ListLetID, and the substitute ids.</summary>
    internal class ChannelEntry
    {
        /// <summary>The item's type, such as "CNV_PER_CMP_TYPE".</summary>
        public string FieldId;

        public int ListId;

        /// <summary>-1 for a whole list or component.</summary>
        public int ListLetId;

        /// <summary>Substitute id for references to the list; -1 for none.</summary>
        public int SubstituteListId = -1;

        /// <summary>Substitute id for references to a list-let item; -1 for none.</summary>
        public int SubstituteListLetId = -1;
    }
}
