/*
 * Base view model for a tab bar whose tabs are a list of view model types, keeping CurrentIndex in
 * step with the page the navigation service shows. Setting CurrentIndex asks for a page
 * presentation change, and presentation changes made elsewhere flow back through
 * OnDidChangePresentation into CurrentIndex. While a Show navigation to a non-tab view model is
 * under way, index changes are blocked until DidNavigate. Saving state records the current tab
 * type, and after a restore the page change waits for ViewAppeared. Subclasses fill Tabs in
 * LoadTabsAsync.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.TabBar.Messages;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.TabBar
{
  [ForceViewModelBackCommand]
  public abstract class BaseTabBarViewModel : BaseViewModel
  {
    #region Fields

    /// <summary>
    /// Set by OnWillNavigate for a Show of a non-tab view model; while it is true the CurrentIndex
    /// setter ignores every value.
    /// </summary>
    private bool _blockPresentationChanges;
    /// <summary>
    /// Keeps ViewAppeared from attaching the WillNavigate and DidNavigate handlers again before
    /// ViewDisappeared removes them.
    /// </summary>
    private bool _listeningToNavigationEvents;
    /// <summary>
    /// True from ReloadFromBundle until the next ViewAppeared; while it is true
    /// NavigateToCurrentIndex does nothing.
    /// </summary>
    private bool _isRestored;

    private MvxSubscriptionToken _closeToken;
    private MvxSubscriptionToken _nextStepToken;
    /// <summary>
    /// Tab type to show first; SaveStateToBundle overwrites it with the current tab, and
    /// ShowInitialTab looks it up in Tabs.
    /// </summary>
    protected Type InitialTabType;

    #endregion

    #region Properties

    private IMvxMessenger _messenger;

    protected IMvxMessenger Messenger
    {
      get
      {
        _messenger ??= DependencyUtils.Resolve<IMvxMessenger>();

        return _messenger;
      }
    }


    private bool _tabsLoaded = false;

    public bool TabsLoaded
    {
      get => _tabsLoaded;
      protected set
      {
        if (_tabsLoaded == value)
        {
          return;
        }

        _tabsLoaded = value;
        RaisePropertyChanged(() => TabsLoaded);
      }
    }

    private ImmutableList<Type> _tabs;

    /// <summary>
    /// Setting Tabs also sets ItemCount to its count, or to 0 for null, so bindings on ItemCount
    /// follow the list.
    /// </summary>
    public ImmutableList<Type> Tabs
    {
      get => _tabs;
      protected set
      {
        _tabs = value;
        if (_tabs == null)
        {
          ItemCount = 0;
        }
        else
        {
          ItemCount = _tabs.Count;
        }
      }
    }

    private int _itemCount;

    public virtual int ItemCount
    {
      get => _itemCount;
      protected set
      {
        if (_itemCount == value)
        {
          return;
        }

        _itemCount = value;
        RaisePropertyChanged(() => ItemCount);
      }
    }

    private int _currentIndex;

    public virtual int CurrentIndex
    {
      get => _currentIndex;
      set
      {
        // A value is ignored when unchanged, while changes are blocked, before tabs are loaded, or
        // when it points past Tabs or at a type that is not an MvxViewModel subclass; with three
        // tabs, setting 5 gets null from ElementAtOrDefault and the index stays put.
        if (_currentIndex == value || _blockPresentationChanges) return;
        if (TabsLoaded == false) return;

        Type? viewModelType = Tabs?.ElementAtOrDefault(value);
        if (viewModelType == null || !viewModelType.IsSubclassOf(typeof(MvxViewModel)))
        {
          return;
        }

        _currentIndex = value;
        RaisePropertyChanged(() => CurrentIndex);

        NavigateToCurrentIndex();
      }
    }


    /// <summary>
    /// Each read builds a new command around LoadTabsAsync.
    /// </summary>
    public IMvxAsyncCommand LoadTabsCommand => new MvxAsyncCommand(LoadTabsAsync);
    #endregion

    #region Abstract Methods
    protected abstract Task LoadTabsAsync();

    #endregion
    #region Public Methods

    public override void ViewCreated()
    {
      base.ViewCreated();
      NavigationService.DidChangePresentation += OnDidChangePresentation;
      _closeToken = Messenger.Subscribe<SubViewCloseParentMessage>(OnCloseParent);
      _nextStepToken = Messenger.Subscribe<SubViewNextStepMessage>(OnNextStep);
    }

    public override void ViewAppeared()
    {
      base.ViewAppeared();

      _blockPresentationChanges = false;

      // If this tab bar view model was restored, we need to change the page to the
      // correct tab.

      if (_isRestored)
      {
        // The flag is cleared first because NavigateToCurrentIndex returns early while it is set.
        _isRestored = false;
        NavigateToCurrentIndex();
      }

      _isRestored = false;

      if (NavigationService != null && !_listeningToNavigationEvents)
      {
        _listeningToNavigationEvents = true;

        NavigationService.WillNavigate += OnWillNavigate;
        NavigationService.DidNavigate += OnDidNavigate;
      }
    }

    public override void ViewDisappeared()
    {
      base.ViewDisappeared();

      _blockPresentationChanges = false;

      if (NavigationService != null)
      {
        _listeningToNavigationEvents = false;
        NavigationService.WillNavigate -= OnWillNavigate;
        NavigationService.DidNavigate -= OnDidNavigate;
      }
    }

    public override void ViewDestroy(bool viewFinishing = true)
    {
      // Handlers and messenger subscriptions are released only when the view is finishing;
      // otherwise they are kept.
      if (viewFinishing)
      {
        if (NavigationService != null)
        {
          NavigationService.DidChangePresentation -= OnDidChangePresentation;
        }

        if (Messenger == null)
        {
          return;
        }

        if (_closeToken != null)
        {
          Messenger.Unsubscribe<SubViewCloseParentMessage>(_closeToken);
          _closeToken?.Dispose();
          _closeToken = null;
        }

        if (_nextStepToken != null)
        {
          Messenger.Unsubscribe<SubViewNextStepMessage>(_nextStepToken);
          _nextStepToken?.Dispose();
          _nextStepToken = null;
        }
      }

      base.ViewDestroy(viewFinishing);
    }

    #endregion

    #region Protected Methods

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
      base.SaveStateToBundle(bundle);

      // Only an index inside Tabs updates InitialTabType, so reloading from the bundle returns to
      // the tab that was showing.
      if (Tabs != null && CurrentIndex <= Tabs.Count - 1)
      {
        InitialTabType = Tabs[CurrentIndex];
      }

      SaveStateToBundle(bundle, nameof(InitialTabType), InitialTabType);
      SaveStateToBundle(bundle, nameof(Tabs), Tabs);
      SaveStateToBundle(bundle, nameof(TabsLoaded), TabsLoaded);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
      base.ReloadFromBundle(state);

      // Marks the restore so the page change waits for ViewAppeared; assigning Tabs here also
      // updates ItemCount.
      _isRestored = true;

      InitialTabType = this.ReloadFromBundle(state, nameof(InitialTabType), InitialTabType);
      Tabs = this.ReloadFromBundle<ImmutableList<Type>>(state, nameof(Tabs), Tabs);
      TabsLoaded = this.ReloadFromBundle(state, nameof(TabsLoaded), TabsLoaded);
    }

    protected virtual async Task ShowInitialTab()
    {
      if (Tabs == null || Tabs.Count == 0)
      {
        return;
      }

      if (InitialTabType != null)
      {
        // A type that is no longer in Tabs falls back to the first tab.
        int newCurrentIndex = Tabs.IndexOf(InitialTabType);
        if (newCurrentIndex < 0)
        {
          newCurrentIndex = 0;
        }

        // A different index goes through the setter, which navigates on its own.
        if (newCurrentIndex != CurrentIndex)
        {
          CurrentIndex = newCurrentIndex;
        }
        else
        {
          // if the currentIndex is 0 (which is the default value), then CurrentIndex is not actually changed
          // so the view is not changed.
          await NavigationService.ChangePresentation(new MvxPagePresentationHint(Tabs[CurrentIndex]));
        }
      }
    }

    /// <summary>
    /// Empty hook, called for each SubViewCloseParentMessage received after ViewCreated; subclasses
    /// override it.
    /// </summary>
    protected virtual void OnCloseParent(SubViewCloseParentMessage message)
    {
    }

    /// <summary>
    /// Empty hook for each SubViewNextStepMessage received after ViewCreated.
    /// </summary>
    protected virtual void OnNextStep(SubViewNextStepMessage message)
    {
    }
    #endregion

    #region Private Methods

    private void NavigateToCurrentIndex()
    {
      if (_isRestored) { return; }


      // The presentation change runs on the main thread and reads the backing field, so it shows
      // the index just stored.
      ThreadHelper.InvokeOnMainThread(async () => { await NavigationService.ChangePresentation(new MvxPagePresentationHint(Tabs[_currentIndex])); });
    }

    private void OnDidChangePresentation(object sender, ChangePresentationEventArgs e)
    {
      if (e == null)
      {
        // event wasn't populated properly - don't try to use it.
        return;
      }

      // if we didn't cause this to trigger - that means that we need to update the value here
      if (e.Hint is MvxPagePresentationHint pagePresentationHint)
      {
        if (pagePresentationHint.ViewModel == null || Tabs == null)
        {
          return;
        }

        // Hints for types outside Tabs, or for the tab already current, are ignored; the setter's
        // own presentation request raises this event again with an equal index, which stops there.
        int newCurrentIndex = Tabs.IndexOf(pagePresentationHint.ViewModel);
        if (newCurrentIndex == -1 || newCurrentIndex == CurrentIndex)
        {
          return;
        }

        CurrentIndex = newCurrentIndex;
      }
    }

    private void OnWillNavigate(object sender, IMvxNavigateEventArgs e)
    {
      Type viewModelType = e.ViewModel.GetType();
      // Only Show navigations can set the block; other modes leave the flag as it is.
      if (e.Mode != NavigationMode.Show)
      {
        return;
      }

      if (GetType() == viewModelType)
        return;

      // if we're navigating to one of our tabs, don't block anything from happening.
      // however, if we're navigating to some other view model, then block the Presentation to the next tab
      var isTab = Tabs?.Contains(viewModelType) ?? true;

      // With Tabs null the target counts as a tab, so nothing is blocked.
      if (!isTab)
      {
        _blockPresentationChanges = true;
      }
    }

    private void OnDidNavigate(object sender, IMvxNavigateEventArgs e)
    {
      // Any completed navigation lifts the block.
      _blockPresentationChanges = false;
    }
    #endregion
  }
}
