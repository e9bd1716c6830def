/*
 * Backs an explanation screen in the preboarding bank selection flow. It exposes localized texts,
 * bullet icons and tint colours for a list of used and unused items, plus three commands. Every
 * text and colour property is an expression body, so each read fetches the current value again
 * from TextService or the colour sets. The close command only records analytics. The back command
 * records the base back event and then closes this view model through NavigationService. The link
 * command records analytics before opening an external page in the system browser.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using Xamarin.Essentials;

namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class PreboardingBankSelectionExplanationViewModel : BaseViewModel
    {
        private const string _analyticsKeyClose = "preboardingbankselectionexplanation.button.close.click";
        private const string _analyticsKeyUrl = "preboardingbankselectionexplanation.link.click";

        private const string _idinGeneralUrl = "https://www.idin.nl";

        public const string AnalyticsComponentName = "preboardingbankselectionexplanation";
        public string ScreenTitleText => TextService.Get("preboarding.bank.selection.explanation.title",
            TextType.Title);

        public string ScreenSubtitleText => TextService.Get("preboarding.bank.selection.explanation.subtitle.title",
            TextType.Title);

        public string BodyText => TextService.Get("preboarding.bank.selection.explanation.body", TextType.Body);
        public string IdinInfoText => TextService.Get("preboarding.bank.selection.explanation.idin.body", TextType.Body);
        public string IdinInfoClickableText => TextService.Get("preboarding.bank.selection.explanation.idin.link", TextType.Default);

        public string BulletsUsedLabelText =>
            TextService.Get("preboarding.bank.selection.explanation.bullet.used.label", TextType.Label);

        public string BulletUsedOneText =>
            TextService.Get("preboarding.bank.selection.explanation.bullut.used.one.label", TextType.Label);

        public string BulletUsedTwoText =>
            TextService.Get("preboarding.bank.selection.explanation.bullut.used.two.label", TextType.Label);

        public string BulletsUnusedLabelText =>
            TextService.Get("preboarding.bank.selection.explanation.bullut.unused.label", TextType.Label);

        public string BulletUnusedOneText =>
            TextService.Get("preboarding.bank.selection.explanation.bullut.unused.one.label", TextType.Label);

        public string BulletUnusedTwoText =>
            TextService.Get("preboarding.bank.selection.explanation.bullut.unused.two.label", TextType.Label);

        public string BulletUnusedThreeText =>
            TextService.Get("preboarding.bank.selection.explanation.bullut.unused.three.label", TextType.Label);

        public string ButtonBackText =>
            TextService.Get("preboarding.bank.selection.explanation.button.back.action", TextType.Action);

        public Color BulletUsedImageTintColor => ColorSetsBrand.BrandSet35;
        public Color BulletUnusedImageTintColor => ColorSetsBrand.BrandSet27;

        public Color TextColorListItems => ColorSetsShady.ShadySet7;

        /// <summary>
        /// Fixed at true, so bound views always get list item text that can wrap over several
        /// lines.
        /// </summary>
        public bool MultipleTextLinesForListItems => true;

        public string ImageResourceClose => "basic_close";
        public string ImageResourceBulletUsed => "basic_check";
        /// <summary>
        /// Uses the same image resource as the close icon. Only BulletUnusedImageTintColor
        /// distinguishes it visually from the close button.
        /// </summary>
        public string ImageResourceBulletUnused => "basic_close";

        /// <summary>
        /// Each read of these command properties builds a new MvxAsyncCommand instance. A view
        /// should bind to the command once rather than compare command instances.
        /// </summary>
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);
        public IMvxAsyncCommand LinkClickedCommand => new MvxAsyncCommand(ExecuteLinkClickedCommendAsync);
        public IMvxAsyncCommand ButtonBackClickCommand => new MvxAsyncCommand(ExecuteButtonBackClickCommandAsync);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Sends only the close analytics event and returns an already completed task. No
        /// navigation happens in this handler.
        /// </summary>
        private Task ExecuteCloseCommandAsync()
        {
            AnalyticsService.Send(_analyticsKeyClose);
            return Task.CompletedTask;
        }

        private async Task ExecuteButtonBackClickCommandAsync()
        {
            // Uses the base class's go-back analytics event, not one specific to this screen.
            SendAnalyticsBackEvent();
            await NavigationService.Close(this);
        }

        private async Task ExecuteLinkClickedCommendAsync()
        {
            AnalyticsService.Send(_analyticsKeyUrl);
            // Opens the fixed general information address in the platform browser through
            // Xamarin.Essentials. The analytics event above is sent first, so it is recorded even
            // if opening the browser fails.
            await Browser.OpenAsync(_idinGeneralUrl);
        }
    }
}
