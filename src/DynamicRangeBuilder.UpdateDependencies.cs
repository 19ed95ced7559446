/*
 * Propagates the deletion of configuration items to every codeplug setting that still refers to
 * them. Changes are written into an UPDATES document instead of into codeplugData. The deleted
 * type is read from the first entry. A handler registered for the deletion pass handles that type
 * if one exists; otherwise a switch on the type runs a block of XML scans over codeplugData. Each
 * block finds the referring fields, matches them against entries by id, type and ListLetId, and
 * writes defaults or substitutes through SetFieldValue, SetReference and SetApplicable, all
 * sharing updates and scratchDocument by ref. Some blocks also queue follow-on deletions into
 * relatedLists or record how many list items were removed, so other deletion passes can pick them
 * up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Diagnostics;
using System.Xml;
using CommonLib;
using CommonLib.Controller;
using CommonLib.CommonMmcError;
using custom_exception;

namespace cpservices
{
    internal partial class DynamicRangeBuilder : IDisposable
    {
        /// <summary>
        /// Called after configuration items of one type are marked for deletion. Every setting that
        /// still points at them is reset to its default or to a substitute, list counts are
        /// adjusted, and each change is recorded in updates. Entries are keyed by id. On each
        /// ChannelEntry, FieldId holds the type; ListLetId == -1 marks a whole-list deletion; both
        /// substitute ids -1 mean no substitute was chosen, so field defaults are used.
        /// </summary>
        public void UpdateDependencies(SortedList entries, ArrayList relatedLists, ref XmlDocument updates)
        {
            // scratchDocument starts null and is passed by ref to every setter in this call.
            // Whatever document the first setter leaves in it is therefore handed on to each later
            // setter, across all branches of the switch.
            XmlDocument scratchDocument = null;
            // Neither flag is reassigned anywhere in this method, so every SetFieldValue,
            // SetReference, SetApplicable and helper call below receives false. primaryFlag goes
            // to the value and reference setters, and secondaryFlag goes to SetApplicable and the
            // shared reset helpers.
            bool primaryFlag = false;
            bool secondaryFlag = false;
            // The type key is read from entry 0 just below, so an empty list cannot be handled. It
            // throws error 1053 before updates is touched or created.
            if (entries.Count <= 0)
            {
                throw ErrorFactory.Create(1053u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
            }
            // When the caller passes no document, a new one is built with a single UPDATES root
            // element. Because updates is a ref parameter, the caller receives this document and
            // can pass it into later calls, so changes from several deletion passes pile up under
            // one root.
            if (updates == null)
            {
                updates = new XmlDocument();
                XmlNode root = updates.CreateNode(XmlNodeType.Element, "UPDATES", string.Empty);
                updates.AppendChild(root);
            }
            // Only entry 0's FieldId picks the branch below. A list mixing several types is
            // handled entirely under the first entry's type, while the per-field matches further
            // down still compare each entry's own FieldId.
            string key = ((ChannelEntry)entries.GetByIndex(0)).FieldId;
            // A handler found for the deletion pass and this type replaces the whole switch. It
            // gets entries, relatedLists and updates by ref, so it may change all three, and the
            // method returns straight after it without running any built-in case.
            ChannelAttributeBase handler = this.attributeHandlers.Find(HAVN.Dependency.ePasses.Deletion, key);
            if (handler != null)
            {
                handler.UpdateDependencies(ref entries, ref relatedLists, ref updates);
                return;
            }
            // The switch has no default branch. A type with no registered handler and no matching
            // case leaves updates exactly as it was after the root check above.
            switch (key)
            {
                case "CNV_PER_CMP_TYPE":
                    {
                        // This per-entry pass runs only when radioInfo.x() returns true. Each
                        // deleted channel first has the references to it reset, and then is
                        // removed from the lists held in relatedLists, with isChannel true for
                        // both calls.
                        if (this.radioInfo.x())
                        {
                            bool isChannel = true;
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry entry = (ChannelEntry)entries.GetByIndex(i);
                                this.ResetReferencesToDeleted(relatedLists, entry, isChannel, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                                this.RemoveFromLists(relatedLists, entry.FieldId, entry.ListId, entry.ListLetId, isChannel, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                            }
                        }
                        // Both nodes are looked up in list 0 with list-let -1. The revert-count
                        // block below runs only when both exist and the field table reports
                        // BR_WLRVTCHLNUM as an existing field; otherwise the block is skipped
                        // entirely.
                        XmlNode revertChannelNode = this.nodeFinder.FindNode(this.codeplugData, "BR_WLRVRTCI", 0, -1);
                        XmlNode revertCountNode = this.nodeFinder.FindNode(this.codeplugData, "BR_WLRVTCHLNUM", 0, -1);
                        ArrayList revertCountRange;
                        if (revertChannelNode != null && revertCountNode != null && this.fieldTables.FieldExists("BR_WLRVTCHLNUM", out revertCountRange, true))
                        {
                            // The stored count is parsed with invariant culture. Text that is not
                            // an integer makes Convert.ToInt32 throw a FormatException, which ends
                            // the whole call.
                            int revertCount = Convert.ToInt32(revertCountNode.InnerText, NumberFormatInfo.InvariantInfo);
                            // The predicate keeps the first revertCount ZN_PER_ASGN_DLL_TYPE
                            // children under each parent element. For example, a count of 3 builds
                            // "//ZN_PER_ASGN_DLL_TYPE[position()<4]/ZP_PERSITID", which takes
                            // positions 1 to 3 in every zone list.
                            string revertXpath = string.Concat("//ZN_PER_ASGN_DLL_TYPE[position()<", revertCount + 1, "]/ZP_PERSITID");
                            XmlNodeList revertNodes = this.codeplugData.SelectNodes(revertXpath);
                            // Ids are collected without duplicates. A channel that appears in
                            // several zones within the revert window therefore adds only one to
                            // removedCount below.
                            List<string> revertIds = new List<string>();
                            foreach (XmlNode revertNode in revertNodes)
                            {
                                if (!revertIds.Contains(revertNode.InnerText))
                                {
                                    revertIds.Add(revertNode.InnerText);
                                }
                            }
                            bool isRevert = true;
                            int removedCount = 0;
                            // Each deleted entry whose ListId is one of the collected ids counts
                            // as one revert channel lost. Every entry, in the window or not, is
                            // also passed to ResetReferencesToDeleted with the isRevert flag set
                            // to true.
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry entry = (ChannelEntry)entries.GetByIndex(i);
                                if (revertIds.Contains(entry.ListId.ToString(NumberFormatInfo.InvariantInfo)))
                                {
                                    removedCount++;
                                }
                                this.ResetReferencesToDeleted(relatedLists, entry, isRevert, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                            }
                            // If updates already holds a change to BR_WLRVRTCI, the count is left
                            // as it is. A stored count of 0 also skips the write.
                            XmlNode updatedRevertNode = updates.SelectSingleNode("//BR_WLRVRTCI");
                            if (updatedRevertNode == null && revertCount > 0)
                            {
                                // Example: with a stored count of 3 and 2 revert channels deleted,
                                // the new count is 1. With a count of 2 and 5 channels matched,
                                // the result would be -3, so it is clamped to 0 before being
                                // written.
                                int remaining = revertCount - removedCount;
                                if (remaining < 0)
                                {
                                    remaining = 0;
                                }
                                this.SetFieldValue("BR_WLRVTCHLNUM", remaining.ToString(), 0, -1, primaryFlag, ref updates, ref scratchDocument);
                            }
                        }
                        // For each zone list, every member that points at a deleted channel is
                        // queued for deletion, unless the zone itself is being deleted. For each
                        // zone that survives, the removed-member count is recorded, net of members
                        // added through updates.
                        List<XmlNode> zoneLists = this.nodeFinder.FindNodes(this.codeplugData, "ZN_PER_ASGN_DLT_TYPE");
                        for (int zoneIndex = 0; zoneIndex < zoneLists.Count; zoneIndex++)
                        {
                            // assignedLetIds holds the list-let ids of this zone's members that
                            // are queued for removal. The check against updates below uses them to
                            // spot an update that touches one of those same members.
                            ArrayList assignedLetIds = new ArrayList();
                            ushort zoneCount = 0;
                            XmlNode zoneList = zoneLists[zoneIndex];
                            bool zoneDeleted = false;
                            XmlNodeList zoneMembers = zoneList.SelectNodes("ZN_PER_ASGN_DLL_TYPE");
                            for (int memberIndex = 0; memberIndex < zoneMembers.Count; memberIndex++)
                            {
                                string memberType = zoneMembers[memberIndex]["ZP_PERSITTYPE"].InnerText;
                                string memberId = zoneMembers[memberIndex]["ZP_PERSITID"].InnerText;
                                // Indexing the SortedList with an id it does not hold returns
                                // null, so members pointing at channels that are not deleted are
                                // skipped. The member id text is parsed with invariant culture,
                                // and non-numeric text throws.
                                if (entries[Convert.ToInt32(memberId, NumberFormatInfo.InvariantInfo)] != null)
                                {
                                    ChannelEntry member = (ChannelEntry)entries[Convert.ToInt32(memberId, NumberFormatInfo.InvariantInfo)];
                                    // Only whole-channel deletions match, meaning the type and id
                                    // agree and ListLetId is -1. A deletion of part of a channel leaves
                                    // its zone membership untouched.
                                    if (member.FieldId.Equals(memberType) && member.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(memberId) && member.ListLetId == -1)
                                    {
                                        int listId = Convert.ToInt32(zoneMembers[memberIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        int listLetId = Convert.ToInt32(zoneMembers[memberIndex].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        // The zone counts as deleted when some related list, whose
                                        // first entry is of type ZN_PER_ASGN_DLT_TYPE, holds an
                                        // entry keyed by this zone's ListID with the same id and
                                        // ListLetId -1. Once zoneDeleted is set, this member and
                                        // every later member of the zone are not queued.
                                        for (int relatedIndex = 0; relatedIndex < relatedLists.Count; relatedIndex++)
                                        {
                                            SortedList related = (SortedList)relatedLists[relatedIndex];
                                            if (((ChannelEntry)related.GetByIndex(0)).FieldId.Equals("ZN_PER_ASGN_DLT_TYPE"))
                                            {
                                                ChannelEntry zoneEntry = (ChannelEntry)related[listId];
                                                if (zoneEntry != null && zoneEntry.FieldId.Equals("ZN_PER_ASGN_DLT_TYPE") && zoneEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(listId.ToString(NumberFormatInfo.InvariantInfo)) && zoneEntry.ListLetId == -1)
                                                {
                                                    zoneDeleted = true;
                                                    break;
                                                }
                                            }
                                        }
                                        // For a surviving zone, the member is counted, its
                                        // list-let id is remembered, and the member itself is
                                        // added to relatedLists as a ZN_PER_ASGN_DLL_TYPE deletion
                                        // with no substitute (-1, -1), so a later pass removes
                                        // that zone slot.
                                        if (!zoneDeleted)
                                        {
                                            zoneCount++;
                                            assignedLetIds.Add(listLetId);
                                            this.AddRelatedDeletion(relatedLists, "ZN_PER_ASGN_DLL_TYPE", listId, listLetId, -1, -1);
                                        }
                                    }
                                }
                            }
                            // The count is recorded only for zones that are not being deleted. A
                            // zone that is removed as a whole has no member count left to adjust.
                            if (!zoneDeleted)
                            {
                                int zoneListId = Convert.ToInt32(zoneList.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                string zoneXpath = RangeNodeOps.FieldXPath("ZN_PER_ASGN_DLL_TYPE", zoneListId, -1);
                                // The XPath built by RangeNodeOps.FieldXPath for this zone's
                                // members, with list-let -1, is run against updates and not
                                // against codeplugData. It therefore finds only the member changes
                                // already staged for this zone.
                                XmlNodeList updatedMembers = updates.DocumentElement.SelectNodes(zoneXpath);
                                ushort newMembers = 0;
                                for (int updatedIndex = 0; updatedIndex < updatedMembers.Count; updatedIndex++)
                                {
                                    int updatedListId = Convert.ToInt32(updatedMembers[updatedIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int updatedLetId = Convert.ToInt32(updatedMembers[updatedIndex].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                    // A staged change to a member whose removal was queued in this
                                    // same call is a conflict. It throws error 1075 instead of
                                    // recording both the change and the removal.
                                    if (assignedLetIds.Contains(updatedLetId))
                                    {
                                        throw ErrorFactory.Create(1075u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                    }
                                    XmlNode existingMember;
                                    // A staged member that has no node in the stored codeplug is a
                                    // newly added slot. Such slots are counted so they can offset
                                    // the removals.
                                    this.FindFieldNode("ZN_PER_ASGN_DLL_TYPE", updatedListId, updatedLetId, out existingMember);
                                    if (existingMember == null)
                                    {
                                        newMembers++;
                                    }
                                }
                                // Example: 3 members removed from a zone while updates adds 1 new
                                // member gives 3 - 1 = 2, and 2 is recorded as the zone's removed
                                // count.
                                zoneCount -= newMembers;
                                this.RecordRemovedCount("ZN_PER_ASGN_DLL_TYPE", zoneListId, false, zoneCount);
                            }
                        }
                        // For each scan list, the designated transmit member is checked against
                        // the deleted channels. A match on type, id and whole-channel ListLetId -1
                        // rewrites the type, the id and the combined reference for that scan list,
                        // using list-let -1.
                        List<XmlNode> scanLists = this.nodeFinder.FindNodes(this.codeplugData, "SCAN_PER_DLH_TYPE");
                        for (int scanIndex = 0; scanIndex < scanLists.Count; scanIndex++)
                        {
                            int scanListId = Convert.ToInt32(scanLists[scanIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            XmlNode txMemberIdNode = scanLists[scanIndex]["SP_DSGTXMEMID"];
                            XmlNode txMemberTypeNode = scanLists[scanIndex]["SP_DSGTXMEMTYPE"];
                            if (entries[Convert.ToInt32(txMemberIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry txMember = (ChannelEntry)entries[Convert.ToInt32(txMemberIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                if (txMember.FieldId.Equals(txMemberTypeNode.InnerText) && txMember.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(txMemberIdNode.InnerText) && txMember.ListLetId == -1)
                                {
                                    string txType;
                                    string txId;
                                    // With no substitute chosen, the designated transmit member
                                    // falls back to the field defaults. Otherwise the deleted
                                    // channel's replacement id SubstituteListId is used.
                                    if (txMember.SubstituteListId == -1 && txMember.SubstituteListLetId == -1)
                                    {
                                        // The default type and default id are taken separately
                                        // from the field table. They are then written as a pair,
                                        // so the type and id fields stay consistent with each
                                        // other.
                                        this.fieldTables.GetDefault("SP_DSGTXMEMTYPE", out txType);
                                        this.fieldTables.GetDefault("SP_DSGTXMEMID", out txId);
                                    }
                                    else
                                    {
                                        txType = txMember.FieldId;
                                        txId = txMember.SubstituteListId.ToString(NumberFormatInfo.InvariantInfo);
                                    }
                                    // The type field, the id field and the combined reference all
                                    // receive the same pair of values. A later change to one of
                                    // them should keep all three in step.
                                    this.SetFieldValue("SP_DSGTXMEMTYPE", txType, scanListId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("SP_DSGTXMEMID", txId, scanListId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetReference("SP_DSGTXMEM", txId, txType, scanListId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        // Each analog contact that names a deleted channel as its revert channel
                        // is rewritten. These contacts are list-let items, so the updates are
                        // keyed by both the contact's ListID and its ListLetID.
                        List<XmlNode> analogContacts = this.nodeFinder.FindNodes(this.codeplugData, "ANALOG_UCL_DLL_TYPE");
                        for (int contactIndex = 0; contactIndex < analogContacts.Count; contactIndex++)
                        {
                            XmlNode revertIdNode = analogContacts[contactIndex]["AU_RVRTPERSID"];
                            XmlNode revertTypeNode = analogContacts[contactIndex]["AU_RVRTPERSTYPE"];
                            if (entries[Convert.ToInt32(revertIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry revertMember = (ChannelEntry)entries[Convert.ToInt32(revertIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                if (revertMember.FieldId.Equals(revertTypeNode.InnerText) && revertMember.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(revertIdNode.InnerText) && revertMember.ListLetId == -1)
                                {
                                    string revertType;
                                    string revertId;
                                    // This follows the same substitute rule as for scan lists: use
                                    // the defaults when both substitute ids are -1, otherwise the
                                    // replacement id SubstituteListId.
                                    if (revertMember.SubstituteListId == -1 && revertMember.SubstituteListLetId == -1)
                                    {
                                        this.fieldTables.GetDefault("AU_RVRTPERSTYPE", out revertType);
                                        this.fieldTables.GetDefault("AU_RVRTPERSID", out revertId);
                                    }
                                    else
                                    {
                                        revertType = revertMember.FieldId;
                                        revertId = revertMember.SubstituteListId.ToString(NumberFormatInfo.InvariantInfo);
                                    }
                                    // The contact's own list and list-let ids locate where the new
                                    // values are written. They come from the contact's XML
                                    // attributes, not from the deleted entry.
                                    int id = Convert.ToInt32(analogContacts[contactIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int connecttableID = Convert.ToInt32(analogContacts[contactIndex].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                    this.SetFieldValue("AU_RVRTPERSTYPE", revertType, id, connecttableID, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("AU_RVRTPERSID", revertId, id, connecttableID, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetReference("AU_RVRTPERS", revertId, revertType, id, connecttableID, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        // This block runs only when radioInfo.ad() and radioInfo.x() both return
                        // true. It turns off DU_UKPOTCFLG on digital contacts that no longer have
                        // any channel or one-touch item pointing at them.
                        if (this.radioInfo.ad() && this.radioInfo.x())
                        {
                            ArrayList digitalContactIds = new ArrayList();
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry entry = (ChannelEntry)entries.GetByIndex(i);
                                int listId = entry.ListId;
                                int listLetId = entry.ListLetId;
                                // Only deletions with no substitute are considered here. A channel
                                // with a substitute keeps its contact in use through the
                                // replacement.
                                if (entry.SubstituteListId == -1 && entry.SubstituteListLetId == -1)
                                {
                                    XmlNode personalityNode;
                                    // The CP_UKPPERS node is looked up using the deleted entry's
                                    // own ListId and ListLetId, with updates passed in. The
                                    // contact id is collected once, even when several deleted
                                    // channels share it.
                                    this.FindFieldNode("CP_UKPPERS", listId, listLetId, ref updates, out personalityNode);
                                    string typeId = personalityNode.Attributes["TypeID"].Value;
                                    string itemId = personalityNode.InnerText;
                                    if (typeId.Equals("DIGITAL_UCL_DLL_TYPE") && !digitalContactIds.Contains(itemId))
                                    {
                                        digitalContactIds.Add(itemId);
                                    }
                                }
                            }
                            for (int i = 0; i < digitalContactIds.Count; i++)
                            {
                                // The flag is addressed with list 0 and with the contact id as
                                // list-let. The same pair is used to read the flag here and to
                                // write it further down.
                                int flagListId = 0;
                                int contactId = Convert.ToInt32(digitalContactIds[i], NumberFormatInfo.InvariantInfo);
                                string oneTouchFlag;
                                this.GetFieldText("DU_UKPOTCFLG", 0, contactId, ref updates, out oneTouchFlag);
                                // Only contacts whose flag is currently "1" are examined. A
                                // contact whose flag is already something else needs no change.
                                if (oneTouchFlag.Equals("1"))
                                {
                                    bool unused = true;
                                    // The contact stays in use if any CP_UKPPERS node on a channel
                                    // that is not being deleted as a whole points at it.
                                    // Personality nodes on deleted channels are skipped before
                                    // their type and id are compared.
                                    List<XmlNode> personalities = this.nodeFinder.FindNodes(this.codeplugData, "CP_UKPPERS");
                                    for (int j = 0; j < personalities.Count; j++)
                                    {
                                        int channelId = Convert.ToInt32(personalities[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        if (entries[channelId] != null)
                                        {
                                            ChannelEntry deletedChannel = (ChannelEntry)entries[channelId];
                                            if (deletedChannel.FieldId.Equals("CNV_PER_CMP_TYPE") && deletedChannel.ListId == channelId && deletedChannel.ListLetId == -1)
                                            {
                                                continue;
                                            }
                                        }
                                        string typeId = personalities[j].Attributes["TypeID"].Value;
                                        string itemId = personalities[j].InnerText;
                                        if (typeId.Equals("DIGITAL_UCL_DLL_TYPE") && itemId.Equals(contactId.ToString(NumberFormatInfo.InvariantInfo)))
                                        {
                                            unused = false;
                                            break;
                                        }
                                    }
                                    // A contact not used by any surviving channel may still be the
                                    // target of a one-touch item. Each OTC_UCLITEM, looked up with
                                    // updates passed in, is compared by its TypeID and its text.
                                    if (unused)
                                    {
                                        List<XmlNode> oneTouchItems = this.nodeFinder.FindNodes(this.codeplugData, "OTC_UCLITEM");
                                        for (int j = 0; j < oneTouchItems.Count; j++)
                                        {
                                            int oneTouchId = Convert.ToInt32(oneTouchItems[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                            XmlNode oneTouchItem;
                                            this.FindFieldNode("OTC_UCLITEM", oneTouchId, -1, ref updates, out oneTouchItem);
                                            string typeId = oneTouchItem.Attributes["TypeID"].Value;
                                            if (typeId.Equals("DIGITAL_UCL_DLL_TYPE") && oneTouchItem.InnerText.Equals(contactId.ToString(NumberFormatInfo.InvariantInfo)))
                                            {
                                                unused = false;
                                                break;
                                            }
                                        }
                                    }
                                    // The flag is set to "0" only when both searches found no
                                    // reference to the contact, so it is cleared just for contacts
                                    // that nothing refers to any more.
                                    if (unused)
                                    {
                                        this.SetFieldValue("DU_UKPOTCFLG", "0", flagListId, contactId, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        // For each MDC system whose emergency setting is not marked
                        // Applicable="Disabled", the code checks whether any surviving channel
                        // still signals through that system. It then either disables the emergency
                        // setting or repairs the system's emergency channel.
                        XmlNodeList mdcSystems = this.codeplugData.DocumentElement.SelectNodes("//MDC_SYS_CMP_TYPE");
                        for (int mdcIndex = 0; mdcIndex < mdcSystems.Count; mdcIndex++)
                        {
                            int mdcId = Convert.ToInt32(mdcSystems[mdcIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            XmlNode emergencyNode;
                            this.FindFieldNode("MDCSYS_EMGCYATYPE", mdcId, -1, ref updates, out emergencyNode);
                            // The Applicable attribute is read from the emergency-type node found
                            // with updates passed in. A system that is already disabled is skipped
                            // entirely.
                            if (!emergencyNode.Attributes["Applicable"].Value.Equals("Disabled"))
                            {
                                // unreferenced stays true unless some channel that is not deleted
                                // has CP_TXSIGSYSITTYPE equal to MDC_SYS_CMP_TYPE and
                                // CP_TXSIGSYSITID equal to this system's id. Deleted channels are
                                // passed over by the continue below.
                                bool unreferenced = true;
                                XmlNodeList channelNodes = this.codeplugData.DocumentElement.SelectNodes("//CNV_PER_CMP_TYPE");
                                for (int channelIndex = 0; channelIndex < channelNodes.Count; channelIndex++)
                                {
                                    int channelId = Convert.ToInt32(channelNodes[channelIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    if (entries[channelId] != null)
                                    {
                                        ChannelEntry deletedChannel = (ChannelEntry)entries[channelId];
                                        if (deletedChannel.FieldId.Equals("CNV_PER_CMP_TYPE") && deletedChannel.ListId == channelId && deletedChannel.ListLetId == -1)
                                        {
                                            continue;
                                        }
                                    }
                                    string signalingType;
                                    string signalingId;
                                    this.GetFieldText("CP_TXSIGSYSITTYPE", channelId, -1, ref updates, out signalingType);
                                    this.GetFieldText("CP_TXSIGSYSITID", channelId, -1, ref updates, out signalingId);
                                    if (signalingType.Equals("MDC_SYS_CMP_TYPE") && signalingId.Equals(mdcId.ToString(NumberFormatInfo.InvariantInfo)))
                                    {
                                        unreferenced = false;
                                        break;
                                    }
                                }
                                // When no channel uses the system any more, the emergency type is
                                // set to STR_DISABLED and the field is marked
                                // Applicable="Disabled". This also keeps it out of the check at
                                // the top of this loop on later passes.
                                if (unreferenced)
                                {
                                    this.SetFieldValue("MDCSYS_EMGCYATYPE", "STR_DISABLED", mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetApplicable("MDCSYS_EMGCYATYPE", "Disabled", mdcId, -1, secondaryFlag, ref updates, ref scratchDocument);
                                }
                                else
                                {
                                    string emergencyType;
                                    this.GetFieldText("MDCSYS_EMGCYATYPE", mdcId, -1, ref updates, out emergencyType);
                                    // The emergency channel is examined only while the emergency
                                    // type is not STR_DISABLED. An id that is not among the
                                    // deleted entries leaves the setting unchanged.
                                    if (!emergencyType.Equals("STR_DISABLED"))
                                    {
                                        string emergencyChannelType;
                                        string emergencyChannelId;
                                        this.GetFieldText("MDCSYS_MDCEMGCYPERSTYPE", mdcId, -1, ref updates, out emergencyChannelType);
                                        this.GetFieldText("MDCSYS_MDCEMGCYPERSID", mdcId, -1, ref updates, out emergencyChannelId);
                                        bool emergencyChannelDeleted = false;
                                        // The emergency channel counts as deleted only when the
                                        // entry matches the stored type and id and has ListLetId
                                        // -1. A partial deletion of that channel leaves the
                                        // emergency channel as it is.
                                        if (entries[Convert.ToInt32(emergencyChannelId, NumberFormatInfo.InvariantInfo)] != null)
                                        {
                                            ChannelEntry emergencyEntry = (ChannelEntry)entries[Convert.ToInt32(emergencyChannelId, NumberFormatInfo.InvariantInfo)];
                                            if (emergencyEntry.FieldId.Equals(emergencyChannelType) && emergencyEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(emergencyChannelId) && emergencyEntry.ListLetId == -1)
                                            {
                                                emergencyChannelDeleted = true;
                                            }
                                            if (emergencyChannelDeleted)
                                            {
                                                // With no substitute, a new emergency channel is
                                                // picked from the dynamic range that
                                                // BuildDynamicRange computes for
                                                // MDCSYS_MDCEMGCYPERSID. rangeDocument starts null,
                                                // is filled by that call, and its RANGE element
                                                // lists the allowed channels as children named "ID"
                                                // plus the channel id.
                                                if (emergencyEntry.SubstituteListId == -1 && emergencyEntry.SubstituteListLetId == -1)
                                                {
                                                    XmlDocument rangeDocument = null;
                                                    this.BuildDynamicRange("MDCSYS_MDCEMGCYPERSID", mdcId, -1, false, ref rangeDocument, ref updates, null);
                                                    XmlNode range = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                                                    // allInRange stays true if every surviving channel
                                                    // with personality ANLGCONV appears in the range.
                                                    // Example: for channel 12, the check looks for a
                                                    // RANGE child named "ID12", and one absent child
                                                    // sets allInRange to false.
                                                    bool allInRange = true;
                                                    XmlNodeList candidateNodes = this.codeplugData.DocumentElement.SelectNodes("//CNV_PER_CMP_TYPE");
                                                    for (int candidateIndex = 0; candidateIndex < candidateNodes.Count; candidateIndex++)
                                                    {
                                                        int candidateId = Convert.ToInt32(candidateNodes[candidateIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                                        if (entries[candidateId] != null)
                                                        {
                                                            ChannelEntry deletedCandidate = (ChannelEntry)entries[candidateId];
                                                            if (deletedCandidate.FieldId.Equals("CNV_PER_CMP_TYPE") && deletedCandidate.ListId == candidateId && deletedCandidate.ListLetId == -1)
                                                            {
                                                                continue;
                                                            }
                                                        }
                                                        string personalityType;
                                                        this.GetFieldText("CP_PERSTYPE", candidateId, -1, ref updates, out personalityType);
                                                        if (personalityType.Equals("ANLGCONV") && range["ID" + candidateId.ToString(NumberFormatInfo.InvariantInfo)] == null)
                                                        {
                                                            allInRange = false;
                                                            break;
                                                        }
                                                    }
                                                    if (allInRange)
                                                    {
                                                        // When every surviving analog channel is in the
                                                        // range, the id "65535" and the type "SELECTED" are
                                                        // written to the id, the type and the combined
                                                        // reference.
                                                        this.SetFieldValue("MDCSYS_MDCEMGCYPERSID", "65535", mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                        this.SetFieldValue("MDCSYS_MDCEMGCYPERSTYPE", "SELECTED", mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                        this.SetReference("MDCSYS_MDCEMGCYPERS", "65535", "SELECTED", mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                        // This continue skips to the next MDC system,
                                                        // because the candidate loop has already closed. The
                                                        // first-in-range search and the error below are not
                                                        // reached.
                                                        continue;
                                                    }
                                                    bool replaced = false;
                                                    for (int rangeIndex = 0; rangeIndex < range.ChildNodes.Count; rangeIndex++)
                                                    {
                                                        // Each RANGE child name has its two-character prefix
                                                        // stripped to get the channel id. For example,
                                                        // "ID12" becomes Substring(2, 2), which is "12",
                                                        // parsed as 12.
                                                        string rangeName = range.ChildNodes[rangeIndex].Name;
                                                        int rangeChannelId = Convert.ToInt32(rangeName.Substring(2, rangeName.Length - 2), NumberFormatInfo.InvariantInfo);
                                                        bool rangeChannelDeleted = false;
                                                        if (entries[rangeChannelId] != null)
                                                        {
                                                            ChannelEntry rangeEntry = (ChannelEntry)entries[rangeChannelId];
                                                            rangeChannelDeleted = rangeEntry.FieldId.Equals("CNV_PER_CMP_TYPE") && rangeEntry.ListId == rangeChannelId && rangeEntry.ListLetId == -1;
                                                        }
                                                        // The first range channel in document order that is
                                                        // not being deleted as a whole becomes the new
                                                        // emergency channel, typed CNV_PER_CMP_TYPE, and the
                                                        // search stops there.
                                                        if (!rangeChannelDeleted)
                                                        {
                                                            replaced = true;
                                                            this.SetFieldValue("MDCSYS_MDCEMGCYPERSID", rangeChannelId.ToString(NumberFormatInfo.InvariantInfo), mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                            this.SetFieldValue("MDCSYS_MDCEMGCYPERSTYPE", "CNV_PER_CMP_TYPE", mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                            this.SetReference("MDCSYS_MDCEMGCYPERS", rangeChannelId.ToString(NumberFormatInfo.InvariantInfo), "CNV_PER_CMP_TYPE", mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                            break;
                                                        }
                                                    }
                                                    // A successful replacement moves on to the next MDC
                                                    // system. When every channel in the range is itself
                                                    // being deleted, nothing is written and error 1086
                                                    // is thrown.
                                                    if (replaced)
                                                    {
                                                        continue;
                                                    }
                                                    throw ErrorFactory.Create(1086u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                                }
                                                // When a substitute was chosen for the deleted
                                                // emergency channel, its replacement id SubstituteListId is used
                                                // directly.
                                                string newType = emergencyEntry.FieldId;
                                                string newId = emergencyEntry.SubstituteListId.ToString(NumberFormatInfo.InvariantInfo);
                                                this.SetFieldValue("MDCSYS_MDCEMGCYPERSID", newId, mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                this.SetFieldValue("MDCSYS_MDCEMGCYPERSTYPE", newType, mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                                this.SetReference("MDCSYS_MDCEMGCYPERS", newId, newType, mdcId, -1, primaryFlag, ref updates, ref scratchDocument);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // With the MDC work done, emergency revert channels are checked again
                        // using the same entries, relatedLists, updates and scratchDocument, so it
                        // can take the changes staged above into account.
                        this.RevalidateEmergencyRevertChannels(primaryFlag, secondaryFlag, ref updates, ref scratchDocument, relatedLists, entries);
                        // Accessory data revert channels follow the same whole-channel match. Here
                        // the TypeID attribute and the text of ACCY_DATARVTCHNL give the type and
                        // id to compare with each deleted entry.
                        List<XmlNode> accessoryChannels = this.nodeFinder.FindNodes(this.codeplugData, "ACCY_DATARVTCHNL");
                        for (int accessoryIndex = 0; accessoryIndex < accessoryChannels.Count; accessoryIndex++)
                        {
                            XmlNode accessoryNode = accessoryChannels[accessoryIndex];
                            string accessoryTypeId = accessoryNode.Attributes["TypeID"].Value;
                            string accessoryItemId = accessoryNode.InnerText;
                            if (entries[Convert.ToInt32(accessoryItemId, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry accessoryEntry = (ChannelEntry)entries[Convert.ToInt32(accessoryItemId, NumberFormatInfo.InvariantInfo)];
                                if (accessoryEntry.FieldId.Equals(accessoryTypeId) && accessoryEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(accessoryItemId) && accessoryEntry.ListLetId == -1)
                                {
                                    string newType;
                                    string newId;
                                    // Accessory revert channels use the defaults when there is no
                                    // substitute, otherwise the replacement id SubstituteListId.
                                    if (accessoryEntry.SubstituteListId == -1 && accessoryEntry.SubstituteListLetId == -1)
                                    {
                                        this.fieldTables.GetDefault("ACCY_DATARVTCHNLTYPE", out newType);
                                        this.fieldTables.GetDefault("ACCY_DATARVTCHNLID", out newId);
                                    }
                                    else
                                    {
                                        newType = accessoryEntry.FieldId;
                                        newId = accessoryEntry.SubstituteListId.ToString(NumberFormatInfo.InvariantInfo);
                                    }
                                    int listId = Convert.ToInt32(accessoryNode.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    this.SetFieldValue("ACCY_DATARVTCHNLTYPE", newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("ACCY_DATARVTCHNLID", newId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetReference("ACCY_DATARVTCHNL", newId, newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        // Telemetry items are checked only when the primary version is at least
                        // "0900", or the secondary version is at least "0200", or
                        // IsNextGeneration() returns true.
                        if (this.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0900") || this.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0200") || this.radioInfo.IsNextGeneration())
                        {
                            XmlNodeList telemetryItems = this.codeplugData.SelectNodes("//TEL_OTTRPIT");
                            for (int telemetryIndex = 0; telemetryIndex < telemetryItems.Count; telemetryIndex++)
                            {
                                XmlNode telemetryNode = telemetryItems[telemetryIndex];
                                string telemetryTypeId = telemetryNode.Attributes["TypeID"].Value;
                                string telemetryItemId = telemetryNode.InnerText;
                                if (entries[Convert.ToInt32(telemetryItemId, NumberFormatInfo.InvariantInfo)] != null)
                                {
                                    ChannelEntry telemetryEntry = (ChannelEntry)entries[Convert.ToInt32(telemetryItemId, NumberFormatInfo.InvariantInfo)];
                                    // A telemetry item is rewritten only when its TypeID, its id
                                    // text and whole-channel ListLetId -1 all match the deleted
                                    // entry. The new pair comes from the TEL_OTTRPIT defaults or
                                    // from the substitute ListId.
                                    if (telemetryEntry.FieldId.Equals(telemetryTypeId) && telemetryEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(telemetryItemId) && telemetryEntry.ListLetId == -1)
                                    {
                                        string newType;
                                        string newId;
                                        if (telemetryEntry.SubstituteListId == -1 && telemetryEntry.SubstituteListLetId == -1)
                                        {
                                            this.fieldTables.GetDefault("TEL_OTTRPITTYPE", out newType);
                                            this.fieldTables.GetDefault("TEL_OTTRPITID", out newId);
                                        }
                                        else
                                        {
                                            newType = telemetryEntry.FieldId;
                                            newId = telemetryEntry.SubstituteListId.ToString(NumberFormatInfo.InvariantInfo);
                                        }
                                        int listId = Convert.ToInt32(telemetryNode.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        this.SetFieldValue("TEL_OTTRPITTYPE", newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("TEL_OTTRPITID", newId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetReference("TEL_OTTRPIT", newId, newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        // parentNode starts null and goes by ref together with -1, -1 to the GPS
                        // revert check. That helper is given the full entries list and the shared
                        // update state.
                        XmlNode parentNode = null;
                        this.RevalidateGpsRevertChannels(ref parentNode, -1, -1, entries, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                        // MDC revert channels are synced only when
                        // GetRadioFeatures().IsLegacyPlatform() returns true. This call takes
                        // updates without ref, so it cannot replace the caller's document.
                        if (this.GetRadioFeatures().IsLegacyPlatform())
                        {
                            this.SyncMdcRevertChannels(entries, relatedLists, updates);
                        }
                        break;
                    }
                // Deleting zones runs two passes. The first sums the members of all deleted zones
                // into one removed count for CNV_PER_CMP_TYPE. The second queues every member
                // channel as a related deletion.
                case "ZN_PER_ASGN_DLT_TYPE":
                    {
                        int memberTotal = 0;
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            int zoneId = item.ListId;
                            XmlNode zoneNode;
                            // A zone id with no list node in the codeplug adds nothing to the
                            // total and is also skipped in the second pass.
                            this.GetListNode("ZN_PER_ASGN_DLT_TYPE", zoneId, -1, out zoneNode);
                            if (zoneNode != null)
                            {
                                XmlNodeList zoneMembers = zoneNode.SelectNodes("ZN_PER_ASGN_DLL_TYPE");
                                memberTotal += zoneMembers.Count;
                            }
                        }
                        // Example: deleting zones of 3 and 5 members records 8 against
                        // CNV_PER_CMP_TYPE with list -1. The total is cast to ushort, so it
                        // assumes fewer than 65536 members in all.
                        this.RecordRemovedCount("CNV_PER_CMP_TYPE", -1, false, (ushort)memberTotal);
                        for (int k = 0; k < entries.Count; k++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(k);
                            int zoneId = item.ListId;
                            XmlNode zoneNode;
                            this.GetListNode("ZN_PER_ASGN_DLT_TYPE", zoneId, -1, out zoneNode);
                            if (zoneNode != null)
                            {
                                XmlNodeList zoneMembers = zoneNode.SelectNodes("ZN_PER_ASGN_DLL_TYPE");
                                for (int l = 0; l < zoneMembers.Count; l++)
                                {
                                    XmlNode typeNode = zoneMembers[l].SelectSingleNode("ZP_PERSITTYPE");
                                    XmlNode idNode = zoneMembers[l].SelectSingleNode("ZP_PERSITID");
                                    if (typeNode != null && idNode != null)
                                    {
                                        // Zones here may hold only CNV_PER_CMP_TYPE members. Any
                                        // other type throws error 1064 with a message such as
                                        // "Channel type is not CNV_PER_CMP_TYPE: " followed by
                                        // that type.
                                        if (!typeNode.InnerText.Equals("CNV_PER_CMP_TYPE"))
                                        {
                                            CCustomException typeError = ErrorFactory.Create(1064u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                            string message = string.Format("Channel type is not CNV_PER_CMP_TYPE: {0}", typeNode.InnerText);
                                            typeError.AddErrorMessage(message);
                                            throw typeError;
                                        }
                                        // The member id text is parsed with invariant culture, and
                                        // the channel is queued as a whole-channel deletion with
                                        // list-let -1.
                                        int channelId = Convert.ToInt32(idNode.InnerText, NumberFormatInfo.InvariantInfo);
                                        // Each member channel is removed together with its zone,
                                        // carrying over the zone entry's substitute ids.
                                        this.AddRelatedDeletion(relatedLists, typeNode.InnerText, channelId, -1, item.SubstituteListId, item.SubstituteListLetId);
                                    }
                                    else
                                    {
                                        // A zone member with no ZP_PERSITTYPE node or no
                                        // ZP_PERSITID node throws error 1042.
                                        throw ErrorFactory.Create(1042u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Deleting MDC systems resets the transmit and receive signaling references on
                // channels to their defaults, then re-picks the MDC system of each analog contact
                // that used a deleted one.
                case "MDC_SYS_CMP_TYPE":
                    {
                        List<XmlNode> channels = this.nodeFinder.FindNodes(this.codeplugData, "CNV_PER_CMP_TYPE");
                        for (int i = 0; i < channels.Count; i++)
                        {
                            XmlNode txTypeNode = channels[i].SelectSingleNode("CP_TXSIGSYSITTYPE");
                            XmlNode txIdNode = channels[i].SelectSingleNode("CP_TXSIGSYSITID");
                            // Every channel must have both transmit signaling fields. A channel
                            // lacking either throws error 1042 before any change to that channel
                            // is staged.
                            if (txTypeNode == null || txIdNode == null)
                            {
                                throw ErrorFactory.Create(1042u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                            }
                            if (entries[Convert.ToInt32(txIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry txEntry = (ChannelEntry)entries[Convert.ToInt32(txIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                if (txEntry.FieldId.Equals(txTypeNode.InnerText) && txEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(txIdNode.InnerText) && txEntry.ListLetId == -1)
                                {
                                    int listId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    string txType;
                                    string txId;
                                    this.fieldTables.GetDefault("CP_TXSIGSYSITTYPE", out txType);
                                    this.fieldTables.GetDefault("CP_TXSIGSYSITID", out txId);
                                    // In this case the combined reference is written before the
                                    // type and id fields. Several other blocks write the fields
                                    // first and the reference last.
                                    this.SetReference("CP_TXSIGSYSIT", txId, txType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_TXSIGSYSITTYPE", txType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_TXSIGSYSITID", txId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                            // The receive signaling pair is processed only when the field table
                            // defines both fields. When neither or just one is defined, the
                            // receive side is skipped for every channel.
                            if (this.fieldTables.IsDefined("CP_RXSIGSYSITTYPE") && this.fieldTables.IsDefined("CP_RXSIGSYSITID"))
                            {
                                XmlNode rxTypeNode = channels[i].SelectSingleNode("CP_RXSIGSYSITTYPE");
                                XmlNode rxIdNode = channels[i].SelectSingleNode("CP_RXSIGSYSITID");
                                // Once both fields are defined, a channel lacking either node
                                // throws error 1042, with a message naming both fields.
                                if (rxTypeNode == null || rxIdNode == null)
                                {
                                    CCustomException rxFieldError = ErrorFactory.Create(1042u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                    string message = "Fields are not found: CP_RXSIGSYSITTYPE or CP_RXSIGSYSITID, or neither.";
                                    rxFieldError.AddErrorMessage(message);
                                    throw rxFieldError;
                                }
                                if (entries[Convert.ToInt32(rxIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                                {
                                    ChannelEntry rxEntry = (ChannelEntry)entries[Convert.ToInt32(rxIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                    if (rxEntry.FieldId.Equals(rxTypeNode.InnerText) && rxEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(rxIdNode.InnerText) && rxEntry.ListLetId == -1)
                                    {
                                        int listId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        string rxType;
                                        string rxId;
                                        this.fieldTables.GetDefault("CP_RXSIGSYSITTYPE", out rxType);
                                        this.fieldTables.GetDefault("CP_RXSIGSYSITID", out rxId);
                                        this.SetReference("CP_RXSIGSYSIT", rxId, rxType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("CP_RXSIGSYSITTYPE", rxType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("CP_RXSIGSYSITID", rxId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        List<XmlNode> analogContacts = this.nodeFinder.FindNodes(this.codeplugData, "ANALOG_UCL_DLL_TYPE");
                        for (int i = 0; i < analogContacts.Count; i++)
                        {
                            XmlNode systemTypeNode = analogContacts[i].SelectSingleNode("AU_MDCSYSTYPE");
                            XmlNode systemIdNode = analogContacts[i].SelectSingleNode("AU_MDCSYSID");
                            if (systemTypeNode == null || systemIdNode == null)
                            {
                                throw ErrorFactory.Create(1042u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                            }
                            if (entries[Convert.ToInt32(systemIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry systemEntry = (ChannelEntry)entries[Convert.ToInt32(systemIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                if (systemEntry.FieldId.Equals(systemTypeNode.InnerText) && systemEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(systemIdNode.InnerText) && systemEntry.ListLetId == -1)
                                {
                                    int listId = Convert.ToInt32(analogContacts[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int listLetId = Convert.ToInt32(analogContacts[i].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                    string newType;
                                    string newId;
                                    // ChooseMdcSystem picks the replacement type and id for this
                                    // contact, given the contact's ids, the staged updates and
                                    // relatedLists. No defaults are read here.
                                    this.ChooseMdcSystem(listId, listLetId, out newType, out newId, ref updates, relatedLists);
                                    this.SetFieldValue("AU_MDCSYSID", newId, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("AU_MDCSYSTYPE", newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetReference("AU_MDCSYS", newId, newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        // Status and message groups are synced only when IsLegacyPlatform()
                        // returns true and ag() returns true. Two StatusGroupFilter instances, one
                        // for status lists and one for message lists, are added before Sync runs
                        // over the deleted systems.
                        if (this.GetRadioFeatures().IsLegacyPlatform() && this.GetRadioFeatures().ag())
                        {
                            MdcSystemSync systemSync = new MdcSystemSync(this, "MDC_SYS_CMP_TYPE");
                            StatusGroupFilter groupFilter = new StatusGroupFilter("MDCSTSLST_MDCSYSASITEM", ModeKind.Secondary, "APP_PARTITION/MDC_STATUS_CMP_TYPE_GRP");
                            systemSync.AddFilter(groupFilter);
                            groupFilter = new StatusGroupFilter("MDCMSGLST_MDCSYSASITEM", ModeKind.Secondary, "APP_PARTITION/MDC_MESSAGE_CMP_TYPE_GRP");
                            systemSync.AddFilter(groupFilter);
                            systemSync.Sync(entries, relatedLists, updates);
                        }
                        break;
                    }
                // Deleting digital emergency systems looks at every channel's CP_EMSYSIT type and
                // id as read with updates passed in. A deleted system's substitute ids are never
                // used in this block.
                case "DIGITAL_ESS_CMP_TYPE":
                    {
                        List<XmlNode> channels = this.nodeFinder.FindNodes(this.codeplugData, "CNV_PER_CMP_TYPE");
                        for (int i = 0; i < channels.Count; i++)
                        {
                            int channelId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            string emergencyId;
                            string emergencyType;
                            // The id and type are read through GetFieldText with updates passed
                            // in. A staged id that is not numeric would throw when it is parsed
                            // below.
                            this.GetFieldText("CP_EMSYSITID", channelId, -1, ref updates, out emergencyId);
                            this.GetFieldText("CP_EMSYSITTYPE", channelId, -1, ref updates, out emergencyType);
                            // A channel's emergency system is reset to defaults only when the
                            // exact deleted system, with matching type and id and ListLetId == -1, is
                            // referenced.
                            if (entries[Convert.ToInt32(emergencyId, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry emergencyEntry = (ChannelEntry)entries[Convert.ToInt32(emergencyId, NumberFormatInfo.InvariantInfo)];
                                if (emergencyEntry.FieldId.Equals(emergencyType) && emergencyEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(emergencyId) && emergencyEntry.ListLetId == -1)
                                {
                                    int listId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    string newType;
                                    string newId;
                                    this.fieldTables.GetDefault("CP_EMSYSITTYPE", out newType);
                                    this.fieldTables.GetDefault("CP_EMSYSITID", out newId);
                                    this.SetReference("CP_EMSYSIT", newId, newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_EMSYSITTYPE", newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_EMSYSITID", newId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        break;
                    }
                // Deleting quick text messages clears one-touch calls that send them, and
                // telemetry lists that point at them. One-touch calls are read at list-let -1
                // throughout.
                case "QCK_TXT_MSG_DLL_TYPE":
                    {
                        List<XmlNode> oneTouchCalls = this.nodeFinder.FindNodes(this.codeplugData, "ONE_TCH_CALL_CMP_TYPE");
                        for (int i = 0; i < oneTouchCalls.Count; i++)
                        {
                            int listId = Convert.ToInt32(oneTouchCalls[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            int listLetId = -1;
                            string messageType;
                            string messageId;
                            this.GetFieldText("OTC_TXTMSGITEMTYPE", listId, -1, ref updates, out messageType);
                            this.GetFieldText("OTC_TXTMSGITEMID", listId, -1, ref updates, out messageId);
                            // The entry lookup and the message type check both have to pass. A
                            // one-touch call whose message field points at some other type is left
                            // alone even if the id matches a deleted message.
                            if (entries[Convert.ToInt32(messageId, NumberFormatInfo.InvariantInfo)] != null && messageType.Equals("QCK_TXT_MSG_DLL_TYPE"))
                            {
                                ChannelEntry messageEntry = (ChannelEntry)entries[Convert.ToInt32(messageId, NumberFormatInfo.InvariantInfo)];
                                // Quick text messages are matched with ListId == 0 and ListLetId equal to the
                                // referenced id. Messages are list-let items of list 0, unlike the
                                // channel-style entries matched on ListId with ListLetId == -1.
                                if (messageEntry.FieldId.Equals(messageType) && messageEntry.ListId == 0 && messageEntry.ListLetId == Convert.ToInt32(messageId, NumberFormatInfo.InvariantInfo))
                                {
                                    XmlNode contactNode;
                                    // The call's contact is examined because, once its text
                                    // message is gone, a contact whose features are all within the
                                    // group-style mask is cleared to "NONE" with id "0".
                                    this.FindFieldNode("OTC_UCLITEM", listId, listLetId, ref updates, out contactNode);
                                    string contactType = contactNode.Attributes["TypeID"].Value;
                                    string contactId = contactNode.InnerText;
                                    if (contactType.Equals("DIGITAL_UCL_DLL_TYPE"))
                                    {
                                        FeatureFlags digitalFlags = this.GetCallFeatures(CallNodeType.Digital, 0, Convert.ToInt32(contactId, NumberFormatInfo.InvariantInfo), updates);
                                        // The test passes when the contact has no feature bit
                                        // outside the mask. Example: Selective|Scan ANDed with the
                                        // mask gives Selective|Scan, so the contact is cleared.
                                        // Selective|General gives Selective, so it is kept. No
                                        // flags at all also passes.
                                        if ((digitalFlags & (FeatureFlags.AllUnit | FeatureFlags.Selective | FeatureFlags.Scan | FeatureFlags.SCTFunction | FeatureFlags.SCTTalkGroup | FeatureFlags.WindowsGroup)) == digitalFlags)
                                        {
                                            this.SetReference("OTC_UCLITEM", "0", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            this.SetFieldValue("OTC_UCLITEMTYPE", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            this.SetFieldValue("OTC_UCLITEMID", "0", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        }
                                    }
                                    else if (contactType.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                    {
                                        // Capacity Plus contacts get the same mask test as digital
                                        // contacts. Only the node type passed to GetCallFeatures
                                        // differs.
                                        FeatureFlags capacityFlags = this.GetCallFeatures(CallNodeType.CapacityPlus, 0, Convert.ToInt32(contactId, NumberFormatInfo.InvariantInfo), updates);
                                        if ((capacityFlags & (FeatureFlags.AllUnit | FeatureFlags.Selective | FeatureFlags.Scan | FeatureFlags.SCTFunction | FeatureFlags.SCTTalkGroup | FeatureFlags.WindowsGroup)) == capacityFlags)
                                        {
                                            this.SetReference("OTC_UCLITEM", "0", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            this.SetFieldValue("OTC_UCLITEMTYPE", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            this.SetFieldValue("OTC_UCLITEMID", "0", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        }
                                    }
                                    // The call type is checked after any contact change above. The
                                    // contact node is therefore read again, so a contact just
                                    // cleared to "NONE" is seen here.
                                    string callType;
                                    this.GetFieldText("OTC_CALLTYPE", listId, listLetId, ref updates, out callType);
                                    if (callType.Equals("QUICKTXT"))
                                    {
                                        XmlNode callContactNode;
                                        this.FindFieldNode("OTC_UCLITEM", listId, listLetId, ref updates, out callContactNode);
                                        if (callContactNode.Attributes["TypeID"].Value.Equals("DIGITAL_UCL_DLL_TYPE") || callContactNode.Attributes["TypeID"].Value.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                        {
                                            string callContactId = callContactNode.InnerText;
                                            FeatureFlags callFlags = FeatureFlags.None;
                                            if (callContactNode.Attributes["TypeID"].Value.Equals("DIGITAL_UCL_DLL_TYPE"))
                                            {
                                                callFlags = this.GetCallFeatures(CallNodeType.Digital, 0, Convert.ToInt32(callContactId, NumberFormatInfo.InvariantInfo), updates);
                                            }
                                            else if (callContactNode.Attributes["TypeID"].Value.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                            {
                                                callFlags = this.GetCallFeatures(CallNodeType.CapacityPlus, 0, Convert.ToInt32(callContactId, NumberFormatInfo.InvariantInfo), updates);
                                            }
                                            // This mask also includes Priority. A contact whose
                                            // flags stay within it switches the call to "GRPCALL".
                                            // Flags exactly equal to General switch it to
                                            // "PRICALL". Any other mix leaves the call type
                                            // unchanged.
                                            if ((callFlags & (FeatureFlags.Priority | FeatureFlags.AllUnit | FeatureFlags.Selective | FeatureFlags.Scan | FeatureFlags.SCTFunction | FeatureFlags.SCTTalkGroup | FeatureFlags.WindowsGroup)) == callFlags)
                                            {
                                                this.SetFieldValue("OTC_CALLTYPE", "GRPCALL", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            }
                                            else if (callFlags == FeatureFlags.General)
                                            {
                                                this.SetFieldValue("OTC_CALLTYPE", "PRICALL", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            }
                                        }
                                        else if (callContactNode.Attributes["TypeID"].Value.Equals("NONE"))
                                        {
                                            // A call left with no contact, TypeID "NONE", has its
                                            // QUICKTXT call type changed to "GRPCALL".
                                            this.SetFieldValue("OTC_CALLTYPE", "GRPCALL", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        }
                                    }
                                    string defaultType;
                                    bool isDynamic;
                                    XmlDocument rangeDocument;
                                    // The value written for "NONE" is read from the field
                                    // definition's RANGE, not hard-coded. It is the CP attribute
                                    // of the RANGE element's NONE child, and the same value goes
                                    // into the reference and into the id field.
                                    this.fieldTables.GetFieldDefinition("OTC_TXTMSGITEMTYPE", out defaultType, out isDynamic, out rangeDocument);
                                    XmlNode range = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                                    string noneValue = range.SelectSingleNode("NONE").Attributes["CP"].Value;
                                    this.SetReference("OTC_TXTMSGITEM", noneValue, "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("OTC_TXTMSGITEMTYPE", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("OTC_TXTMSGITEMID", noneValue, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        // Telemetry lists are matched on the message type, ListId 0 and a list-let
                        // id equal to the stored id, and then reset to the TEL_QTXTMSGITEM
                        // defaults. No substitute is applied here.
                        List<XmlNode> telemetryLists = this.nodeFinder.FindNodes(this.codeplugData, "TEL_CMP_TYPE");
                        for (int i = 0; i < telemetryLists.Count; i++)
                        {
                            int listId = Convert.ToInt32(telemetryLists[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            int listLetId = -1;
                            string messageId;
                            this.GetFieldText("TEL_QTXTMSGITEMID", listId, -1, ref updates, out messageId);
                            if (entries[Convert.ToInt32(messageId, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry messageEntry = (ChannelEntry)entries[Convert.ToInt32(messageId, NumberFormatInfo.InvariantInfo)];
                                if (messageEntry.FieldId.Equals("QCK_TXT_MSG_DLL_TYPE") && messageEntry.ListId == 0 && messageEntry.ListLetId.ToString(NumberFormatInfo.InvariantInfo).Equals(messageId))
                                {
                                    string newType;
                                    string newId;
                                    this.fieldTables.GetDefault("TEL_QTXTMSGITEMTYPE", out newType);
                                    this.fieldTables.GetDefault("TEL_QTXTMSGITEMID", out newId);
                                    this.SetReference("TEL_QTXTMSGITEM", newId, newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("TEL_QTXTMSGITEMTYPE", newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("TEL_QTXTMSGITEMID", newId, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        break;
                    }
                case "qqq":
                    {
                        // Type "qqq" always throws error 1063, with the message "No dependency
                        // handling on Type qqq." added to the exception.
                        CCustomException unhandledError = ErrorFactory.Create(1063u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                        string message = string.Format("No dependency handling on Type {0}.", key);
                        unhandledError.AddErrorMessage(message);
                        throw unhandledError;
                    }
                // Deleting scan list members resets the first or second priority member of the
                // owning scan list. The owning list is the entry's ListId, and the member being
                // matched is its ListLetId.
                case "SCAN_PER_DLL_TYPE":
                    {
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            int listId = item.ListId;
                            int listLetId = item.ListLetId;
                            XmlNode priority1IdNode;
                            XmlNode priority1TypeNode;
                            XmlNode priority2IdNode;
                            XmlNode priority2TypeNode;
                            // All four priority nodes are looked up on the entry's own scan list
                            // at list-let -1 and are used without null checks. A scan list lacking
                            // any of them would fail on InnerText.
                            this.GetListNode("SP_PR1MEMID", listId, -1, out priority1IdNode);
                            this.GetListNode("SP_PR1MEMTYPE", listId, -1, out priority1TypeNode);
                            this.GetListNode("SP_PR2MEMID", listId, -1, out priority2IdNode);
                            this.GetListNode("SP_PR2MEMTYPE", listId, -1, out priority2TypeNode);
                            // Priority 2 is tested only when priority 1 does not match. If both
                            // slots point at the same deleted member, only slot 1 is rewritten in
                            // this pass.
                            if (priority1IdNode.InnerText.Equals(listLetId.ToString(NumberFormatInfo.InvariantInfo)) && priority1TypeNode.InnerText.Equals(key))
                            {
                                int scanListId = Convert.ToInt32(priority1IdNode.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                int scanListLetId = -1;
                                string newType;
                                string newId;
                                if (item.SubstituteListId == -1 && item.SubstituteListLetId == -1)
                                {
                                    this.fieldTables.GetDefault("SP_PR1MEMTYPE", out newType);
                                    this.fieldTables.GetDefault("SP_PR1MEMID", out newId);
                                }
                                else
                                {
                                    newType = item.FieldId;
                                    // Priority members are list-let items, so the replacement id
                                    // is SubstituteListLetId, not SubstituteListId as used for
                                    // whole channels.
                                    newId = item.SubstituteListLetId.ToString(NumberFormatInfo.InvariantInfo);
                                }
                                this.SetFieldValue("SP_PR1MEMTYPE", newType, scanListId, scanListLetId, primaryFlag, ref updates, ref scratchDocument);
                                this.SetFieldValue("SP_PR1MEMID", newId, scanListId, scanListLetId, primaryFlag, ref updates, ref scratchDocument);
                                this.SetReference("SP_PR1MEM", newId, newType, scanListId, scanListLetId, primaryFlag, ref updates, ref scratchDocument);
                            }
                            else
                            {
                                if (priority2IdNode.InnerText.Equals(listLetId.ToString(NumberFormatInfo.InvariantInfo)) && priority2TypeNode.InnerText.Equals(key))
                                {
                                    int scanListId = Convert.ToInt32(priority2IdNode.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int scanListLetId = -1;
                                    string newType;
                                    string newId;
                                    if (item.SubstituteListId == -1 && item.SubstituteListLetId == -1)
                                    {
                                        this.fieldTables.GetDefault("SP_PR2MEMTYPE", out newType);
                                        this.fieldTables.GetDefault("SP_PR2MEMID", out newId);
                                    }
                                    else
                                    {
                                        newType = item.FieldId;
                                        newId = item.SubstituteListLetId.ToString(NumberFormatInfo.InvariantInfo);
                                    }
                                    this.SetFieldValue("SP_PR2MEMTYPE", newType, scanListId, scanListLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("SP_PR2MEMID", newId, scanListId, scanListLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetReference("SP_PR2MEM", newId, newType, scanListId, scanListLetId, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        break;
                    }
                case "SCAN_PER_DLT_TYPE":
                    {
                        // The XPath branch runs unless the primary version matches "0400", or it
                        // is at least "0700" with model variant "Reskin". Those configurations use
                        // the field-based branch below.
                        if (!this.radioInfo.MatchesVersion(ConfigKeys.ChannelAttributeKind.Primary, "0400") && (!this.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0700") || !this.radioInfo.GetModelVariant().Equals("Reskin")))
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            string xpath = "";
                            XmlNodeList xmlNodeList = null;
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                                string scanListId = item.ListId.ToString(NumberFormatInfo.InvariantInfo);
                                // The builder is cleared before each XPath, so each query is built
                                // from scratch for every deleted scan list id.
                                stringBuilder.Remove(0, stringBuilder.Length);
                                stringBuilder.Append("//");
                                stringBuilder.Append("CNV_PER_CMP_TYPE");
                                stringBuilder.Append("[(CP_PERSTYPE");
                                stringBuilder.Append("=\"DGTLCONV12PT5\"");
                                stringBuilder.Append(" or CP_PERSTYPE=");
                                stringBuilder.Append("\"DGTLCONV6PT25\")");
                                stringBuilder.Append(" and ");
                                stringBuilder.Append("CP_SCNROAMLISTIT[@TypeID");
                                stringBuilder.Append("=\"SCAN_PER_DLH_TYPE");
                                stringBuilder.Append("\" and .");
                                stringBuilder.Append("=\"" + scanListId + "\"]");
                                stringBuilder.Append("]");
                                // Example for scan list 5:
                                // //CNV_PER_CMP_TYPE[(CP_PERSTYPE="DGTLCONV12PT5" or
                                // CP_PERSTYPE="DGTLCONV6PT25") and
                                // CP_SCNROAMLISTIT[@TypeID="SCAN_PER_DLH_TYPE" and .="5"]]. It
                                // selects digital channels whose roam-list item points at that
                                // list.
                                xpath = stringBuilder.ToString();
                                xmlNodeList = this.codeplugData.SelectNodes(xpath);
                                for (int j = 0; j < xmlNodeList.Count; j++)
                                {
                                    int listId = Convert.ToInt32(xmlNodeList[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    // Each matching channel node is passed in directly and its
                                    // roam-list reference is set to "0" with type "NONE". No
                                    // defaults or substitutes are used in this branch.
                                    this.SetReference(xmlNodeList[j], "CP_SCNROAMLISTIT", "0", "NONE", listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                                stringBuilder.Remove(0, stringBuilder.Length);
                                stringBuilder.Append("//");
                                stringBuilder.Append("CNV_PER_CMP_TYPE");
                                stringBuilder.Append("[CP_PERSTYPE");
                                stringBuilder.Append("=\"ANLGCONV\"");
                                stringBuilder.Append(" and ");
                                stringBuilder.Append("CP_SCANPERSLISTIT[@TypeID");
                                stringBuilder.Append("=\"SCAN_PER_DLH_TYPE");
                                stringBuilder.Append("\" and .");
                                stringBuilder.Append("=\"" + scanListId + "\"]");
                                stringBuilder.Append("]");
                                xpath = stringBuilder.ToString();
                                // The second and third queries differ from the first only in the
                                // personality type, ANLGCONV and then SELECT5, and in using
                                // CP_SCANPERSLISTIT. Both reset that scan reference to "0" and
                                // "NONE".
                                xmlNodeList = this.codeplugData.SelectNodes(xpath);
                                for (int j = 0; j < xmlNodeList.Count; j++)
                                {
                                    int listId = Convert.ToInt32(xmlNodeList[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    this.SetReference(xmlNodeList[j], "CP_SCANPERSLISTIT", "0", "NONE", listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                                stringBuilder.Remove(0, stringBuilder.Length);
                                stringBuilder.Append("//");
                                stringBuilder.Append("CNV_PER_CMP_TYPE");
                                stringBuilder.Append("[CP_PERSTYPE");
                                stringBuilder.Append("=\"SELECT5\"");
                                stringBuilder.Append(" and ");
                                stringBuilder.Append("CP_SCANPERSLISTIT[@TypeID");
                                stringBuilder.Append("=\"SCAN_PER_DLH_TYPE");
                                stringBuilder.Append("\" and .");
                                stringBuilder.Append("=\"" + scanListId + "\"]");
                                stringBuilder.Append("]");
                                xpath = stringBuilder.ToString();
                                xmlNodeList = this.codeplugData.SelectNodes(xpath);
                                for (int j = 0; j < xmlNodeList.Count; j++)
                                {
                                    int listId = Convert.ToInt32(xmlNodeList[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    this.SetReference(xmlNodeList[j], "CP_SCANPERSLISTIT", "0", "NONE", listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        else
                        {
                            // This branch reads the split CP_SCANPERSLISTITID and
                            // CP_SCANPERSLISTITTYPE fields on every channel, and both nodes must
                            // exist.
                            List<XmlNode> channels = this.nodeFinder.FindNodes(this.codeplugData, "CNV_PER_CMP_TYPE");
                            for (int i = 0; i < channels.Count; i++)
                            {
                                XmlNode scanIdNode = channels[i]["CP_SCANPERSLISTITID"];
                                XmlNode scanTypeNode = channels[i]["CP_SCANPERSLISTITTYPE"];
                                if (entries[Convert.ToInt32(scanIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                                {
                                    ChannelEntry scanEntry = (ChannelEntry)entries[Convert.ToInt32(scanIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                    // The stored type is compared with ReferencedType of the
                                    // entry's FieldId, not with the FieldId itself, while the id
                                    // and ListLetId -1 are matched as for whole channels.
                                    if (ReferencedType(scanEntry.FieldId).Equals(scanTypeNode.InnerText) && scanEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(scanIdNode.InnerText) && scanEntry.ListLetId == -1)
                                    {
                                        int listId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        string newType;
                                        string newId;
                                        if (scanEntry.SubstituteListId == -1 && scanEntry.SubstituteListLetId == -1)
                                        {
                                            this.fieldTables.GetDefault("CP_SCANPERSLISTITTYPE", out newType);
                                            this.fieldTables.GetDefault("CP_SCANPERSLISTITID", out newId);
                                        }
                                        else
                                        {
                                            newType = scanEntry.FieldId;
                                            // A substitute keeps the entry's own FieldId as the
                                            // new type and uses SubstituteListId as the new id.
                                            newId = scanEntry.SubstituteListId.ToString(NumberFormatInfo.InvariantInfo);
                                        }
                                        this.SetReference("CP_SCANPERSLISTIT", newId, newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("CP_SCANPERSLISTITTYPE", newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("CP_SCANPERSLISTITID", newId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "ST_SRCH_DLT_TYPE":
                    {
                        ArrayList roamRange;
                        // Site search deletions do something only when the field table reports
                        // CP_SCNROAMLISTIT as an existing field. Otherwise this case writes
                        // nothing.
                        if (this.fieldTables.FieldExists("CP_SCNROAMLISTIT", out roamRange, true))
                        {
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                                string siteListId = item.ListId.ToString(NumberFormatInfo.InvariantInfo);
                                // FindFieldsWith returns the CP_SCNROAMLISTIT nodes whose TypeID
                                // is ST_SRCH_DLH_TYPE and whose value is this list id. Their
                                // ParentNode, the channel, is what SetReference is given.
                                List<XmlNode> roamItems = this.FindFieldsWith("CP_SCNROAMLISTIT", "TypeID", "ST_SRCH_DLH_TYPE", siteListId);
                                for (int j = 0; j < roamItems.Count; j++)
                                {
                                    int listId = Convert.ToInt32(roamItems[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    this.SetReference(roamItems[j].ParentNode, "CP_SCNROAMLISTIT", "0", "NONE", listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        break;
                    }
                case "TRUNK_PER_LIST_DLT_TYPE":
                case "DATA_REVERT_PER_LIST_DLT_TYPE":
                case "CAPPLUS_RX_TG_LIST_DLT_TYPE":
                case "CAPACITY_PLUS_UCL_DLL_TYPE":
                case "CAPACITY_PLUS_ESS_CMP_TYPE":
                case "LCP_STLST_DLT_TYPE":
                    {
                        // These six types share one path. flag is passed as the third argument to
                        // both helpers and is false only for CAPACITY_PLUS_UCL_DLL_TYPE.
                        bool flag = true;
                        if (key.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                        {
                            flag = false;
                        }
                        // For each deleted item, references to it are reset first and the item is
                        // then removed from the lists in relatedLists, always in that order.
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            this.ResetReferencesToDeleted(relatedLists, item, flag, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                            this.RemoveFromLists(relatedLists, item.FieldId, item.ListId, item.ListLetId, flag, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                        }
                        break;
                    }
                case "QCII_SYS_CMP_TYPE":
                case "CNV_SYS_CMP_TYPE":
                case "RASDATA_CMP_TYPE":
                case "JOBTICKET_TEMPLATE_OPTION_LIST_DLT_TYPE":
                    {
                        // All four types do nothing unless radioInfo.x() returns true.
                        if (!this.radioInfo.x())
                        {
                            break;
                        }
                        bool isList = true;
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            this.ResetReferencesToDeleted(relatedLists, item, isList, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                        }
                        // After the references are reset, job ticket template items are checked
                        // only when the secondary version is at least "0601" and
                        // HasJobTicketOptionList returns false. This applies whichever of the four
                        // types was deleted.
                        if (this.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0601") && !this.HasJobTicketOptionList(ref updates, relatedLists))
                        {
                            List<XmlNode> templateTypes;
                            this.FindStoredFields("JTTDLL_TEMPALTEITEMTYPE", -1, -1, out templateTypes);
                            // FindStoredFields may leave templateTypes null, and then no template
                            // item is touched.
                            if (templateTypes != null)
                            {
                                foreach (XmlNode templateType in templateTypes)
                                {
                                    // Each template item whose type is "OPTION_LIST" is reset to
                                    // the field-table default at its own ListID and ListLetID.
                                    if (templateType.InnerText.Equals("OPTION_LIST"))
                                    {
                                        int listId = Convert.ToInt32(templateType.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        int listLetId = Convert.ToInt32(templateType.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        string defaultValue;
                                        this.GetFieldTables().GetDefault("JTTDLL_TEMPALTEITEMTYPE", out defaultValue);
                                        this.SetFieldValue("JTTDLL_TEMPALTEITEMTYPE", defaultValue, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "UCL_GLB_PHONE_NUMBER_DLL_TYPE":
                    {
                        if (!this.radioInfo.x())
                        {
                            break;
                        }
                        // Phone number entries are reset with the list flag false, and no list
                        // removal follows. Like the cases around it, this does nothing unless
                        // radioInfo.x() returns true.
                        bool isList = false;
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            this.ResetReferencesToDeleted(relatedLists, item, isList, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                        }
                        break;
                    }
                case "AESPRI_CMP_TYPE":
                    {
                        if (!this.radioInfo.x())
                        {
                            break;
                        }
                        // Privacy keys are reset with the list flag true, only when radioInfo.x()
                        // returns true. This case has no follow-up scan of template items.
                        bool isList = true;
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            this.ResetReferencesToDeleted(relatedLists, item, isList, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                        }
                        break;
                    }
                case "DIGITAL_UCL_DLL_TYPE":
                    {
                        // Deleting digital contacts clears or replaces each reference from
                        // channels, receive group lists, one-touch calls and telemetry lists, and
                        // finally resets any remaining references through the shared helper.
                        List<XmlNode> channels = this.nodeFinder.FindNodes(this.codeplugData, "CNV_PER_CMP_TYPE");
                        for (int i = 0; i < channels.Count; i++)
                        {
                            XmlNode contactIdNode = channels[i]["CP_UKPPERSID"];
                            XmlNode contactTypeNode = channels[i]["CP_UKPPERSTYPE"];
                            if (entries[Convert.ToInt32(contactIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry contactEntry = (ChannelEntry)entries[Convert.ToInt32(contactIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                // Contact entries are matched on ListLetId, not on ListId. For these
                                // list-let items the contact's id is the list-let id, and ListId is the
                                // parent list.
                                if (contactEntry.FieldId.Equals(contactTypeNode.InnerText) && contactEntry.ListLetId.ToString(NumberFormatInfo.InvariantInfo).Equals(contactIdNode.InnerText))
                                {
                                    int listId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int listLetId = -1;
                                    string newType;
                                    string newId;
                                    if (contactEntry.SubstituteListId == -1 && contactEntry.SubstituteListLetId == -1)
                                    {
                                        this.fieldTables.GetDefault("CP_UKPPERSTYPE", out newType);
                                        this.fieldTables.GetDefault("CP_UKPPERSID", out newId);
                                    }
                                    else
                                    {
                                        newType = contactEntry.FieldId;
                                        // The replacement contact id is SubstituteListLetId,
                                        // matching the list-let-based match made just above.
                                        newId = contactEntry.SubstituteListLetId.ToString(NumberFormatInfo.InvariantInfo);
                                    }
                                    this.SetFieldValue("CP_UKPPERSTYPE", newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_UKPPERSID", newId, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetReference("CP_UKPPERS", newId, newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        // Each receive group member that points at a deleted contact is queued for
                        // deletion in relatedLists, and the running removed count of its group
                        // list is recorded again.
                        List<XmlNode> rxGroupLists = this.nodeFinder.FindNodes(this.codeplugData, "RX_TG_LIST_DLT_TYPE");
                        for (int i = 0; i < rxGroupLists.Count; i++)
                        {
                            XmlNode rxGroupList = rxGroupLists[i];
                            XmlNodeList rxGroupMembers = rxGroupList.SelectNodes("RX_TG_LIST_DLL_TYPE");
                            // removedMembers restarts at 0 for each group list. It is a ushort, so
                            // it assumes fewer than 65536 removals per list.
                            ushort removedMembers = 0;
                            for (int j = 0; j < rxGroupMembers.Count; j++)
                            {
                                XmlNode memberIdNode = rxGroupMembers[j]["RXTG_DGUCLCOMPID"];
                                XmlNode memberTypeNode = rxGroupMembers[j]["RXTG_DGUCLCOMPTYPE"];
                                if (entries[Convert.ToInt32(memberIdNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                                {
                                    ChannelEntry memberEntry = (ChannelEntry)entries[Convert.ToInt32(memberIdNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                    if (memberEntry.FieldId.Equals(memberTypeNode.InnerText) && memberEntry.ListLetId.ToString(NumberFormatInfo.InvariantInfo).Equals(memberIdNode.InnerText))
                                    {
                                        int listId = Convert.ToInt32(rxGroupMembers[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        int listLetId = Convert.ToInt32(rxGroupMembers[j].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        // The incremented value is passed on each match. Example:
                                        // two matching members in list 4 call RecordRemovedCount
                                        // with 1 and then 2, so the last call carries the final
                                        // count.
                                        this.RecordRemovedCount("RX_TG_LIST_DLL_TYPE", listId, false, removedMembers += 1);
                                        this.AddRelatedDeletion(relatedLists, "RX_TG_LIST_DLL_TYPE", listId, listLetId, -1, -1);
                                    }
                                }
                            }
                        }
                        List<XmlNode> oneTouchCalls = this.nodeFinder.FindNodes(this.codeplugData, "ONE_TCH_CALL_CMP_TYPE");
                        for (int i = 0; i < oneTouchCalls.Count; i++)
                        {
                            int listId = Convert.ToInt32(oneTouchCalls[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            int listLetId = -1;
                            XmlNode contactNode;
                            // The one-touch contact node is looked up with updates passed in. Its
                            // TypeID and text give the type and id compared with the deleted
                            // entry.
                            this.FindFieldNode("OTC_UCLITEM", listId, -1, ref updates, out contactNode);
                            if (entries[Convert.ToInt32(contactNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry contactEntry = (ChannelEntry)entries[Convert.ToInt32(contactNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                if (contactEntry.FieldId.Equals(contactNode.Attributes["TypeID"].Value) && contactEntry.ListLetId.ToString(NumberFormatInfo.InvariantInfo).Equals(contactNode.InnerText))
                                {
                                    // With no substitute, the one-touch contact becomes "NONE"
                                    // with id "0". Otherwise it takes the entry's FieldId and
                                    // SubstituteListLetId.
                                    if (contactEntry.SubstituteListId == -1 && contactEntry.SubstituteListLetId == -1)
                                    {
                                        this.SetFieldValue("OTC_UCLITEMTYPE", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("OTC_UCLITEMID", "0", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetReference("OTC_UCLITEM", "0", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                    else
                                    {
                                        string newType = contactEntry.FieldId;
                                        string newId = contactEntry.SubstituteListLetId.ToString(NumberFormatInfo.InvariantInfo);
                                        this.SetFieldValue("OTC_UCLITEMTYPE", newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("OTC_UCLITEMID", newId, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetReference("OTC_UCLITEM", newId, newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        List<XmlNode> telemetryLists = this.nodeFinder.FindNodes(this.codeplugData, "TEL_CMP_TYPE");
                        for (int i = 0; i < telemetryLists.Count; i++)
                        {
                            int listId = Convert.ToInt32(telemetryLists[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            int listLetId = -1;
                            XmlNode contactNode;
                            this.FindFieldNode("TEL_DUCLITEM", listId, -1, ref updates, out contactNode);
                            if (entries[Convert.ToInt32(contactNode.InnerText, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry contactEntry = (ChannelEntry)entries[Convert.ToInt32(contactNode.InnerText, NumberFormatInfo.InvariantInfo)];
                                // Unlike the one-touch check above, the telemetry check also
                                // requires the entry's ListId to be 0.
                                if (contactEntry.FieldId.Equals(contactNode.Attributes["TypeID"].Value) && contactEntry.ListId == 0 && contactEntry.ListLetId.ToString(NumberFormatInfo.InvariantInfo).Equals(contactNode.InnerText))
                                {
                                    if (contactEntry.SubstituteListId == -1 && contactEntry.SubstituteListLetId == -1)
                                    {
                                        this.SetFieldValue("TEL_DUCLITEMTYPE", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("TEL_DUCLITEMID", "0", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetReference("TEL_DUCLITEM", "0", "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                    else
                                    {
                                        string newType = contactEntry.FieldId;
                                        string newId = contactEntry.SubstituteListLetId.ToString(NumberFormatInfo.InvariantInfo);
                                        this.SetFieldValue("TEL_DUCLITEMTYPE", newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue("TEL_DUCLITEMID", newId, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetReference("TEL_DUCLITEM", newId, newType, listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        // The shared reset runs last with the list flag false. It covers
                        // references to the deleted contacts that the scans above do not handle.
                        bool isList = false;
                        for (int i = 0; i < entries.Count; i++)
                        {
                            ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                            this.ResetReferencesToDeleted(relatedLists, item, isList, primaryFlag, secondaryFlag, ref updates, ref scratchDocument);
                        }
                        break;
                    }
                case "RX_TG_LIST_DLT_TYPE":
                    {
                        List<XmlNode> channels = this.nodeFinder.FindNodes(this.codeplugData, "CNV_PER_CMP_TYPE");
                        for (int i = 0; i < channels.Count; i++)
                        {
                            int channelId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            string groupListId;
                            string groupListType;
                            this.GetFieldText("CP_TGLISTITID", channelId, -1, ref updates, out groupListId);
                            this.GetFieldText("CP_TGLISTITTYPE", channelId, -1, ref updates, out groupListType);
                            if (entries[Convert.ToInt32(groupListId, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry groupListEntry = (ChannelEntry)entries[Convert.ToInt32(groupListId, NumberFormatInfo.InvariantInfo)];
                                // Here the entry's FieldId must equal the literal
                                // RX_TG_LIST_DLT_TYPE, not the stored CP_TGLISTITTYPE value, which
                                // is read but not compared.
                                if (groupListEntry.FieldId.Equals("RX_TG_LIST_DLT_TYPE") && groupListEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(groupListId) && groupListEntry.ListLetId == -1)
                                {
                                    int listId = Convert.ToInt32(channels[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    string newType;
                                    string newId;
                                    this.fieldTables.GetDefault("CP_TGLISTITTYPE", out newType);
                                    this.fieldTables.GetDefault("CP_TGLISTITID", out newId);
                                    this.SetReference("CP_TGLISTIT", newId, newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_TGLISTITTYPE", newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("CP_TGLISTITID", newId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        break;
                    }
                case "NET_CFG_SET_CMP_TYPE":
                    {
                        List<XmlNode> radioConfigs = this.nodeFinder.FindNodes(this.codeplugData, "RAD_CFG_CMP_TYPE");
                        for (int i = 0; i < radioConfigs.Count; i++)
                        {
                            int configId = Convert.ToInt32(radioConfigs[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            string settingId;
                            string settingType;
                            this.GetFieldText("RC_NCSISHID", configId, -1, ref updates, out settingId);
                            this.GetFieldText("RC_NCSISHTYPE", configId, -1, ref updates, out settingType);
                            if (entries[Convert.ToInt32(settingId, NumberFormatInfo.InvariantInfo)] != null)
                            {
                                ChannelEntry settingEntry = (ChannelEntry)entries[Convert.ToInt32(settingId, NumberFormatInfo.InvariantInfo)];
                                if (settingEntry.FieldId.Equals("NET_CFG_SET_CMP_TYPE") && settingEntry.ListId.ToString(NumberFormatInfo.InvariantInfo).Equals(settingId) && settingEntry.ListLetId == -1)
                                {
                                    int listId = Convert.ToInt32(radioConfigs[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    string newId;
                                    bool isSet;
                                    string newType;
                                    // ChooseSubstituteItem chooses the new network configuration
                                    // set id and type for this radio configuration, given updates
                                    // and relatedLists. Its isSet output is not used afterwards.
                                    this.ChooseSubstituteItem("RC_NCSISH", listId, out newId, out isSet, out newType, ref updates, relatedLists);
                                    this.SetReference("RC_NCSISH", newId, newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("RC_NCSISHTYPE", newType, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    this.SetFieldValue("RC_NCSISHID", newId, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                }
                            }
                        }
                        break;
                    }
                case "GCAI_MAP_CONNECTOR_CMP_TYPE":
                    {
                        XmlNode connectorNode;
                        this.GetListNode("GCAI_MAP_CONNECTOR_CMP_TYPE", 0, -1, out connectorNode);
                        // The connector list 0 must exist. Without it, error 1060 is thrown with
                        // the message "fieldID: GCAI_MAP_CONNECTOR_CMP_TYPE, listID: 0, listLetID:
                        // -1".
                        if (connectorNode == null)
                        {
                            CCustomException missingError = ErrorFactory.Create(1060u, GetType().ToString(), "ChkDeleteDpdncy_ValueDpd", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                            string message = string.Format("fieldID: {0}, listID: {1}, listLetID: {2}", "GCAI_MAP_CONNECTOR_CMP_TYPE", 0, -1);
                            missingError.AddErrorMessage(message);
                            throw missingError;
                        }
                        // Only when the connector has a BR_RPTRAUDIOTYPE child does every item of
                        // the legacy CP_EMPHASEL table get Applicable set to "Enabled", one call
                        // per ListID with list-let -1.
                        XmlNode audioTypeNode = connectorNode.SelectSingleNode("BR_RPTRAUDIOTYPE");
                        if (audioTypeNode != null)
                        {
                            EmphasisList emphasisList = this.legacyTables.GetTable("CP_EMPHASEL");
                            for (int i = 0; i < emphasisList.GetCount(); i++)
                            {
                                int listId = Convert.ToInt32(emphasisList.GetItem(i).Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                this.SetApplicable("CP_EMPHASEL", "Enabled", listId, -1, secondaryFlag, ref updates, ref scratchDocument);
                            }
                        }
                        break;
                    }
                case "ENHPRI_CMP_TYPE":
                    {
                        XmlNode privacyNode;
                        // The capability node is looked for first through GetFieldNode with
                        // updates passed in. FindFieldNode without updates is tried only when that
                        // returns null.
                        this.GetFieldNode("FD_ENHPRVCPB", 0, -1, ref updates, out privacyNode);
                        if (privacyNode == null)
                        {
                            this.FindFieldNode("FD_ENHPRVCPB", 0, -1, out privacyNode);
                        }
                        // Channels are repointed only when the capability value is exactly "1". A
                        // null node or any other value makes this case write nothing.
                        if (privacyNode != null && privacyNode.InnerText == "1")
                        {
                            string privacyId = "";
                            // privacyId starts empty and is filled once. Every channel repointed
                            // in this call, across all deleted keys, then gets the same
                            // replacement key.
                            int listId = -1;
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                                string itemId = item.ListId.ToString(NumberFormatInfo.InvariantInfo);
                                List<XmlNode> privacyItems = this.FindFieldsWith("CP_ENHCPRVCYIT", "TypeID", "ENHPRI_CMP_TYPE", itemId);
                                for (int j = 0; j < privacyItems.Count; j++)
                                {
                                    XmlNode channel = privacyItems[j].ParentNode;
                                    // Only channels whose personality type is DGTLCONV12PT5,
                                    // DGTLCONV6PT25, CAPPLUSSYSCONV or LINKEDCAPPLUSSYSCONV are
                                    // changed. Channels of other types keep their reference to the
                                    // deleted key.
                                    if (channel["CP_PERSTYPE"].InnerText.Equals("DGTLCONV12PT5") || channel["CP_PERSTYPE"].InnerText.Equals("DGTLCONV6PT25") || channel["CP_PERSTYPE"].InnerText.Equals("CAPPLUSSYSCONV") || channel["CP_PERSTYPE"].InnerText.Equals("LINKEDCAPPLUSSYSCONV"))
                                    {
                                        listId = Convert.ToInt32(privacyItems[j].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        // ChoosePrivacyKey runs for the first qualifying channel
                                        // only, using that channel's ListID. Its result is reused
                                        // for the rest of the loop.
                                        if (string.IsNullOrEmpty(privacyId))
                                        {
                                            this.ChoosePrivacyKey(listId, out privacyId, ref updates, relatedLists);
                                        }
                                        // The channel node is passed in directly, and the
                                        // reference, type and id are all set to the chosen key
                                        // under type ENHPRI_CMP_TYPE.
                                        this.SetReference(channel, "CP_ENHCPRVCYIT", privacyId, "ENHPRI_CMP_TYPE", listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue(channel, "CP_ENHCPRVCYITTYPE", "ENHPRI_CMP_TYPE", false, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                        this.SetFieldValue(channel, "CP_ENHCPRVCYITID", privacyId, false, listId, -1, primaryFlag, ref updates, ref scratchDocument);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "LCP_RPTR_NBST_CMP_TYPE":
                    {
                        // Neighbor slots are cleared only when DeviceFeatures.c() returns false.
                        // Otherwise this case writes nothing.
                        if (!DeviceFeatures.c())
                        {
                            int listLetId = -1;
                            // The repeater ids of all deleted entries are read first, with updates
                            // passed in. The neighbor scan below can then tell a neighbor that is
                            // also being deleted.
                            ArrayList repeaterIds = new ArrayList(entries.Count);
                            for (int i = 0; i < entries.Count; i++)
                            {
                                ChannelEntry item = (ChannelEntry)entries.GetByIndex(i);
                                string deletedRepeaterId;
                                this.GetFieldText("LRNS_LCPRPTRSTID", item.ListId, listLetId, ref updates, out deletedRepeaterId);
                                repeaterIds.Add(deletedRepeaterId);
                            }
                            int neighborCount;
                            // Six neighbor slots are scanned when the primary version is at least
                            // "1200" or IsClientBandit() returns true, and four otherwise.
                            if (this.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1200") || this.radioInfo.IsClientBandit())
                            {
                                neighborCount = 6;
                            }
                            else
                            {
                                neighborCount = 4;
                            }
                            foreach (string repeaterId in repeaterIds)
                            {
                                // Each slot number is appended to the field name, so with six
                                // slots the nodes LRNS_LCPRPTNBSTID1 to LRNS_LCPRPTNBSTID6 are
                                // selected from codeplugData.
                                for (int slot = 1; slot <= neighborCount; slot++)
                                {
                                    foreach (XmlNode neighborNode in this.codeplugData.SelectNodes("//LRNS_LCPRPTNBSTID" + slot))
                                    {
                                        // A neighbor slot stores "ID" followed by the repeater id.
                                        // For example, deleted repeater id "7" matches slot text
                                        // "ID7".
                                        if (neighborNode.InnerText.Equals("ID" + repeaterId))
                                        {
                                            int listId = Convert.ToInt32(neighborNode.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                            string neighborRepeaterId;
                                            this.GetFieldText("LRNS_LCPRPTRSTID", listId, listLetId, ref updates, out neighborRepeaterId);
                                            // A slot is set to "NONE" only when its own repeater
                                            // survives. Slots on repeaters that are also being
                                            // deleted are left untouched.
                                            if (!repeaterIds.Contains(neighborRepeaterId))
                                            {
                                                // The node's own name picks which numbered slot
                                                // field is written, at the owning repeater's ListID
                                                // with list-let -1.
                                                this.SetFieldValue(neighborNode.Name, "NONE", listId, listLetId, primaryFlag, ref updates, ref scratchDocument);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }
    }
}
