using System.Xml;

namespace cpservices
{
    /// <summary>
    /// The repeater's place in a system with a system controller, read from the radio-wide fields
    /// BR_SYSCTRLLINK (linked to a system) and BR_SYSCTRLMASTER (this repeater controls it).
    /// </summary>
    internal class SystemControllerInfo
    {
        private bool linked;

        private bool master;

        internal void Read(DynamicRangeBuilder owner, ref XmlDocument fieldDocument)
        {
            owner.GetFieldText("BR_SYSCTRLLINK", 0, -1, ref fieldDocument, out string link);
            owner.GetFieldText("BR_SYSCTRLMASTER", 0, -1, ref fieldDocument, out string control);
            linked = link == "1";
            master = control == "1";
        }

        /// <summary>True when the repeater is linked to a system.</summary>
        public bool IsLinked()
        {
            return linked;
        }

        /// <summary>True when the repeater is the system's controller.</summary>
        public bool IsMaster()
        {
            return master;
        }
    }
}
