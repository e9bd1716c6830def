/*
 * Hosts the Go settings popup and chooses its pages from the flow type given to Prepare. An
 * Activation flow shows only the activated page; any other flow shows the deactivate, deactivated
 * and activated pages in that order. LoadTabsAsync navigates to every page at once, waits for all
 * of them, then marks the tabs loaded and shows the initial tab. Next-step messages from the first
 * two pages move CurrentIndex forward, and close requests from any of the pages close the popup,
 * which then publishes a GoActivateMvxMessage.
 */
namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate
{
    using MileFen.Core.Utils;

    using MeltaVo.Core.Code.Common.Modals;
    using MeltaVo.Core.Code.Common.TabBar.Messages;
    using MeltaVo.Core.Code.Settings.SettingsGo.Common;

    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using MeltaVo.Core.Code.Common;
    using System.Collections.Immutable;

    public class SettingsGoMainModalViewModel
        : BaseMultiPageModalViewModel, IMvxViewModel<GoSettingsPopupFlowType, string>
    {
        public static string AnalyticsComponentName = ScreenAnalytics.GoDeactivate;

        private GoSettingsPopupFlowType _goSettingsPopupFlowType;
        private readonly IMvxMessenger _messenger;

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public SettingsGoMainModalViewModel(IMvxMessenger messenger)
            : base()
        {
            _messenger = messenger;
        }

        public void Prepare(GoSettingsPopupFlowType parameter)
        {
            // LoadTabsAsync reads this value, so Prepare has to run before the tabs load.
            _goSettingsPopupFlowType = parameter;
        }

        protected override async Task LoadTabsAsync()
        {
            if(_goSettingsPopupFlowType == GoSettingsPopupFlowType.Activation)
            {
                Tabs = ImmutableList.Create(typeof(SettingsGoActivatedModalViewModel));

                var tasks = new List<Task>()
                {
                    NavigationService.Navigate<SettingsGoActivatedModalViewModel>(),
                };

                await Task.WhenAll(tasks);
            }
            else
            {
                // This order defines the indexes used in OnNextStep: 0 is deactivate, 1 is
                // deactivated and 2 is activated.
                Tabs = ImmutableList.Create(typeof(SettingsGoDeactivateModalViewModel),
                    typeof(SettingsGoDeactivatedModalViewModel),
                    typeof(SettingsGoActivatedModalViewModel));

                var tasks = new List<Task>()
                {
                    NavigationService.Navigate<SettingsGoDeactivateModalViewModel>(),
                    NavigationService.Navigate<SettingsGoDeactivatedModalViewModel>(),
                    NavigationService.Navigate<SettingsGoActivatedModalViewModel>(),
                };

                await Task.WhenAll(tasks);
            }
            
            // A fixed 100 ms pause after all page navigations finish, before TabsLoaded is set and
            // the initial tab is shown.
            await Task.Delay(TimeSpan.FromMilliseconds(100));

            TabsLoaded = true;
            await ShowInitialTab();
        }

        protected override void OnCloseParent(SubViewCloseParentMessage message)
        {
            base.OnCloseParent(message);

            if (message.Sender is SettingsGoDeactivateModalViewModel
                || message.Sender is SettingsGoDeactivatedModalViewModel
                || message.Sender is SettingsGoActivatedModalViewModel)
            {
                // Close is dispatched to the main thread and is not awaited by this handler.
                ThreadHelper.InvokeOnMainThread(async () =>
                {
                    await Close();
                });
            }
        }

        protected override void OnNextStep(SubViewNextStepMessage message)
        {
            base.OnNextStep(message);

            // Show third view when second tab is cleared
            if (message.Sender is SettingsGoDeactivatedModalViewModel)
            {
                // Index 2 exists only in the three-page flow, which is also the only flow that
                // loads the pages sending these messages.
                CurrentIndex = 2;
            }
            else if (message.Sender is SettingsGoDeactivateModalViewModel)
            {
                CurrentIndex = 1;
            }
        }

        public async Task Close()
        {
            await NavigationService.Close(this);
            // Published after the close completes, with this view model as the sender.
            _messenger.Publish(new GoActivateMvxMessage(this));
        }
    }
}
