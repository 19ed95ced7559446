using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using custom_exception;
using modelhandler;

namespace cpservices
{
    /// <summary>The builder's part in the channel field rules.</summary>
    internal partial class DynamicRangeBuilder
    {
        internal readonly ValueXPath valueXPath = new ValueXPath();

        internal readonly ItemRemover itemRemover = new ItemRemover();

        internal DependencyRules DependencyRules
        {
            get { return new DependencyRules(this); }
        }

        /// <summary>
        /// Applies the channel field rules that follow from the change of changedField to the
        /// field document. A tag that no rule handles changes nothing.
        /// </summary>
        public void ChkFldAttributeDpd(ref XmlNode changedField, bool xpdFlag, bool adminDeactCheck, bool valFlag, ushort transState, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            ChannelAttributeBase handler = attributeHandlers.Find(ApplicationData.eApplicationNames.ChannelFieldRules, changedField.Name);
            if (handler != null)
            {
                handler.ChkFldAttributeDpd(ref changedField, xpdFlag, adminDeactCheck, valFlag, transState, ref fieldDocument, ref rootDocument);
            }
        }

        /// <summary>The node's ListID or ListLetID; -1 when it has none.</summary>
        internal static int IdOf(XmlNode node, string attribute)
        {
            XmlAttribute id = node.Attributes[attribute];
            return id == null ? -1 : Convert.ToInt32(id.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>True when the space-separated list holds the value.</summary>
        internal static bool IsListed(string list, string value)
        {
            return Array.IndexOf(list.Split(' '), value) >= 0;
        }

        /// <summary>The information of type T, read from the current configuration.</summary>
        internal T ReadInfo<T>(ref XmlDocument fieldDocument) where T : SystemControllerInfo, new()
        {
            T info = new T();
            info.Read(this, ref fieldDocument);
            return info;
        }

        /// <summary>
        /// True when the field's dynamic range for the item still offers the value. A field with no
        /// dynamic rules (error 1063) offers its static range; one with no definition is not checked.
        /// </summary>
        internal bool IsInRange(string tag, string value, int listID, int listLetID, ref XmlDocument fieldDocument, ArrayList aliasFilter)
        {
            XmlDocument rangeDocument = null;
            try
            {
                BuildDynamicRange(tag, listID, listLetID, false, ref rangeDocument, ref fieldDocument, aliasFilter);
            }
            catch (CCustomException ex) when (ex.Code == 1063u)
            {
                if (rangeDocument == null)
                {
                    return true;
                }
            }
            foreach (XmlNode choice in rangeDocument.DocumentElement.SelectSingleNode("RANGE").ChildNodes)
            {
                if (choice.Name == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Resets every refField item that references the item (type, id), and its TYPE and ID fields, to their defaults.</summary>
        internal void ResetReferencesTo(string refField, string type, string id, bool xpdFlag, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            foreach (XmlNode reference in FindReferences(refField, type, Convert.ToInt32(id, CultureInfo.InvariantCulture), -1, true, ref fieldDocument))
            {
                ResetReference(refField, IdOf(reference, "ListID"), IdOf(reference, "ListLetID"), type, -1, xpdFlag, ref fieldDocument, ref rootDocument);
            }
        }

        /// <summary>Clears the digital contact's one-touch flag when nothing references the contact any more.</summary>
        internal void ClearDigitalOneTouchFlag(int listID, int contactLetID, bool xpdFlag, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            ClearOneTouchFlag("DU_UKPOTCFLG", "DIGITAL_UCL_DLL_TYPE", listID, contactLetID, xpdFlag, ref fieldDocument, ref rootDocument);
        }

        /// <summary>Clears the Capacity Plus contact's one-touch flag when nothing references the contact any more.</summary>
        internal void ClearCapacityPlusOneTouchFlag(int listID, int contactLetID, bool xpdFlag, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            ClearOneTouchFlag("CAPPLUSUCL_UKPOTCFLG", "CAPACITY_PLUS_UCL_DLL_TYPE", listID, contactLetID, xpdFlag, ref fieldDocument, ref rootDocument);
        }

        /// <summary>The flag is cleared unless a channel's CP_UKPPERS or a one-touch item (OTC_UCLITEM) references the contact.</summary>
        private void ClearOneTouchFlag(string flagTag, string contactType, int listID, int contactLetID, bool xpdFlag, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            if (FindReferences("CP_UKPPERS", contactType, listID, contactLetID, false, ref fieldDocument).Count == 0 &&
                FindReferences("OTC_UCLITEM", contactType, listID, contactLetID, false, ref fieldDocument).Count == 0)
            {
                SetFieldValue(flagTag, "0", listID, contactLetID, xpdFlag, ref fieldDocument, ref rootDocument);
            }
        }

        /// <summary>
        /// A channel frequency changed. On a simplex channel, whose transmit frequency equals its
        /// stored receive frequency, the transmit frequency follows a new receive frequency.
        /// </summary>
        internal void FollowReceiveFrequency(bool xpdFlag, ref XmlDocument fieldDocument, ref XmlDocument rootDocument, string tag, string value, int listID, int listLetID)
        {
            if (!tag.Equals("CP_RXFREQ"))
            {
                return;
            }
            string storedRx = null;
            ReadFieldValue("CP_RXFREQ", listID, listLetID, ref storedRx);
            GetFieldText("CP_TXFREQ", listID, listLetID, ref fieldDocument, out string tx);
            if (storedRx != null && storedRx.Equals(tx))
            {
                SetFieldValue("CP_TXFREQ", value, listID, listLetID, xpdFlag, ref fieldDocument, ref rootDocument);
            }
        }
    }

    /// <summary>Builds XPath expressions for value tests.</summary>
    internal class ValueXPath
    {
        /// <summary>The XPath of every tag node whose text is one of the values.</summary>
        public string Build(string tag, ArrayList values)
        {
            List<string> tests = new List<string>();
            foreach (string value in values)
            {
                tests.Add(".='" + value + "'");
            }
            return "//" + tag + "[" + string.Join(" or ", tests) + "]";
        }
    }

    /// <summary>Removes items from a codeplug document.</summary>
    internal class ItemRemover
    {
        /// <summary>Removes the item of that type and ids from the document, if it holds the item.</summary>
        public void Remove(string type, int listID, int listLetID, XmlDocument doc, NodeFinder finder)
        {
            XmlNode item = finder.FindNode(doc, type, listID, listLetID);
            if (item != null)
            {
                item.ParentNode.RemoveChild(item);
            }
        }
    }

    /// <summary>
    /// The dependency rules (DPD) of the field definitions: each RULE element names a TARGET field
    /// of the changed field's item that applies only while the changed field's value is one of its
    /// VALUES. A rule is found by its NAME; a field's own rules are named by its tag.
    /// </summary>
    internal class DependencyRules
    {
        private readonly DynamicRangeBuilder owner;

        internal DependencyRules(DynamicRangeBuilder owner)
        {
            this.owner = owner;
        }

        /// <summary>Resets and disables the targets of the changed field's own rules that its value excludes.</summary>
        public void DisableExcluded(XmlNode changed, bool xpdFlag, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            Disable(changed.Name, changed, xpdFlag, adminDeactCheck, ref fieldDocument, ref rootDocument);
        }

        /// <summary>Enables the targets of the changed field's own rules that its value allows.</summary>
        public void EnableAllowed(XmlNode changed, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            Enable(changed.Name, changed, adminDeactCheck, ref fieldDocument, ref rootDocument);
        }

        /// <summary>Runs the named rule for the changed field; the alias filter is passed on unread.</summary>
        public void Apply(string ruleName, XmlNode changed, bool xpdFlag, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument, ArrayList aliasFilter)
        {
            Disable(ruleName, changed, xpdFlag, adminDeactCheck, ref fieldDocument, ref rootDocument);
            Enable(ruleName, changed, adminDeactCheck, ref fieldDocument, ref rootDocument);
        }

        private void Disable(string ruleName, XmlNode changed, bool xpdFlag, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            foreach (XmlElement rule in owner.GetFieldTables().Select("RULE[@NAME='" + ruleName + "']"))
            {
                if (!DynamicRangeBuilder.IsListed(rule.GetAttribute("VALUES"), changed.InnerText))
                {
                    string target = rule.GetAttribute("TARGET");
                    owner.GetFieldTables().GetDefault(target, out string value);
                    owner.SetValueAndApplicable(changed.ParentNode, target, value, "Disabled", DynamicRangeBuilder.IdOf(changed, "ListID"), DynamicRangeBuilder.IdOf(changed, "ListLetID"), xpdFlag, adminDeactCheck, ref fieldDocument, ref rootDocument);
                }
            }
        }

        private void Enable(string ruleName, XmlNode changed, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            foreach (XmlElement rule in owner.GetFieldTables().Select("RULE[@NAME='" + ruleName + "']"))
            {
                if (fieldDocument != null && DynamicRangeBuilder.IsListed(rule.GetAttribute("VALUES"), changed.InnerText))
                {
                    owner.SetApplicable(changed.ParentNode, rule.GetAttribute("TARGET"), "Enabled", DynamicRangeBuilder.IdOf(changed, "ListID"), DynamicRangeBuilder.IdOf(changed, "ListLetID"), adminDeactCheck, ref fieldDocument, ref rootDocument);
                }
            }
        }
    }
}
