/*
 * Shared base for view models: it resolves services lazily, saves and restores state in MvvmCross
 * bundles as plain strings or JSON, tracks screen appearance, and handles back navigation with an
 * analytics event. Tab, tab-bar and main view models track appearance elsewhere. The generic
 * subclass adds a parameterised Prepare.
 */
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Common
{
  public abstract class BaseViewModel : MvxViewModel, IMvxViewModel
  {
    #region Private Variables

    private IAnalyticsService _analyticsService;
    private IScreenTracker _screenTracker;
    private ITextService _textService;
    private ICustomNavigationService _navigationService;
    private IMvxJsonConverter _jsonConverter;
    private IAppToastService _appToastService;

    #endregion


    #region Protected Properties

    /// <summary>
    /// Each service getter resolves on first read and caches the result; if resolution yields null,
    /// it is retried on the next read.
    /// </summary>
    protected IAnalyticsService AnalyticsService
    {
      get
      {
        if (_analyticsService == null)
        {
          _analyticsService = DependencyUtils.Resolve<IAnalyticsService>();
        }
        return _analyticsService;
      }
    }

    protected IScreenTracker ScreenTracker
    {
      get
      {
        if (_screenTracker == null)
        {
          _screenTracker = DependencyUtils.Resolve<IScreenTracker>();
        }
        return _screenTracker;
      }
    }

    protected ITextService TextService
    {
      get
      {
        if (_textService == null)
        {
          _textService = DependencyUtils.Resolve<ITextService>();
        }
        return _textService;
      }
    }

    protected ICustomNavigationService NavigationService
    {
      get
      {
        if (_navigationService == null)
        {
          _navigationService = DependencyUtils.Resolve<ICustomNavigationService>();
        }
        return _navigationService;
      }
    }

    protected IMvxJsonConverter JsonConverter
    {
      get
      {
        if (_jsonConverter == null)
        {
          _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
        }
        return _jsonConverter;
      }
    }

    /// <summary>
    /// A constant shared by every subclass, separate from the per-class GetAnalyticsComponentName.
    /// </summary>
    public const string AnalyticsComponentName = "abstractbaseviewmodel";

    public abstract string GetAnalyticsComponentName();

    protected IAppToastService AppToastService
    {
      get
      {
        if (_appToastService == null)
        {
          _appToastService = DependencyUtils.Resolve<IAppToastService>();
        }

        return _appToastService;
      }
    }
    /// <summary>
    /// Strings are stored as they are, with empty ones skipped. Other values are stored as JSON,
    /// and nothing is written if no JSON converter resolves. A null bundle, null data or null value
    /// writes nothing.
    /// </summary>
    protected void SaveStateToBundle(IMvxBundle bundle, string key, object value)
    {
      if (bundle?.Data == null || value == null)
        return;

      if (value is string sValue)
      {
        if (!string.IsNullOrEmpty(sValue))
        {
          bundle.Data[key] = sValue;
        }
      }
      else if (JsonConverter != null)
      {
        bundle.Data[key] = JsonConverter.SerializeObject(value);
      }
    }

    /// <summary>
    /// The stored text is returned as is for string, parsed with NumberUtils.ParseInt for int, and
    /// read as JSON for any other type. For example, "42" with T = int gives 42. A missing key, an
    /// empty string, no converter or a null JSON result all return originalValue.
    /// </summary>
    protected T ReloadFromBundle<T>(IMvxBundle bundle, string key, T originalValue)
    {
      if (bundle?.Data == null || !bundle.Data.ContainsKey(key))
        return originalValue;

      var sValue = bundle.Data[key];
      if (!string.IsNullOrEmpty(sValue))
      {
        if (typeof(T) == typeof(string))
        {
          return (T)Convert.ChangeType(sValue, typeof(T));
        }
        else if (typeof(T) == typeof(int))
        {
          return (T)Convert.ChangeType(NumberUtils.ParseInt(sValue), typeof(T));
        }
        else if (JsonConverter != null)
        {
          var value = JsonConverter.DeserializeObject<T>(sValue);
          return value == null ? originalValue : value;
        }
      }
      return originalValue;
    }

    /// <summary>
    /// The original collection instance is kept, and only its contents are replaced on the main
    /// thread. Nothing happens if originalValue is null, the key is missing or no converter
    /// resolves.
    /// </summary>
    protected void ReloadFromBundle<T>(IMvxBundle bundle, string key, MvxObservableCollection<T> originalValue)
    {
      if (!(bundle?.Data != null && bundle.Data.ContainsKey(key) && JsonConverter != null) || (originalValue == null))
        return;

      var sValue = bundle.Data[key];
      if (!string.IsNullOrEmpty(sValue))
      {
        var restoredCollection = JsonConverter.DeserializeObject<MvxObservableCollection<T>>(sValue);
        if (restoredCollection != null)
        {
          InvokeOnMainThread(() => originalValue.ReplaceWith(restoredCollection));
        }
      }
    }

    #endregion


    #region Public Properties

    public virtual string ImageResourceBack => "arrows_chevron_left";

    public IMvxAsyncCommand BackCommand => new MvxAsyncCommand(ExecuteBackCommand);

    public virtual Color PageBackgroundColor => ColorSets.Background;

    /// <summary>
    /// True from construction until the first ViewAppeared, so subclasses can tell a fresh instance
    /// from one that is reappearing.
    /// </summary>
    public bool IsNewViewModel { get; private set; }

    #endregion


    #region Constructors

    protected BaseViewModel()
    {
      IsNewViewModel = true;
    }

    #endregion


    #region Override Methods

    public override void ViewAppeared()
    {
      base.ViewAppeared();
      IsNewViewModel = false;

      // These view models are excluded here; BaseTabViewModel reports its appearance from
      // TabAppeared instead.
      if (!(this is BaseTabViewModel
        || this is BaseTabBarViewModel
        || this is MainViewModel))
      {
        ScreenTracker?.ScreenAppeared(this);
      }
    }

    #endregion


    #region Internal Methods

    internal void SendAnalytics(string eventName, Dictionary<string, object> parameters = null)
    {
      AnalyticsService?.SendEvent(eventName, parameters);
    }

    #endregion


    #region Protected Methods

    /// <summary>
    /// The back analytics event is sent before the close is requested.
    /// </summary>
    protected virtual Task ExecuteBackCommand()
    {
      SendAnalyticsBackEvent();
      return NavigationService?.Close(this);
    }

    #endregion
    internal void SendAnalyticsBackEvent()
    {
      SendAnalytics(AnalyticsEvents.event_go_back_nav);
    }
  }

  /// <summary>
  /// The navigation parameter is delivered through Prepare, which every subclass must implement.
  /// </summary>
  public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter>
  {
    public abstract void Prepare(TParameter parameter);
  }
}
