/*
 * Shared base for the pages of the multi-page Go settings modal. It holds bindable button, title,
 * body, image and blocking-loader values that subclasses fill in. Next by default publishes a
 * next-step message for the parent modal to act on. The notification-settings command asks the
 * parent to close and then opens notification settings.
 */
namespace MeltaVo.Core.Code.Settings.SettingsGo.Common
{
    using MvvmCross.Commands;

    using MeltaVo.Core.Code.Common.Modals;
    using MeltaVo.Core.Code.Settings.SettingsNotifications;

    using System.Threading.Tasks;

    public class SettingsGoBaseSubModalViewModel
        : BaseMultiPageModalSubViewModel
    {
        string _buttonOneText;
        public string ButtonOneText
        {
            get => _buttonOneText;
            set
            {
                _buttonOneText = value;
                RaisePropertyChanged(() => ButtonOneText);
            }
        }

        string _buttonTwoText;
        public string ButtonTwoText
        {
            get => _buttonTwoText;
            set
            {
                _buttonTwoText = value;
                RaisePropertyChanged(() => ButtonTwoText);
            }
        }

        string _contentTitleText;
        public string ContentTitleText
        {
            get => _contentTitleText;
            set
            {
                _contentTitleText = value;
                RaisePropertyChanged(() => ContentTitleText);
            }
        }

        string _contentBodyText;
        public string ContentBodyText
        {
            get => _contentBodyText;
            set
            {
                _contentBodyText = value;
                RaisePropertyChanged(() => ContentBodyText);
            }
        }

        string _imageResource;
        public string ImageResource
        {
            get => _imageResource;
            set
            {
                _imageResource = value;
                RaisePropertyChanged(() => ImageResource);
            }
        }

        bool _showBlockingLoader;
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }

        /// <summary>
        /// Subclasses such as SettingsGoDeactivateModalViewModel override this to report their own
        /// name.
        /// </summary>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string ImageResourceClose => "basic_close";

        /// <summary>
        /// Both commands are rebuilt on every read and call the virtual methods below, so
        /// overriding those methods changes what the buttons do.
        /// </summary>
        public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(ExecuteNextCommand);
        public IMvxAsyncCommand OpenNotificationSettingsClickedCommand => new MvxAsyncCommand(OpenNotificationSettingsPage);

        /// <summary>
        /// Default Next behaviour; the deactivate page overrides it to call the service first and
        /// publish only on success.
        /// </summary>
        protected virtual async Task ExecuteNextCommand()
        {
            await PublishNextStep();
        }

        protected virtual async Task OpenNotificationSettingsPage()
        {
            // The parent close is published and awaited before the notification settings page is
            // opened.
            await PublishCloseParent(false);
            await NavigationService.Navigate<SettingsNotificationsViewModel>();
        }
    }
}
