namespace SylaTra.Application.Common
{
    /// <summary>
    /// Glyph codes for an icon font. Each value is a single character that the font maps to an
    /// icon, so each one only draws correctly with that font applied.
    /// </summary>
    public static class MobileFont
    {
        public const string House = "A";
        /// <summary>
        /// Each icon is paired with a Selected variant on the next letter: A/B, C/D, and so on
        /// through I/J.
        /// </summary>
        public const string HouseSelected = "B";

        public const string Apple = "C";
        public const string AppleSelected = "D";

        public const string Store = "E";
        public const string StoreSelected = "F";

        public const string File = "G";
        public const string FileSelected = "H";

        public const string QuickLinks = "I";
        public const string QuickLinksSelected = "J";
    }
}
