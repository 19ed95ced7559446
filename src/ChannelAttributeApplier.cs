/*
 * Reacts to one changed channel field node in an XML configuration document by updating the fields
 * that depend on it. The method reads the node's tag name, value, ListID and optional ListLetID,
 * then runs three switches on the tag name. The first switch does most of the work: it resets
 * dependent fields to their defaults, sets them to Enabled, Disabled or NA, keeps paired values in
 * step, checks how many channels share certain CP_PERSTYPE values, and resets or removes
 * references to the channel. The second switch re-runs FrmlPvtCallAlias for signalling-related
 * tags, and the third marks the changed node itself Disabled when _bSQLEnabled is set. All reads
 * and writes go through the shared builder and the two documents passed by ref. Most switches to
 * Enabled are skipped when in_nonCProotdoc is null, while most switches to Disabled run
 * regardless.
 */
using System;
using System.Globalization;
using System.Xml;
using custom_exception;
using CommonLib;
using CommonError;
using System.Collections.Generic;
using System.Collections;
using modelhandler;
using cptags;
using cfsapphandler;


namespace cpservices
{

    partial class ChannelAttributeApplier : ChannelAttributeBase
    {

        /// <summary>
        /// Applies the side effects of one field change on a channel. in_changedFldNode must have a
        /// numeric ListID attribute, and some cases also read its TypeID attribute. in_transtate is
        /// tested for 1 in most cases and for 0 once, in CP_TXSIGSYSIT; other values skip those
        /// branches. in_valflag matters only in the CP_TXSIGSYSIT and CP_PERSTYPE cases. Tags not
        /// listed in the first switch fall to its empty default but still reach the two trailing
        /// switches.
        /// </summary>
        private void ChkFldAttribute(ref XmlNode in_changedFldNode, bool in_xpdflag, bool in_admindeactcheck,
            bool in_valflag, ushort in_transtate, ref XmlDocument in_nonCProotdoc, ref XmlDocument in_rootDoc)
        {
            // The tag name is the dispatch key for all three switches below, so it is read once
            // here before any node is changed.
            string lstTagName = in_changedFldNode.Name;
            // Captured before any case changes the node. In the CP_CHNLBWDTH case the node's
            // InnerText may be rewritten, but lstTagValue keeps the value as it was on entry.
            string lstTagValue = in_changedFldNode.InnerText;
            // Parsed with invariant number formatting. A missing ListID attribute gives a
            // NullReferenceException when .Value is read, and non-numeric text gives a
            // FormatException from Convert.ToInt32.
            int lCompID = Convert.ToInt32(in_changedFldNode.Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);

            // ListLetID is optional on the node. When it is absent, -1 is used, the same value
            // passed elsewhere in this method for fields read without a ListLetID.
            int lSysLetID;
            if (in_changedFldNode.Attributes["ListLetID"] != null)
            {
                lSysLetID = Convert.ToInt32(in_changedFldNode.Attributes["ListLetID"].Value, CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                lSysLetID = -1;
            }

            // These locals are shared by all cases of the switch. lDefault in particular is
            // overwritten by every GetDefault call, so each Set call must come straight after the
            // GetDefault for its own field.
            int _intOtherChanID;
            ArrayList lComponentCount;
            int _intMdcID;
            bool _bStatus;
            string lBandwidth;
            string _strTemp;
            string strTxTplCode;
            string lDefault;
            string lSquelchMode;
            string lRxSigSysType;
            string _strRxOnlyEn;
            string _strPersType;
            uint errorCode;
            XmlNode lRxOnlyNode;
            XmlNode lPersTypeNode;
            int lIdx;
            int lIndx;
            int lComp;

            // The parent of the changed node is handed to the builder overloads that take a node.
            // The overloads without a node address fields by ID only.
            XmlNode lParentNode = in_changedFldNode.ParentNode;

            // _bValid is computed only in the DPL and TPL branches of CP_TXSQCHTY and decides
            // whether transmit tone fields get enabled there.
            bool _bValid = false;
            // _bSQLEnabled is computed once, up front, from radio-wide fields. It is later read by
            // the CP_TXSQCHTY branches, by the per-channel loop in CP_PERSTYPERADWIDE, and by the
            // final switch that disables transmit-side fields.
            bool _bSQLEnabled = false;

            // Starts at "0" so that it is never unset if the condition below is false. The
            // CP_XSQCHTY CSQ branch later reuses this variable to hold the CP_TXINHXPLEN text.
            string blnPLRSSIEncOn = "0";

            // && binds tighter than ||, so this reads as (version at least "1000" AND model family
            // equals that string) OR a2(). For example, a radio of another family with a2() true
            // still enters; a matching family at version "0900" with a2() false does not.
            if (builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1000") && builder.GetRadioFeatures().GetModelFamily().Equals("Bandit") ||
                builder.GetRadioFeatures().a2())
            {
                // Reads BR_ANLGRXOLEN at component 0 with no ListLetID from in_nonCProotdoc. Only
                // the exact text "1" sets the flag.
                builder.GetFieldText("BR_ANLGRXOLEN", 0, -1, ref in_nonCProotdoc, out blnPLRSSIEncOn);

                if (blnPLRSSIEncOn.Equals("1"))
                {
                    _bSQLEnabled = true;
                }
            }

            // A second route to _bSQLEnabled, tried only when the first did not set it. It needs
            // ah() to be true and the BR_DVSR field to exist in the field tables.
            if (!_bSQLEnabled && builder.GetRadioFeatures().ah() && builder.GetFieldTables().FieldExists("BR_DVSR", out lComponentCount, true))
            {
                string ldvsrEn;
                // As with BR_ANLGRXOLEN, only the exact text "1" counts as on.
                builder.GetFieldText("BR_DVSR", 0, -1, ref in_nonCProotdoc, out ldvsrEn);
                if (ldvsrEn == "1")
                {
                    _bSQLEnabled = true;
                }
            }

            // First switch: per-tag dependency handling. Cases that end early with break still
            // fall through to the two switches after this one.
            switch (lstTagName)
            {
                // CP_XSQCHTY decides which group of CP_RX* tone fields stays usable. The group
                // that no longer applies is reset to defaults and disabled. The group that applies
                // is enabled, but only when in_nonCProotdoc is present.
                case "CP_XSQCHTY":
                    {
                        // Only CSQ, DPL and TPL are accepted. Any other value reaches the default
                        // branch and throws.
                        switch (lstTagValue)
                        {
                            // CSQ uses none of the receive tone fields, so the TPL frequency and
                            // code, the DPL code and inversion, and the unmute type are all reset
                            // to their defaults and disabled.
                            case "CSQ":
                                {
                                    // GetDefault fills lDefault from the field tables.
                                    // SetValueAndApplicable then writes that value and the
                                    // "Disabled" state in a single call.
                                    builder.GetFieldTables().GetDefault("CP_RXTPLFREQ", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXTPLFREQ", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_RXDPLCD", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXDPLCD", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_RXDPLINV", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXDPLINV", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_UNMUTETYPE", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_UNMUTETYPE", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_RXTPLCODE", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXTPLCODE", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    // CP_TXINHXPLEN is handled only when the field tables define
                                    // it. Its current value is replaced by the default only when
                                    // IsInRange rejects it, so a value that is still valid is
                                    // kept.
                                    if (builder.GetFieldTables().IsDefined(VTags.cCP_TXINHXPLEN))
                                    {
                                        // Reuses blnPLRSSIEncOn as a scratch variable. Its earlier
                                        // radio-wide value is no longer needed at this point,
                                        // because _bSQLEnabled was already derived from it.
                                        builder.GetFieldText("CP_TXINHXPLEN", lCompID, lSysLetID, ref in_nonCProotdoc, out blnPLRSSIEncOn);

                                        if (!builder.IsInRange("CP_TXINHXPLEN", blnPLRSSIEncOn, lCompID, lSysLetID, ref in_nonCProotdoc, null))
                                        {
                                            builder.GetFieldTables().GetDefault("CP_TXINHXPLEN", out lDefault);
                                            builder.SetFieldValue(lParentNode, "CP_TXINHXPLEN", lDefault, false,
                                                    lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                    }

                                    // CP_PLREQDATA is reset and disabled only when the field
                                    // tables define it. With CSQ there is no tone squelch for it
                                    // to depend on.
                                    if (builder.GetFieldTables().IsDefined("CP_PLREQDATA"))
                                    {
                                        builder.GetFieldTables().GetDefault("CP_PLREQDATA", out lDefault);
                                        builder.SetValueAndApplicable(lParentNode, "CP_PLREQDATA", lDefault, "Disabled",
                                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }

                                    // On the legacy platform the squelch mode is validated again
                                    // for this channel. An out-of-range value is replaced with the
                                    // field default, and the value is written with SetFieldValue,
                                    // which leaves the Applicable state alone.
                                    if (builder.GetRadioFeatures().IsLegacyPlatform())
                                    {
                                        builder.GetFieldText("CP_SQUELCHMODE", lCompID, lSysLetID, ref in_nonCProotdoc, out lSquelchMode);

                                        if (!builder.IsInRange("CP_SQUELCHMODE", lSquelchMode, lCompID, lSysLetID, ref in_nonCProotdoc, null))
                                        {
                                            builder.GetFieldTables().GetDefault("CP_SQUELCHMODE", out lDefault);
                                            builder.SetFieldValue(lParentNode, "CP_SQUELCHMODE", lDefault,
                                                            false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                    }

                                    break;
                                }

                            // DPL: the TPL receive fields are reset and disabled. The DPL code,
                            // DPL inversion and unmute type are enabled, and only when
                            // in_nonCProotdoc exists.
                            case "DPL":
                                {
                                    builder.GetFieldTables().GetDefault("CP_RXTPLFREQ", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXTPLFREQ", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_RXTPLCODE", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXTPLCODE", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    // Enabling is guarded by the document check, while the
                                    // disabling above is not. With no document, the DPL fields
                                    // keep whatever state they already had.
                                    if (in_nonCProotdoc != null)
                                    {
                                        builder.SetApplicable(lParentNode, "CP_RXDPLCD", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_RXDPLINV", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_UNMUTETYPE", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    }

                                    // CP_PLREQDATA follows the receive signalling type. It is
                                    // enabled only for MDC_SYS_CMP_TYPE or QCII_SYS_CMP_TYPE (and
                                    // only when a document exists), and disabled for any other
                                    // type. Unlike the CSQ branch, its value is not reset here.
                                    if (builder.GetFieldTables().IsDefined("CP_RXSIGSYSITTYPE"))
                                    {
                                        builder.GetFieldText("CP_RXSIGSYSITTYPE", lCompID, lSysLetID, ref in_nonCProotdoc, out lRxSigSysType);

                                        if (!lRxSigSysType.Equals("MDC_SYS_CMP_TYPE") && !lRxSigSysType.Equals("QCII_SYS_CMP_TYPE"))
                                        {
                                            builder.SetApplicable(lParentNode, "CP_PLREQDATA", "Disabled",
                                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                        else
                                        {
                                            if (in_nonCProotdoc != null)
                                            {
                                                builder.SetApplicable(lParentNode, "CP_PLREQDATA", "Enabled",
                                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                            }
                                        }
                                    }

                                    // On the legacy platform an out-of-range squelch mode is
                                    // forced to the literal "PL" instead of the field default used
                                    // in the CSQ branch.
                                    if (builder.GetRadioFeatures().IsLegacyPlatform())
                                    {
                                        builder.GetFieldText("CP_SQUELCHMODE", lCompID, lSysLetID, ref in_nonCProotdoc, out lSquelchMode);

                                        if (!builder.IsInRange("CP_SQUELCHMODE", lSquelchMode, lCompID, lSysLetID, ref in_nonCProotdoc, null))
                                        {
                                            builder.SetFieldValue(lParentNode, "CP_SQUELCHMODE", "PL",
                                                            false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                    }

                                    break;
                                }


                            // TPL mirrors DPL. The DPL code and inversion are reset and disabled,
                            // and the TPL frequency, TPL code and unmute type are enabled when the
                            // document exists.
                            case "TPL":
                                {
                                    builder.GetFieldTables().GetDefault("CP_RXDPLCD", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXDPLCD", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_RXDPLINV", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_RXDPLINV", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    if (in_nonCProotdoc != null)
                                    {
                                        builder.SetApplicable(lParentNode, "CP_RXTPLFREQ", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_RXTPLCODE", "Enabled",
                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_UNMUTETYPE", "Enabled",
                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }

                                    // Same rule for CP_PLREQDATA as in the DPL branch: enabled
                                    // only when the receive signalling type is MDC_SYS_CMP_TYPE or
                                    // QCII_SYS_CMP_TYPE.
                                    if (builder.GetFieldTables().IsDefined("CP_RXSIGSYSITTYPE"))
                                    {
                                        builder.GetFieldText("CP_RXSIGSYSITTYPE", lCompID, lSysLetID, ref in_nonCProotdoc, out lRxSigSysType);

                                        if (!lRxSigSysType.Equals("MDC_SYS_CMP_TYPE") && !lRxSigSysType.Equals("QCII_SYS_CMP_TYPE"))
                                        {
                                            builder.SetApplicable(lParentNode, "CP_PLREQDATA", "Disabled",
                                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                        else
                                        {
                                            if (in_nonCProotdoc != null)
                                            {
                                                builder.SetApplicable(lParentNode, "CP_PLREQDATA", "Enabled",
                                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                            }
                                        }
                                    }

                                    // Same legacy squelch-mode repair as in the DPL branch,
                                    // falling back to "PL".
                                    if (builder.GetRadioFeatures().IsLegacyPlatform())
                                    {
                                        builder.GetFieldText("CP_SQUELCHMODE", lCompID, lSysLetID, ref in_nonCProotdoc, out lSquelchMode);

                                        if (!builder.IsInRange("CP_SQUELCHMODE", lSquelchMode, lCompID, lSysLetID, ref in_nonCProotdoc, null))
                                        {
                                            builder.SetFieldValue(lParentNode, "CP_SQUELCHMODE", "PL",
                                                            false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                    }

                                    break;
                                }

                            // An unexpected squelch value raises the error created by
                            // ErrorFactory.Create with code 1089u. The builder type name, the
                            // label "ChkFldAttributeDpd" and the current stack trace are passed
                            // along with it.
                            default:
                                {
                                    throw ErrorFactory.Create(1089u, builder.GetType().ToString(),
                                        "ChkFldAttributeDpd", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                }
                        }

                        break;
                    }

                // CP_TXSQCHTY is the transmit counterpart. It resets the tone fields that no
                // longer apply and, depending on _bValid, may enable the ones that do.
                case "CP_TXSQCHTY":
                    {
                        switch (lstTagValue)
                        {
                            // CSQ: every transmit tone field is reset and disabled. CP_TOCEN is
                            // set to the literal "1", not to its default, while CP_REVBURST goes
                            // back to its default.
                            case "CSQ":
                                {
                                    builder.GetFieldTables().GetDefault("CP_TXTDPLCD", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXTDPLCD", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_TXDPLINV", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXDPLINV", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.SetValueAndApplicable(lParentNode, "CP_TOCEN", "1", "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_TXTTPLFREQ", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXTTPLFREQ", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_TXTPLCODE", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXTPLCODE", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_REVBURST", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_REVBURST", lDefault, "Disabled",
                                                            lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    break;
                                }

                            // DPL: the TPL frequency, TPL code and reverse burst are reset and
                            // disabled. Whether the DPL fields and CP_TOCEN get enabled depends on
                            // _bValid below.
                            case "DPL":
                                {
                                    builder.GetFieldTables().GetDefault("CP_TXTTPLFREQ", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXTTPLFREQ", lDefault, "Disabled",
                                                    lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_TXTPLCODE", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXTPLCODE", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_REVBURST", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_REVBURST", lDefault, "Disabled",
                                                            lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    // For the client variant, _bValid equals _bSQLEnabled.
                                    // Otherwise it is true when CP_RXONLYEN is "1", and falls back
                                    // to _bSQLEnabled when it is not. Example: not client,
                                    // CP_RXONLYEN "0", _bSQLEnabled false gives _bValid false, so
                                    // CP_TOCEN and the DPL fields are enabled.
                                    bool _isClientBandit = builder.radioInfo.IsClientBandit();

                                    if (_isClientBandit)
                                    {
                                        _bValid = _bSQLEnabled;
                                    }
                                    else
                                    {
                                        // This path expects a CP_RXONLYEN node to exist for the
                                        // channel, because its InnerText is read straight after
                                        // the lookup.
                                        builder.FindFieldNode("CP_RXONLYEN", lCompID, lSysLetID, ref in_nonCProotdoc, out lRxOnlyNode);
                                        _bValid = lRxOnlyNode.InnerText.Equals("1") ? true : _bSQLEnabled;
                                    }

                                    // When _bValid is true, the DPL fields are neither reset nor
                                    // enabled here, so they keep their current state.
                                    if (!_bValid && in_nonCProotdoc != null)
                                    {
                                        builder.SetApplicable(lParentNode, "CP_TOCEN", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_TXTDPLCD", "Enabled",
                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_TXDPLINV", "Enabled",
                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }

                                    break;
                                }

                            // TPL: the DPL code and inversion are reset and disabled, and CP_TOCEN
                            // is forced to "1" and disabled, as in the CSQ branch.
                            case "TPL":
                                {
                                    builder.GetFieldTables().GetDefault("CP_TXTDPLCD", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXTDPLCD", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.GetFieldTables().GetDefault("CP_TXDPLINV", out lDefault);
                                    builder.SetValueAndApplicable(lParentNode, "CP_TXDPLINV", lDefault, "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    builder.SetValueAndApplicable(lParentNode, "CP_TOCEN", "1", "Disabled",
                                                lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    // _bValid is derived the same way as in the DPL branch.
                                    bool _isClientBandit = builder.radioInfo.IsClientBandit();

                                    if (_isClientBandit)
                                    {
                                        _bValid = _bSQLEnabled;
                                    }
                                    else
                                    {
                                        builder.FindFieldNode("CP_RXONLYEN", lCompID, lSysLetID, ref in_nonCProotdoc, out lRxOnlyNode);
                                        _bValid = lRxOnlyNode.InnerText.Equals("1") ? true : _bSQLEnabled;
                                    }

                                    // When _bValid is false and a document exists, the TPL
                                    // frequency, TPL code and reverse burst are enabled for this
                                    // channel.
                                    if (!_bValid && in_nonCProotdoc != null)
                                    {
                                        builder.SetApplicable(lParentNode, "CP_TXTTPLFREQ", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_TXTPLCODE", "Enabled",
                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                        builder.SetApplicable(lParentNode, "CP_REVBURST", "Enabled",
                                                    lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                    }

                                    break;
                                }
                            // Same error as the receive-side default: code 1089u with the label
                            // "ChkFldAttributeDpd".
                            default:
                                {
                                    throw ErrorFactory.Create(1089u, builder.GetType().ToString(),
                                        "ChkFldAttributeDpd", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                }
                        }

                        break;
                    }

                // Changing CP_RXONLYEN runs three dependent updates in a fixed order: the
                // receive-only attribute handling, then the GPS revert channel check, then
                // FrmlPvtCallAlias. After those, references to this channel are cleaned up when
                // the value becomes "1".
                case "CP_RXONLYEN":
                    {
                        this.ChkRxOnlyFldAttribute(ref in_changedFldNode, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                        builder.RevalidateGpsRevertChannels(ref in_changedFldNode, lCompID, lSysLetID, null, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                        this.FrmlPvtCallAlias(lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                        // The reference cleanup runs only when the value becomes exactly "1" and
                        // an edit document exists.
                        if (lstTagValue.Equals("1") && in_nonCProotdoc != null)
                        {
                            // The channel is expected to have a CP_PERSTYPE node in
                            // in_nonCProotdoc, because its InnerText is read without a null check.
                            builder.FindFieldNode("CP_PERSTYPE", lCompID, lSysLetID, ref in_nonCProotdoc, out lPersTypeNode);
                            if (lPersTypeNode.InnerText.Equals("ANLGCONV"))
                            {
                                // For ANLGCONV channels, FChkPvtCallID is run for AU_RVRTPERS. On
                                // the legacy platform it is also run for the two MDC list revert
                                // items.
                                this.FChkPvtCallID("AU_RVRTPERS", lCompID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                                if (builder.GetRadioFeatures().IsLegacyPlatform())
                                {
                                    this.FChkPvtCallID("MDCSTSLST_RVTPERITEM", lCompID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                    this.FChkPvtCallID("MDCMSGLST_RVTPERITEM", lCompID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }
                            // ACCY_DATARVTCHNL is checked for both ANLGCONV and SELECT5 channels.
                            // SP_DSGTXMEM, on the next line, is checked for every CP_PERSTYPE
                            // value.
                            if (lPersTypeNode.InnerText.Equals("ANLGCONV") || lPersTypeNode.InnerText.Equals("SELECT5"))
                            {
                                this.FChkPvtCallID("ACCY_DATARVTCHNL", lCompID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            }

                            this.FChkPvtCallID("SP_DSGTXMEM", lCompID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            // TEL_OTTRPIT references to this conventional channel are reset when
                            // any one of these holds: primary version at least "0900", secondary
                            // version at least "0200", or a next-generation radio.
                            // ResetReferencesTo is given the referring field, the type
                            // CNV_PER_CMP_TYPE and the channel ID as text.
                            if (builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0900") || builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Secondary, "0200") || builder.radioInfo.IsNextGeneration())
                            {
                                builder.ResetReferencesTo("TEL_OTTRPIT", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }

                            // Runs only when the list type MBPTTCHANSELECTION_CMP_TYPE exists.
                            // Each of the seven item fields is reset separately, so adding an item
                            // field also needs its own line here.
                            if (builder.GetFieldTables().ListExists("MBPTTCHANSELECTION_CMP_TYPE", out lComponentCount, true))
                            {
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM1", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM2", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM3", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM4", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM5", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM6", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.ResetReferencesTo("MBPTTCHANSELECTION_ITEM7", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }

                        break;
                    }

                // CP_TOT controls whether CP_TOTREKEYDELAY is usable, and on the legacy platform
                // it also controls CP_CTOTTYPE for SELECT5 channels.
                case "CP_TOT":
                    {

                        // Rekey delay handling runs only when in_transtate is 1 and radioInfo.x()
                        // returns true.
                        if (in_transtate == 1 && builder.radioInfo.x())
                        {
                            bool isTOTRekeyDelayDisabled = true;

                            builder.GetFieldText("CP_RXONLYEN", lCompID, lSysLetID, ref in_nonCProotdoc, out _strRxOnlyEn);

                            // The rekey delay stays usable only when the timeout is not the
                            // literal "0" and the channel is not receive-only. Example: CP_TOT
                            // "60" with CP_RXONLYEN "0" enables it (if a document exists); CP_TOT
                            // "0", or CP_RXONLYEN "1", disables it. The test is a string
                            // comparison, so only the exact text "0" counts as zero.
                            if (!lstTagValue.Equals("0") && _strRxOnlyEn.Equals("0"))
                            {
                                isTOTRekeyDelayDisabled = false;
                            }

                            if (!isTOTRekeyDelayDisabled)
                            {
                                if (in_nonCProotdoc != null)
                                {
                                    builder.SetApplicable(lParentNode, "CP_TOTREKEYDELAY", "Enabled",
                                            lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }
                            else
                            {
                                builder.SetApplicable(lParentNode, "CP_TOTREKEYDELAY", "Disabled",
                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }

                        // On the legacy platform, SELECT5 channels have CP_CTOTTYPE disabled when
                        // the channel is receive-only or the timeout is "0", and enabled
                        // otherwise. CP_RXONLYEN is read here with ListLetID -1 rather than
                        // lSysLetID.
                        if (builder.GetRadioFeatures().IsLegacyPlatform())
                        {
                            builder.GetFieldText("CP_PERSTYPE", lCompID, lSysLetID, ref in_nonCProotdoc, out _strPersType);

                            if (_strPersType.Equals("SELECT5"))
                            {
                                builder.GetFieldText("CP_RXONLYEN", lCompID, -1, ref in_nonCProotdoc, out _strRxOnlyEn);

                                if (_strRxOnlyEn.Equals("1"))
                                {
                                    builder.SetApplicable(lParentNode, "CP_CTOTTYPE", "Disabled",
                                            lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                }
                                else
                                {
                                    if (lstTagValue.Equals("0"))
                                    {
                                        builder.SetApplicable(lParentNode, "CP_CTOTTYPE", "Disabled",
                                                            lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }
                                    else
                                    {
                                        builder.SetApplicable(lParentNode, "CP_CTOTTYPE", "Enabled",
                                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }
                                }
                            }
                        }

                        break;
                    }

                // A new transmit TPL code is converted into its frequency, which is written to
                // CP_TXTTPLFREQ. This happens only when in_transtate is 1 and the code is not
                // empty, so an empty code leaves the frequency as it was.
                case "CP_TXTPLCODE":
                    {
                        if (in_transtate == 1 && lstTagValue.Length > 0)
                        {
                            builder.GetFieldTables().GetTplFrequency("CP_TXTPLCODE", lstTagValue, out _strTemp);

                            builder.SetFieldValue(lParentNode, "CP_TXTTPLFREQ", _strTemp,
                                                false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        break;
                    }

                // The reverse direction: a new transmit TPL frequency is converted into its code,
                // which is written to CP_TXTPLCODE.
                case "CP_TXTTPLFREQ":
                    {
                        try
                        {
                            // _bStatus goes into GetTplCode by ref. It is false when in_xpdflag is
                            // set and true otherwise, and GetTplCode may change it.
                            if (in_xpdflag)
                            {
                                _bStatus = false;
                            }
                            else
                            {
                                _bStatus = true;
                            }

                            builder.GetFieldTables().GetTplCode("CP_TXTPLCODE", lstTagValue, ref _bStatus, out strTxTplCode);

                            builder.SetFieldValue(lParentNode, "CP_TXTPLCODE", strTxTplCode,
                                            false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        catch (custom_exception.CCustomException exObj)
                        {
                            errorCode = ErrorFactory.GetCode(exObj);

                            if (!errorCode.Equals(1064u))
                            {
                                throw;
                            }
                            else
                            {
                                builder.SetFieldValue("CP_TXTPLCODE", String.Empty, lCompID,
                                    lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            }

                        }
                        catch (System.Exception ex)
                        {
                            ErrorFactory.Handle(ex);
                        }

                        break;
                    }

                // Receive-side copy of the CP_TXTPLCODE case: the code's frequency is written to
                // CP_RXTPLFREQ, only when in_transtate is 1 and the code is not empty.
                case "CP_RXTPLCODE":
                    {
                        if (in_transtate == 1 && lstTagValue.Length > 0)
                        {
                            builder.GetFieldTables().GetTplFrequency("CP_RXTPLCODE", lstTagValue, out _strTemp);

                            builder.SetFieldValue(lParentNode, "CP_RXTPLFREQ", _strTemp,
                                                false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                        }
                        break;
                    }

                // Receive-side copy of the CP_TXTTPLFREQ case. It uses the same _bStatus rule and
                // the same exception handling, but reads and writes CP_RXTPLCODE.
                case "CP_RXTPLFREQ":
                    {

                        try
                        {
                            if (in_xpdflag)
                            {
                                _bStatus = false;
                            }
                            else
                            {
                                _bStatus = true;
                            }

                            builder.GetFieldTables().GetTplCode("CP_RXTPLCODE", lstTagValue, ref _bStatus, out _strTemp);

                            builder.SetFieldValue(lParentNode, "CP_RXTPLCODE", _strTemp,
                                            false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                        }
                        catch (custom_exception.CCustomException exObj)
                        {
                            errorCode = ErrorFactory.GetCode(exObj);

                            if (!errorCode.Equals(1064u))
                            {
                                throw;
                            }
                            else
                            {
                                builder.SetFieldValue("CP_RXTPLCODE", String.Empty, lCompID,
                                    lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            }


                        }
                        catch (System.Exception ex)
                        {
                            ErrorFactory.Handle(ex);
                        }

                        break;
                    }

                // A change to the transmit signalling reference keeps MDCSYS_EMGCYATYPE in step on
                // the MDC systems involved. It enables the alarm type on a newly chosen MDC
                // system, disables it on a previous system that no channel uses any more, and
                // moves emergency personality references away from this channel.
                case "CP_TXSIGSYSIT":
                    {
                        string _strCbChannel;
                        XmlNode lStoredSigNode, lStoredSigIDNode, lPrevSigTypeNode, lPrevSigIDNode;

                        // Channels whose CP_CBCHANNEL is exactly "1" skip this whole case.
                        builder.FindFieldText("CP_CBCHANNEL", lCompID, lSysLetID, false, ref in_nonCProotdoc, out _strCbChannel);
                        if (!string.IsNullOrEmpty(_strCbChannel) && _strCbChannel.Equals("1"))
                        {
                            break;
                        }

                        // TypeID is required here: the type of the newly referenced item decides
                        // the MDC and non-MDC paths below.
                        string lTypeID = in_changedFldNode.Attributes["TypeID"].Value;

                        bool blnShouldProceed = false;

                        // With in_transtate 1 the previous-reference check always runs. With
                        // in_transtate 0 it runs only when in_valflag is set and the stored
                        // CP_TXSIGSYSIT and CP_TXSIGSYSITID nodes are both found. With any other
                        // in_transtate it never runs.
                        if (in_transtate == 1)
                        {
                            blnShouldProceed = true;
                        }
                        else if (in_transtate == 0)
                        {
                            if (in_valflag)
                            {
                                builder.FindFieldNode("CP_TXSIGSYSIT", lCompID, lSysLetID, out lStoredSigNode);
                                builder.FindFieldNode("CP_TXSIGSYSITID", lCompID, lSysLetID, out lStoredSigIDNode);

                                if (lStoredSigNode != null && lStoredSigIDNode != null)
                                {
                                    blnShouldProceed = true;
                                }
                                else
                                {
                                    // When the stored nodes are missing but the new reference is
                                    // an MDC system, that system's alarm type is still enabled.
                                    // The node text is used as the system's ID.
                                    if (lTypeID.Equals("MDC_SYS_CMP_TYPE"))
                                    {
                                        _intMdcID = Convert.ToInt32(in_changedFldNode.InnerText, CultureInfo.InvariantCulture.NumberFormat);
                                        builder.SetApplicable("MDCSYS_EMGCYATYPE", "Enabled", _intMdcID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }
                                }
                            }
                        }

                        // Remembered for the emergency personality loop further down, which runs
                        // only when the new reference is not an MDC system.
                        bool _bNotMdcSys = false;

                        if (!lTypeID.Equals("MDC_SYS_CMP_TYPE"))
                        {
                            _bNotMdcSys = true;
                        }

                        if (blnShouldProceed)
                        {
                            bool _bCommonExecPath = false;

                            string lPreviousSigValueType = string.Empty;
                            string lPreviouSigValueID = string.Empty;

                            // New reference is MDC: enable its alarm type, then read the previous
                            // type and ID. The previous system needs checking only if it was an
                            // MDC system with a different ID. Example: previous MDC "2", new MDC 3
                            // checks system 2; previous MDC "3", new MDC 3 checks nothing.
                            if (lTypeID.Equals("MDC_SYS_CMP_TYPE"))
                            {
                                _intMdcID = Convert.ToInt32(in_changedFldNode.InnerText, CultureInfo.InvariantCulture.NumberFormat);

                                builder.SetApplicable("MDCSYS_EMGCYATYPE", "Enabled", _intMdcID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                                builder.ReadFieldValue("CP_TXSIGSYSITTYPE", lCompID, lSysLetID, ref lPreviousSigValueType);

                                builder.ReadFieldValue("CP_TXSIGSYSITID", lCompID, lSysLetID, ref lPreviouSigValueID);

                                if (lPreviousSigValueType.Equals("MDC_SYS_CMP_TYPE") && !lPreviouSigValueID.Equals(_intMdcID.ToString(CultureInfo.InvariantCulture.NumberFormat)))
                                {
                                    _bCommonExecPath = true;
                                }
                            }
                            else
                            {
                                // New reference is not MDC: if the stored previous reference was
                                // an MDC system, that system needs checking, whatever its ID.
                                builder.FindFieldNode("CP_TXSIGSYSITTYPE", lCompID, lSysLetID, out lPrevSigTypeNode);
                                builder.FindFieldNode("CP_TXSIGSYSITID", lCompID, lSysLetID, out lPrevSigIDNode);

                                if (lPrevSigTypeNode != null && lPrevSigIDNode != null)
                                {

                                    lPreviousSigValueType = lPrevSigTypeNode.InnerText;

                                    lPreviouSigValueID = lPrevSigIDNode.InnerText;

                                    if (lPreviousSigValueType.Equals("MDC_SYS_CMP_TYPE"))
                                    {
                                        _bCommonExecPath = true;
                                    }

                                }
                            }

                            // Scans every CP_TXSIGSYSIT node in codeplugData and skips this
                            // channel. Each other channel's type and ID are read from
                            // in_nonCProotdoc. The loop stops at the first channel that still
                            // references the previous MDC ID as MDC_SYS_CMP_TYPE.
                            if (_bCommonExecPath)
                            {
                                List<XmlNode> lTxSigNodes = builder.nodeFinder.FindNodes(builder.codeplugData, "CP_TXSIGSYSIT");
                                _bStatus = false;

                                for (lIndx = 0; lIndx < lTxSigNodes.Count; lIndx++)
                                {
                                    _intOtherChanID = Convert.ToInt32(lTxSigNodes[lIndx].Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);

                                    if (_intOtherChanID != lCompID)
                                    {
                                        string lOtherSigValueType;
                                        string lOtherSigValueID;
                                        builder.GetFieldText("CP_TXSIGSYSITTYPE", _intOtherChanID, -1, ref in_nonCProotdoc, out lOtherSigValueType);
                                        builder.GetFieldText("CP_TXSIGSYSITID", _intOtherChanID, -1, ref in_nonCProotdoc, out lOtherSigValueID);

                                        if (lOtherSigValueID.Equals(lPreviouSigValueID) && lOtherSigValueType.Equals("MDC_SYS_CMP_TYPE"))
                                        {
                                            _bStatus = true;
                                            break;
                                        }
                                    }
                                }

                                // When no other channel uses the previous MDC system, its alarm
                                // type is set to STR_DISABLED and marked Disabled. Example:
                                // channels 1 and 3 both used system 2 and channel 1 moves away;
                                // channel 3 still matches, so system 2 is left alone. This step
                                // parses the previous ID text as an integer.
                                if (!(_bStatus))
                                {
                                    builder.SetValueAndApplicable("MDCSYS_EMGCYATYPE", "STR_DISABLED", "Disabled",
                                                Convert.ToInt32(lPreviouSigValueID, CultureInfo.InvariantCulture.NumberFormat), -1, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }

                        }

                        // Runs only when a document exists and the new reference is not MDC. Each
                        // MDC system in the legacy table whose alarm type is not STR_DISABLED has
                        // its emergency personality checked and, where needed, reassigned.
                        if (in_nonCProotdoc != null && _bNotMdcSys)
                        {
                            DynamicRangeBuilder.EmphasisList lMdcSysList = builder.legacyTables.GetTable("MDC_SYS_CMP_TYPE");

                            for (lComp = 0; lComp < lMdcSysList.GetCount(); lComp++)
                            {
                                string lAlarmType;
                                string lEmgcyPersType;
                                string lEmgcyPersID;
                                string _strTemp2;
                                string _strConvPersID;

                                _intMdcID = Convert.ToInt32(lMdcSysList.GetItem(lComp).Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);
                                builder.GetFieldText("MDCSYS_EMGCYATYPE", _intMdcID, -1, ref in_nonCProotdoc, out lAlarmType);

                                if (!lAlarmType.Equals("STR_DISABLED"))
                                {
                                    builder.GetFieldText("MDCSYS_MDCEMGCYPERSTYPE", _intMdcID, -1, ref in_nonCProotdoc, out lEmgcyPersType);

                                    builder.GetFieldText("MDCSYS_MDCEMGCYPERSID", _intMdcID, -1, ref in_nonCProotdoc, out lEmgcyPersID);

                                    // For type "SELECTED", the system's emergency personality is
                                    // replaced by the first conventional-channel entry in the
                                    // dynamic range built for MDCSYS_MDCEMGCYPERS.
                                    if (lEmgcyPersType.Equals("SELECTED"))
                                    {
                                        XmlDocument _tmpDocument = null;

                                        // The temporary document starts as null and is passed by
                                        // ref. The code reads its DocumentElement straight away,
                                        // so BuildDynamicRange is expected to create it.
                                        builder.BuildDynamicRange("MDCSYS_MDCEMGCYPERS", _intMdcID, -1, false, ref _tmpDocument,
                                                                                ref in_nonCProotdoc, null);

                                        XmlNode _nodeEnabled = _tmpDocument.DocumentElement.SelectSingleNode("RANGE");

                                        bool lBlnConEnabled = false;
                                        // The first RANGE child whose TypeID is CNV_PER_CMP_TYPE
                                        // wins. Its CP attribute becomes the new personality ID,
                                        // and the type, the ID and the reference are written in
                                        // that order.
                                        for (lIdx = 0; lIdx < _nodeEnabled.ChildNodes.Count; lIdx++)
                                        {
                                            if (_nodeEnabled.ChildNodes[lIdx].Attributes["TypeID"].Value.Equals("CNV_PER_CMP_TYPE"))
                                            {
                                                lBlnConEnabled = true;
                                                //Resetting with first available value
                                                _strTemp2 = "CNV_PER_CMP_TYPE";
                                                _strConvPersID = _nodeEnabled.ChildNodes[lIdx].Attributes["CP"].Value;

                                                builder.SetFieldValue("MDCSYS_MDCEMGCYPERSTYPE", _strTemp2, _intMdcID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                                builder.SetFieldValue("MDCSYS_MDCEMGCYPERSID", _strConvPersID, _intMdcID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                                                builder.SetReference("MDCSYS_MDCEMGCYPERS", _strConvPersID, _strTemp2, _intMdcID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                                break;

                                            }
                                        }
                                        // When the range holds no conventional-channel entry, the
                                        // error created with code 1086u is thrown.
                                        if (!lBlnConEnabled)
                                        {
                                            throw ErrorFactory.Create(1086u, builder.GetType().ToString(),
                                      "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                        }
                                    }
                                    else if (lEmgcyPersType.Equals("CNV_PER_CMP_TYPE") && lEmgcyPersID.Equals(lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat)))
                                    {
                                        XmlDocument _tmpDocument1 = null;

                                        builder.BuildDynamicRange("MDCSYS_MDCEMGCYPERS", _intMdcID, -1, false, ref _tmpDocument1,
                                                                                ref in_nonCProotdoc, null);

                                        XmlNode _nodeEnabled1 = _tmpDocument1.DocumentElement.SelectSingleNode("RANGE");

                                        bool lBlnConEnabled1 = false;
                                        for (lIdx = 0; lIdx < _nodeEnabled1.ChildNodes.Count; lIdx++)
                                        {
                                            if (_nodeEnabled1.ChildNodes[lIdx].Attributes["TypeID"].Value.Equals("CNV_PER_CMP_TYPE"))
                                            {
                                                lBlnConEnabled1 = true;
                                                //Resetting with first available value
                                                _strTemp2 = "CNV_PER_CMP_TYPE";
                                                _strConvPersID = _nodeEnabled1.ChildNodes[lIdx].Attributes["CP"].Value;

                                                builder.SetFieldValue("MDCSYS_MDCEMGCYPERSTYPE", _strTemp2, _intMdcID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                                builder.SetFieldValue("MDCSYS_MDCEMGCYPERSID", _strConvPersID, _intMdcID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                                                builder.SetReference("MDCSYS_MDCEMGCYPERS", _strConvPersID, _strTemp2, _intMdcID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                                break;
                                            }
                                        }
                                        // Same failure rule: no conventional entry in the range
                                        // throws the error created with code 1086u.
                                        if (!lBlnConEnabled1)
                                        {
                                            throw ErrorFactory.Create(1086u, builder.GetType().ToString(),
                                            "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                        }

                                    }
                                }

                            }
                        }
                        break;
                    }

                // CP_RXSIGSYSIT decides whether CP_PLREQDATA is usable.
                case "CP_RXSIGSYSIT":
                    {
                        string lRxTypeID = in_changedFldNode.Attributes["TypeID"].Value;

                        // A TypeID of "NONE" resets CP_PLREQDATA to its default and disables it,
                        // whatever in_transtate is.
                        if (lRxTypeID.Equals("NONE"))
                        {
                            builder.GetFieldTables().GetDefault("CP_PLREQDATA", out lDefault);
                            builder.SetValueAndApplicable(lParentNode, "CP_PLREQDATA", lDefault, "Disabled",
                                            lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            break;
                        }

                        // For every other TypeID, the rest of the case runs only when in_transtate
                        // is 1.
                        if (in_transtate != 1)
                        {
                            break;
                        }

                        string lRxSquelchType;
                        builder.GetFieldText("CP_XSQCHTY", lCompID, lSysLetID, ref in_nonCProotdoc, out lRxSquelchType);

                        // CP_PLREQDATA is enabled only when the receive squelch type is DPL or
                        // TPL. With any other value, CSQ for example, it is reset to its default
                        // and disabled.
                        if (!lRxSquelchType.Equals("DPL") && !lRxSquelchType.Equals("TPL"))
                        {
                            builder.GetFieldTables().GetDefault("CP_PLREQDATA", out lDefault);
                            builder.SetValueAndApplicable(lParentNode, "CP_PLREQDATA", lDefault, "Disabled",
                                            lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            break;
                        }

                        builder.SetApplicable(lParentNode, "CP_PLREQDATA", "Enabled",
                                        lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        break;
                    }

                // CP_UKPPERS points to an entry of a digital or CAPACITY_PLUS list. The new entry
                // may get its one-touch flag set, and the previous entry's flag is cleared when
                // the reference moves.
                case "CP_UKPPERS":
                    {
                        string lUkpTypeID = in_changedFldNode.Attributes["TypeID"].Value;

                        // For DIGITAL_UCL_DLL_TYPE and CAPACITY_PLUS_UCL_DLL_TYPE, the value is
                        // parsed as the entry ID. When GetCallFeatures reports
                        // FeatureFlags.General and ad() is true, that entry's one-touch flag field
                        // is set to "1". Other TypeIDs skip this part.
                        if (lUkpTypeID.Equals("DIGITAL_UCL_DLL_TYPE"))
                        {
                            FeatureFlags lDigitalFlag = builder.GetCallFeatures(CallNodeType.Digital, 0, Convert.ToInt32(lstTagValue, CultureInfo.InvariantCulture.NumberFormat), in_nonCProotdoc);
                            if (lDigitalFlag == FeatureFlags.General && builder.GetRadioFeatures().ad())
                            {
                                builder.SetFieldValue("DU_UKPOTCFLG", "1", 0, Convert.ToInt32(lstTagValue, CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }
                        else if (lUkpTypeID.Equals("CAPACITY_PLUS_UCL_DLL_TYPE"))
                        {
                            FeatureFlags lCapPlusFlag = builder.GetCallFeatures(CallNodeType.CapacityPlus, 0, Convert.ToInt32(lstTagValue, CultureInfo.InvariantCulture.NumberFormat), in_nonCProotdoc);
                            if (lCapPlusFlag == FeatureFlags.General && builder.GetRadioFeatures().ad())
                            {
                                builder.SetFieldValue("CAPPLUSUCL_UKPOTCFLG", "1", 0, Convert.ToInt32(lstTagValue, CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }

                        XmlNode lPrevUkpNode;
                        // The stored node, found without the edit document, holds the previous
                        // reference and is compared with the new one.
                        builder.FindFieldNode("CP_UKPPERS", lCompID, lSysLetID, out lPrevUkpNode);

                        if (lPrevUkpNode != null)
                        {
                            string lPrevUkpTypeID = lPrevUkpNode.Attributes["TypeID"].Value;
                            string lPrevUkpValue = lPrevUkpNode.InnerText;

                            // Only a match on both TypeID and value counts as unchanged. In that
                            // case nothing more happens, and the emergency revert channels are not
                            // revalidated.
                            if (lPrevUkpTypeID.Equals(lUkpTypeID) && lPrevUkpValue.Equals(lstTagValue))
                            {
                                break;
                            }

                            // The reference changed, so the emergency revert channels are
                            // revalidated first. Then the previous entry's one-touch flag is
                            // cleared if it was "1".
                            builder.RevalidateEmergencyRevertChannels(in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc, null);

                            if (lPrevUkpTypeID == "DIGITAL_UCL_DLL_TYPE")
                            {
                                int lPrevUkpID = Convert.ToInt32(lPrevUkpValue, CultureInfo.InvariantCulture.NumberFormat);
                                string lOtcFlag;
                                builder.GetFieldText("DU_UKPOTCFLG", 0, lPrevUkpID, ref in_nonCProotdoc, out lOtcFlag);
                                if (lOtcFlag.Equals("1"))
                                {
                                    builder.ClearDigitalOneTouchFlag(0, lPrevUkpID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }
                            else if (lPrevUkpTypeID == "CAPACITY_PLUS_UCL_DLL_TYPE")
                            {
                                int lPrevCapPlusID = Convert.ToInt32(lPrevUkpValue, CultureInfo.InvariantCulture.NumberFormat);
                                string lCapPlusOtcFlag;
                                builder.GetFieldText("CAPPLUSUCL_UKPOTCFLG", 0, lPrevCapPlusID, ref in_nonCProotdoc, out lCapPlusOtcFlag);
                                if (lCapPlusOtcFlag.Equals("1"))
                                {
                                    builder.ClearCapacityPlusOneTouchFlag(0, lPrevCapPlusID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }
                            break;
                        }

                        // With no stored previous reference there is no flag to clear, so only the
                        // emergency revert channels are revalidated.
                        builder.RevalidateEmergencyRevertChannels(in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc, null);
                        break;
                    }

                // CP_PERSTYPE handling runs in this order: SELECT5 setup, the general CP_PERSTYPE
                // attribute handling, uniqueness checks for certain types, the system controller
                // mode, signalling references, dependency rules, the CP_PERSTYPERADWIDE copy, and
                // finally removal of list entries that refer to this channel.
                case "CP_PERSTYPE":
                    {
                        // For SELECT5, CP_SELECT5CHAN is set to "1" before ChkPersTypeFldAttribute
                        // runs. CP_PERSTYPE is written as SELECT5 again after it, so the field
                        // holds SELECT5 whatever that call did. The six TX/RX signalling fields
                        // are then marked NA.
                        if (lstTagValue.Equals("SELECT5"))
                        {
                            builder.SetFieldValue(lParentNode, "CP_SELECT5CHAN", "1", true, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            ChkPersTypeFldAttribute(ref in_changedFldNode, in_xpdflag, in_admindeactcheck, in_transtate, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetFieldValue(lParentNode, "CP_PERSTYPE", "SELECT5", true, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable(lParentNode, "CP_TXSIGSYSIT", "NA", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable(lParentNode, "CP_TXSIGSYSITTYPE", "NA", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable(lParentNode, "CP_TXSIGSYSITID", "NA", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable(lParentNode, "CP_RXSIGSYSIT", "NA", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable(lParentNode, "CP_RXSIGSYSITTYPE", "NA", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable(lParentNode, "CP_RXSIGSYSITID", "NA", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        else
                        {
                            ChkPersTypeFldAttribute(ref in_changedFldNode, in_xpdflag, in_admindeactcheck, in_transtate, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        // Checks that at most one channel uses CAPPLUSDATACONV or
                        // CAPPLUSVOICECONV. The check runs only when the primary version is at
                        // least "0500" and ai() is true, or for the client variant (&& binds
                        // tighter than ||).
                        if (lstTagValue.Equals("CAPPLUSDATACONV") || lstTagValue.Equals("CAPPLUSVOICECONV"))
                        {
                            if (builder.GetRadioFeatures().IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0500") && builder.GetRadioFeatures().ai() || builder.GetRadioFeatures().IsClientBandit())
                            {
                                ArrayList lCapPlusTypes = new ArrayList();
                                lCapPlusTypes.Add("CAPPLUSDATACONV");
                                lCapPlusTypes.Add("CAPPLUSVOICECONV");
                                string lXPath;

                                if (in_nonCProotdoc != null)
                                {
                                    // First check: within in_nonCProotdoc alone, more than one
                                    // CP_PERSTYPE node holding either value throws the error
                                    // created with code 1179u.
                                    lXPath = builder.valueXPath.Build("CP_PERSTYPE", lCapPlusTypes);
                                    XmlNodeList lPersNodes = in_nonCProotdoc.DocumentElement.SelectNodes(lXPath);
                                    if (lPersNodes.Count > 1)
                                    {
                                        throw ErrorFactory.Create(1179u, builder.GetType().ToString(),
                                            "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                    }
                                }

                                // XmlDocument does not override Equals, so this is a reference
                                // comparison. When in_nonCProotdoc is null it is false, and the
                                // else branch runs.
                                if (in_changedFldNode.OwnerDocument.Equals(in_nonCProotdoc))
                                {
                                    // Second check, for changes in the edit document: template
                                    // channels holding either value are counted. This channel
                                    // counts once. Another channel counts if its edited
                                    // CP_PERSTYPE is still one of the two values, or if it has no
                                    // edited node, in which case its template value stands.
                                    // Example: channel 5 changes while template channel 2 is
                                    // CAPPLUSDATACONV and unedited; the count is 1 for self plus
                                    // 1, which is 2 and throws.
                                    int lCapPlusCount = 0;
                                    lXPath = builder.valueXPath.Build("CP_PERSTYPE", lCapPlusTypes);
                                    XmlNodeList lTemplateNodes = builder.codeplugData.DocumentElement.SelectNodes(lXPath);
                                    bool lSelfFound = false;

                                    for (lIdx = 0; lIdx < lTemplateNodes.Count; lIdx++)
                                    {
                                        int lChanID = Convert.ToInt32(lTemplateNodes[lIdx].Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);
                                        if (lChanID == lCompID)
                                        {
                                            lCapPlusCount++;
                                            lSelfFound = true;
                                        }
                                        else
                                        {
                                            XmlNode lPersNode;
                                            builder.FindFieldNode("CP_PERSTYPE", lChanID, -1, false, ref in_nonCProotdoc, out lPersNode);
                                            if (lPersNode != null)
                                            {
                                                if (lPersNode.InnerText.Equals("CAPPLUSVOICECONV") || lPersNode.InnerText.Equals("CAPPLUSDATACONV"))
                                                {
                                                    lCapPlusCount++;
                                                }
                                            }
                                            else
                                            {
                                                lCapPlusCount++;
                                            }
                                        }
                                    }

                                    // If this channel was not among the template matches, it is
                                    // still counted once, because its new value is one of the two.
                                    if (!lSelfFound)
                                    {
                                        lCapPlusCount++;
                                    }

                                    if (lCapPlusCount > 1)
                                    {
                                        throw ErrorFactory.Create(1179u, builder.GetType().ToString(),
                                            "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                    }
                                }
                                else
                                {
                                    // For a node owned by another document, only the template is
                                    // checked: more than one match throws the error created with
                                    // code 1089u.
                                    ArrayList lTypeList = new ArrayList();
                                    lTypeList.Add("CAPPLUSDATACONV");
                                    lTypeList.Add("CAPPLUSVOICECONV");
                                    lXPath = builder.valueXPath.Build("CP_PERSTYPE", lTypeList);
                                    XmlNodeList lTemplateNodes = builder.codeplugData.DocumentElement.SelectNodes(lXPath);
                                    if (lTemplateNodes.Count > 1)
                                    {
                                        throw ErrorFactory.Create(1089u, builder.GetType().ToString(),
                                            "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                    }
                                }
                            }
                        }

                        // Same uniqueness check for LINKEDCAPPLUSDATACONV and
                        // LINKEDCAPPLUSVOICECONV, using error code 1235u. Unlike the check above,
                        // it has no version or feature gate.
                        if (lstTagValue.Equals("LINKEDCAPPLUSDATACONV") || lstTagValue.Equals("LINKEDCAPPLUSVOICECONV"))
                        {
                            ArrayList lLinkedTypes = new ArrayList();
                            lLinkedTypes.Add("LINKEDCAPPLUSDATACONV");
                            lLinkedTypes.Add("LINKEDCAPPLUSVOICECONV");
                            string lLinkedXPath;

                            if (in_nonCProotdoc != null)
                            {
                                lLinkedXPath = builder.valueXPath.Build("CP_PERSTYPE", lLinkedTypes);
                                XmlNodeList lLinkedNodes = in_nonCProotdoc.DocumentElement.SelectNodes(lLinkedXPath);
                                if (lLinkedNodes.Count > 1)
                                {
                                    throw ErrorFactory.Create(1235u, builder.GetType().ToString(),
                                        "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                }
                            }

                            // Counting follows the same rules as the unlinked check: this channel
                            // once, other channels by their edited value, or by their template
                            // value when they have no edited node.
                            if (in_changedFldNode.OwnerDocument.Equals(in_nonCProotdoc))
                            {
                                int lLinkedCount = 0;
                                lLinkedXPath = builder.valueXPath.Build("CP_PERSTYPE", lLinkedTypes);
                                XmlNodeList lLinkedTemplateNodes = builder.codeplugData.DocumentElement.SelectNodes(lLinkedXPath);
                                bool lLinkedSelfFound = false;

                                for (lIdx = 0; lIdx < lLinkedTemplateNodes.Count; lIdx++)
                                {
                                    int lLinkedChanID = Convert.ToInt32(lLinkedTemplateNodes[lIdx].Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);
                                    if (lLinkedChanID == lCompID)
                                    {
                                        lLinkedCount++;
                                        lLinkedSelfFound = true;
                                    }
                                    else
                                    {
                                        XmlNode lLinkedPersNode;
                                        builder.FindFieldNode("CP_PERSTYPE", lLinkedChanID, -1, false, ref in_nonCProotdoc, out lLinkedPersNode);
                                        if (lLinkedPersNode != null)
                                        {
                                            if (lLinkedPersNode.InnerText.Equals("LINKEDCAPPLUSVOICECONV") || lLinkedPersNode.InnerText.Equals("LINKEDCAPPLUSDATACONV"))
                                            {
                                                lLinkedCount++;
                                            }
                                        }
                                        else
                                        {
                                            lLinkedCount++;
                                        }
                                    }
                                }

                                if (!lLinkedSelfFound)
                                {
                                    lLinkedCount++;
                                }

                                if (lLinkedCount > 1)
                                {
                                    throw ErrorFactory.Create(1235u, builder.GetType().ToString(),
                                        "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                }
                            }
                            else
                            {
                                // For a node owned by another document, more than one template
                                // match throws the error created with code 1089u.
                                ArrayList lLinkedTypeList = new ArrayList();
                                lLinkedTypeList.Add("LINKEDCAPPLUSDATACONV");
                                lLinkedTypeList.Add("LINKEDCAPPLUSVOICECONV");
                                lLinkedXPath = builder.valueXPath.Build("CP_PERSTYPE", lLinkedTypeList);
                                XmlNodeList lLinkedTemplateNodes = builder.codeplugData.DocumentElement.SelectNodes(lLinkedXPath);
                                if (lLinkedTemplateNodes.Count > 1)
                                {
                                    throw ErrorFactory.Create(1089u, builder.GetType().ToString(),
                                        "ChkFldValAttrDpd_ConvPers", Environment.StackTrace.ToString(CultureInfo.InvariantCulture.NumberFormat));
                                }
                            }
                        }

                        // For DGTLCONV12PT5 and DGTLCONV6PT25 changes in the edit document,
                        // CP_SYSTEMCONTROLLERMODE is set from the system controller info. The gate
                        // is (primary version at least "1300" AND ai()) OR the client variant.
                        if (lstTagValue.Equals("DGTLCONV12PT5") || lstTagValue.Equals("DGTLCONV6PT25"))
                        {
                            if (in_changedFldNode.OwnerDocument.Equals(in_nonCProotdoc))
                            {
                                if (builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "1300") && builder.radioInfo.ai() || builder.radioInfo.IsClientBandit())
                                {
                                    SystemControllerInfo lSysCtrlInfo = builder.ReadInfo<SystemControllerInfo>(ref in_nonCProotdoc);
                                    // A linked controller that is not the master gets the mode
                                    // forced to "0" and disabled. Any other controller state
                                    // enables the field.
                                    if (lSysCtrlInfo.IsLinked() && !lSysCtrlInfo.IsMaster())
                                    {
                                        builder.SetFieldValue("CP_SYSTEMCONTROLLERMODE", "0", lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                        builder.SetApplicable("CP_SYSTEMCONTROLLERMODE", "Disabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }
                                    else
                                    {
                                        builder.SetApplicable("CP_SYSTEMCONTROLLERMODE", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    }
                                }
                            }
                        }

                        // With in_valflag set, a change to one of the four CAPACITY_PLUS-style
                        // types resets SP_DSGTXMEM references to this channel. This happens only
                        // when the stored previous value was ANLGCONV or DGTLCONV6PT25, and only
                        // on the legacy platform or at primary version "0500" or later.
                        if (in_valflag)
                        {
                            if (lstTagValue.Equals("CAPPLUSDATACONV") || lstTagValue.Equals("CAPPLUSVOICECONV") || lstTagValue.Equals("CAPPLUSSYSCONV") || lstTagValue.Equals("LINKEDCAPPLUSSYSCONV"))
                            {
                                if (builder.radioInfo.IsLegacyPlatform() || builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0500"))
                                {
                                    XmlNode lPrevPersNode;
                                    builder.FindFieldNode("CP_PERSTYPE", lCompID, lSysLetID, out lPrevPersNode);
                                    if (lPrevPersNode != null)
                                    {
                                        if (lPrevPersNode.InnerText.Equals("ANLGCONV") || lPrevPersNode.InnerText.Equals("DGTLCONV6PT25"))
                                        {
                                            builder.ResetReferencesTo("SP_DSGTXMEM", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                        }
                                    }
                                }
                            }
                        }

                        // For radios other than the client variant, digital-style types with
                        // in_transtate 1 get both signalling references pointed at
                        // DIGITAL_SIG_SYS_CMP_TYPE item "0". Each direction is written as
                        // reference, then type, then ID.
                        if (!builder.radioInfo.IsClientBandit())
                        {
                            if (lstTagValue.Equals("DGTLCONV6PT25") || lstTagValue.Equals("CAPPLUSSYSCONV") || lstTagValue.Equals("CAPPLUSVOICECONV") || lstTagValue.Equals("CAPPLUSDATACONV") || lstTagValue.Equals("DMM") || lstTagValue.Equals("LINKEDCAPPLUSSYSCONV") || lstTagValue.Equals("LINKEDCAPPLUSVOICECONV") || lstTagValue.Equals("LINKEDCAPPLUSDATACONV"))
                            {
                                if (in_transtate == 1)
                                {
                                    builder.SetReference(lParentNode, "CP_TXSIGSYSIT", "0", "DIGITAL_SIG_SYS_CMP_TYPE", lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetFieldValue(lParentNode, "CP_TXSIGSYSITTYPE", "DIGITAL_SIG_SYS_CMP_TYPE", false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetFieldValue(lParentNode, "CP_TXSIGSYSITID", "0", false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetReference(lParentNode, "CP_RXSIGSYSIT", "0", "DIGITAL_SIG_SYS_CMP_TYPE", lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetFieldValue(lParentNode, "CP_RXSIGSYSITTYPE", "DIGITAL_SIG_SYS_CMP_TYPE", false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetFieldValue(lParentNode, "CP_RXSIGSYSITID", "0", false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }
                        }

                        // On the legacy platform or at primary version "0400" or later, and only
                        // when x() is true, the dependency rules run in order. Excluded fields are
                        // disabled before allowed ones are enabled, and then the
                        // DPD_IntermssgDelay_Subscriber rule is applied.
                        if (builder.radioInfo.IsLegacyPlatform() || builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0400"))
                        {
                            if (builder.GetRadioFeatures().x())
                            {
                                builder.DependencyRules.DisableExcluded(in_changedFldNode, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.DependencyRules.EnableAllowed(in_changedFldNode, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.DependencyRules.Apply("DPD_IntermssgDelay_Subscriber", in_changedFldNode, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc, null);
                            }
                        }

                        // When ai() is true, the new value is copied into CP_PERSTYPERADWIDE. The
                        // CP_PERSTYPERADWIDE case below copies the value back into CP_PERSTYPE.
                        if (builder.GetRadioFeatures().ai())
                        {
                            builder.SetFieldValue(lParentNode, "CP_PERSTYPERADWIDE", lstTagValue, false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        // Removal of dependent list entries applies only to changes made in the
                        // edit document.
                        if (!in_changedFldNode.OwnerDocument.Equals(in_nonCProotdoc))
                        {
                            break;
                        }

                        XmlNode lCurPersNode;
                        // The stored node, looked up without the edit document, gives the previous
                        // type. If there is none, nothing is removed.
                        builder.FindFieldNode("CP_PERSTYPE", lCompID, lSysLetID, out lCurPersNode);
                        if (lCurPersNode == null)
                        {
                            break;
                        }

                        ArrayList lDependents = new ArrayList();
                        bool lUpdateDependents = false;

                        // Entries are removed when the channel leaves CAPPLUSVOICECONV, when it
                        // leaves CAPPLUSDATACONV, or when it moves from ANLGCONV, DGTLCONV6PT25 or
                        // SELECT5 into one of the four CAPACITY_PLUS-style types. Example: stored
                        // CAPPLUSVOICECONV changed to CAPPLUSDATACONV matches the first rule.
                        // Stored ANLGCONV changed to DGTLCONV6PT25 matches none.
                        if (!lstTagValue.Equals("CAPPLUSVOICECONV") && lCurPersNode.InnerText.Equals("CAPPLUSVOICECONV"))
                        {
                            lUpdateDependents = true;
                        }
                        else if (!lstTagValue.Equals("CAPPLUSDATACONV") && lCurPersNode.InnerText.Equals("CAPPLUSDATACONV"))
                        {
                            lUpdateDependents = true;
                        }
                        else if (lstTagValue.Equals("CAPPLUSSYSCONV") || lstTagValue.Equals("CAPPLUSVOICECONV") || lstTagValue.Equals("CAPPLUSDATACONV") || lstTagValue.Equals("LINKEDCAPPLUSSYSCONV"))
                        {
                            if (lCurPersNode.InnerText.Equals("ANLGCONV") || lCurPersNode.InnerText.Equals("DGTLCONV6PT25") || lCurPersNode.InnerText.Equals("SELECT5"))
                            {
                                lUpdateDependents = true;
                            }
                        }

                        if (lUpdateDependents)
                        {
                            // RemoveFromLists fills lDependents, which is passed as an ArrayList
                            // object, with the entries that refer to this channel as
                            // CNV_PER_CMP_TYPE. When no rule matched, the list stays empty and the
                            // loop below does nothing.
                            builder.RemoveFromLists(lDependents, "CNV_PER_CMP_TYPE", lCompID, lSysLetID, true, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        for (lIdx = 0; lIdx < lDependents.Count; lIdx++)
                        {
                            // Each element is expected to be a SortedList whose values are
                            // ChannelEntry items. Each entry is then removed from codeplugData by
                            // field, list and ListLetID.
                            SortedList lEntries = (SortedList)lDependents[lIdx];
                            for (lIndx = 0; lIndx < lEntries.Count; lIndx++)
                            {
                                ChannelEntry lEntry = (ChannelEntry)lEntries.GetByIndex(lIndx);
                                builder.itemRemover.Remove(lEntry.FieldId, lEntry.ListId, lEntry.ListLetId, builder.codeplugData, builder.nodeFinder);
                            }
                        }

                        break;
                    }

                // CP_PERSTYPERADWIDE is handled only when ai() is true. It first copies the value
                // into CP_PERSTYPE, then sets radio-wide and channel applicability for
                // DGTLCONV6PT25 or ANLGCONV. Other values stop after the copy.
                case "CP_PERSTYPERADWIDE":
                    {
                        if (!builder.GetRadioFeatures().ai())
                        {
                            break;
                        }

                        builder.SetFieldValue(lParentNode, "CP_PERSTYPE", lstTagValue, false, lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                        // DGTLCONV6PT25: BR_PLSTRIPEN, BR_AUDMODE, RC_DROPOUTDELAYTMR and
                        // BR_CWIDT2TMR are disabled. The timing fields and DSS_COLORCODE are
                        // enabled when a document exists.
                        if (lstTagValue.Equals("DGTLCONV6PT25"))
                        {
                            builder.SetApplicable("BR_PLSTRIPEN", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable("BR_AUDMODE", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable("RC_DROPOUTDELAYTMR", "Disabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                            if (in_nonCProotdoc != null)
                            {
                                builder.SetApplicable("BR_POSTDKTMR", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("BR_TWINDOW", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("RC_SIT", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("RC_GRPCALLHT", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("RC_PRVTCALLHT", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("RC_BRCFDATAHANFTMR", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("RC_EMERCALLHT", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("DSS_COLORCODE", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }

                            builder.SetApplicable("BR_CWIDT2TMR", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                            // From primary version "0200", the repeater tone filter is disabled
                            // and four related repeater fields are marked NA.
                            if (builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0200"))
                            {
                                builder.SetApplicable("BR_RPTGNMTPLFTR", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("BR_EXTTXCTRLMODE", "NA", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("BR_RPTRAUDIOTYPE", "NA", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("BR_ACCAUDIOEMPS", "NA", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicable("BR_CALLPREEPTNPRY", "NA", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }

                            // The case ends here for DGTLCONV6PT25, so the ANLGCONV steps and the
                            // per-channel squelch pass below do not run for it.
                            builder.SetApplicable(lParentNode, "CP_EMPHASEL", "NA", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            break;
                        }

                        if (!lstTagValue.Equals("ANLGCONV"))
                        {
                            break;
                        }

                        // ANLGCONV: BR_PLSTRIPEN is enabled when BR_CWID has text (and a document
                        // exists) and disabled when BR_CWID is empty.
                        string lCwid;
                        builder.GetFieldText("BR_CWID", 0, -1, ref in_nonCProotdoc, out lCwid);
                        if (!string.IsNullOrEmpty(lCwid))
                        {
                            if (in_nonCProotdoc != null)
                            {
                                builder.SetApplicable("BR_PLSTRIPEN", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }
                        else
                        {
                            builder.SetApplicable("BR_PLSTRIPEN", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        // BR_AUDMODE and RC_DROPOUTDELAYTMR are enabled only when a document
                        // exists. RC_DROPOUTDELAYTMR is addressed here with ID 0 and -1.
                        if (in_nonCProotdoc != null)
                        {
                            builder.SetApplicable("BR_AUDMODE", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicable("RC_DROPOUTDELAYTMR", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        // BR_CWID is read again through ReadFieldValue, which takes no document
                        // argument. Non-empty text enables BR_CWIDT2TMR when a document exists,
                        // and empty text disables it.
                        string lCwidValue = string.Empty;
                        builder.ReadFieldValue("BR_CWID", 0, -1, ref lCwidValue);
                        if (lCwidValue.Length > 0)
                        {
                            if (in_nonCProotdoc != null)
                            {
                                builder.SetApplicable("BR_CWIDT2TMR", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }
                        else
                        {
                            builder.SetApplicable("BR_CWIDT2TMR", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        // The timing fields and DSS_COLORCODE that DGTLCONV6PT25 enables are
                        // disabled for ANLGCONV.
                        builder.SetApplicable("BR_POSTDKTMR", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("BR_TWINDOW", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("RC_SIT", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("RC_GRPCALLHT", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("RC_PRVTCALLHT", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("RC_BRCFDATAHANFTMR", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("RC_EMERCALLHT", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        builder.SetApplicable("DSS_COLORCODE", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                        // With a document present, both squelch type fields of this channel are
                        // enabled, and from primary version "0200" the repeater fields are
                        // enabled. The SetApplicableIfPresent calls are used for fields that may
                        // not exist.
                        if (in_nonCProotdoc != null)
                        {
                            builder.SetApplicableByIds(lParentNode, "CP_TXSQCHTY", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetApplicableByIds(lParentNode, "CP_XSQCHTY", "Enabled", lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);

                            if (builder.radioInfo.IsVersionAtLeast(ConfigKeys.ChannelAttributeKind.Primary, "0200"))
                            {
                                builder.SetApplicable("BR_RPTGNMTPLFTR", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableIfPresent("BR_EXTTXCTRLMODE", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableIfPresent("BR_RPTRAUDIOTYPE", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }

                        // BR_EXTTXCTRLMODE "1" disables BR_CALLPREEPTNPRY, and "0" enables it when
                        // a document exists. Any other value, or a missing node, leaves it
                        // unchanged.
                        XmlNode lExtTxNode;
                        builder.FindFieldNode("BR_EXTTXCTRLMODE", 0, -1, out lExtTxNode);
                        if (lExtTxNode != null)
                        {
                            if (lExtTxNode.InnerText.Equals("1"))
                            {
                                builder.SetApplicableIfPresent("BR_CALLPREEPTNPRY", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                            else if (lExtTxNode.InnerText.Equals("0") && in_nonCProotdoc != null)
                            {
                                builder.SetApplicableIfPresent("BR_CALLPREEPTNPRY", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }

                        // When BR_RPTRAUDIOTYPE exists, "FLATUA" disables every CP_EMPHASEL entry
                        // in the legacy table and BR_ACCAUDIOEMPS. Any other value enables them,
                        // but only when a document exists.
                        XmlNode lAudioTypeNode;
                        builder.FindFieldNode("BR_RPTRAUDIOTYPE", 0, -1, out lAudioTypeNode);
                        if (lAudioTypeNode != null)
                        {
                            DynamicRangeBuilder.EmphasisList lEmphList;
                            int lEmphID;

                            if (lAudioTypeNode.InnerText.Equals("FLATUA"))
                            {
                                lEmphList = builder.legacyTables.GetTable("CP_EMPHASEL");
                                for (lIdx = 0; lIdx < lEmphList.GetCount(); lIdx++)
                                {
                                    // Each emphasis entry is addressed by its own ListID and its
                                    // own parent node, not by the changed channel's parent.
                                    lEmphID = Convert.ToInt32(lEmphList.GetItem(lIdx).Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);
                                    builder.SetApplicableByIds(lEmphList.GetItem(lIdx).ParentNode, "CP_EMPHASEL", "Disabled", lEmphID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                                builder.SetApplicableIfPresent("BR_ACCAUDIOEMPS", "Disabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                            else if (in_nonCProotdoc != null)
                            {
                                lEmphList = builder.legacyTables.GetTable("CP_EMPHASEL");
                                for (lIdx = 0; lIdx < lEmphList.GetCount(); lIdx++)
                                {
                                    lEmphID = Convert.ToInt32(lEmphList.GetItem(lIdx).Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);
                                    builder.SetApplicableByIds(lEmphList.GetItem(lIdx).ParentNode, "CP_EMPHASEL", "Enabled", lEmphID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                                builder.SetApplicableIfPresent("BR_ACCAUDIOEMPS", "Enabled", 0, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }

                        // Goes through every conventional channel in the legacy table. The tone
                        // fields' applicability is applied again from each channel's stored TX and
                        // RX squelch types, and then its signalling is reset to "NONE" with ID
                        // "0".
                        DynamicRangeBuilder.EmphasisList lConvList = builder.legacyTables.GetTable("CNV_PER_CMP_TYPE");
                        for (lComp = 0; lComp < lConvList.GetCount(); lComp++)
                        {
                            int lConvID = Convert.ToInt32(lConvList.GetItem(lComp).Attributes["ListID"].Value, CultureInfo.InvariantCulture.NumberFormat);
                            string lTxSqType;
                            string lRxSqType;

                            builder.GetFieldText("CP_TXSQCHTY", lConvID, -1, ref in_nonCProotdoc, out lTxSqType);
                            // Transmit CSQ disables all tone fields and CP_TOCEN, and resets
                            // CP_REVBURST to its default.
                            if (lTxSqType.Equals("CSQ"))
                            {
                                builder.SetApplicableByIds(lParentNode, "CP_TXTDPLCD", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TXDPLINV", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TOCEN", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TXTTPLFREQ", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TXTPLCODE", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.GetFieldTables().GetDefault("CP_REVBURST", out lDefault);
                                builder.SetValueAndApplicable(lParentNode, "CP_REVBURST", lDefault, "Disabled", lConvID, -1, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }

                            // Transmit DPL enables the DPL fields and CP_TOCEN only when a
                            // document exists and _bSQLEnabled is false. Example: _bSQLEnabled
                            // true leaves them untouched, while TPL and CP_REVBURST are still
                            // disabled.
                            if (lTxSqType.Equals("DPL"))
                            {
                                if (in_nonCProotdoc != null && !_bSQLEnabled)
                                {
                                    builder.SetApplicableByIds(lParentNode, "CP_TXTDPLCD", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_TXDPLINV", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_TOCEN", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                                builder.SetApplicableByIds(lParentNode, "CP_TXTTPLFREQ", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TXTPLCODE", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.GetFieldTables().GetDefault("CP_REVBURST", out lDefault);
                                builder.SetValueAndApplicable(lParentNode, "CP_REVBURST", lDefault, "Disabled", lConvID, -1, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                            else if (lTxSqType.Equals("TPL"))
                            {
                                builder.SetApplicableByIds(lParentNode, "CP_TXTDPLCD", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TXDPLINV", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_TOCEN", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                if (in_nonCProotdoc != null)
                                {
                                    builder.SetApplicableByIds(lParentNode, "CP_TXTTPLFREQ", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_TXTPLCODE", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_REVBURST", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }

                            // Receive side follows the same pattern. CSQ disables all five fields.
                            // DPL enables DPL code, DPL inversion and unmute type (with a
                            // document) and disables TPL. TPL does the reverse.
                            builder.GetFieldText("CP_XSQCHTY", lConvID, -1, ref in_nonCProotdoc, out lRxSqType);
                            if (lRxSqType.Equals("CSQ"))
                            {
                                builder.SetApplicableByIds(lParentNode, "CP_RXDPLCD", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_RXDPLINV", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_RXTPLFREQ", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_RXTPLCODE", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_UNMUTETYPE", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                            else if (lRxSqType.Equals("DPL"))
                            {
                                if (in_nonCProotdoc != null)
                                {
                                    builder.SetApplicableByIds(lParentNode, "CP_RXDPLCD", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_RXDPLINV", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_UNMUTETYPE", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                                builder.SetApplicableByIds(lParentNode, "CP_RXTPLFREQ", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_RXTPLCODE", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                            else if (lRxSqType.Equals("TPL"))
                            {
                                builder.SetApplicableByIds(lParentNode, "CP_RXDPLCD", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                builder.SetApplicableByIds(lParentNode, "CP_RXDPLINV", "Disabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                if (in_nonCProotdoc != null)
                                {
                                    builder.SetApplicableByIds(lParentNode, "CP_RXTPLFREQ", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_RXTPLCODE", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                    builder.SetApplicableByIds(lParentNode, "CP_UNMUTETYPE", "Enabled", lConvID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                                }
                            }

                            // Every conventional channel ends with both signalling references,
                            // types and IDs set to "NONE" and "0". The reference is written before
                            // the type and ID fields.
                            builder.SetReference(lParentNode, "CP_TXSIGSYSIT", "0", "NONE", lConvID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetFieldValue(lParentNode, "CP_TXSIGSYSITTYPE", "NONE", false, lConvID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetFieldValue(lParentNode, "CP_TXSIGSYSITID", "0", false, lConvID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetReference(lParentNode, "CP_RXSIGSYSIT", "0", "NONE", lConvID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetFieldValue(lParentNode, "CP_RXSIGSYSITTYPE", "NONE", false, lConvID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                            builder.SetFieldValue(lParentNode, "CP_RXSIGSYSITID", "0", false, lConvID, -1, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        break;
                    }

                // CP_EMACKEN follows CP_EMALRMINDEN: "0" forces it to "0" and disables it, and "1"
                // enables it when a document exists. Other values leave it unchanged.
                case "CP_EMALRMINDEN":
                    {
                        if (lstTagValue.Equals("0"))
                        {
                            builder.SetValueAndApplicable(lParentNode, "CP_EMACKEN", "0", "Disabled",
                                            lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        else if (lstTagValue.Equals("1") && in_nonCProotdoc != null)
                        {

                            builder.SetApplicable(lParentNode, "CP_EMACKEN", "Enabled",
                                            lCompID, lSysLetID, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        break;
                    }

                // Channel bandwidth sets the transmit deviation. On VHF, for the matching model
                // family or repeater type C, the node's own text is first rewritten to the
                // combined bandwidth spelling.
                case "CP_CHNLBWDTH":
                    {

                        if (builder.radioInfo.GetModelFamily().Equals("Bandit") || builder.radioInfo.IsRepeaterTypeC())
                        {
                            string strBandName = string.Empty;

                            strBandName = builder.GetBandName();

                            if (strBandName.Equals("VHF"))
                            {
                                // Only the node's InnerText is rewritten. lstTagValue still holds
                                // the original value, and the mapping below accepts both
                                // spellings, so the same deviation is chosen either way.
                                lBandwidth = in_changedFldNode.InnerText;
                                if (lBandwidth.Equals("STR_25KHZ"))
                                {
                                    in_changedFldNode.InnerText = "STR_25_30_KHZ";
                                }

                                if (lBandwidth.Equals("STR_12PT5KHZ"))
                                {
                                    in_changedFldNode.InnerText = "STR_12PT5_15_KHZ";
                                }

                            }
                        }

                        // STR_12PT5KHZ and STR_12PT5_15_KHZ map to ID2PT5, STR_20KHZ maps to ID4,
                        // and STR_25KHZ, STR_30KHZ and STR_25_30_KHZ map to ID5. Any other
                        // bandwidth leaves CP_TXDEV unchanged.
                        if (lstTagValue.Equals("STR_12PT5KHZ") || lstTagValue.Equals("STR_12PT5_15_KHZ"))
                        {
                            builder.SetFieldValue(lParentNode, "CP_TXDEV", "ID2PT5", false,
                                            lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);

                        }
                        else if (lstTagValue.Equals("STR_20KHZ"))
                        {
                            builder.SetFieldValue(lParentNode, "CP_TXDEV", "ID4", false,
                                lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        else if (lstTagValue.Equals("STR_25KHZ") || lstTagValue.Equals("STR_30KHZ") || lstTagValue.Equals("STR_25_30_KHZ"))
                        {
                            builder.SetFieldValue(lParentNode, "CP_TXDEV", "ID5", false,
                                lCompID, lSysLetID, in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc);
                        }

                        break;
                    }

                case "CP_TXINHXPLEN":
                    {
                        // Two dependency rules are applied in this order for CP_TXINHXPLEN.
                        builder.DependencyRules.Apply("DPD_CP_MYCALLADCRTR", in_changedFldNode, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc, null);
                        builder.DependencyRules.Apply("DPD_RSSI_Threshold", in_changedFldNode, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc, null);
                        break;
                    }

                case "CP_BUSYLEDEN":
                    {
                        // CP_BUSYLEDEN applicability follows the stored RC_DISENLED value, and
                        // only when an edit document exists.
                        if (in_nonCProotdoc == null)
                        {
                            break;
                        }

                        XmlNode lDisLedNode;
                        // If RC_DISENLED also has a node in the edit document, CP_BUSYLEDEN is
                        // left as it is.
                        builder.GetFieldNode("RC_DISENLED", 0, -1, ref in_nonCProotdoc, out lDisLedNode);
                        if (lDisLedNode != null)
                        {
                            break;
                        }

                        // Otherwise the stored RC_DISENLED is used: "1" disables CP_BUSYLEDEN for
                        // this channel, any other text enables it, and a missing node changes
                        // nothing.
                        builder.FindFieldNode("RC_DISENLED", 0, -1, out lDisLedNode);
                        if (lDisLedNode == null)
                        {
                            break;
                        }

                        if (lDisLedNode.InnerText.Equals("1"))
                        {
                            builder.SetApplicable("CP_BUSYLEDEN", "Disabled", lCompID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        else
                        {
                            builder.SetApplicable("CP_BUSYLEDEN", "Enabled", lCompID, -1, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        break;
                    }

                case "CP_TXFREQ":
                case "CP_RXFREQ":
                    {
                        // Both frequency tags go to FollowReceiveFrequency with the tag name and
                        // value, so it can tell which side changed.
                        builder.FollowReceiveFrequency(in_xpdflag, ref in_nonCProotdoc, ref in_rootDoc, lstTagName, lstTagValue, lCompID, lSysLetID);
                        break;
                    }

                case "CP_OBTRUNKMODE":
                    {
                        // Turning CP_OBTRUNKMODE on resets TEL_OTTRPIT references to this channel.
                        if (lstTagValue.Equals("1"))
                        {
                            builder.ResetReferencesTo("TEL_OTTRPIT", "CNV_PER_CMP_TYPE", lCompID.ToString(CultureInfo.InvariantCulture.NumberFormat), in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        }
                        break;
                    }

                case "CP_625EDMEN":
                    {
                        // Turning CP_625EDMEN on revalidates GPS revert channels, but only for
                        // channels whose CP_PERSTYPE is DGTLCONV6PT25.
                        if (lstTagValue.Equals("1"))
                        {
                            string lPersType;
                            builder.GetFieldText("CP_PERSTYPE", lCompID, lSysLetID, ref in_nonCProotdoc, out lPersType);
                            if (lPersType.Equals("DGTLCONV6PT25"))
                            {
                                builder.RevalidateGpsRevertChannels(ref in_changedFldNode, lCompID, lSysLetID, null, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                            }
                        }
                        break;
                    }

                default:
                    break;
            }

            // Second switch: with in_transtate 1 and x() true, any change to a frequency, squelch,
            // tone or signalling field re-runs FrmlPvtCallAlias. This includes tags such as
            // CP_RXDPLCD that the first switch does not handle.
            if (in_transtate == 1 && builder.GetRadioFeatures().x())
            {
                switch (lstTagName)
                {
                    case "CP_RXFREQ":
                    case "CP_TXFREQ":
                    case "CP_XSQCHTY":
                    case "CP_TXSQCHTY":
                    case "CP_RXDPLCD":
                    case "CP_TXTDPLCD":
                    case "CP_RXDPLINV":
                    case "CP_TXDPLINV":
                    case "CP_RXTPLFREQ":
                    case "CP_TXTTPLFREQ":
                    case "CP_RXTPLCODE":
                    case "CP_TXTPLCODE":
                    case "CP_RXSIGSYSITTYPE":
                    case "CP_TXSIGSYSITTYPE":
                    case "CP_RXSIGSYSITID":
                    case "CP_TXSIGSYSITID":
                        this.FrmlPvtCallAlias(lCompID, lSysLetID, in_xpdflag, in_admindeactcheck, ref in_nonCProotdoc, ref in_rootDoc);
                        break;
                }
            }

            // Third switch: when _bSQLEnabled is set, the changed transmit-side field is itself
            // marked Disabled, after every other step has run.
            switch (lstTagName)
            {
                case "CP_TXFREQ":
                case "CP_TXSQCHTY":
                case "CP_TXTDPLCD":
                case "CP_TXDPLINV":
                case "CP_TXTTPLFREQ":
                case "CP_TXTPLCODE":
                case "CP_TXREFFREQ":
                case "CP_REVBURST":
                case "CP_TXPWR":
                case "CP_TOT":
                case "CP_TOCEN":
                    if (_bSQLEnabled)
                    {
                        // The Applicable attribute on the changed node is written directly,
                        // without a builder call, so the node must already carry that attribute.
                        in_changedFldNode.Attributes["Applicable"].Value = "Disabled";
                    }
                    break;
            }
        }
    }
}
