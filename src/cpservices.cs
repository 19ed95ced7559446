/*
 * Declares shared data shapes with no executable logic: a class of static string-to-int
 * dictionaries, enums with fixed numeric values, structs that keep byte arrays beside separate
 * length fields, a byte-array encode and decode interface, and three delegate signatures. Each
 * delegate passes an ArrayList together with an index or offset and a byte type. Nothing here
 * initializes the dictionaries or links the types to one another, so the only shared state is the
 * static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds ninety-five static dictionaries, one instance each per process, so every reader sees the
/// same object. A plain Dictionary is not synchronized, so concurrent writes to one table are not
/// supported.
/// </summary>
internal class CodeTables
{
    /// <summary>
    /// None of these fields has an initializer, so each is null until assigned. Calling TryGetValue
    /// or the indexer on one before then throws NullReferenceException.
    /// </summary>
    internal static Dictionary<string, int> LookupTable1;
    internal static Dictionary<string, int> LookupTable2;
    internal static Dictionary<string, int> LookupTable3;
    internal static Dictionary<string, int> LookupTable4;
    internal static Dictionary<string, int> LookupTable5;
    internal static Dictionary<string, int> LookupTable6;
    internal static Dictionary<string, int> LookupTable7;
    internal static Dictionary<string, int> LookupTable8;
    internal static Dictionary<string, int> LookupTable9;
    internal static Dictionary<string, int> LookupTable10;
    internal static Dictionary<string, int> LookupTable11;
    internal static Dictionary<string, int> LookupTable12;
    internal static Dictionary<string, int> LookupTable13;
    internal static Dictionary<string, int> LookupTable14;
    internal static Dictionary<string, int> LookupTable15;
    internal static Dictionary<string, int> LookupTable16;
    internal static Dictionary<string, int> LookupTable17;
    internal static Dictionary<string, int> LookupTable18;
    internal static Dictionary<string, int> LookupTable19;
    internal static Dictionary<string, int> LookupTable20;
    internal static Dictionary<string, int> LookupTable21;
    internal static Dictionary<string, int> LookupTable22;
    internal static Dictionary<string, int> LookupTable23;
    internal static Dictionary<string, int> LookupTable24;
    internal static Dictionary<string, int> LookupTable25;
    internal static Dictionary<string, int> LookupTable26;
    internal static Dictionary<string, int> LookupTable27;
    internal static Dictionary<string, int> LookupTable28;
    internal static Dictionary<string, int> LookupTable29;
    internal static Dictionary<string, int> LookupTable30;
    internal static Dictionary<string, int> LookupTable31;
    internal static Dictionary<string, int> LookupTable32;
    internal static Dictionary<string, int> LookupTable33;
    internal static Dictionary<string, int> LookupTable34;
    internal static Dictionary<string, int> LookupTable35;
    internal static Dictionary<string, int> LookupTable36;
    internal static Dictionary<string, int> LookupTable37;
    internal static Dictionary<string, int> LookupTable38;
    internal static Dictionary<string, int> LookupTable39;
    internal static Dictionary<string, int> LookupTable40;
    internal static Dictionary<string, int> LookupTable41;
    internal static Dictionary<string, int> LookupTable42;
    internal static Dictionary<string, int> LookupTable43;
    internal static Dictionary<string, int> LookupTable44;
    internal static Dictionary<string, int> LookupTable45;
    internal static Dictionary<string, int> LookupTable46;
    internal static Dictionary<string, int> LookupTable47;
    internal static Dictionary<string, int> LookupTable48;
    internal static Dictionary<string, int> LookupTable49;
    internal static Dictionary<string, int> LookupTable50;
    internal static Dictionary<string, int> LookupTable51;
    internal static Dictionary<string, int> LookupTable52;
    internal static Dictionary<string, int> LookupTable53;
    internal static Dictionary<string, int> LookupTable54;
    internal static Dictionary<string, int> LookupTable55;
    internal static Dictionary<string, int> LookupTable56;
    internal static Dictionary<string, int> LookupTable57;
    internal static Dictionary<string, int> LookupTable58;
    internal static Dictionary<string, int> LookupTable59;
    internal static Dictionary<string, int> LookupTable60;
    internal static Dictionary<string, int> LookupTable61;
    internal static Dictionary<string, int> LookupTable62;
    internal static Dictionary<string, int> LookupTable63;
    internal static Dictionary<string, int> LookupTable64;
    internal static Dictionary<string, int> LookupTable65;
    internal static Dictionary<string, int> LookupTable66;
    internal static Dictionary<string, int> LookupTable67;
    internal static Dictionary<string, int> LookupTable68;
    internal static Dictionary<string, int> LookupTable69;
    internal static Dictionary<string, int> LookupTable70;
    internal static Dictionary<string, int> LookupTable71;
    internal static Dictionary<string, int> LookupTable72;
    internal static Dictionary<string, int> LookupTable73;
    internal static Dictionary<string, int> LookupTable74;
    internal static Dictionary<string, int> LookupTable75;
    internal static Dictionary<string, int> LookupTable76;
    internal static Dictionary<string, int> LookupTable77;
    internal static Dictionary<string, int> LookupTable78;
    internal static Dictionary<string, int> LookupTable79;
    internal static Dictionary<string, int> LookupTable80;
    internal static Dictionary<string, int> LookupTable81;
    internal static Dictionary<string, int> LookupTable82;
    internal static Dictionary<string, int> LookupTable83;
    internal static Dictionary<string, int> LookupTable84;
    internal static Dictionary<string, int> LookupTable85;
    internal static Dictionary<string, int> LookupTable86;
    internal static Dictionary<string, int> LookupTable87;
    internal static Dictionary<string, int> LookupTable88;
    internal static Dictionary<string, int> LookupTable89;
    internal static Dictionary<string, int> LookupTable90;
    internal static Dictionary<string, int> LookupTable91;
    internal static Dictionary<string, int> LookupTable92;
    internal static Dictionary<string, int> LookupTable93;
    internal static Dictionary<string, int> LookupTable94;
    internal static Dictionary<string, int> LookupTable95;
}

namespace cpservices
{
    /// <summary>
    /// Explicit values pin the underlying integers, so reordering members does not change what a
    /// stored or cast number maps to.
    /// </summary>
    public enum CallNodeType
    {
        Digital = 0,
        CapacityPlus = 1
    }


    /// <summary>
    /// None is 0, which is also the value an unassigned field of this type holds.
    /// </summary>
    public enum PredefineTypeEnum
    {
        None = 0,
        PackUnpack = 1,
        RangeValidation = 2,
        ValidateAvail = 3,
        TypeID = 4
    }

    /// <summary>
    /// Without explicit values, Primary is 0 and Secondary is 1 by position, so inserting a member
    /// before Secondary shifts its number. A default ModeKind is Primary.
    /// </summary>
    public enum ModeKind
    {
        Primary,
        Secondary
    }
    /// <summary>
    /// Both directions take and return a whole byte array, so an implementation works on a complete
    /// buffer rather than a stream. Name is read-only through this interface.
    /// </summary>
    internal interface ICodec
    {
        byte[] Encode(byte[] data);

        byte[] Decode(byte[] data);

        string Name { get; }
    }
    /// <summary>
    /// Length is stored apart from Data, and nothing here keeps the two equal. A default entry has
    /// Name and Data null and Length 0.
    /// </summary>
    public struct CodeplugEntry
    {
        internal string Name;

        internal int Length;

        internal byte[] Data;
    }
    /// <summary>
    /// As a flags enum, First | Second equals 3, which has no member of its own, so ToString
    /// renders it as "First, Second".
    /// </summary>
    [Flags]
    public enum Options
    {
        None = 0,
        First = 1,
        Second = 2
    }
    /// <summary>
    /// Both sides are ushort, so each ranges from 0 to 65535, and arithmetic on them is done as int
    /// and must be cast back.
    /// </summary>
    public struct Dimensions
    {
        internal ushort Width;

        internal ushort Height;
    }
    /// <summary>
    /// Several names share one bit: General and RadioOnly are both 1, Priority and Available are
    /// both 2, and so on up to WindowsGroup and Exception at 0x100. Equality tests cannot tell
    /// these aliases apart, and ToString may print either name for a shared value.
    /// </summary>
    [Flags]
    public enum FeatureFlags
    {
        None = 0,
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 0x10,
        Bit5 = 0x20,
        Bit6 = 0x40,
        Bit7 = 0x80,
        Bit8 = 0x100,
        /// <summary>
        /// Mask1 is 3, the union of Bit0 and Bit1.
        /// </summary>
        Mask1 = Bit1 | Bit0,
        /// <summary>
        /// 0xa0 is Bit5 | Bit7, the same bits as Scan | SCTTalkGroup.
        /// </summary>
        Mask2 = 0xa0,
        /// <summary>
        /// 0x140 is Bit6 | Bit8, the same bits as SCTFunction | WindowsGroup.
        /// </summary>
        Mask3 = 0x140,
        /// <summary>
        /// 0x1e0 covers Bit5 through Bit8, so it equals Mask2 | Mask3.
        /// </summary>
        Mask4 = 0x1e0,
        General = Bit0,
        Priority = Bit1,
        AllUnit = Bit3,
        Selective = Bit4,
        Scan = Bit5,
        SCTFunction = Bit6,
        SCTTalkGroup = Bit7,
        WindowsGroup = Bit8,
        RadioOnly = Bit0,
        Available = Bit1,
        NotAssigned = Bit2,
        Invalid = Bit3,
        Unsupported = Bit4,
        Restricted = Bit5,
        Blocked = Bit6,
        Reserved = Bit7,
        Exception = Bit8,
        /// <summary>
        /// Conventional equals Mask1, which is 3, so HasFlag(Conventional) is true only when both
        /// Bit0 and Bit1 are set.
        /// </summary>
        Conventional = Mask1
    }
    /// <summary>
    /// Id, Version and Length are each limited to 65535, and nothing in this struct ties Length to
    /// the size of Data.
    /// </summary>
    public struct Header
    {
        internal ushort Id;

        internal ushort Version;

        internal ushort Length;

        internal byte[] Data;
    }
    /// <summary>
    /// Values rise from Low to High, so comparing two Priority values with &lt; or &gt; orders them
    /// Low, Medium, High.
    /// </summary>
    public enum Priority
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

}

namespace cpservices.CodeplugStructure
{
    /// <summary>
    /// A handler gets the whole list plus the index of one item, so it can read neighbouring
    /// entries, and it appends text to the StringBuilder that the caller passes in.
    /// </summary>
    internal delegate void ProcessEntryHandler(ArrayList items, int index, byte type, StringBuilder output);
    /// <summary>
    /// result is passed by ref, so a handler may replace the list object itself, and the caller
    /// then sees the new reference, not only items added to the old list.
    /// </summary>
    internal delegate void DecodeBlockHandler(byte[] data, int offset, int length, byte type, ref ArrayList result);
    /// <summary>
    /// buffer is an array reference, so bytes a handler writes at offset land in the caller's own
    /// array.
    /// </summary>
    internal delegate void WriteBlockHandler(ArrayList items, int index, byte type, int offset, byte[] buffer);
}
