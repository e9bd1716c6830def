using MileFen.Core.Colors;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;

namespace MileFen.Core.Resources.Styles.Pickers;

/// <summary>
/// Styles for Picker components
/// </summary>
public static class PickerStyles
{
    /// <summary>
    /// Picker style rules. TextSize is a mutable static field rather than a const, so any code can
    /// change it at runtime, and that change affects every picker created afterwards.
    /// </summary>
    public static class PickerStyle
    {
        /// <summary>
        /// This 16 matches the body M text size.
        /// </summary>
        public static float TextSize = 16f;

        /// <summary>
        /// Font style for the picker control
        /// </summary>
        public static readonly FontStyle FontStyle = FontStyle.RegularV1;

        /// <summary>
        /// Text color for the picker style
        /// </summary>
        public static readonly System.Drawing.Color TextColor = ColorSets.ColorSets.BodyText;
    }

    /// <summary>
    /// Duration picker style rules. The minute column is index-based: the range 0 to 3 picks one of
    /// the four entries in MinutePickerItems, and each step is 15 minutes. For example, index 2
    /// gives "30". MinuteMaxValue must stay at MinutePickerItems.Length − 1, and the items must
    /// stay in step with MinuteIntervalValue. All of these are mutable statics.
    /// </summary>
    public static class DurationPickerStyle
    {
        /// <summary>
        /// The divider color for the duration picker 
        /// </summary>
        public static readonly System.Drawing.Color DividerColor = OpcoColors.SolneriaColors.UIGrey20;

        /// <summary>
        /// The minimum value for the hour picker column
        /// </summary>
        public static int HourMinValue = 0;

        /// <summary>
        /// The maximum value for the hour picker column
        /// </summary>
        public static int HourMaxValue = 23;
        
        /// <summary>
        /// The minimum value for the minute picker column
        /// </summary>
        public static int MinuteMinValue = 0;
        
        /// <summary>
        /// The maximum value for the minute picker column
        /// </summary>
        public static int MinuteMaxValue = 3;
        
        /// <summary>
        /// The values that will be displayed as a list inside the minute picker column
        /// </summary>
        public static string[] MinutePickerItems = { "00", "15", "30", "45" };

        /// <summary>
        /// The value increments for the minute picker column
        /// </summary>
        public static int MinuteIntervalValue = 15;
    }

    /// <summary>
    /// Distance picker style rules. The range 0 to 9 yields ten values, which matches
    /// NumberOfDistanceValues. If either the range or the count changes, the other has to change
    /// with it.
    /// </summary>
    public static class DistancePickerStyle
    {
        
        /// <summary>
        /// The divider color for the distance picker
        /// </summary>
        public static readonly System.Drawing.Color DividerColor = OpcoColors.SolneriaColors.UIGrey20;
        
        /// <summary>
        /// The minimum value for the distance picker column
        /// </summary>
        public static int DistanceMinValue = 0;
        
        /// <summary>
        /// The maximum value for the distance picker column
        /// </summary>
        public static int DistanceMaxValue = 9;
        
        /// <summary>
        /// The number of values to display at a time in the distance picker column
        /// </summary>
        public static int NumberOfDistanceValues = 10;
        
        /// <summary>
        /// The width for the distance picker control 
        /// </summary>
        public static int Width = 50;
        
        /// <summary>
        /// The height for the distance picker control 
        /// </summary>
        public static int Height = 100;
    }
}
