using System.Xml;
using cpservices;

namespace cpservices.Tests
{
    /// <summary>Creates the builder the way the program does, from the three documents' XML text.</summary>
    internal static class Builder
    {
        internal static XmlDocument Xml(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        internal static DynamicRangeBuilder Create(string codeplug, string fields, string radio)
        {
            return new DynamicRangeBuilder(Xml(codeplug), Xml(fields), Xml(radio));
        }
    }
}
