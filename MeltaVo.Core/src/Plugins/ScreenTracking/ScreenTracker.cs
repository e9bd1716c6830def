using MvvmCross.ViewModels;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.ViewModels;

namespace MeltaVo.Core.Plugins.ScreenTracking
{
    using BaseViewModel = MeltaVo.Core.Code.Common.BaseViewModel;
    using BaseTabViewModel = MeltaVo.Core.Code.Common.BaseTabViewModel;

    /// <summary>
    /// Keeps the analytics component names of what is on screen: the screen, the tab or wizard page
    /// shown in it (the sub view model) and a modal on top of it. A view model whose type name
    /// contains "Modal" counts as a modal; tabs, legacy sub view models and the screens shown inside
    /// the main screen (named ...SubViewModel, e.g. Home) count as sub view models.
    /// The platform decides what the top view model is (TryGetCurrentViewModel); without one, the
    /// view model that appeared last is used.
    /// </summary>
    public abstract class ScreenTracker : IScreenTracker
    {
        private readonly object _lock = new object();
        private string _screenName;
        private string _subName;
        private string _modalName;
        private string _previousScreenName;
        private string _previousMostDetailedName;
        private IMvxViewModel _lastViewModel;

        public event EventHandler ScreenChanged;

        /// <summary>
        /// Whether a modal is forgotten as soon as it reports that it disappeared; otherwise it is
        /// forgotten when the next screen appears.
        /// </summary>
        protected virtual bool ShouldClearModalWhenDisappearing => true;

        public void ScreenAppeared(AbstractBaseViewModel viewModel)
        {
            Appeared(viewModel, viewModel?.GetAnalyticsComponentName());
        }

        public void ScreenAppeared(BaseViewModel viewModel)
        {
            Appeared(viewModel, viewModel?.GetAnalyticsComponentName());
        }

        public void ModalDisappeared()
        {
            if (!ShouldClearModalWhenDisappearing)
            {
                return;
            }

            Change(() => _modalName = null);
        }

        public void WizardPageAppeared(AbstractBaseViewModel wizardViewModel, AbstractBaseViewModel wizardSubViewModel)
        {
            var wizardName = wizardViewModel?.GetAnalyticsComponentName();
            var pageName = wizardSubViewModel?.GetAnalyticsComponentName();
            Change(() =>
            {
                SetScreen(wizardName);
                _subName = pageName;
            });
        }

        public string CurrentViewModelAnalyticsComponentName()
        {
            lock (_lock)
            {
                return _modalName ?? _screenName;
            }
        }

        public string CurrentSubViewModelAnalyticsComponentName()
        {
            lock (_lock)
            {
                return _subName;
            }
        }

        public string CurrentMostDetailedViewModelAnalyticsComponentName(bool ignoreModalViewModels = false)
        {
            lock (_lock)
            {
                return MostDetailed(ignoreModalViewModels);
            }
        }

        public string CurrentMostDetailedSubViewModelAnalyticsComponentName()
        {
            lock (_lock)
            {
                return _subName ?? MostDetailed(false);
            }
        }

        public string PreviousViewModelAnalyticsComponentName()
        {
            lock (_lock)
            {
                return _previousScreenName;
            }
        }

        public string PreviousMostDetailedViewModelAnalyticsComponentName()
        {
            lock (_lock)
            {
                return _previousMostDetailedName;
            }
        }

        public bool IsSubViewModel(Type viewModel)
        {
            return viewModel != null
                && (typeof(BaseTabViewModel).IsAssignableFrom(viewModel) || typeof(BaseSubViewModel).IsAssignableFrom(viewModel) || viewModel.Name.EndsWith("SubViewModel"));
        }

        public void ClearCurrentAnalyticsComponentName()
        {
            Change(() =>
            {
                _screenName = null;
                _subName = null;
                _modalName = null;
            });
        }

        public virtual IMvxViewModel TryGetCurrentViewModel()
        {
            lock (_lock)
            {
                return _lastViewModel;
            }
        }

        public virtual string GetCurrentClassName()
        {
            return TryGetCurrentViewModel()?.GetType().Name ?? string.Empty;
        }

        /// <summary>
        /// True while the pincode screen (legacy PincodeLoginViewModel or the current UnlockViewModel)
        /// is the one on top.
        /// </summary>
        public Task<bool> IsPincodeView()
        {
            var current = TryGetCurrentViewModel();
            return Task.FromResult(current is ViewModels.Pincode.PincodeLoginViewModel || current is Code.Unlock.UnlockViewModel);
        }

        private void Appeared(IMvxViewModel viewModel, string name)
        {
            if (viewModel == null)
            {
                return;
            }

            var type = viewModel.GetType();
            Change(() =>
            {
                _lastViewModel = viewModel;
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }

                if (type.Name.Contains("Modal"))
                {
                    _modalName = name;
                }
                else if (IsSubViewModel(type))
                {
                    _subName = name;
                }
                else
                {
                    SetScreen(name);
                    _subName = null;
                    _modalName = null;
                }
            });
        }

        private void SetScreen(string name)
        {
            if (_screenName != name)
            {
                _previousScreenName = _screenName;
                _screenName = name;
            }
        }

        private string MostDetailed(bool ignoreModalViewModels)
        {
            if (!ignoreModalViewModels && _modalName != null)
            {
                return _modalName;
            }

            return _subName ?? _screenName;
        }

        /// <summary>
        /// Applies a change and raises ScreenChanged when the most detailed name changed.
        /// </summary>
        private void Change(Action change)
        {
            bool changed;
            lock (_lock)
            {
                var before = MostDetailed(false);
                change();
                var after = MostDetailed(false);
                changed = before != after;
                if (changed)
                {
                    _previousMostDetailedName = before;
                }
            }

            if (changed)
            {
                ScreenChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
