/*
 * String constants whose values equal the field tags they name.
 */
namespace cptags
{
    /// <summary>Field tags.</summary>
    internal static class VTags
    {
        internal const string cCP_TXINHXPLEN = "CP_TXINHXPLEN";
    }
}
