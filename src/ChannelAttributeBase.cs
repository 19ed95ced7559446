using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace cpservices
{
    /// <summary>
    /// A handler that the builder hands a field's range, a deletion or a field change. Each hook does
    /// nothing unless the handler overrides it.
    /// </summary>
    internal class ChannelAttributeBase
    {
        protected readonly DynamicRangeBuilder builder;

        internal ChannelAttributeBase(DynamicRangeBuilder owner)
        {
            builder = owner;
        }

        public virtual void BuildDynamicRange(string tag, int listID, int listLetID, bool extendedMode, ref XmlDocument rangeDocument, ref XmlDocument fieldDocument, ArrayList aliasFilter)
        {
        }

        public virtual void UpdateDependencies(ref SortedList entries, ref ArrayList relatedLists, ref XmlDocument updates)
        {
        }

        public virtual void ChkFldAttributeDpd(ref XmlNode changedField, bool xpdFlag, bool adminDeactCheck, bool valFlag, ushort transState, ref XmlDocument fieldDocument, ref XmlDocument rootDocument)
        {
        }
    }

    /// <summary>The handlers registered for a tag, one for each application or pass.</summary>
    internal class AttributeHandlers
    {
        private readonly Dictionary<string, ChannelAttributeBase> handlers = new Dictionary<string, ChannelAttributeBase>();

        public void Register(Enum application, string tag, ChannelAttributeBase handler)
        {
            handlers[application + "/" + tag] = handler;
        }

        /// <summary>The handler registered for the tag, or null.</summary>
        public ChannelAttributeBase Find(Enum application, string tag)
        {
            ChannelAttributeBase handler;
            handlers.TryGetValue(application + "/" + tag, out handler);
            return handler;
        }
    }
}
