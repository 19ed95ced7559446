using System.Globalization;
using System.Xml;

namespace cpservices
{
    /// <summary>
    /// The channel field rules: after a channel field changes, the fields that depend on it
    /// are reset to their defaults and enabled or disabled in the field document.
    /// </summary>
    internal partial class ChannelAttributeApplier
    {
        /// <summary>The channel tags that ChkFldAttribute acts on.</summary>
        private static readonly string[] Tags =
        {
            "CP_XSQCHTY", "CP_TXSQCHTY", "CP_RXONLYEN", "CP_TOT", "CP_TXTPLCODE", "CP_TXTTPLFREQ", "CP_RXTPLCODE",
            "CP_RXTPLFREQ", "CP_TXSIGSYSIT", "CP_RXSIGSYSIT", "CP_UKPPERS", "CP_PERSTYPE", "CP_PERSTYPERADWIDE",
            "CP_EMALRMINDEN", "CP_CHNLBWDTH", "CP_TXINHXPLEN", "CP_BUSYLEDEN", "CP_TXFREQ", "CP_RXFREQ", "CP_OBTRUNKMODE",
            "CP_625EDMEN", "CP_RXDPLCD", "CP_TXTDPLCD", "CP_RXDPLINV", "CP_TXDPLINV", "CP_RXSIGSYSITTYPE",
            "CP_TXSIGSYSITTYPE", "CP_RXSIGSYSITID", "CP_TXSIGSYSITID", "CP_TXREFFREQ", "CP_REVBURST", "CP_TXPWR", "CP_TOCEN"
        };

        /// <summary>The transmit fields, which a receive-only channel does not use.</summary>
        private static readonly string[] TxFields = { "CP_TXFREQ", "CP_TXSQCHTY", "CP_TXREFFREQ", "CP_TXPWR", "CP_TOT" };

        /// <summary>The transmit fields that the transmit squelch type enables or disables.</summary>
        private static readonly string[] TxSquelchFields = { "CP_TXTDPLCD", "CP_TXDPLINV", "CP_TOCEN", "CP_TXTTPLFREQ", "CP_TXTPLCODE", "CP_REVBURST" };

        internal ChannelAttributeApplier(DynamicRangeBuilder owner) : base(owner)
        {
        }

        /// <summary>Registers the applier for its channel tags under ChannelFieldRules.</summary>
        internal void Register(AttributeHandlers handlers)
        {
            foreach (string tag in Tags)
            {
                handlers.Register(ApplicationData.eApplicationNames.ChannelFieldRules, tag, this);
            }
        }

        public override void ChkFldAttributeDpd(ref XmlNode changedField, bool xpdFlag, bool adminDeactCheck, bool valFlag, ushort transState, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            ChkFldAttribute(ref changedField, xpdFlag, adminDeactCheck, valFlag, transState, ref fieldDocument, ref rootDocument);
        }

        /// <summary>
        /// A receive-only channel has its transmit fields disabled. When it transmits again they are
        /// enabled, the squelch-dependent ones as the transmit squelch type decides.
        /// </summary>
        private void ChkRxOnlyFldAttribute(ref XmlNode changedField, bool xpdFlag, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            int listID = DynamicRangeBuilder.IdOf(changedField, "ListID");
            int listLetID = DynamicRangeBuilder.IdOf(changedField, "ListLetID");
            if (changedField.InnerText.Equals("1"))
            {
                SetApplicable(TxFields, "Disabled", changedField.ParentNode, listID, listLetID, adminDeactCheck, ref fieldDocument, ref rootDocument);
                SetApplicable(TxSquelchFields, "Disabled", changedField.ParentNode, listID, listLetID, adminDeactCheck, ref fieldDocument, ref rootDocument);
            }
            else if (fieldDocument != null)
            {
                SetApplicable(TxFields, "Enabled", changedField.ParentNode, listID, listLetID, adminDeactCheck, ref fieldDocument, ref rootDocument);
                if (builder.GetFieldTables().IsDefined("CP_TXSQCHTY"))
                {
                    builder.GetFieldNode("CP_TXSQCHTY", listID, listLetID, ref fieldDocument, out XmlNode txSquelch);
                    ChkFldAttribute(ref txSquelch, xpdFlag, adminDeactCheck, false, 0, ref fieldDocument, ref rootDocument);
                }
            }
        }

        /// <summary>Sets Applicable on those of the channel's fields that the field definitions hold.</summary>
        private void SetApplicable(string[] tags, string applicable, XmlNode channel, int listID, int listLetID, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            foreach (string tag in tags)
            {
                if (builder.GetFieldTables().IsDefined(tag))
                {
                    builder.SetApplicable(channel, tag, applicable, listID, listLetID, adminDeactCheck, ref fieldDocument, ref rootDocument);
                }
            }
        }

        /// <summary>
        /// The channel's receive, transmit or signalling settings changed, so the reference ranges
        /// (channel alias lists) cached may be stale: the whole cache is dropped, and ranges are built
        /// afresh when next asked for.
        /// </summary>
        private void FrmlPvtCallAlias(int listID, int listLetID, bool xpdFlag, bool adminDeactCheck, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            builder.perTimeCache.Clear();
        }

        /// <summary>Resets every fieldTag item that references the channel, which has left that field's range.</summary>
        private void FChkPvtCallID(string fieldTag, int channelListID, bool xpdFlag, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            builder.ResetReferencesTo(fieldTag, "CNV_PER_CMP_TYPE", channelListID.ToString(CultureInfo.InvariantCulture), xpdFlag, false, ref fieldDocument, ref rootDocument);
        }

        /// <summary>
        /// The channel fields whose definition names personality types (PERSTYPES) apply only to
        /// those: for any other new type they are reset to their default and disabled.
        /// </summary>
        private void ChkPersTypeFldAttribute(ref XmlNode changedField, bool xpdFlag, bool adminDeactCheck, ushort transState, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
            int listID = DynamicRangeBuilder.IdOf(changedField, "ListID");
            int listLetID = DynamicRangeBuilder.IdOf(changedField, "ListLetID");
            foreach (XmlElement field in builder.GetFieldTables().Select("FIELD[@PERSTYPES]"))
            {
                string tag = field.GetAttribute("TAG");
                if (!DynamicRangeBuilder.IsListed(field.GetAttribute("PERSTYPES"), changedField.InnerText))
                {
                    builder.SetValueAndApplicable(changedField.ParentNode, tag, field.GetAttribute("DEFAULT"), "Disabled", listID, listLetID, xpdFlag, adminDeactCheck, ref fieldDocument, ref rootDocument);
                }
                else if (fieldDocument != null)
                {
                    builder.SetApplicable(changedField.ParentNode, tag, "Enabled", listID, listLetID, adminDeactCheck, ref fieldDocument, ref rootDocument);
                }
            }
        }
    }
}
