/*
 * Narrows or rebuilds the RANGE element of a field's range document so the choices or limits
 * offered for one tag fit the radio's model, firmware and the values already set in other fields.
 * A registered channel attribute handler takes the tag when one exists; otherwise a switch on the
 * tag name runs. Most cases read sibling fields of the same item, then remove choices, append
 * generated ALIAS or ID choices, or rewrite Min and Max. A listID and listLetID of -1 and -1 means
 * no specific item. Unknown tags throw, and null references inside become a custom "Not found"
 * error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using CommunicationController;
using ModelHandler;
using custom_exception;
using CommonInterface.Structures;
using CommonInterface.Constants;

namespace cpservices
{
    internal partial class DynamicRangeBuilder : IDisposable
    {
        /// <summary>
        /// rangeDocument is edited in place and is passed by ref, so when it arrives null the
        /// loaded definition replaces the caller's reference. fieldDocument supplies the current
        /// values of related fields through GetFieldText, FindFieldNode and similar helpers, while
        /// some cases read codeplugData or the legacy tables directly instead. extendedMode is only
        /// passed on to the handler or the overload. aliasFilter is read only by the per-item scan
        /// list case or passed on.
        /// </summary>
        public void BuildDynamicRange(string tagNameStr, int listID, int listLetID, bool extendedMode, ref XmlDocument rangeDocument, ref XmlDocument fieldDocument, ArrayList aliasFilter)
        {
            // Every case runs inside this try, so the three catch clauses at the end decide how a
            // failure reaches the caller. Custom errors pass through untouched, null references
            // become error 1042 with the tag and item ids, and anything else goes to
            // ErrorFactory.Handle.
            try
            {
                // The version info is read before the switch because CP_MYCALLADCRTR,
                // MTST_REPEATERTYPE and CP_COLORCODE compare firmware against versionCode, and
                // CP_MYCALLADCRTR and CP_COLORCODE also test scaleId.
                short scaleId;
                string versionCode;
                radioInfo.GetVersionInfo(out scaleId, out versionCode);

                // Only scale 1 trims versionCode to its first four characters, which is the same width
                // as the "0400" and "0300" version strings it is compared with. For example, a
                // code of "0412XX" becomes "0412". A code shorter than four characters makes
                // Substring throw.
                if (scaleId == 1)
                {
                    versionCode = versionCode.Substring(0, 4);
                }

                // A null range document is loaded from the field definition, so every case below
                // can assume the document and its RANGE element exist. The definition's dependency
                // and item flag are read but not used here.
                if (rangeDocument == null)
                {
                    string dependency;
                    bool itemDependent;

                    // The range document travels by ref, so assigning the loaded definition here
                    // also replaces the caller's null reference.
                    fieldTables.GetFieldDefinition(tagNameStr, out dependency, out itemDependent, out rangeDocument);
                }

                // A handler registered under the radio data programming application for this tag
                // owns the whole range. When one is found, it builds the range and the method
                // returns, so none of the switch cases below run for that tag.
                ChannelAttributeBase handler = attributeHandlers.Find(ApplicationData.eApplicationNames.RadioDataProgramming, tagNameStr);

                if (handler != null)
                {
                    handler.BuildDynamicRange(tagNameStr, listID, listLetID, extendedMode, ref rangeDocument, ref fieldDocument, aliasFilter);
                    return;
                }

                ArrayList cnvPerListItems;
                string cnvPerCompCode;
                string cnvPerCompCode1;
                XmlNode cnvPerListNode;
                XmlNode aliasNode;

                // The tag name picks one case. Labels are exact, case-sensitive string matches,
                // and any tag not listed falls to default, which throws error 1063. A tag
                // therefore has to appear here, even with an empty body, to be accepted.
                switch (tagNameStr)
                {
                    // These power tags are accepted but need no change, so the range stays as the
                    // definition gave it. Without these labels they would reach default and throw.
                    case "BR_DCTXPWER":
                    case "BR_DCTXPWER1":
                    case "BR_DCTXPWER2":
                        break;

                    // The selectable ids depend on the companion TYPE field, so its tag name is
                    // passed to BuildTypeRange together with the same item ids.
                    case "RD_LASTSELPERSITID":
                        BuildTypeRange("RD_LASTSELPERSITTYPE", listID, listLetID, ref rangeDocument, ref fieldDocument);
                        break;

                    case "RD_LASTPRIVPERSITID":
                        BuildTypeRange("RD_LASTPRIVPERSITTYPE", listID, listLetID, ref rangeDocument, ref fieldDocument);
                        break;

                    case "TEL_IOCONFIG":
                        // With no specific item there is no list id to test below, so the range is
                        // left as loaded. Returning here has the same effect as break, because
                        // nothing follows the switch inside the try.
                        if (listID == -1 && listLetID == -1)
                        {
                            return;
                        }

                        XmlNode telRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                        // Portable and mobile models share the rules for lists 0 to 2 but differ
                        // in how many further lists are valid: portables accept 3 to 7, mobiles
                        // only 3 to 5. For example, listID 6 removes QUERYSTATUS on a portable but
                        // throws error 1053 on a mobile. A model that is neither throws 1026.
                        if (radioInfo.IsPortableModel())
                        {
                            if (listID == 0 || listID == 1 || listID == 2)
                            {
                                // On the first three lists the five pulse, pin and announce
                                // choices are removed outright.
                                RangeNodeOps.RemoveChoices(telRange,
                                    "CPBLEMAKEPULSE",
                                    "CPBLESETPINVLT",
                                    "CPBLETGLPINVLT",
                                    "ANNCVIOSSTAT",
                                    "ANNCSTATTXT");

                                // QUERYSTATUS survives only when HasLimitedDisplay returns true.
                                // On a full display it is removed, as on the later lists.
                                if (!radioInfo.HasLimitedDisplay())
                                {
                                    RangeNodeOps.RemoveChoices(telRange, "QUERYSTATUS");
                                }
                            }
                            else if (listID == 3 || listID == 4 || listID == 5 || listID == 6 || listID == 7)
                            {
                                // Lists 3 to 7 keep every choice except QUERYSTATUS.
                                RangeNodeOps.RemoveChoices(telRange, "QUERYSTATUS");
                            }
                            else
                            {
                                // ErrorFactory.Create returns a custom exception, so this error
                                // leaves through the first catch unchanged rather than being
                                // wrapped as 1042.
                                throw ErrorFactory.Create(1053u,
                                    GetType().ToString(),
                                    "GetDynamicRange",
                                    System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                            }
                        }
                        else
                        {
                            if (radioInfo.IsMobileModel())
                            {
                                if (listID == 0 || listID == 1 || listID == 2)
                                {
                                    RangeNodeOps.RemoveChoices(telRange,
                                        "CPBLEMAKEPULSE",
                                        "CPBLESETPINVLT",
                                        "CPBLETGLPINVLT",
                                        "ANNCVIOSSTAT",
                                        "ANNCSTATTXT");

                                    if (!radioInfo.HasLimitedDisplay())
                                    {
                                        RangeNodeOps.RemoveChoices(telRange, "QUERYSTATUS");
                                    }
                                }
                                else if (listID == 3 || listID == 4 || listID == 5)
                                {
                                    // Mobiles accept only lists 3 to 5 here. A listID of 6 or 7,
                                    // which is valid on a portable, falls through to the 1053
                                    // error.
                                    RangeNodeOps.RemoveChoices(telRange, "QUERYSTATUS");
                                }
                                else
                                {
                                    throw ErrorFactory.Create(1053u,
                                        GetType().ToString(),
                                        "GetDynamicRange",
                                        System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                                }
                            }
                            else
                            {
                                // Only portable and mobile models have a TEL_IOCONFIG range, and
                                // every other model type is rejected with error 1026.
                                throw ErrorFactory.Create(1026u,
                                    GetType().ToString(),
                                    "GetDynamicRange",
                                    System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                            }
                        }

                        break;

                    // Each ID-suffixed list item tag here is built by the overload that takes an
                    // extra flag, passed true. The matching tags without the suffix further down
                    // pass false. All other arguments, including extendedMode and aliasFilter, are
                    // forwarded unchanged.
                    case "CP_TXSIGSYSITID":
                    case "CP_RXSIGSYSITID":
                    case "AU_MDCSYSID":
                    case "ZP_PERSITID":
                    case "CP_SCANPERSLISTITID":
                    case "CP_EMSYSITID":
                    case "CP_TGLISTITID":
                    case "SP_CNVPERCOMPID":
                    case "RC_RDINHIBITPERSITID":
                    case "MDCSYS_MDCEMGCYPERSID":
                    case "ACCY_DATARVTCHNLID":
                    case "AU_RVRTPERSID":
                    case "SP_DSGTXMEMID":
                    case "OTC_UCLITEMID":
                    case "OTC_TXTMSGITEMID":
                    case "DESS_DIGITEMRVRTPERSITID":
                    case "TEL_QTXTMSGITEMID":
                    case "TEL_DUCLITEMID":
                    case "CP_GPSRVRTPERSITID":
                    case "CP_UKPPERSID":
                    case "CP_ENHCPRVCYITID":
                    case "CP_STSRCHLSTITID":
                    case "SSP_CNVPERCOMPID":
                    case "CP_TRUNKCHANLISTITID":
                    case "CP_DATAREVCHANLISTITID":
                    case "TP_PERSITID":
                    case "DATAREVERT_PERSITID":
                    case "OTC_HMREVTITEMID":
                    case "QU_RVRTPERSID":
                    case "QU_QCIISYSID":
                    case "BR_WLRVRTCIID":
                    case "PGK_UCLITEMID":
                    case "CP_PHONESYSITID":
                    case "TEL_OTTRPITID":
                    case "CP_LCPSTLSTITID":
                    case "LCPSTLST_VCLSTITID":
                    case "LCPSTLST_DTLSTITID":
                    case "LCPSTLST_RXGRPLSTITID":
                    case "CP_RASDATAITEMID":
                    case "CP_MANDOWNPROFILEITEMID":
                    case "CP_AESPRVCYITID":
                    case "RC_NCSISHID":
                    case "NCSB_NTPSERVERDNSISHID":
                    case "NCSB_NTPSERVERDNSISH1ID":
                    case "BMSB_INTERMDIARYDNSISHID":
                    case "DESS_EMERGENCYGROUPITID":
                    case "RC_HOMECHANNELITID":
                    case "MBPTTCHANSELECTION_ITEM1ID":
                    case "MBPTTCHANSELECTION_ITEM2ID":
                    case "MBPTTCHANSELECTION_ITEM3ID":
                    case "MBPTTCHANSELECTION_ITEM4ID":
                    case "MBPTTCHANSELECTION_ITEM5ID":
                    case "MBPTTCHANSELECTION_ITEM6ID":
                    case "MBPTTCHANSELECTION_ITEM7ID":
                        BuildDynamicRange(tagNameStr, listID, listLetID, true, extendedMode, ref rangeDocument, ref fieldDocument, aliasFilter);
                        break;

                    // Built like the other ID tags. Afterwards the first child of the rebuilt
                    // RANGE gets the attribute Default="true"; an empty range gets no such mark.
                    case "JTTDLL_OPTIONLISTITID":
                        BuildDynamicRange(tagNameStr, listID, listLetID, true, extendedMode, ref rangeDocument, ref fieldDocument, aliasFilter);
                        // The indexer returns the first child element named RANGE, the same node
                        // the other cases reach through SelectSingleNode("RANGE").
                        XmlNode range = rangeDocument.DocumentElement["RANGE"];

                        if (range.ChildNodes != null && range.ChildNodes.Count > 0)
                        {
                            XmlNode node = range.FirstChild;
                            // The attribute is created by rangeDocument itself, because an
                            // attribute owned by another document cannot be appended to this node.
                            XmlAttribute attr = rangeDocument.CreateAttribute("Default");
                            attr.Value = "true";
                            node.Attributes.Append(attr);
                        }

                        break;

                    // The tags without the ID suffix go to the same overload with the flag set to
                    // false.
                    case "CP_TXSIGSYSIT":
                    case "CP_RXSIGSYSIT":
                    case "AU_MDCSYS":
                    case "ZP_PERSIT":
                    case "CP_SCANPERSLISTIT":
                    case "CP_EMSYSIT":
                    case "CP_TGLISTIT":
                    case "SP_CNVPERCOMP":
                    case "RC_RDINHIBITPERSIT":
                    case "MDCSYS_MDCEMGCYPERS":
                    case "ACCY_DATARVTCHNL":
                    case "ACCY_PREDATARVTCHNL":
                    case "AU_RVRTPERS":
                    case "SP_DSGTXMEM":
                    case "OTC_UCLITEM":
                    case "OTC_TXTMSGITEM":
                    case "TEL_QTXTMSGITEM":
                    case "TEL_DUCLITEM":
                    case "CP_GPSRVRTPERSIT":
                    case "CP_UKPPERS":
                    case "CP_ENHCPRVCYIT":
                    case "SSP_CNVPERCOMP":
                    case "CP_TRUNKCHANLISTIT":
                    case "CP_DATAREVCHANLISTIT":
                    case "TP_PERSIT":
                    case "DATAREVERT_PERSIT":
                    case "OTC_HMREVTITEM":
                    case "QU_RVRTPERS":
                    case "QU_QCIISYS":
                    case "BR_WLRVRTCI":
                    case "PGK_UCLITEM":
                    case "CP_PHONESYSIT":
                    case "TEL_OTTRPIT":
                    case "CP_LCPSTLSTIT":
                    case "LCPSTLST_VCLSTIT":
                    case "LCPSTLST_DTLSTIT":
                    case "LCPSTLST_RXGRPLSTIT":
                    case "CP_RASDATAITEM":
                    case "CP_MANDOWNPROFILEITEM":
                    case "CP_AESPRVCYIT":
                    case "RC_NCSISH":
                    case "NCSB_NTPSERVERDNSISH":
                    case "NCSB_NTPSERVERDNSISH1":
                    case "BMSB_INTERMDIARYDNSISH":
                    case "MBPTTCHANSELECTION_ITEM1":
                    case "MBPTTCHANSELECTION_ITEM2":
                    case "MBPTTCHANSELECTION_ITEM3":
                    case "MBPTTCHANSELECTION_ITEM4":
                    case "MBPTTCHANSELECTION_ITEM5":
                    case "MBPTTCHANSELECTION_ITEM6":
                    case "MBPTTCHANSELECTION_ITEM7":
                        BuildDynamicRange(tagNameStr, listID, listLetID, false, extendedMode, ref rangeDocument, ref fieldDocument, aliasFilter);
                        break;

                    // Same as the JTTDLL ID case but with the flag false. DESS_DIGITEMRVRTPERSIT
                    // shares this path, so its first rebuilt choice is also marked Default.
                    // DESS_DIGITEMRVRTPERSITID, which sits in the plain ID list above, gets no
                    // such mark.
                    case "JTTDLL_OPTIONLISTIT":
                    case "DESS_DIGITEMRVRTPERSIT":
                        BuildDynamicRange(tagNameStr, listID, listLetID, false, extendedMode, ref rangeDocument, ref fieldDocument, aliasFilter);
                        XmlNode listRange = rangeDocument.DocumentElement["RANGE"];

                        if (listRange.ChildNodes != null && listRange.ChildNodes.Count > 0)
                        {
                            XmlNode firstNode = listRange.FirstChild;
                            XmlAttribute defaultAttr = rangeDocument.CreateAttribute("Default");
                            defaultAttr.Value = "true";
                            firstNode.Attributes.Append(defaultAttr);
                        }

                        break;

                    // The slot choices depend on the personality type of the same channel. The two
                    // CAPPLUS voice types are trimmed only on repeaters, DGTLCONV6PT25 is trimmed
                    // according to the preconfiguration flag, and any other type keeps the full
                    // range.
                    case "CP_PHONEGWEN":
                        if (listID == -1 && listLetID == -1)
                        {
                            return;
                        }

                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out string phonePersType);

                        // Because both voice types are negated first, this block handles every
                        // other personality type. The repeater handling below is left to the two
                        // CAPPLUS voice types only.
                        if (!phonePersType.Equals("CAPPLUSVOICECONV") && !phonePersType.Equals("LINKEDCAPPLUSVOICECONV"))
                        {
                            if (!phonePersType.Equals("DGTLCONV6PT25"))
                            {
                                break;
                            }

                            string preConfigEnabled = string.Empty;
                            // The preconfiguration flag is read from list 0 with no list letter
                            // rather than from the current item.
                            this.FindFieldText("BRPC_DPPPRECFGEN", 0, -1, false, ref fieldDocument, out preConfigEnabled);

                            // A null or empty value leaves both sets of slot choices in place.
                            if (string.IsNullOrEmpty(preConfigEnabled))
                            {
                                break;
                            }

                            XmlNode slotRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                            // With the flag at "0", the two preconfigured slot choices go and
                            // SLOT1AND2 remains. Any other value, such as "1", removes SLOT1AND2
                            // and keeps the preconfigured ones. So exactly one form of the
                            // dual-slot choice is offered.
                            if (preConfigEnabled.Equals("0"))
                            {
                                RangeNodeOps.RemoveChoices(slotRange, "SLOT1AND2WITHPRECONF1", "SLHJ8IHP6HZJHAQGKYEF3");
                                break;
                            }

                            RangeNodeOps.RemoveChoices(slotRange, "SLOT1AND2");
                            break;
                        }

                        // CAPPLUS voice channels on models that are not repeaters keep every
                        // choice.
                        if (!radioInfo.IsRepeaterModel())
                        {
                            break;
                        }

                        XmlNode multiSiteRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // On repeaters, both multi-site slots and the two preconfigured dual-slot
                        // choices are removed for CAPPLUS voice channels.
                        RangeNodeOps.RemoveChoices(multiSiteRange,
                            "MULTISITESLOT1",
                            "MULTISITESLOT2",
                            "SLOT1AND2WITHPRECONF1",
                            "SLHJ8IHP6HZJHAQGKYEF3");
                        break;

                    // The range is turned into a fixed value range whose Min and Max both hold the
                    // current BR_WLRVRTCI value, so only that one number is valid. For example, a
                    // value of "7" gives Min 7, Max 7 and StepSize 1.
                    case "BR_WLRVTCHLNUM":
                        XmlElement wlRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE") as XmlElement;
                        // XmlElement.RemoveAll drops attributes as well as children. That is why
                        // type and fixed must be set after it, not before.
                        wlRange.RemoveAll();
                        wlRange.SetAttribute("type", "value");
                        wlRange.SetAttribute("fixed", "true");
                        XmlNode wlMin = rangeDocument.CreateNode(XmlNodeType.Element, "Min", string.Empty);
                        XmlNode wlMax = rangeDocument.CreateNode(XmlNodeType.Element, "Max", string.Empty);
                        XmlNode wlStep = rangeDocument.CreateNode(XmlNodeType.Element, "StepSize", string.Empty);
                        // The value is read once and copied to both bounds, which is what pins the
                        // range to a single value.
                        string wlChannel = this.GetFieldValue("BR_WLRVRTCI", 0, -1, 0, ref fieldDocument);
                        wlMax.InnerText = wlChannel;
                        wlMin.InnerText = wlChannel;
                        wlStep.InnerText = "1";
                        wlRange.AppendChild(wlMin);
                        wlRange.AppendChild(wlMax);
                        wlRange.AppendChild(wlStep);
                        break;

                    // COMPANDING and HEARCLEAR are removed when the audio path is flat. Repeaters
                    // test BR_RPTRAUDIOTYPE, and the value that counts depends on the repeater
                    // type. Portables test AC_RXAUDTYP. Mobiles and any other model keep the full
                    // range.
                    case "CP_HCS":
                        if (radioInfo.IsRepeaterModel())
                        {
                            XmlNode hcsRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                            string repeaterAudioType = string.Empty;
                            // Read before the type tests because both repeater branches compare
                            // it.
                            this.GetFieldText("BR_RPTRAUDIOTYPE", 0, -1, ref fieldDocument, out repeaterAudioType);

                            // Types B and D test for "RXTXFLAT" below. Types A and C test for
                            // "FLATUA". Any other repeater type leaves the range alone.
                            if (!radioInfo.IsRepeaterTypeB() && !radioInfo.IsRepeaterTypeD())
                            {
                                // && binds tighter than ||, so this reads as (neither A nor C) or
                                // (not FLATUA). Removal therefore happens only for a type A or C
                                // repeater whose audio type is FLATUA.
                                if (!radioInfo.IsRepeaterTypeA() && !radioInfo.IsRepeaterTypeC() || !repeaterAudioType.Equals("FLATUA"))
                                {
                                    break;
                                }

                                RangeNodeOps.RemoveChoices(hcsRange, "COMPANDING", "HEARCLEAR");
                                break;
                            }

                            if (!repeaterAudioType.Equals("RXTXFLAT"))
                            {
                                break;
                            }

                            RangeNodeOps.RemoveChoices(hcsRange, "COMPANDING", "HEARCLEAR");
                            break;
                        }

                        // From here on the model is not a repeater. Only portables are trimmed, so
                        // mobiles break out unchanged.
                        if (!radioInfo.IsPortableModel())
                        {
                            break;
                        }

                        XmlNode rxAudioRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        string rxAudioType = string.Empty;
                        this.GetFieldText("AC_RXAUDTYP", 0, -1, ref fieldDocument, out rxAudioType);

                        if (!rxAudioType.Equals("FLATUA"))
                        {
                            break;
                        }

                        RangeNodeOps.RemoveChoices(rxAudioRange, "COMPANDING", "HEARCLEAR");
                        break;

                    // When the current value is ANLGCONV or DGTLCONV6PT25, every other listed type
                    // is removed, leaving only the current one among them. Any other current
                    // value, including the CAPPLUS types, keeps all choices.
                    case "CP_PERSTYPE":
                        string persTypeText = string.Empty;
                        // The value is taken from the field document node when one exists. Only
                        // when that lookup yields null is it read through ReadFieldValue, so the
                        // field document takes precedence.
                        this.GetFieldNode("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out XmlNode persTypeNode);

                        if (persTypeNode != null)
                        {
                            persTypeText = persTypeNode.InnerText;
                        }
                        else
                        {
                            this.ReadFieldValue("CP_PERSTYPE", listID, listLetID, ref persTypeText);
                        }

                        XmlNode persTypeRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                        if (persTypeText.Equals("ANLGCONV"))
                        {
                            RangeNodeOps.RemoveChoices(persTypeRange,
                                "DGTLCONV6PT25",
                                "CAPPLUSSYSCONV",
                                "CAPPLUSVOICECONV",
                                "CAPPLUSDATACONV",
                                "LINKEDCAPPLUSSYSCONV",
                                "LINKEDCAPPLUSVOICECONV",
                                "LINKEDCAPPLUSDATACONV");
                            break;
                        }

                        if (!persTypeText.Equals("DGTLCONV6PT25"))
                        {
                            break;
                        }

                        RangeNodeOps.RemoveChoices(persTypeRange,
                            "ANLGCONV",
                            "CAPPLUSSYSCONV",
                            "CAPPLUSVOICECONV",
                            "CAPPLUSDATACONV",
                            "LINKEDCAPPLUSSYSCONV",
                            "LINKEDCAPPLUSVOICECONV",
                            "LINKEDCAPPLUSDATACONV");
                        break;

                    // Builds a choice list of digital group call aliases, but only when the field
                    // is defined for this radio. Otherwise the range is left unchanged.
                    case "RXTG_DGUCLCOMP":
                        if (!fieldTables.FieldExists(tagNameStr, out cnvPerListItems, true))
                        {
                            break;
                        }

                        string firmwareVersion;
                        radioInfo.GetFirmwareVersion(out firmwareVersion);
                        firmwareVersion = firmwareVersion.Substring(0, 4);

                        XmlNode digitalUclRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // The range becomes a choice range. Existing children are not cleared, so
                        // NONE and the aliases are appended after whatever the definition already
                        // listed.
                        digitalUclRange.Attributes["type"].Value = "choice";

                        // NONE with CP 0 is always appended before any alias.
                        XmlElement digitalNoneE = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                        digitalNoneE.SetAttribute("TypeID", "NONE");
                        digitalNoneE.SetAttribute("CP", "0");
                        digitalUclRange.AppendChild(digitalNoneE);

                        // The leading // searches the whole codeplug for DU_CALLTYPE elements at
                        // any depth, in document order. The aliases therefore appear in the order
                        // the call list stores them.
                        XmlNodeList duCallTypeList = codeplugData.DocumentElement.SelectNodes("//DU_CALLTYPE");

                        for (int i = 0; i < duCallTypeList.Count; i++)
                        {
                            // Both ids are parsed with the invariant culture. A missing attribute
                            // causes a null reference, which the catch at the end turns into error
                            // 1042.
                            int duListId = Convert.ToInt32(duCallTypeList[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            int duListLetId = Convert.ToInt32(duCallTypeList[i].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);

                            // Only group call entries become choices. For example, entries with
                            // ListLetID 2 as GRPCALL and 3 as PRIVCALL yield NONE (CP 0) followed
                            // by one ALIAS with CP 2 and the text of DU_CALLALIAS for list letter
                            // 2.
                            if (duCallTypeList[i].InnerText.Equals("GRPCALL"))
                            {
                                this.GetListNode("DU_CALLALIAS", duListId, duListLetId, out XmlNode duAliasNode);

                                // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                // instead of "1"
                                XmlElement duAliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                duAliasE.SetAttribute("TypeID", "DIGITAL_UCL_DLL_TYPE");
                                duAliasE.SetAttribute("CP", duListLetId.ToString(NumberFormatInfo.InvariantInfo));
                                duAliasE.InnerText = duAliasNode.InnerText;
                                digitalUclRange.AppendChild(duAliasE);
                            }
                        }

                        break;

                    // Six CAPPLUS tags share one body. The tags ending in ID get a cleared range
                    // of ID elements; the others keep the definition's children and receive ALIAS
                    // elements carrying the call alias text. In both forms the entries come from
                    // every CAPPLUSGRPCALL in the codeplug's CAPPLUSUCL_CALLTYPE nodes.
                    case "FLEXIBLECAPPLUSRXTGDLL_LEDITEM":
                    case "CAPPLUS_RXTG_UCLCOMP":
                    case "CAPPLUSESS_CAPPLUSECALLIDITEM":
                    case "FLEXIBLECAPPLUSRXTGDLL_LEDITEMID":
                    case "CAPPLUS_RXTG_UCLCOMPID":
                    case "CAPPLUSESS_CAPPLUSECALLIDITEMID":
                        bool capPlusTagExists = false;

                        // The four FLEXIBLE and RXTG tags are built only when FieldExists confirms
                        // them. The two ESS tags set the flag directly in the inner branch, so
                        // they are always built.
                        if (!tagNameStr.Equals("FLEXIBLECAPPLUSRXTGDLL_LEDITEM") &&
                            !tagNameStr.Equals("FLEXIBLECAPPLUSRXTGDLL_LEDITEMID") &&
                            !tagNameStr.Equals("CAPPLUS_RXTG_UCLCOMP") &&
                            !tagNameStr.Equals("CAPPLUS_RXTG_UCLCOMPID"))
                        {
                            if (tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEM") ||
                                tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEMID"))
                            {
                                capPlusTagExists = true;
                            }
                        }
                        else if (fieldTables.FieldExists(tagNameStr, out cnvPerListItems, true))
                        {
                            capPlusTagExists = true;
                        }

                        if (!capPlusTagExists)
                        {
                            break;
                        }

                        XmlNode range1 = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // All six tags are switched to a choice range before any children are
                        // added.
                        range1.Attributes["type"].Value = "choice";

                        // The ID forms start from an empty range. Removing index 0 until none
                        // remain clears every child, including text or comment nodes.
                        if (tagNameStr.Equals("FLEXIBLECAPPLUSRXTGDLL_LEDITEMID") ||
                            tagNameStr.Equals("CAPPLUS_RXTG_UCLCOMPID") ||
                            tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEMID"))
                        {
                            while (range1.ChildNodes.Count > 0)
                            {
                                range1.RemoveChild(range1.ChildNodes[0]);
                            }
                        }

                        // Only the ESS tags get a leading none entry: NONE with CP 0 in the alias
                        // form, and ID0 with CP 0 in the ID form. The FLEXIBLE and RXTG tags get
                        // no such entry here.
                        if (tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEM"))
                        {
                            XmlElement essNoneE = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                            essNoneE.SetAttribute("TypeID", "NONE");
                            essNoneE.SetAttribute("CP", "0");
                            range1.AppendChild(essNoneE);
                        }
                        else if (tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEMID"))
                        {
                            XmlElement essIdE = rangeDocument.CreateNode(XmlNodeType.Element, "ID0", string.Empty) as XmlElement;
                            essIdE.SetAttribute("CP", "0");
                            range1.AppendChild(essIdE);
                        }

                        // Searches the whole codeplug for call type nodes, in the same way as the
                        // digital case above.
                        XmlNodeList callTypeList =
                            codeplugData.DocumentElement.SelectNodes("//" + "CAPPLUSUCL_CALLTYPE");

                        for (int i = 0; i < callTypeList.Count; i++)
                        {
                            int callListId = Convert.ToInt32(callTypeList[i].Attributes["ListID"].Value, NumberFormatInfo.InvariantInfo);
                            int callListLetId = Convert.ToInt32(callTypeList[i].Attributes["ListLetID"].Value, NumberFormatInfo.InvariantInfo);

                            if (callTypeList[i].InnerText.Equals("CAPPLUSGRPCALL"))
                            {
                                this.GetListNode("CAPPLUSUCL_CALLALIAS", callListId, callListLetId, out XmlNode callAliasNode);

                                if (tagNameStr.Equals("FLEXIBLECAPPLUSRXTGDLL_LEDITEM") ||
                                    tagNameStr.Equals("CAPPLUS_RXTG_UCLCOMP") ||
                                    tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEM"))
                                {
                                    // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                    // instead of "1"
                                    XmlElement aliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                    aliasE.SetAttribute("TypeID", "CAPACITY_PLUS_UCL_DLL_TYPE");
                                    aliasE.SetAttribute("CP", callListLetId.ToString(NumberFormatInfo.InvariantInfo));
                                    aliasE.InnerText = callAliasNode.InnerText;
                                    range1.AppendChild(aliasE);
                                }
                                else if (tagNameStr.Equals("FLEXIBLECAPPLUSRXTGDLL_LEDITEMID") ||
                                    tagNameStr.Equals("CAPPLUS_RXTG_UCLCOMPID") ||
                                    tagNameStr.Equals("CAPPLUSESS_CAPPLUSECALLIDITEMID"))
                                {
                                    // ID form entries use the element name "ID" plus the list
                                    // letter, and their CP holds that same string rather than the
                                    // bare number.
                                    string IDStr = "ID" + callListLetId.ToString(NumberFormatInfo.InvariantInfo);

                                    // A list letter whose element already exists is skipped. For
                                    // the ESS ID tag, a group call with ListLetID 0 maps to ID0,
                                    // which was appended above with CP "0". The existing entry
                                    // stays and no duplicate is made.
                                    if (range1[IDStr] == null)
                                    {
                                        XmlElement idE = rangeDocument.CreateNode(XmlNodeType.Element, IDStr, string.Empty) as XmlElement;
                                        idE.SetAttribute("CP", IDStr);
                                        range1.AppendChild(idE);
                                    }
                                }
                            }
                        }

                        break;

                    // Lists the CAPPLUS UCL members of the receive talkgroup list at listID. The
                    // body runs once for each child named CAPACITY_PLUS_UCL_DLL_TYPE in the
                    // CAPPLUS_RXTG_UCLCOMPTYPE definition. When that definition has no such child,
                    // the range is left unchanged.
                    case "CAPPLUS_RXTG_LISTMEMBERS":
                        string cappulsUCLCompCodeType;
                        bool cappulsUCLCompTagExist1;
                        XmlDocument cappulsCnvPerEditRange1;
                        string rxTgListDltType1;
                        string rxTgListDll1;
                        bool uclIsLettered;
                        fieldTables.GetFieldDefinition("CAPPLUS_RXTG_UCLCOMPTYPE", out cappulsUCLCompCodeType, out cappulsUCLCompTagExist1, out cappulsCnvPerEditRange1);
                        XmlNode cappulsUclTagListRange1 = cappulsCnvPerEditRange1.DocumentElement["RANGE"];

                        for (int i = 0; i < cappulsUclTagListRange1.ChildNodes.Count; i++)
                        {
                            if (cappulsUclTagListRange1.ChildNodes[i].Name.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                            {
                                XmlNode cappulsRxTGUclCompRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                                // The list node is looked up by listID with no list letter. Its
                                // CAPPLUS_RX_TG_LIST_DLL_TYPE children are the members, in stored
                                // order.
                                this.GetListNode("CAPPLUS_RX_TG_LIST_DLT_TYPE", listID, -1, out cnvPerListNode);

                                XmlNodeList rxTgCappulsLists = cnvPerListNode.SelectNodes("CAPPLUS_RX_TG_LIST_DLL_TYPE");
                                // GetTableInfo maps the UCL type to the table tag whose entries
                                // hold the aliases read below.
                                this.GetTableInfo("CAPACITY_PLUS_UCL_DLL_TYPE", out rxTgListDltType1, out uclIsLettered);

                                for (int j = 0; j < rxTgCappulsLists.Count; j++)
                                {
                                    // Each member carries its component type and id. Only members
                                    // whose type is CAPACITY_PLUS_UCL_DLL_TYPE produce a choice.
                                    rxTgListDll1 = rxTgCappulsLists[j]["CAPPLUS_RXTG_UCLCOMPTYPE"].InnerText;
                                    cnvPerCompCode = rxTgCappulsLists[j]["CAPPLUS_RXTG_UCLCOMPID"].InnerText;

                                    if (rxTgListDll1.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                    {
                                        // The alias is read from list 0 at the list letter given
                                        // by the member's component id. For example, a member with
                                        // ListLetID 2 and component id "5" yields an ALIAS with CP
                                        // 2, CnvPerID 5 and the alias text of entry 5.
                                        this.GetListNode(rxTgListDltType1,
                                            0,
                                            Convert.ToInt32(cnvPerCompCode, NumberFormatInfo.InvariantInfo),
                                            out aliasNode);

                                        cnvPerCompCode1 = aliasNode.InnerText;

                                        // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                        // instead of "1"
                                        XmlElement uclRangeAliasE =
                                            rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;

                                        uclRangeAliasE.SetAttribute("TypeID", rxTgListDll1);
                                        uclRangeAliasE.SetAttribute("CP", rxTgCappulsLists[j].Attributes["ListLetID"].Value);
                                        uclRangeAliasE.SetAttribute("CnvPerID", cnvPerCompCode);
                                        uclRangeAliasE.InnerText = cnvPerCompCode1;
                                        cappulsRxTGUclCompRange.AppendChild(uclRangeAliasE);
                                    }
                                }
                            }
                        }

                        break;

                    // Same construction as the receive talkgroup case above, driven by the
                    // flexible receive talkgroup tags and list types instead.
                    case "CAPPLUS_FLEX_RXTG_LISTMEMBERS":
                        string cappulsUCLCompCodeTypeFlex;
                        bool cappulsUCLCompTagExist1Flex;
                        XmlDocument cappulsCnvPerEditRange1Flex;
                        string rxTgListDltType1Flex;
                        string rxTgListDll1Flex;
                        bool uclIsLetteredFlex;
                        fieldTables.GetFieldDefinition("FLEXIBLECAPPLUSRXTGDLL_LEDITEMTYPE", out cappulsUCLCompCodeTypeFlex, out cappulsUCLCompTagExist1Flex, out cappulsCnvPerEditRange1Flex);
                        XmlNode cappulsUclTagListRange1Flex =
                            cappulsCnvPerEditRange1Flex.DocumentElement["RANGE"];

                        for (int i = 0; i < cappulsUclTagListRange1Flex.ChildNodes.Count; i++)
                        {
                            if (cappulsUclTagListRange1Flex.ChildNodes[i].Name.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                            {
                                XmlNode cappulsRxTGUclCompRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                                this.GetListNode("FLEXIBLE_CAPPLUS_RX_TG_DLT_TYPE", listID, -1, out cnvPerListNode);

                                XmlNodeList rxTgCappulsLists = cnvPerListNode.SelectNodes("FLEXIBLE_CAPPLUS_RX_TG_DLL_TYPE");
                                this.GetTableInfo("CAPACITY_PLUS_UCL_DLL_TYPE", out rxTgListDltType1Flex, out uclIsLetteredFlex);

                                for (int j = 0; j < rxTgCappulsLists.Count; j++)
                                {
                                    rxTgListDll1Flex = rxTgCappulsLists[j]["FLEXIBLECAPPLUSRXTGDLL_LEDITEMTYPE"].InnerText;
                                    cnvPerCompCode = rxTgCappulsLists[j]["FLEXIBLECAPPLUSRXTGDLL_LEDITEMID"].InnerText;

                                    if (rxTgListDll1Flex.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                                    {
                                        this.GetListNode(rxTgListDltType1Flex,
                                            0,
                                            Convert.ToInt32(cnvPerCompCode, NumberFormatInfo.InvariantInfo),
                                            out aliasNode);

                                        cnvPerCompCode1 = aliasNode.InnerText;

                                        // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                        // instead of "1"
                                        XmlElement uclRangeAliasE =
                                            rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;

                                        uclRangeAliasE.SetAttribute("TypeID", rxTgListDll1Flex);
                                        uclRangeAliasE.SetAttribute("CP", rxTgCappulsLists[j].Attributes["ListLetID"].Value);
                                        uclRangeAliasE.SetAttribute("CnvPerID", cnvPerCompCode);
                                        uclRangeAliasE.InnerText = cnvPerCompCode1;
                                        cappulsRxTGUclCompRange.AppendChild(uclRangeAliasE);
                                    }
                                }
                            }
                        }

                        break;

                    // Builds the priority member choices of a scan list. Both tags read SP_PR1MEM
                    // of the same item. For SP_PR2MEM, the type and value of priority 1 decide
                    // whether SELECTED is offered and which member is left out, so priority 2
                    // never offers the same member or SELECTED as priority 1.
                    case "SP_PR1MEM":
                    case "SP_PR2MEM":
                        XmlNode spaRngRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // A second reference to RANGE is kept because spaRngRange is reused below
                        // to hold the new NONE element. All later appends go through spaRngRange1.
                        XmlNode spaRngRange1 = spaRngRange;
                        spaRngRange.Attributes["type"].Value = "choice";

                        XmlNode customOptionMemS;
                        this.FindFieldNode("SP_PR1MEM", listID, listLetID, ref fieldDocument, out customOptionMemS);

                        // TypeID gives the kind of entry priority 1 holds, and InnerText holds its
                        // member id. A missing TypeID attribute becomes error 1042 through the
                        // null reference catch.
                        string customOptionMemTypeS = customOptionMemS.Attributes["TypeID"].Value;
                        string customOptionMemIDS = customOptionMemS.InnerText;

                        spaRngRange = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty);
                        ((XmlElement)spaRngRange).SetAttribute("TypeID", "NONE");
                        ((XmlElement)spaRngRange).SetAttribute("CP", "0");
                        spaRngRange1.AppendChild(spaRngRange);

                        // && binds tighter than ||. SP_PR1MEM always continues, while SP_PR2MEM
                        // continues only when priority 1 is SELECTED or a scan member. Any other
                        // priority 1 type leaves SP_PR2MEM with just NONE.
                        if (tagNameStr.Equals("SP_PR1MEM") ||
                            tagNameStr.Equals("SP_PR2MEM") && (customOptionMemTypeS.Equals("SELECTED") || customOptionMemTypeS.Equals("SCAN_PER_DLL_TYPE")))
                        {
                            // SELECTED, with CP 65535, is always offered for priority 1. It is
                            // offered for priority 2 only when priority 1 is not already SELECTED.
                            if (tagNameStr.Equals("SP_PR1MEM") || (tagNameStr.Equals("SP_PR2MEM") && !customOptionMemTypeS.Equals("SELECTED")))
                            {
                                XmlElement selectedE = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                                selectedE.SetAttribute("TypeID", "SELECTED");
                                selectedE.SetAttribute("CP", "65535");
                                spaRngRange1.AppendChild(selectedE);
                            }

                            // Members come from the scan list at listID. Example: priority 1 is
                            // SCAN_PER_DLL_TYPE with value "3", and members 1, 3 and 4 are all
                            // CNV_PER_CMP_TYPE. SP_PR2MEM then gets NONE, SELECTED, ALIAS CP 1 and
                            // ALIAS CP 4.
                            this.GetListNode("SCAN_PER_DLT_TYPE", listID, -1, out cnvPerListNode);
                            XmlNodeList cnvPerListSubItems = cnvPerListNode.SelectNodes("SCAN_PER_DLL_TYPE");
                            for (int j = 0; j < cnvPerListSubItems.Count; j++)
                            {
                                int scanListLetId = Convert.ToInt32(cnvPerListSubItems[j].Attributes["ListLetID"].Value,
                                    NumberFormatInfo.InvariantInfo);
                                // The member already chosen as priority 1 is dropped from the
                                // priority 2 list. The comparison uses the invariant text of the
                                // list letter.
                                if (tagNameStr.Equals("SP_PR2MEM") && customOptionMemTypeS.Equals("SCAN_PER_DLL_TYPE") && customOptionMemIDS.Equals(scanListLetId.ToString(NumberFormatInfo.InvariantInfo)))
                                {
                                    continue;
                                }
                                XmlNode uclTypeN = cnvPerListSubItems[j]["SP_CNVPERCOMPTYPE"];
                                XmlNode uclID = cnvPerListSubItems[j]["SP_CNVPERCOMPID"];

                                // Only CNV_PER_CMP_TYPE members become choices. Their alias is
                                // looked up by listID equal to the component id with no list
                                // letter, unlike the CAPPLUS lists, which use list 0 with the id
                                // as the letter.
                                if (uclTypeN.InnerText.Equals("CNV_PER_CMP_TYPE"))
                                {
                                    string uclListTag1;
                                    bool uclTag1Exist1;
                                    this.GetTableInfo("CNV_PER_CMP_TYPE", out uclListTag1, out uclTag1Exist1);

                                    this.GetListNode(uclListTag1,
                                        Convert.ToInt32(uclID.InnerText, NumberFormatInfo.InvariantInfo),
                                        -1,
                                        out aliasNode);

                                    string rngStr1 = aliasNode.InnerText;

                                    XmlElement uclRangeAliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                    uclRangeAliasE.SetAttribute("TypeID", "SCAN_PER_DLL_TYPE");
                                    uclRangeAliasE.SetAttribute("CP", scanListLetId.ToString(NumberFormatInfo.InvariantInfo));
                                    uclRangeAliasE.SetAttribute("CnvPerID", uclID.InnerText);
                                    // Tag records the component type, in addition to the TypeID,
                                    // CP and CnvPerID attributes used elsewhere.
                                    uclRangeAliasE.SetAttribute("Tag", uclTypeN.InnerText);
                                    uclRangeAliasE.InnerText = rngStr1;
                                    spaRngRange1.AppendChild(uclRangeAliasE);
                                }
                            }
                        }

                        break;

                    // Lists the CNV_PER_CMP_TYPE members of the site search list at listID,
                    // preceded by SELECTED with CP 65535. Nothing is built unless the field exists
                    // and the SSP_CNVPERCOMPTYPE definition has a CNV_PER_CMP_TYPE child. SELECTED
                    // and the members are appended once for each such child.
                    case "SSP_ROAMMEMBERS":
                        if (!fieldTables.FieldExists(tagNameStr, out cnvPerListItems, true))
                        {
                            break;
                        }

                        string ssvCnvPerCompCodeType;
                        bool ssvCnvPerCompTypeExist;
                        XmlDocument ssvCnvPerEditRange;
                        fieldTables.GetFieldDefinition("SSP_CNVPERCOMPTYPE", out ssvCnvPerCompCodeType, out ssvCnvPerCompTypeExist, out ssvCnvPerEditRange);
                        XmlNode ssvTagListRange = ssvCnvPerEditRange.DocumentElement["RANGE"];

                        for (int i = 0; i < ssvTagListRange.ChildNodes.Count; i++)
                        {
                            if (ssvTagListRange.ChildNodes[i].Name.Equals("CNV_PER_CMP_TYPE"))
                            {
                                XmlNode ssvUclCompRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                                this.GetListNode("ST_SRCH_DLT_TYPE", listID, -1, out cnvPerListNode);
                                XmlNodeList ssvLists = cnvPerListNode.SelectNodes("ST_SRCH_DLL_TYPE");
                                this.GetTableInfo("CNV_PER_CMP_TYPE", out string uclTagListType, out bool uclTagExist);

                                XmlElement selectedE = rangeDocument.CreateNode(XmlNodeType.Element, "SELECTED", string.Empty) as XmlElement;
                                selectedE.SetAttribute("TypeID", "SELECTED");
                                selectedE.SetAttribute("CP", "65535");
                                ssvUclCompRange.AppendChild(selectedE);

                                for (int j = 0; j < ssvLists.Count; j++)
                                {
                                    string ssvUclCompType = ssvLists[j]["SSP_CNVPERCOMPTYPE"].InnerText;
                                    string ssvUclCompID = ssvLists[j]["SSP_CNVPERCOMPID"].InnerText;

                                    // Members of other component types are skipped. Each kept
                                    // member becomes an ALIAS whose CP is its ListLetID and whose
                                    // CnvPerID is its component id.
                                    if (ssvUclCompType.Equals("CNV_PER_CMP_TYPE"))
                                    {
                                        this.GetListNode(uclTagListType,
                                            Convert.ToInt32(ssvUclCompID, NumberFormatInfo.InvariantInfo),
                                            -1,
                                            out aliasNode);

                                        string ssvRng = aliasNode.InnerText;

                                        // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                        // instead of "1"
                                        XmlElement uclRangeAliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                        uclRangeAliasE.SetAttribute("TypeID", ssvUclCompType);
                                        uclRangeAliasE.SetAttribute("CP", ssvLists[j].Attributes["ListLetID"].Value);
                                        uclRangeAliasE.SetAttribute("CnvPerID", ssvUclCompID);
                                        uclRangeAliasE.InnerText = ssvRng;
                                        ssvUclCompRange.AppendChild(uclRangeAliasE);
                                    }
                                }
                            }
                        }

                        break;

                    // ID form of the priority member choices. The range is cleared and rebuilt as
                    // ID elements: ID0 with CP 0, then ID65535 under the same SELECTED rule as the
                    // name form, then one IDn per scan list member. Unlike the name form, the
                    // members are read through FindFieldNode and are not filtered by component
                    // type.
                    case "SP_PR1MEMID":
                    case "SP_PR2MEMID":
                        XmlNode spaRngIDRange;
                        this.FindFieldNode("SP_PR1MEM", listID, listLetID, ref fieldDocument, out XmlNode customOptionMemS2);

                        string customOptionMemTypeS2 = customOptionMemS2.Attributes["TypeID"].Value;
                        string customOptionMemIDS2 = customOptionMemS2.InnerText;
                        spaRngIDRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        spaRngIDRange.Attributes["type"].Value = "choice";

                        // Index 0 is removed until the range is empty, so no choice from the
                        // definition survives.
                        while (spaRngIDRange.ChildNodes.Count > 0)
                        {
                            spaRngIDRange.RemoveChild(spaRngIDRange.ChildNodes[0]);
                        }
                        XmlNode noneIDNode = rangeDocument.CreateNode(XmlNodeType.Element, "ID0", string.Empty);
                        ((XmlElement)noneIDNode).SetAttribute("CP", "0");
                        spaRngIDRange.AppendChild(noneIDNode);

                        if (tagNameStr.Equals("SP_PR1MEMID") ||
                            tagNameStr.Equals("SP_PR2MEMID") && (customOptionMemTypeS2.Equals("SELECTED") || customOptionMemTypeS2.Equals("SCAN_PER_DLL_TYPE")))
                        {
                            if (tagNameStr.Equals("SP_PR1MEMID") || tagNameStr.Equals("SP_PR2MEMID") && !customOptionMemTypeS2.Equals("SELECTED"))
                            {
                                XmlNode selectedIDNode = rangeDocument.CreateNode(XmlNodeType.Element, "ID65535", string.Empty);
                                ((XmlElement)selectedIDNode).SetAttribute("CP", "65535");
                                spaRngIDRange.AppendChild(selectedIDNode);
                            }

                            // Example: priority 1 is a scan member with value "2", and the list
                            // holds members 0, 1 and 2. SP_PR2MEMID then gets ID0, ID65535 and
                            // ID1, because 0 is already covered and 2 is priority 1.
                            this.FindFieldNode("SCAN_PER_DLT_TYPE", listID, -1, ref fieldDocument, out XmlNode scanListNode);
                            XmlNodeList cnvPerListSubItems = scanListNode.SelectNodes("SCAN_PER_DLL_TYPE");

                            for (int j = 0; j < cnvPerListSubItems.Count; j++)
                            {
                                int scanListLetId = Convert.ToInt32(cnvPerListSubItems[j].Attributes["ListLetID"].Value,
                                    NumberFormatInfo.InvariantInfo);

                                // Member 0 is skipped because ID0 already stands for none.
                                if (scanListLetId == 0)
                                {
                                    continue;
                                }

                                // Unlike the name form, this check does not look at priority 1's
                                // TypeID, only at its value.
                                if (tagNameStr.Equals("SP_PR2MEMID") && customOptionMemIDS2.Equals(scanListLetId.ToString(NumberFormatInfo.InvariantInfo)))
                                {
                                    continue;
                                }

                                XmlNode listIDNode = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + scanListLetId.ToString(NumberFormatInfo.InvariantInfo), string.Empty);
                                ((XmlElement)listIDNode).SetAttribute("CP", scanListLetId.ToString(NumberFormatInfo.InvariantInfo));
                                spaRngIDRange.AppendChild(listIDNode);
                            }
                        }

                        break;

                    // Trims the transmit inhibit choices by personality type. SELECT5 channels
                    // lose only MTCHCLRCD. Otherwise, the legacy platform loses the five choices
                    // listed below first. Then analog channels lose MTCHCLRCD, plus ONCORRCTPL
                    // under CSQ squelch, while DGTLCONV6PT25 and the CAPPLUS system types lose
                    // ONCORRCTPL, the latter also ALWAYS.
                    case "CP_TXINHXPLEN":
                        if (listID == -1 && listLetID == -1)
                        {
                            return;
                        }

                        XmlElement txInhXPLenEle = rangeDocument.DocumentElement;
                        XmlNode txInhXPLenRng = txInhXPLenEle.SelectSingleNode("RANGE");

                        // FindFieldNode returns the node itself, so its InnerText is compared
                        // directly. A missing node becomes error 1042.
                        this.FindFieldNode("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out XmlNode persType5);

                        if (persType5.InnerText.Equals("SELECT5"))
                        {
                            RangeNodeOps.RemoveChoices(txInhXPLenRng, "MTCHCLRCD");

                            break;
                        }

                        if (GetRadioFeatures().IsLegacyPlatform())
                        {
                            RangeNodeOps.RemoveChoices(txInhXPLenRng, "PASTTPLDPLLOCKOUT", "CARRIERGONETIMEREXPIRED", "TPLDPLNOTDETECTED",
                                "NOTPLDPLORPASTTPLDPL", "CHNLFREEORNOTPLDPLBUTPASTTPLDPL");
                        }

                        // Example: an analog channel with CSQ squelch on the legacy platform loses
                        // the five legacy choices, ONCORRCTPL and MTCHCLRCD.
                        if (persType5.InnerText.Equals("ANLGCONV"))
                        {
                            this.GetFieldText("CP_XSQCHTY", listID, listLetID, ref fieldDocument, out string cpxsqchty);

                            if (cpxsqchty.Equals("CSQ"))
                            {
                                RangeNodeOps.RemoveChoices(txInhXPLenRng, "ONCORRCTPL");
                            }

                            RangeNodeOps.RemoveChoices(txInhXPLenRng, "MTCHCLRCD");

                            break;
                        }
                        else if (
                            persType5.InnerText.Equals("DGTLCONV6PT25") ||
                            persType5.InnerText.Equals("CAPPLUSSYSCONV") ||
                            persType5.InnerText.Equals("LINKEDCAPPLUSSYSCONV"))
                        {
                            RangeNodeOps.RemoveChoices(txInhXPLenRng, "ONCORRCTPL");

                            // Plain DGTLCONV6PT25 stops here and keeps ALWAYS. Only the two
                            // CAPPLUS system types lose it.
                            if (!persType5.InnerText.Equals("CAPPLUSSYSCONV") &&
                                !persType5.InnerText.Equals("LINKEDCAPPLUSSYSCONV"))
                            {
                                break;
                            }

                            RangeNodeOps.RemoveChoices(txInhXPLenRng, "ALWAYS");

                            break;
                        }
                        else
                        {
                            // Other personality types keep every choice apart from the legacy
                            // removal above.
                            break;
                        }

                    // Trims the criteria choices by personality type and primary firmware version.
                    // The CAPPLUS system types always lose ALWAYS, and within the 0600 to 0800
                    // window they also lose TRANSMITTER_INTERRUPT. For any channel in that window,
                    // TRANSMITTER_INTERRUPT also goes when CP_MLTSTPSNLTIND is "1", except on
                    // scale 1 radios whose versionCode matches 0400.
                    case "CP_MYCALLADCRTR":
                        if (listID == -1 && listLetID == -1)
                        {
                            return;
                        }

                        XmlElement cpaEle = rangeDocument.DocumentElement;
                        XmlNode cpdRng = cpaEle.SelectSingleNode("RANGE");

                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out string persType);

                        if (persType.Equals("CAPPLUSSYSCONV") || persType.Equals("LINKEDCAPPLUSSYSCONV"))
                        {
                            RangeNodeOps.RemoveChoices(cpdRng, "ALWAYS");

                            if (radioInfo.IsVersionBetween(ConfigKeys.ChannelAttributeKind.Primary, "0600", "0800", null))
                            {
                                RangeNodeOps.RemoveChoices(cpdRng, "TRANSMITTER_INTERRUPT");
                            }
                        }

                        // && binds tighter than ||, so this stops when the version is outside the
                        // window, or when scaleId is 1 and versionCode matches 0400. versionCode
                        // was cut to four characters above so it can be compared with "0400".
                        if (!radioInfo.IsVersionBetween(ConfigKeys.ChannelAttributeKind.Primary, "0600", "0800", null) ||
                            scaleId == 1 && radioInfo.MatchesVersion(ConfigKeys.ChannelAttributeKind.Primary, versionCode, "0400"))
                        {
                            break;
                        }

                        this.GetFieldText("CP_MLTSTPSNLTIND", listID, listLetID, ref fieldDocument, out string cpMltStPsnlS);

                        if (!cpMltStPsnlS.Equals("1"))
                        {
                            break;
                        }

                        RangeNodeOps.RemoveChoices(cpdRng, "TRANSMITTER_INTERRUPT");

                        break;

                    // Sets the id limits by call type: MDCPRIVCALL allows 1 to 57343, MDCGPCALL
                    // allows 57344 to 61439, and ANLGALLSYSCALL allows exactly 65535. The first
                    // two ranges meet without overlap. Any other call type, and the no-item case,
                    // keep the definition's limits.
                    case "AU_CALLLSTID":
                        if (listID == -1 && listLetID == -1)
                        {
                            break;
                        }

                        this.GetFieldText("AU_CALLTYPE", listID, listLetID, ref fieldDocument, out string callType);

                        if (callType.Equals("MDCPRIVCALL"))
                        {
                            // Only the text of the existing Min and Max nodes changes, so the
                            // range keeps its other children and attributes.
                            XmlNode maxN = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                            maxN.InnerText = "57343";

                            XmlNode minN = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                            minN.InnerText = "1";
                        }
                        else if (callType.Equals("MDCGPCALL"))
                        {
                            XmlNode maxN = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                            maxN.InnerText = "61439";

                            XmlNode minN = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                            minN.InnerText = "57344";
                        }
                        else if (callType.Equals("ANLGALLSYSCALL"))
                        {
                            XmlNode maxN = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                            maxN.InnerText = "65535";

                            XmlNode minN = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                            minN.InnerText = "65535";
                        }

                        break;

                    // Rebuilds the digital call id as a fixed value range with step 1. Without an
                    // item it allows 1 to 16777215. GRPCALL, PRIVCALL, DISPATCHER and PC allow 1
                    // to 16776415, and DGTLALLSYSCALL is pinned to 16777215.
                    case "DU_CALLLSTID":
                        XmlElement auIDRange = (XmlElement)rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        // RemoveAll also strips the element's attributes, which is why type and
                        // fixed are set again right after.
                        auIDRange.RemoveAll();
                        auIDRange.SetAttribute("type", "value");
                        auIDRange.SetAttribute("fixed", "true");
                        XmlNode minNode = rangeDocument.CreateNode(XmlNodeType.Element, "Min", string.Empty);
                        XmlNode maxNode = rangeDocument.CreateNode(XmlNodeType.Element, "Max", string.Empty);
                        XmlNode stepNode = rangeDocument.CreateNode(XmlNodeType.Element, "StepSize", string.Empty);
                        stepNode.InnerText = "1";

                        if (listID == -1 && listLetID == -1)
                        {
                            minNode.InnerText = "1";
                            maxNode.InnerText = "16777215";
                        }
                        else
                        {
                            this.GetFieldText("DU_CALLTYPE", listID, listLetID, ref fieldDocument, out string callTypeDU);

                            switch (callTypeDU)
                            {
                                case "GRPCALL":
                                case "PRIVCALL":
                                case "DISPATCHER":
                                case "PC":
                                    minNode.InnerText = "1";
                                    maxNode.InnerText = "16776415";
                                    break;

                                case "DGTLALLSYSCALL":
                                    minNode.InnerText = "16777215";
                                    maxNode.InnerText = "16777215";
                                    break;
                            }
                        }

                        auIDRange.AppendChild(minNode);
                        auIDRange.AppendChild(maxNode);
                        auIDRange.AppendChild(stepNode);
                        break;

                    // Offers ID0 plus one IDn for every GRPCALL entry of the legacy DU_CALLTYPE
                    // table, using its ListLetID. Each pass of the outer loop clears and rebuilds
                    // the same list, so the result does not depend on how many children the
                    // RXTG_DGUCLCOMPTYPE definition has, as long as it has at least one. With
                    // none, the range is untouched.
                    case "RXTG_DGUCLCOMPID":
                        string uclCompCodeTypeTG;
                        bool uclCompTagExist1TG;
                        XmlDocument cnvPerEditRange1TG;
                        fieldTables.GetFieldDefinition("RXTG_DGUCLCOMPTYPE", out uclCompCodeTypeTG, out uclCompTagExist1TG, out cnvPerEditRange1TG);
                        XmlNode uclTagListRange1TG = cnvPerEditRange1TG.DocumentElement["RANGE"];

                        for (int i = 0; i < uclTagListRange1TG.ChildNodes.Count; i++)
                        {
                            EmphasisList dluTab = legacyTables.GetTable("DU_CALLTYPE");

                            XmlNode uclLegacyCallRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                            uclLegacyCallRange.Attributes["type"].Value = "choice";

                            while (uclLegacyCallRange.ChildNodes.Count > 0)
                            {
                                uclLegacyCallRange.RemoveChild(uclLegacyCallRange.ChildNodes[0]);
                            }
                            XmlNode childNoneID = rangeDocument.CreateNode(XmlNodeType.Element, "ID0", string.Empty);
                            ((XmlElement)childNoneID).SetAttribute("CP", "0");
                            uclLegacyCallRange.AppendChild(childNoneID);

                            // Example: with GRPCALL entries at ListLetIDs 1 and 3 and a PRIVCALL
                            // at 2, the range becomes ID0, ID1 and ID3, each with its number as
                            // CP.
                            for (int j = 0; j < dluTab.GetCount(); j++)
                            {
                                if (dluTab.GetItem(j).InnerText.Equals("GRPCALL"))
                                {
                                    string childID = dluTab.GetItem(j).Attributes["ListLetID"].Value;
                                    XmlNode childIDNode = rangeDocument.CreateNode(XmlNodeType.Element, "ID" + childID, string.Empty);
                                    ((XmlElement)childIDNode).SetAttribute("CP", childID);
                                    uclLegacyCallRange.AppendChild(childIDNode);
                                }
                            }
                        }

                        break;

                    // Sets the frequency limits from the band limits stored in the radio. On the
                    // "Bandit" family, the 800 and 900 bands get two separate sub-ranges, and
                    // other bands get one span from the first band's minimum to the second band's
                    // maximum. Other families use the single RS_BANDMINFREQ and RS_BANDMAXFREQ
                    // pair, except in the 800 and 900 bands, where they keep the definition.
                    case "CP_TXFREQ":
                    case "CP_RXFREQ":
                        XmlNode stepSizeNode =
                            rangeDocument.DocumentElement.SelectSingleNode("RANGE/StepSize");

                        // The step size is read before the range is emptied, because clearing
                        // InnerXml below removes the StepSize node from the range, and
                        // CreateBandRange needs the value.
                        string stepSize = stepSizeNode.InnerText;
                        radioInfo.GetFrequencyBand(out string frequencyBand);

                        switch (frequencyBand)
                        {
                            case "8/900":
                            case "800":
                            case "900":
                                if (!radioInfo.GetModelFamily().Equals("Bandit"))
                                {
                                    // Other model families in these bands keep the definition's
                                    // limits.
                                    break;
                                }

                                XmlNode bandRange = rangeDocument.DocumentElement["RANGE"];
                                // Clearing InnerXml removes every child, so RANGE ends up holding
                                // only the two sub-ranges appended next.
                                bandRange.InnerXml = string.Empty;

                                // Receive uses band pairs 1 and 2, and transmit uses pairs 3 and
                                // 4.
                                if (tagNameStr.Equals("CP_RXFREQ"))
                                {
                                    XmlNode bandSubRange = CreateBandRange("RS_BANDMINFREQ", "RS_BANDMAXFREQ", stepSize, rangeDocument);
                                    bandRange.AppendChild(bandSubRange);
                                    bandSubRange = CreateBandRange("RS_BANDMINFREQ2", "RS_BANDMAXFREQ2", stepSize, rangeDocument);
                                    bandRange.AppendChild(bandSubRange);
                                }
                                else
                                {
                                    XmlNode bandSubRange = CreateBandRange("RS_BANDMINFREQ3", "RS_BANDMAXFREQ3", stepSize, rangeDocument);
                                    bandRange.AppendChild(bandSubRange);
                                    bandSubRange = CreateBandRange("RS_BANDMINFREQ4", "RS_BANDMAXFREQ4", stepSize, rangeDocument);
                                    bandRange.AppendChild(bandSubRange);
                                }

                                break;

                            default:
                                string minValStr = string.Empty;
                                string maxValStr = string.Empty;

                                if (radioInfo.GetModelFamily().Equals("Bandit"))
                                {
                                    // Example: a "Bandit" receive range runs from RS_BANDMINFREQ
                                    // to RS_BANDMAXFREQ2, covering both receive bands in one Min
                                    // to Max span. Transmit does the same with pairs 3 and 4.
                                    if (tagNameStr.Equals("CP_RXFREQ"))
                                    {
                                        this.ReadFieldValue("RS_BANDMINFREQ", 0, -1, ref minValStr);
                                        this.ReadFieldValue("RS_BANDMAXFREQ2", 0, -1, ref maxValStr);
                                    }
                                    else
                                    {
                                        this.ReadFieldValue("RS_BANDMINFREQ3", 0, -1, ref minValStr);
                                        this.ReadFieldValue("RS_BANDMAXFREQ4", 0, -1, ref maxValStr);
                                    }
                                }
                                else
                                {
                                    this.ReadFieldValue("RS_BANDMINFREQ", 0, -1, ref minValStr);
                                    this.ReadFieldValue("RS_BANDMAXFREQ", 0, -1, ref maxValStr);
                                }

                                // The values are written as read, without parsing, into the
                                // definition's existing Min and Max nodes.
                                XmlNode minNodeRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                                minNodeRange.InnerText = minValStr;
                                XmlNode maxNodeRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                                maxNodeRange.InnerText = maxValStr;

                                break;
                        }

                        break;

                    // Trims the bandwidth choices. STR_20KHZ goes when the 20 kHz capability is
                    // "0". Families other than "Bandit" that are not type C repeaters lose the
                    // combined STR_12PT5_15_KHZ and STR_25_30_KHZ choices. "Bandit" radios and
                    // type C repeaters keep the combined pair only in VHF, losing the single
                    // STR_12PT5KHZ and STR_25KHZ there instead.
                    case "CP_CHNLBWDTH":
                        FindFieldNode("FD_20KHZBWCPB", 0, -1, false, ref fieldDocument, out XmlNode cpaCpb20KHzBW);

                        // A missing capability node is an error only when the field tables mark
                        // the field as required. Otherwise the null is accepted and STR_20KHZ
                        // stays.
                        if (cpaCpb20KHzBW == null && fieldTables.IsFieldRequired("FD_20KHZBWCPB"))
                        {
                            CCustomException cce = ErrorFactory.Create(1048u,
                                GetType().ToString(),
                                "GetDynamicRange",
                                System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));

                            string message = string.Format("Field is not found: {0}", "FD_20KHZBWCPB");
                            // The message naming the missing field is attached before the throw,
                            // so the caller receives error 1048 with the field tag.
                            cce.AddErrorMessage(message);
                            throw cce;
                        }

                        XmlNode channelBWRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        if (cpaCpb20KHzBW != null && cpaCpb20KHzBW.InnerText.Equals("0"))
                        {
                            RangeNodeOps.RemoveChoices(channelBWRange, "STR_20KHZ");
                        }

                        if (!radioInfo.GetModelFamily().Equals("Bandit") && !radioInfo.IsRepeaterTypeC())
                        {
                            RangeNodeOps.RemoveChoices(channelBWRange, "STR_12PT5_15_KHZ", "STR_25_30_KHZ");
                            break;
                        }

                        string bandName = string.Empty;
                        bandName = GetBandName();

                        if (bandName.Equals("VHF"))
                        {
                            RangeNodeOps.RemoveChoices(channelBWRange, "STR_12PT5KHZ", "STR_25KHZ");
                            break;
                        }

                        RangeNodeOps.RemoveChoices(channelBWRange, "STR_12PT5_15_KHZ", "STR_25_30_KHZ");

                        break;

                    // On radios with regional options and an FD_DISPTYPE of NONE, every language
                    // choice other than NONE is removed. Any other display type keeps the full
                    // list.
                    case "FD_LANGSET":
                        if (!GetRadioFeatures().SupportsRegionalOptions())
                        {
                            break;
                        }

                        this.GetFieldText("FD_DISPTYPE", listID, listLetID, ref fieldDocument, out string cpFdTypeStr);

                        if (!cpFdTypeStr.Equals("NONE"))
                        {
                            break;
                        }

                        XmlNode langRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        for (int i = 0; i < langRange.ChildNodes.Count; i++)
                        {
                            // Removing a child shifts the next one into the same index, so i is
                            // stepped back to test that child. Example: with children A, NONE, B,
                            // A goes at index 0, NONE moves to 0 and is kept, then B is removed at
                            // index 1.
                            if (!langRange.ChildNodes[i].Name.Equals("NONE"))
                            {
                                langRange.RemoveChild(langRange.ChildNodes[i]);
                                i--;
                            }
                        }
                        break;

                    // Trims the call types. On the legacy platform the call mode decides first:
                    // MDCMODE keeps only MESSAGE and STATUS and stops, and the two digital modes
                    // lose both. Then, on every platform, the call features of a digital or
                    // CAPPLUS UCL entry decide which call choices remain. QUICKTXT is then
                    // removed, or an error raised, when no quick text messages exist.
                    case "OTC_CALLTYPE":
                        if (listID == -1 && listLetID == -1)
                        {
                            return;
                        }

                        XmlNode cpCallType = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        if (GetRadioFeatures().IsLegacyPlatform())
                        {
                            string otcCallModeType = string.Empty;
                            this.GetFieldText("OTC_CALLMODETYPE", listID, listLetID, ref fieldDocument, out otcCallModeType);

                            // Both nodes are captured before the range is cleared, because setting
                            // InnerXml detaches them. Appending them back leaves exactly these two
                            // choices.
                            XmlNode otcMsgNode = cpCallType["MESSAGE"];
                            XmlNode otcStatusNode = cpCallType["STATUS"];

                            if (otcCallModeType.Equals("MDCMODE"))
                            {
                                cpCallType.InnerXml = string.Empty;
                                cpCallType.AppendChild(otcMsgNode);
                                cpCallType.AppendChild(otcStatusNode);
                                break;
                            }
                            else if (otcCallModeType.Equals("DGTLCONV6PT25") || otcCallModeType.Equals("DGTLCONVCAPPLUS"))
                            {
                                RangeNodeOps.RemoveChoices(cpCallType, "MESSAGE", "STATUS");
                            }

                            // The quick text check applies when any of these three text
                            // capabilities is present. Without any of them, QUICKTXT is left alone
                            // at this point.
                            if (GetRadioFeatures().SupportsTextMessages() ||
                            GetRadioFeatures().IsNextGeneration() || radioInfo.SupportsQuickText())
                            {
                                XmlDocument fieldData = null;
                                if (!BluetoothChecks.IsQuickTextEnabled(this, ref fieldDocument, ref fieldData))
                                {
                                    RangeNodeOps.RemoveChoices(cpCallType, "QUICKTXT");
                                }
                            }
                        }

                        // Legacy platforms outside MDCMODE and all other platforms continue here
                        // with the UCL entry the call is bound to.
                        this.GetFieldText("OTC_UCLITEMID", listID, listLetID, ref fieldDocument, out string cpOTCUCLID);
                        this.GetFieldText("OTC_UCLITEMTYPE", listID, listLetID, ref fieldDocument, out string cpOTCUCLType);

                        // Only DIGITAL_UCL_DLL_TYPE and CAPACITY_PLUS_UCL_DLL_TYPE entries are
                        // examined. Any other type keeps the current choices.
                        if (!cpOTCUCLType.Equals("DIGITAL_UCL_DLL_TYPE") && !cpOTCUCLType.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                        {
                            break;
                        }

                        bool legSel = false;
                        FeatureFlags sel = FeatureFlags.None;
                        if (cpOTCUCLType.Equals("DIGITAL_UCL_DLL_TYPE"))
                        {
                            // Features are looked up for list 0 with the UCL id as the list
                            // letter. The id text must parse as an integer; otherwise the generic
                            // catch handles the format error.
                            sel = GetCallFeatures(CallNodeType.Digital,
                                    0,
                                    Convert.ToInt32(cpOTCUCLID, NumberFormatInfo.InvariantInfo),
                                    fieldDocument);
                        }
                        else if (cpOTCUCLType.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                        {
                            sel = GetCallFeatures(CallNodeType.CapacityPlus,
                                    0,
                                    Convert.ToInt32(cpOTCUCLID, NumberFormatInfo.InvariantInfo),
                                    fieldDocument);
                        }

                        // An exact Priority result removes PRICALL and CALLALRT. An exact General
                        // result removes GRPCALL. A result made only of the six flags listed below
                        // removes all three. legSel records that one of these branches matched.
                        if (sel == FeatureFlags.Priority)
                        {
                            legSel = true;
                            RangeNodeOps.RemoveChoices(cpCallType, "PRICALL", "CALLALRT");
                        }
                        else if (sel == FeatureFlags.General)
                        {
                            legSel = true;
                            RangeNodeOps.RemoveChoices(cpCallType, "GRPCALL");
                        }
                        else if ((sel & (FeatureFlags.AllUnit | FeatureFlags.Selective | FeatureFlags.Scan | FeatureFlags.SCTFunction | FeatureFlags.SCTTalkGroup | FeatureFlags.WindowsGroup)) == sel)
                        {
                            legSel = true;
                            RangeNodeOps.RemoveChoices(cpCallType, "PRICALL", "CALLALRT", "GRPCALL");
                        }

                        if (!legSel)
                        {
                            break;
                        }

                        // Any quick text message in the codeplug keeps QUICKTXT and ends the case.
                        List<XmlNode> quickTextMessages = this.nodeFinder.FindNodes(this.codeplugData, "QCK_TXT_MSG_DLL_TYPE");

                        if (quickTextMessages.Count >= 1)
                        {
                            break;
                        }

                        // When there are no messages, a result made only of the six listed flags
                        // raises error 1053. Any other matched result just loses QUICKTXT.
                        if ((sel & (FeatureFlags.AllUnit | FeatureFlags.Selective | FeatureFlags.Scan | FeatureFlags.SCTFunction | FeatureFlags.SCTTalkGroup | FeatureFlags.WindowsGroup)) == sel)
                        {
                            throw ErrorFactory.Create(1053u,
                                GetType().ToString(),
                                "GetDynamicRange",
                                System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                        }

                        RangeNodeOps.RemoveChoices(cpCallType, "QUICKTXT");
                        break;

                    // Adjusts the time-out timer limits. DGTLCONV6PT25 and the CAPPLUS system
                    // types on radios with extended range get Min 15 and lose Infinite.
                    // Separately, when secondary firmware is at least 0300 or the radio is next
                    // generation, and CP_625EDMEN is "1", Min becomes 15 and Max 60. Example: when
                    // both apply, the range is 15 to 60 with no Infinite choice.
                    case "CP_TOT":
                        if (listID == -1 && listLetID == -1)
                        {
                            return;
                        }

                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out string cpTotPersType);
                        if (cpTotPersType.Equals("DGTLCONV6PT25") || cpTotPersType.Equals("CAPPLUSSYSCONV") || cpTotPersType.Equals("LINKEDCAPPLUSSYSCONV"))
                        {
                            if (radioInfo.SupportsExtendedRange())
                            {
                                XmlNode cpdMin = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                                cpdMin.InnerText = "15";
                                XmlNode cpTOTRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                                RangeNodeOps.RemoveChoices(cpTOTRange, "Infinite");
                            }
                        }

                        if (!radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0300") && !radioInfo.IsNextGeneration())
                        {
                            break;
                        }

                        this.GetFieldText("CP_625EDMEN", listID, listLetID, ref fieldDocument, out string cp625);

                        if (!cp625.Equals("1"))
                        {
                            break;
                        }

                        XmlNode cp625Min = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                        XmlNode cp625Max = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                        cp625Min.InnerText = "15";
                        cp625Max.InnerText = "60";
                        break;

                    // Replaces the range with the choice list of the field named by the tag up to
                    // its second underscore. Example: in "AC_GPIO1FS_MOBRPTR" the underscores are
                    // at index 2 and 10, so the definition of "AC_GPIO1FS" is used.
                    // "AC_GPIO10FS_BAHAMA" gives "AC_GPIO10FS".
                    case "AC_GPIO1FS_MOBRPTR":
                    case "AC_GPIO1FS_PORT":
                    case "AC_GPIO1FS_BANDIT":
                    case "AC_GPIO2FS_MOBRPTR":
                    case "AC_GPIO2FS_PORT":
                    case "AC_GPIO2FS_BANDIT":
                    case "AC_GPIO3FS_MOBRPTR":
                    case "AC_GPIO3FS_PORT":
                    case "AC_GPIO3FS_BANDIT":
                    case "AC_GPIO4FS_PORT":
                    case "AC_GPIO4FS_BANDIT":
                    case "AC_GPIO5FS_BANDIT":
                    case "AC_GPIO6FS_MOBRPTR":
                    case "AC_GPIO6FS_BANDIT":
                    case "AC_GPIO7FS_MOBRPTR":
                    case "AC_GPIO7FS_BANDIT":
                    case "AC_GPIO8FS_MOBRPTR":
                    case "AC_GPIO8FS_BANDIT":
                    case "AC_GPIO10FS_MOBRPTR":
                    case "AC_GPIO10FS_BANDIT":
                    case "AC_GPIO1FS_BAHAMA":
                    case "AC_GPIO2FS_BAHAMA":
                    case "AC_GPIO3FS_BAHAMA":
                    case "AC_GPIO4FS_BAHAMA":
                    case "AC_GPIO5FS_BAHAMA":
                    case "AC_GPIO6FS_BAHAMA":
                    case "AC_GPIO7FS_BAHAMA":
                    case "AC_GPIO8FS_BAHAMA":
                    case "AC_GPIO9FS_BAHAMA":
                    case "AC_GPIO10FS_BAHAMA":
                    case "AC_GPIO11FS_BAHAMA":
                    case "AC_GPIO12FS_BAHAMA":
                    case "AC_GPIO1FS_TAHITI":
                    case "AC_GPIO3FS_TAHITI":
                    case "AC_GPIO4FS_TAHITI":
                    case "AC_GPIO7FS_TAHITI":
                    case "AC_GPIO8FS_TAHITI":
                    case "AC_GPIO2FS_TAHITI":
                        int underscoreIndex;
                        underscoreIndex = tagNameStr.IndexOf("_", StringComparison.Ordinal);
                        underscoreIndex = tagNameStr.IndexOf("_", underscoreIndex + 1, StringComparison.Ordinal);
                        string optionBoardName = tagNameStr.Substring(0, underscoreIndex);
                        string boardDependency;
                        bool boardItemDependent;
                        XmlDocument optionBoardsData;
                        fieldTables.GetFieldDefinition(optionBoardName, out boardDependency, out boardItemDependent, out optionBoardsData);
                        // ImportNode with deep set to true copies the definition's RANGE into
                        // rangeDocument, because a node owned by another document cannot be
                        // appended directly. The copy is then made a choice range that is not
                        // fixed.
                        XmlElement accyRange = rangeDocument.ImportNode(optionBoardsData.DocumentElement["RANGE"], true) as XmlElement;
                        accyRange.SetAttribute("type", "choice");
                        accyRange.SetAttribute("fixed", "false");
                        // The old RANGE is removed and the copy is appended at the end of the
                        // document element, so RANGE moves after any sibling elements.
                        rangeDocument.DocumentElement.RemoveChild(rangeDocument.DocumentElement["RANGE"]);
                        rangeDocument.DocumentElement.AppendChild(accyRange);

                        break;

                    // Removes button functions by radio settings: TGLHOWLINGSUPRESSOR outside
                    // region "AS", the option board toggles without option board capability, the
                    // privacy toggle when no privacy feature is on, GPSONOFF when GPS is off or
                    // not applicable, and the Bluetooth functions when Bluetooth is off or
                    // permanently discoverable. REPLAYTTSMSG goes when the voice setting is not
                    // TEXT_TO_SPEECH. Each check reads a radio-wide field from list 0.
                    case "CBP_ACCY1DOTBTNSHORT":
                    case "CBP_ACCY1DOTBTNLONG":
                    case "CBP_ACCY2DOTBTNSHORT":
                    case "CBP_ACCY2DOTBTNLONG":
                    case "CBP_ACCYNODOTBTNSHORT":
                    case "CBP_ACCYNODOTBTNLONG":
                    case "CBP_ACCYORGBTNSHORT":
                    case "CBP_ACCYORGBTNLONG":
                    case "CBP_F1BTNSHORT":
                    case "CBP_F1BTNLONG":
                    case "CBP_F2BTNSHORT":
                    case "CBP_F2BTNLONG":
                    case "CBP_S1BTNSHORT":
                    case "CBP_S1BTNLONG":
                    case "CBP_S2BTNSHORT":
                    case "CBP_S2BTNLONG":
                    case "CBP_S3BTNSHORT":
                    case "CBP_S3BTNLONG":
                    case "CBP_TOPBTNSHORT":
                    case "CBP_TOPBTNLONG":
                    case "CBM_P1BTNSHORT":
                    case "CBM_P1BTNLONG":
                    case "CBM_P2BTNSHORT":
                    case "CBM_P2BTNLONG":
                    case "CBM_P3BTNSHORT":
                    case "CBM_P3BTNLONG":
                    case "CBM_P4BTNSHORT":
                    case "CBM_P4BTNLONG":
                    case "CBM_ACCYNODOTBTNSHORT":
                    case "CBM_ACCYNODOTBTNLONG":
                    case "CBM_ACCY1DOTBTNSHORT":
                    case "CBM_ACCY1DOTBTNLONG":
                    case "CBM_ACCY2DOTBTNSHORT":
                    case "CBM_ACCY2DOTBTNLONG":
                    case "CBM_ACCYNODOTBTNSHORT_TAHITI":
                    case "CBM_ACCYNODOTBTNLONG_TAHITI":
                    case "CBM_ACCY1DOTBTNSHORT_TAHITI":
                    case "CBM_ACCY1DOTBTNLONG_TAHITI":
                    case "CBM_ACCY2DOTBTNSHORT_TAHITI":
                    case "CBM_ACCY2DOTBTNLONG_TAHITI":
                    case "CBP_TOPBTNLONG_PORT":
                    case "CBP_TOPBTNSHORT_PORT":
                    case "CBP_F2BTNLONG_PORT":
                    case "CBP_F2BTNSHORT_PORT":
                    case "CBP_F1BTNLONG_PORT":
                    case "CBP_F1BTNSHORT_PORT":
                    case "ALSF_CPV":
                        XmlNode buttonRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                        if (GetRadioFeatures().SupportsRegionalOptions() && GetRadioFeatures().MatchesVersion(ConfigKeys.ChannelAttributeKind.Primary, "1200"))
                        {
                            string regionCode = string.Empty;
                            DeviceFeatures.GetRegionCode(ref regionCode);

                            // Only region "AS" keeps the howling suppressor choice. The node is
                            // removed directly, and a missing choice is skipped.
                            if (!regionCode.Equals("AS"))
                            {
                                XmlNode howlingChoice = buttonRange["TGLHOWLINGSUPRESSOR"];

                                if (howlingChoice != null)
                                {
                                    buttonRange.RemoveChild(howlingChoice);
                                }
                            }
                        }

                        // A missing option board capability node leaves the toggles in place. Only
                        // an explicit "0" removes them.
                        this.FindFieldNode("FD_OBCPB", 0, -1, out XmlNode optionBoardCp);

                        if (optionBoardCp != null)
                        {
                            if (optionBoardCp.InnerText.Equals("0"))
                            {
                                RangeNodeOps.RemoveChoices(buttonRange, "TGOPTBOARD1", "TGOPTBOARD2", "TGOPTBOARD3", "TGOPTBOARD4", "TGOPTBOARD5", "TGOPTBOARD6");
                            }
                        }

                        XmlNode enhancedPrivacyCp = null;
                        this.FindFieldNode("FD_PRVCPB", 0, -1, ref fieldDocument, out XmlNode privacyCp);

                        // Enhanced privacy is read only when the CFS_DIGITAL field exists.
                        // Otherwise enhancedPrivacyCp stays null and counts as disabled below.
                        if (fieldTables.FieldExists("CFS_DIGITAL", out cnvPerListItems, true))
                        {
                            this.FindFieldNode("CFS_ENHPRIVACY", 0, -1, false, ref fieldDocument, out enhancedPrivacyCp);
                        }

                        if (privacyCp.InnerText.Equals("0"))
                        {
                            if (enhancedPrivacyCp == null || enhancedPrivacyCp.InnerText.Equals("CFS_DISABLED"))
                            {
                                // The AES state defaults to CFS_DISABLED, so a radio without that
                                // field counts as disabled. OTAR is consulted only while AES is
                                // disabled. Example: AES disabled with OTAR enabled keeps
                                // TGPRVSERVONOFF, while both disabled or absent removes it.
                                string aesPrivacyCfsCode = "CFS_DISABLED";

                                if (fieldTables.FieldExists("CFS_AESPRIVACY", out cnvPerListItems, true))
                                {
                                    this.GetFieldText("CFS_AESPRIVACY", 0, -1, ref fieldDocument, out aesPrivacyCfsCode);
                                }

                                if (aesPrivacyCfsCode == "CFS_DISABLED"
                                        && fieldTables.FieldExists("CFS_OTAR", out cnvPerListItems, true))
                                {
                                    this.GetFieldText("CFS_OTAR", 0, -1, ref fieldDocument, out aesPrivacyCfsCode);
                                }

                                if (aesPrivacyCfsCode == "CFS_DISABLED")
                                {
                                    RangeNodeOps.RemoveChoices(buttonRange, "TGPRVSERVONOFF");
                                }
                            }
                        }

                        this.FindFieldNode("GPS_GPSEN", 0, -1, out XmlNode gpsTag);

                        if (gpsTag != null)
                        {
                            // GPSONOFF goes when GPS is "0" or when its Applicable attribute is
                            // anything but Enabled. The attribute must exist, because a missing
                            // one raises a null reference and error 1042.
                            if (gpsTag.InnerText.Equals("0") || !gpsTag.Attributes["Applicable"].InnerText.Equals("Enabled"))
                            {
                                RangeNodeOps.RemoveChoices(buttonRange, "GPSONOFF");
                            }
                        }

                        bool bluetoothExistCheck = false;
                        XmlDocument bluetoothField = null;

                        // bluetoothExistCheck ends up true, removing the four Bluetooth choices,
                        // when Bluetooth is disabled. It is also true when Bluetooth is enabled
                        // and SURC_BTPERMANENTDISCOVERABLEENABLE is applicable and set to "1". A
                        // missing SURC node keeps the choices.
                        if (!BluetoothChecks.IsBluetoothEnabled(this, ref fieldDocument, ref bluetoothField))
                        {
                            bluetoothExistCheck = true;
                        }
                        else
                        {
                            XmlNode surcTag = null;
                            this.FindFieldNode("SURC_BTPERMANENTDISCOVERABLEENABLE", 0, -1, out surcTag);

                            if (surcTag != null)
                            {
                                string surcTagInnerText = surcTag.InnerText;
                                string surcTagApplicableTextFull = surcTag.Attributes["Applicable"].InnerText;

                                if (surcTagApplicableTextFull.Equals("Enabled"))
                                {
                                    if (surcTagInnerText.Equals("1"))
                                    {
                                        bluetoothExistCheck = true;
                                    }
                                }
                            }
                        }

                        if (bluetoothExistCheck)
                        {
                            RangeNodeOps.RemoveChoices(buttonRange, "BLUTTHCNN", "BLUTTHDCNN", "BLUTTHHEADAUDSWCH", "BLUTTHDISCTOG");
                        }

                        this.FindFieldNode("VAC_VASTS_GUI", 0, -1, out XmlNode vacVastsTag);

                        // A missing voice node keeps REPLAYTTSMSG. Any present value other than
                        // TEXT_TO_SPEECH removes it.
                        if (vacVastsTag != null && vacVastsTag.InnerText != "TEXT_TO_SPEECH")
                        {
                            RangeNodeOps.RemoveChoices(buttonRange, "REPLAYTTSMSG");
                        }

                        break;

                    // Each privacy service type is removed independently when its capability field
                    // is "0". Both nodes must exist, since the FindFieldNode results are used
                    // without a null test.
                    case "RC_PRVCYSVCTP":
                        XmlNode cpRange = rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        this.FindFieldNode("FD_PRVCPB", 0, -1, ref fieldDocument, out XmlNode cpPrivacy);
                        this.FindFieldNode("FD_ENHPRVCPB", 0, -1, ref fieldDocument, out XmlNode cpEnhPrivacy);

                        if (cpPrivacy.InnerText == "0")
                        {
                            RangeNodeOps.RemoveChoices(cpRange, "BASICPRVCY");
                        }

                        if (cpEnhPrivacy.InnerText == "0")
                        {
                            RangeNodeOps.RemoveChoices(cpRange, "ENHPRVCY");
                        }

                        break;

                    // Builds the scan or roam list choices. With no item, every named entry of
                    // every scan list table and every smart search table is offered, plus the scan
                    // definition's NONE. For an item, analog channels get only NONE. Other
                    // channels get the filtered scan lists and, on multi-site channels where
                    // CP_625EDMEN is not "1", the smart search lists as well.
                    case "CP_SCNROAMLISTIT":
                        if (listID == -1 && listLetID == -1)
                        {
                            XmlNode scanListRange = rangeDocument.DocumentElement["RANGE"];
                            string rootTableType;
                            bool rootTableExists;

                            fieldTables.GetFieldDefinition("CP_SCANPERSLISTITTYPE", out rootTableType, out rootTableExists, out XmlDocument scanListItemTable1);

                            XmlNode scanListRange1 = scanListItemTable1.DocumentElement["RANGE"];

                            for (int i = 0; i < scanListRange1.ChildNodes.Count; i++)
                            {
                                string scanListTag = scanListRange1.ChildNodes[i].Name;

                                // NONE is copied with the CP the definition gives it. Every other
                                // child names a list type whose entries are expanded below.
                                if (scanListTag.Equals("NONE"))
                                {
                                    XmlNode scanListN =
                                        rangeDocument.CreateNode(XmlNodeType.Element, scanListTag, string.Empty);
                                    XmlElement scanListE = (XmlElement)scanListN;
                                    scanListE.SetAttribute("TypeID", scanListTag);
                                    scanListE.SetAttribute("CP", scanListRange1.ChildNodes[i].Attributes["CP"].Value);
                                    scanListRange.AppendChild(scanListN);
                                }
                                else
                                {
                                    // GetTableInfo gives the table that holds the entries and
                                    // whether entries are identified by list letter. That flag
                                    // decides whether CP comes from ListLetID or ListID.
                                    this.GetTableInfo(scanListTag, out string tableName1, out bool isLettered1);

                                    EmphasisList legacyItemTable1 = legacyTables.GetTable(tableName1);

                                    for (int j = 0; j < legacyItemTable1.GetCount(); j++)
                                    {
                                        XmlNode perIteNode = legacyItemTable1.GetItem(j);
                                        string perItemText = perIteNode.InnerText;
                                        string perItemCode;

                                        if (isLettered1)
                                        {
                                            perItemCode = perIteNode.Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            perItemCode = perIteNode.Attributes["ListID"].Value;
                                        }

                                        // Entries with empty text are skipped, so unnamed lists
                                        // are not offered.
                                        if (perItemText.Length > 0)
                                        {
                                            // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                            // instead of "1"
                                            XmlElement aliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasE.SetAttribute("TypeID", scanListTag);
                                            aliasE.SetAttribute("CP", perItemCode);
                                            aliasE.InnerText = perItemText;
                                            scanListRange.AppendChild(aliasE);
                                        }
                                    }
                                }
                            }

                            // The smart search lists are appended to the same range. Their NONE
                            // child is skipped because the scan definition already supplied one.
                            fieldTables.GetFieldDefinition("CP_STSRCHLSTITTYPE", out rootTableType, out rootTableExists, out scanListItemTable1);

                            XmlNode smartSearchRange = scanListItemTable1.DocumentElement["RANGE"];

                            for (int i = 0; i < smartSearchRange.ChildNodes.Count; i++)
                            {
                                string smartSearchTag = smartSearchRange.ChildNodes[i].Name;

                                if (!smartSearchTag.Equals("NONE"))
                                {
                                    this.GetTableInfo(smartSearchTag, out string tableName1, out bool isLettered1);

                                    EmphasisList legacyItemTable1 = legacyTables.GetTable(tableName1);

                                    for (int j = 0; j < legacyItemTable1.GetCount(); j++)
                                    {
                                        XmlNode perIteNode = legacyItemTable1.GetItem(j);
                                        string perItemText = perIteNode.InnerText;
                                        string perItemCode;

                                        if (isLettered1)
                                        {
                                            perItemCode = perIteNode.Attributes["ListLetID"].Value;
                                        }
                                        else
                                        {
                                            perItemCode = perIteNode.Attributes["ListID"].Value;
                                        }

                                        if (perItemText.Length > 0)
                                        {
                                            // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                            // instead of "1"
                                            XmlElement aliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasE.SetAttribute("TypeID", smartSearchTag);
                                            aliasE.SetAttribute("CP", perItemCode);
                                            aliasE.InnerText = perItemText;
                                            scanListRange.AppendChild(aliasE);
                                        }
                                    }
                                }
                            }

                            break;
                        }

                        XmlNode smartPartialRange = rangeDocument.DocumentElement["RANGE"];
                        this.FindFieldNode("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out XmlNode smartPartialPersType1);

                        // Analog channels are offered only NONE, which is appended without
                        // clearing the range.
                        if (smartPartialPersType1.InnerText.Equals("ANLGCONV"))
                        {
                            XmlElement noneCE = rangeDocument.CreateNode(XmlNodeType.Element, "NONE", string.Empty) as XmlElement;
                            noneCE.SetAttribute("TypeID", "NONE");
                            noneCE.SetAttribute("CP", "0");

                            smartPartialRange.AppendChild(noneCE);
                            break;
                        }

                        string scanListTableType;
                        bool scanListTableExists;
                        fieldTables.GetFieldDefinition("CP_SCANPERSLISTITTYPE", out scanListTableType, out scanListTableExists, out XmlDocument scanListItemTable);

                        XmlNode scanListRng = scanListItemTable.DocumentElement["RANGE"];

                        for (int i = 0; i < scanListRng.ChildNodes.Count; i++)
                        {
                            string scanListTag = scanListRng.ChildNodes[i].Name;

                            if (scanListTag.Equals("NONE"))
                            {
                                XmlNode scanListN =
                                    rangeDocument.CreateNode(XmlNodeType.Element, scanListTag, string.Empty);
                                XmlElement scanListE = (XmlElement)scanListN;
                                scanListE.SetAttribute("TypeID", scanListTag);
                                scanListE.SetAttribute("CP", scanListRng.ChildNodes[i].Attributes["CP"].Value);
                                smartPartialRange.AppendChild(scanListN);
                            }
                            else
                            {
                                this.GetTableInfo(scanListTag, out string tableName1, out bool isLettered1);

                                EmphasisList legacyItemTable1 = legacyTables.GetTable(tableName1);
                                // infoAlias stays null when no filter is given, and then every
                                // entry passes. A SortedList indexer returns null for a missing
                                // key, so an entry is kept exactly when its numeric code is not a
                                // key in the list GetAliasInfo returns.
                                SortedList infoAlias = null;
                                if (aliasFilter != null)
                                {
                                    infoAlias = GetAliasInfo(aliasFilter, scanListTag);
                                }

                                for (int j = 0; j < legacyItemTable1.GetCount(); j++)
                                {
                                    XmlNode perIteNode = legacyItemTable1.GetItem(j);
                                    string perItemText = perIteNode.InnerText;
                                    string perItemCode;

                                    if (isLettered1)
                                    {
                                        perItemCode = perIteNode.Attributes["ListLetID"].Value;
                                    }
                                    else
                                    {
                                        perItemCode = perIteNode.Attributes["ListID"].Value;
                                    }

                                    if (infoAlias == null || infoAlias[Convert.ToInt32(perItemCode, CultureInfo.InvariantCulture)] == null)
                                    {
                                        // The default of CONVSCAN means only the legacy platform,
                                        // which reads the real list type, can skip vote scan
                                        // lists. The type is read at listID equal to the entry
                                        // code.
                                        string scanListType = "CONVSCAN";

                                        if (GetRadioFeatures().IsLegacyPlatform())
                                        {
                                            this.GetFieldText("SP_SCLSTTYPE", Convert.ToInt32(perItemCode, NumberFormatInfo.InvariantInfo), -1, ref fieldDocument, out scanListType);
                                        }

                                        // Vote scan lists are not offered on DGTLCONV6PT25
                                        // channels. Example: on a legacy radio, a list typed
                                        // CONVVOTESCAN appears for a CAPPLUS channel but not for a
                                        // DGTLCONV6PT25 one.
                                        if (scanListType.Equals("CONVVOTESCAN") && smartPartialPersType1.InnerText.Equals("DGTLCONV6PT25"))
                                        {
                                            continue;
                                        }

                                        if (perItemText.Length > 0)
                                        {
                                            // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                            // instead of "1"
                                            XmlElement aliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasE.SetAttribute("TypeID", scanListTag);
                                            aliasE.SetAttribute("CP", perItemCode);
                                            aliasE.InnerText = perItemText;
                                            smartPartialRange.AppendChild(aliasE);
                                        }
                                    }
                                }
                            }
                        }

                        // The smart search lists are added only when CP_MLTSTPSNLTIND is "1".
                        this.GetFieldText("CP_MLTSTPSNLTIND", listID, listLetID, ref fieldDocument, out string cpMltStnPsnlnd);

                        if (!cpMltStnPsnlnd.Equals("1"))
                        {
                            break;
                        }

                        // cp625ED stays empty when the firmware does not qualify for that field,
                        // which lets the smart search lists through. They are skipped only when
                        // the field is read as "1".
                        string cp625ED = string.Empty;
                        if (radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0300") || radioInfo.IsNextGeneration())
                        {
                            this.GetFieldText("CP_625EDMEN", listID, listLetID, ref fieldDocument, out cp625ED);
                        }

                        if (cp625ED.Equals("1"))
                        {
                            break;
                        }
                        this.fieldTables.GetFieldDefinition("CP_STSRCHLSTITTYPE", out scanListTableType, out scanListTableExists, out XmlDocument cpSrchRange);

                        XmlNode cpSrchRgne = cpSrchRange.DocumentElement["RANGE"];

                        for (int i = 0; i < cpSrchRgne.ChildNodes.Count; i++)
                        {
                            string cpssSrchTag = cpSrchRgne.ChildNodes[i].Name;

                            // As in the no-item branch, NONE is skipped here. The alias filter
                            // applies the same way as for the scan lists.
                            if (!cpssSrchTag.Equals("NONE"))
                            {
                                this.GetTableInfo(cpssSrchTag, out string tableName1, out bool isLettered1);

                                EmphasisList legacyItemTable1 = legacyTables.GetTable(tableName1);
                                SortedList infoAlias = null;

                                if (aliasFilter != null)
                                {
                                    infoAlias = GetAliasInfo(aliasFilter, cpssSrchTag);
                                }

                                for (int j = 0; j < legacyItemTable1.GetCount(); j++)
                                {
                                    XmlNode perIteNode = legacyItemTable1.GetItem(j);
                                    string perItemText = perIteNode.InnerText;
                                    string perItemCode;

                                    if (isLettered1)
                                    {
                                        perItemCode = perIteNode.Attributes["ListLetID"].Value;
                                    }
                                    else
                                    {
                                        perItemCode = perIteNode.Attributes["ListID"].Value;
                                    }

                                    if (infoAlias == null || infoAlias[Convert.ToInt32(perItemCode, CultureInfo.InvariantCulture)] == null)
                                    {
                                        if (perItemText.Length > 0)
                                        {
                                            // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                            // instead of "1"
                                            XmlElement aliasE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                            aliasE.SetAttribute("TypeID", cpssSrchTag);
                                            aliasE.SetAttribute("CP", perItemCode);
                                            aliasE.InnerText = perItemText;
                                            smartPartialRange.AppendChild(aliasE);
                                        }
                                    }
                                }
                            }
                        }

                        break;

                    // Lists the CNV_PER_CMP_TYPE members of the trunk or data revert personality
                    // list at listID as ALIAS choices. The member tag names differ per list, so
                    // they are set first and then used both to find the members and to read each
                    // member's type and id.
                    case "TP_LISTMEMBERS":
                    case "DATAREVERT_LISTMEMBERS":
                        if (!fieldTables.FieldExists(tagNameStr, out cnvPerListItems, true))
                        {
                            break;
                        }

                        string customOptionDlt = string.Empty;
                        string tagName = string.Empty;
                        string tagCodeName = string.Empty;

                        if (tagNameStr.Equals("TP_LISTMEMBERS"))
                        {
                            customOptionDlt = "TRUNK_PER_LIST_DLT_TYPE";
                            tagName = "TP_PERSITTYPE";
                            tagCodeName = "TP_PERSITID";
                        }
                        else if (tagNameStr.Equals("DATAREVERT_LISTMEMBERS"))
                        {
                            customOptionDlt = "DATA_REVERT_PER_LIST_DLT_TYPE";
                            tagName = "DATAREVERT_PERSITTYPE";
                            tagCodeName = "DATAREVERT_PERSITID";
                        }

                        // The member type name is derived from the list type name by swapping the
                        // DLT_TYPE suffix, which is 8 characters, for DLL_TYPE. Example:
                        // "TRUNK_PER_LIST_DLT_TYPE" becomes "TRUNK_PER_LIST_DLL_TYPE".
                        string customOptionDll = customOptionDlt.Substring(0, customOptionDlt.Length - "DLT_TYPE".Length) + "DLL_TYPE";
                        bool cnvPerCompTagExist;
                        XmlDocument cnvPerCompTag;

                        // The TYPE field's definition must list CNV_PER_CMP_TYPE for anything to
                        // be built. The members are appended once for each such child.
                        fieldTables.GetFieldDefinition(tagName, out string cnvPerCompType, out cnvPerCompTagExist, out cnvPerCompTag);
                        XmlNode cnvPerCompRange = cnvPerCompTag.DocumentElement["RANGE"];

                        for (int i = 0; i < cnvPerCompRange.ChildNodes.Count; i++)
                        {
                            if (cnvPerCompRange.ChildNodes[i].Name.Equals("CNV_PER_CMP_TYPE"))
                            {
                                XmlNode cnvPerCompRange1 = rangeDocument.DocumentElement.SelectSingleNode("RANGE");

                                this.GetListNode(customOptionDlt, listID, -1, out cnvPerListNode);
                                XmlNodeList cPerListItems = cnvPerListNode.SelectNodes(customOptionDll);
                                this.GetTableInfo("CNV_PER_CMP_TYPE", out string uclTagListType, out bool uclTagExist);

                                for (int j = 0; j < cPerListItems.Count; j++)
                                {
                                    string cnvPerCompType1 = cPerListItems[j][tagName].InnerText;
                                    string cnvPerCompId = cPerListItems[j][tagCodeName].InnerText;

                                    // Each CNV_PER_CMP_TYPE member becomes an ALIAS whose text is
                                    // read by listID equal to the component id. Its CP comes from
                                    // the member's ListLetID and its CnvPerID from that id.
                                    if (cnvPerCompType1.Equals("CNV_PER_CMP_TYPE"))
                                    {
                                        this.GetListNode(uclTagListType,
                                            Convert.ToInt32(cnvPerCompId, NumberFormatInfo.InvariantInfo),
                                            -1,
                                            out aliasNode);

                                        string rngStr1 = aliasNode.InnerText;

                                        // Root element cannot be a number, that is why I am using "ALIAS" to display callalias
                                        // instead of "1"
                                        XmlElement cnvPerCompRangeE = rangeDocument.CreateNode(XmlNodeType.Element, "ALIAS", string.Empty) as XmlElement;
                                        cnvPerCompRangeE.SetAttribute("TypeID", cnvPerCompType1);
                                        cnvPerCompRangeE.SetAttribute("CP", cPerListItems[j].Attributes["ListLetID"].Value);
                                        cnvPerCompRangeE.SetAttribute("CnvPerID", cnvPerCompId);
                                        cnvPerCompRangeE.InnerText = rngStr1;
                                        cnvPerCompRange1.AppendChild(cnvPerCompRangeE);
                                    }
                                }
                            }
                        }

                        break;

                    // Rebuilds the CAPPLUS call id as a fixed value range with step 1. Without an
                    // item, and for private, dispatcher and PC calls, it allows 1 to 65535.
                    // CAPPLUSGRPCALL allows 1 to 254, and CAPPLUSDGTLALLSYSCALL is pinned to 255,
                    // just above the group range.
                    case "CAPPLUSUCL_CALLLSTID":
                        XmlElement prCallListIDRange = (XmlElement)rangeDocument.DocumentElement.SelectSingleNode("RANGE");
                        prCallListIDRange.RemoveAll();
                        prCallListIDRange.SetAttribute("type", "value");
                        prCallListIDRange.SetAttribute("fixed", "true");
                        XmlNode prMin = rangeDocument.CreateNode(XmlNodeType.Element, "Min", string.Empty);
                        XmlNode prMax = rangeDocument.CreateNode(XmlNodeType.Element, "Max", string.Empty);
                        XmlNode prStep = rangeDocument.CreateNode(XmlNodeType.Element, "StepSize", string.Empty);
                        prStep.InnerText = "1";

                        if (listID == -1 && listLetID == -1)
                        {
                            prMin.InnerText = "1";
                            prMax.InnerText = "65535";
                        }
                        else
                        {
                            this.GetFieldText("CAPPLUSUCL_CALLTYPE", listID, listLetID, ref fieldDocument, out string capPlusCallType);

                            switch (capPlusCallType)
                            {
                                case "CAPPLUSGRPCALL":
                                    prMin.InnerText = "1";
                                    prMax.InnerText = "254";
                                    break;
                                case "CAPPLUSDGTLALLSYSCALL":
                                    prMin.InnerText = "255";
                                    prMax.InnerText = "255";
                                    break;
                                case "CAPPLUSPRIVCALL":
                                case "CAPPLUSDISPATCHER":
                                case "CAPPLUSPC":
                                    prMin.InnerText = "1";
                                    prMax.InnerText = "65535";
                                    break;
                            }
                        }

                        prCallListIDRange.AppendChild(prMin);
                        prCallListIDRange.AppendChild(prMax);
                        prCallListIDRange.AppendChild(prStep);
                        break;

                    // && binds tighter than ||, so the zone limit is changed only on radios with
                    // extended range that are also either on the legacy platform or at primary
                    // version 0500 or later.
                    case "ZP_LEQMAX":
                        if (!radioInfo.IsLegacyPlatform() && !radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0500") || !radioInfo.SupportsExtendedRange())
                        {
                            break;
                        }
                        XmlNode zoneMinNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Min");
                        XmlNode zoneMaxNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                        this.FindFieldNode("ZP_ZONETYPE", listID, -1, false, ref fieldDocument, out XmlNode zoneTypeNode);

                        // Only a zone type of "0" is pinned. A missing node or any other type
                        // keeps the definition's limits.
                        if (zoneTypeNode == null || !zoneTypeNode.InnerText.Equals("0"))
                        {
                            break;
                        }

                        // Min and Max get the same number, so the value is fixed: 160 on limited
                        // display radios and 64 otherwise.
                        if (radioInfo.HasLimitedDisplay())
                        {
                            zoneMinNode.InnerText = 160.ToString(NumberFormatInfo.InvariantInfo);
                            zoneMaxNode.InnerText = 160.ToString(NumberFormatInfo.InvariantInfo);
                        }
                        else
                        {
                            zoneMinNode.InnerText = 64.ToString(NumberFormatInfo.InvariantInfo);
                            zoneMaxNode.InnerText = 64.ToString(NumberFormatInfo.InvariantInfo);
                        }

                        break;

                    // Decides whether NONE may be chosen for slot 1. LINKEDCAPPLUSDATACONV
                    // channels lose NONE when CP_LCPRPTDRWACEN is "0". Other channels lose it when
                    // CP_MLTSTSLTEN is NONE or MULTISITESLOT2. A missing NONE child raises error
                    // 1042 through the null reference catch.
                    case "CP_S1SCHGPSPRWDRSV":
                        if (listID == -1 && listLetID == -1)
                        {
                            break;
                        }

                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out string persTypeTemp1);

                        if (persTypeTemp1.Equals("LINKEDCAPPLUSDATACONV"))
                        {
                            this.GetFieldText("CP_LCPRPTDRWACEN", listID, listLetID, ref fieldDocument, out string strTemp1);
                            if (strTemp1.Equals("0"))
                            {
                                XmlNode noneNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                                noneNode.ParentNode.RemoveChild(noneNode);
                            }
                        }
                        else
                        {
                            this.GetFieldText("CP_MLTSTSLTEN", listID, listLetID, ref fieldDocument, out string cpMltStSltEn1);

                            if (cpMltStSltEn1.Equals("NONE") || cpMltStSltEn1.Equals("MULTISITESLOT2"))
                            {
                                XmlNode noneNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                                noneNode.ParentNode.RemoveChild(noneNode);
                            }
                        }
                        break;

                    // Mirror of the slot 1 case, except that here NONE goes when CP_MLTSTSLTEN is
                    // NONE or MULTISITESLOT1.
                    case "CP_S2SCHGPSPRWDRSV":
                        if (listID == -1 && listLetID == -1)
                        {
                            break;
                        }

                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out string persTypeTemp);

                        if (persTypeTemp.Equals("LINKEDCAPPLUSDATACONV"))
                        {
                            this.GetFieldText("CP_LCPRPTDRWACEN", listID, listLetID, ref fieldDocument, out string strTemp);
                            if (strTemp.Equals("0"))
                            {
                                XmlNode noneNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                                noneNode.ParentNode.RemoveChild(noneNode);
                            }
                        }
                        else
                        {
                            this.GetFieldText("CP_MLTSTSLTEN", listID, listLetID, ref fieldDocument, out string cpMltStSltEn);

                            if (cpMltStSltEn.Equals("NONE") || cpMltStSltEn.Equals("MULTISITESLOT1"))
                            {
                                XmlNode noneNode = rangeDocument.DocumentElement.SelectSingleNode("RANGE/NONE");
                                noneNode.ParentNode.RemoveChild(noneNode);
                            }
                        }
                        break;

                    // Only radios at primary 0800 or later with 32MB memory have this dynamic
                    // range; all others get error 1069. MSPEER is removed when CFS_CAPPLUS, the
                    // linked feature and CFS_IPSITECON are all CFS_DISABLED, the voting mode is
                    // not DIGITAL_SATELLITE_RECEIVER, and the primary version is before 1300.
                    case "MTST_REPEATERTYPE":
                        if (radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0800") && radioInfo.GetMemorySize().Equals("32MB"))
                        {
                            // linkedCapPlusCode starts as disabled and votingMode as empty, so
                            // when they are not read they do not block the MSPEER removal.
                            string linkedCapPlusCode = "CFS_DISABLED";
                            // Both feature nodes are used without null tests, so they must exist
                            // in the codeplug.
                            this.GetListNode("CFS_CAPPLUS", 0, -1, out XmlNode capPlusCfs);
                            this.GetListNode("CFS_IPSITECON", 0, -1, out XmlNode ipSiteCfs);
                            if (radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1100"))
                            {
                                // The linked Capacity Plus feature is read only at 1100 and
                                // later, and when versionCode is empty or also at least 1100.
                                if (string.IsNullOrEmpty(versionCode) || radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, versionCode, "1100"))
                                {
                                    this.FindFieldNode("CFS_LCP", 0, -1, ref fieldDocument, out XmlNode cfsLcpCode);
                                    if (cfsLcpCode != null)
                                    {
                                        linkedCapPlusCode = cfsLcpCode.InnerText;
                                    }
                                }
                            }
                            string votingMode = string.Empty;
                            if (GetFieldTables().FieldExists("BR_VOTINGMODE", out cnvPerListItems, true))
                            {
                                if (string.IsNullOrEmpty(versionCode) || radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, versionCode, "1100"))
                                {
                                    this.GetFieldText("BR_VOTINGMODE", 0, -1, ref fieldDocument, out votingMode);
                                }
                            }

                            // Example: on a radio at primary 1200 with all three features disabled
                            // and a voting mode that was not read, MSPEER is removed. Enabling any
                            // one of the three keeps it.
                            if (capPlusCfs.InnerText.Equals("CFS_DISABLED") &&
                                linkedCapPlusCode.Equals("CFS_DISABLED") &&
                                ipSiteCfs.InnerText.Equals("CFS_DISABLED") &&
                                votingMode != "DIGITAL_SATELLITE_RECEIVER" && radioInfo.IsVersionBefore(ConfigKeys.ChannelAttributeKind.Primary, "1300"))
                            {
                                XmlNode repeaterRange = rangeDocument.DocumentElement["RANGE"];
                                RangeNodeOps.RemoveChoices(repeaterRange, "MSPEER");
                            }
                        }
                        else
                        {
                            CCustomException cce = ErrorFactory.Create(1069u, GetType().ToString(), "GetDynamicRange",
                                System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));

                            string message = string.Format("{0} has no dynamic range in current mode.", tagNameStr);
                            cce.AddErrorMessage(message);
                            throw cce;
                        }
                        break;

                    // Keeps ARS_SYS_SITE_CHANGE only for multi-site personalities or when the
                    // applicable site alarm field is "1". In the gate, && binds tighter than ||:
                    // with an item, the case runs when primary is at least 0900, secondary at
                    // least 0200, or the radio is next generation.
                    case "CP_ARSPLUS":
                        if (listID == -1 && listLetID == -1 || !radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0900") &&
                            !radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0200") && !radioInfo.IsNextGeneration())
                        {
                            break;
                        }

                        string cpMltSitePsnlInd = string.Empty;
                        this.GetFieldText("CP_MLTSTPSNLTIND", listID, listLetID, ref fieldDocument, out cpMltSitePsnlInd);

                        string cpSiteMnrStatusAlrmEn = string.Empty;
                        if (radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1100") || radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0200") || radioInfo.IsNextGeneration())
                        {
                            this.FindFieldNode("CP_LCPALATRM", listID, listLetID, ref fieldDocument, out XmlNode cpSiteMnrStatusAlrmEn_temp);
                            // The alarm value counts only when the field is marked Enabled.
                            // Otherwise cpSiteMnrStatusAlrmEn stays empty and cannot keep the
                            // choice.
                            if (cpSiteMnrStatusAlrmEn_temp.Attributes["Applicable"].Value == "Enabled")
                            {
                                cpSiteMnrStatusAlrmEn = cpSiteMnrStatusAlrmEn_temp.InnerText;
                            }
                        }
                        if (cpMltSitePsnlInd.Equals("1") || cpSiteMnrStatusAlrmEn.Equals("1"))
                        {
                            break;
                        }

                        XmlNode cpRange1 = rangeDocument.DocumentElement["RANGE"];
                        RangeNodeOps.RemoveChoices(cpRange1, "ARS_SYS_SITE_CHANGE");
                        break;

                    // Lowers the Max to 14 when CP_625EDMEN is "1". The gate skips three cases:
                    // firmware below secondary 0300 that is not next generation, the no-item case,
                    // and, on scale 1 radios, a versionCode below 0300 when the radio is not next
                    // generation.
                    case "CP_COLORCODE":
                        if (!radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0300") && !radioInfo.IsNextGeneration() ||
                            listID == -1 && listLetID == -1 ||
                            scaleId == 1 && !radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, versionCode, "0300") && !radioInfo.IsNextGeneration())
                        {
                            break;
                        }

                        this.GetFieldText("CP_625EDMEN", listID, listLetID, ref fieldDocument, out string colorCode625Enabled);

                        if (!colorCode625Enabled.Equals("1"))
                        {
                            break;
                        }

                        XmlNode colorCodeMax = rangeDocument.DocumentElement.SelectSingleNode("RANGE/Max");
                        colorCodeMax.InnerText = "14";
                        break;

                    case "CP_CAPPLUSCHANNUMSLOT1":
                        if (!radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1100") &&
                            !radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0200") &&
                            !radioInfo.IsRepeaterTypeE() && !radioInfo.IsNextGeneration() ||
                            listID == -1 && listLetID == -1)
                        {
                            break;
                        }

                        string chanNumPersType = string.Empty;
                        this.GetFieldText("CP_PERSTYPE", listID, listLetID, ref fieldDocument, out chanNumPersType);
                        XmlNode chanNumRange = rangeDocument.DocumentElement["RANGE"];

                        // CAPPLUSVOICECONV and LINKEDCAPPLUSVOICECONV get Max 11 on older
                        // firmware, and Max 15 from primary 1202, secondary 0402, repeater type E
                        // or next generation. LINKEDCAPPLUSDATACONV gets Min 33, and other types
                        // keep the definition.
                        switch (chanNumPersType)
                        {
                            case "CAPPLUSVOICECONV":
                            case "LINKEDCAPPLUSVOICECONV":
                                if (!radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1202") &&
                                    !radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0402") &&
                                    !radioInfo.IsRepeaterTypeE() && !radioInfo.IsNextGeneration())
                                {
                                    chanNumRange["Max"].InnerText = "11";
                                    break;
                                }

                                chanNumRange["Max"].InnerText = "15";
                                break;

                            case "LINKEDCAPPLUSDATACONV":
                                chanNumRange["Min"].InnerText = "33";
                                break;
                        }

                        break;

                    case "LCPSTLST_SITEID":
                    case "LCPSTLST_LSTHMST":
                    case "LRNS_LCPRPTRSTID":
                    case "LCP_STLST_DLL_TYPE":
                        // Runs only for an item and only when the CFS_LCPEXTENDED field exists.
                        // When that feature is exactly CFS_DISABLED, Max becomes 15; any other
                        // value leaves the definition.
                        if (listID == -1 && listLetID == -1 || !fieldTables.FieldExists("CFS_LCPEXTENDED", out cnvPerListItems, true))
                        {
                            break;
                        }

                        this.GetFieldText("CFS_LCPEXTENDED", 0, -1, ref fieldDocument, out string lcpExtendedCode);

                        if (lcpExtendedCode != "CFS_DISABLED")
                        {
                            break;
                        }

                        rangeDocument.DocumentElement["RANGE"]["Max"].InnerText = "15";
                        break;

                    // Removes the repeater's own site and any ID number above the count of
                    // neighbor entries from the neighbor choices. Example: with 4 neighbor
                    // entries, own site "2" and choices ID1 to ID6, the choices ID2, ID5 and ID6
                    // are removed.
                    case "LRNS_LCPRPTNBSTID1":
                    case "LRNS_LCPRPTNBSTID2":
                    case "LRNS_LCPRPTNBSTID3":
                    case "LRNS_LCPRPTNBSTID4":
                    case "LRNS_LCPRPTNBSTID5":
                    case "LRNS_LCPRPTNBSTID6":
                        if (listID == -1 && listLetID == -1)
                        {
                            break;
                        }

                        this.GetFieldText("LRNS_LCPRPTRSTID", listID, listLetID, ref fieldDocument, out string repeaterSiteId);

                        int neighborCount;
                        // In document mode the count comes from the field document; otherwise it
                        // comes from the codeplug data.
                        if (DeviceFeatures.IsDocumentMode() && fieldDocument != null)
                        {
                            neighborCount = fieldDocument.SelectNodes("//LCP_RPTR_NBST_CMP_TYPE").Count;
                        }
                        else
                        {
                            neighborCount = this.nodeFinder.FindNodes(this.codeplugData, "LCP_RPTR_NBST_CMP_TYPE").Count;
                        }

                        // Names are collected first and removed afterwards, because removing
                        // children while enumerating the range would disturb the enumeration. The
                        // count only sets the list's initial capacity.
                        List<string> removedNeighbors = new List<string>(neighborCount);
                        XmlNode neighborRange = rangeDocument.DocumentElement["RANGE"];

                        foreach (XmlNode neighborNode in neighborRange)
                        {
                            if (neighborNode.Name.StartsWith("ID", StringComparison.Ordinal))
                            {
                                string neighborId = neighborNode.Name.Substring("ID".Length);

                                // The own-site test compares text, and the limit test compares the
                                // parsed number. A suffix that is not an integer throws
                                // FormatException, which goes to the generic catch.
                                if (neighborId == repeaterSiteId || int.Parse(neighborId, NumberFormatInfo.InvariantInfo) > neighborCount)
                                {
                                    removedNeighbors.Add(neighborNode.Name);
                                }
                            }
                        }

                        RangeNodeOps.RemoveChoices(neighborRange, removedNeighbors.ToArray());
                        break;

                    case "NETSET_PCFWFLGPLUS":
                        XmlDocument fieldDataTcalMdp = null;
                        XmlNode uclRangE = rangeDocument.DocumentElement["RANGE"];

                        // When Bluetooth is not enabled, VIABLUETOOTH is removed; otherwise the
                        // range stays as loaded.
                        if (!BluetoothChecks.IsBluetoothEnabled(this, ref fieldDocument, ref fieldDataTcalMdp))
                        {
                            RangeNodeOps.RemoveChoices(uclRangE, "VIABLUETOOTH");
                        }
                        break;

                    case "DU_CONNECTTYPE":
                    case "CAPPLUSUCL_CONNECTTYPE":
                        XmlDocument fieldDataEPIndEnh = null;
                        XmlNode uclRange = rangeDocument.DocumentElement["RANGE"];

                        // Both connect type tags lose BLUETOOTH when Bluetooth is not enabled.
                        if (!BluetoothChecks.IsBluetoothEnabled(this, ref fieldDocument, ref fieldDataEPIndEnh))
                        {
                            RangeNodeOps.RemoveChoices(uclRange, "BLUETOOTH");
                        }
                        break;

                    case "NETSET_RDIPADDR2":
                        XmlDocument ipFieldData = null;

                        // && binds tighter than ||, so Max is lowered only on radios at secondary
                        // 0200 or later, or next generation, that also have Bluetooth enabled.
                        if (!radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0200") && !radioInfo.IsNextGeneration() ||
                            !BluetoothChecks.IsBluetoothEnabled(this, ref fieldDocument, ref ipFieldData))
                        {
                            break;
                        }

                        XmlNode ipAddressRange = rangeDocument.DocumentElement["RANGE"];
                        ipAddressRange["Max"].InnerText = "254";
                        break;

                    case "CP_ARTSMODETYPE":
                        if (listID == -1 && listLetID == -1)
                        {
                            break;
                        }

                        // Only a CP_RXONLYEN value of "1" trims the range. The no-item case and
                        // any other value keep it.
                        this.GetFieldText("CP_RXONLYEN", listID, listLetID, ref fieldDocument, out string cpRxOnlyEn);

                        if (!cpRxOnlyEn.Equals("1"))
                        {
                            break;
                        }

                        XmlNode txRxRangE = rangeDocument.DocumentElement["RANGE"];
                        RangeNodeOps.RemoveChoices(txRxRangE, "TX", "TXRX");
                        break;

                    case "LCP_RPTR_NBST_CMP_TYPE":
                        // Max follows BR_MNOS: STR_3, STR_5, STR_15 and STR_20 give 3, 5, 15 and
                        // 20, and any other value throws error 1064. The setting is read from list
                        // 0 at the caller's list letter.
                        this.GetFieldText("BR_MNOS", 0, listLetID, ref fieldDocument, out string berMnos);
                        XmlNode maxBrM = rangeDocument.DocumentElement["RANGE"];

                        switch (berMnos)
                        {
                            case "STR_3":
                                maxBrM["Max"].InnerText = "3";
                                break;

                            case "STR_5":
                                maxBrM["Max"].InnerText = "5";
                                break;

                            case "STR_15":
                                maxBrM["Max"].InnerText = "15";
                                break;

                            case "STR_20":
                                maxBrM["Max"].InnerText = "20";
                                break;

                            default:
                                throw ErrorFactory.Create(1064u,
                                                                GetType().ToString(),
                                                                "GetDynamicRange",
                                                                System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));
                        }

                        break;

                    case "LRNS_LCPRPTRRSVCHQTY":
                        this.GetFieldText("BR_MNOTR", 0, listLetID, ref fieldDocument, out string brMnotrText);
                        // Max is twice the BR_MNOTR count, read from list 0 at the caller's list
                        // letter. For example, "3" gives Max 6. Text that is not an integer throws
                        // FormatException and reaches the generic catch.
                        int reservedChannelMax = 2 * Convert.ToInt32(brMnotrText, NumberFormatInfo.InvariantInfo);
                        XmlNode reservedQtyRange = rangeDocument.DocumentElement["RANGE"];
                        reservedQtyRange["Max"].InnerText = reservedChannelMax.ToString(NumberFormatInfo.InvariantInfo);
                        break;

                    case "BR_RASKEY":
                    case "RASDATA_RASKEY":
                        XmlNode allowedCharNode = rangeDocument.DocumentElement["RANGE"]["ALLOWEDCHAR"];
                        string allowedChars = allowedCharNode.InnerText;
                        XmlNode cpActRange = rangeDocument.DocumentElement["RANGE"];

                        // The range changes only when there is no field document. RemoveChoices
                        // gets the pattern *[.=''], which in XPath matches child elements with an
                        // empty string value, and then ID0 with CP 0 is appended.
                        if (fieldDocument == null)
                        {
                            RangeNodeOps.RemoveChoices(cpActRange, "*[.='']");

                            XmlElement cprActRngE = (XmlElement)rangeDocument.CreateNode(XmlNodeType.Element, "ID0", string.Empty);
                            cprActRngE.SetAttribute("CP", "0");
                            cpActRange.AppendChild(cprActRngE);
                        }

                        break;

                    case "GNSSCFGCMPBLK_USERSELECTION":
                        // Builds one choice per GNSS combination stored in the codeplug's
                        // configuration block. When there is no block, the range is unchanged.
                        XmlNode gnssConfigBlock = codeplugData.SelectSingleNode("//" + "GNSSCFGCMPBLK_CMP_TYPE");

                        if (gnssConfigBlock == null)
                        {
                            break;
                        }

                        XmlNode gnssRange = rangeDocument.DocumentElement["RANGE"];

                        foreach (XmlNode cpUserChild in gnssConfigBlock.ChildNodes)
                        {
                            // Declared inside the loop, so every child starts with an empty mask.
                            string cpMask = string.Empty;
                            if (cpUserChild.Name.StartsWith("GNSSCFGCMPBLK_GNSSCOMBINATION", StringComparison.Ordinal))
                            {
                                // The value is parsed as a byte, so it must be 0 to 255 or Convert
                                // throws. It is written as eight binary digits, most significant
                                // first, so index 7 is bit 0. Example: "5" gives "00000101", which
                                // sets indexes 7 and 5 and produces GPS_BEIDOU.
                                string cpUserBinaryRep = Convert.ToString(Convert.ToByte(cpUserChild.InnerText, NumberFormatInfo.InvariantInfo), 2).PadLeft(8, '0');
                                // Bits 0 to 4 map in order to GPS, GLONASS, BEIDOU, GALILEO and
                                // QZSS, and higher bits are ignored. An underscore is added only
                                // once a name is already present, so there is never a leading
                                // separator.
                                if (cpUserBinaryRep[7] == '1')
                                {
                                    if (!string.IsNullOrEmpty(cpMask))
                                    {
                                        cpMask += '_';
                                    }
                                    cpMask += "GPS";
                                }
                                if (cpUserBinaryRep[6] == '1')
                                {
                                    if (!string.IsNullOrEmpty(cpMask))
                                    {
                                        cpMask += '_';
                                    }
                                    cpMask += "GLONASS";
                                }
                                if (cpUserBinaryRep[5] == '1')
                                {
                                    if (!string.IsNullOrEmpty(cpMask))
                                    {
                                        cpMask += '_';
                                    }
                                    cpMask += "BEIDOU";
                                }
                                if (cpUserBinaryRep[4] == '1')
                                {
                                    if (!string.IsNullOrEmpty(cpMask))
                                    {
                                        cpMask += '_';
                                    }
                                    cpMask += "GALILEO";
                                }
                                if (cpUserBinaryRep[3] == '1')
                                {
                                    if (!string.IsNullOrEmpty(cpMask))
                                    {
                                        cpMask += '_';
                                    }
                                    cpMask += "QZSS";
                                }
                                // A combination with none of the five bits set produces no choice.
                                if (!string.IsNullOrEmpty(cpMask))
                                {
                                    XmlElement cpActionRangeEle = (XmlElement)rangeDocument.CreateNode(XmlNodeType.Element, cpMask, string.Empty);
                                    cpActionRangeEle.SetAttribute("REPLACE", "_");

                                    gnssRange.AppendChild(cpActionRangeEle);
                                }
                            }
                        }
                        // ChildNodes counts every child, so one generated combination next to NONE
                        // is enough for NONE to be removed. When NONE is the only child, it stays.
                        if (gnssRange.ChildNodes.Count > 1 && gnssRange["NONE"] != null)
                        {
                            gnssRange.RemoveChild(gnssRange["NONE"]);
                        }

                        break;

                    default:

                        // Generate error
                        CCustomException ccce1 = ErrorFactory.Create(1063u,
                                GetType().ToString(),
                                "GetDynamicRange",
                                System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));

                        // Tags without a case reach here. The error carries the tag name in its
                        // message and passes through the first catch unchanged.
                        string message1 = string.Format("{0} has no dynamic range handling in base method GetDynamicRange().",
                            tagNameStr);

                        ccce1.AddErrorMessage(message1);

                        throw ccce1;
                }
            }
            catch (CCustomException)
            {
                // Custom errors raised by the cases, such as 1053, 1063, 1064 and 1069, are
                // rethrown as they are, so their codes and messages are not wrapped by the clauses
                // below.
                throw;
            }
            catch (System.NullReferenceException)
            {
                // A null reference, which is how a missing RANGE child, field node or attribute
                // surfaces in the cases above, is reported as error 1042 with the tag and item ids
                // in the message.
                CCustomException cce = ErrorFactory.Create(
                  1042u,
                  GetType().ToString(),
                  "GetDynamicRange",
                  System.Environment.StackTrace.ToString(NumberFormatInfo.InvariantInfo));

                string message =
                    string.Format("Not found. tagNameStr: {0}, listID: {1}, listLetID: {2}", tagNameStr, listID, listLetID);

                cce.AddErrorMessage(message);

                throw cce;
            }
            catch (System.Exception ex)
            {
                // Any other exception, such as a FormatException from Convert.ToInt32 or
                // int.Parse, gets the same not found message attached and is passed to
                // ErrorFactory.Handle. This clause does not rethrow by itself.
                string fmtMsg =
                    string.Format("Not found. tagNameStr: {0}, listID: {1}, listLetID: {2}", tagNameStr, listID, listLetID);

                CCustomException.AddOtherErrorMessage(fmtMsg, ex);
                ErrorFactory.Handle(ex);
            }
        }
    }
}
