/*
 * Shows one inbox message passed in by navigation, decides whether its action button is visible,
 * and handles the delete and close commands. Prepare stores the message, and if it has no
 * NavigateAction, a background task fetches the user's roles and asks InboxMessageActionHelper to
 * attach one, then checks visibility again. Every assignment to InboxMessage recomputes
 * ShowActionButton, so the button follows NavigateAction. Delete sends analytics, writes the
 * message id to a user setting chosen by the message's group type, and then closes the view. Both
 * the message and the button flag are saved to and restored from the state bundle.
 */
using MvvmCross.ViewModels;

using MvvmCross.Commands;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MileFenResources = MileFen.Core.Resources;
using ColorSets = MileFen.Core.Resources.ColorSets.ColorSets;
using RgnColors = MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Inbox.InboxDetail
{
    [ParentViewModel(typeof(InboxTabBar.InboxTabBarViewModel))]
    public class InboxDetailViewModel : BaseViewModel, IMvxViewModel<InboxMessage>
    {
        private readonly IUserSettingService _userSettingService;
        private InboxMessage _inboxMessage;
        private readonly IUserService _userService;
        /// <summary>
        /// Returned by GetAnalyticsComponentName; it is set once from
        /// ScreenAnalytics.InboxMessageDetail when the type is initialised.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.InboxMessageDetail;
        private bool _showActionButton;
        public string ImageResourceDelete => "basic_trash";
        public string RightImageResource => "arrows_chevron_right";
        /// <summary>
        /// Yields "contact_phone" only for a Phone action type; any other type, or no message at
        /// all, gives an empty string. The setter discards the assigned value, so the getter always
        /// derives the result from the message.
        /// </summary>
        public string LeftImageResource { get => _inboxMessage?.ActionType == InboxMessageActionType.Phone ? "contact_phone" : string.Empty; private set => _ = value; }
        public Color DateTextColor => ColorSets.SubtleBodyText;
        public Color TitleTextColor => new MileFen.Core.Common.Models.OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, RgnColors.PrinoraColors.BrandPrimary4Shade20);
        public Color DescriptionTextColor => ColorSets.TitleText;
        public Color RightImageTintColor => new MileFen.Core.Common.Models.OpcoOverrideColor(MileFenResources.OpcoColors.SolneriaColors.UIGrey20, MileFenResources.OpcoColors.RalrenorColors.UIGrey50, MileFenResources.OpcoColors.PrinoraColors.Grey80);
        public Color LeftImageTintColor => new MileFen.Core.Common.Models.OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, RgnColors.PrinoraColors.BrandPrimary4Shade20);
        /// <summary>
        /// Each colour property builds an OpcoOverrideColor from three colour choices; since the
        /// property type is Color, the object is converted implicitly when returned.
        /// </summary>
        public override Color PageBackgroundColor => new MileFen.Core.Common.Models.OpcoOverrideColor(ColorSets.Background, MileFenResources.OpcoColors.RalrenorColors.UIWhite, ColorSets.Background);
        public InboxMessage InboxMessage
        {
            get => _inboxMessage;
            set
            {
                _inboxMessage = value;

                RaisePropertyChanged(() => InboxMessage);
                // Runs after the change notification, so assigning null, or a message without a
                // NavigateAction, hides the button.
                DetermineIfActionButtonIsVisible();
            }
        }
        public bool ShowActionButton
        {
            get => _showActionButton;
            set
            {
                _showActionButton = value;
                RaisePropertyChanged(() => ShowActionButton);
            }
        }

        /// <summary>
        /// Both command properties build a new MvxAsyncCommand each time they are read.
        /// </summary>
        public IMvxAsyncCommand DeleteMessageCommand => new MvxAsyncCommand(ExecuteDeleteMessageCommand);
        public IMvxAsyncCommand CloseViewCommand => new MvxAsyncCommand(ExecuteCloseViewCommand);

        public InboxDetailViewModel(IUserSettingService userSettingService,
            IUserService userService)
        {
            _userSettingService = userSettingService;
            _userService = userService;
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// A null parameter leaves the current message and button state unchanged.
        /// </summary>
        public void Prepare(InboxMessage parameter)
        {
            if (parameter != null)
            {
                if (parameter.NavigateAction == null)
                {
                    // The task is not awaited, so InboxMessage is assigned below before the action
                    // exists. The first visibility check then gives false, and the check inside
                    // the task turns the button on once the helper has added an action.
                    Task.Run(async () =>
                    {
                        // Works on the same object that is assigned to InboxMessage, so the action
                        // the helper attaches is seen through the property.
                        await InboxMessageActionHelper.AddActionToInboxMessage(parameter, await _userService.GetCurrentUserRolesAsync());
                        DetermineIfActionButtonIsVisible();
                    });
                }
                this.InboxMessage = parameter;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(InboxMessage), InboxMessage);
            SaveStateToBundle(bundle, nameof(ShowActionButton), ShowActionButton);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Assigning through the setter recomputes ShowActionButton, and the saved flag then
            // overwrites it on the next line.
            InboxMessage = ReloadFromBundle(state, nameof(InboxMessage), InboxMessage);
            ShowActionButton = ReloadFromBundle(state, nameof(ShowActionButton), ShowActionButton);

            // Unlike Prepare, this re-attaches the action whatever NavigateAction holds, and it
            // does not recompute visibility afterwards, so ShowActionButton keeps its restored
            // value.
            Task.Run(async () =>
            {
                await InboxMessageActionHelper.AddActionToInboxMessage(InboxMessage, await _userService.GetCurrentUserRolesAsync());
            });
        }

        private void DetermineIfActionButtonIsVisible()
        {
            // True only when a message is set and its NavigateAction is non-null.
            ShowActionButton = InboxMessage?.NavigateAction != null;
        }

        /// <summary>
        /// With no message, analytics and settings are skipped and the view is only closed.
        /// </summary>
        private async Task ExecuteDeleteMessageCommand()
        {
            if (InboxMessage != null)
            {
                SendAnalytics(AnalyticsEvents.event_delete_messages, new Dictionary<string, object>()
                {
                    {AnalyticsEvents.parameter_deletion_method, AnalyticsEvents.value_method_single}
                });

                if (InboxMessage.InboxMessageGroupType == InboxMessageGroupType.General)
                {
                    await _userSettingService.SetAsync(UserSettings.ToBeDeletedGeneralInboxMessageId, InboxMessage.MessageId);
                }
                else if (InboxMessage.InboxMessageGroupType == InboxMessageGroupType.Planning)
                {
                    await _userSettingService.SetAsync(UserSettings.ToBeDeletedPlanningInboxMessageId, InboxMessage.MessageId);
                }
                else
                {
                    await _userSettingService.SetAsync(UserSettings.ToBeDeletedGeneralInboxMessageId, InboxMessage.MessageId);
                    await _userSettingService.SetAsync(UserSettings.ToBeDeletedPlanningInboxMessageId, InboxMessage.MessageId);
                }
            }

            // Reached in every case, so the view closes whether or not a message was recorded.
            await NavigationService.Close(this);
        }

        private async Task ExecuteCloseViewCommand()
        {
            await NavigationService.Close(this);
        }
    }
}
