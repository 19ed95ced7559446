/*
 * Tests that build a field's choice list from a fixed codeplug XML, field-definition XML and a
 * radio description, then compare the result as a flat string. The Range helper runs
 * BuildDynamicRange and turns each resulting choice into "name TypeID CP text", joining choices
 * with semicolons. The Code helper runs Range with default arguments and returns the code of the
 * CCustomException it must throw. Each fact changes only the tag, the list indexes, the version
 * strings, the alias filter or a field document of pending edits.
 */
using System.Collections;
using System.Linq;
using System.Xml;
using custom_exception;
using Xunit;

namespace cpservices.Tests
{
    /// <summary>A field's range, and a reference field's range, through BuildDynamicRange.</summary>
    public class RangeTests
    {
        /// <summary>
        /// Each FIELD gives a tag's static choices. Each LIST maps an item kind to its alias
        /// element and says whether the kind is lettered. Items of the lettered kind show their
        /// ListLetID as CP in the expected strings (4 and 5), where unlettered items show their
        /// ListID.
        /// </summary>
        private const string Fields =
            "<FIELDS>" +
            "<FIELD TAG='TEL_IOCONFIG'><RANGE type='choice'><CPBLEMAKEPULSE/><CPBLESETPINVLT/><CPBLETGLPINVLT/><ANNCVIOSSTAT/><ANNCSTATTXT/><QUERYSTATUS/><MONITOR/></RANGE></FIELD>" +
            "<FIELD TAG='CP_EMSYSIT'><RANGE type='choice'/></FIELD>" +
            "<FIELD TAG='CP_EMSYSITID'><RANGE type='choice'/></FIELD>" +
            "<FIELD TAG='CP_EMSYSITTYPE'><RANGE type='choice'><NONE CP='0'/><SELECTED CP='65535'/><CNV_PER_CMP_TYPE/><DIGITAL_UCL_DLL_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='CP_TGLISTIT'><RANGE type='choice'/></FIELD>" +
            "<FIELD TAG='CP_TGLISTITTYPE'><RANGE type='choice'><NONE CP='0'/><TG_LIST_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='CP_UKPPERS'><RANGE type='choice'/></FIELD>" +
            "<FIELD TAG='CP_UKPPERSTYPE'><RANGE type='choice'><NONE CP='0'/><DIGITAL_UCL_DLL_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='DU_CALLTYPE'><RANGE type='choice'><PRVCALL FLAGS='Available'/><ALLCALL FLAGS='AllUnit'/></RANGE></FIELD>" +
            "<FIELD TAG='RD_LASTSELPERSITID'><RANGE type='choice'><ID9 CP='9'/></RANGE></FIELD>" +
            "<FIELD TAG='RD_LASTSELPERSITTYPE'><RANGE type='choice'><NONE CP='0'/><CNV_PER_CMP_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='DESS_DIGITEMRVRTPERSIT'><RANGE type='choice'/></FIELD>" +
            "<FIELD TAG='DESS_DIGITEMRVRTPERSITTYPE'><RANGE type='choice'><NONE CP='0'/><SELECTED ID='65535'/><CNV_PER_CMP_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='CP_GPSRVRTPERSIT'><RANGE type='choice'/></FIELD>" +
            "<FIELD TAG='CP_GPSRVRTPERSITTYPE'><RANGE type='choice'><NONE CP='0'/><SELECTED/><CNV_PER_CMP_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='CP_CHNLBWDTH'><RANGE type='choice'><STR_12PT5KHZ/><STR_20KHZ/><STR_25KHZ/><STR_12PT5_15_KHZ/><STR_25_30_KHZ/></RANGE></FIELD>" +
            "<LIST TYPE='CNV_PER_CMP_TYPE' ALIAS='CP_CNVPERSALIAS' LETTERED='false'/>" +
            "<LIST TYPE='DIGITAL_UCL_DLL_TYPE' ALIAS='DU_CALLALIAS' LETTERED='true'/>" +
            "</FIELDS>";

        /// <summary>
        /// Item 3 of CNV_PER_CMP_TYPE has an empty alias, and none of the expected ranges contain
        /// it. Item 1 alone carries the CP_PERSTYPE digital value that the contact and revert tests
        /// depend on.
        /// </summary>
        private const string Codeplug =
            "<CODEPLUG>" +
            "<CNV_PER_CMP_TYPE ListID='1'><CP_CNVPERSALIAS ListID='1'>Ch1</CP_CNVPERSALIAS><CP_PERSTYPE ListID='1'>DGTLCONV6PT25</CP_PERSTYPE>" +
            "<CP_EMSYSITTYPE ListID='1'>CNV_PER_CMP_TYPE</CP_EMSYSITTYPE></CNV_PER_CMP_TYPE>" +
            "<CNV_PER_CMP_TYPE ListID='2'><CP_CNVPERSALIAS ListID='2'>Ch2</CP_CNVPERSALIAS></CNV_PER_CMP_TYPE>" +
            "<CNV_PER_CMP_TYPE ListID='3'><CP_CNVPERSALIAS ListID='3'/></CNV_PER_CMP_TYPE>" +
            "<DIGITAL_UCL_DLL_TYPE ListID='0' ListLetID='4'><DU_CALLALIAS ListID='0' ListLetID='4'>Bob</DU_CALLALIAS><DU_CALLTYPE ListID='0' ListLetID='4'>PRVCALL</DU_CALLTYPE></DIGITAL_UCL_DLL_TYPE>" +
            "<DIGITAL_UCL_DLL_TYPE ListID='0' ListLetID='5'><DU_CALLALIAS ListID='0' ListLetID='5'>All</DU_CALLALIAS><DU_CALLTYPE ListID='0' ListLetID='5'>ALLCALL</DU_CALLTYPE></DIGITAL_UCL_DLL_TYPE>" +
            "<RD_LASTSELPERSITTYPE ListID='0'>CNV_PER_CMP_TYPE</RD_LASTSELPERSITTYPE>" +
            "<DIGITAL_ESS_CMP_TYPE ListID='1'><DESS_EMGCYALRMTYPE ListID='1'>STR_ENABLED</DESS_EMGCYALRMTYPE></DIGITAL_ESS_CMP_TYPE>" +
            "</CODEPLUG>";

        /// <summary>
        /// Only PRIMARY and SECONDARY vary between tests; the other radio attributes are fixed.
        /// </summary>
        private static string Radio(string primary, string secondary)
        {
            return "<RADIO KIND='PORTABLE' PRIMARY='" + primary + "' SECONDARY='" + secondary + "' SCALE='0' CODE=''/>";
        }

        /// <summary>The range's choices, one "Name TypeID CP text" a choice.</summary>
        private static string Range(string tag, int listID, int listLetID, bool extendedMode = false, ArrayList aliasFilter = null, string primary = "0900",
            string secondary = "0200", XmlDocument fieldDocument = null)
        {
            // The builder is rebuilt from the same constant texts on every call.
            DynamicRangeBuilder builder = Builder.Create(Codeplug, Fields, Radio(primary, secondary));
            // The range starts as null and is filled through the ref argument. fieldDocument stays
            // null unless a test supplies edits.
            XmlDocument range = null;
            builder.BuildDynamicRange(tag, listID, listLetID, extendedMode, ref range, ref fieldDocument, aliasFilter);
            // Empty parts are dropped, so "ID1 1" is a choice with no TypeID and no text. A RANGE
            // with no children flattens to an empty string.
            return string.Join(";", range.DocumentElement["RANGE"].ChildNodes.Cast<XmlElement>()
                .Select(c => string.Join(" ", new[] { c.Name, c.GetAttribute("TypeID"), c.GetAttribute("CP"), c.InnerText }.Where(s => s.Length > 0))));
        }

        private static uint Code(string tag, int listID, int listLetID)
        {
            // xUnit's Assert.Throws fails unless the exception is exactly CCustomException, not a
            // derived type.
            return Assert.Throws<CCustomException>(() => Range(tag, listID, listLetID)).Code;
        }

        [Fact]
        public void FieldRange_PortablePortsTrimActionsByPort()
        {
            // List index 0 leaves only MONITOR. Index 3 keeps every action except QUERYSTATUS.
            Assert.Equal("MONITOR", Range("TEL_IOCONFIG", 0, -1));
            Assert.Equal("CPBLEMAKEPULSE;CPBLESETPINVLT;CPBLETGLPINVLT;ANNCVIOSSTAT;ANNCSTATTXT;MONITOR", Range("TEL_IOCONFIG", 3, -1));
        }

        [Fact]
        public void FieldRange_BandwidthKeeps20KHzWhenTheCapabilityFieldIsAbsent()
        {
            // Three of the five bandwidth choices survive; STR_12PT5_15_KHZ and STR_25_30_KHZ are
            // removed.
            Assert.Equal("STR_12PT5KHZ;STR_20KHZ;STR_25KHZ", Range("CP_CHNLBWDTH", 1, -1));
        }

        [Fact]
        public void ReferenceRange_ListsNamedKindsAndStoredItemsWithAlias()
        {
            // NONE and SELECTED keep their declared CP. Each kind name expands into its stored
            // items that have an alias, with the alias as the text.
            Assert.Equal("NONE NONE 0;SELECTED SELECTED 65535;ALIAS CNV_PER_CMP_TYPE 1 Ch1;ALIAS CNV_PER_CMP_TYPE 2 Ch2;"
                + "ALIAS DIGITAL_UCL_DLL_TYPE 4 Bob;ALIAS DIGITAL_UCL_DLL_TYPE 5 All", Range("CP_EMSYSIT", 1, -1));
        }

        [Fact]
        public void ReferenceRange_IdFormOffersOnlyTheItemsOwnTypeKind()
        {
            // Only items 1 and 2 become ID choices; the contact kind contributes nothing here.
            Assert.Equal("ID1 1;ID2 2", Range("CP_EMSYSITID", 1, -1));
        }

        [Fact]
        public void IdRange_TakesTheKindNamedByTheTypeField()
        {
            // The field's own ID9 choice is replaced. RD_LASTSELPERSITTYPE at ListID 0 names
            // CNV_PER_CMP_TYPE, so that kind's IDs are listed.
            Assert.Equal("ID1 1;ID2 2", Range("RD_LASTSELPERSITID", 0, -1));
        }

        [Fact]
        public void ReferenceRange_LeavesOutItemsInAliasFilter()
        {
            // The filter is an ArrayList holding a SortedList of ChannelEntry values, keyed here
            // by list id 2.
            SortedList channels = new SortedList { { 2, new ChannelEntry { FieldId = "CNV_PER_CMP_TYPE", ListId = 2, ListLetId = -1 } } };
            string range = Range("CP_EMSYSIT", 1, -1, aliasFilter: new ArrayList { channels });
            Assert.Contains("Ch1", range);
            Assert.DoesNotContain("Ch2", range);
        }

        /// <summary>
        /// Bob's call type is PRVCALL and All's is ALLCALL, which DU_CALLTYPE flags AllUnit, so
        /// only Bob remains.
        /// </summary>
        [Fact]
        public void ContactRange_VersionGateAndCallStatusDecideTheContacts()
        {
            // Primary 0900 on a 6.25 digital channel: contacts whose call type passes the status mask.
            Assert.Equal("NONE NONE 0;ALIAS DIGITAL_UCL_DLL_TYPE 4 Bob", Range("CP_UKPPERS", 1, -1));
            // Below primary 0500 on a platform that is not legacy nothing is offered.
            Assert.Equal(string.Empty, Range("CP_UKPPERS", 1, -1, primary: "0400"));
        }

        [Fact]
        public void RevertRange_EmergencyFallsBackToTheSelectedIdWhenNoDigitalChannelQualifies()
        {
            // The only digital channel is being changed to analog in the field document.
            XmlDocument edits = Builder.Xml("<UPDATES><CNV_PER_CMP_TYPE ListID='1'><CP_PERSTYPE ListID='1'>ANLGCONV</CP_PERSTYPE></CNV_PER_CMP_TYPE></UPDATES>");
            // With secondary 0800 the fallback is the SELECTED choice with CP 65535.
            Assert.Equal("SELECTED SELECTED 65535", Range("DESS_DIGITEMRVRTPERSIT", 1, -1, secondary: "0800", fieldDocument: edits));
            // With the default secondary 0200 only NONE remains.
            Assert.Equal("NONE NONE 0", Range("DESS_DIGITEMRVRTPERSIT", 1, -1, fieldDocument: edits));
        }

        [Fact]
        public void RevertRange_GpsWithoutTheFilteredListOffersNoUnsavedChannels()
        {
            // Item 7 exists only in the pending edits, as a digital channel with the alias "New".
            XmlDocument edits = Builder.Xml("<UPDATES><CNV_PER_CMP_TYPE ListID='7'><CP_CNVPERSALIAS ListID='7'>New</CP_CNVPERSALIAS>" +
                "<CP_PERSTYPE ListID='7'>DGTLCONV6PT25</CP_PERSTYPE><CP_RXONLYEN ListID='7'>0</CP_RXONLYEN><CP_OBTRUNKMODE ListID='7'>0</CP_OBTRUNKMODE>" +
                "<CP_625EDMEN ListID='7'>0</CP_625EDMEN></CNV_PER_CMP_TYPE></UPDATES>");
            // "New" is absent, and SELECTED, which declares no CP in its field definition, shows
            // CP 0.
            Assert.Equal("NONE NONE 0;SELECTED SELECTED 0", Range("CP_GPSRVRTPERSIT", 1, -1, fieldDocument: edits));
        }

        /// <summary>
        /// Each row gives a tag, a list index and the expected error code; the lettered index is
        /// always -1.
        /// </summary>
        [Theory]
        [InlineData("NO_SUCH_TAG", 1, 1063u)]
        [InlineData("TEL_IOCONFIG", 9, 1053u)]
        [InlineData("RD_LASTSELPERSITID", 7, 1042u)]
        [InlineData("CP_TGLISTIT", 1, 1064u)]
        public void Errors(string tag, int listID, uint code)
        {
            Assert.Equal(code, Code(tag, listID, -1));
        }
    }
}
