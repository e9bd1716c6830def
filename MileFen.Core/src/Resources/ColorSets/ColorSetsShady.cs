using System.Drawing;

namespace MileFen.Core.Resources.ColorSets
{
    /// <summary>
    /// Neutral greys, navy and beige for text, borders, dividers and disabled states. Many fields
    /// repeat a value so that each role can be retuned on its own.
    /// </summary>
    public static class ColorSetsShady
    {
        /// <summary>
        /// Each component passed to FromArgb must be within 0 to 255. A value outside that range
        /// throws ArgumentException while the static fields are initialised, so the whole class
        /// fails to load.
        /// </summary>
        public static Color ShadySet1 = Color.FromArgb(215, 215, 215); // ? Muted / Disabled
        public static Color ShadySet2 = Color.FromArgb(215, 215, 215); // ? Subtle
        public static Color ShadySet3 = Color.FromArgb(215, 215, 215); // ? Border
        public static Color ShadySet4 = Color.FromArgb(215, 215, 215); // ? Divider
        public static Color ShadySet5 = Color.FromArgb(215, 215, 215); // ? Disabled border
        /// <summary>
        /// White text for dark fills; it matches ShadySet25 and LightSet1.
        /// </summary>
        public static Color ShadySet6 = Color.FromArgb(255, 255, 255); // ? On-dark text
        /// <summary>
        /// Navy, also used by ShadySet8, 11, 21, 31 and 34 and by several BrandSet fields. Text and
        /// primary fills change separately, field by field.
        /// </summary>
        public static Color ShadySet7 = Color.FromArgb(15, 25, 65);    // ? Primary text
        public static Color ShadySet8 = Color.FromArgb(15, 25, 65);    // ? Primary
        public static Color ShadySet9 = Color.FromArgb(135, 140, 160); // ? Secondary text 

        /// <summary>
        /// Matches LightSet2, ShadySet12, 13, 27, 33 and 37.
        /// </summary>
        public static Color ShadySet10 = Color.FromArgb(247, 245, 240); // ? White-tint = Beige
        public static Color ShadySet11 = Color.FromArgb(15, 25, 65);   // ? Navy the same as ShadySet8
        /// <summary>
        /// Success and warning both use the beige value, so they look the same until one of them is
        /// changed.
        /// </summary>
        public static Color ShadySet12 = Color.FromArgb(247, 245, 240); // ? Success
        public static Color ShadySet13 = Color.FromArgb(247, 245, 240); // ? Warning
        public static Color ShadySet14 = Color.FromArgb(215, 215, 215); // ? Muted

        // Blue tints
        public static Color ShadySet15 = Color.FromArgb(201, 217, 237); // ? Blue tint
        /// <summary>
        /// Matches BrandSet25 and BrandSet47.
        /// </summary>
        public static Color ShadySet16 = Color.FromArgb(166, 200, 240); // ? Blue-tint border
        public static Color ShadySet17 = Color.FromArgb(135, 140, 160); // ? Blue text = Secondary text

        // Other
        public static Color ShadySet18 = Color.FromArgb(135, 140, 160); // ? Secondary color
        /// <summary>
        /// Matches ShadySet23 and ShadySet32. Disabled, fill and hover backgrounds change together
        /// only if all three are edited.
        /// </summary>
        public static Color ShadySet19 = Color.FromArgb(197, 199, 207); // ? Disabled blue bg

        public static Color ShadySet20 = Color.FromArgb(135, 140, 160); // ? Disabled text = Secondary text
        public static Color ShadySet21 = Color.FromArgb(15, 25, 65);    // ? Disabled check the same as ShadySet8
        public static Color ShadySet22 = Color.FromArgb(135, 140, 160); // ? Border = Secondary text

        public static Color ShadySet23 = Color.FromArgb(197, 199, 207); // ? Soft blue fill
        public static Color ShadySet24 = Color.FromArgb(135, 140, 160); // ? Secondary text / hint
        public static Color ShadySet25 = Color.FromArgb(255, 255, 255); // ? Component on blue

        public static Color ShadySet26 = Color.FromArgb(135, 140, 160); // ? Muted text = Secondary text
        public static Color ShadySet27 = Color.FromArgb(247, 245, 240); // ? Beige the same as light set 2
        public static Color ShadySet28 = Color.FromArgb(135, 140, 160); // ? Inactive text = Secondary text
        public static Color ShadySet29 = Color.FromArgb(135, 140, 160); // ? Hover = Secondary text
        public static Color ShadySet31 = Color.FromArgb(15, 25, 65);    // ? Active the same as ShadySet8

        public static Color ShadySet32 = Color.FromArgb(197, 199, 207); // ? Hover bg
        public static Color ShadySet33 = Color.FromArgb(247, 245, 240); // ? Subtle bg
        public static Color ShadySet34 = Color.FromArgb(15, 25, 65);    // ? Header text the same as ShadySet8

        // Dividers
        public static Color ShadySet35 = Color.FromArgb(222, 220, 216); // ? Hover divider
        public static Color ShadySet36 = Color.FromArgb(215, 215, 215); // ? Same as ShadySet1
        public static Color ShadySet37 = Color.FromArgb(247, 245, 240); // ? Beige the same as light set 2
        public static Color ShadySet38 = Color.FromArgb(215, 215, 215); // ? Same as ShadySet1
    }
}
