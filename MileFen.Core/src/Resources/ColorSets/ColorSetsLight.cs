using System.Drawing;

namespace MileFen.Core.Resources.ColorSets
{
    /// <summary>
    /// Fixed light surface colours. Each field holds its own copy of the value, so matching numbers
    /// here and in the other palettes stay equal only while both lines are edited together.
    /// </summary>
    public static class ColorSetsLight
    {
        /// <summary>
        /// The three-argument FromArgb sets alpha to 255, so every colour in these palettes is
        /// fully opaque.
        /// </summary>
        public static Color LightSet1 = Color.FromArgb(255, 255, 255); // ? Background => white
        public static Color LightSet2 = Color.FromArgb(247, 245, 240); // ? Weak => beige
        public static Color LightSet3 = Color.FromArgb(247, 247, 247); // ? Card
        public static Color LightSet4 = Color.FromArgb(253, 236, 236); // ? Error => red weak
        /// <summary>
        /// Holds the same value as LightSet2 and LightSet6 but is a separate field, so the roles
        /// can be changed independently.
        /// </summary>
        public static Color LightSet5 = Color.FromArgb(247, 245, 240); // ? Secondary => beige
        public static Color LightSet6 = Color.FromArgb(247, 245, 240); // ? Disabled background => beige
        public static Color LightSet7 = Color.FromArgb(215, 215, 215); // ? Disabled muted => grey weak
        public static Color LightSet8 = Color.FromArgb(201, 217, 237); // ? Focus border => light blue
    }
}
