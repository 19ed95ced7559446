using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace cpservices
{
    /// <summary>
    /// The passes, look-ups and choosers of a deletion (UpdateDependencies) that its switch calls.
    /// A reference field carries TypeID, the referenced type, and its text is the referenced id:
    /// the item's ListID for a list or component, its ListLetID for a list-let item.
    /// </summary>
    internal partial class DynamicRangeBuilder
    {
        /// <summary>How many items of a list-let type the deletion takes out of each list, keyed "type/ListID".</summary>
        internal readonly Dictionary<string, ushort> removedCounts = new Dictionary<string, ushort>();

        /// <summary>The type name that references store for a deletion type: a list (_DLT_TYPE) is referenced by its header (_DLH_TYPE).</summary>
        internal static string ReferencedType(string typeTag)
        {
            return typeTag.EndsWith("_DLT_TYPE", StringComparison.Ordinal) ? typeTag.Substring(0, typeTag.Length - "_DLT_TYPE".Length) + "_DLH_TYPE" : typeTag;
        }

        /// <summary>Every stored instance of the field at listID and listLetID (-1 matches any), or null when there is none.</summary>
        internal void FindStoredFields(string tag, int listID, int listLetID, out List<XmlNode> nodes)
        {
            XmlNodeList found = codeplugData.SelectNodes(RangeNodeOps.FieldXPath(tag, listID, listLetID));
            nodes = found.Count == 0 ? null : found.Cast<XmlNode>().ToList();
        }

        /// <summary>The stored fields named tag whose attribute holds value and whose text is innerText.</summary>
        internal List<XmlNode> FindFieldsWith(string tag, string attribute, string value, string innerText)
        {
            return codeplugData.SelectNodes("//" + tag + "[@" + attribute + "='" + value + "'][.='" + innerText + "']").Cast<XmlNode>().ToList();
        }

        /// <summary>True when one of the related lists holds the item as a deletion.</summary>
        private static bool IsDeleted(ArrayList related, string type, int listID, int listLetID)
        {
            foreach (SortedList list in related)
            {
                ChannelEntry entry = list[listLetID == -1 ? listID : listLetID] as ChannelEntry;
                if (entry != null && entry.FieldId == type && entry.ListId == listID && entry.ListLetId == listLetID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The stored reference fields named tag ("*" for any) whose current value, from the updates
        /// or else stored, points at the item of type (or of the type that ReferencedType gives for it). Outside
        /// list 0 a list-let item can only be pointed at from its own list.
        /// </summary>
        private List<XmlNode> FindReferences(string tag, string type, int listID, int listLetID, bool isList, ref XmlDocument updates)
        {
            string id = (isList ? listID : listLetID).ToString(CultureInfo.InvariantCulture);
            List<XmlNode> found = new List<XmlNode>();
            foreach (XmlNode stored in codeplugData.SelectNodes("//" + tag + "[@TypeID]"))
            {
                int refListID = IdOf(stored, "ListID");
                if (!isList && listID != 0 && refListID != listID)
                {
                    continue;
                }
                FindFieldNode(stored.Name, refListID, IdOf(stored, "ListLetID"), ref updates, out XmlNode current);
                XmlAttribute typeID = current.Attributes["TypeID"];
                if (typeID != null && (typeID.Value == type || typeID.Value == ReferencedType(type)) && current.InnerText == id)
                {
                    found.Add(stored);
                }
            }
            return found;
        }

        /// <summary>
        /// Points the reference field, and its TYPE and ID fields where they are defined, at item
        /// substituteId of type; -1 resets the three to their defaults.
        /// </summary>
        internal void ResetReference(string tag, int listID, int listLetID, string type, int substituteId, bool primaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            string id = substituteId.ToString(CultureInfo.InvariantCulture);
            if (substituteId == -1)
            {
                fieldTables.GetDefault(tag + "TYPE", out type);
                fieldTables.GetDefault(tag + "ID", out id);
            }
            SetReference(tag, id, type, listID, listLetID, primaryFlag, ref updates, ref scratch);
            if (fieldTables.IsDefined(tag + "TYPE"))
            {
                SetFieldValue(tag + "TYPE", type, listID, listLetID, primaryFlag, ref updates, ref scratch);
            }
            if (fieldTables.IsDefined(tag + "ID"))
            {
                SetFieldValue(tag + "ID", id, listID, listLetID, primaryFlag, ref updates, ref scratch);
            }
        }

        /// <summary>
        /// Resets the reference field at (listID, listLetID) to its defaults when the range built for
        /// it, with the excluded items left out, no longer offers its current choice.
        /// </summary>
        private void RevalidateReference(string tag, int listID, int listLetID, ArrayList excluded, bool primaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            FindFieldNode(tag, listID, listLetID, ref updates, out XmlNode current);
            if (current == null)
            {
                return;
            }
            XmlDocument range = null;
            BuildDynamicRange(tag, listID, listLetID, false, ref range, ref updates, excluded);
            string choice = "RANGE/*[@TypeID='" + current.Attributes["TypeID"].Value + "'][@CP='" + current.InnerText + "']";
            if (range.DocumentElement.SelectSingleNode(choice) == null)
            {
                ResetReference(tag, listID, listLetID, null, -1, primaryFlag, ref updates, ref scratch);
            }
        }

        /// <summary>
        /// Resets every reference to the deleted entry to its substitute (SubstituteListId for a list or component,
        /// SubstituteListLetId for a list-let item) or else to the field defaults. Required references are left to the
        /// membership pass below, and references held by related deletions are left alone.
        /// </summary>
        internal void ResetReferencesToDeleted(ArrayList related, ChannelEntry entry, bool isList, bool primaryFlag, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            int substitute = isList ? entry.SubstituteListId : entry.SubstituteListLetId;
            foreach (XmlNode reference in FindReferences("*", entry.FieldId, entry.ListId, entry.ListLetId, isList, ref updates))
            {
                XmlNode owner = reference.ParentNode;
                if (!fieldTables.IsFieldRequired(reference.Name) && !IsDeleted(related, owner.Name, IdOf(owner, "ListID"), IdOf(owner, "ListLetID")))
                {
                    ResetReference(reference.Name, IdOf(reference, "ListID"), IdOf(reference, "ListLetID"), reference.Attributes["TypeID"].Value, substitute, primaryFlag, ref updates, ref scratch);
                }
            }
        }

        /// <summary>
        /// Takes the deleted item out of the lists that hold it: each item whose required reference
        /// points at it, such as a zone member, is registered in related as a further deletion.
        /// </summary>
        internal void RemoveFromLists(ArrayList related, string type, int listID, int listLetID, bool isList, bool primaryFlag, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            foreach (XmlNode reference in FindReferences("*", type, listID, listLetID, isList, ref updates))
            {
                XmlNode owner = reference.ParentNode;
                if (fieldTables.IsFieldRequired(reference.Name))
                {
                    AddRelatedDeletion(related, owner.Name, IdOf(owner, "ListID"), IdOf(owner, "ListLetID"), -1, -1);
                }
            }
        }

        /// <summary>
        /// Registers a further deletion in related, in the list of its type (for a list-let item, of
        /// its type and list) keyed by ListLetID, or by ListID for a whole list; a list is added when
        /// there is none. An item registered already is left as it is.
        /// </summary>
        internal void AddRelatedDeletion(ArrayList related, string type, int listID, int listLetID, int substituteListId, int substituteListLetId)
        {
            int key = listLetID == -1 ? listID : listLetID;
            SortedList target = null;
            foreach (SortedList list in related)
            {
                ChannelEntry first = (ChannelEntry)list.GetByIndex(0);
                if (first.FieldId == type && (listLetID == -1 || first.ListId == listID))
                {
                    target = list;
                    break;
                }
            }
            if (target == null)
            {
                target = new SortedList();
                related.Add(target);
            }
            if (!target.ContainsKey(key))
            {
                target.Add(key, new ChannelEntry { FieldId = type, ListId = listID, ListLetId = listLetID, SubstituteListId = substituteListId, SubstituteListLetId = substituteListLetId });
            }
        }

        /// <summary>Records count as the number of listLetType items taken out of list listID (-1: of every list); flag is not read.</summary>
        internal void RecordRemovedCount(string listLetType, int listID, bool flag, ushort count)
        {
            removedCounts[listLetType + "/" + listID.ToString(CultureInfo.InvariantCulture)] = count;
        }

        /// <summary>
        /// Re-evaluates every digital emergency system's revert channel (DESS_DIGITEMRVRTPERSIT) after
        /// the channels changed: a choice that its range, built without the related deletions and
        /// the entries, no longer offers is reset to its default.
        /// </summary>
        internal void RevalidateEmergencyRevertChannels(bool primaryFlag, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch, ArrayList related, SortedList entries = null)
        {
            ArrayList excluded = new ArrayList();
            if (related != null)
            {
                excluded.AddRange(related);
            }
            if (entries != null)
            {
                excluded.Add(entries);
            }
            foreach (XmlNode system in nodeFinder.FindNodes(codeplugData, "DIGITAL_ESS_CMP_TYPE"))
            {
                RevalidateReference("DESS_DIGITEMRVRTPERSIT", IdOf(system, "ListID"), -1, excluded, primaryFlag, ref updates, ref scratch);
            }
        }

        /// <summary>
        /// Re-validates the GPS revert channels (CP_GPSRVRTPERSIT) that point at channels. With
        /// entries, those pointing at a deleted channel take its SubstituteListId or their defaults.
        /// Without, those pointing at channel listID are reset when their range no longer offers it,
        /// as after a change of its receive-only or 6.25 enhanced mode.
        /// </summary>
        internal void RevalidateGpsRevertChannels(ref XmlNode changedField, int listID, int listLetID, SortedList entries, bool primaryFlag, bool secondaryFlag, ref XmlDocument updates, ref XmlDocument scratch)
        {
            if (entries == null)
            {
                foreach (XmlNode reference in FindReferences("CP_GPSRVRTPERSIT", "CNV_PER_CMP_TYPE", listID, -1, true, ref updates))
                {
                    RevalidateReference(reference.Name, IdOf(reference, "ListID"), -1, null, primaryFlag, ref updates, ref scratch);
                }
                return;
            }
            foreach (ChannelEntry entry in entries.Values)
            {
                if (entry.FieldId == "CNV_PER_CMP_TYPE" && entry.ListLetId == -1)
                {
                    foreach (XmlNode reference in FindReferences("CP_GPSRVRTPERSIT", entry.FieldId, entry.ListId, -1, true, ref updates))
                    {
                        ResetReference(reference.Name, IdOf(reference, "ListID"), -1, entry.FieldId, entry.SubstituteListId, primaryFlag, ref updates, ref scratch);
                    }
                }
            }
        }

        /// <summary>Points the MDC status and message lists' revert channels that refer to deleted channels at their substitutes or defaults.</summary>
        internal void SyncMdcRevertChannels(SortedList entries, ArrayList related, XmlDocument updates)
        {
            MdcSystemSync channelSync = new MdcSystemSync(this, "CNV_PER_CMP_TYPE");
            channelSync.AddFilter(new StatusGroupFilter("MDCSTSLST_RVTPERITEM", ModeKind.Secondary, "APP_PARTITION/MDC_STATUS_CMP_TYPE_GRP"));
            channelSync.AddFilter(new StatusGroupFilter("MDCMSGLST_RVTPERITEM", ModeKind.Secondary, "APP_PARTITION/MDC_MESSAGE_CMP_TYPE_GRP"));
            channelSync.Sync(entries, related, updates);
        }

        /// <summary>
        /// A substitute for the item that the reference field itemTag at (listID, listLetID) points
        /// at: the first stored item of its type that is neither that item nor a related deletion,
        /// or else the field defaults. Returns whether a substitute was found.
        /// </summary>
        private bool ChooseSubstitute(string itemTag, int listID, int listLetID, ref XmlDocument updates, ArrayList related, out string type, out string id)
        {
            FindFieldNode(itemTag, listID, listLetID, ref updates, out XmlNode current);
            type = current.Attributes["TypeID"].Value;
            foreach (XmlNode item in nodeFinder.FindNodes(codeplugData, type))
            {
                int itemID = IdOf(item, "ListID");
                id = itemID.ToString(CultureInfo.InvariantCulture);
                if (id != current.InnerText && !IsDeleted(related, type, itemID, -1))
                {
                    return true;
                }
            }
            fieldTables.GetDefault(itemTag + "TYPE", out type);
            fieldTables.GetDefault(itemTag + "ID", out id);
            return false;
        }

        /// <summary>The MDC system that analog contact (listID, listLetID) takes instead of its deleted one.</summary>
        internal void ChooseMdcSystem(int listID, int listLetID, out string type, out string id, ref XmlDocument updates, ArrayList related)
        {
            ChooseSubstitute("AU_MDCSYS", listID, listLetID, ref updates, related, out type, out id);
        }

        /// <summary>The item that itemTag of item listID takes instead of its deleted one; isSet tells whether one was found.</summary>
        internal void ChooseSubstituteItem(string itemTag, int listID, out string id, out bool isSet, out string type, ref XmlDocument updates, ArrayList related)
        {
            isSet = ChooseSubstitute(itemTag, listID, -1, ref updates, related, out type, out id);
        }

        /// <summary>The enhanced privacy key that channel listID takes instead of its deleted one.</summary>
        internal void ChoosePrivacyKey(int listID, out string id, ref XmlDocument updates, ArrayList related)
        {
            ChooseSubstitute("CP_ENHCPRVCYIT", listID, -1, ref updates, related, out _, out id);
        }

        /// <summary>True while a job-ticket option list remains: one stored or added in the updates that is not a related deletion.</summary>
        internal bool HasJobTicketOptionList(ref XmlDocument updates, ArrayList related)
        {
            const string listType = "JOBTICKET_TEMPLATE_OPTION_LIST_DLT_TYPE";
            foreach (XmlNode list in nodeFinder.FindNodes(codeplugData, listType).Concat(nodeFinder.FindNodes(updates, listType)))
            {
                if (!IsDeleted(related, listType, IdOf(list, "ListID"), -1))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
