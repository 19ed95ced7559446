/*
 * Builds the list of allowed choices for a reference field and writes it into the RANGE element of
 * a caller-supplied document, either as display entries or as ID-only entries. The method first
 * works out the companion type field and its dependency definition, building that definition's
 * range recursively when needed. It then selects the candidate source kinds and raises an error if
 * none are found. A switch on the field name then filters channel, contact, message or system
 * lists by radio version and item settings. Some branches reuse results from perTimeCache, and a
 * last pass removes duplicate ID0 entries.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using modelhandler;
using cfsapphandler;
using CommonError;
using custom_exception;
using common_interface;
using CommonLib;
using ChannelAttributeKind = cpservices.ConfigKeys.ChannelAttributeKind;

namespace cpservices
{
    internal partial class DynamicRangeBuilder : IDisposable
    {
        /// <summary>
        /// Fills the RANGE element of rangeDocument with the choices for field fldID, for the item at
        /// listID/listLetID. A listID and listLetID of -1 together mean no specific item: most
        /// branches then list every candidate without filtering by the item's own settings.
        /// hasIndexID selects the output form: true writes "ID&lt;cp&gt;" elements that carry only
        /// a CP attribute, false writes NONE/SELECTED/ALIAS elements with TypeID, CP and display
        /// text. Only the exceptions this method raises itself, and the NullReferenceException it
        /// wraps, leave it; other exceptions are handed to ErrorFactory.Handle.
        /// </summary>
        private void BuildDynamicRange(string fldID, int listID, int listLetID, bool hasIndexID, bool excludeOwnID, ref XmlDocument rangeDocument, ref XmlDocument fieldDocument, ArrayList aliasFilter)
        {
            // Every error path below reports fldID, listID and listLetID. Many branches read
            // Attributes[...] values and child elements without a null test. When a node is
            // missing, that read raises NullReferenceException, which the second catch turns into
            // error 1042. Parse failures from Convert.ToInt32, bad XPath text and Substring range
            // errors are not wrapped this way. They fall to the last catch instead.
            try
            {
                // itemTypeValue stays empty in the display form. In the ID form it holds the
                // item's current type name, which becomes both the suffix of the cache key and the
                // XPath that narrows the walk to a single source kind.
                string itemTypeValue = string.Empty;
                // typeFieldId names the companion field whose dependency definition lists the
                // source kinds. Both forms of a field, with and without the ID suffix, resolve to
                // the same companion name.
                string typeFieldId = string.Empty;
                // The cache key stays fldID unless hasIndexID is set, when the item's
                // own type value is appended after "@".
                string cacheKey = fldID;
                // scaleId and versionCode are read once, before any branch runs. Only the
                // TEL_DUCLITEM and OTC_UCLITEM branches use them. When scaleId is 1, the digital
                // version test in those branches compares against versionCode instead of the
                // radio's own primary version. The TEL_DUCLITEM Capacity Plus test also consults
                // versionCode when it is non-empty.
                short scaleId;
                string versionCode;
                this.radioInfo.GetVersionInfo(out scaleId, out versionCode);
                // rangeElement is the RANGE node that every later branch appends to. Some cache
                // branches replace it in the document and then repoint this variable.
                XmlElement rangeElement = rangeDocument.DocumentElement.SelectSingleNode("RANGE") as XmlElement;
                // In the ID form RANGE is wiped, attributes included, before anything else. A
                // dpdncy attribute therefore can never be present at the check further down, so
                // the ID form always takes the item-dependence flag from the field's own
                // definition. The type attribute is restored right away, so the cache clone below
                // carries it.
                if (hasIndexID)
                {
                    rangeElement.RemoveAll();
                    rangeElement.SetAttribute("type", "choice");
                    // The type field name is derived by dropping the last two characters and
                    // appending TYPE. For example, CP_UKPPERSID becomes CP_UKPPERS plus TYPE,
                    // giving CP_UKPPERSTYPE. Only the length is used, so whatever the last two
                    // characters are, they are dropped. A name shorter than two characters makes
                    // Substring throw ArgumentOutOfRangeException, which reaches the last catch.
                    typeFieldId = fldID.Substring(0, fldID.Length - "ID".Length) + "TYPE";
                    // The item's type value becomes part of the cache key, so each type keeps its
                    // own cached ID list. For example, CP_UKPPERSID on an item whose type reads
                    // DIGITAL_UCL_DLL_TYPE is cached as CP_UKPPERSID@DIGITAL_UCL_DLL_TYPE. Without
                    // this suffix, items of different types would share one cached list.
                    this.GetFieldText(typeFieldId, listID, listLetID, ref fieldDocument, out itemTypeValue);
                    cacheKey = cacheKey + "@" + itemTypeValue;
                }
                else
                {
                    // The display form already carries the base name. CP_UKPPERS therefore pairs
                    // with the same CP_UKPPERSTYPE field that its ID twin derives by trimming.
                    typeFieldId = fldID + "TYPE";
                }
                // The clone captures RANGE before any choices are added. The cache branches append
                // copies of new entries to it and store it under cacheKey, so a cached entry holds
                // only the RANGE attributes plus the computed list.
                XmlNode cacheEntry = rangeElement.Clone();
                // The type attribute is set only after cloning. In the display form the clone
                // therefore keeps whatever attributes RANGE had on entry, while the live RANGE
                // always ends up marked as a choice list.
                rangeElement.SetAttribute("type", "choice");
                string typeDependency;
                bool itemDependent;
                XmlDocument typeDocument;
                // typeDocument, returned here, is the dependency definition whose RANGE children
                // are the candidate source kinds (NONE, SELECTED, list type names) that the switch
                // walks.
                this.fieldTables.GetFieldDefinition(typeFieldId, out typeDependency, out itemDependent, out typeDocument);
                // When the dependency is "false" or "special", the type field's own range is built
                // into typeDocument first, so the RANGE children read below are already resolved.
                // The recursion passes excludeOwnID in the hasIndexID position and a fresh, empty
                // ArrayList, so field exclusions from aliasFilter do not reach the inner build.
                if (typeDependency.Equals("false") || typeDependency.Equals("special"))
                {
                    ArrayList typeFields = new ArrayList();
                    this.BuildDynamicRange(typeFieldId, listID, listLetID, excludeOwnID, ref typeDocument, ref fieldDocument, typeFields);
                }
                bool ownItemDependent;
                // ownItemDependent is true only when RANGE says dpdncy="item". When the attribute is
                // missing, the field's own dependency definition decides.
                if (rangeElement.Attributes["dpdncy"] != null)
                {
                    if (rangeElement.Attributes["dpdncy"].Value.Equals("item"))
                    {
                        ownItemDependent = true;
                    }
                    else
                    {
                        ownItemDependent = false;
                    }
                }
                else
                {
                    string ownDependency;
                    XmlDocument ownDocument;
                    // Only ownItemDependent is kept from this lookup. The dependency string and
                    // document returned beside it are not used. In the ID form this lookup always
                    // runs, because the attributes were removed earlier.
                    this.fieldTables.GetFieldDefinition(fldID, out ownDependency, out ownItemDependent, out ownDocument);
                }
                // The XPath decides which source kinds are walked. The ID form that excludes its
                // own ID on a field that is not item-dependent takes every kind. Any other ID-form
                // call takes only the RANGE child named after the item's current type. The display
                // form always takes every kind. For example, an item-dependent ID-form call whose
                // item type is CNV_PER_CMP_TYPE walks just the CNV_PER_CMP_TYPE child.
                string xpath = string.Empty;
                if (hasIndexID)
                {
                    if (excludeOwnID && !ownItemDependent)
                    {
                        xpath = "child::*";
                    }
                    else
                    {
                        // The type value is used directly as an XPath name test, so it has to be a
                        // valid element name. If no RANGE child has that name, the selection is
                        // empty and the error just below is raised.
                        xpath = itemTypeValue;
                    }
                }
                else
                {
                    xpath = "child::*";
                }
                // RANGE here is the first child element of that name under the definition's root.
                // If it is absent, the indexer yields null and the call fails with
                // NullReferenceException, reported as error 1042. The nodes come back in document
                // order. Several branches rely on that order through sourceKinds[0] to decide
                // whether an ID-form entry belongs to the selected kind.
                XmlNodeList sourceKinds = typeDocument.DocumentElement["RANGE"].SelectNodes(xpath);
                // An empty kind list is treated as a broken definition rather than as an empty
                // range. The caller gets error 1084 with a message naming the field and item,
                // instead of a silently empty RANGE.
                if (sourceKinds.Count == 0)
                {
                    CCustomException ex = ErrorFactory.Create(1084u, base.GetType().ToString(), "GetDynamicRange", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                    string errorMessage = string.Format("Field: {0} List ID {1} List Let ID {2} cannot get the dynamic range.", fldID, listID, listLetID);
                    ex.AddErrorMessage(errorMessage);
                    throw ex;
                }
                // Each case handles a field and its ID twin together. A field name not listed here
                // adds no choices. RANGE keeps only what it had, or nothing in the ID form where
                // it was cleared, and only the trailing ID0 pass runs.
                switch (fldID)
                {
                    case "CP_UKPPERSID":
                    case "CP_UKPPERS":
                    {
                        // cpValue is shared by every loop in this case. Each path reassigns it
                        // before using it as a CP value or element name suffix.
                        string cpValue = string.Empty;
                        // An unfiltered request offers NONE plus every digital and Capacity Plus
                        // contact that passes the status subset test below. It does not look at
                        // any channel settings and never reads or writes the cache.
                        if (listID == -1 && listLetID == -1)
                        {
                            for (int i = 0; i < sourceKinds.Count; i++)
                            {
                                XmlNode kindNode = sourceKinds[i];
                                if (kindNode.NodeType.Equals(XmlNodeType.Element))
                                {
                                    string kindName = kindNode.Name;
                                    if (kindName.Equals("NONE"))
                                    {
                                        // The NONE entry copies its CP from the definition's NONE
                                        // node. A change to that attribute in the definition
                                        // therefore changes the value stored when the user picks
                                        // NONE.
                                        cpValue = kindNode.Attributes["CP"].Value;
                                        if (!hasIndexID)
                                        {
                                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                            noneElement.SetAttribute("TypeID", kindName);
                                            noneElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(noneElement);
                                        }
                                        else
                                        {
                                            // The ID form names each element ID followed by the CP
                                            // value. For example, NONE with CP 0 becomes an
                                            // element named ID0 whose CP attribute is 0. CP must
                                            // therefore consist of characters allowed in an XML
                                            // name, or CreateNode throws and the last catch
                                            // handles it.
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                    else
                                    {
                                        string aliasField;
                                        bool useListLetId;
                                        // GetTableInfo maps a kind name to the field that holds
                                        // its aliases. It also reports whether entries are
                                        // identified by ListLetID. That alias field names the list
                                        // fetched from legacyTables. The list's items carry ListID
                                        // and ListLetID attributes and hold the alias as their
                                        // text.
                                        this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                        EmphasisList contacts = this.legacyTables.GetTable(aliasField);
                                        for (int j = 0; j < contacts.GetCount(); j++)
                                        {
                                            CallNodeType callNodeType;
                                            // The call type is chosen per kind. Any other kind
                                            // still loads its list but skips every entry through
                                            // continue, so it contributes nothing to RANGE.
                                            if (kindName.Equals("DIGITAL_UCL_DLL_TYPE"))
                                            {
                                                callNodeType = CallNodeType.Digital;
                                            }
                                            else if (kindName.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                            {
                                                callNodeType = CallNodeType.CapacityPlus;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                            XmlNode item = contacts.GetItem(j);
                                            // Both identifiers are parsed with the invariant
                                            // culture, so digits are read the same way on every
                                            // system locale. A non-numeric attribute throws
                                            // FormatException, which the last catch handles. A
                                            // missing attribute fails with NullReferenceException
                                            // and becomes error 1042.
                                            int contactListId = Convert.ToInt32(item.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                            int contactLetId = Convert.ToInt32(item.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                            // GetCallFeatures reports the FeatureFlags of a
                                            // contact for the given call type. fieldDocument is
                                            // passed along so the lookup can take the edit
                                            // document into account.
                                            FeatureFlags status = this.GetCallFeatures(callNodeType, contactListId, contactLetId, fieldDocument);
                                            // This is a subset test: the contact passes only if
                                            // status has no bits outside RadioOnly, Available and
                                            // NotAssigned. For example, Available alone passes.
                                            // Available combined with Blocked gives back only
                                            // Available after masking, which differs from status,
                                            // so it is rejected. A status with no bits set also
                                            // passes.
                                            if ((status & (FeatureFlags.RadioOnly | FeatureFlags.Available | FeatureFlags.NotAssigned)) == status)
                                            {
                                                // The display text is the contact node's own text,
                                                // the alias that GetTableInfo pointed to.
                                                string aliasText = item.InnerText;
                                                if (useListLetId)
                                                {
                                                    // The CP value is ListLetID or ListID, depending on
                                                    // which identifier GetTableInfo reports for this
                                                    // list. The same rule holds in every list branch
                                                    // below.
                                                    cpValue = item.Attributes["ListLetID"].Value;
                                                }
                                                else
                                                {
                                                    cpValue = item.Attributes["ListID"].Value;
                                                }
                                                // A contact with an empty alias is left out in both
                                                // forms, even though cpValue was already updated for
                                                // it. An ID cannot be offered without a visible
                                                // name.
                                                if (aliasText.Length != 0)
                                                {
                                                    if (!hasIndexID)
                                                    {
                                                        XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                        aliasElement.SetAttribute("TypeID", kindName);
                                                        aliasElement.SetAttribute("CP", cpValue);
                                                        aliasElement.InnerText = aliasText;
                                                        rangeElement.AppendChild(aliasElement);
                                                    }
                                                    else
                                                    {
                                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                        idElement.SetAttribute("CP", cpValue);
                                                        rangeElement.AppendChild(idElement);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The unfiltered list ends here. The remaining paths in this case need
                            // a real item, and the ID0 pass after the switch still runs.
                            break;
                        }
                        // This path runs when a MatchesVersion test on the primary version against
                        // 0500 succeeds, a test distinct from the IsVersionAtLeast check used
                        // further down. On this path every non-NONE kind is read as a digital
                        // contact list, and the result is cached under cacheKey. The item's
                        // channel type is not consulted.
                        if (this.radioInfo.MatchesVersion(ChannelAttributeKind.Primary, "0500"))
                        {
                            for (int k = 0; k < sourceKinds.Count; k++)
                            {
                                XmlNode kindNode = sourceKinds[k];
                                if (kindNode.NodeType.Equals(XmlNodeType.Element))
                                {
                                    string kindName = kindNode.Name;
                                    if (kindName.Equals("NONE"))
                                    {
                                        // NONE is added live on every call but never mirrored into
                                        // cacheEntry. A cache hit later therefore combines the
                                        // cached contacts with the freshly added NONE.
                                        cpValue = kindNode.Attributes["CP"].Value;
                                        if (!hasIndexID)
                                        {
                                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                            noneElement.SetAttribute("TypeID", kindName);
                                            noneElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(noneElement);
                                        }
                                        else
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                    else if (this.enableCaching && this.perTimeCache.ContainsKey(cacheKey))
                                    {
                                        // On a cache hit the stored RANGE is cloned and imported
                                        // into rangeDocument, then copies of the live RANGE's
                                        // children are appended after the cached ones. With NONE
                                        // listed first, the result reads cached contacts first and
                                        // NONE last, for example ALIAS, ALIAS, NONE. The
                                        // replacement carries the attributes captured in the cache
                                        // entry, not those of the live node.
                                        XmlElement cachedElement = rangeDocument.ImportNode(((XmlNode)this.perTimeCache[cacheKey]).Clone(), true) as XmlElement;
                                        foreach (XmlNode child in rangeElement.ChildNodes)
                                        {
                                            cachedElement.AppendChild(child.Clone());
                                        }
                                        // ReplaceChild works here because rangeElement was
                                        // selected as a direct child of the document element. The
                                        // old node is detached from the document by this call.
                                        rangeDocument.DocumentElement.ReplaceChild(cachedElement, rangeElement);
                                        // The variable must follow the replacement, because later
                                        // appends and the ID0 cleanup at the end act on
                                        // rangeElement.
                                        rangeElement = cachedElement;
                                    }
                                    else
                                    {
                                        string aliasField;
                                        bool useListLetId;
                                        // On a cache miss the contact list is built from
                                        // legacyTables, and each kept entry is added both to RANGE
                                        // and to cacheEntry.
                                        this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                        EmphasisList contacts = this.legacyTables.GetTable(aliasField);
                                        for (int l = 0; l < contacts.GetCount(); l++)
                                        {
                                            XmlNode item = contacts.GetItem(l);
                                            int contactListId = Convert.ToInt32(item.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                            int contactLetId = Convert.ToInt32(item.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                            // This path always evaluates contacts as digital
                                            // calls, whatever the kind's name, so a Capacity Plus
                                            // kind here is judged with digital features.
                                            FeatureFlags status = this.GetCallFeatures(CallNodeType.Digital, contactListId, contactLetId, fieldDocument);
                                            if ((status & (FeatureFlags.RadioOnly | FeatureFlags.Available | FeatureFlags.NotAssigned)) == status)
                                            {
                                                string aliasText = item.InnerText;
                                                if (useListLetId)
                                                {
                                                    cpValue = item.Attributes["ListLetID"].Value;
                                                }
                                                else
                                                {
                                                    cpValue = item.Attributes["ListID"].Value;
                                                }
                                                if (aliasText.Length != 0)
                                                {
                                                    if (!hasIndexID)
                                                    {
                                                        XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                        aliasElement.SetAttribute("TypeID", kindName);
                                                        aliasElement.SetAttribute("CP", cpValue);
                                                        aliasElement.InnerText = aliasText;
                                                        rangeElement.AppendChild(aliasElement);
                                                        if (this.enableCaching)
                                                        {
                                                            // Each entry is mirrored into cacheEntry so the cache
                                                            // holds the same entries that were added to the live
                                                            // RANGE. NONE is never mirrored, because it is added
                                                            // again on every call.
                                                            cacheEntry.AppendChild(aliasElement.Clone());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                        idElement.SetAttribute("CP", cpValue);
                                                        rangeElement.AppendChild(idElement);
                                                        if (this.enableCaching)
                                                        {
                                                            cacheEntry.AppendChild(idElement.Clone());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The entry is stored even when no contact passed the
                                        // filter. An empty contact list is cached too, and later
                                        // calls are served from it as a hit.
                                        if (this.enableCaching)
                                        {
                                            // Add throws if cacheKey is already present. That cannot
                                            // happen here, because this branch runs only after
                                            // ContainsKey was false. A second non-NONE kind in the
                                            // same call would still reach Add again.
                                            this.perTimeCache.Add(cacheKey, cacheEntry);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        // After the two paths above, channel-filtered contacts are produced only
                        // on a legacy platform or on a radio whose primary version is at least
                        // 0500. Any other radio gets no entries at all, not even NONE.
                        if (!this.radioInfo.IsLegacyPlatform() && !this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0500"))
                        {
                            break;
                        }
                        string channelType;
                        // The channel type is read at channel level, with listLetID forced to -1,
                        // because it belongs to the channel list entry that owns this item rather
                        // than to the item itself.
                        this.GetFieldText("CP_PERSTYPE", listID, -1, ref fieldDocument, out channelType);
                        // capacityPlusChannel decides which contact family fits the channel.
                        // CAPPLUSSYSCONV and LINKEDCAPPLUSSYSCONV take Capacity Plus contacts, and
                        // DGTLCONV6PT25 takes digital contacts. Any other channel type ends up
                        // with NONE only.
                        bool capacityPlusChannel = channelType.Equals("CAPPLUSSYSCONV") || channelType.Equals("LINKEDCAPPLUSSYSCONV");
                        for (int m = 0; m < sourceKinds.Count; m++)
                        {
                            XmlNode kindNode = sourceKinds[m];
                            if (kindNode.NodeType.Equals(XmlNodeType.Element))
                            {
                                string kindName = kindNode.Name;
                                CallNodeType callNodeType;
                                if (kindName.Equals("NONE"))
                                {
                                    cpValue = kindNode.Attributes["CP"].Value;
                                    if (!hasIndexID)
                                    {
                                        XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                        noneElement.SetAttribute("TypeID", kindName);
                                        noneElement.SetAttribute("CP", cpValue);
                                        rangeElement.AppendChild(noneElement);
                                    }
                                    else
                                    {
                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                        idElement.SetAttribute("CP", cpValue);
                                        rangeElement.AppendChild(idElement);
                                    }
                                    // NONE skips the contact logic. Kinds that are not let through
                                    // by the tests below are skipped the same way.
                                    continue;
                                }
                                else if (!capacityPlusChannel && kindName.Equals("DIGITAL_UCL_DLL_TYPE") && channelType.Equals("DGTLCONV6PT25"))
                                {
                                    callNodeType = CallNodeType.Digital;
                                }
                                else if (capacityPlusChannel && kindName.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                {
                                    callNodeType = CallNodeType.CapacityPlus;
                                }
                                else
                                {
                                    continue;
                                }
                                string aliasField;
                                bool useListLetId;
                                this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                // The contact list comes from legacyTables through the alias field
                                // that GetTableInfo reported for the admitted kind.
                                EmphasisList contacts = this.legacyTables.GetTable(aliasField);
                                for (int n = 0; n < contacts.GetCount(); n++)
                                {
                                    XmlNode item = contacts.GetItem(n);
                                    int contactListId = Convert.ToInt32(item.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int contactLetId = Convert.ToInt32(item.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                    // Filtered contacts use the same subset test as the unfiltered
                                    // list. The call type matches the kind that was let through,
                                    // so Capacity Plus contacts are judged as Capacity Plus calls
                                    // here.
                                    FeatureFlags status = this.GetCallFeatures(callNodeType, contactListId, contactLetId, fieldDocument);
                                    if ((status & (FeatureFlags.RadioOnly | FeatureFlags.Available | FeatureFlags.NotAssigned)) == status)
                                    {
                                        string aliasText = item.InnerText;
                                        if (useListLetId)
                                        {
                                            cpValue = item.Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            cpValue = item.Attributes["ListID"].Value;
                                        }
                                        if (aliasText.Length != 0)
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasText;
                                                rangeElement.AppendChild(aliasElement);
                                                if (this.enableCaching)
                                                {
                                                    cacheEntry.AppendChild(aliasElement.Clone());
                                                }
                                            }
                                            else
                                            {
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", cpValue);
                                                rangeElement.AppendChild(idElement);
                                                if (this.enableCaching)
                                                {
                                                    cacheEntry.AppendChild(idElement.Clone());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "CP_GPSRVRTPERSIT":
                    case "CP_GPSRVRTPERSITID":
                    {
                        string cpValue = string.Empty;
                        // An unfiltered request in display form lists NONE with its defined CP,
                        // SELECTED with CP 0, and every conventional channel whose alias is not
                        // empty. The ID form with no item does not stop here and continues to the
                        // filtered path below.
                        if (listID == -1 && listLetID == -1 && fldID.Equals("CP_GPSRVRTPERSIT"))
                        {
                            for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                            {
                                XmlNode kindNode = sourceKinds[kindIndex];
                                // This loop takes every node's name without an element check.
                                // Kinds other than NONE, SELECTED and CNV_PER_CMP_TYPE add
                                // nothing.
                                string kindName = kindNode.Name;
                                if (kindName.Equals("NONE"))
                                {
                                    cpValue = kindNode.Attributes["CP"].Value;
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", kindName);
                                    noneElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(noneElement);
                                }
                                else if (kindName.Equals("SELECTED"))
                                {
                                    // SELECTED always gets CP 0 here. None of the definition's
                                    // attributes for it are read.
                                    cpValue = "0";
                                    XmlElement selectedElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    selectedElement.SetAttribute("TypeID", kindName);
                                    selectedElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(selectedElement);
                                }
                                else if (kindName.Equals("CNV_PER_CMP_TYPE"))
                                {
                                    string aliasField;
                                    bool useListLetId;
                                    this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                    EmphasisList channels = this.legacyTables.GetTable(aliasField);
                                    for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                                    {
                                        int channelId = Convert.ToInt32(channels.GetItem(channelIndex).Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        string alias;
                                        // The alias is read through GetFieldText for the channel's
                                        // ListID, at channel level. It is not taken from the list
                                        // item's text as most other channel lists in this method
                                        // do.
                                        this.GetFieldText(aliasField, channelId, -1, ref fieldDocument, out alias);
                                        if (useListLetId)
                                        {
                                            cpValue = channels.GetItem(channelIndex).Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            cpValue = channels.GetItem(channelIndex).Attributes["ListID"].Value;
                                        }
                                        if (alias.Length != 0)
                                        {
                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasElement.SetAttribute("TypeID", kindName);
                                            aliasElement.SetAttribute("CP", cpValue);
                                            aliasElement.InnerText = alias;
                                            rangeElement.AppendChild(aliasElement);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        XmlDocument checkDocument = null;
                        // checkDocument is only a holder passed to this call and is not read
                        // afterwards. The result, together with the item's channel type, decides
                        // between the full filtered channel list and a bare NONE and SELECTED
                        // list.
                        bool revertSupported = BluetoothChecks.IsSupported(this, ref fieldDocument, ref checkDocument);
                        // addedAliases records each channel added from the stored list. The pass
                        // over fieldDocument below uses it to avoid adding the same alias twice.
                        ArrayList addedAliases = new ArrayList();
                        string channelType;
                        // Unlike the CP_UKPPERS case, the channel type is read with the item's own
                        // listLetID.
                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out channelType);
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            XmlNode kindNode = sourceKinds[kindIndex];
                            string kindName = kindNode.Name;
                            // The full list is built only when the check passed and the item is a
                            // DGTLCONV6PT25 channel. For example, a DGTLCONV12PT5 item fails this
                            // test and falls to the NONE and SELECTED branches further down, even
                            // when the check passed.
                            if (revertSupported && channelType.Equals("DGTLCONV6PT25"))
                            {
                                if (kindName.Equals("NONE"))
                                {
                                    cpValue = kindNode.Attributes["CP"].Value;
                                    if (!hasIndexID)
                                    {
                                        XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                        noneElement.SetAttribute("TypeID", kindName);
                                        noneElement.SetAttribute("CP", cpValue);
                                        rangeElement.AppendChild(noneElement);
                                    }
                                    else
                                    {
                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                        idElement.SetAttribute("CP", cpValue);
                                        rangeElement.AppendChild(idElement);
                                    }
                                }
                                else if (kindName.Equals("SELECTED"))
                                {
                                    string rxOnly;
                                    // On this path SELECTED is offered only when the item's
                                    // CP_RXONLYEN reads 0, and its CP is then fixed at 0. Any
                                    // other value leaves SELECTED out of the list.
                                    this.GetFieldText("CP_RXONLYEN", listID, listLetID, ref fieldDocument, out rxOnly);
                                    if (rxOnly.Equals("0"))
                                    {
                                        cpValue = "0";
                                        if (!hasIndexID)
                                        {
                                            XmlElement selectedElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                            selectedElement.SetAttribute("TypeID", kindName);
                                            selectedElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(selectedElement);
                                        }
                                        else
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                }
                                else
                                {
                                    // On this path NONE, SELECTED and CNV_PER_CMP_TYPE are the
                                    // only accepted kinds. Any other kind raises error 1084 with
                                    // the same message used for an empty kind list.
                                    if (!kindName.Equals("CNV_PER_CMP_TYPE"))
                                    {
                                        CCustomException ex = ErrorFactory.Create(1084u, base.GetType().ToString(), "GetDynamicRange", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                        string errorMessage = string.Format("Field: {0} List ID {1} List Let ID {2} cannot get the dynamic range.", fldID, listID, listLetID);
                                        ex.AddErrorMessage(errorMessage);
                                        throw ex;
                                    }
                                    if (this.enableCaching && this.perTimeCache.ContainsKey(cacheKey))
                                    {
                                        XmlElement cachedElement = rangeDocument.ImportNode(((XmlNode)this.perTimeCache[cacheKey]).Clone(), true) as XmlElement;
                                        foreach (XmlNode child in rangeElement.ChildNodes)
                                        {
                                            cachedElement.AppendChild(child.Clone());
                                        }
                                        rangeDocument.DocumentElement.ReplaceChild(cachedElement, rangeElement);
                                        rangeElement = cachedElement;
                                    }
                                    else
                                    {
                                        string aliasField;
                                        bool useListLetId;
                                        this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                        // The channel list comes from the alias field of
                                        // CNV_PER_CMP_TYPE. Each entry's ListID is the channel
                                        // number used for every field read below.
                                        EmphasisList channels = this.legacyTables.GetTable(aliasField);
                                        for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                                        {
                                            // Every channel field in this loop is read at channel
                                            // level, with a ListLetID of -1.
                                            int channelId = Convert.ToInt32(channels.GetItem(channelIndex).Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                            int channelLetId = -1;
                                            string persType;
                                            this.GetFieldText("CP_PERSTYPE", channelId, -1, ref fieldDocument, out persType);
                                            // Only channels whose type is DGTLCONV6PT25 or
                                            // DGTLCONV12PT5 are candidates. Other channel types
                                            // are passed over without any further reads.
                                            if (persType.Equals("DGTLCONV6PT25") || persType.Equals("DGTLCONV12PT5"))
                                            {
                                                XmlNode rxOnlyNode;
                                                // A channel without a CP_RXONLYEN node leaves
                                                // rxOnlyNode null, and the read of its text below
                                                // fails with error 1042.
                                                this.FindFieldNode("CP_RXONLYEN", channelId, channelLetId, ref fieldDocument, out rxOnlyNode);
                                                string enhancedMode = string.Empty;
                                                // CP_625EDMEN is read only on radios with a
                                                // secondary version of at least 0300 or on
                                                // next-generation radios. Elsewhere enhancedMode
                                                // stays as initialised and cannot equal 1, so that
                                                // condition passes.
                                                if (this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0300") || this.radioInfo.IsNextGeneration())
                                                {
                                                    this.GetFieldText("CP_625EDMEN", channelId, channelLetId, ref fieldDocument, out enhancedMode);
                                                }
                                                // A channel qualifies when CP_RXONLYEN is 0,
                                                // CP_625EDMEN is not 1 and, where it is checked,
                                                // CP_OBTRUNKMODE is not 1. For example, rx 0,
                                                // enhanced 0 and trunk 1 on a legacy platform is
                                                // skipped by the continue below.
                                                if (rxOnlyNode.InnerText.Equals("0") && !enhancedMode.Equals("1"))
                                                {
                                                    if (this.radioInfo.IsLegacyPlatform() || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0600"))
                                                    {
                                                        XmlNode trunkNode;
                                                        this.FindFieldNode("CP_OBTRUNKMODE", channelId, channelLetId, ref fieldDocument, out trunkNode);
                                                        if (trunkNode.InnerText.Equals("1"))
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                    string alias;
                                                    this.GetFieldText(aliasField, channelId, channelLetId, ref fieldDocument, out alias);
                                                    // The alias is recorded before the empty-alias
                                                    // check. An empty alias therefore also blocks a
                                                    // later new channel whose alias is empty.
                                                    addedAliases.Add(alias);
                                                    if (useListLetId)
                                                    {
                                                        cpValue = channels.GetItem(channelIndex).Attributes["ListLetID"].Value;
                                                    }
                                                    else
                                                    {
                                                        cpValue = channels.GetItem(channelIndex).Attributes["ListID"].Value;
                                                    }
                                                    // Channels with an empty alias are recorded in
                                                    // addedAliases but not offered.
                                                    if (alias.Length != 0)
                                                    {
                                                        if (!hasIndexID)
                                                        {
                                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                            aliasElement.SetAttribute("TypeID", kindName);
                                                            aliasElement.SetAttribute("CP", cpValue);
                                                            aliasElement.InnerText = alias;
                                                            rangeElement.AppendChild(aliasElement);
                                                            if (this.enableCaching)
                                                            {
                                                                cacheEntry.AppendChild(aliasElement.Clone());
                                                            }
                                                        }
                                                        else
                                                        {
                                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                            idElement.SetAttribute("CP", cpValue);
                                                            rangeElement.AppendChild(idElement);
                                                            if (this.enableCaching)
                                                            {
                                                                cacheEntry.AppendChild(idElement.Clone());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (kindName.Equals("NONE"))
                            {
                                cpValue = kindNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", kindName);
                                    noneElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(noneElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            else if (kindName.Equals("SELECTED"))
                            {
                                cpValue = "0";
                                if (!hasIndexID)
                                {
                                    XmlElement selectedElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    selectedElement.SetAttribute("TypeID", kindName);
                                    selectedElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(selectedElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                        }
                        // Without an edit document there are no unsaved channels to merge, and
                        // without the filtered list only NONE and SELECTED are offered, so the
                        // list ends here.
                        if (fieldDocument == null || !(revertSupported && channelType.Equals("DGTLCONV6PT25")))
                        {
                            break;
                        }
                        // When an entry already exists for cacheKey, the unsaved channels are not
                        // scanned again and the method returns at once. The trailing ID0 pass is
                        // therefore not reached for this call.
                        if (this.enableCaching && this.perTimeCache.ContainsKey(cacheKey))
                        {
                            return;
                        }
                        // This selects every CNV_PER_CMP_TYPE node anywhere in the edit document
                        // whose CP_PERSTYPE child equals one of the two digital types. It includes
                        // channels that also exist in the stored project, which the check below
                        // sorts out.
                        XmlNodeList digitalChannels = fieldDocument.DocumentElement.SelectNodes("//CNV_PER_CMP_TYPE[CP_PERSTYPE='DGTLCONV6PT25' or CP_PERSTYPE='DGTLCONV12PT5']");
                        for (int channelIndex = 0; channelIndex < digitalChannels.Count; channelIndex++)
                        {
                            XmlNode channel = digitalChannels[channelIndex];
                            // The channel's ListID is parsed with the invariant culture. A
                            // non-numeric value throws FormatException and reaches the last catch.
                            int channelId = Convert.ToInt32(channel.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            XmlNode storedNode;
                            // This overload is given no edit document, so a null result identifies
                            // a channel that exists only in fieldDocument.
                            this.FindFieldNode("CNV_PER_CMP_TYPE", channelId, -1, out storedNode);
                            // A channel already in the stored project was handled by the loop
                            // above. Only channels that exist solely in fieldDocument are added
                            // here.
                            if (storedNode == null)
                            {
                                string aliasField;
                                bool useListLetId;
                                this.GetTableInfo("CNV_PER_CMP_TYPE", out aliasField, out useListLetId);
                                // A new channel lacking its alias, type or CP_RXONLYEN child stops
                                // the whole build with error 1092.
                                if (channel[aliasField] == null || channel["CP_PERSTYPE"] == null || channel["CP_RXONLYEN"] == null)
                                {
                                    throw ErrorFactory.Create(1092u, base.GetType().ToString(), "GetDynamicRange", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                }
                                // Duplicates are judged by alias text, not by ListID. A new
                                // channel whose alias equals one taken from the stored list is
                                // skipped, even if its ID differs.
                                if (!addedAliases.Contains(channel[aliasField].InnerText))
                                {
                                    bool trunkModeOff = true;
                                    bool enhancedModeOff = true;
                                    // For new channels, trunk mode and enhanced mode must read
                                    // exactly 0, whereas the stored-list loop only rejects a value
                                    // of 1. Each child must exist whenever its version check
                                    // applies, or the read fails with error 1042.
                                    if (this.radioInfo.IsLegacyPlatform() || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0600"))
                                    {
                                        trunkModeOff = channel["CP_OBTRUNKMODE"].InnerText.Equals("0");
                                    }
                                    if (this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0300") || this.radioInfo.IsNextGeneration())
                                    {
                                        enhancedModeOff = channel["CP_625EDMEN"].InnerText.Equals("0");
                                    }
                                    if (channel["CP_RXONLYEN"].InnerText.Equals("0") && trunkModeOff && enhancedModeOff)
                                    {
                                        // New channels always use their ListID as CP, regardless
                                        // of the ListLetID flag that GetTableInfo reports for
                                        // stored channels.
                                        cpValue = channelId.ToString(NumberFormatInfo.InvariantInfo);
                                        if (!hasIndexID)
                                        {
                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasElement.SetAttribute("TypeID", "CNV_PER_CMP_TYPE");
                                            aliasElement.SetAttribute("CP", cpValue);
                                            // The display text is taken straight from the new
                                            // channel's alias child, since the stored data has no
                                            // entry for it.
                                            aliasElement.InnerText = channel[aliasField].InnerText;
                                            rangeElement.AppendChild(aliasElement);
                                            if (this.enableCaching)
                                            {
                                                cacheEntry.AppendChild(aliasElement.Clone());
                                            }
                                        }
                                        else if (sourceKinds[0].Name.Equals("CNV_PER_CMP_TYPE"))
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                            if (this.enableCaching)
                                            {
                                                cacheEntry.AppendChild(idElement.Clone());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The entry stored here includes the unsaved channels mirrored above. Add
                        // cannot collide at this point, because the ContainsKey test above returns
                        // when the key exists.
                        if (this.enableCaching && channelType.Equals("DGTLCONV6PT25"))
                        {
                            this.perTimeCache.Add(cacheKey, cacheEntry);
                        }
                        break;
                    }
                    case "TEL_QTXTMSGITEM":
                    case "TEL_QTXTMSGITEMID":
                    {
                        // Every kind is walked without an element check. Kinds other than NONE and
                        // QCK_TXT_MSG_DLL_TYPE add nothing. The list never depends on listID or
                        // listLetID.
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            string kindName = sourceKinds[kindIndex].Name;
                            if (kindName.Equals("NONE"))
                            {
                                // The NONE CP comes from the first NONE under the definition's
                                // RANGE rather than from the current kind node. In the ID form
                                // this same value names the ID element.
                                XmlNode noneNode = typeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                                string value = noneNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, noneNode.Name, string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", noneNode.Name);
                                    noneElement.SetAttribute("CP", noneNode.Attributes["CP"].Value);
                                    noneElement.InnerText = string.Empty;
                                    rangeElement.AppendChild(noneElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + value, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", value);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            else if (kindName.Equals("QCK_TXT_MSG_DLL_TYPE"))
                            {
                                // Every quick text message is offered, with no status filter. CP
                                // is the message's ListLetID, and the display text comes from its
                                // QTMSG_QCKTXTMSG child. If that child is missing, the read fails
                                // with error 1042.
                                EmphasisList messages = this.legacyTables.GetTable("QCK_TXT_MSG_DLL_TYPE");
                                for (int messageIndex = 0; messageIndex < messages.GetCount(); messageIndex++)
                                {
                                    XmlNode message = messages.GetItem(messageIndex);
                                    string letId = message.Attributes["ListLetID"].Value;
                                    if (!hasIndexID)
                                    {
                                        XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                        aliasElement.SetAttribute("TypeID", "QCK_TXT_MSG_DLL_TYPE");
                                        aliasElement.SetAttribute("CP", message.Attributes["ListLetID"].Value);
                                        aliasElement.InnerText = message["QTMSG_QCKTXTMSG"].InnerText;
                                        rangeElement.AppendChild(aliasElement);
                                    }
                                    else
                                    {
                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + letId, string.Empty) as XmlElement;
                                        idElement.SetAttribute("CP", letId);
                                        rangeElement.AppendChild(idElement);
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "TEL_DUCLITEM":
                    case "TEL_DUCLITEMID":
                    {
                        string cpValue = string.Empty;
                        // An unfiltered request in display form lists NONE and every digital
                        // contact found in the stored project data. On a legacy platform, or with
                        // a primary version of at least 0500, it also lists Capacity Plus contacts
                        // whose call type is CAPPLUSGRPCALL, CAPPLUSPC or CAPPLUSPRIVCALL.
                        if (fldID.Equals("TEL_DUCLITEM") && listID == -1 && listLetID == -1)
                        {
                            for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                            {
                                XmlNode kindNode = sourceKinds[kindIndex];
                                if (kindNode.NodeType.Equals(XmlNodeType.Element))
                                {
                                    string kindName = kindNode.Name;
                                    if (kindName.Equals("NONE"))
                                    {
                                        cpValue = kindNode.Attributes["CP"].Value;
                                        XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                        noneElement.SetAttribute("TypeID", kindName);
                                        noneElement.SetAttribute("CP", kindNode.Attributes["CP"].Value);
                                        rangeElement.AppendChild(noneElement);
                                    }
                                    else if (kindName.Equals("DIGITAL_UCL_DLL_TYPE"))
                                    {
                                        string aliasField;
                                        bool useListLetId;
                                        this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                        // Digital contacts here come from the stored project
                                        // document through nodeFinder, not from the parser
                                        // list, so unsaved contacts are not offered.
                                        List<XmlNode> contacts = this.nodeFinder.FindNodes(this.codeplugData, aliasField);
                                        for (int contactIndex = 0; contactIndex < contacts.Count; contactIndex++)
                                        {
                                            XmlNode item = contacts[contactIndex];
                                            string aliasText = item.InnerText;
                                            // Stored digital contacts take ListLetID or ListID as
                                            // CP, as GetTableInfo reports for their list. Contacts
                                            // with an empty alias are skipped, and no status
                                            // filter is applied.
                                            if (useListLetId)
                                            {
                                                cpValue = item.Attributes["ListLetID"].Value;
                                            }
                                            else
                                            {
                                                cpValue = item.Attributes["ListID"].Value;
                                            }
                                            if (aliasText.Length != 0)
                                            {
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasText;
                                                rangeElement.AppendChild(aliasElement);
                                            }
                                        }
                                    }
                                    else if (kindName.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                    {
                                        if (this.radioInfo.IsLegacyPlatform() || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0500"))
                                        {
                                            EmphasisList parser = this.legacyTables.GetTable("CAPACITY_PLUS_UCL_DLL_TYPE");
                                            for (int contactIndex = 0; contactIndex < parser.GetCount(); contactIndex++)
                                            {
                                                XmlNode item = parser.GetItem(contactIndex);
                                                int contactListId = Convert.ToInt32(item.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                                int contactLetId = Convert.ToInt32(item.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                                // This case and the later Capacity Plus lists read
                                                // ListLetID directly as CP instead of asking
                                                // GetTableInfo which identifier to use.
                                                cpValue = item.Attributes["ListLetID"].Value;
                                                string callType;
                                                // The call type is read per contact by its ListID
                                                // and ListLetID. Other call types leave the contact
                                                // out.
                                                this.GetFieldText("CAPPLUSUCL_CALLTYPE", contactListId, contactLetId, ref fieldDocument, out callType);
                                                if (callType.Equals("CAPPLUSGRPCALL") || callType.Equals("CAPPLUSPC") || callType.Equals("CAPPLUSPRIVCALL"))
                                                {
                                                    if (!hasIndexID)
                                                    {
                                                        // The display text comes from the contact's
                                                        // CAPPLUSUCL_CALLALIAS child. A contact without it
                                                        // fails with error 1042.
                                                        XmlNode aliasNode = item["CAPPLUSUCL_CALLALIAS"];
                                                        XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                        aliasElement.SetAttribute("TypeID", kindName);
                                                        aliasElement.SetAttribute("CP", cpValue);
                                                        aliasElement.InnerText = aliasNode.InnerText;
                                                        rangeElement.AppendChild(aliasElement);
                                                    }
                                                    else
                                                    {
                                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                        idElement.SetAttribute("CP", cpValue);
                                                        rangeElement.AppendChild(idElement);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        // A filtered or ID-form request judges each element kind against the
                        // item's mode and the radio version before listing that kind's contacts.
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            XmlNode kindNode = sourceKinds[kindIndex];
                            if (!kindNode.NodeType.Equals(XmlNodeType.Element))
                            {
                                continue;
                            }
                            string kindName = kindNode.Name;
                            // NONE takes its CP from the selected kind node and is always offered
                            // when selected.
                            if (kindName.Equals("NONE"))
                            {
                                cpValue = kindNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", kindName);
                                    noneElement.SetAttribute("CP", kindNode.Attributes["CP"].Value);
                                    rangeElement.AppendChild(noneElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            else if (kindName.Equals("DIGITAL_UCL_DLL_TYPE"))
                            {
                                bool digitalAllowed = false;
                                // Scale 1 checks the primary version against versionCode,
                                // not against the radio's own version. Otherwise the same rules apply,
                                // except that the unfiltered case always passes.
                                if (scaleId == 1)
                                {
                                    if (this.radioInfo.MatchesVersion(ChannelAttributeKind.Primary, versionCode, "0500"))
                                    {
                                        digitalAllowed = true;
                                    }
                                    else
                                    {
                                        string modeType;
                                        // The scale-1 path has no special unfiltered case, so
                                        // TEL_MODETYPE is read even for listID -1. A mode of
                                        // DGTLCONV6PT25 or NONE allows digital contacts.
                                        // DGTLCONVCAPPLUS allows them only on newer radios, and
                                        // only when the stored TEL_OTTRPIT node has TypeID
                                        // CNV_PER_CMP_TYPE.
                                        this.GetFieldText("TEL_MODETYPE", listID, listLetID, ref fieldDocument, out modeType);
                                        if (!modeType.Equals("DGTLCONV6PT25") && !modeType.Equals("NONE"))
                                        {
                                            if ((this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0900") || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0200") || this.radioInfo.IsNextGeneration()) && modeType.Equals("DGTLCONVCAPPLUS"))
                                            {
                                                XmlNode trpiNode;
                                                // The four-argument overload reads the stored node.
                                                // A missing node or TypeID attribute fails with
                                                // error 1042.
                                                this.FindFieldNode("TEL_OTTRPIT", listID, listLetID, out trpiNode);
                                                if (trpiNode.Attributes["TypeID"].Value.Equals("CNV_PER_CMP_TYPE"))
                                                {
                                                    digitalAllowed = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            digitalAllowed = true;
                                        }
                                    }
                                }
                                else if (this.radioInfo.MatchesVersion(ChannelAttributeKind.Primary, "0500"))
                                {
                                    digitalAllowed = true;
                                }
                                else if (listID == -1 && listLetID == -1)
                                {
                                    digitalAllowed = true;
                                }
                                else
                                {
                                    string modeType;
                                    // Mode DGTLCONVCAPPLUS on a radio whose secondary version is
                                    // at least 0200 allows digital contacts when TEL_OTTRPITTYPE
                                    // reads CNV_PER_CMP_TYPE, but not when it reads SELECTED. Mode
                                    // DGTLCONV6PT25 or NONE allows them outright. Any other mode
                                    // denies them.
                                    this.GetFieldText("TEL_MODETYPE", listID, listLetID, ref fieldDocument, out modeType);
                                    if (!modeType.Equals("DGTLCONV6PT25") && !modeType.Equals("NONE"))
                                    {
                                        if ((this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0900") || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0200") || this.radioInfo.IsNextGeneration()) && modeType.Equals("DGTLCONVCAPPLUS"))
                                        {
                                            string trpiType;
                                            this.GetFieldText("TEL_OTTRPITTYPE", listID, listLetID, ref fieldDocument, out trpiType);
                                            if (!trpiType.Equals("SELECTED"))
                                            {
                                                digitalAllowed = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        digitalAllowed = true;
                                    }
                                }
                                if (digitalAllowed)
                                {
                                    string ioConfig;
                                    // TEL_IOCONFIG sets the status filter for every digital
                                    // contact of the item.
                                    this.GetFieldText("TEL_IOCONFIG", listID, listLetID, ref fieldDocument, out ioConfig);
                                    string aliasField;
                                    bool useListLetId;
                                    this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                    // Digital contacts here come from the stored project data
                                    // through nodeFinder, with the alias field from GetTableInfo
                                    // as the node name.
                                    List<XmlNode> contacts = this.nodeFinder.FindNodes(this.codeplugData, aliasField);
                                    for (int contactIndex = 0; contactIndex < contacts.Count; contactIndex++)
                                    {
                                        int contactListId = Convert.ToInt32(contacts[contactIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        int contactLetId = Convert.ToInt32(contacts[contactIndex].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        FeatureFlags status = this.GetCallFeatures(CallNodeType.Digital, contactListId, contactLetId, fieldDocument);
                                        // QUERYSTATUS keeps only contacts whose status is exactly
                                        // RadioOnly. A status that combines RadioOnly with any
                                        // other flag is rejected.
                                        if (ioConfig.Equals("QUERYSTATUS"))
                                        {
                                            if (status != FeatureFlags.RadioOnly)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // For the six output configurations, a contact is kept
                                            // unless its status is exactly NotAssigned or exactly
                                            // Invalid. Any other configuration leaves the contact
                                            // loop on its first pass through break. No digital
                                            // contact is then listed, though later kinds are still
                                            // processed.
                                            if (!ioConfig.Equals("PINVOLTHIGH") && !ioConfig.Equals("PINVOLTLOW") && !ioConfig.Equals("TGLVOLTLVL") && !ioConfig.Equals("PULSE") && !ioConfig.Equals("ANNCVIOSSTAT") && !ioConfig.Equals("ANNCSTATTXT"))
                                            {
                                                break;
                                            }
                                            if (status == FeatureFlags.NotAssigned || status == FeatureFlags.Invalid)
                                            {
                                                continue;
                                            }
                                        }
                                        XmlNode item = contacts[contactIndex];
                                        string aliasText = item.InnerText;
                                        // CP follows the identifier that GetTableInfo reports, and
                                        // contacts with an empty alias are dropped after passing
                                        // the status filter.
                                        if (useListLetId)
                                        {
                                            cpValue = item.Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            cpValue = item.Attributes["ListID"].Value;
                                        }
                                        if (aliasText.Length != 0)
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasText;
                                                rangeElement.AppendChild(aliasElement);
                                            }
                                            else
                                            {
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", cpValue);
                                                rangeElement.AppendChild(idElement);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (kindName.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                            {
                                bool capacityPlusAllowed = false;
                                // Capacity Plus contacts need a legacy platform or a primary
                                // version of at least 0500. Otherwise the kind adds nothing, even
                                // for an unfiltered request.
                                if (this.radioInfo.IsLegacyPlatform() || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0500"))
                                {
                                    if (listID == -1 && listLetID == -1)
                                    {
                                        capacityPlusAllowed = true;
                                    }
                                    else
                                    {
                                        string modeType;
                                        this.GetFieldText("TEL_MODETYPE", listID, listLetID, ref fieldDocument, out modeType);
                                        // If the primary version does not match 0900 and the
                                        // secondary does not match 0200, DGTLCONVCAPPLUS is
                                        // allowed in two cases. The first is when versionCode is
                                        // non-empty, fails both at-least checks against 0900 and
                                        // 0200, and the radio is not next generation. The second
                                        // is when TEL_OTTRPITTYPE reads SELECTED. Mode NONE is
                                        // allowed too. Otherwise DGTLCONVCAPPLUS and NONE are
                                        // allowed outright.
                                        if (!this.radioInfo.MatchesVersion(ChannelAttributeKind.Primary, "0900") && !this.radioInfo.MatchesVersion(ChannelAttributeKind.Secondary, "0200"))
                                        {
                                            if (modeType.Equals("DGTLCONVCAPPLUS"))
                                            {
                                                if (!string.IsNullOrEmpty(versionCode) && !this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, versionCode, "0900") && !this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, versionCode, "0200") && !this.radioInfo.IsNextGeneration())
                                                {
                                                    capacityPlusAllowed = true;
                                                }
                                                else
                                                {
                                                    string trpiType;
                                                    this.GetFieldText("TEL_OTTRPITTYPE", listID, listLetID, ref fieldDocument, out trpiType);
                                                    if (trpiType.Equals("SELECTED"))
                                                    {
                                                        capacityPlusAllowed = true;
                                                    }
                                                }
                                            }
                                            else if (modeType.Equals("NONE"))
                                            {
                                                capacityPlusAllowed = true;
                                            }
                                        }
                                        else if (modeType.Equals("DGTLCONVCAPPLUS") || modeType.Equals("NONE"))
                                        {
                                            capacityPlusAllowed = true;
                                        }
                                    }
                                }
                                if (capacityPlusAllowed)
                                {
                                    string ioConfig;
                                    this.GetFieldText("TEL_IOCONFIG", listID, listLetID, ref fieldDocument, out ioConfig);
                                    // Capacity Plus contacts always come from the legacyTables
                                    // list, not from nodeFinder, unlike the digital kind above.
                                    EmphasisList parser = this.legacyTables.GetTable("CAPACITY_PLUS_UCL_DLL_TYPE");
                                    for (int contactIndex = 0; contactIndex < parser.GetCount(); contactIndex++)
                                    {
                                        XmlNode item = parser.GetItem(contactIndex);
                                        int contactListId = Convert.ToInt32(item.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        int contactLetId = Convert.ToInt32(item.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        FeatureFlags status = this.GetCallFeatures(CallNodeType.CapacityPlus, contactListId, contactLetId, fieldDocument);
                                        cpValue = item.Attributes["ListLetID"].Value;
                                        // statusOutput is true for the same six output
                                        // configurations that the digital filter accepts.
                                        bool statusOutput = ioConfig.Equals("PINVOLTHIGH") || ioConfig.Equals("PINVOLTLOW") || ioConfig.Equals("TGLVOLTLVL") || ioConfig.Equals("PULSE") || ioConfig.Equals("ANNCVIOSSTAT") || ioConfig.Equals("ANNCSTATTXT");
                                        // A contact is kept in two cases. The first is when the
                                        // configuration is QUERYSTATUS and its status is exactly
                                        // RadioOnly. The second is when the configuration is an
                                        // output one and every status bit lies in the listed set.
                                        // For example, PULSE with Available and Blocked set
                                        // passes, while QUERYSTATUS with Available fails both
                                        // tests.
                                        if ((ioConfig.Equals("QUERYSTATUS") && status == FeatureFlags.RadioOnly) || ((status & (FeatureFlags.RadioOnly | FeatureFlags.Available | FeatureFlags.Unsupported | FeatureFlags.Restricted | FeatureFlags.Blocked | FeatureFlags.Reserved | FeatureFlags.Exception)) == status && statusOutput))
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlNode aliasNode = item["CAPPLUSUCL_CALLALIAS"];
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasNode.InnerText;
                                                rangeElement.AppendChild(aliasElement);
                                            }
                                            else
                                            {
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", cpValue);
                                                rangeElement.AppendChild(idElement);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "DESS_DIGITEMRVRTPERSIT":
                    case "DESS_DIGITEMRVRTPERSITID":
                    {
                        // rangeNode is the definition's RANGE. Its NONE and SELECTED children
                        // supply the fixed entries: NONE by its CP attribute and SELECTED by its
                        // ID attribute.
                        XmlNode rangeNode = typeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // An unfiltered request in display form lists NONE first. Next come all
                        // stored channels that have a CP_EMSYSITTYPE node, each with its ListID as
                        // CP and its CP_CNVPERSALIAS text. SELECTED comes last. No channel
                        // filtering is applied.
                        if (fldID.Equals("DESS_DIGITEMRVRTPERSIT") && listID == -1 && listLetID == -1)
                        {
                            XmlNode noneNode = rangeNode.SelectSingleNode("NONE");
                            string noneValue = noneNode.Attributes["CP"].Value;
                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, noneNode.Name, string.Empty) as XmlElement;
                            noneElement.SetAttribute("TypeID", noneNode.Name);
                            noneElement.SetAttribute("CP", noneValue);
                            rangeElement.AppendChild(noneElement);
                            List<XmlNode> channels = this.nodeFinder.FindNodes(this.codeplugData, "CP_EMSYSITTYPE");
                            for (int channelIndex = 0; channelIndex < channels.Count; channelIndex++)
                            {
                                int channelId = Convert.ToInt32(channels[channelIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                string alias;
                                this.GetFieldText("CP_CNVPERSALIAS", channelId, -1, ref fieldDocument, out alias);
                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                aliasElement.SetAttribute("TypeID", "CNV_PER_CMP_TYPE");
                                aliasElement.SetAttribute("CP", channelId.ToString(NumberFormatInfo.InvariantInfo));
                                aliasElement.InnerText = alias;
                                rangeElement.AppendChild(aliasElement);
                            }
                            XmlNode selectedNode = rangeNode.SelectSingleNode("SELECTED");
                            string selectedValue = selectedNode.Attributes["ID"].Value;
                            XmlElement selectedElement = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                            selectedElement.SetAttribute("TypeID", "SELECTED");
                            selectedElement.SetAttribute("CP", selectedValue);
                            rangeElement.AppendChild(selectedElement);
                            break;
                        }
                        string alarmType;
                        this.GetFieldText("DESS_EMGCYALRMTYPE", listID, listLetID, ref fieldDocument, out alarmType);
                        // When the alarm type is STR_DISABLED, only one fixed entry is offered:
                        // NONE on radios below secondary 0800, and SELECTED on newer ones. In the
                        // ID form it is added only when it is the first selected kind.
                        if (alarmType.Equals("STR_DISABLED"))
                        {
                            if (!this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0800"))
                            {
                                XmlNode disabledNode = rangeNode.SelectSingleNode("NONE");
                                string disabledValue = disabledNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement disabledElement = rangeDocument.CreateNode(XmlNodeType.Element, disabledNode.Name, string.Empty) as XmlElement;
                                    disabledElement.SetAttribute("TypeID", disabledNode.Name);
                                    disabledElement.SetAttribute("CP", disabledValue);
                                    rangeElement.AppendChild(disabledElement);
                                }
                                else if (sourceKinds[0].Name.Equals("NONE"))
                                {
                                    XmlElement disabledIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + disabledValue, string.Empty) as XmlElement;
                                    disabledIdElement.SetAttribute("CP", disabledValue);
                                    rangeElement.AppendChild(disabledIdElement);
                                }
                                break;
                            }
                            XmlNode firstNode = rangeNode.SelectSingleNode("SELECTED");
                            string firstValue = firstNode.Attributes["ID"].Value;
                            if (!hasIndexID)
                            {
                                XmlElement firstElement = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                                firstElement.SetAttribute("TypeID", "SELECTED");
                                firstElement.SetAttribute("CP", firstValue);
                                // SELECTED goes in front of anything already in RANGE. In the ID
                                // form the element name is ID plus the definition's ID attribute.
                                rangeElement.PrependChild(firstElement);
                            }
                            else if (sourceKinds[0].Name.Equals("SELECTED"))
                            {
                                XmlElement firstIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + firstValue, string.Empty) as XmlElement;
                                firstIdElement.SetAttribute("CP", firstValue);
                                rangeElement.PrependChild(firstIdElement);
                            }
                            break;
                        }
                        // fallbackName picks the entry offered when no channel qualifies: SELECTED
                        // on secondary 0800 or later, and NONE before that.
                        string fallbackName = string.Empty;
                        if (this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0800"))
                        {
                            fallbackName = "SELECTED";
                        }
                        else
                        {
                            fallbackName = "NONE";
                        }
                        List<XmlNode> storedChannels = this.nodeFinder.FindNodes(this.codeplugData, "CP_EMSYSITTYPE");
                        // digitalCount counts the DGTLCONV6PT25 channels seen, and addedCount
                        // counts those actually listed. For example, three digital channels all
                        // listed gives 3 and 3, so SELECTED is put first. If only two are listed,
                        // no SELECTED is added. If none are, the fallback entry is used.
                        int digitalCount = 0;
                        int addedCount = 0;
                        // Channels listed in aliasFilter under CNV_PER_CMP_TYPE (with listLetID -1)
                        // are left out, for example channels already taken by the field being
                        // edited.
                        SortedList excluded = this.GetAliasInfo(aliasFilter, "CNV_PER_CMP_TYPE");
                        for (int channelIndex = 0; channelIndex < storedChannels.Count; channelIndex++)
                        {
                            int channelId = Convert.ToInt32(storedChannels[channelIndex].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            // A channel is skipped only when its exclusion entry matches the field
                            // name, the ListID and a ListLetID of -1. An entry under the same key
                            // with other values does not exclude it.
                            if (excluded != null && excluded[channelId] != null)
                            {
                                ChannelEntry entry = (ChannelEntry)excluded[channelId];
                                if (entry.FieldId.Equals("CNV_PER_CMP_TYPE") && entry.ListId == channelId && entry.ListLetId == -1)
                                {
                                    continue;
                                }
                            }
                            string persType;
                            this.GetFieldText("CP_PERSTYPE", channelId, -1, ref fieldDocument, out persType);
                            // Only DGTLCONV6PT25 channels are counted and considered. Other types
                            // neither count nor appear.
                            if (persType.Equals("DGTLCONV6PT25"))
                            {
                                digitalCount++;
                                bool include = false;
                                XmlNode contactNode;
                                // The channel's CP_UKPPERS node supplies the contact type and the
                                // contact's identifier. A channel without this node fails with
                                // error 1042.
                                this.FindFieldNode("CP_UKPPERS", channelId, -1, ref fieldDocument, out contactNode);
                                string contactType = contactNode.Attributes["TypeID"].Value;
                                string contactValue = contactNode.InnerText;
                                // From secondary 0800, every digital channel qualifies. Before
                                // that, a channel qualifies only if its contact is digital and the
                                // contact's status is exactly Available. That status is looked up
                                // with 0 and the parsed contact value where other calls pass a
                                // ListID and ListLetID.
                                if (this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0800"))
                                {
                                    include = true;
                                }
                                else if (contactType.Equals("DIGITAL_UCL_DLL_TYPE"))
                                {
                                    FeatureFlags status = this.GetCallFeatures(CallNodeType.Digital, 0, Convert.ToInt32(contactValue, NumberFormatInfo.InvariantInfo), fieldDocument);
                                    if (status == FeatureFlags.Available)
                                    {
                                        include = true;
                                    }
                                }
                                // Trunk mode 1 removes a channel even when it qualified above, on
                                // platforms where trunk mode is checked. A channel removed this
                                // way still counts as digital.
                                if (this.radioInfo.IsLegacyPlatform() || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0600"))
                                {
                                    XmlNode trunkNode;
                                    this.FindFieldNode("CP_OBTRUNKMODE", channelId, -1, ref fieldDocument, out trunkNode);
                                    if (trunkNode.InnerText.Equals("1"))
                                    {
                                        include = false;
                                    }
                                }
                                if (include)
                                {
                                    // CP is the channel's ListID. In the ID form the element is
                                    // added only when the first selected kind is CNV_PER_CMP_TYPE,
                                    // but addedCount counts the channel either way.
                                    string cpValue = channelId.ToString(NumberFormatInfo.InvariantInfo);
                                    addedCount++;
                                    if (!hasIndexID)
                                    {
                                        string alias;
                                        this.GetFieldText("CP_CNVPERSALIAS", channelId, -1, ref fieldDocument, out alias);
                                        XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                        aliasElement.SetAttribute("TypeID", "CNV_PER_CMP_TYPE");
                                        aliasElement.SetAttribute("CP", cpValue);
                                        aliasElement.InnerText = alias;
                                        rangeElement.AppendChild(aliasElement);
                                    }
                                    else if (sourceKinds[0].Name.Equals("CNV_PER_CMP_TYPE"))
                                    {
                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                        idElement.SetAttribute("CP", cpValue);
                                        rangeElement.AppendChild(idElement);
                                    }
                                }
                            }
                        }
                        // Channels that exist only in the edit document are judged by the same
                        // rules. Their values are read from their own child nodes, and they count
                        // toward both totals.
                        if (fieldDocument != null)
                        {
                            XmlNodeList newChannels = fieldDocument.SelectNodes("//CNV_PER_CMP_TYPE");
                            for (int channelIndex = 0; channelIndex < newChannels.Count; channelIndex++)
                            {
                                XmlNode channel = newChannels[channelIndex];
                                int channelId = Convert.ToInt32(channel.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                XmlNode storedNode;
                                this.FindFieldNode("CNV_PER_CMP_TYPE", channelId, -1, out storedNode);
                                // A new channel without a CP_PERSTYPE child fails with error 1042.
                                // Channels already in the stored data are skipped here, because
                                // the loop above handled them.
                                if (storedNode == null && channel["CP_PERSTYPE"].InnerText.Equals("DGTLCONV6PT25"))
                                {
                                    digitalCount++;
                                    // The CP_UKPPERS child must exist and carry a TypeID
                                    // attribute, or the read fails with error 1042.
                                    XmlNode contactNode = channel["CP_UKPPERS"];
                                    string contactType = contactNode.Attributes["TypeID"].Value;
                                    string contactValue = contactNode.InnerText;
                                    bool include = false;
                                    if (this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Secondary, "0800"))
                                    {
                                        include = true;
                                    }
                                    else if (contactType.Equals("DIGITAL_UCL_DLL_TYPE"))
                                    {
                                        FeatureFlags status = this.GetCallFeatures(CallNodeType.Digital, 0, Convert.ToInt32(contactValue, NumberFormatInfo.InvariantInfo), fieldDocument);
                                        if (status == FeatureFlags.Available)
                                        {
                                            include = true;
                                        }
                                    }
                                    if (include)
                                    {
                                        if (this.radioInfo.IsLegacyPlatform() || this.radioInfo.IsVersionAtLeast(ChannelAttributeKind.Primary, "0600"))
                                        {
                                            string trunkMode;
                                            this.GetFieldText("CP_OBTRUNKMODE", channelId, -1, ref fieldDocument, out trunkMode);
                                            // The trunk-mode test here runs after digitalCount was
                                            // raised. A skipped channel therefore still counts as
                                            // digital, which prevents SELECTED from being put
                                            // first.
                                            if (trunkMode.Equals("1"))
                                            {
                                                continue;
                                            }
                                        }
                                        string cpValue = channelId.ToString(NumberFormatInfo.InvariantInfo);
                                        addedCount++;
                                        if (!hasIndexID)
                                        {
                                            // The display text comes from the new channel's
                                            // CP_CNVPERSALIAS child rather than through
                                            // GetFieldText.
                                            string alias = channel["CP_CNVPERSALIAS"].InnerText;
                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasElement.SetAttribute("TypeID", "CNV_PER_CMP_TYPE");
                                            aliasElement.SetAttribute("CP", cpValue);
                                            aliasElement.InnerText = alias;
                                            rangeElement.AppendChild(aliasElement);
                                        }
                                        else if (sourceKinds[0].Name.Equals("CNV_PER_CMP_TYPE"))
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                }
                            }
                        }
                        // SELECTED is prepended only if every digital channel was listed and at
                        // least one was. It then precedes all channel entries.
                        if (digitalCount == addedCount && addedCount != 0)
                        {
                            XmlNode allNode = rangeNode.SelectSingleNode("SELECTED");
                            string allValue = allNode.Attributes["ID"].Value;
                            if (!hasIndexID)
                            {
                                XmlElement allElement = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                                allElement.SetAttribute("TypeID", "SELECTED");
                                allElement.SetAttribute("CP", allValue);
                                rangeElement.PrependChild(allElement);
                            }
                            else if (sourceKinds[0].Name.Equals("SELECTED"))
                            {
                                XmlElement allIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + allValue, string.Empty) as XmlElement;
                                allIdElement.SetAttribute("CP", allValue);
                                rangeElement.PrependChild(allIdElement);
                            }
                        }
                        // With at least one channel listed, no fallback entry is added.
                        if (addedCount != 0)
                        {
                            break;
                        }
                        XmlNode fallbackNode = rangeNode.SelectSingleNode(fallbackName);
                        // In the fallback, SELECTED takes its value from the ID attribute and NONE
                        // from the CP attribute. The entry is put first, ahead of nothing, since
                        // no channel was added.
                        string fallbackValue = fallbackNode.Attributes[fallbackName.Equals("SELECTED") ? "ID" : "CP"].Value;
                        if (!hasIndexID)
                        {
                            XmlElement fallbackElement = rangeDocument.CreateNode(XmlNodeType.Element, fallbackNode.Name, string.Empty) as XmlElement;
                            fallbackElement.SetAttribute("TypeID", fallbackNode.Name);
                            fallbackElement.SetAttribute("CP", fallbackValue);
                            rangeElement.PrependChild(fallbackElement);
                        }
                        else if (sourceKinds[0].Name == fallbackName)
                        {
                            XmlElement fallbackIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + fallbackValue, string.Empty) as XmlElement;
                            fallbackIdElement.SetAttribute("CP", fallbackValue);
                            rangeElement.PrependChild(fallbackIdElement);
                        }
                        break;
                    }
                    case "OTC_TXTMSGITEMID":
                    case "OTC_TXTMSGITEM":
                    {
                        string cpValue = string.Empty;
                        // An unfiltered request in display form lists NONE with empty text,
                        // followed by every quick text message with its ListLetID as CP.
                        if (fldID.Equals("OTC_TXTMSGITEM") && listID == -1 && listLetID == -1)
                        {
                            XmlNode noneNode = typeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                            cpValue = noneNode.Attributes["CP"].Value;
                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, noneNode.Name, string.Empty) as XmlElement;
                            noneElement.SetAttribute("TypeID", noneNode.Name);
                            noneElement.SetAttribute("CP", cpValue);
                            noneElement.InnerText = string.Empty;
                            rangeElement.AppendChild(noneElement);
                            EmphasisList messages = this.legacyTables.GetTable("QCK_TXT_MSG_DLL_TYPE");
                            for (int messageIndex = 0; messageIndex < messages.GetCount(); messageIndex++)
                            {
                                XmlNode message = messages.GetItem(messageIndex);
                                cpValue = message.Attributes["ListLetID"].Value;
                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                aliasElement.SetAttribute("TypeID", "QCK_TXT_MSG_DLL_TYPE");
                                aliasElement.SetAttribute("CP", message.Attributes["ListLetID"].Value);
                                aliasElement.InnerText = message["QTMSG_QCKTXTMSG"].InnerText;
                                rangeElement.AppendChild(aliasElement);
                            }
                            break;
                        }
                        string callType;
                        this.GetFieldText("OTC_CALLTYPE", listID, listLetID, ref fieldDocument, out callType);
                        // With a real item, the call type alone decides. QUICKTXT lists every
                        // quick text message without NONE, and any other value lists only NONE.
                        // The selected kinds are not consulted on this path.
                        if (!callType.Equals("QUICKTXT"))
                        {
                            XmlNode emptyNode = typeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                            cpValue = emptyNode.Attributes["CP"].Value;
                            if (!hasIndexID)
                            {
                                XmlElement emptyElement = rangeDocument.CreateNode(XmlNodeType.Element, emptyNode.Name, string.Empty) as XmlElement;
                                emptyElement.SetAttribute("TypeID", emptyNode.Name);
                                emptyElement.SetAttribute("CP", cpValue);
                                emptyElement.InnerText = string.Empty;
                                rangeElement.AppendChild(emptyElement);
                            }
                            else
                            {
                                XmlElement emptyIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                emptyIdElement.SetAttribute("CP", cpValue);
                                rangeElement.AppendChild(emptyIdElement);
                            }
                            break;
                        }
                        EmphasisList quickTexts = this.legacyTables.GetTable("QCK_TXT_MSG_DLL_TYPE");
                        for (int messageIndex = 0; messageIndex < quickTexts.GetCount(); messageIndex++)
                        {
                            XmlNode message = quickTexts.GetItem(messageIndex);
                            cpValue = message.Attributes["ListLetID"].Value;
                            if (!hasIndexID)
                            {
                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                aliasElement.SetAttribute("TypeID", "QCK_TXT_MSG_DLL_TYPE");
                                aliasElement.SetAttribute("CP", message.Attributes["ListLetID"].Value);
                                aliasElement.InnerText = message["QTMSG_QCKTXTMSG"].InnerText;
                                rangeElement.AppendChild(aliasElement);
                            }
                            else
                            {
                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                idElement.SetAttribute("CP", cpValue);
                                rangeElement.AppendChild(idElement);
                            }
                        }
                        break;
                    }
                    case "OTC_UCLITEM":
                    case "OTC_UCLITEMID":
                    {
                        string cpValue = string.Empty;
                        string kindName = string.Empty;
                        // cpValue and kindName carry over between iterations. Each iteration
                        // resets them before use.
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            kindName = sourceKinds[kindIndex].Name;
                            if (kindName.Equals("NONE"))
                            {
                                cpValue = sourceKinds[kindIndex].Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", "NONE");
                                    noneElement.SetAttribute("CP", cpValue);
                                    noneElement.InnerText = string.Empty;
                                    rangeElement.AppendChild(noneElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            else if (kindName.Equals("DIGITAL_UCL_DLL_TYPE") || kindName.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                            {
                                bool digital = kindName.Equals("DIGITAL_UCL_DLL_TYPE");
                                // An unfiltered request allows contact lists. With a real item,
                                // Capacity Plus needs OTC_CALLMODETYPE to be DGTLCONVCAPPLUS.
                                // Digital contacts need either the primary version test to match
                                // 0500, against versionCode when scaleId is 1, or a call mode of
                                // DGTLCONV6PT25.
                                bool contactsAllowed = false;
                                if (listID == -1 && listLetID == -1)
                                {
                                    contactsAllowed = true;
                                }
                                else if (!digital)
                                {
                                    string callMode;
                                    this.GetFieldText("OTC_CALLMODETYPE", listID, listLetID, ref fieldDocument, out callMode);
                                    if (callMode.Equals("DGTLCONVCAPPLUS"))
                                    {
                                        contactsAllowed = true;
                                    }
                                }
                                else if (scaleId == 1 ? this.radioInfo.MatchesVersion(ChannelAttributeKind.Primary, versionCode, "0500") : this.radioInfo.MatchesVersion(ChannelAttributeKind.Primary, "0500"))
                                {
                                    contactsAllowed = true;
                                }
                                else
                                {
                                    string callMode;
                                    this.GetFieldText("OTC_CALLMODETYPE", listID, listLetID, ref fieldDocument, out callMode);
                                    if (callMode.Equals("DGTLCONV6PT25"))
                                    {
                                        contactsAllowed = true;
                                    }
                                }
                                if (contactsAllowed)
                                {
                                    EmphasisList contacts = this.legacyTables.GetTable(kindName);
                                    // The alias child differs by family: DU_CALLALIAS for digital
                                    // contacts and CAPPLUSUCL_CALLALIAS for Capacity Plus. A
                                    // contact without the child fails with error 1042 in the
                                    // display form.
                                    string aliasTag = digital ? "DU_CALLALIAS" : "CAPPLUSUCL_CALLALIAS";
                                    for (int contactIndex = 0; contactIndex < contacts.GetCount(); contactIndex++)
                                    {
                                        XmlNode contact = contacts.GetItem(contactIndex);
                                        int contactListId = Convert.ToInt32(contact.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        int contactLetId = Convert.ToInt32(contact.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        cpValue = contact.Attributes["ListLetID"].Value;
                                        FeatureFlags status = this.GetCallFeatures(digital ? CallNodeType.Digital : CallNodeType.CapacityPlus, contactListId, contactLetId, fieldDocument);
                                        bool add = false;
                                        // A contact whose status lies entirely within Conventional
                                        // is added. A contact whose status lies entirely within
                                        // the Invalid to Exception set is added only when the
                                        // stored project holds at least one quick text message.
                                        // Any other status is dropped, and a status with no bits
                                        // set passes the first test.
                                        if ((status & FeatureFlags.Conventional) == status)
                                        {
                                            add = true;
                                        }
                                        else if ((status & (FeatureFlags.Invalid | FeatureFlags.Unsupported | FeatureFlags.Restricted | FeatureFlags.Blocked | FeatureFlags.Reserved | FeatureFlags.Exception)) == status)
                                        {
                                            // The quick text lookup runs again for each contact
                                            // that reaches this test. Its result is the same for
                                            // every contact in one call.
                                            List<XmlNode> quickTexts = this.nodeFinder.FindNodes(this.codeplugData, "QCK_TXT_MSG_DLL_TYPE");
                                            add = quickTexts.Count >= 1;
                                        }
                                        if (add)
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlNode aliasNode = contact[aliasTag];
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasNode.InnerText;
                                                rangeElement.AppendChild(aliasElement);
                                            }
                                            else
                                            {
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", cpValue);
                                                rangeElement.AppendChild(idElement);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (kindName.Equals("UCL_GLB_PHONE_NUMBER_DLL_TYPE"))
                            {
                                // Phone contacts are allowed for an unfiltered request or when
                                // OTC_CALLMODETYPE is PHONECALLMODE. They are listed without any
                                // status filter.
                                bool phoneAllowed = false;
                                if (listID == -1 && listLetID == -1)
                                {
                                    phoneAllowed = true;
                                }
                                else
                                {
                                    string callMode;
                                    this.GetFieldText("OTC_CALLMODETYPE", listID, listLetID, ref fieldDocument, out callMode);
                                    if (callMode.Equals("PHONECALLMODE"))
                                    {
                                        phoneAllowed = true;
                                    }
                                }
                                if (phoneAllowed)
                                {
                                    EmphasisList phoneContacts = this.legacyTables.GetTable("UCL_GLB_PHONE_NUMBER_DLL_TYPE");
                                    for (int contactIndex = 0; contactIndex < phoneContacts.GetCount(); contactIndex++)
                                    {
                                        XmlNode contact = phoneContacts.GetItem(contactIndex);
                                        Convert.ToInt32(contact.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        Convert.ToInt32(contact.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                        // Phone contacts use ListLetID as CP and their
                                        // PHNUCLELL_CALLALIAS child as the display text.
                                        cpValue = contact.Attributes["ListLetID"].Value;
                                        if (!hasIndexID)
                                        {
                                            XmlNode aliasNode = contact["PHNUCLELL_CALLALIAS"];
                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasElement.SetAttribute("TypeID", kindName);
                                            aliasElement.SetAttribute("CP", cpValue);
                                            aliasElement.InnerText = aliasNode.InnerText;
                                            rangeElement.AppendChild(aliasElement);
                                        }
                                        else
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "PGK_UCLITEM":
                    case "PGK_UCLITEMID":
                    {
                        string cpValue = string.Empty;
                        string kindName = string.Empty;
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            kindName = sourceKinds[kindIndex].Name;
                            if (kindName.Equals("NONE"))
                            {
                                cpValue = sourceKinds[kindIndex].Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", "NONE");
                                    noneElement.SetAttribute("CP", cpValue);
                                    noneElement.InnerText = string.Empty;
                                    rangeElement.AppendChild(noneElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                                continue;
                            }
                            // Each kind maps to the key mode it needs. List kinds get an alias
                            // child and user-defined kinds get a user type. Unknown kinds are
                            // skipped, and only the Capacity Plus kind changes the call type from
                            // its digital default.
                            string requiredMode;
                            string aliasTag = null;
                            string userType = null;
                            CallNodeType callNodeType = CallNodeType.Digital;
                            if (kindName.Equals("DIGITAL_UCL_DLL_TYPE"))
                            {
                                requiredMode = "DGTLCONV6PT25";
                                aliasTag = "DU_CALLALIAS";
                            }
                            else if (kindName.Equals("USER_DIGITAL_UCL_DLL_TYPE"))
                            {
                                requiredMode = "DGTLCONV6PT25";
                                userType = "USER_DIGITAL_UCL_DLL_TYPE";
                            }
                            else if (kindName.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                            {
                                requiredMode = "DGTLCONVCAPPLUS";
                                aliasTag = "CAPPLUSUCL_CALLALIAS";
                                callNodeType = CallNodeType.CapacityPlus;
                            }
                            else if (kindName.Equals("USER_CAPACITY_PLUS_UCL_DLL_TYPE"))
                            {
                                requiredMode = "DGTLCONVCAPPLUS";
                                userType = "USER_CAPACITY_PLUS_UCL_DLL_TYPE";
                            }
                            else if (kindName.Equals("UCL_GLB_PHONE_NUMBER_DLL_TYPE"))
                            {
                                requiredMode = "PHONECALLMODE";
                                aliasTag = "PHNUCLELL_CALLALIAS";
                            }
                            else if (kindName.Equals("USER_UCL_GLB_PHONE_NUMBER_DLL_TYPE"))
                            {
                                requiredMode = "PHONECALLMODE";
                                userType = "USER_UCL_GLB_PHONE_NUMBER_DLL_TYPE";
                            }
                            else
                            {
                                continue;
                            }
                            bool kindAllowed = false;
                            bool modeChecked = false;
                            // An unfiltered request allows every kind. Otherwise PGK_KYMDTY must
                            // equal the kind's required mode, and modeChecked records that a real
                            // item passed that test.
                            if (listID == -1 && listLetID == -1)
                            {
                                kindAllowed = true;
                            }
                            else
                            {
                                string keyMode;
                                this.GetFieldText("PGK_KYMDTY", listID, listLetID, ref fieldDocument, out keyMode);
                                if (keyMode.Equals(requiredMode))
                                {
                                    kindAllowed = true;
                                    modeChecked = true;
                                }
                            }
                            if (!kindAllowed)
                            {
                                continue;
                            }
                            // For user-defined kinds and a real item, PGK_UCLITEMTYPE must also
                            // equal the user type. Entries are read from the stored project as
                            // PGK_UCLITEM nodes with that TypeID, narrowed by ListID when one is
                            // given. For example, ListID 3 gives
                            // //PGK_UCLITEM[@TypeID="USER_DIGITAL_UCL_DLL_TYPE" and @ListID="3"].
                            if (userType != null)
                            {
                                string itemType = string.Empty;
                                if (modeChecked)
                                {
                                    this.GetFieldText("PGK_UCLITEMTYPE", listID, listLetID, ref fieldDocument, out itemType);
                                }
                                if (!modeChecked || itemType.Equals(userType))
                                {
                                    XmlNodeList userItems;
                                    if (listID == -1)
                                    {
                                        userItems = this.codeplugData.SelectNodes("//PGK_UCLITEM[@TypeID=\"" + userType + "\"]");
                                    }
                                    else
                                    {
                                        userItems = this.codeplugData.SelectNodes("//PGK_UCLITEM[@TypeID=\"" + userType + "\" and @ListID=\"" + listID + "\"]");
                                    }
                                    foreach (XmlNode userItem in userItems)
                                    {
                                        Convert.ToInt32(userItem.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                        // A user-defined entry's text is its value. It becomes the
                                        // CP of a USERDEFINED element with empty display text, or
                                        // the suffix of the ID element's name.
                                        string userValue = userItem.InnerText;
                                        if (!hasIndexID)
                                        {
                                            XmlElement userElement = rangeDocument.CreateNode(XmlNodeType.Element, "USERDEFINED", string.Empty) as XmlElement;
                                            userElement.SetAttribute("TypeID", kindName);
                                            userElement.SetAttribute("CP", userValue);
                                            userElement.InnerText = string.Empty;
                                            rangeElement.AppendChild(userElement);
                                        }
                                        else
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + userValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", userValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                }
                                continue;
                            }
                            // Phone contacts skip the status test. Digital and Capacity Plus
                            // contacts must pass the same RadioOnly, Available and NotAssigned
                            // subset test used in the other branches.
                            bool phone = kindName.Equals("UCL_GLB_PHONE_NUMBER_DLL_TYPE");
                            EmphasisList contacts = this.legacyTables.GetTable(kindName);
                            for (int contactIndex = 0; contactIndex < contacts.GetCount(); contactIndex++)
                            {
                                XmlNode contact = contacts.GetItem(contactIndex);
                                int contactListId = Convert.ToInt32(contact.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                int contactLetId = Convert.ToInt32(contact.Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);
                                cpValue = contact.Attributes["ListLetID"].Value;
                                if (!phone)
                                {
                                    FeatureFlags status = this.GetCallFeatures(callNodeType, contactListId, contactLetId, fieldDocument);
                                    if ((status & (FeatureFlags.RadioOnly | FeatureFlags.Available | FeatureFlags.NotAssigned)) != status)
                                    {
                                        continue;
                                    }
                                }
                                if (!hasIndexID)
                                {
                                    // The alias child comes from the mapping above. A contact
                                    // without it fails with error 1042 in the display form.
                                    XmlNode aliasNode = contact[aliasTag];
                                    XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                    aliasElement.SetAttribute("TypeID", kindName);
                                    aliasElement.SetAttribute("CP", cpValue);
                                    aliasElement.InnerText = aliasNode.InnerText;
                                    rangeElement.AppendChild(aliasElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                        }
                        break;
                    }
                    case "SP_DSGTXMEM":
                    case "SP_DSGTXMEMID":
                    {
                        // scanType defaults to CONVSCAN. It is read from the scan list's
                        // SP_SCLSTTYPE only on a legacy platform with a real list. It steers both
                        // the last-channel entries and the channel filter below.
                        string scanType = "CONVSCAN";
                        if (this.GetRadioFeatures().IsLegacyPlatform() && listID != -1)
                        {
                            this.GetFieldText("SP_SCLSTTYPE", listID, -1, ref fieldDocument, out scanType);
                        }
                        string kindName = string.Empty;
                        string cpValue = string.Empty;
                        XmlNode kindNode = null;
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            kindNode = sourceKinds[kindIndex];
                            kindName = kindNode.Name;
                            bool addZero;
                            if (kindName.Equals("SELECTED") || kindName.Equals("LASTFREECH"))
                            {
                                addZero = true;
                            }
                            else if (kindName.Equals("LASTACTIVECH") || kindName.Equals("LASTVOTEDCHANNEL"))
                            {
                                // LASTACTIVECH is kept only for CONVSCAN and LASTVOTEDCHANNEL only
                                // for CONVVOTESCAN. For example, with CONVVOTESCAN, LASTACTIVECH
                                // makes the first term false and is skipped, while
                                // LASTVOTEDCHANNEL satisfies both terms.
                                addZero = (scanType.Equals("CONVSCAN") || !kindName.Equals("LASTACTIVECH")) && (scanType.Equals("CONVVOTESCAN") || !kindName.Equals("LASTVOTEDCHANNEL"));
                            }
                            else if (kindName.Equals("CNV_PER_CMP_TYPE"))
                            {
                                string aliasField;
                                bool useListLetId;
                                this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                EmphasisList channels = this.legacyTables.GetTable(aliasField);
                                for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                                {
                                    bool include = false;
                                    XmlNode channel = channels.GetItem(channelIndex);
                                    int channelId = Convert.ToInt32(channel.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    string rxOnly;
                                    string persType;
                                    this.GetFieldText("CP_RXONLYEN", channelId, -1, ref fieldDocument, out rxOnly);
                                    this.GetFieldText("CP_PERSTYPE", channelId, -1, ref fieldDocument, out persType);
                                    // Vote scan lists take analog or SELECT5 channels, and other
                                    // scan types also take DGTLCONV6PT25 channels. In both cases
                                    // CP_RXONLYEN must read 0.
                                    if (scanType.Equals("CONVVOTESCAN"))
                                    {
                                        if ((persType.Equals("ANLGCONV") || persType.Equals("SELECT5")) && rxOnly.Equals("0"))
                                        {
                                            include = true;
                                        }
                                    }
                                    else if ((persType.Equals("ANLGCONV") || persType.Equals("SELECT5") || persType.Equals("DGTLCONV6PT25")) && rxOnly.Equals("0"))
                                    {
                                        include = true;
                                    }
                                    if (include)
                                    {
                                        string aliasText = channel.InnerText;
                                        if (useListLetId)
                                        {
                                            cpValue = channel.Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            cpValue = channel.Attributes["ListID"].Value;
                                        }
                                        if (aliasText.Length != 0)
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasText;
                                                rangeElement.AppendChild(aliasElement);
                                            }
                                            else
                                            {
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", cpValue);
                                                rangeElement.AppendChild(idElement);
                                            }
                                        }
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                // Any kind outside the known set stops the build with error 1064,
                                // and the message names the kind.
                                CCustomException ex4 = ErrorFactory.Create(1064u, base.GetType().ToString(), "GetDynamicRange", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                string errorMessage4 = string.Format("Type ID is out of range: {0}", kindName);
                                ex4.AddErrorMessage(errorMessage4);
                                throw ex4;
                            }
                            // Fixed entries here all use CP 0, whatever the definition says. In
                            // the ID form, SELECTED and LASTFREECH both produce ID0, which the
                            // trailing pass trims when it applies.
                            if (addZero)
                            {
                                cpValue = "0";
                                if (!hasIndexID)
                                {
                                    XmlElement zeroElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    zeroElement.SetAttribute("TypeID", kindName);
                                    zeroElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(zeroElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                        }
                        break;
                    }
                    case "ACCY_DATARVTCHNL":
                    case "ACCY_DATARVTCHNLID":
                    case "ACCY_PREDATARVTCHNL":
                    case "AU_RVRTPERS":
                    case "AU_RVRTPERSID":
                    {
                        string kindName = string.Empty;
                        string cpValue = string.Empty;
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            XmlNode kindNode = sourceKinds[kindIndex];
                            kindName = kindNode.Name;
                            // NONE, SELECTED and LASTACTIVECH take their CP from the definition,
                            // unlike the fixed 0 used in the scan case.
                            if (kindName.Equals("NONE") || kindName.Equals("SELECTED") || kindName.Equals("LASTACTIVECH"))
                            {
                                cpValue = kindNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement fixedElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    fixedElement.SetAttribute("TypeID", kindName);
                                    fixedElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(fixedElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            else if (kindName.Equals("CNV_PER_CMP_TYPE"))
                            {
                                string aliasField;
                                bool useListLetId;
                                this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                EmphasisList channels = this.legacyTables.GetTable(aliasField);
                                for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                                {
                                    XmlNode channel = channels.GetItem(channelIndex);
                                    int channelId = Convert.ToInt32(channel.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int channelLetId = -1;
                                    XmlNode persNode;
                                    // The channel type is read through GetListNode. A channel with
                                    // no such node fails with error 1042.
                                    this.GetListNode("CP_PERSTYPE", channelId, -1, out persNode);
                                    if (persNode.InnerText.Equals("ANLGCONV") || persNode.InnerText.Equals("SELECT5"))
                                    {
                                        // Analog channels always qualify. SELECT5 channels qualify
                                        // except for the AU_RVRTPERS fields. CP_RXONLYEN must then
                                        // read 0, and an empty alias still drops the channel.
                                        if (!persNode.InnerText.Equals("SELECT5") || (fldID != "AU_RVRTPERS" && fldID != "AU_RVRTPERSID"))
                                        {
                                            XmlNode rxOnlyNode;
                                            this.FindFieldNode("CP_RXONLYEN", channelId, channelLetId, ref fieldDocument, out rxOnlyNode);
                                            if (rxOnlyNode.InnerText.Equals("0"))
                                            {
                                                string aliasText = channel.InnerText;
                                                if (useListLetId)
                                                {
                                                    cpValue = channel.Attributes["ListLetID"].Value;
                                                }
                                                else
                                                {
                                                    cpValue = channel.Attributes["ListID"].Value;
                                                }
                                                if (aliasText.Length != 0)
                                                {
                                                    if (!hasIndexID)
                                                    {
                                                        XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                        aliasElement.SetAttribute("TypeID", kindName);
                                                        aliasElement.SetAttribute("CP", cpValue);
                                                        aliasElement.InnerText = aliasText;
                                                        rangeElement.AppendChild(aliasElement);
                                                    }
                                                    else
                                                    {
                                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                        idElement.SetAttribute("CP", cpValue);
                                                        rangeElement.AppendChild(idElement);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "TEL_OTTRPIT":
                    case "TEL_OTTRPITID":
                    case "MBPTTCHANSELECTION_ITEM1":
                    case "MBPTTCHANSELECTION_ITEM1ID":
                    case "MBPTTCHANSELECTION_ITEM2":
                    case "MBPTTCHANSELECTION_ITEM2ID":
                    case "MBPTTCHANSELECTION_ITEM3":
                    case "MBPTTCHANSELECTION_ITEM3ID":
                    case "MBPTTCHANSELECTION_ITEM4":
                    case "MBPTTCHANSELECTION_ITEM4ID":
                    case "MBPTTCHANSELECTION_ITEM5":
                    case "MBPTTCHANSELECTION_ITEM5ID":
                    case "MBPTTCHANSELECTION_ITEM6":
                    case "MBPTTCHANSELECTION_ITEM6ID":
                    case "MBPTTCHANSELECTION_ITEM7":
                    case "MBPTTCHANSELECTION_ITEM7ID":
                    {
                        // trpiField switches the channel filter. The TEL_OTTRPIT fields need
                        // CP_RXONLYEN and CP_OBTRUNKMODE at 0. The MBPTTCHANSELECTION fields need
                        // CP_RXONLYEN, CP_625EDMEN and CP_MLTSTPSNLTIND at 0 and
                        // CP_SCANPERSLISTITTYPE at NONE.
                        bool trpiField = fldID == "TEL_OTTRPIT" || fldID == "TEL_OTTRPITID";
                        string kindName = string.Empty;
                        string cpValue = string.Empty;
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            XmlNode kindNode = sourceKinds[kindIndex];
                            kindName = kindNode.Name;
                            if (kindName == "NONE")
                            {
                                // NONE and SELECTED both take their CP from the selected kind
                                // node.
                                cpValue = kindNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    noneElement.SetAttribute("TypeID", kindName);
                                    noneElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(noneElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            if (kindName.Equals("SELECTED"))
                            {
                                cpValue = kindNode.Attributes["CP"].Value;
                                if (!hasIndexID)
                                {
                                    XmlElement selectedElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                    selectedElement.SetAttribute("TypeID", kindName);
                                    selectedElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(selectedElement);
                                }
                                else
                                {
                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                    idElement.SetAttribute("CP", cpValue);
                                    rangeElement.AppendChild(idElement);
                                }
                            }
                            else if (kindName.Equals("CNV_PER_CMP_TYPE"))
                            {
                                string aliasField;
                                bool useListLetId;
                                this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                EmphasisList channels = this.legacyTables.GetTable(aliasField);
                                for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                                {
                                    XmlNode channel = channels.GetItem(channelIndex);
                                    int channelId = Convert.ToInt32(channel.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    int channelLetId = -1;
                                    XmlNode persNode;
                                    this.GetListNode("CP_PERSTYPE", channelId, -1, out persNode);
                                    // Only DGTLCONV6PT25 channels are candidates. A channel
                                    // without a CP_PERSTYPE node is skipped rather than failing.
                                    if (persNode != null && persNode.InnerText.Equals("DGTLCONV6PT25"))
                                    {
                                        bool include;
                                        string rxOnly = string.Empty;
                                        this.GetFieldText("CP_RXONLYEN", channelId, channelLetId, ref fieldDocument, out rxOnly);
                                        if (trpiField)
                                        {
                                            string trunkMode = string.Empty;
                                            this.GetFieldText("CP_OBTRUNKMODE", channelId, channelLetId, ref fieldDocument, out trunkMode);
                                            include = rxOnly.Equals("0") && trunkMode.Equals("0");
                                        }
                                        else
                                        {
                                            string enhancedMode = string.Empty;
                                            this.GetFieldText("CP_625EDMEN", channelId, channelLetId, ref fieldDocument, out enhancedMode);
                                            string multiSiteIndicator = string.Empty;
                                            this.GetFieldText("CP_MLTSTPSNLTIND", channelId, channelLetId, ref fieldDocument, out multiSiteIndicator);
                                            string scanListType = string.Empty;
                                            this.GetFieldText("CP_SCANPERSLISTITTYPE", channelId, channelLetId, ref fieldDocument, out scanListType);
                                            include = rxOnly == "0" && enhancedMode == "0" && multiSiteIndicator == "0" && scanListType == "NONE";
                                        }
                                        if (include)
                                        {
                                            string aliasText = channel.InnerText;
                                            if (useListLetId)
                                            {
                                                cpValue = channel.Attributes["ListLetID"].Value;
                                            }
                                            else
                                            {
                                                cpValue = channel.Attributes["ListID"].Value;
                                            }
                                            if (aliasText.Length != 0)
                                            {
                                                if (!hasIndexID)
                                                {
                                                    XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                    aliasElement.SetAttribute("TypeID", kindName);
                                                    aliasElement.SetAttribute("CP", cpValue);
                                                    aliasElement.InnerText = aliasText;
                                                    rangeElement.AppendChild(aliasElement);
                                                }
                                                else
                                                {
                                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                    idElement.SetAttribute("CP", cpValue);
                                                    rangeElement.AppendChild(idElement);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "MDCSYS_MDCEMGCYPERSID":
                    case "MDCSYS_MDCEMGCYPERS":
                    {
                        // Unlike the DESS case, the SELECTED entry here takes its value from the
                        // CP attribute.
                        XmlNode rangeNode = typeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // An unfiltered request in display form lists NONE first. Next come the
                        // channels whose CP_TXSIGSYSITTYPE is MDC_SYS_CMP_TYPE, with ListID as CP
                        // and the channel alias as text. SELECTED comes last.
                        if (fldID.Equals("MDCSYS_MDCEMGCYPERS") && listID == -1 && listLetID == -1)
                        {
                            XmlNode noneNode = rangeNode.SelectSingleNode("NONE");
                            string cpValue = noneNode.Attributes["CP"].Value;
                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, noneNode.Name, string.Empty) as XmlElement;
                            noneElement.SetAttribute("TypeID", noneNode.Name);
                            noneElement.SetAttribute("CP", cpValue);
                            rangeElement.AppendChild(noneElement);
                            EmphasisList channels = this.legacyTables.GetTable("CP_TXSIGSYSITTYPE");
                            for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                            {
                                int channelId = Convert.ToInt32(channels.GetItem(channelIndex).Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                string signalingType;
                                this.GetFieldText("CP_TXSIGSYSITTYPE", channelId, -1, ref fieldDocument, out signalingType);
                                if (signalingType.Equals("MDC_SYS_CMP_TYPE"))
                                {
                                    cpValue = channelId.ToString(NumberFormatInfo.InvariantInfo);
                                    string alias;
                                    this.GetFieldText("CP_CNVPERSALIAS", channelId, -1, ref fieldDocument, out alias);
                                    XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                    aliasElement.SetAttribute("TypeID", "CNV_PER_CMP_TYPE");
                                    aliasElement.SetAttribute("CP", cpValue);
                                    aliasElement.InnerText = alias;
                                    rangeElement.AppendChild(aliasElement);
                                }
                            }
                            XmlNode selectedNode = rangeNode.SelectSingleNode("SELECTED");
                            cpValue = selectedNode.Attributes["CP"].Value;
                            XmlElement selectedElement = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                            selectedElement.SetAttribute("TypeID", "SELECTED");
                            selectedElement.SetAttribute("CP", cpValue);
                            rangeElement.AppendChild(selectedElement);
                            break;
                        }
                        string alarmType;
                        this.GetFieldText("MDCSYS_EMGCYATYPE", listID, listLetID, ref fieldDocument, out alarmType);
                        // With the alarm type STR_DISABLED only NONE is offered. In the ID form it
                        // is added only when NONE is the first selected kind.
                        if (alarmType.Equals("STR_DISABLED"))
                        {
                            XmlNode disabledNode = rangeNode.SelectSingleNode("NONE");
                            string disabledValue = disabledNode.Attributes["CP"].Value;
                            if (!hasIndexID)
                            {
                                XmlElement disabledElement = rangeDocument.CreateNode(XmlNodeType.Element, disabledNode.Name, string.Empty) as XmlElement;
                                disabledElement.SetAttribute("TypeID", disabledNode.Name);
                                disabledElement.SetAttribute("CP", disabledValue);
                                rangeElement.AppendChild(disabledElement);
                            }
                            else if (sourceKinds[0].Name.Equals("NONE"))
                            {
                                XmlElement disabledIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + disabledValue, string.Empty) as XmlElement;
                                disabledIdElement.SetAttribute("CP", disabledValue);
                                rangeElement.AppendChild(disabledIdElement);
                            }
                            break;
                        }
                        // Both the counting and the listing walk the channels in the
                        // CP_TXSIGSYSITTYPE list from legacyTables.
                        EmphasisList signalingChannels = this.legacyTables.GetTable("CP_TXSIGSYSITTYPE");
                        SortedList excluded = new SortedList();
                        // The first aliasFilter list whose first entry is a CNV_PER_CMP_TYPE entry
                        // supplies the channels to leave out.
                        if (aliasFilter != null)
                        {
                            for (int fieldListIndex = 0; fieldListIndex < aliasFilter.Count; fieldListIndex++)
                            {
                                SortedList entries = (SortedList)aliasFilter[fieldListIndex];
                                if (entries.Count > 0 && ((ChannelEntry)entries.GetByIndex(0)).FieldId.Equals("CNV_PER_CMP_TYPE"))
                                {
                                    excluded = entries;
                                    break;
                                }
                            }
                        }
                        // analogCount counts the considered ANLGCONV channels, and mdcCount counts
                        // the considered MDC channels. Excluded channels and channels with
                        // CP_CBCHANNEL 1 count toward neither.
                        int analogCount = 0;
                        int mdcCount = 0;
                        for (int channelIndex = 0; channelIndex < signalingChannels.GetCount(); channelIndex++)
                        {
                            int channelId = Convert.ToInt32(signalingChannels.GetItem(channelIndex).Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            // Any exclusion entry under the channel's ListID excludes it. No field
                            // name or ListLetID match is required here.
                            if (excluded.Count <= 0 || excluded[channelId] == null)
                            {
                                string cbChannel;
                                this.FindFieldText("CP_CBCHANNEL", channelId, -1, false, ref fieldDocument, out cbChannel);
                                // Only a CP_CBCHANNEL value of exactly 1 removes a channel. A
                                // missing or empty value keeps it.
                                if (string.IsNullOrEmpty(cbChannel) || !cbChannel.Equals("1"))
                                {
                                    string persType;
                                    this.GetFieldText("CP_PERSTYPE", channelId, -1, ref fieldDocument, out persType);
                                    if (persType.Equals("ANLGCONV"))
                                    {
                                        analogCount++;
                                    }
                                    string signalingType;
                                    this.GetFieldText("CP_TXSIGSYSITTYPE", channelId, -1, ref fieldDocument, out signalingType);
                                    if (signalingType.Equals("MDC_SYS_CMP_TYPE"))
                                    {
                                        mdcCount++;
                                        // CP is the channel's ListID. In the ID form the element
                                        // is added only when CNV_PER_CMP_TYPE is the first
                                        // selected kind, though mdcCount counts the channel either
                                        // way.
                                        string cpValue = channelId.ToString(NumberFormatInfo.InvariantInfo);
                                        string alias;
                                        this.GetFieldText("CP_CNVPERSALIAS", channelId, -1, ref fieldDocument, out alias);
                                        if (!hasIndexID)
                                        {
                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasElement.SetAttribute("TypeID", "CNV_PER_CMP_TYPE");
                                            aliasElement.SetAttribute("CP", cpValue);
                                            aliasElement.InnerText = alias;
                                            rangeElement.AppendChild(aliasElement);
                                        }
                                        else if (sourceKinds[0].Name.Equals("CNV_PER_CMP_TYPE"))
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                    }
                                }
                            }
                        }
                        // SELECTED is appended last only when the two counts are equal. For
                        // example, 3 analog channels that all use MDC signaling give 3 and 3, and
                        // SELECTED is added. Three analog channels with only two on MDC give 3 and
                        // 2, and it is not. Two zero counts are also equal.
                        if (analogCount != mdcCount)
                        {
                            break;
                        }
                        XmlNode allNode = rangeNode.SelectSingleNode("SELECTED");
                        string allValue = allNode.Attributes["CP"].Value;
                        if (!hasIndexID)
                        {
                            XmlElement allElement = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                            allElement.SetAttribute("TypeID", "SELECTED");
                            allElement.SetAttribute("CP", allValue);
                            rangeElement.AppendChild(allElement);
                        }
                        else if (sourceKinds[0].Name.Equals("SELECTED"))
                        {
                            XmlElement allIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + allValue, string.Empty) as XmlElement;
                            allIdElement.SetAttribute("CP", allValue);
                            rangeElement.AppendChild(allIdElement);
                        }
                        break;
                    }
                    case "AU_MDCSYS":
                    case "AU_MDCSYSID":
                    {
                        // The standard builder fills RANGE first. The removals below then act on
                        // the result in rangeDocument.
                        this.BuildStandardRange(fldID, listID, listLetID, sourceKinds, hasIndexID, ref rangeDocument, ref fieldDocument, aliasFilter);
                        // GetAliasInfo yields the aliasFilter entries for MDC_SYS_CMP_TYPE, keyed
                        // by ID. When it returns null, nothing is removed.
                        SortedList htSys = this.GetAliasInfo(aliasFilter, "MDC_SYS_CMP_TYPE");
                        if (htSys != null)
                        {
                            XmlNode dynRangeNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                            // After the standard build, choices whose CP is listed in aliasFilter
                            // under MDC_SYS_CMP_TYPE are removed. The index steps back one after
                            // each removal so the next child is not skipped. Every child must have
                            // a numeric CP here.
                            for (int choiceIndex = 0; choiceIndex < dynRangeNode.ChildNodes.Count; choiceIndex++)
                            {
                                if (htSys[Convert.ToInt32(dynRangeNode.ChildNodes[choiceIndex].Attributes["CP"].Value, NumberFormatInfo.InvariantInfo)] != null)
                                {
                                    dynRangeNode.RemoveChild(dynRangeNode.ChildNodes[choiceIndex]);
                                    choiceIndex--;
                                }
                            }
                        }
                        break;
                    }
                    case "ZP_PERSIT":
                    case "ZP_PERSITID":
                    case "CP_SCANPERSLISTIT":
                    case "CP_SCANPERSLISTITID":
                    case "CP_EMSYSIT":
                    case "CP_EMSYSITID":
                    case "CP_TGLISTIT":
                    case "CP_TGLISTITID":
                    case "SP_CNVPERCOMP":
                    case "SP_CNVPERCOMPID":
                    case "RC_RDINHIBITPERSIT":
                    case "RC_RDINHIBITPERSITID":
                    case "CP_STSRCHLSTITID":
                    case "CP_ENHCPRVCYIT":
                    case "CP_ENHCPRVCYITID":
                    case "SSP_CNVPERCOMP":
                    case "SSP_CNVPERCOMPID":
                    case "CP_DATAREVCHANLISTIT":
                    case "CP_DATAREVCHANLISTITID":
                    case "CP_TRUNKCHANLISTIT":
                    case "CP_TRUNKCHANLISTITID":
                    case "OTC_HMREVTITEM":
                    case "OTC_HMREVTITEMID":
                    case "QU_RVRTPERS":
                    case "QU_RVRTPERSID":
                    case "QU_QCIISYS":
                    case "QU_QCIISYSID":
                    case "CP_PHONESYSIT":
                    case "CP_PHONESYSITID":
                    case "CP_LCPSTLSTIT":
                    case "CP_LCPSTLSTITID":
                    case "LCPSTLST_VCLSTIT":
                    case "LCPSTLST_VCLSTITID":
                    case "LCPSTLST_DTLSTIT":
                    case "LCPSTLST_DTLSTITID":
                    case "LCPSTLST_RXGRPLSTIT":
                    case "LCPSTLST_RXGRPLSTITID":
                    case "CP_RASDATAITEM":
                    case "CP_RASDATAITEMID":
                    case "CP_MANDOWNPROFILEITEM":
                    case "CP_MANDOWNPROFILEITEMID":
                    case "CP_AESPRVCYIT":
                    case "CP_AESPRVCYITID":
                    case "RC_NCSISH":
                    case "RC_NCSISHID":
                    case "NCSB_NTPSERVERDNSISH":
                    case "NCSB_NTPSERVERDNSISHID":
                    case "NCSB_NTPSERVERDNSISH1":
                    case "NCSB_NTPSERVERDNSISH1ID":
                    case "BMSB_INTERMDIARYDNSISH":
                    case "BMSB_INTERMDIARYDNSISHID":
                    case "JTTDLL_OPTIONLISTIT":
                    case "JTTDLL_OPTIONLISTITID":
                    case "DESS_EMERGENCYGROUPITID":
                    case "DESS_EMERGENCYGROUPIT":
                    case "RC_HOMECHANNELITID":
                    case "RC_HOMECHANNELIT":
                    {
                        ArrayList dependencyFields;
                        // Every listed field goes to the standard builder. SSP_CNVPERCOMP does so
                        // only when FieldExists confirms it. Otherwise the method returns without
                        // the trailing ID0 pass.
                        if (!fldID.Equals("SSP_CNVPERCOMP") || this.fieldTables.FieldExists(fldID, out dependencyFields, true))
                        {
                            this.BuildStandardRange(fldID, listID, listLetID, sourceKinds, hasIndexID, ref rangeDocument, ref fieldDocument, aliasFilter);
                            break;
                        }
                        return;
                    }
                    case "BR_WLRVRTCI":
                    case "BR_WLRVRTCIID":
                    {
                        ArrayList dependencyFields;
                        // When FieldExists rejects the field, the method returns at once and
                        // leaves RANGE as prepared above.
                        if (!this.fieldTables.FieldExists(fldID, out dependencyFields, true))
                        {
                            return;
                        }
                        XmlNode remoteModeNode = null;
                        // The overload with true is given the edit document. A missing
                        // BR_WLREMCONMODE node fails with error 1042.
                        this.FindFieldNode("BR_WLREMCONMODE", listID, listLetID, true, ref fieldDocument, out remoteModeNode);
                        string remoteMode = remoteModeNode.InnerText;
                        int maxItems = 0;
                        // maxItems caps how many revert channels are listed: 5 for DC, 7 for
                        // TRC_7FREQUENCE and Trc15Frequencies for TRC_15FREQUENCE. Any other mode
                        // gives 0, so no channel is listed.
                        switch (remoteMode)
                        {
                            case "DC":
                                maxItems = 5;
                                break;
                            case "TRC_15FREQUENCE":
                                maxItems = DynamicRangeBuilder.Trc15Frequencies;
                                break;
                            case "TRC_7FREQUENCE":
                                maxItems = 7;
                                break;
                        }
                        if (rangeElement == null)
                        {
                            throw ErrorFactory.Create(1070u, base.GetType().ToString(), "GetItemRange", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                        }
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            XmlNode kindNode = sourceKinds[kindIndex];
                            if (kindNode.NodeType.Equals(XmlNodeType.Element))
                            {
                                string kindName = kindNode.Name;
                                if (kindName.Equals("NONE"))
                                {
                                    // The display form takes the NONE value from the definition's
                                    // ID attribute, while the ID form takes it from the CP
                                    // attribute.
                                    if (!hasIndexID)
                                    {
                                        XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                        noneElement.SetAttribute("TypeID", kindName);
                                        noneElement.SetAttribute("CP", kindNode.Attributes["ID"].Value);
                                        rangeElement.AppendChild(noneElement);
                                    }
                                    else
                                    {
                                        string noneValue = kindNode.Attributes["CP"].Value;
                                        XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + noneValue, string.Empty) as XmlElement;
                                        idElement.SetAttribute("CP", noneValue);
                                        rangeElement.AppendChild(idElement);
                                    }
                                }
                                else if (kindName.Equals("CNV_PER_CMP_TYPE"))
                                {
                                    string aliasField;
                                    bool useListLetId;
                                    this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                    // Candidates are the ZP_PERSIT entries whose TypeID is
                                    // CNV_PER_CMP_TYPE, in the order FindInstances returns them.
                                    // Each entry's text is the channel ID, used as CP and to look
                                    // up the alias. For example, in DC mode with eight such
                                    // entries, only the first five are listed.
                                    List<XmlNode> revertChannels = this.FindInstances("ZP_PERSIT", "TypeID", kindName);
                                    int addedCount = 0;
                                    foreach (XmlNode revertEntry in revertChannels)
                                    {
                                        if (addedCount >= maxItems)
                                        {
                                            break;
                                        }
                                        string cpValue = revertEntry.InnerText;
                                        // A non-numeric entry text throws FormatException and
                                        // reaches the last catch.
                                        int channelId = Convert.ToInt32(cpValue, NumberFormatInfo.InvariantInfo);
                                        XmlNode aliasNode;
                                        // The alias is looked up in the stored data. A channel
                                        // with no alias node fails with error 1042.
                                        this.FindFieldNode(aliasField, channelId, -1, out aliasNode);
                                        string aliasText = aliasNode.InnerText;
                                        if (!hasIndexID)
                                        {
                                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasElement.SetAttribute("TypeID", kindName);
                                            aliasElement.SetAttribute("CP", cpValue);
                                            aliasElement.InnerText = aliasText;
                                            rangeElement.AppendChild(aliasElement);
                                        }
                                        else
                                        {
                                            XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                            idElement.SetAttribute("CP", cpValue);
                                            rangeElement.AppendChild(idElement);
                                        }
                                        addedCount++;
                                    }
                                }
                            }
                        }
                        break;
                    }
                    case "CP_RXSIGSYSIT":
                    case "CP_RXSIGSYSITID":
                    case "CP_TXSIGSYSIT":
                    case "CP_TXSIGSYSITID":
                    {
                        // Legacy carriers list signaling systems from the lists, filtered by
                        // channel type. Other radios get fixed entries with CP 0, built from
                        // DSS_ALIAS.
                        if (this.radioInfo.IsLegacyCarrier())
                        {
                            // An unfiltered request in display form lists NONE plus every MDC,
                            // digital and QCII signaling system with a non-empty alias. CP follows
                            // the identifier that GetTableInfo reports.
                            if ((fldID.Equals("CP_RXSIGSYSIT") || fldID.Equals("CP_TXSIGSYSIT")) && listID == -1 && listLetID == -1)
                            {
                                for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                                {
                                    XmlNode kindNode = sourceKinds[kindIndex];
                                    if (kindNode.NodeType == XmlNodeType.Element)
                                    {
                                        string kindName = kindNode.Name;
                                        if (kindName.Equals("NONE"))
                                        {
                                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                            noneElement.SetAttribute("TypeID", kindName);
                                            noneElement.SetAttribute("CP", kindNode.Attributes["CP"].Value);
                                            rangeElement.AppendChild(noneElement);
                                        }
                                        else if (kindName.Equals("MDC_SYS_CMP_TYPE") || kindName.Equals("DIGITAL_SIG_SYS_CMP_TYPE") || kindName.Equals("QCII_SYS_CMP_TYPE"))
                                        {
                                            string aliasField;
                                            bool useListLetId;
                                            this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                            EmphasisList systems = this.legacyTables.GetTable(aliasField);
                                            for (int systemIndex = 0; systemIndex < systems.GetCount(); systemIndex++)
                                            {
                                                XmlNode systemNode = systems.GetItem(systemIndex);
                                                string aliasText = systemNode.InnerText;
                                                string systemId;
                                                if (useListLetId)
                                                {
                                                    systemId = systemNode.Attributes["ListLetID"].Value;
                                                }
                                                else
                                                {
                                                    systemId = systemNode.Attributes["ListID"].Value;
                                                }
                                                if (aliasText.Length != 0)
                                                {
                                                    XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                    aliasElement.SetAttribute("TypeID", kindName);
                                                    aliasElement.SetAttribute("CP", systemId);
                                                    aliasElement.InnerText = aliasText;
                                                    rangeElement.AppendChild(aliasElement);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                            // analogOrSelect5 routes the kinds. Analog and SELECT5 channels get
                            // NONE, MDC and QCII systems, and any other channel type gets only
                            // digital signaling systems.
                            bool analogOrSelect5 = true;
                            string persType;
                            this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out persType);
                            if (!persType.Equals("ANLGCONV") && !persType.Equals("SELECT5"))
                            {
                                analogOrSelect5 = false;
                            }
                            else
                            {
                                analogOrSelect5 = true;
                            }
                            for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                            {
                                XmlNode kindNode = sourceKinds[kindIndex];
                                if (kindNode.NodeType == XmlNodeType.Element)
                                {
                                    string kindName = kindNode.Name;
                                    if (kindName.Equals("NONE"))
                                    {
                                        if (analogOrSelect5)
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, kindName, string.Empty) as XmlElement;
                                                noneElement.SetAttribute("TypeID", kindName);
                                                noneElement.SetAttribute("CP", kindNode.Attributes["CP"].Value);
                                                rangeElement.AppendChild(noneElement);
                                            }
                                            else
                                            {
                                                string noneValue = kindNode.Attributes["CP"].Value;
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + noneValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", noneValue);
                                                rangeElement.AppendChild(idElement);
                                            }
                                        }
                                    }
                                    else if ((kindName.Equals("MDC_SYS_CMP_TYPE") && analogOrSelect5) || (kindName.Equals("DIGITAL_SIG_SYS_CMP_TYPE") && !analogOrSelect5) || (kindName.Equals("QCII_SYS_CMP_TYPE") && analogOrSelect5))
                                    {
                                        string aliasField;
                                        bool useListLetId;
                                        this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                        EmphasisList systems = this.legacyTables.GetTable(aliasField);
                                        for (int systemIndex = 0; systemIndex < systems.GetCount(); systemIndex++)
                                        {
                                            XmlNode systemNode = systems.GetItem(systemIndex);
                                            string aliasText = systemNode.InnerText;
                                            string systemId;
                                            if (useListLetId)
                                            {
                                                systemId = systemNode.Attributes["ListLetID"].Value;
                                            }
                                            else
                                            {
                                                systemId = systemNode.Attributes["ListID"].Value;
                                            }
                                            if (aliasText.Length != 0)
                                            {
                                                if (!hasIndexID)
                                                {
                                                    XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                    aliasElement.SetAttribute("TypeID", kindName);
                                                    aliasElement.SetAttribute("CP", systemId);
                                                    aliasElement.InnerText = aliasText;
                                                    rangeElement.AppendChild(aliasElement);
                                                }
                                                else
                                                {
                                                    XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + systemId, string.Empty) as XmlElement;
                                                    idElement.SetAttribute("CP", systemId);
                                                    rangeElement.AppendChild(idElement);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                        // When signaling is disabled on a non-legacy carrier, no entry is added.
                        if (this.radioInfo.IsSignalingDisabled())
                        {
                            break;
                        }
                        string cpValue = "0";
                        // The ID fields always get a single ID0 entry, whatever the channel.
                        if (fldID.Equals("CP_RXSIGSYSITID") || fldID.Equals("CP_TXSIGSYSITID"))
                        {
                            XmlElement zeroIdElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                            zeroIdElement.SetAttribute("CP", cpValue);
                            rangeElement.AppendChild(zeroIdElement);
                            break;
                        }
                        if (!fldID.Equals("CP_RXSIGSYSIT") && !fldID.Equals("CP_TXSIGSYSIT"))
                        {
                            break;
                        }
                        // An unfiltered display request lists NONE and the digital signaling
                        // system, both with CP 0. The alias comes from the DSS_ALIAS node at
                        // ListID 0.
                        if (listID == -1 && listLetID == -1)
                        {
                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                            noneElement.SetAttribute("TypeID", "NONE");
                            noneElement.SetAttribute("CP", cpValue);
                            rangeElement.AppendChild(noneElement);
                            XmlNode dssNode;
                            this.GetListNode("DSS_ALIAS", 0, -1, out dssNode);
                            XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                            aliasElement.SetAttribute("TypeID", "DIGITAL_SIG_SYS_CMP_TYPE");
                            aliasElement.SetAttribute("CP", cpValue);
                            aliasElement.InnerText = dssNode.InnerText;
                            rangeElement.AppendChild(aliasElement);
                            break;
                        }
                        string channelType;
                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out channelType);
                        // An analog channel gets only NONE. Any other channel gets only the
                        // digital signaling system entry.
                        if (channelType.Equals("ANLGCONV"))
                        {
                            XmlElement noneElement = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                            noneElement.SetAttribute("TypeID", "NONE");
                            noneElement.SetAttribute("CP", cpValue);
                            rangeElement.AppendChild(noneElement);
                            break;
                        }
                        XmlNode digitalSystemNode;
                        this.GetListNode("DSS_ALIAS", 0, -1, out digitalSystemNode);
                        XmlElement digitalSystemElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                        digitalSystemElement.SetAttribute("TypeID", "DIGITAL_SIG_SYS_CMP_TYPE");
                        digitalSystemElement.SetAttribute("CP", cpValue);
                        // If no DSS_ALIAS node exists, the ALIAS entry is still added, with empty
                        // text.
                        if (digitalSystemNode != null)
                        {
                            digitalSystemElement.InnerText = digitalSystemNode.InnerText;
                        }
                        rangeElement.AppendChild(digitalSystemElement);
                        break;
                    }
                    case "TP_PERSIT":
                    case "TP_PERSITID":
                    case "DATAREVERT_PERSIT":
                    case "DATAREVERT_PERSITID":
                    {
                        ArrayList dependencyFields;
                        // When the field does not exist, the case adds nothing and ends normally,
                        // so the ID0 pass still runs.
                        if (!this.fieldTables.FieldExists(fldID, out dependencyFields, true))
                        {
                            break;
                        }
                        string cpValue = string.Empty;
                        // Every element kind is read as a channel list through GetTableInfo. This
                        // case adds no NONE or SELECTED entry of its own.
                        for (int kindIndex = 0; kindIndex < sourceKinds.Count; kindIndex++)
                        {
                            XmlNode kindNode = sourceKinds[kindIndex];
                            if (kindNode.NodeType.Equals(XmlNodeType.Element))
                            {
                                string kindName = kindNode.Name;
                                string aliasField;
                                bool useListLetId;
                                this.GetTableInfo(kindName, out aliasField, out useListLetId);
                                EmphasisList channels = this.legacyTables.GetTable(aliasField);
                                for (int channelIndex = 0; channelIndex < channels.GetCount(); channelIndex++)
                                {
                                    XmlNode channel = channels.GetItem(channelIndex);
                                    int channelId = Convert.ToInt32(channel.Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                                    string persType = string.Empty;
                                    this.GetFieldText("CP_PERSTYPE", channelId, -1, ref fieldDocument, out persType);
                                    bool include = false;
                                    // TP fields take CAPPLUSVOICECONV channels, and DATAREVERT
                                    // fields take CAPPLUSDATACONV channels. No other channel type
                                    // is listed.
                                    if (!fldID.Equals("TP_PERSIT") && !fldID.Equals("TP_PERSITID"))
                                    {
                                        if ((fldID.Equals("DATAREVERT_PERSIT") || fldID.Equals("DATAREVERT_PERSITID")) && persType.Equals("CAPPLUSDATACONV"))
                                        {
                                            include = true;
                                        }
                                    }
                                    else if (persType.Equals("CAPPLUSVOICECONV"))
                                    {
                                        include = true;
                                    }
                                    if (include)
                                    {
                                        string aliasText = channel.InnerText;
                                        if (useListLetId)
                                        {
                                            cpValue = channel.Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            cpValue = channel.Attributes["ListID"].Value;
                                        }
                                        if (aliasText.Length != 0)
                                        {
                                            if (!hasIndexID)
                                            {
                                                XmlElement aliasElement = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                                aliasElement.SetAttribute("TypeID", kindName);
                                                aliasElement.SetAttribute("CP", cpValue);
                                                aliasElement.InnerText = aliasText;
                                                rangeElement.AppendChild(aliasElement);
                                            }
                                            else
                                            {
                                                XmlElement idElement = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + cpValue, string.Empty) as XmlElement;
                                                idElement.SetAttribute("CP", cpValue);
                                                rangeElement.AppendChild(idElement);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
                // The first ID0 is kept and later ones are removed. This applies only in the ID
                // form that walked every kind, where several fixed kinds can each contribute CP 0.
                // For example, SELECTED and LASTFREECH in the SP_DSGTXMEM case both add ID0, and
                // the second is removed. The list is gathered and counted before any removal.
                if (hasIndexID && excludeOwnID && !ownItemDependent)
                {
                    XmlNodeList zeroIdNodes = rangeElement.SelectNodes("ID0");
                    if (zeroIdNodes.Count > 1)
                    {
                        for (int count = 1; count < zeroIdNodes.Count; count++)
                        {
                            rangeElement.RemoveChild(zeroIdNodes[count]);
                        }
                    }
                }
            }
            catch (CCustomException)
            {
                // Coded errors raised in the branches, such as 1084, 1092 and 1064, pass through
                // unchanged.
                throw;
            }
            catch (NullReferenceException)
            {
                // A missing node becomes error 1042. The field and item identifiers are added to
                // its message.
                CCustomException ex5 = ErrorFactory.Create(1042u, base.GetType().ToString(), "GetDynamicRange", Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                string errorMessage5 = string.Format("Not found. fldID: {0}, listID: {1}, listLetID: {2}", fldID, listID, listLetID);
                ex5.AddErrorMessage(errorMessage5);
                throw ex5;
            }
            catch (Exception ex6)
            {
                // Any other exception gets the same message attached and is handed to
                // ErrorFactory.Handle. This method does not rethrow it.
                string errorMessage6 = string.Format("Not found. fldID: {0}, listID: {1}, listLetID: {2}", fldID, listID, listLetID);
                CCustomException.AddOtherErrorMessage(errorMessage6, ex6);
                ErrorFactory.Handle(ex6);
            }
        }
    }
}
