/*
 * A generic base for finance list screens that holds loading, refresh, message, filter and item
 * state as bindable properties and keeps it across MvvmCross state saves. Subclasses supply the
 * actual fetch through LoadFinanceData and the in-progress text through RetreivingDataText.
 * InitialLoadCommand and ReloadDataAsync both go through DoLoadFinanceData, which awaits the
 * subclass load and only then marks LoadedDataOnce. The ShowMessage, IsLoading and HasItemsToShow
 * setters also raise matching C# events for listeners that do not bind. The IsRefreshing setter
 * rewrites RefreshStateText, whose value in turn depends on IsFiltered and FilterText.
 */
using MvvmCross.IoC;
using MeltaVo.Core.Base;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events;
using MeltaVo.Core.Utils;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels
{
    /// <summary>
    /// TFinanceType is the element type of FinanceItems and must survive a JSON round trip through
    /// IMvxJsonConverter for state restore to work.
    /// </summary>
    public abstract class FinanceInformationPresentingSubViewModel<TFinanceType> : BaseSubViewModel
    {
        #region translation keys

        private const string TranslationKeyPullToRefresh = "finance.pulltorefresh.text";
        private const string TranslationKeyLastRefresh = "finance.lastrefreshed.text";
        private const string TranslationKeyRefreshAgain = "finance.refresh.again.text";

        #endregion

        #region event arguments

        /// <summary>
        /// These events fire on every assignment of their property, even when the new value equals
        /// the old one, because the setters do no equality check.
        /// </summary>
        public event EventHandler<FinanceLoadingStateChangedEventArgs> OnLoadingStateChanged;

        private void RaiseLoadingStateChanged(bool isLoading)
        {
            OnLoadingStateChanged?.Invoke(this, new FinanceLoadingStateChangedEventArgs(isLoading));
        }

        public event EventHandler<FinanceMessageVisibilityShouldChangeEventArgs> OnMessageVisibilityShouldChange;

        private void RaiseMessageVisibilityShouldChange(bool shouldShowMessage)
        {
            OnMessageVisibilityShouldChange?.Invoke(this, new FinanceMessageVisibilityShouldChangeEventArgs(shouldShowMessage));
        }

        public event EventHandler<FinanceDataAvailablityChangedEventArgs> OnDataAvailabilityChanged;

        private void RaiseDataAvailabilityChanged(bool dataAvailable)
        {
            OnDataAvailabilityChanged?.Invoke(this, new FinanceDataAvailablityChangedEventArgs(dataAvailable));
        }

        #endregion

        #region storage keys

        private const string KeyLoadedDataOnceBool = "LoadedDataOnce";
        private const string KeyShowMessageBool = "ShowMessage";
        private const string KeyIsRefreshingBool = "IsRefreshing";
        private const string KeyIsLoadingBool = "IsLoading";
        private const string KeyHasItemsToShowBool = "HasItemsToShow";
        private const string KeyFeedbackMessage = "FeedbackMessage";
        private const string KeyLastRefreshedText = "LastRefreshedText";
        private const string KeyRefreshStateText = "RefreshStateText";
        private const string KeyIsFilteredBool = "IsFiltered";
        private const string KeyFilteredForText = "FilteredForText";
        private const string KeyLastStatusEnumValue = "LastStatusEnumValue";
        private const string KeyItems = "FinanceItems";

        #endregion

        #region other

        protected readonly string RefreshedTimeLongFormat = "d MMM, HH:mm";
        protected readonly string TranslationKeyGeneralConnectionError = "finance.connection.warning";
        private ServiceStatus mLastStatus;

        private bool mLoadedDataOnce = false;
        private bool mShowMessage = false;
        private bool mIsRefreshing = false;
        private bool mIsLoading = false;
        private bool mHasItemsToShow = false;
        private string mFeedbackMessage = string.Empty;
        private string mLastRefreshedText = string.Empty;
        private string mRefreshStateText = string.Empty;
        private bool mIsFiltered = false;
        private string mFilteredForText = string.Empty;

        #endregion

        [MvxInject]
        public IFinanceService FinanceService { get; set; }

        /// <summary>
        /// Uses Add on the bundle dictionary, so the bundle must not already hold any of these keys
        /// or the call throws. Booleans and the status enum are stored through ToString, and the
        /// items are serialized from the backing field, so the getter's lazy empty list is not
        /// created here.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Data.Add(KeyLoadedDataOnceBool, mLoadedDataOnce.ToString());
            bundle.Data.Add(KeyShowMessageBool, mShowMessage.ToString());
            bundle.Data.Add(KeyIsRefreshingBool, mIsRefreshing.ToString());
            bundle.Data.Add(KeyIsLoadingBool, mIsLoading.ToString());
            bundle.Data.Add(KeyHasItemsToShowBool, mHasItemsToShow.ToString());
            bundle.Data.Add(KeyFeedbackMessage, mFeedbackMessage);
            bundle.Data.Add(KeyLastRefreshedText, mLastRefreshedText);
            bundle.Data.Add(KeyRefreshStateText, mRefreshStateText);
            bundle.Data.Add(KeyIsFilteredBool, mIsFiltered.ToString());
            bundle.Data.Add(KeyFilteredForText, mFilteredForText);
            bundle.Data.Add(KeyLastStatusEnumValue, mLastStatus.ToString());
            bundle.Data.Add(KeyItems, DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(mItems));
            base.SaveStateToBundle(bundle);
        }

        /// <summary>
        /// Each key is optional: a missing key leaves the current field value in place. Fields are
        /// written directly rather than through the property setters, so restoring raises no
        /// PropertyChanged and none of the loading, message or availability events.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            if(state.Data.ContainsKey(KeyLoadedDataOnceBool))
            {
                mLoadedDataOnce = BooleanUtils.ParseBool(state.Data[KeyLoadedDataOnceBool]);
            }
            if (state.Data.ContainsKey(KeyShowMessageBool))
            {
                mShowMessage = BooleanUtils.ParseBool(state.Data[KeyShowMessageBool]);
            }
            if (state.Data.ContainsKey(KeyIsRefreshingBool))
            {
                mIsRefreshing = BooleanUtils.ParseBool(state.Data[KeyIsRefreshingBool]);
            }
            if (state.Data.ContainsKey(KeyIsLoadingBool))
            {
                mIsLoading = BooleanUtils.ParseBool(state.Data[KeyIsLoadingBool]);
            }
            if (state.Data.ContainsKey(KeyHasItemsToShowBool))
            {
                mHasItemsToShow = BooleanUtils.ParseBool(state.Data[KeyHasItemsToShowBool]);
            }
            if (state.Data.ContainsKey(KeyFeedbackMessage))
            {
                mFeedbackMessage = state.Data[KeyFeedbackMessage];
            }
            if (state.Data.ContainsKey(KeyLastRefreshedText))
            {
                mLastRefreshedText = state.Data[KeyLastRefreshedText];
            }
            if (state.Data.ContainsKey(KeyRefreshStateText))
            {
                mRefreshStateText = state.Data[KeyRefreshStateText];
            }
            if (state.Data.ContainsKey(KeyIsFilteredBool))
            {
                mIsFiltered = BooleanUtils.ParseBool(state.Data[KeyIsFilteredBool]);
            }
            if (state.Data.ContainsKey(KeyFilteredForText))
            {
                mFilteredForText = state.Data[KeyFilteredForText];
            }
            if (state.Data.ContainsKey(KeyLastStatusEnumValue))
            {
                mLastStatus = EnumerableUtils.ParseEnum<ServiceStatus>(state.Data[KeyLastStatusEnumValue]);
            }
            if (state.Data.ContainsKey(KeyItems))
            {
                // The deserialized list replaces the backing field outright. If it comes back
                // null, the FinanceItems getter will create an empty list on its next read.
                mItems = DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<List<TFinanceType>>(state.Data[KeyItems]);
            }
            base.ReloadFromBundle(state);
        }

        #region public props

        /// <summary>
        /// The command is created lazily on first access. It passes true for the inline loading
        /// message only while no load has completed yet. After DoLoadFinanceData has set
        /// LoadedDataOnce, later invocations pass false.
        /// </summary>
        public IMvxCommand InitialLoadCommand => mInitialLoadCommand ?? (mInitialLoadCommand = new MvxCommand(async () => await DoLoadFirstFinanceData(!LoadedDataOnce)));
        private MvxCommand mInitialLoadCommand;

        private List<TFinanceType> mItems;
        public List<TFinanceType> FinanceItems
        {
            // The getter never returns null, because it creates and keeps an empty list on the
            // first read of an unset field.
            get => mItems ?? (mItems = new List<TFinanceType>());
            set
            {
                mItems = value;
                RaisePropertyChanged(() => FinanceItems);
            }
        }

        public ServiceStatus LastServiceStatus
        {
            get => mLastStatus;
            set
            {
                mLastStatus = value;
                RaisePropertyChanged(() => LastServiceStatus);
            }
        }

        public bool ShowMessage
        {
            get => mShowMessage;
            set
            {
                mShowMessage = value;
                RaisePropertyChanged(() => ShowMessage);
                RaiseMessageVisibilityShouldChange(value);
            }
        }

        public bool IsRefreshing
        {
            get => mIsRefreshing;
            set
            {
                mIsRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
                // Toggling IsRefreshing swaps the text between the subclass's retrieving text and
                // the pull-to-refresh translation. While IsFiltered is true, the RefreshStateText
                // setter discards this value.
                RefreshStateText = value ? RetreivingDataText : Text.Get(TranslationKeyPullToRefresh);
            }
        }

        public bool IsLoading
        {
            get => mIsLoading;
            set
            {
                mIsLoading = value;
                RaisePropertyChanged(() => IsLoading);
                RaiseLoadingStateChanged(value);
            }
        }

        public bool HasItemsToShow
        {
            get => mHasItemsToShow;
            protected set
            {
                mHasItemsToShow = value;
                RaisePropertyChanged(() => HasItemsToShow);
                RaiseDataAvailabilityChanged(value);
            }
        }

        public bool LoadedDataOnce
        {
            get => mLoadedDataOnce;
            private set
            {
                mLoadedDataOnce = value;
                RaisePropertyChanged(() => LoadedDataOnce);
            }
        }

        public string FilterText
        {
            get => mFilteredForText;
            protected set
            {
                mFilteredForText = value;
                RaisePropertyChanged(() => FilterText);
            }
        }

        public string FeedbackMessage
        {
            get => mFeedbackMessage;
            set
            {
                mFeedbackMessage = value;
                RaisePropertyChanged(() => FeedbackMessage);
            }
        }

        public string LastRefreshedText
        {
            get => mLastRefreshedText;
            protected set
            {
                mLastRefreshedText = value;
                RaisePropertyChanged(() => LastRefreshedText);
            }
        }

        public bool IsFiltered
        {
            get => mIsFiltered;
            protected set
            {
                mIsFiltered = value;
                RaisePropertyChanged(() => IsFiltered);
            }
        }

        /// <summary>
        /// While filtered, the text is recomputed on every read by passing FilterText to Text.Get
        /// as a translation key. Otherwise the stored text is returned, with the pull-to-refresh
        /// translation as the fallback when it is empty. The getter writes the field, so a later
        /// SaveStateToBundle stores whatever was last read.
        /// </summary>
        public string RefreshStateText
        {
            get
            {
                if (IsFiltered)
                {
                    mRefreshStateText = Text.Get(FilterText);
                }
                else
                {
                    if (string.IsNullOrEmpty(mRefreshStateText))
                    {
                        mRefreshStateText = Text.Get(TranslationKeyPullToRefresh);
                    }
                }

                return mRefreshStateText;
            }
            // The incoming value is stored only when not filtered. PropertyChanged is raised in
            // both cases.
            set
            {
                if (IsFiltered)
                {
                    mRefreshStateText = Text.Get(FilterText);
                }
                else
                {
                    mRefreshStateText = value;
                }

                RaisePropertyChanged(() => RefreshStateText);
            }
        }

        public string RefreshAgainText => Text.Get(TranslationKeyRefreshAgain);

        #endregion

        #region abstract / virtual functions

        /// <summary>
        /// Implementations drive the loading, refreshing, message and item properties.
        /// DoLoadFinanceData sets LoadedDataOnce once the returned task completes.
        /// </summary>
        protected abstract Task LoadFinanceData(bool showInlineLoadingMessage);

        protected abstract string RetreivingDataText { get; }

        #endregion

        #region refreshing

        /// <summary>
        /// Formats the current local time with the pattern "d MMM, HH:mm" in the culture of the
        /// current language code. For example, 3 March at 14:05 under an English culture gives the
        /// last-refresh translation followed by "3 Mar, 14:05". The month abbreviation follows that
        /// culture.
        /// </summary>
        protected void UpdateRefreshedTime()
        {
            CultureInfo cultureInfo = new CultureInfo(LanguageService.CurrentLanguageCode());
            LastRefreshedText = $"{Text.Get(TranslationKeyLastRefresh)} {DateTime.Now.ToString(RefreshedTimeLongFormat, cultureInfo)}";
        }

        /// <summary>
        /// Reloads always pass false, so a reload never asks for the inline loading message.
        /// </summary>
        protected override async Task ReloadDataAsync()
        {
            await DoLoadFinanceData(false);
        }

        #endregion

        #region loading

        private async Task DoLoadFirstFinanceData(bool showInlineLoadingMessage)
        {
            await DoLoadFinanceData(showInlineLoadingMessage);
        }

        private async Task DoLoadFinanceData(bool showInlineLoadingMessage)
        {
            await LoadFinanceData(showInlineLoadingMessage);

            // This line is reached only after the awaited load completes. If LoadFinanceData
            // throws, LoadedDataOnce keeps its previous value and the next InitialLoadCommand
            // still passes true when nothing has loaded yet.
            LoadedDataOnce = true;
        }

        #endregion
    }
}
