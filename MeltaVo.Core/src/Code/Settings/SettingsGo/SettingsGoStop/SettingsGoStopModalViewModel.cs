/*
 * Runs a three-page modal built from a fixed list of page view models. Loading navigates to all
 * three pages at once, waits for them, then marks the tabs as loaded and shows the initial tab.
 * After that, messages from the pages drive the modal: a next-step message from page one or page
 * two moves CurrentIndex to the following page. A close request from any of the three pages closes
 * the whole modal.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Core.Code.Common.TabBar.Messages;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop
{
    public class SettingsGoStopModalViewModel : BaseMultiPageModalViewModel
    {
        /// <summary>
        /// nameof makes the key the literal text of the constant's own name.
        /// </summary>
        public const string StorageKeyChosenQuitReason = nameof(StorageKeyChosenQuitReason);
        
        public static string AnalyticsComponentName = MeltaVo.Core.Code.Common.ScreenAnalytics.GoQuit;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        protected override async Task LoadTabsAsync()
        {
            // Order matters: OnNextStep finds each next page by its position here, so page Two is
            // at index 1 and page Three at index 2.
            Tabs = ImmutableList.Create(
                typeof(SettingsGoStopOneModalSubviewModel),
                typeof(SettingsGoStopTwoModalSubviewModel),
                typeof(SettingsGoStopThreeModalSubviewModel)
            );

            var tasks = new List<Task>
            {
                NavigationService.Navigate<SettingsGoStopOneModalSubviewModel>(),
                NavigationService.Navigate<SettingsGoStopTwoModalSubviewModel>(),
                NavigationService.Navigate<SettingsGoStopThreeModalSubviewModel>()
            };
            await Task.WhenAll(tasks);
            await Task.Delay(100);

            // Set only after every navigation task has finished and the 100 ms delay has passed.
            TabsLoaded = true;

            await ShowInitialTab();
        }

        protected override void OnCloseParent(SubViewCloseParentMessage message)
        {
            base.OnCloseParent(message);

            if (message.Sender is SettingsGoStopOneModalSubviewModel 
                || message.Sender is SettingsGoStopTwoModalSubviewModel
                || message.Sender is SettingsGoStopThreeModalSubviewModel)
            {
                // The close is run through ThreadHelper on the main thread.
                ThreadHelper.InvokeOnMainThread(async () => { await NavigationService.Close(this); });
            }
        }

        protected override void OnNextStep(SubViewNextStepMessage message)
        {
            base.OnNextStep(message);

            // A next-step message from page three matches neither branch and leaves CurrentIndex
            // unchanged.
            if (message.Sender is SettingsGoStopOneModalSubviewModel)
                CurrentIndex = Tabs.IndexOf(typeof(SettingsGoStopTwoModalSubviewModel));
            else if (message.Sender is SettingsGoStopTwoModalSubviewModel)
                CurrentIndex = Tabs.IndexOf(typeof(SettingsGoStopThreeModalSubviewModel));
        }
    }
}
