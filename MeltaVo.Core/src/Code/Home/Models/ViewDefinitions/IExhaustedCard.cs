/*
 * Declares what a card view binds to: colours, image and animation resource names, text, and three
 * async click commands. BackgroundColor uses RgnColor while the other colours use
 * System.Drawing.Color. DateText has only a getter, so binders can read it but cannot set it
 * through this interface.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Colors;

namespace MeltaVo.Core.Code.Home.Models.ViewDefinitions
{
    public interface IExhaustedCard
    {
        RgnColor BackgroundColor { get; set; }
        Color VerticalSideBarColor { get; set; }
        Color ContentTintColor { get; set; }
        Color ButtonTintColor { get; set; }
        Color OverlayColorForImageAndAnimation { get; set; }
        string BackgroundImageResource { get; set; }
        string BackgroundAnimationResource { get; set; }
        string ImageButtonImageResource { get; set; }

        string DateText { get; }
        string TitleText { get; set; }
        string BodyText { get; set; }
        string SecondBodyText { get; set; }
        string LeftButtonText { get; set; }
        string RightButtonText { get; set; }

        IMvxAsyncCommand ImageButtonClickCommand { get; set; }
        IMvxAsyncCommand LeftButtonClickCommand { get; set; }
        IMvxAsyncCommand RightButtonClickCommand { get; set; }
    }
}
