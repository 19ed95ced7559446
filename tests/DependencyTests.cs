/*
 * Tests UpdateDependencies, the pass that follows a deletion. Each test builds a
 * DynamicRangeBuilder over a small codeplug and lists the deleted items as ChannelEntry values in
 * a SortedList. It then checks three results: the UPDATES document filled with reset references,
 * the related deletions appended to the related list as SortedLists, and the per-list counts of
 * removed members in removedCounts. A whole item has ListLetId -1 and is keyed by its ListId; a
 * list member carries a ListLetId and is keyed by it. A SubstituteListId other than -1 names the
 * item that references should point to instead.
 */
using System.Collections;
using System.Xml;
using custom_exception;
using Xunit;

namespace cpservices.Tests
{
    /// <summary>The deletion dependencies: DynamicRangeBuilder.UpdateDependencies after items are deleted.</summary>
    public class DependencyTests
    {
        /// <summary>
        /// Type fields default to NONE and id fields to 0, which is what every reset in these tests
        /// produces. CAPPLUS_RXTG_UCLCOMP is the one REQUIRED field.
        /// </summary>
        private const string Fields = "<FIELDS>" +
            "<FIELD TAG='SP_DSGTXMEMTYPE' DEFAULT='NONE'/><FIELD TAG='SP_DSGTXMEMID' DEFAULT='0'/>" +
            "<FIELD TAG='BR_WLRVTCHLNUM' DEFAULT='0'><RANGE type='choice'><N0/><N1/></RANGE></FIELD>" +
            "<FIELD TAG='CP_UKPPERSTYPE' DEFAULT='NONE'/><FIELD TAG='CP_UKPPERSID' DEFAULT='0'/>" +
            "<FIELD TAG='CAPPLUS_RXTG_UCLCOMP' REQUIRED='true'/>" +
            "<FIELD TAG='DESS_DIGITEMRVRTPERSIT'><RANGE type='choice'/></FIELD><FIELD TAG='DESS_DIGITEMRVRTPERSITID' DEFAULT='0'/>" +
            "<FIELD TAG='DESS_DIGITEMRVRTPERSITTYPE' DEFAULT='NONE' DEPENDENCY='true'><RANGE type='choice'><NONE CP='0'/><CNV_PER_CMP_TYPE/></RANGE></FIELD>" +
            "<FIELD TAG='MDCSTSLST_MDCSYSASITEMTYPE' DEFAULT='NONE'/><FIELD TAG='MDCSTSLST_MDCSYSASITEMID' DEFAULT='0'/>" +
            "</FIELDS>";

        /// <summary>
        /// An empty profile, with no KIND and no feature switches.
        /// </summary>
        private const string Radio = "<RADIO/>";

        /// <summary>
        /// Builds one zone member at zone and let, whose child fields name channel as a
        /// CNV_PER_CMP_TYPE item and repeat the ids as codeplug fields do. Member(3, 1, 2) puts
        /// channel 2 at ListLetID 1 of zone 3.
        /// </summary>
        private static string Member(int zone, int let, int channel)
        {
            string ids = "ListID='" + zone + "' ListLetID='" + let + "'";
            return "<ZN_PER_ASGN_DLL_TYPE " + ids + "><ZP_PERSITTYPE " + ids + ">CNV_PER_CMP_TYPE</ZP_PERSITTYPE>" +
                "<ZP_PERSITID " + ids + ">" + channel + "</ZP_PERSITID></ZN_PER_ASGN_DLL_TYPE>";
        }

        /// <summary>Channel 2 is a member of zone 3 and the designated transmit member of scan list 0.</summary>
        private static readonly string ZoneAndScan = "<CODEPLUG><CNV_PER_CMP_TYPE ListID='2'/>" +
            "<ZN_PER_ASGN_DLT_TYPE ListID='3'>" + Member(3, 1, 2) + "</ZN_PER_ASGN_DLT_TYPE>" +
            "<SCAN_PER_DLH_TYPE ListID='0'><SP_DSGTXMEMTYPE ListID='0'>CNV_PER_CMP_TYPE</SP_DSGTXMEMTYPE>" +
            "<SP_DSGTXMEMID ListID='0'>2</SP_DSGTXMEMID><SP_DSGTXMEM ListID='0' TypeID='CNV_PER_CMP_TYPE'>2</SP_DSGTXMEM></SCAN_PER_DLH_TYPE>" +
            "</CODEPLUG>";

        /// <summary>
        /// let -1 marks a whole item and d -1 means no substitute, so the defaults give a plain
        /// deleted item.
        /// </summary>
        private static ChannelEntry Entry(string type, int id, int let = -1, int d = -1)
        {
            return new ChannelEntry { FieldId = type, ListId = id, ListLetId = let, SubstituteListId = d };
        }

        private static SortedList Entries(params ChannelEntry[] deleted)
        {
            SortedList entries = new SortedList();
            foreach (ChannelEntry entry in deleted)
            {
                // Members are keyed by ListLetId and whole items by ListId. Two entries with the
                // same key make SortedList.Add throw ArgumentException.
                entries.Add(entry.ListLetId == -1 ? entry.ListId : entry.ListLetId, entry);
            }
            return entries;
        }

        private static XmlDocument Run(DynamicRangeBuilder builder, ArrayList related, params ChannelEntry[] deleted)
        {
            // Starts as null; UpdateDependencies creates the document and hands it back through
            // ref.
            XmlDocument updates = null;
            builder.UpdateDependencies(Entries(deleted), related, ref updates);
            return updates;
        }

        private static string Text(XmlDocument updates, string tag)
        {
            // Text of the first match anywhere; a missing tag throws NullReferenceException, which
            // fails the test.
            return updates.SelectSingleNode("//" + tag).InnerText;
        }

        [Fact]
        public void DeletingChannelResetsScanListAndTakesItOutOfItsZone()
        {
            // Deleting channel 2, which zone 3 and scan list 0 both refer to.
            DynamicRangeBuilder builder = Builder.Create(ZoneAndScan, Fields, Radio);
            ArrayList related = new ArrayList();
            XmlDocument updates = Run(builder, related, Entry("CNV_PER_CMP_TYPE", 2));

            // A document created from null has UPDATES as its root.
            Assert.Equal("UPDATES", updates.DocumentElement.Name);
            Assert.Equal("NONE", Text(updates, "SP_DSGTXMEMTYPE"));
            Assert.Equal("0", Text(updates, "SP_DSGTXMEMID"));
            Assert.Equal("NONE", ((XmlElement)updates.SelectSingleNode("//SP_DSGTXMEM")).GetAttribute("TypeID"));
            // related gets one SortedList, whose entry at key 1, the member's ListLetID, is the
            // zone 3 member.
            ChannelEntry member = (ChannelEntry)((SortedList)Assert.Single(related))[1];
            Assert.Equal("ZN_PER_ASGN_DLL_TYPE", member.FieldId);
            Assert.Equal(3, member.ListId);
            // removedCounts is keyed by the list type and ListID joined with a slash; one member
            // left zone 3.
            Assert.Equal((ushort)1, builder.removedCounts["ZN_PER_ASGN_DLL_TYPE/3"]);
        }

        [Fact]
        public void ZoneMemberStaysCountedUnlessItsOwnZoneIsDeletedToo()
        {
            DynamicRangeBuilder builder = Builder.Create(ZoneAndScan, Fields, Radio);
            // Deleting zone 5 at the same time leaves zone 3's count at 1.
            Run(builder, new ArrayList { Entries(Entry("ZN_PER_ASGN_DLT_TYPE", 5)) }, Entry("CNV_PER_CMP_TYPE", 2));
            Assert.Equal((ushort)1, builder.removedCounts["ZN_PER_ASGN_DLL_TYPE/3"]);

            builder = Builder.Create(ZoneAndScan, Fields, Radio);
            // When zone 3 itself is deleted, its member is not counted, so the key never appears.
            Run(builder, new ArrayList { Entries(Entry("ZN_PER_ASGN_DLT_TYPE", 3)) }, Entry("CNV_PER_CMP_TYPE", 2));
            Assert.False(builder.removedCounts.ContainsKey("ZN_PER_ASGN_DLL_TYPE/3"));
        }

        [Fact]
        public void RemovedListLetIdMayNotBeReusedInTheSameZoneOnly()
        {
            // Adds zone 4 with its own member at ListLetID 2, holding channel 9, which the
            // deletion leaves alone.
            string codeplug = ZoneAndScan.Replace("</CODEPLUG>", "<ZN_PER_ASGN_DLT_TYPE ListID='4'>" + Member(4, 2, 9) + "</ZN_PER_ASGN_DLT_TYPE></CODEPLUG>");
            // The pending updates already hold zone 3's ListLetID 1, the slot whose member the
            // deletion removes, so the call raises 1075.
            XmlDocument sameZone = Builder.Xml("<UPDATES><ZN_PER_ASGN_DLL_TYPE ListID='3' ListLetID='1'/></UPDATES>");
            CCustomException error = Assert.Throws<CCustomException>(() => Builder.Create(codeplug, Fields, Radio).UpdateDependencies(Entries(Entry("CNV_PER_CMP_TYPE", 2)), new ArrayList(), ref sameZone));
            Assert.Equal(1075u, error.Code);

            // The same ListLetID in zone 4 raises nothing, and the scan-list reset is still
            // written.
            XmlDocument otherZone = Builder.Xml("<UPDATES><ZN_PER_ASGN_DLL_TYPE ListID='4' ListLetID='1'/></UPDATES>");
            Builder.Create(codeplug, Fields, Radio).UpdateDependencies(Entries(Entry("CNV_PER_CMP_TYPE", 2)), new ArrayList(), ref otherZone);
            Assert.Equal("NONE", Text(otherZone, "SP_DSGTXMEMTYPE"));
        }

        [Fact]
        public void SubstituteIsUsedWhenGiven()
        {
            // With substitute 5, the reference points at channel 5 and keeps the type
            // CNV_PER_CMP_TYPE instead of going to NONE.
            XmlDocument updates = Run(Builder.Create(ZoneAndScan, Fields, Radio), new ArrayList(), Entry("CNV_PER_CMP_TYPE", 2, d: 5));

            Assert.Equal("CNV_PER_CMP_TYPE", Text(updates, "SP_DSGTXMEMTYPE"));
            Assert.Equal("5", Text(updates, "SP_DSGTXMEM"));
        }

        [Fact]
        public void EmptyEntriesRaise1053()
        {
            XmlDocument updates = null;
            // An empty SortedList of entries is rejected with 1053.
            CCustomException error = Assert.Throws<CCustomException>(() => Builder.Create(ZoneAndScan, Fields, Radio).UpdateDependencies(new SortedList(), new ArrayList(), ref updates));
            Assert.Equal(1053u, error.Code);
        }

        [Fact]
        public void RevertCountIsClampedAtZero()
        {
            // BR_WLRVTCHLNUM is 1 while channels 1 and 2 are both deleted. Taking one per channel
            // would give -1, and the expected value is 0.
            string codeplug = "<CODEPLUG><BR_WLRVRTCI ListID='0' TypeID='CNV_PER_CMP_TYPE'>9</BR_WLRVRTCI><BR_WLRVTCHLNUM ListID='0'>1</BR_WLRVTCHLNUM>" +
                "<ZN_PER_ASGN_DLT_TYPE ListID='1'>" + Member(1, 1, 1) + "</ZN_PER_ASGN_DLT_TYPE>" +
                "<ZN_PER_ASGN_DLT_TYPE ListID='2'>" + Member(2, 1, 2) + "</ZN_PER_ASGN_DLT_TYPE></CODEPLUG>";
            XmlDocument updates = Run(Builder.Create(codeplug, Fields, Radio), new ArrayList(), Entry("CNV_PER_CMP_TYPE", 1), Entry("CNV_PER_CMP_TYPE", 2));

            Assert.Equal("0", Text(updates, "BR_WLRVTCHLNUM"));
        }

        [Fact]
        public void EmergencyRevertChannelIsResetWhenItsChannelGoes()
        {
            // Channel 2 is the digital emergency revert item of an emergency system whose alarm
            // type is STR_ENABLED.
            string codeplug = "<CODEPLUG><CNV_PER_CMP_TYPE ListID='2'><CP_EMSYSITTYPE ListID='2'/></CNV_PER_CMP_TYPE><DIGITAL_ESS_CMP_TYPE ListID='1'>" +
                "<DESS_EMGCYALRMTYPE ListID='1'>STR_ENABLED</DESS_EMGCYALRMTYPE><DESS_DIGITEMRVRTPERSIT ListID='1' TypeID='CNV_PER_CMP_TYPE'>2</DESS_DIGITEMRVRTPERSIT>" +
                "</DIGITAL_ESS_CMP_TYPE></CODEPLUG>";
            XmlDocument updates = Run(Builder.Create(codeplug, Fields, Radio), new ArrayList(), Entry("CNV_PER_CMP_TYPE", 2));

            // No substitute is given, so the reference goes to TypeID NONE and id 0.
            Assert.Equal("NONE", ((XmlElement)updates.SelectSingleNode("//DESS_DIGITEMRVRTPERSIT")).GetAttribute("TypeID"));
            Assert.Equal("0", Text(updates, "DESS_DIGITEMRVRTPERSIT"));
        }

        [Fact]
        public void GpsRevertChannelTakesDeletedChannelsSubstitute()
        {
            string codeplug = "<CODEPLUG><CNV_PER_CMP_TYPE ListID='1'><CP_GPSRVRTPERSIT ListID='1' TypeID='CNV_PER_CMP_TYPE'>2</CP_GPSRVRTPERSIT></CNV_PER_CMP_TYPE></CODEPLUG>";
            // Deleting channel 2 with substitute 7 moves channel 1's GPS revert reference to 7.
            XmlDocument updates = Run(Builder.Create(codeplug, Fields, Radio), new ArrayList(), Entry("CNV_PER_CMP_TYPE", 2, d: 7));

            Assert.Equal("7", Text(updates, "CP_GPSRVRTPERSIT"));
        }

        [Fact]
        public void GenericPassesResetReferencesAndRemoveRequiredMembers()
        {
            // Item ListLetID 5 of CAPACITY_PLUS_UCL_DLL_TYPE is referenced both by channel 1's
            // CP_UKPPERS and by the REQUIRED CAPPLUS_RXTG_UCLCOMP of a member of list 2.
            string codeplug = "<CODEPLUG><CAPACITY_PLUS_UCL_DLL_TYPE ListID='0' ListLetID='5'/>" +
                "<CNV_PER_CMP_TYPE ListID='1'><CP_UKPPERS ListID='1' TypeID='CAPACITY_PLUS_UCL_DLL_TYPE'>5</CP_UKPPERS></CNV_PER_CMP_TYPE>" +
                "<CAPPLUS_RX_TG_LIST_DLT_TYPE ListID='2'><CAPPLUS_RX_TG_LIST_DLL_TYPE ListID='2' ListLetID='1'>" +
                "<CAPPLUS_RXTG_UCLCOMP ListID='2' ListLetID='1' TypeID='CAPACITY_PLUS_UCL_DLL_TYPE'>5</CAPPLUS_RXTG_UCLCOMP>" +
                "</CAPPLUS_RX_TG_LIST_DLL_TYPE></CAPPLUS_RX_TG_LIST_DLT_TYPE></CODEPLUG>";
            ArrayList related = new ArrayList();
            XmlDocument updates = Run(Builder.Create(codeplug, Fields, Radio), related, Entry("CAPACITY_PLUS_UCL_DLL_TYPE", 0, 5));

            // The optional reference is reset, and CP_UKPPERSID takes its DEFAULT 0.
            Assert.Equal("NONE", ((XmlElement)updates.SelectSingleNode("//CP_UKPPERS")).GetAttribute("TypeID"));
            Assert.Equal("0", Text(updates, "CP_UKPPERSID"));
            // The REQUIRED field is not reset. Its whole member becomes a related deletion
            // instead, listed at key 1, its ListLetID, under list 2.
            Assert.Null(updates.SelectSingleNode("//CAPPLUS_RXTG_UCLCOMP"));
            ChannelEntry member = (ChannelEntry)((SortedList)Assert.Single(related))[1];
            Assert.Equal("CAPPLUS_RX_TG_LIST_DLL_TYPE", member.FieldId);
            Assert.Equal(2, member.ListId);
        }

        [Fact]
        public void RemovedGroupMembersAreCountedPerList()
        {
            string members = string.Empty;
            foreach (int contact in new[] { 5, 6 })
            {
                // Items 5 and 6 become members at ListLetID 1 and 2 of list 1.
                string ids = "ListID='1' ListLetID='" + (contact - 4) + "'";
                members += "<RX_TG_LIST_DLL_TYPE " + ids + "><RXTG_DGUCLCOMPID " + ids + ">" + contact + "</RXTG_DGUCLCOMPID>" +
                    "<RXTG_DGUCLCOMPTYPE " + ids + ">DIGITAL_UCL_DLL_TYPE</RXTG_DGUCLCOMPTYPE></RX_TG_LIST_DLL_TYPE>";
            }
            DynamicRangeBuilder builder = Builder.Create("<CODEPLUG><RX_TG_LIST_DLT_TYPE ListID='1'>" + members + "</RX_TG_LIST_DLT_TYPE></CODEPLUG>", Fields, Radio);
            ArrayList related = new ArrayList();
            Run(builder, related, Entry("DIGITAL_UCL_DLL_TYPE", 0, 5), Entry("DIGITAL_UCL_DLL_TYPE", 0, 6));

            // Both removals land on the same key, so the count is 2, and a single SortedList holds
            // both members.
            Assert.Equal((ushort)2, builder.removedCounts["RX_TG_LIST_DLL_TYPE/1"]);
            Assert.Equal(2, ((SortedList)Assert.Single(related)).Count);
        }

        [Fact]
        public void NetworkSettingSubstituteSkipsRelatedDeletions()
        {
            // Network settings 1, 2 and 3 exist, and the radio configuration refers to 1.
            string codeplug = "<CODEPLUG><NET_CFG_SET_CMP_TYPE ListID='1'/><NET_CFG_SET_CMP_TYPE ListID='2'/><NET_CFG_SET_CMP_TYPE ListID='3'/>" +
                "<RAD_CFG_CMP_TYPE ListID='0'><RC_NCSISH ListID='0' TypeID='NET_CFG_SET_CMP_TYPE'>1</RC_NCSISH>" +
                "<RC_NCSISHTYPE ListID='0'>NET_CFG_SET_CMP_TYPE</RC_NCSISHTYPE><RC_NCSISHID ListID='0'>1</RC_NCSISHID></RAD_CFG_CMP_TYPE></CODEPLUG>";
            // Setting 2 is in the related deletions, so with setting 1 deleted and no substitute
            // given, the reference is expected to move to 3, the one setting left.
            ArrayList related = new ArrayList { Entries(Entry("NET_CFG_SET_CMP_TYPE", 2)) };
            XmlDocument updates = Run(Builder.Create(codeplug, Fields, Radio), related, Entry("NET_CFG_SET_CMP_TYPE", 1));

            Assert.Equal("3", Text(updates, "RC_NCSISHID"));
            Assert.Equal("3", Text(updates, "RC_NCSISH"));
        }

        [Fact]
        public void MdcStatusListsDropDeletedSystem()
        {
            string codeplug = "<CODEPLUG><MDC_SYS_CMP_TYPE ListID='1'/><APP_PARTITION><MDC_STATUS_CMP_TYPE_GRP><MDC_STATUS_CMP_TYPE ListID='0'>" +
                "<MDCSTSLST_MDCSYSASITEM ListID='0' TypeID='MDC_SYS_CMP_TYPE'>1</MDCSTSLST_MDCSYSASITEM>" +
                "</MDC_STATUS_CMP_TYPE></MDC_STATUS_CMP_TYPE_GRP></APP_PARTITION></CODEPLUG>";
            // This profile lists the LEGACYPLATFORM and ag switches.
            string radio = "<RADIO><FEATURE>LEGACYPLATFORM</FEATURE><FEATURE>ag</FEATURE></RADIO>";
            XmlDocument updates = Run(Builder.Create(codeplug, Fields, radio), new ArrayList(), Entry("MDC_SYS_CMP_TYPE", 1));

            // With no substitute, the status list's system reference and its type go to their
            // DEFAULTs, 0 and NONE.
            Assert.Equal("NONE", Text(updates, "MDCSTSLST_MDCSYSASITEMTYPE"));
            Assert.Equal("0", Text(updates, "MDCSTSLST_MDCSYSASITEM"));
        }
    }
}
