namespace cpservices
{
    internal static class ConfigKeys
    {
        /// <summary>Which firmware, primary or secondary, a version test looks at.</summary>
        internal enum ChannelAttributeKind
        {
            Primary,
            Secondary
        }
    }

    internal static class ApplicationData
    {
        /// <summary>The application a handler is registered for.</summary>
        internal enum eApplicationNames
        {
            RadioDataProgramming,
            ChannelFieldRules
        }
    }
}

namespace HAVN
{
    internal static class Dependency
    {
        /// <summary>The dependency pass a handler is registered for.</summary>
        internal enum ePasses
        {
            Deletion
        }
    }
}
