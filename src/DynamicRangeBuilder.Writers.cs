using System.Globalization;
using System.Xml;

namespace cpservices
{
    /// <summary>
    /// The writers into a field document (the UPDATES of a deletion, the pending edits of a field
    /// change). A field that the document does not yet hold is copied in from the stored codeplug,
    /// or created with its ListID and ListLetID, before it is changed; with a parent item the field
    /// goes under that item's copy in the document. The bool flags of the callers are passed on
    /// unread.
    /// </summary>
    internal partial class DynamicRangeBuilder
    {
        private XmlElement UpdateNode(XmlNode parent, string tag, int listID, int listLetID, ref XmlDocument updates)
        {
            if (updates == null)
            {
                updates = new XmlDocument();
                updates.AppendChild(updates.CreateElement("UPDATES"));
            }
            XmlElement node = SelectField(updates, tag, listID, listLetID) as XmlElement;
            if (node != null)
            {
                return node;
            }
            XmlNode stored = SelectField(codeplugData, tag, listID, listLetID);
            if (stored != null)
            {
                node = (XmlElement)updates.ImportNode(stored, true);
            }
            else
            {
                node = updates.CreateElement(tag);
                node.SetAttribute("ListID", listID.ToString(CultureInfo.InvariantCulture));
                if (listLetID != -1)
                {
                    node.SetAttribute("ListLetID", listLetID.ToString(CultureInfo.InvariantCulture));
                }
            }
            XmlNode container = updates.DocumentElement;
            if (parent != null && parent.Attributes != null && parent.Attributes["ListID"] != null)
            {
                string parentXpath = parent.Name + "[@ListID='" + parent.Attributes["ListID"].Value + "']";
                container = updates.DocumentElement.SelectSingleNode(parentXpath);
                if (container == null)
                {
                    XmlElement copy = updates.CreateElement(parent.Name);
                    foreach (XmlAttribute attribute in parent.Attributes)
                    {
                        copy.SetAttribute(attribute.Name, attribute.Value);
                    }
                    container = updates.DocumentElement.AppendChild(copy);
                }
            }
            container.AppendChild(node);
            return node;
        }

        /// <summary>Sets the field's value.</summary>
        internal void SetFieldValue(string tag, string value, int listID, int listLetID, bool primaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            UpdateNode(null, tag, listID, listLetID, ref updates).InnerText = value;
        }

        /// <summary>Sets the field's value, under the parent item.</summary>
        internal void SetFieldValue(XmlNode parent, string tag, string value, bool flag, int listID, int listLetID, bool primaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            UpdateNode(parent, tag, listID, listLetID, ref updates).InnerText = value;
        }

        /// <summary>Sets a reference item: its text is the referenced id and TypeID the referenced type.</summary>
        internal void SetReference(string itemTag, string id, string type, int listID, int listLetID, bool primaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            SetReference(null, itemTag, id, type, listID, listLetID, primaryFlag, ref updates, ref scratch);
        }

        internal void SetReference(XmlNode parent, string itemTag, string id, string type, int listID, int listLetID, bool primaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            XmlElement node = UpdateNode(parent, itemTag, listID, listLetID, ref updates);
            node.InnerText = id;
            node.SetAttribute("TypeID", type);
        }

        /// <summary>Sets the field's Applicable attribute ("Enabled", "Disabled" or "NA").</summary>
        internal void SetApplicable(string tag, string applicable, int listID, int listLetID, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            UpdateNode(null, tag, listID, listLetID, ref updates).SetAttribute("Applicable", applicable);
        }

        internal void SetApplicable(XmlNode parent, string tag, string applicable, int listID, int listLetID, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            UpdateNode(parent, tag, listID, listLetID, ref updates).SetAttribute("Applicable", applicable);
        }

        /// <summary>Sets Applicable on the field of another item, found by its own ids; parent is not used.</summary>
        internal void SetApplicableByIds(XmlNode parent, string tag, string applicable, int listID, int listLetID, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            SetApplicable(tag, applicable, listID, listLetID, secondaryFlag, ref updates, ref scratch);
        }

        /// <summary>Sets Applicable only on a field that the document or the codeplug holds.</summary>
        internal void SetApplicableIfPresent(string tag, string applicable, int listID, int listLetID, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            if (SelectField(updates, tag, listID, listLetID) != null || SelectField(codeplugData, tag, listID, listLetID) != null)
            {
                SetApplicable(tag, applicable, listID, listLetID, secondaryFlag, ref updates, ref scratch);
            }
        }

        /// <summary>Sets the field's value and its Applicable attribute.</summary>
        internal void SetValueAndApplicable(XmlNode parent, string tag, string value, string applicable, int listID, int listLetID, bool primaryFlag, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            XmlElement node = UpdateNode(parent, tag, listID, listLetID, ref updates);
            node.InnerText = value;
            node.SetAttribute("Applicable", applicable);
        }

        internal void SetValueAndApplicable(string tag, string value, string applicable, int listID, int listLetID, bool primaryFlag, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            SetValueAndApplicable(null, tag, value, applicable, listID, listLetID, primaryFlag, secondaryFlag, ref updates, ref scratch);
        }
    }
}
