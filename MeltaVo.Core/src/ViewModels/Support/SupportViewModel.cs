/*
 * Presents the support conversation screen by delegating the conversation itself to a lazily
 * created SupportItemLifecycleHandler and relaying its changes to the view. The handler receives
 * callbacks for opening a URL, placing a phone call and running code on the main thread. Its
 * update events become property-change notifications for Buttons, ConversationItems and
 * IsLoaderVisible, and its new-item event becomes MessageAdded. Prepare may supply a starting
 * reply, which LoadInitialData hands to the handler. Subscriptions are made on view creation and
 * on each return to visibility and are removed when the view is destroyed. A flag remembers when
 * the user left for a URL or a call, so the handler can react on return.
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Messages;
using System.Threading.Tasks;
using System.ComponentModel;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using System.Collections.Immutable;

namespace MeltaVo.Core.ViewModels.Support
{
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class SupportViewModel : BaseViewModel, IMvxViewModel<string>
    {
        private bool _navigatedFromAction = false;
        private SupportItemLifecycleHandler _lifecycleHandler;
        private SupportUserReply _startSupportUserReply;
        private bool _isLoaderVisible;

        /// <summary>
        /// Created on first access, so every member that reads it gets a handler without an
        /// explicit setup step.
        /// </summary>
        protected SupportItemLifecycleHandler LifeCycleHandler
        {
            get
            {
                if (_lifecycleHandler == null)
                {
                    // The phone callback returns the success of the call attempt to the handler;
                    // NavigateToUrl itself moves URL opening onto the main thread.
                    _lifecycleHandler = new SupportItemLifecycleHandler(action => NavigateToUrl(action), phoneNumber => TryCallAction(phoneNumber), action => InvokeActionOnMainThread(action));
                }
                return _lifecycleHandler;
            }
        }

        public static string AnalyticsComponentName { get => ScreenAnalytics.Support; }
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override string ScreenTitle
        {
            get
            {
                return Text.Format(Messages.Messages.support_title, TextType.Default);
            }
        }

        public string IconName
        {
            get
            {
                return "ic_feedback";
            }
        }

        public string BackButtonTitle
        {
            get
            {
                return StrBack;
            }
        }

        /// <summary>
        /// Read from the handler on each access; the view learns of changes only through the
        /// ButtonsUpdated relay below.
        /// </summary>
        public ImmutableList<SupportUserReplyButton> Buttons { get => LifeCycleHandler.Buttons; }

        public bool IsLoaderVisible { get => _isLoaderVisible; set => SetProperty(ref _isLoaderVisible, value); }

        public ImmutableList<SupportConversationItem> ConversationItems { get => LifeCycleHandler.ConversationItems; }

        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        private byte[] _profilePictureData = new byte[0];
        public byte[] ProfilePictureData
        {
            get => _profilePictureData;
            private set
            {
                _profilePictureData = value;
                RaisePropertyChanged(() => ProfilePictureData);
            }
        }

        public Action<Model.Support.Enums.SupportState, int> ExecuteAnimationFinished { get => LifeCycleHandler.ExecuteAnimationFinished; }
        public Action<Model.Support.Enums.SupportState, int> ExecuteActionAnimationFinished { get => LifeCycleHandler.ExecuteActionAnimationFinished; }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
        }

        /// <summary>
        /// Only the handler's IsLoaderVisible is mirrored, and other property names are ignored;
        /// SetProperty notifies only when the value actually changes.
        /// </summary>
        private void OnLifeCycleHandlerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_lifecycleHandler != null)
            {
                switch (e.PropertyName)
                {
                    case nameof(SupportItemLifecycleHandler.IsLoaderVisible): IsLoaderVisible = LifeCycleHandler.IsLoaderVisible; break;
                    default: break;
                }
            }
        }

        public SupportViewModel() { }

        public void Prepare(string serializedNavigationInfo)
        {
            // A null argument, or a payload that deserializes to null, leaves the starting reply
            // unset, so LoadInitialData passes null to the handler.
            if (serializedNavigationInfo != null)
            {
                var navigationData = DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<SupportUserReply>(serializedNavigationInfo);
                if (navigationData != null)
                {
                    _startSupportUserReply = navigationData;
                }
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            AddEventHandlers();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            if (LifeCycleHandler != null)
            {
                LifeCycleHandler.Dispose();
            }

            RemoveEventHandlers();
        }

        protected override async Task LoadInitialData()
        {
            await LifeCycleHandler.LoadInitialData(_startSupportUserReply);
        }

        private async void OnTokenExpired(object sender, EventArgs e)
        {
            await NavigateToTokenExpiredView();
        }

        private void OnNewItemAdded(object sender, EventArgs e)
        {
            RaiseMessageAdded();
        }

        private void OnButtonsUpdated(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Buttons);
        }

        private void OnConversationItemsUpdated(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => ConversationItems);
        }

        public event EventHandler MessageAdded;

        private void RaiseMessageAdded()
        {
            MessageAdded?.Invoke(this, new EventArgs());
        }

        protected override async Task ExecuteBackCommand()
        {
            //GA you cancel contacs 
            var lastServerMessage = LifeCycleHandler.ServerMessages.LastOrDefault();
            if (lastServerMessage != null && lastServerMessage.HasAction)
            {
                // A cancel event is sent only when the last server message offers an action; it is
                // tagged with that message's GACode before the screen closes.
                AnalyticsService.SendEvent(AnalyticsEvents.event_cancel_help_get_in_touch, new Dictionary<string, object>
            {
            { AnalyticsEvents.parameter_response_category, lastServerMessage.GACode.ToString() },
            });
            }
            await NavigationService.Close(this);
        }

        private void InvokeActionOnMainThread(Action action)
        {
            InvokeOnMainThread(action);
        }

        private void NavigateToUrl(string url)
        {
            // The flag is set on the main thread after the page is shown, so a later visibility
            // change can detect the return.
            InvokeOnMainThread(() =>
            {
                ShowWebPage(url);
                _navigatedFromAction = true;
            });
        }

        private bool TryCallAction(string phoneNumber)
        {
            var result = PhoneUtils.MakePhoneCall(phoneNumber, false, nameof(TryCallAction));
            // Set whether or not the call started, so the handler is told about the return the
            // next time the screen becomes visible.
            _navigatedFromAction = true;
            return result;
        }

        protected override void ExecuteOnVisibilityChangedCommand(bool visible)
        {
            // The handler hears about every visibility change first; subscriptions are refreshed
            // only when the screen becomes visible and are not removed when it is hidden.
            LifeCycleHandler.OnVisibilityChanged(visible);
            if (visible)
            {
                AddEventHandlers();
                if (_navigatedFromAction)
                {
                    // Cleared before the handler is called, so the return is handled once per
                    // navigation.
                    _navigatedFromAction = false;
                    LifeCycleHandler.HandleComeBackFromNavigateAction();
                }
            }
            base.ExecuteOnVisibilityChangedCommand(visible);
        }

        private void AddEventHandlers()
        {
            // Removing first keeps repeated calls, from ViewCreated and from every visibility
            // change, from subscribing the same handlers twice.
            RemoveEventHandlers();
            LifeCycleHandler.TokenExpiredError += OnTokenExpired;
            LifeCycleHandler.ConversationItemsUpdated += OnConversationItemsUpdated;
            LifeCycleHandler.ButtonsUpdated += OnButtonsUpdated;
            LifeCycleHandler.NewItemAdded += OnNewItemAdded;
            LifeCycleHandler.PropertyChanged += OnLifeCycleHandlerPropertyChanged;
        }

        private void RemoveEventHandlers()
        {
            LifeCycleHandler.TokenExpiredError -= OnTokenExpired;
            LifeCycleHandler.ConversationItemsUpdated -= OnConversationItemsUpdated;
            LifeCycleHandler.ButtonsUpdated -= OnButtonsUpdated;
            LifeCycleHandler.NewItemAdded -= OnNewItemAdded;
            LifeCycleHandler.PropertyChanged -= OnLifeCycleHandlerPropertyChanged;
        }

        private ExecuteActionDelegate _actionDelegate;
        public ExecuteActionDelegate ActionDelegate
        {
            // Cached on first access, binding ExecuteAction of the handler that exists at that
            // moment.
            get => _actionDelegate ?? (_actionDelegate = LifeCycleHandler.ExecuteAction);
        }
    }
}
