/*
 * Command-line driver that loads a codeplug, a field-definition file and a radio profile into a
 * DynamicRangeBuilder, runs one command against it and prints the resulting XML document,
 * indented, to standard output. Main checks the argument count, Run picks the command from
 * args[3], and Print writes the result. The change command first builds an UPDATES document
 * through Change and then hands the changed node to the builder's field rules. Usage errors exit
 * with 2, coded library errors with 1.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using cpservices;
using custom_exception;

namespace cpservices.Example
{
    /// <summary>
    /// Loads a codeplug, a field-definition file and a radio profile, and runs one command:
    ///   range TAG LISTID LISTLETID      the RANGE that the field range (or reference-field range) builds
    ///   delete TYPE [LISTID [LISTLETID]] the UPDATES that deleting that item (or nothing) gives
    ///   change TAG LISTID VALUE         the field document after a channel field change
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Every command needs the three paths, the command word and a tag.
            if (args.Length < 5)
            {
                Console.Error.WriteLine("usage: CODEPLUG FIELDS RADIO (range TAG LISTID LISTLETID | delete TYPE LISTID [LISTLETID] | change TAG LISTID VALUE)");
                return 2;
            }
            // The using statement disposes the builder once the command has finished or thrown.
            using (DynamicRangeBuilder builder = new DynamicRangeBuilder(Load(args[0]), Load(args[1]), Load(args[2])))
            {
                try
                {
                    Print(Run(builder, args));
                    return 0;
                }
                catch (CCustomException ex)
                {
                    // Only CCustomException is turned into exit code 1, so an unknown command's
                    // ArgumentException or a badly formed number still escapes Main.
                    Console.Error.WriteLine(ex.Message);
                    return 1;
                }
            }
        }

        private static XmlDocument Run(DynamicRangeBuilder builder, string[] args)
        {
            string tag = args[4];
            // A missing LISTID becomes -1, which only delete can take.
            int listID = args.Length > 5 ? Convert.ToInt32(args[5], CultureInfo.InvariantCulture) : -1;
            XmlDocument fieldDocument = null;
            switch (args[3])
            {
                case "range":
                    XmlDocument rangeDocument = null;
                    // args[6] is the ListLetID; the null alias filter leaves no item out of the
                    // range.
                    builder.BuildDynamicRange(tag, listID, Convert.ToInt32(args[6], CultureInfo.InvariantCulture), false, ref rangeDocument, ref fieldDocument, null);
                    return rangeDocument;
                case "delete":
                    // The entry's key is its ListLetID, or its ListID for a whole list, the same
                    // keying AddRelatedDeletion and IsDeleted use. For example, "delete
                    // CNV_PER_CMP_TYPE 3" keys the entry by 3 with ListLetId -1, and with no
                    // LISTID the entries stay empty.
                    int listLetID = args.Length > 6 ? Convert.ToInt32(args[6], CultureInfo.InvariantCulture) : -1;
                    SortedList entries = new SortedList();
                    if (args.Length > 5)
                    {
                        entries.Add(listLetID == -1 ? listID : listLetID, new ChannelEntry { FieldId = tag, ListId = listID, ListLetId = listLetID });
                    }
                    // The entries go first in relatedLists, so the further deletions that the
                    // builder registers start at index 1.
                    ArrayList relatedLists = new ArrayList { entries };
                    builder.UpdateDependencies(entries, relatedLists, ref fieldDocument);
                    // The deletions that this one hands on, such as zone members, follow as comments.
                    foreach (SortedList related in relatedLists.GetRange(1, relatedLists.Count - 1))
                    {
                        foreach (ChannelEntry entry in related.Values)
                        {
                            fieldDocument.DocumentElement.AppendChild(fieldDocument.CreateComment(string.Format(CultureInfo.InvariantCulture, " also deleted: {0} {1} {2} ", entry.FieldId, entry.ListId, entry.ListLetId)));
                        }
                    }
                    return fieldDocument;
                case "change":
                    XmlNode changed = Change(builder, tag, listID, args[6], out fieldDocument);
                    XmlDocument rootDocument = null;
                    builder.ChkFldAttributeDpd(ref changed, false, false, false, 1, ref fieldDocument, ref rootDocument);
                    return fieldDocument;
                default:
                    throw new ArgumentException("unknown command " + args[3]);
            }
        }

        /// <summary>A field document that holds the channel's field with its new value, under a copy of the channel.</summary>
        private static XmlNode Change(DynamicRangeBuilder builder, string tag, int listID, string value, out XmlDocument fieldDocument)
        {
            fieldDocument = new XmlDocument();
            fieldDocument.AppendChild(fieldDocument.CreateElement("UPDATES"));
            // Reads the channel's stored field, which becomes the starting point of the changed
            // copy.
            builder.FindFieldNode(tag, listID, -1, out XmlNode stored);
            XmlElement channel = fieldDocument.CreateElement(stored.ParentNode.Name);
            channel.SetAttribute("ListID", listID.ToString(CultureInfo.InvariantCulture));
            fieldDocument.DocumentElement.AppendChild(channel);
            // The field goes under a channel element because the channel rules take the changed
            // field's parent as the channel. The deep import keeps the stored field's attributes,
            // which the rules read through IdOf.
            XmlNode changed = channel.AppendChild(fieldDocument.ImportNode(stored, true));
            changed.InnerText = value;
            return changed;
        }

        private static XmlDocument Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        private static void Print(XmlDocument doc)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(Console.Out, settings))
            {
                doc.Save(writer);
            }
            // Saving leaves the cursor at the end of the document, so this ends the output with a
            // line break.
            Console.WriteLine();
        }
    }
}
