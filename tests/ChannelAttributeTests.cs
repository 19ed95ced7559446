/*
 * Tests the channel-field dependency rules. Each test builds a DynamicRangeBuilder from small
 * inline codeplug, field-definition and radio-profile documents, copies one stored channel field
 * into an UPDATES document with a new value and passes it to ChkFldAttributeDpd. The resulting
 * document is read through Field, which joins a field's text and its Applicable attribute with a
 * slash. "NONE/" means value NONE with no Applicable attribute, and a null result means no such
 * field was written. Error cases are checked by the Code of the CCustomException thrown.
 */
using System.Xml;
using custom_exception;
using Xunit;

namespace cpservices.Tests
{
    /// <summary>The channel field rules, through DynamicRangeBuilder.ChkFldAttributeDpd.</summary>
    public class ChannelAttributeTests
    {
        /// <summary>
        /// DEFAULT values are what reset fields are expected to take. RANGE children are the
        /// choices a range may keep. The TPL pairs map CP_TXTPLCODE codes to frequencies, and each
        /// RULE names a dependency rule with its target field and the values it tests.
        /// </summary>
        private const string Fields =
            "<FIELDS>" +
            "<FIELD TAG='CP_XSQCHTY' DEFAULT='CSQ' PERSTYPES='ANLGCONV SELECT5'/>" +
            "<FIELD TAG='CP_COLORCODE' DEFAULT='1' PERSTYPES='DGTLCONV12PT5 DGTLCONV6PT25'/>" +
            "<FIELD TAG='CP_RXTPLFREQ' DEFAULT='0'/><FIELD TAG='CP_RXTPLCODE' DEFAULT=''/><FIELD TAG='CP_RXDPLCD' DEFAULT='000'/>" +
            "<FIELD TAG='CP_RXDPLINV' DEFAULT='0'/><FIELD TAG='CP_UNMUTETYPE' DEFAULT='STD'/>" +
            "<FIELD TAG='CP_TXINHXPLEN' DEFAULT='NONE'><RANGE type='choice'><NONE/><ONCORRCTPL/><MTCHCLRCD/></RANGE></FIELD>" +
            "<FIELD TAG='CP_TXFREQ'/><FIELD TAG='CP_TXSQCHTY'/><FIELD TAG='CP_TXTDPLCD'/><FIELD TAG='CP_TXTTPLFREQ' DEFAULT='0'/>" +
            "<FIELD TAG='CP_TXTPLCODE'><TPL CODE='XZ' FREQ='67.0'/><TPL CODE='XA' FREQ='71.9'/></FIELD>" +
            "<FIELD TAG='SP_DSGTXMEMTYPE' DEFAULT='NONE'/><FIELD TAG='SP_DSGTXMEMID' DEFAULT='0'/>" +
            "<FIELD TAG='CP_RSSITHRESH' DEFAULT='-120'/>" +
            "<FIELD TAG='CP_SQUELCHMODE' DEFAULT='PL'><RANGE type='choice'><PL/><DPL/></RANGE></FIELD>" +
            "<RULE NAME='DPD_RSSI_Threshold' TARGET='CP_RSSITHRESH' VALUES='ONCORRCTPL'/>" +
            "<RULE NAME='DPD_CP_MYCALLADCRTR' TARGET='CP_MYCALLADCRTR' VALUES='NONE'/>" +
            "</FIELDS>";

        /// <summary>
        /// A portable with primary version 0900 and no feature switches; SCALE and CODE are present
        /// so version lookups read set values.
        /// </summary>
        private const string Radio = "<RADIO KIND='PORTABLE' PRIMARY='0900' SECONDARY='0100' SCALE='0' CODE=''/>";

        /// <summary>
        /// Same versions, but a repeater with the a0 switch; used by the personality-type tests.
        /// </summary>
        private const string RadioA0 = "<RADIO KIND='REPEATER' PRIMARY='0900' SECONDARY='0100' SCALE='0' CODE=''><FEATURE>a0</FEATURE></RADIO>";

        private static string Codeplug(string extra = "")
        {
            // Channel 1 is ANLGCONV with TPL receive and DPL transmit squelch, receive and
            // transmit both at 450, and refers to item ListLetID 4 of DIGITAL_UCL_DLL_TYPE, whose
            // DU_UKPOTCFLG is 1. Channel 2 is CAPPLUSDATACONV on 460 and 465. Scan lists 1 and 2
            // name channels 1 and 2 as designated transmit members, and the radio-wide
            // BR_SYSCTRLLINK is 1. extra is inserted just before the closing tag so a test can add
            // fields.
            return "<CODEPLUG>" +
                "<CNV_PER_CMP_TYPE ListID='1'><CP_PERSTYPE ListID='1'>ANLGCONV</CP_PERSTYPE><CP_RXONLYEN ListID='1'>0</CP_RXONLYEN>" +
                "<CP_XSQCHTY ListID='1'>TPL</CP_XSQCHTY><CP_RXTPLFREQ ListID='1'>67.0</CP_RXTPLFREQ><CP_TXINHXPLEN ListID='1'>ONCORRCTPL</CP_TXINHXPLEN>" +
                "<CP_TXSQCHTY ListID='1'>DPL</CP_TXSQCHTY><CP_TXTDPLCD ListID='1'>023</CP_TXTDPLCD><CP_TXTTPLFREQ ListID='1'>67.0</CP_TXTTPLFREQ>" +
                "<CP_TXTPLCODE ListID='1'>XZ</CP_TXTPLCODE><CP_RXFREQ ListID='1'>450</CP_RXFREQ><CP_TXFREQ ListID='1'>450</CP_TXFREQ>" +
                "<CP_UKPPERS ListID='1' TypeID='DIGITAL_UCL_DLL_TYPE'>4</CP_UKPPERS></CNV_PER_CMP_TYPE>" +
                "<CNV_PER_CMP_TYPE ListID='2'><CP_PERSTYPE ListID='2'>CAPPLUSDATACONV</CP_PERSTYPE>" +
                "<CP_RXFREQ ListID='2'>460</CP_RXFREQ><CP_TXFREQ ListID='2'>465</CP_TXFREQ></CNV_PER_CMP_TYPE>" +
                "<SCAN_PER_DLH_TYPE ListID='1'><SP_DSGTXMEM ListID='1' TypeID='CNV_PER_CMP_TYPE'>1</SP_DSGTXMEM></SCAN_PER_DLH_TYPE>" +
                "<SCAN_PER_DLH_TYPE ListID='2'><SP_DSGTXMEM ListID='2' TypeID='CNV_PER_CMP_TYPE'>2</SP_DSGTXMEM></SCAN_PER_DLH_TYPE>" +
                "<DIGITAL_UCL_DLL_TYPE ListID='0' ListLetID='4'><DU_UKPOTCFLG ListID='0' ListLetID='4'>1</DU_UKPOTCFLG></DIGITAL_UCL_DLL_TYPE>" +
                "<BR_SYSCTRLLINK ListID='0'>1</BR_SYSCTRLLINK>" + extra +
                "</CODEPLUG>";
        }

        /// <summary>The field document after channel field tag of channel listID changes to value, as the example program does it.</summary>
        private static XmlDocument Change(string tag, int listID, string value, string codeplug = null, string radio = Radio)
        {
            // A new builder each call, so no change or counter carries over from one test to the
            // next.
            DynamicRangeBuilder builder = Builder.Create(codeplug ?? Codeplug(), Fields, radio);
            XmlDocument fieldDocument = Builder.Xml("<UPDATES/>");
            // The stored field's parent gives the channel element name, CNV_PER_CMP_TYPE for every
            // channel field here.
            builder.FindFieldNode(tag, listID, -1, out XmlNode stored);
            // The copy sits under a channel element with the same ListID, as it does in the
            // codeplug.
            XmlElement channel = fieldDocument.CreateElement(stored.ParentNode.Name);
            channel.SetAttribute("ListID", listID.ToString());
            XmlNode changed = fieldDocument.DocumentElement.AppendChild(channel).AppendChild(fieldDocument.ImportNode(stored, true));
            // Only the copy changes; the codeplug still holds the old value while the rules run.
            changed.InnerText = value;
            XmlDocument rootDocument = null;
            // The rules write into fieldDocument, which is what every assertion reads afterwards.
            builder.ChkFldAttributeDpd(ref changed, false, false, false, 1, ref fieldDocument, ref rootDocument);
            return fieldDocument;
        }

        /// <summary>"value/Applicable" of the field in the field document, or null.</summary>
        private static string Field(XmlDocument doc, string tag, int listID, int listLetID = -1)
        {
            // Takes the first match anywhere in the document, under whatever parent the rules
            // placed it.
            XmlElement field = doc.SelectSingleNode(RangeNodeOps.FieldXPath(tag, listID, listLetID)) as XmlElement;
            return field == null ? null : field.InnerText + "/" + field.GetAttribute("Applicable");
        }

        [Fact]
        public void CarrierSquelchResetsAndDisablesThePlAndDplFields()
        {
            // Channel 1 starts at TPL, so this changes the squelch type. The reset values are the
            // DEFAULTs in Fields, and CP_RXTPLCODE, whose DEFAULT is empty, reads "/Disabled".
            XmlDocument doc = Change("CP_XSQCHTY", 1, "CSQ");
            Assert.Equal("0/Disabled", Field(doc, "CP_RXTPLFREQ", 1));
            Assert.Equal("000/Disabled", Field(doc, "CP_RXDPLCD", 1));
            Assert.Equal("0/Disabled", Field(doc, "CP_RXDPLINV", 1));
            Assert.Equal("STD/Disabled", Field(doc, "CP_UNMUTETYPE", 1));
            Assert.Equal("/Disabled", Field(doc, "CP_RXTPLCODE", 1));
            // Carrier squelch takes "on correct PL" out of the transmit inhibit range.
            Assert.Equal("NONE/", Field(doc, "CP_TXINHXPLEN", 1));
        }

        [Fact]
        public void SquelchModeWithNoDynamicRulesIsCheckedAgainstItsStaticRange()
        {
            string legacy = "<RADIO PRIMARY='0900' SECONDARY='0100'><FEATURE>LEGACYPLATFORM</FEATURE></RADIO>";
            // The extra CP_SQUELCHMODE holds STD, which is outside its static RANGE of PL and DPL;
            // the expected result is the DEFAULT PL.
            XmlDocument doc = Change("CP_XSQCHTY", 1, "TPL", Codeplug("<CP_SQUELCHMODE ListID='1'>STD</CP_SQUELCHMODE>"), legacy);
            Assert.Equal("PL/", Field(doc, "CP_SQUELCHMODE", 1));
        }

        [Fact]
        public void UnknownSquelchTypeIsError1089()
        {
            // XYZ matches none of the squelch types the rules handle, and the expected error code
            // is 1089.
            Assert.Equal(1089u, Assert.Throws<CCustomException>(() => Change("CP_XSQCHTY", 1, "XYZ")).Code);
        }

        [Fact]
        public void ReceiveOnlyDisablesTransmitAndResetsTheReferencesToTheChannel()
        {
            // Turns receive-only on for channel 1.
            XmlDocument doc = Change("CP_RXONLYEN", 1, "1");
            // Transmit fields keep their stored values but are disabled.
            Assert.Equal("450/Disabled", Field(doc, "CP_TXFREQ", 1));
            Assert.Equal("023/Disabled", Field(doc, "CP_TXTDPLCD", 1));
            // Scan list 1's designated transmit member pointed at channel 1. It is reset to 0 with
            // TypeID NONE, and its member type takes the DEFAULT NONE.
            XmlElement member = (XmlElement)doc.SelectSingleNode("//SP_DSGTXMEM[@ListID='1']");
            Assert.Equal("0 NONE", member.InnerText + " " + member.GetAttribute("TypeID"));
            Assert.Equal("NONE/", Field(doc, "SP_DSGTXMEMTYPE", 1));
            // Scan list 2 refers to channel 2, so nothing of it is written.
            Assert.Null(Field(doc, "SP_DSGTXMEM", 2));
        }

        [Fact]
        public void TransmittingAgainEnablesTheFieldsOfTheTransmitSquelchType()
        {
            // Channel 1 transmits with DPL, so its DPL code is enabled while the stored TPL
            // frequency 67.0 is reset to the DEFAULT 0 and disabled.
            XmlDocument doc = Change("CP_RXONLYEN", 1, "0");
            Assert.Equal("450/Enabled", Field(doc, "CP_TXFREQ", 1));
            Assert.Equal("023/Enabled", Field(doc, "CP_TXTDPLCD", 1));
            Assert.Equal("0/Disabled", Field(doc, "CP_TXTTPLFREQ", 1));
        }

        [Fact]
        public void TplCodeAndFrequencyFollowEachOther()
        {
            // 71.9 maps to XA through the TPL pairs in Fields, and XZ maps back to 67.0.
            Assert.Equal("XA/", Field(Change("CP_TXTTPLFREQ", 1, "71.9"), "CP_TXTPLCODE", 1));
            Assert.Equal("67.0/", Field(Change("CP_TXTPLCODE", 1, "XZ"), "CP_TXTTPLFREQ", 1));
            // A frequency with no code (error 1064) clears the code.
            Assert.Equal("/", Field(Change("CP_TXTTPLFREQ", 1, "1.0"), "CP_TXTPLCODE", 1));
        }

        [Fact]
        public void PersonalityTypeDecidesWhichChannelFieldsApply()
        {
            // Makes channel 1 DGTLCONV12PT5 on the a0 repeater. The squelch type is reset to its
            // DEFAULT CSQ and disabled, while the color code, whose PERSTYPES includes this type,
            // is enabled.
            XmlDocument doc = Change("CP_PERSTYPE", 1, "DGTLCONV12PT5", radio: RadioA0);
            Assert.Equal("CSQ/Disabled", Field(doc, "CP_XSQCHTY", 1));
            Assert.Equal("/Enabled", Field(doc, "CP_COLORCODE", 1));
            // A repeater linked to a system that it does not control cannot be its controller.
            Assert.Equal("0/Disabled", Field(doc, "CP_SYSTEMCONTROLLERMODE", 1));
        }

        [Fact]
        public void RadioWidePersonalityTypeAppliesEachChannelsOwnSquelchTypes()
        {
            // Channel 1 transmits DPL with TPL receive and channel 2 uses carrier squelch both
            // ways; only channel 1's element holds the radio-wide type.
            string codeplug = "<CODEPLUG><CNV_PER_CMP_TYPE ListID='1'><CP_PERSTYPERADWIDE ListID='1'>DGTLCONV6PT25</CP_PERSTYPERADWIDE>" +
                "<CP_TXSQCHTY ListID='1'>DPL</CP_TXSQCHTY><CP_XSQCHTY ListID='1'>TPL</CP_XSQCHTY></CNV_PER_CMP_TYPE>" +
                "<CNV_PER_CMP_TYPE ListID='2'><CP_TXSQCHTY ListID='2'>CSQ</CP_TXSQCHTY><CP_XSQCHTY ListID='2'>CSQ</CP_XSQCHTY></CNV_PER_CMP_TYPE></CODEPLUG>";
            string radio = "<RADIO KIND='REPEATER' PRIMARY='0900' SECONDARY='0100'><FEATURE>ai</FEATURE></RADIO>";
            // On a repeater with the ai switch, changing the radio-wide type is expected to set
            // each channel's squelch fields from that channel's own squelch types: enabled on
            // channel 1, disabled on channel 2.
            XmlDocument doc = Change("CP_PERSTYPERADWIDE", 1, "ANLGCONV", codeplug, radio);
            Assert.Equal("/Enabled", Field(doc, "CP_TXTDPLCD", 1));
            Assert.Equal("/Enabled", Field(doc, "CP_RXTPLFREQ", 1));
            Assert.Equal("/Disabled", Field(doc, "CP_TXTDPLCD", 2));
            Assert.Equal("/Disabled", Field(doc, "CP_RXTPLFREQ", 2));
        }

        [Fact]
        public void SecondCapacityPlusChannelIsError1179()
        {
            // With channel 2 already CAPPLUSDATACONV, making channel 1 CAPPLUSVOICECONV is
            // expected to raise 1179.
            Assert.Equal(1179u, Assert.Throws<CCustomException>(() => Change("CP_PERSTYPE", 1, "CAPPLUSVOICECONV", radio: RadioA0)).Code);
        }

        [Fact]
        public void OneTouchFlagIsClearedOnlyWhenTheContactIsNoLongerReferenced()
        {
            // Channel 1 moves from item 4 to 5. With no other reference to item 4, its
            // DU_UKPOTCFLG, stored as 1 at ListID 0 and ListLetID 4, is written as 0.
            Assert.Equal("0/", Field(Change("CP_UKPPERS", 1, "5"), "DU_UKPOTCFLG", 0, 4));
            // An OTC_UCLITEM still refers to item 4, so the flag is expected to be absent from the
            // field document.
            string oneTouchItem = "<OTC_UCLITEM ListID='3' TypeID='DIGITAL_UCL_DLL_TYPE'>4</OTC_UCLITEM>";
            Assert.Null(Field(Change("CP_UKPPERS", 1, "5", Codeplug(oneTouchItem)), "DU_UKPOTCFLG", 0, 4));
        }

        [Fact]
        public void TransmitFrequencyFollowsReceiveOnSimplexChannelsOnly()
        {
            // Channel 1 has receive equal to transmit at 450, so transmit follows the new receive,
            // 451. Channel 2 has 460 and 465, so its transmit is not written.
            Assert.Equal("451/", Field(Change("CP_RXFREQ", 1, "451"), "CP_TXFREQ", 1));
            Assert.Null(Field(Change("CP_RXFREQ", 2, "461"), "CP_TXFREQ", 2));
        }

        [Fact]
        public void TransmitInhibitRunsItsDependencyRules()
        {
            // NONE is not in DPD_RSSI_Threshold's VALUES, so CP_RSSITHRESH is reset to its DEFAULT
            // -120 and disabled. NONE is in DPD_CP_MYCALLADCRTR's VALUES, so CP_MYCALLADCRTR is
            // enabled, even though Fields defines no such field.
            XmlDocument doc = Change("CP_TXINHXPLEN", 1, "NONE");
            Assert.Equal("-120/Disabled", Field(doc, "CP_RSSITHRESH", 1));
            Assert.Equal("/Enabled", Field(doc, "CP_MYCALLADCRTR", 1));
        }
    }
}
