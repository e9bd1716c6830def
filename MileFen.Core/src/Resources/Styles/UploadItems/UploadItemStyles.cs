/*
 * Defines the look of an upload item: a text color chosen by UploadItemState, plus icon resource
 * names with matching colors, sizes, spacing and an animation duration. GetTextColor is the only
 * method. Every other member is a const or a static readonly color taken from SolneriaColors.
 */
using System.Drawing;
using MileFen.Core.Enums;

namespace MileFen.Core.Resources.Styles.UploadItems;

public static class UploadItemStyles
{
    public static class UploadItemStyle
    {
        /// <summary>
        /// Success maps to BrandPrimary, and each other listed state maps to UISecondaryTint60. A
        /// value outside the listed cases, such as an undefined number cast to UploadItemState,
        /// falls through the switch to the final return and also gets UISecondaryTint60.
        /// </summary>
        public static Color GetTextColor(UploadItemState state)
        {
            switch (state)
            {
                case UploadItemState.Idle:
                case UploadItemState.Processing:
                case UploadItemState.Canceling:
                case UploadItemState.Failed:
                    return OpcoColors.SolneriaColors.UISecondaryTint60;
                case UploadItemState.Success:
                    return OpcoColors.SolneriaColors.BrandPrimary;
            }
            return OpcoColors.SolneriaColors.UISecondaryTint60;
        }

        public const float PaddingImage = 10f;
        public const float AlternativeCornerRadius = 4f;

        /// <summary>
        /// Each resource field is const, so the image name it copies must itself be a compile-time
        /// constant.
        /// </summary>
        public const string ErrorImageResource = Resources.Images.Basic.Warning;
        public static readonly Color ErrorImageColor = OpcoColors.SolneriaColors.UISecondaryTint60;

        /// <summary>
        /// The cancel, delete and retry buttons share BrandPrimary. The error icon uses
        /// UISecondaryTint60 and the processing icon uses UIGrey20.
        /// </summary>
        public const string CancelButtonResource = Resources.Images.Basic.CloseCircle;
        public static readonly Color CancelButtonColor = OpcoColors.SolneriaColors.BrandPrimary;

        public const string ProcessingImageResource = Resources.Images.Basic.Clock;
        public static readonly Color ProcessingImageColor = OpcoColors.SolneriaColors.UIGrey20;

        public const string DeleteButtonResource = Resources.Images.Basic.Trash;
        public static readonly Color DeleteButtonColor = OpcoColors.SolneriaColors.BrandPrimary;

        public const string RetryButtonResource = Resources.Images.Basic.Reload;
        public static readonly Color RetryButtonColor = OpcoColors.SolneriaColors.BrandPrimary;

        public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.BrandTertiary;

        public const float ProgressBarWidth = 40f;
        public const float ProgressBarHeight = 5f;
        public const float HorizontalItemSpacing = 20f;
        public const float IconTextSpacing = 10f;
        public const float IconSize = 20f;
        public const float ExtraWidthTextFieldMaxWidth = 30f;

        public const float PaddingTop = 15f;
        public const float PaddingBottom = 15f;

        /// <summary>
        /// The only double in the class; the other numeric values are float.
        /// </summary>
        public const double AnimationDuration = 500;
    }
}
