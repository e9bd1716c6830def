/*
 * Gives BodyM titles the BodyM text field's text size, copied once when the class initializes.
 */
using MileFen.Core.Resources.Styles.TextFields;

namespace MileFen.Core.Resources.Styles.Titles
{
    public static class TitleStyles
    {
        public static class BodyM
        {
            public static float TextSize = TextFieldStyles.BodyMTextFieldStyle.TextSize;
        }
    }
}
