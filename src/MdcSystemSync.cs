using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace cpservices
{
    /// <summary>One group list for MdcSystemSync: the item field that refers to the synchronised type, and where the group lies in the codeplug.</summary>
    internal class StatusGroupFilter
    {
        internal readonly string ItemField;
        internal readonly string GroupXPath;

        /// <summary>Both callers pass ModeKind.Secondary; the sync treats every mode alike.</summary>
        internal StatusGroupFilter(string itemField, ModeKind mode, string groupXPath)
        {
            ItemField = itemField;
            GroupXPath = groupXPath;
        }
    }

    /// <summary>Keeps the group lists' references to items of one type in step with a deletion of such items.</summary>
    internal class MdcSystemSync
    {
        private readonly DynamicRangeBuilder owner;
        private readonly string typeTag;
        private readonly List<StatusGroupFilter> filters = new List<StatusGroupFilter>();

        internal MdcSystemSync(DynamicRangeBuilder owner, string typeTag)
        {
            this.owner = owner;
            this.typeTag = typeTag;
        }

        internal void AddFilter(StatusGroupFilter filter)
        {
            filters.Add(filter);
        }

        /// <summary>
        /// Points each item field of the filtered groups that refers to a deleted item (a whole item
        /// of the type in entries) at that entry's SubstituteListId, or else resets it to the field
        /// defaults; the changes go into updates. related is not read.
        /// </summary>
        internal void Sync(SortedList entries, ArrayList related, XmlDocument updates)
        {
            XmlDocument scratch = null;
            foreach (StatusGroupFilter filter in filters)
            {
                foreach (XmlNode field in owner.codeplugData.SelectNodes("//" + filter.GroupXPath + "//" + filter.ItemField))
                {
                    int listID = DynamicRangeBuilder.IdOf(field, "ListID");
                    int listLetID = DynamicRangeBuilder.IdOf(field, "ListLetID");
                    owner.FindFieldNode(field.Name, listID, listLetID, ref updates, out XmlNode current);
                    if (current.Attributes["TypeID"] == null || current.Attributes["TypeID"].Value != typeTag)
                    {
                        continue;
                    }
                    int id = Convert.ToInt32(current.InnerText, CultureInfo.InvariantCulture);
                    ChannelEntry entry = entries[id] as ChannelEntry;
                    if (entry != null && entry.FieldId == typeTag && entry.ListId == id && entry.ListLetId == -1)
                    {
                        owner.ResetReference(field.Name, listID, listLetID, typeTag, entry.SubstituteListId, false, ref updates, ref scratch);
                    }
                }
            }
        }
    }
}
