/*
 * Screen for composing an inbox message to one contact. When the view model's AccountName is set,
 * a chip showing that name is displayed, and tapping it unselects the contact. When AccountName is
 * empty, a button for choosing a contact is shown instead, and a PropertyChanged listener keeps
 * this choice current. The close icon in the header runs the back command, and the keyboard is
 * hidden when the text field loses focus or the view model reports the message sent or cancelled.
 * After recreation, a flag written into the saved state makes the view model restore its selected
 * contact.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Inbox;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Factories.DrawableFactory;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views;
using MeltaVo.Droid.Source.Widgets;


namespace MeltaVo.Droid.Source.Views.Inbox
{
    [Activity(Label = "Send message", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class InboxSendMessageView: BaseView<InboxSendMessageViewModel>
    {
        /// <summary>
        /// Only the presence of this key is checked on restore; its value is always true.
        /// </summary>
        private const string StateKeyRestoring = "MustRestoreMessageCreateionSetup";

        private LinearLayout _inboxInputLayout;
        private AutoSizingHeaderWidgetView _headerWidgetView;

        private LinearLayout _addButton;
        private LinearLayout _selectedUserButton;
        private ImageView _selectedUserButtonImage;
        private EditText _editText;
        private LinearLayout _inboxSelectContactButton;

        private AppCompatButton _sendButton;

        public InboxSendMessageView() : base(Resource.Layout.view_inbox_send_message) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _inboxInputLayout = FindViewById<LinearLayout>(Resource.Id.message_box_input_layout);
            _headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.createMessage_header);
            _addButton = FindViewById<LinearLayout>(Resource.Id.inbox_add_letter_text_view);
            _editText = FindViewById<EditText>(Resource.Id.line_input_edit_text);
            _selectedUserButton = FindViewById<LinearLayout>(Resource.Id.messageFragment_layout);
            // Looked up inside the chip layout rather than the whole activity, so this is the
            // chip's own thumbnail.
            _selectedUserButtonImage = _selectedUserButton.FindViewById<ImageView>(Resource.Id.member_thumbnail);
            // Uses the same id as _addButton, so both fields refer to one view: the button styled
            // in SetButtonsBackground is the one ShowUserOrCreateButton hides or shows.
            _inboxSelectContactButton = FindViewById<LinearLayout>(Resource.Id.inbox_add_letter_text_view);

            _sendButton = FindViewById<AppCompatButton>(Resource.Id.send_button);

            SetButtonsBackground(_addButton, _selectedUserButton);
            SetHeaderElevation(_headerWidgetView, false);
            SetSecondHeaderIcon(_headerWidgetView);

            SetOpacity(_selectedUserButtonImage);
            InitiateBindings();
            // Sets the initial state explicitly, because the PropertyChanged handler attached
            // below reacts only to later changes of AccountName.
            ShowUserOrCreateButton();

            _editText.FocusChange += OnEditTextFocusChange;

            _headerWidgetView.OnSecondRightButtonClicked += OnSecondRightHeaderButtonClicked;

            ViewModel.OnMessageSendOrCancelled += OnMessageSendOrCancelled;

            SetupContactSelectionButtonVisibilitySwitch();

            SetupSelectedContactClickForRemoval();

            // Only on recreation, where RestoredData can hold the flag written by
            // OnSaveInstanceState.
            if (bundle != null)
            {
                RestoreSelectedContact();
            }


        }

        private void RestoreSelectedContact()
        {
            //this will trigger actions to restore the selected contact in the view model
            if (ViewModel != null && RestoredData != null && RestoredData.ContainsKey(StateKeyRestoring))
            {
                ViewModel.RestoreSelectedContact();
            }
        }


        private void InitiateBindings()
        {
            var set = this.CreateBindingSet<InboxSendMessageView, InboxSendMessageViewModel>();

            var selectedUserButton = _selectedUserButton.FindViewById<TextView>(Resource.Id.subject_text_view);

            // The chip's subject text follows AccountName.
            set.Bind(selectedUserButton).For(ad => ad.Text).To(vm => vm.AccountName);

            set.Apply();
        }

        private void ShowUserOrCreateButton()
        {
            // Exactly one of the two controls is visible and clickable, and Gone also removes the
            // hidden one from the layout. For example, an empty AccountName hides the chip and
            // shows the select-contact button.
            if (!string.IsNullOrEmpty(ViewModel.AccountName))
            {
                _selectedUserButton.Visibility = ViewStates.Visible;
                _selectedUserButton.Clickable = true;
                _inboxSelectContactButton.Visibility = ViewStates.Gone;
                _inboxSelectContactButton.Clickable = false;
            }
            else
            {
                _selectedUserButton.Visibility = ViewStates.Gone;
                _selectedUserButton.Clickable = false;
                _inboxSelectContactButton.Visibility = ViewStates.Visible;
                _inboxSelectContactButton.Clickable = true;
            }
        }

        private void SetupContactSelectionButtonVisibilitySwitch()
        {
            ViewModel.PropertyChanged += OnModelPropertyChanged;
        }

        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Changes to any other property are ignored.
                case nameof(ViewModel.AccountName): ShowUserOrCreateButton();
                    break;
            }
        }

        private void TeardownContactSelectionButtonVisibilitySwitch()
        {
            ViewModel.PropertyChanged -= OnModelPropertyChanged;
        }

        private void SetupSelectedContactClickForRemoval()
        {
            _selectedUserButton.Click += OnSelectedContactButtonClicked;
        }

        void OnSelectedContactButtonClicked(object sender, System.EventArgs e)
        {
            // Tapping the chip clears the selection in the view model; this view reacts to the
            // result only through AccountName changes.
            ViewModel.UnselectContactCommand.Execute();
        }

        private void TeardownSelectedContactClickForRemoval()
        {
            _selectedUserButton.Click -= OnSelectedContactButtonClicked;
        }

        private void OnMessageSendOrCancelled(object sender, EventArgs e)
        {
            // Hides the keyboard through the text field once the message is sent or the screen is
            // cancelled.
            KeyboardUtilities.HideKeyboard(_editText, BaseContext);
        }

        private void SetHeaderElevation(AutoSizingHeaderWidgetView header, bool elevation)
        {
            header.Elevated = elevation;
        }

        private void SetOpacity(ImageView selectedUserButtonImage)
        {
            // Draws the chip thumbnail at half opacity.
            selectedUserButtonImage.Alpha = 0.5f;
        }

        private void SetSecondHeaderIcon(AutoSizingHeaderWidgetView header)
        {
            var icon = ContextCompat.GetDrawable(this, Resource.Drawable.ic_close_circle);
            header.IconSecondRight = icon;
        }

        private async void OnSecondRightHeaderButtonClicked(object sender, System.EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }

        private void SetButtonsBackground(LinearLayout addButton, LinearLayout selectedUserButton)
        {
            IDrawableFactory drawableFactory;
            drawableFactory = DependencyUtils.Resolve<IDrawableFactory>();

            // The factory is resolved from the dependency container on each call. The add button
            // gets the secondary button style, and the chip gets a rounded rectangle tinted with
            // the theme's selected_color.
            Drawable addButtonDrawable = drawableFactory.GetSecondaryButtonBackground(this, Resource.Style.LANVEVEXButtonAllCornersSecondary);
            Drawable selectedUserButtonDrawable = drawableFactory.GetRoundedRectDrawable(this, ThemeUtilities.ObtainThemeColorResourceId(this, Resource.Attribute.selected_color), Resource.Drawable.rounded_rect_transparent_four_corners);

            addButton.SetBackground(addButtonDrawable);
            selectedUserButton.SetBackground(selectedUserButtonDrawable);
        }

        private void OnEditTextFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Only losing focus hides the keyboard; gaining focus leaves it to the system.
            if (!e.HasFocus)
            {
                KeyboardUtilities.HideKeyboard(sender as View, BaseContext);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Written unconditionally, so every saved state from this screen leads
            // RestoreSelectedContact to ask the view model to restore.
            outState.PutBoolean(StateKeyRestoring, true);
            base.OnSaveInstanceState(outState);
        }

        protected override void OnDestroy()
        {
            // Removes the handlers attached in OnCreate to the view model's PropertyChanged, the
            // chip, the text field and the header before the base teardown runs.
            TeardownContactSelectionButtonVisibilitySwitch();

            TeardownSelectedContactClickForRemoval();

            _editText.FocusChange -= OnEditTextFocusChange;

            _headerWidgetView.OnSecondRightButtonClicked -= OnSecondRightHeaderButtonClicked;

            base.OnDestroy();
        }
    }
}
