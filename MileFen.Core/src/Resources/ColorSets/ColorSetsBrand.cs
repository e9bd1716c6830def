/*
 * Holds a brand palette as 58 public static Color fields built from opaque RGB triples, which
 * other code reads directly by field name. The fields share no logic and need no call order; they
 * are set before the class is first used. Many fields repeat a value, so the 58 fields hold only
 * 12 distinct colors, and changing one field's triple leaves its look-alikes untouched. The fields
 * are not readonly, so an assignment anywhere replaces the color for every later reader in the
 * process.
 */
using System.Drawing;

namespace MileFen.Core.Resources.ColorSets
{
    /// <summary>
    /// Static class, so it cannot be instantiated; members are reached as ColorSetsBrand.BrandSet1
    /// and so on.
    /// </summary>
    public static class ColorSetsBrand
    {
        /// <summary>
        /// Three-argument FromArgb sets alpha to 255, so the color is fully opaque; its packed
        /// ToArgb value is 0xFF2175D9 (33=0x21, 117=0x75, 217=0xD9). This blue is the most repeated
        /// triple here, used by 21 fields.
        /// </summary>
        public static Color BrandSet1 = Color.FromArgb(33, 117, 217); // ? Primary
        public static Color BrandSet2 = Color.FromArgb(33, 117, 217); // ? ButtonPrimaryBg
        /// <summary>
        /// The navy 15,25,65 recurs in eight later fields, among them BrandSet7, BrandSet13 and
        /// BrandSet55.
        /// </summary>
        public static Color BrandSet3 = Color.FromArgb(15, 25, 65);   // ? ButtonSecondaryBorder
        public static Color BrandSet4 = Color.FromArgb(33, 117, 217); // ? Tertiary
        public static Color BrandSet5 = Color.FromArgb(33, 117, 217); // ? SelectFocusBorder
        public static Color BrandSet6 = Color.FromArgb(33, 117, 217); // ? RadioBrand

        public static Color BrandSet7 = Color.FromArgb(15, 25, 65);   // ? PrimaryButtonText
        public static Color BrandSet8 = Color.FromArgb(33, 117, 217); // ? Primary Dup
        public static Color BrandSet9 = Color.FromArgb(255, 255, 255);// ? Background white
        public static Color BrandSet10 = Color.FromArgb(255, 255, 255);// ? ButtonPrimaryText
        public static Color BrandSet11 = Color.FromArgb(33, 117, 217);// ? SelectArrow
        public static Color BrandSet12 = Color.FromArgb(33, 117, 217);// ? TabActiveText
        public static Color BrandSet13 = Color.FromArgb(15, 25, 65);  // ? ToggleActiveText

        /// <summary>
        /// The class holds three different reds: 231,69,54 here, 242,71,71 in BrandSet27,
        /// BrandSet34 and BrandSet41, and 224,15,15 in BrandSet53. Choosing a field therefore picks
        /// one specific red.
        /// </summary>
        public static Color BrandSet14 = Color.FromArgb(231, 69, 54);  // ? Error/RadioRed
        public static Color BrandSet15 = Color.FromArgb(33, 117, 217); // ? Focus Border
        public static Color BrandSet16 = Color.FromArgb(15, 25, 65);   // ? Radio icon
        /// <summary>
        /// The 107,165,180 teal is shared by nine fields, including BrandSet20, BrandSet24 and
        /// BrandSet39, which carry no role comment.
        /// </summary>
        public static Color BrandSet17 = Color.FromArgb(107, 165, 180);// ? Badge info
        public static Color BrandSet18 = Color.FromArgb(107, 165, 180);// ? Badge bg
        public static Color BrandSet19 = Color.FromArgb(107, 165, 180);// ? Badge text
        public static Color BrandSet20 = Color.FromArgb(107, 165, 180);

        // Primary variants
        public static Color BrandSet21 = Color.FromArgb(33, 117, 217); // ? ButtonPrimary border
        public static Color BrandSet22 = Color.FromArgb(33, 117, 217); // ? InputBorder
        public static Color BrandSet23 = Color.FromArgb(33, 117, 217); // ? Tab underline, etc.
        public static Color BrandSet24 = Color.FromArgb(107, 165, 180);
        /// <summary>
        /// The light blue 166,200,240 appears only here and in BrandSet47.
        /// </summary>
        public static Color BrandSet25 = Color.FromArgb(166, 200, 240);

        // Primary usage
        public static Color BrandSet26 = Color.FromArgb(33, 117, 217); // ? TextLink
        public static Color BrandSet27 = Color.FromArgb(242, 71, 71);  // ? ModalError

        // Primary variants
        public static Color BrandSet28 = Color.FromArgb(33, 117, 217);
        public static Color BrandSet29 = Color.FromArgb(33, 117, 217);

        public static Color BrandSet30 = Color.FromArgb(135, 140, 160); // ? HelpIcon
        public static Color BrandSet31 = Color.FromArgb(15, 25, 65);    // ? RadioDark, etc.
        /// <summary>
        /// The off-white 247,245,240 is shared only with BrandSet36.
        /// </summary>
        public static Color BrandSet32 = Color.FromArgb(247, 245, 240); // ? PasswordRefreshBg

        // Red/blue variants
        public static Color BrandSet33 = Color.FromArgb(33, 117, 217);
        public static Color BrandSet34 = Color.FromArgb(242, 71, 71);  // ? ModalRequiredMark
        public static Color BrandSet35 = Color.FromArgb(49, 170, 116); // ? ModalConfirmation

        // Tertiary & other
        public static Color BrandSet36 = Color.FromArgb(247, 245, 240);
        public static Color BrandSet37 = Color.FromArgb(33, 117, 217);

        // Focus border
        public static Color BrandSet38 = Color.FromArgb(33, 117, 217);

        // Tertiary
        public static Color BrandSet39 = Color.FromArgb(107, 165, 180);

        // Bright colors
        public static Color BrandSet40 = Color.FromArgb(255, 181, 17);  // ? New
        public static Color BrandSet41 = Color.FromArgb(242, 71, 71);   // ? Alert
        public static Color BrandSet42 = Color.FromArgb(255, 181, 17);  // ? Beta

        // Remaining colors
        public static Color BrandSet43 = Color.FromArgb(15, 25, 65);    // ? Tooltip
        public static Color BrandSet44 = Color.FromArgb(107, 165, 180); // ? Info
        /// <summary>
        /// This field holds the same blue as BrandSet1, not any of the red triples used elsewhere
        /// in this class.
        /// </summary>
        public static Color BrandSet45 = Color.FromArgb(33, 117, 217);  // ? ErrorText
        public static Color BrandSet46 = Color.FromArgb(255, 181, 17);  // ? Warning/RadioOrange
        public static Color BrandSet47 = Color.FromArgb(166, 200, 240); // ? Tabs border
        public static Color BrandSet48 = Color.FromArgb(107, 165, 180); // ? Alert Text
        public static Color BrandSet49 = Color.FromArgb(255, 181, 17);  // ? Notice
        public static Color BrandSet50 = Color.FromArgb(15, 25, 65);    // ? Notice Text
        public static Color BrandSet51 = Color.FromArgb(33, 117, 217);  // ? Informational
        public static Color BrandSet52 = Color.FromArgb(15, 25, 65);    // ? Informational Text
        public static Color BrandSet53 = Color.FromArgb(224, 15, 15);   // ? Error
        public static Color BrandSet54 = Color.FromArgb(107, 165, 180); // ? Beta Text
        public static Color BrandSet55 = Color.FromArgb(15, 25, 65);    // ? ErrorTextDark
        /// <summary>
        /// Brandset56 and Brandset57 use a lowercase "s". C# names are case-sensitive, so
        /// references must match that spelling exactly.
        /// </summary>
        public static Color Brandset56 = Color.FromArgb(33, 117, 217);
        public static Color Brandset57 = Color.FromArgb(255, 181, 17);  // ? Required Field
        /// <summary>
        /// BrandSet58 returns to the uppercase spelling and holds the same blue as BrandSet1.
        /// </summary>
        public static Color BrandSet58 = Color.FromArgb(33, 117, 217);  // ? RadioBlue
    }
}
