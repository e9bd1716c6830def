/*
 * Backs a modal explanation screen. It exposes localized texts formatted per text style, image
 * resource names and brand-dependent colours for the view to bind, plus a command that opens an
 * information link in a browser. When the browser call reports failure, a general error toast is
 * shown, tagged with the screen's analytics name and the handler's name.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;

[Modal]
public class BsnExplanationViewmodel : BaseViewModel
{
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    
    /// <summary>
    /// The URL is read from the localized message table like the visible texts, and is formatted
    /// with the default text type rather than a display style.
    /// </summary>
    private string BsnInfoUrl => TextService.Format(Messages.Messages.onboarding_personalinformation_bsn_explanation_url, TextType.Default);
    
    public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationBsnExplanation;
    
    public string TitleText => TextService.Format(Messages.Messages.onboarding_personalinformation_bsn_explanation_title, TextType.Title);
    public string SubTitleText => TextService.Format(Messages.Messages.onboarding_personalinformation_bsn_explanation_sub_title, TextType.Label);
    public string BodyText => TextService.Format(Messages.Messages.onboarding_personalinformation_bsn_explanation_body, TextType.Body);
    public string ListItemText => TextService.Format(Messages.Messages.onboarding_personalinformation_bsn_explanation_listItem_title, TextType.Action);
    
    public string ImageResourceClose => "basic_close";
    public string ListItemLeftImageResource => "basic_info";
    public string ListItemRightImageResource => "basic_external";
    
    /// <summary>
    /// The three arguments come from the Solneria, Ralrenor and Prinora colour sets in that order.
    /// The other colour properties keep that order, using ColorSets.BrandColor where one shared
    /// brand colour is wanted.
    /// </summary>
    public Color HeaderBackgroundColor => new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.BrandPrimary1, PrinoraColors.Grey10);
    public Color TitleColor => new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.BrandPrimary1);
    public Color NavigationItemColor => ColorSets.BrandColor;
    public Color NavigationTextItemColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);
    public Color RightImageTintColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, PrinoraColors.BrandPrimary1);

    /// <summary>
    /// The getter builds a new command on every read, each wrapping the same link handler.
    /// </summary>
    public IMvxAsyncCommand LinkClickedCommand => new MvxAsyncCommand(ExecuteLinkClickedCommendAsync);
    
    public BsnExplanationViewmodel(IServiceErrorHandlingService serviceErrorHandlingService)
    {
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    /// <summary>
    /// Returns the static name, so analytics and the error toast in the link handler report the
    /// same identifier.
    /// </summary>
    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    private async Task ExecuteLinkClickedCommendAsync()
    {
        // The list item text is passed along with the URL, and the returned flag tells whether the
        // browser could be opened.
        var success = await BrowserUtils.OpenAsync(BsnInfoUrl, ListItemText);

        // On failure only a general error toast is shown; the open is not retried.
        if (!success)
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteLinkClickedCommendAsync));
    }
}
