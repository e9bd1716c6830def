/*
 * Hosts the vacancy sub-pages as tabs. It opens two tab view models for the YACHT operating
 * company and three otherwise, waits for all of them, then shows the initial tab. The initial tab
 * comes either from the Prepare parameter or from a VacanciesTabBarNavigateMessage received while
 * another screen was on top; the message is applied on the next ViewAppeared once the tabs are
 * loaded. It also drives the main view model through messages: the screen title, the divider when
 * the tab bar is visible, and a filter icon on the second right button for the first tab only.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Vacancies.VacanciesTabBar;

public class VacanciesTabBarSubViewModel : BaseTabBarViewModel, IMvxViewModel<VacancyTabsNavigationParameter>
{
    private readonly IMvxMessenger _messenger;
    private MvxSubscriptionToken _navigateMessageSubscriptionToken;
    /// <summary>
    /// Set by HandleNavigateMessage and consumed, then cleared, in the next ViewAppeared.
    /// </summary>
    private bool _shouldNavigateToInitialTab = false;
    /// <summary>
    /// True from ReloadFromBundle until the end of the next ViewAppeared; while it is set, the
    /// IsTabBarHidden setter does not publish the divider message.
    /// </summary>
    private bool _restored;
    private bool _isTabBarHidden;

    public static string AnalyticsComponentName => ScreenAnalytics.TabbarVacancies;

    private string _headerTitle => TextService.Format(Messages.Messages.vacancies_tabbar_screentitle,
        TextType.Title);

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    public string SearchAllJobsTabButtonText => TextService.Format(Messages.Messages.vacancies_resultpage_tab_title,
        TextType.Title);

    public string PersonalizedVacanciesTabButtonText => TextService.Format(Messages.Messages.vacancies_personalized_tab_title,
        TextType.Title);

    public string MyApplicationsTabButtonText => TextService.Format(Messages.Messages.vacancies_myapplications_tab_title,
        TextType.Title);

    public bool IsTabBarHidden
    {
        get => _isTabBarHidden;
        set
        {
            _isTabBarHidden = value;
            if (!IsTabBarHidden && !_restored)
            {
                _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
            }

            RaisePropertyChanged(() => IsTabBarHidden);
        }
    }

    public override int ItemCount
    {
        get => base.ItemCount;
        protected set
        {
            base.ItemCount = value;
            // Fewer than two tabs hides the bar. For example, an ItemCount of 1 hides it, while 2
            // or 3 shows it.
            IsTabBarHidden = value < 2;
        }
    }

    public override int CurrentIndex
    {
        get => base.CurrentIndex;
        set
        {
            base.CurrentIndex = value;

            // Index 0 gets the filter icon; any other index publishes an empty resource name.
            if (CurrentIndex == 0)
            {
                _messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_filter"));
            }
            else
            {
                _messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, ""));
            }
        }
    }

    public VacanciesTabBarSubViewModel(IMvxMessenger messenger)
    {
        _messenger = messenger;
    }

    public void Prepare(VacancyTabsNavigationParameter parameter)
    {
        // A null parameter or a null Type leaves InitialTabType at the base default.
        if (parameter != null && parameter.Type != null)
        {
            InitialTabType = parameter.Type;
        }
    }

    public override void ViewCreated()
    {
        base.ViewCreated();

        // The check keeps repeated ViewCreated calls from subscribing twice, and storing the token
        // keeps the messenger subscription alive.
        if (_navigateMessageSubscriptionToken == null)
        {
            _navigateMessageSubscriptionToken = _messenger?.Subscribe<VacanciesTabBarNavigateMessage>(HandleNavigateMessage);
        }
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);
        _restored = true;
    }

    public override void ViewAppearing()
    {
        base.ViewAppearing();

        if (!IsTabBarHidden)
        {
            _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
        }
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();

        // If the tabs are not loaded yet, the flag stays set and LoadTabsAsync shows the updated
        // InitialTabType itself.
        if (_shouldNavigateToInitialTab && TabsLoaded)
        {
            _shouldNavigateToInitialTab = false;
            MileFen.Core.Utils.ThreadHelper.InvokeOnMainThread(async () => { await ShowInitialTab(); });
        }

        if (!IsTabBarHidden)
        {
            _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
        }

        _messenger?.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));

        // Assigning the index to itself reruns the setter, which republishes the right-button
        // resource for the current tab when the screen returns.
        CurrentIndex = CurrentIndex;
        _restored = false;
    }

    public override void ViewDestroy(bool viewFinishing = true)
    {
        base.ViewDestroy(viewFinishing);

        // The subscription is removed only when the view is finishing, so a destroy that is not
        // final keeps receiving navigate messages.
        if (viewFinishing && _navigateMessageSubscriptionToken != null)
        {
            _messenger?.Unsubscribe<VacanciesTabBarNavigateMessage>(_navigateMessageSubscriptionToken);
            _navigateMessageSubscriptionToken?.Dispose();
            _navigateMessageSubscriptionToken = null;
        }
    }

    protected override async Task LoadTabsAsync()
    {
        // The sub-page navigations are started together and awaited as a group with WhenAll.
        var tasks = new List<Task>
        {
            NavigationService.Navigate<VacanciesResultSubViewModel>(),
            NavigationService.Navigate<VacanciesPersonalizedSubViewModel>()
        };

        if (CompanyUtils.Current == OperationCompany.YACHT)
        {
            Tabs = ImmutableList.Create(typeof(VacanciesResultSubViewModel), typeof(VacanciesPersonalizedSubViewModel));
        }
        else
        {
            Tabs = ImmutableList.Create(typeof(VacanciesResultSubViewModel), typeof(VacanciesPersonalizedSubViewModel),
                typeof(VacanciesMyApplicationsSubViewModel));

            tasks.Add(NavigationService.Navigate<VacanciesMyApplicationsSubViewModel>());
        }

        await Task.WhenAll(tasks);

        // Give the UI thread a moment to process the added fragments
        await Task.Delay(100);

        // TabsLoaded is set before showing the initial tab, so later navigate messages can be
        // applied directly in ViewAppeared.
        TabsLoaded = true;

        await ShowInitialTab();
    }

    private void HandleNavigateMessage(VacanciesTabBarNavigateMessage message)
    {
        if (message != null)
        {
            // The handler only records the target tab; the switch happens in the next
            // ViewAppeared.
            _shouldNavigateToInitialTab = true;
            InitialTabType = message.NavigateToType;
        }
    }
}
