using System.Globalization;
using System.Xml;
using modelhandler;

namespace cpservices
{
    internal static class RangeNodeOps
    {
        /// <summary>Removes every child of range that each XPath name selects; a name that selects nothing is skipped.</summary>
        public static void RemoveChoices(XmlNode range, params string[] names)
        {
            foreach (string name in names)
            {
                foreach (XmlNode choice in range.SelectNodes(name))
                {
                    range.RemoveChild(choice);
                }
            }
        }

        /// <summary>The XPath of every tag node at listId and listLetId; -1 for either matches any.</summary>
        public static string FieldXPath(string tag, int listId, int listLetId)
        {
            string xpath = "//" + tag;
            if (listId != -1)
            {
                xpath += "[@ListID='" + listId.ToString(CultureInfo.InvariantCulture) + "']";
            }
            if (listLetId != -1)
            {
                xpath += "[@ListLetID='" + listLetId.ToString(CultureInfo.InvariantCulture) + "']";
            }
            return xpath;
        }
    }

    /// <summary>Feature switches of the connected radio that decide whether some choices exist.</summary>
    internal static class BluetoothChecks
    {
        public static bool IsBluetoothEnabled(DynamicRangeBuilder owner, ref XmlDocument fieldDocument, ref XmlDocument scratch)
        {
            return owner.radioInfo.HasFeature("BLUETOOTH");
        }

        public static bool IsQuickTextEnabled(DynamicRangeBuilder owner, ref XmlDocument fieldDocument, ref XmlDocument scratch)
        {
            return owner.radioInfo.HasFeature("QUICKTEXTENABLED");
        }

        public static bool IsSupported(DynamicRangeBuilder owner, ref XmlDocument fieldDocument, ref XmlDocument scratch)
        {
            return owner.radioInfo.HasFeature("GPSREVERT");
        }
    }

    /// <summary>The device side of the connected radio: its region and how its data is held.</summary>
    internal static class DeviceFeatures
    {
        /// <summary>The radio that the last DynamicRangeBuilder was created for.</summary>
        internal static RadioInfo Radio;

        public static void GetRegionCode(ref string region)
        {
            region = Radio.GetRegion();
        }

        public static bool IsDocumentMode()
        {
            return Radio.HasFeature("DOCUMENTMODE");
        }

        public static bool c()
        {
            return Radio.HasFeature("c");
        }
    }
}
