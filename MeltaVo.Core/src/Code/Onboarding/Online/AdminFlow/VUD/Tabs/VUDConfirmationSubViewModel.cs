/*
 * Shows the last tab's text, a finish button and a link to the document preview, with colours
 * picked per label. Every text property is formatted through TextService on each read. Tapping the
 * link navigates to the preview screen. Tapping the button sends an analytics step and publishes a
 * finish message through the injected messenger, which is the only state the tab holds.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Services.Text;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;

/// <summary>
/// Last tab of the tax declaration step: opens the preview and finishes the step.
/// </summary>
public class VUDConfirmationSubViewModel : BaseTabViewModel
{
    public static string AnalyticsComponentName => ScreenAnalytics.VudConfirmation;
    public string BodyText => TextService.Format(Messages.Messages.onboarding_vud_pdf_body, TextType.Body);
    public string ButtonText => TextService.Format(Messages.Messages.onboarding_vud_pdf_button_action, TextType.Action);
    public string ShowPreviewText => TextService.Format(Messages.Messages.onboarding_vud_pdf_listitem_label, TextType.Action);
    public string ShowPreviewImageResource => "docs_document_pdf";
    public Color ShowPreviewLeftImageTintColor => ColorSets.BrandColor;
    /// <summary>
    /// The second label gets grey 60 instead of the brand colour used by the other two.
    /// </summary>
    public Color ShowPreviewTextColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);
    /// <summary>
    /// A new command instance is created on every read of these two properties.
    /// </summary>
    public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);
    public IMvxAsyncCommand ShowPreviewClickedCommand => new MvxAsyncCommand(ExecuteShowPreviewClickedCommandAsync);

    public VUDConfirmationSubViewModel(IMvxMessenger mvxMessenger)
    {
        _mvxMessenger = mvxMessenger;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    private async Task ExecuteShowPreviewClickedCommandAsync()
    {
        // No parameters are passed, so the preview screen has to fetch the document itself.
        await NavigationService.Navigate<VUDDocumentPreviewViewModel>();
    }

    private Task ExecuteButtonClickedCommandAsync()
    {
        // Reports onboarding step "6.3" for the flow before asking the host to finish.
        AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "6.3", AnalyticsEvents.value_step_flow_name_vud);
        // Only publishes the message; the tab host subscribed to it performs the finish.
        _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.Finish });

        // Publishing is synchronous, so a completed task is returned without awaiting anything.
        return Task.CompletedTask;
    }

    private readonly IMvxMessenger _mvxMessenger;
}
