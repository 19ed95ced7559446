/*
 * Answers questions about the connected radio from one radio-profile element. Plain facts are
 * attributes of its root, read through Fact, and feature switches are FEATURE child elements whose
 * text names the switch, tested through HasFeature. A missing attribute reads as an empty string,
 * so every KIND, REPEATERTYPE and DISPLAY test returns false for a profile that lacks it. Version
 * tests choose PRIMARY or SECONDARY by kind and compare ordinally, so "0900" and "1000" order
 * correctly but "900" would sort above "1000".
 */
using System;
using System.Globalization;
using System.Xml;
using cpservices;

namespace modelhandler
{
    /// <summary>
    /// The facts that the connected radio reports, read from a radio profile: model kind and family,
    /// repeater type, display, band, memory, region, the primary and secondary firmware versions
    /// and the feature switches. Versions are four-digit codes such as "0900", compared as text of
    /// the same width.
    /// </summary>
    internal class RadioInfo
    {
        /// <summary>
        /// The profile's root element; every lookup is relative to it, which is why HasFeature's
        /// XPath names FEATURE with no leading path.
        /// </summary>
        private readonly XmlElement profile;

        internal RadioInfo(XmlDocument radioProfile)
        {
            // The profile must already have a root element; its attributes and FEATURE children
            // are all this class reads.
            profile = radioProfile.DocumentElement;
        }

        private string Fact(string name)
        {
            // GetAttribute gives an empty string, not null, for an absent attribute, so callers
            // compare against literals without null checks.
            return profile.GetAttribute(name);
        }

        internal bool HasFeature(string name)
        {
            // Matches only direct FEATURE children whose whole text equals name, case-sensitively,
            // so "ag" does not match "AG" or "ag " with a trailing space.
            return profile.SelectSingleNode("FEATURE[.='" + name + "']") != null;
        }

        private string Version(ConfigKeys.ChannelAttributeKind kind)
        {
            // Primary reads PRIMARY; any other kind reads SECONDARY.
            return Fact(kind == ConfigKeys.ChannelAttributeKind.Primary ? "PRIMARY" : "SECONDARY");
        }

        public void GetVersionInfo(out short scaleId, out string code)
        {
            // A missing SCALE counts as 0; a non-numeric value throws FormatException and one
            // outside the Int16 range throws OverflowException. SCALE='0' and CODE='' give 0 and
            // an empty code.
            scaleId = Convert.ToInt16(Fact("SCALE") == string.Empty ? "0" : Fact("SCALE"), CultureInfo.InvariantCulture);
            code = Fact("CODE");
        }

        public void GetFirmwareVersion(out string version)
        {
            version = Fact("FIRMWARE");
        }

        public void GetFrequencyBand(out string band)
        {
            band = Fact("BAND");
        }

        public string GetModelFamily()
        {
            return Fact("FAMILY");
        }

        public string GetMemorySize()
        {
            return Fact("MEMORY");
        }

        internal string GetRegion()
        {
            return Fact("REGION");
        }

        public bool IsPortableModel()
        {
            // KIND holds one value, so at most one of the portable, mobile and repeater tests is
            // true; an absent KIND makes all three false.
            return Fact("KIND") == "PORTABLE";
        }

        public bool IsMobileModel()
        {
            return Fact("KIND") == "MOBILE";
        }

        public bool IsRepeaterModel()
        {
            return Fact("KIND") == "REPEATER";
        }

        public bool IsRepeaterTypeA()
        {
            // Each repeater-type test also needs KIND REPEATER, so a REPEATERTYPE on a portable
            // profile counts for nothing.
            return IsRepeaterModel() && Fact("REPEATERTYPE") == "A";
        }

        public bool IsRepeaterTypeB()
        {
            return IsRepeaterModel() && Fact("REPEATERTYPE") == "B";
        }

        public bool IsRepeaterTypeC()
        {
            return IsRepeaterModel() && Fact("REPEATERTYPE") == "C";
        }

        public bool IsRepeaterTypeD()
        {
            return IsRepeaterModel() && Fact("REPEATERTYPE") == "D";
        }

        public bool IsRepeaterTypeE()
        {
            return IsRepeaterModel() && Fact("REPEATERTYPE") == "E";
        }

        public bool HasLimitedDisplay()
        {
            return Fact("DISPLAY") == "LIMITED";
        }

        public bool IsVersionAtLeast(ConfigKeys.ChannelAttributeKind kind, string version)
        {
            // With PRIMARY "0900", "0900" and "0100" give true and "1000" gives false. An absent
            // version reads as empty, which sorts before any code, so this is false and
            // IsVersionBefore is true.
            return string.CompareOrdinal(Version(kind), version) >= 0;
        }

        /// <summary>Tests the given version code instead of the radio's own.</summary>
        public bool IsVersionAtLeast(ConfigKeys.ChannelAttributeKind kind, string code, string version)
        {
            // Same ordinal rule as the radio-version overload: code "0850" against version "0900"
            // gives false.
            return string.CompareOrdinal(code, version) >= 0;
        }

        public bool IsVersionBefore(ConfigKeys.ChannelAttributeKind kind, string version)
        {
            // The exact complement of IsVersionAtLeast for the same kind and version.
            return string.CompareOrdinal(Version(kind), version) < 0;
        }

        /// <summary>Both ends count; a non-null code is tested instead of the radio's own version.</summary>
        public bool IsVersionBetween(ConfigKeys.ChannelAttributeKind kind, string from, string to, string code)
        {
            string version = code ?? Version(kind);
            // Inclusive on both ends: "0900" lies between "0100" and "0900", while "0901" does
            // not.
            return string.CompareOrdinal(version, from) >= 0 && string.CompareOrdinal(version, to) <= 0;
        }

        public bool MatchesVersion(ConfigKeys.ChannelAttributeKind kind, string version)
        {
            // Exact text equality, so "900" does not match "0900".
            return Version(kind) == version;
        }

        public bool MatchesVersion(ConfigKeys.ChannelAttributeKind kind, string code, string version)
        {
            return code == version;
        }

        public bool IsNextGeneration()
        {
            // Each switch test from here on is true only when the profile lists a FEATURE with
            // exactly that text; no such element means off.
            return HasFeature("NEXTGENERATION");
        }

        public bool IsLegacyPlatform()
        {
            return HasFeature("LEGACYPLATFORM");
        }

        public bool SupportsExtendedRange()
        {
            return HasFeature("EXTENDEDRANGE");
        }

        public bool SupportsQuickText()
        {
            return HasFeature("QUICKTEXT");
        }

        public bool SupportsTextMessages()
        {
            return HasFeature("TEXTMESSAGES");
        }

        public bool SupportsRegionalOptions()
        {
            return HasFeature("REGIONALOPTIONS");
        }
        public bool IsLegacyCarrier()
        {
            return HasFeature("LEGACYCARRIER");
        }

        public bool IsSignalingDisabled()
        {
            return HasFeature("SIGNALINGDISABLED");
        }

        // The feature switches below are known only by the short names their callers use; the
        // profile lists them under those names.
        public bool x()
        {
            return HasFeature("x");
        }

        public bool ad()
        {
            return HasFeature("ad");
        }

        public bool ag()
        {
            return HasFeature("ag");
        }

        public bool IsClientBandit()
        {
            // The switch tested is a0; the method name is not the FEATURE text.
            return HasFeature("a0");
        }

        public bool ai()
        {
            return HasFeature("ai");
        }

        public bool a2()
        {
            return HasFeature("a2");
        }

        public bool ah()
        {
            return HasFeature("ah");
        }

        /// <summary>The model variant, such as "Reskin".</summary>
        public string GetModelVariant()
        {
            // Empty when the profile has no VARIANT attribute.
            return Fact("VARIANT");
        }
    }
}
