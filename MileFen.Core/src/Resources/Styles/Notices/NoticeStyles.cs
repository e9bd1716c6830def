using MileFen.Core.Colors;

namespace MileFen.Core.Resources.Styles.Notices;
    
/// <summary>
/// Styles rules for notices and notice groups
/// </summary>
public static class NoticeStyles
{
    /// <summary>
    /// Base Styles rule for notices
    /// </summary>
    public static class NoticeStyle
    {
        /// <summary>
        /// Padding for the notice
        /// </summary>
        public static float Padding => 10f;

        /// <summary>
        /// Spacing between content elements inside the notice
        /// </summary>
        public static float Spacing => 10f;

        /// <summary>
        /// Unlike the other notice members, this one has no summary. It is the text colour shared
        /// by all notice states.
        /// </summary>
        public static RgnColor TextColor => OpcoColors.SolneriaColors.BrandSecondary;

        
        /// <summary>
        /// Style rule for notices in an info state
        /// </summary>
        public static class NoticeStyleInfo
        {
            /// <summary>
            /// Corner radius of the notice
            /// </summary>
            public static float CornerRadius => 4f;
            
            /// <summary>
            /// Width of the border
            /// </summary>
            public static float BorderWidth => 1f;

            /// <summary>
            /// Background color of the notice
            /// </summary>
            public static RgnColor BackgroundColor => OpcoColors.SolneriaColors.UIPrimaryTint7;
            
            /// <summary>
            /// Border color of the notice
            /// </summary>
            public static RgnColor BorderColor => OpcoColors.SolneriaColors.BrandPrimary;
            
            /// <summary>
            /// Image resource where an optional image inside the notice should be taken from
            /// </summary>
            public static string ImageResource => "basic_info";
            
            /// <summary>
            /// Tint color for an optional image inside the notice
            /// </summary>
            public static RgnColor ImageTintColor => OpcoColors.SolneriaColors.BrandPrimary;
        }
        
        /// <summary>
        /// Style rule for notices in a warn state
        /// </summary>
        public static class NoticeStyleWarn
        {
            /// <summary>
            /// Corner radius of the notice
            /// </summary>
            public static float CornerRadius => 4f;
            
            /// <summary>
            /// Width of the border
            /// </summary>
            public static float BorderWidth => 1f;

            /// <summary>
            /// Background color of the notice
            /// </summary>
            public static RgnColor BackgroundColor => OpcoColors.SolneriaColors.UIWarning10;
            
            /// <summary>
            /// Border color of the notice
            /// </summary>
            public static RgnColor BorderColor => OpcoColors.SolneriaColors.UIWarning;
            
            /// <summary>
            /// Image resource where an optional image inside the notice should be taken from
            /// </summary>
            public static string ImageResource => "basic_warning";
            
            /// <summary>
            /// Tint color for an optional image inside the notice
            /// </summary>
            public static RgnColor ImageTintColor => OpcoColors.SolneriaColors.UIWarning;
        }
        
        /// <summary>
        /// Style rule for notices in an error state
        /// </summary>
        public static class NoticeStyleError
        {
            /// <summary>
            /// The error state has the same shape and border as the other states, and only its
            /// colours and image differ. It reuses the "basic_warning" image, so error and warn
            /// notices are told apart only by tint: UINegative versus UIWarning.
            /// </summary>
            public static float CornerRadius => 4f;
            /// <summary>
            /// BorderWidth here is a mutable static field, while the info and warn states expose a
            /// getter-only property, so in this state the value can be reassigned at runtime.
            /// </summary>
            public static float BorderWidth = 1f;
            public static RgnColor BackgroundColor => OpcoColors.SolneriaColors.UINegative5;
            public static RgnColor BorderColor => OpcoColors.SolneriaColors.UINegative;
            public static string ImageResource => "basic_warning";
            public static RgnColor ImageTintColor => OpcoColors.SolneriaColors.UINegative;
        }
        
        /// <summary>
        /// Style rule for notices in a success state
        /// </summary>
        public static class NoticeStyleSuccess
        {
            /// <summary>
            /// The success state uses the same "basic_check" image as the check mark selector,
            /// tinted UIPositive, over a UIPositive5 background.
            /// </summary>
            public static float CornerRadius => 4f;
            /// <summary>
            /// As in the error state, this is an assignable field rather than a getter, so its
            /// value can be changed at runtime.
            /// </summary>
            public static float BorderWidth = 1f;
            public static RgnColor BackgroundColor => OpcoColors.SolneriaColors.UIPositive5;
            public static RgnColor BorderColor => OpcoColors.SolneriaColors.UIPositive;
            public static string ImageResource => "basic_check";
            public static RgnColor ImageTintColor => OpcoColors.SolneriaColors.UIPositive;
        }
    }
}
