/*
 * Backs the introduction tab of document verification. It supplies localized title, body, four
 * list-item and button texts, plus image names and colours for the view. Its single command logs
 * onboarding step 2.1 and asks, through the messenger, to move to the next tab.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using System.Drawing;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationIntroductionViewModel : BaseTabViewModel
    {
        /// <summary>
        /// A static field assigned once from ScreenAnalytics, which GetAnalyticsComponentName and
        /// the step analytics both use.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.DocumentVerificationIntroduction;
        private readonly IMvxMessenger _mvxMessenger;

        public DocumentVerificationIntroductionViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        #region Declarations
        public string TitleText { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_title, TextType.Title); } }
        public string BodyText { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_body, TextType.Label); } }
        public string ListItemOne { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_listitem_one_label, TextType.Label); } }
        public string ListItemTwo { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_listitem_two_label, TextType.Label); } }
        public string ListItemThree { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_listitem_three_label, TextType.Label); } }
        public string ListItemFour { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_listitem_four_label, TextType.Label); } }
        public string ButtonText { get { return TextService.Format(Messages.Messages.onboarding_documentverification_introduction_button_action, TextType.Action); } }
        /// <summary>
        /// OpcoOverrideString is returned where a string is expected, so it is converted implicitly
        /// to the image name.
        /// </summary>
        public string ImageResourceLock { get { return new OpcoOverrideString("padlock", string.Empty, string.Empty); } }
        public string ImageResourceCheck { get { return "basic_check"; } }
        public string ImageResourceIconLock { get { return "security_lock"; } }
        /// <summary>
        /// Always true; exposed as a bindable value rather than computed.
        /// </summary>
        public bool MultipleTextLinesForListItems { get { return true; } }
        /// <summary>
        /// True for every operating company except TALDEVEX.
        /// </summary>
        public bool IsAlternative { get { return CompanyUtils.Current != OperationCompany.TALDEVEX; } }
        /// <summary>
        /// OpcoOverrideColor converts implicitly to System.Drawing.Color; this property and
        /// TextTintTextFieldColor are built from the same three colour values.
        /// </summary>
        public Color TextAndIconColor { get { return new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite); } }
        public Color TextTintTextFieldColor { get { return new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite); } }
        /// <summary>
        /// A new command object is built on each read; it carries no state of its own.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand { get { return new MvxAsyncCommand(ExecuteButtonClickedCommandAsync); } }
        #endregion

        #region Overrides
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        #endregion

        #region Functions
        /// <summary>
        /// Logs step 2.1 before publishing NextStep; the navigation itself happens wherever the tab
        /// navigation message is handled.
        /// </summary>
        private Task ExecuteButtonClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "2.1", AnalyticsEvents.value_step_flow_name_document_verification);
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            return Task.CompletedTask;
        }
        #endregion
    }
}
