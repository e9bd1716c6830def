/*
 * Defines three fixed color palettes as nested static classes of System.Drawing.Color values, plus
 * gradient descriptors built from those colors. The style classes in the other files copy entries
 * from SolneriaColors into their own static readonly fields. Every entry is a static readonly
 * field set once during type initialization: it cannot be reassigned at run time, but it is also
 * not a compile-time constant. Within a nested class, fields initialize in declaration order.
 * Later PrinoraColors entries, the alpha variants and gradients, read earlier fields, so those
 * sources must stay declared above them.
 */
using System.Drawing;
using MileFen.Core.Colors;
using MileFen.Core.Extensions;

namespace MileFen.Core.Resources;

/// <summary>
/// A container with no members of its own. Entries are reached as
/// OpcoColors.&lt;Palette&gt;.&lt;Entry&gt;, and each nested class initializes separately, on first
/// use of that class.
/// </summary>
public static class OpcoColors
{
    /// <summary>
    /// Opaque entries use the three-argument FromArgb, which sets alpha to 255. The UIAlpha entries
    /// use the four-argument form, in which the first argument is alpha from 0 to 255.
    /// </summary>
    public static class SolneriaColors
    {
        public static readonly Color BrandPrimary = Color.FromArgb(33, 117, 217);
        public static readonly Color BrandSecondary = Color.FromArgb(15, 25, 65);
        public static readonly Color BrandTertiary = Color.FromArgb(247, 245, 240);
        public static readonly Color BrandQuaternary = Color.FromArgb(107, 165, 180);
        public static readonly Color BrandQuinary = Color.FromArgb(231, 69, 54);
        public static readonly Color BrandSenary = Color.FromArgb(255, 181, 17);

        /// <summary>
        /// The tint entries are literal RGB values and do not read BrandPrimary, so editing
        /// BrandPrimary leaves them unchanged.
        /// </summary>
        public static readonly Color UIPrimaryTint7 = Color.FromArgb(236, 243, 252);
        public static readonly Color UIPrimaryTint80 = Color.FromArgb(77, 145, 225);
        public static readonly Color UIPrimaryTint130 = Color.FromArgb(23, 81, 151);

        public static readonly Color UISecondaryTint60 = Color.FromArgb(108, 115, 141);
        public static readonly Color UISecondaryTint80 = Color.FromArgb(60, 68, 100);
        public static readonly Color UISecondaryTint180 = Color.FromArgb(3, 5, 13);

        public static readonly Color UITertiaryTint80 = Color.FromArgb(249, 247, 243);
        public static readonly Color UITertiaryTint110 = Color.FromArgb(222, 220, 216);

        public static readonly Color UIGrey10 = Color.FromArgb(247, 247, 247);
        public static readonly Color UIGrey20 = Color.FromArgb(215, 215, 215);

        public static readonly Color UIWhite = Color.FromArgb(255, 255, 255);

        public static readonly Color UINegative5 = Color.FromArgb(253, 243, 243);
        public static readonly Color UINegative = Color.FromArgb(224, 15, 15);

        public static readonly Color UIPositive5 = Color.FromArgb(244, 248, 246);
        public static readonly Color UIPositive = Color.FromArgb(37, 127, 86);

        public static readonly Color UIWarning10 = Color.FromArgb(252, 245, 229);
        public static readonly Color UIWarning5 = Color.FromArgb(252, 245, 229);
        public static readonly Color UIWarning = Color.FromArgb(233, 162, 4);

        /// <summary>
        /// Alpha comes first and the RGB repeats BrandPrimary's (33, 117, 217) as literals. For
        /// example, 26 / 255 ≈ 0.10 and 77 / 255 ≈ 0.30, matching the number in each name.
        /// </summary>
        public static readonly Color UIAlphaPrimary10 = Color.FromArgb(26, 33, 117, 217);
        public static readonly Color UIAlphaPrimary30 = Color.FromArgb(77, 33, 117, 217);

        /// <summary>
        /// The same scheme on BrandSecondary's RGB (15, 25, 65). Alphas 13, 26, 51, 77, 128 and 179
        /// give about 5%, 10%, 20%, 30%, 50% and 70% opacity; for example, 179 / 255 ≈ 0.70.
        /// </summary>
        public static readonly Color UIAlphaSecondary5 = Color.FromArgb(13, 15, 25, 65);
        public static readonly Color UIAlphaSecondary10 = Color.FromArgb(26, 15, 25, 65);
        public static readonly Color UIAlphaSecondary20 = Color.FromArgb(51, 15, 25, 65);
        public static readonly Color UIAlphaSecondary30 = Color.FromArgb(77, 15, 25, 65);
        public static readonly Color UIAlphaSecondary50 = Color.FromArgb(128, 15, 25, 65);
        public static readonly Color UIAlphaSecondary70 = Color.FromArgb(179, 15, 25, 65);

        /// <summary>
        /// White at alpha 26, 51, 77 and 128, which is about 10%, 20%, 30% and 50% opacity.
        /// </summary>
        public static readonly Color UIAlphaWhite10 = Color.FromArgb(26, 255, 255, 255);
        public static readonly Color UIAlphaWhite20 = Color.FromArgb(51, 255, 255, 255);
        public static readonly Color UIAlphaWhite30 = Color.FromArgb(77, 255, 255, 255);
        public static readonly Color UIAlphaWhite50 = Color.FromArgb(128, 255, 255, 255);
    }

    /// <summary>
    /// FromArgb takes decimal and hex arguments alike: 0xE5, 0x30, 0x12 are 229, 48, 18.
    /// </summary>
    public static class RalrenorColors
    {
        public static readonly Color BrandPrimary1 = Color.FromArgb(0, 174, 239);
        public static readonly Color BrandPrimary2 = Color.FromArgb(255, 242, 0);
        public static readonly Color BrandSecondary1 = Color.FromArgb(0xE5, 0x30, 0x12);
        /// <summary>
        /// Both gradients repeat, as literals, the RGB of the Shade10 and Shade20 fields declared
        /// below. Referring to those fields here would read them before their initializers run,
        /// because static readonly fields initialize in declaration order. A change to one of those
        /// shades must therefore be copied here by hand.
        /// </summary>
        public static readonly RgnGradientColor BrandPrimaryGradient1 = new(Color.FromArgb(68, 200, 245), Color.FromArgb(0, 151, 200), 180);
        public static readonly RgnGradientColor BrandPrimaryGradient2 = new(Color.FromArgb(255, 244, 80), Color.FromArgb(255, 204, 0), 180);
        public static readonly Color BrandPrimary1Shade10 = Color.FromArgb(68, 200, 245);
        public static readonly Color BrandPrimary1Shade20 = Color.FromArgb(0, 151, 200);
        public static readonly Color BrandPrimary1Shade30 = Color.FromArgb(0, 111, 158);
        public static readonly Color BrandPrimary2Shade10 = Color.FromArgb(255, 244, 80);
        public static readonly Color BrandPrimary2Shade20 = Color.FromArgb(255, 204, 0);
        public static readonly Color BrandPrimary2Shade30 = Color.FromArgb(206, 138, 20);
        public static readonly Color BrandSecondary1Shade10 = Color.FromArgb(232, 73, 46);
        public static readonly Color BrandSecondary1Shade20 = Color.FromArgb(211, 44, 16);
        public static readonly Color BrandSecondary1Shade30 = Color.FromArgb(171, 35, 23);

        // System colors
        public static readonly Color UIPositive10 = Color.FromArgb(235, 246, 241);
        public static readonly Color UIPositive30 = Color.FromArgb(193, 229, 213);
        /// <summary>
        /// UIPositive and UINegative have the same values as the SolneriaColors entries of the same
        /// names, but they are separate literals, so each palette can change on its own.
        /// </summary>
        public static readonly Color UIPositive = Color.FromArgb(37, 127, 86);

        public static readonly Color UINegative10 = Color.FromArgb(251, 236, 236);
        public static readonly Color UINegative30 = Color.FromArgb(251, 199, 199);
        public static readonly Color UINegative = Color.FromArgb(224, 15, 15);

        public static readonly Color UIWarning10 = Color.FromArgb(253, 246, 230);
        /// <summary>
        /// UIWarning has the same RGB as BrandPrimary2Shade20 (255, 204, 0), and UIInformation has
        /// the same RGB as BrandPrimary1 (0, 174, 239). Both are independent literals and do not
        /// follow edits to those fields.
        /// </summary>
        public static readonly Color UIWarning = Color.FromArgb(255, 204, 0);

        public static readonly Color UIInformation = Color.FromArgb(0, 174, 239);
        public static readonly Color UIInformation10 = Color.FromArgb(231, 246, 254);
        public static readonly Color UIInformation30 = Color.FromArgb(178, 230, 250);

        // Grey Opacity
        public static readonly Color UIWhite = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// The grey scale darkens at each step, from UIGrey10 (247, 245, 245) down to UIGrey70 (38,
        /// 38, 38).
        /// </summary>
        public static readonly Color UIGrey10 = Color.FromArgb(247, 245, 245);
        public static readonly Color UIGrey20 = Color.FromArgb(239, 239, 239);
        public static readonly Color UIGrey30 = Color.FromArgb(220, 218, 218);
        public static readonly Color UIGrey40 = Color.FromArgb(148, 148, 148);
        public static readonly Color UIGrey50 = Color.FromArgb(112, 112, 112);
        public static readonly Color UIGrey60 = Color.FromArgb(64, 64, 64);
        public static readonly Color UIGrey70 = Color.FromArgb(38, 38, 38);
        /// <summary>
        /// UIGrey70's RGB (38, 38, 38) with alpha 191, since 191 / 255 ≈ 0.75. It is written as a
        /// literal rather than derived from UIGrey70.
        /// </summary>
        public static readonly Color UIGrey70Alpha75 = Color.FromArgb(191, 38, 38, 38);
    }

    /// <summary>
    /// Mixes literal colors with entries derived from earlier fields in this class. Those derived
    /// entries are correct only while their sources remain declared above them.
    /// </summary>
    public static class PrinoraColors
    {
        public static readonly Color BrandPrimary1 = Color.FromArgb(15, 25, 65);
        public static readonly Color BrandPrimary2 = Color.FromArgb(63, 45, 86);
        public static readonly Color BrandPrimary3 = Color.FromArgb(0, 69, 86);
        public static readonly Color BrandPrimary4 = Color.FromArgb(99, 36, 70);

        public static readonly Color BrandSecondary1 = Color.FromArgb(182, 186, 232);
        public static readonly Color BrandSecondary2 = Color.FromArgb(222, 173, 204);
        public static readonly Color BrandSecondary3 = Color.FromArgb(185, 185, 180);
        public static readonly Color BrandSecondary4 = Color.FromArgb(229, 163, 123);

        public static readonly Color BlueShade50 = Color.FromArgb(8, 13, 33);
        public static readonly Color PurpleShade50 = Color.FromArgb(32, 23, 43);

        public static readonly Color BrandPrimary1Shade10 = Color.FromArgb(46, 65, 119);
        public static readonly Color BrandPrimary1Shade20 = Color.FromArgb(32, 49, 100);
        public static readonly Color BrandPrimary1Shade30 = Color.FromArgb(25, 40, 88);
        public static readonly Color BrandPrimary1Shade40 = Color.FromArgb(11, 18, 46);

        public static readonly Color BrandPrimary2Shade10 = Color.FromArgb(103, 88, 144);
        public static readonly Color BrandPrimary2Shade20 = Color.FromArgb(87, 70, 123);
        public static readonly Color BrandPrimary2Shade30 = Color.FromArgb(76, 61, 110);
        public static readonly Color BrandPrimary2Shade40 = Color.FromArgb(44, 31, 60);

        public static readonly Color BrandPrimary3Shade10 = Color.FromArgb(48, 122, 146);
        public static readonly Color BrandPrimary3Shade20 = Color.FromArgb(35, 108, 129);
        public static readonly Color BrandPrimary3Shade30 = Color.FromArgb(18, 88, 107);
        public static readonly Color BrandPrimary3Shade40 = Color.FromArgb(0, 48, 63);

        public static readonly Color BrandPrimary4Shade10 = Color.FromArgb(196, 50, 101);
        public static readonly Color BrandPrimary4Shade20 = Color.FromArgb(158, 45, 90);
        public static readonly Color BrandPrimary4Shade30 = Color.FromArgb(137, 42, 83);
        public static readonly Color BrandPrimary4Shade40 = Color.FromArgb(82, 25, 50);

        /// <summary>
        /// FromArgb(alpha, baseColor) keeps BrandPrimary4Shade20's RGB (158, 45, 90) and replaces
        /// its alpha: 26 gives about 10% opacity and 77 about 30%. Moving these two above
        /// BrandPrimary4Shade20 would make them read that field before it is set.
        /// </summary>
        public static readonly Color BrandPrimary4ShadeAlpha10 = Color.FromArgb(26, BrandPrimary4Shade20);
        public static readonly Color BrandPrimary4ShadeAlpha30 = Color.FromArgb(77, BrandPrimary4Shade20);

        /// <summary>
        /// Each DarkTop gradient pairs a base color with one of its shades and the value 135.
        /// Gradients 1 and 2 use Shade10, while 3 and 4 use Shade20.
        /// </summary>
        public static readonly RgnGradientColor BrandPrimaryGradient1DarkTop = new(BrandPrimary1, BrandPrimary1Shade10, 135);
        public static readonly RgnGradientColor BrandPrimaryGradient2DarkTop = new(BrandPrimary2, BrandPrimary2Shade10, 135);
        public static readonly RgnGradientColor BrandPrimaryGradient3DarkTop = new(BrandPrimary3, BrandPrimary3Shade20, 135);
        public static readonly RgnGradientColor BrandPrimaryGradient4DarkTop = new(BrandPrimary4, BrandPrimary4Shade20, 135);
        
        /// <summary>
        /// Uses the same two colors as BrandPrimaryGradient4DarkTop and changes only the number,
        /// 315 instead of 135.
        /// </summary>
        public static readonly RgnGradientColor BrandPrimaryGradient4LightTop = new(BrandPrimary4, BrandPrimary4Shade20, 315);

        /// <summary>
        /// This pair keeps 135 for both entries and instead swaps the order of Shade30 and Shade10.
        /// </summary>
        public static readonly RgnGradientColor BrandPrimaryGradient4ShadeDarkTop = new(BrandPrimary4Shade30, BrandPrimary4Shade10, 135);
        public static readonly RgnGradientColor BrandPrimaryGradient4ShadeLightTop = new(BrandPrimary4Shade10, BrandPrimary4Shade30, 135);
        
        /// <summary>
        /// All four radial gradients pass the same bool and the same three numbers, so only the
        /// color pair differs. Each puts a shade first and its base color second.
        /// </summary>
        public static readonly RgnRadialGradientColor BrandPrimaryGradient1Radial = new(BrandPrimary1Shade20, BrandPrimary1, true, 0.5, 0.5, 0.7182);
        public static readonly RgnRadialGradientColor BrandPrimaryGradient2Radial = new(BrandPrimary2Shade10, BrandPrimary2, true, 0.5, 0.5, 0.7182);
        public static readonly RgnRadialGradientColor BrandPrimaryGradient3Radial = new(BrandPrimary3Shade20, BrandPrimary3, true, 0.5, 0.5, 0.7182);
        public static readonly RgnRadialGradientColor BrandPrimaryGradient4Radial = new(BrandPrimary4Shade30, BrandPrimary4, true, 0.5, 0.5, 0.7182);
        
        
        /// <summary>
        /// Grey10 through Grey90 darken at every step, from 248 to 18. The blue channel sits
        /// slightly below red and green in most steps.
        /// </summary>
        public static readonly Color Grey10 = Color.FromArgb(248, 248, 248);
        public static readonly Color Grey20 = Color.FromArgb(241, 241, 240);
        public static readonly Color Grey30 = Color.FromArgb(227, 227, 225);
        public static readonly Color Grey40 = Color.FromArgb(148, 148, 144);
        public static readonly Color Grey50 = Color.FromArgb(93, 93, 90);
        public static readonly Color Grey60 = Color.FromArgb(74, 74, 72);
        public static readonly Color Grey70 = Color.FromArgb(55, 55, 54);
        public static readonly Color Grey80 = Color.FromArgb(37, 37, 36);
        public static readonly Color Grey90 = Color.FromArgb(18, 18, 18);
        
        /// <summary>
        /// Reads Grey10 and Grey30, which are both declared above, and passes 315.
        /// </summary>
        public static readonly RgnGradientColor GreyGradient20DarkTop = new(Grey10, Grey30, 315);

        public static readonly Color UIWhite = Color.FromArgb(255, 255, 255);

        public static readonly Color UIWarning = Color.FromArgb(233, 162, 4);
        public static readonly Color UIWarning10 = Color.FromArgb(248, 244, 220);

        public static readonly Color UIPositive = Color.FromArgb(37, 127, 86);

        public static readonly Color UINegative = Color.FromArgb(224, 15, 15);
        public static readonly Color UINegative5 = Color.FromArgb(253, 243, 243);
        public static readonly Color UINegative10 = Color.FromArgb(251, 236, 236);

        /// <summary>
        /// Prinora UIInformation has the same RGB as the Solneria BrandPrimary.
        /// </summary>
        public static readonly Color UIInformation = Color.FromArgb(33, 117, 217);
        public static readonly Color UIInformation10 = Color.FromArgb(231, 241, 252);
        public static readonly Color UIInformation30 = Color.FromArgb(182, 214, 247);
        /// <summary>
        /// White at alpha 26, 77 and 179, which is about 10%, 30% and 70% opacity.
        /// </summary>
        public static readonly Color UIWhiteAlpa10 = Color.FromArgb(26, 255, 255, 255);
        public static readonly Color UIWhiteAlpa30 = Color.FromArgb(77, 255, 255, 255);
        public static readonly Color UIWhiteAlpa70 = Color.FromArgb(179, 255, 255, 255);
        
        /// <summary>
        /// UIGreyAlpha10 is built on RGB (117, 117, 117). The 30, 50 and 70 entries use (18, 18,
        /// 18), the same RGB as Grey90, at alpha 77, 128 and 179.
        /// </summary>
        public static readonly Color UIGreyAlpha10 = Color.FromArgb(26, 117, 117, 117);
        public static readonly Color UIGreyAlpha30 = Color.FromArgb(77, 18, 18, 18);
        public static readonly Color UIGreyAlpha50 = Color.FromArgb(128, 18, 18, 18);
        public static readonly Color UIGreyAlpha70 = Color.FromArgb(179, 18, 18, 18);

        /// <summary>
        /// Black at alpha 64, since 64 / 255 ≈ 0.25.
        /// </summary>
        public static readonly Color SoftShadow = Color.FromArgb(64, 0, 0, 0);

    }
}
