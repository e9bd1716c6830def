/*
 * Shows a reminder dialog whose views are all built in code in OnCreate, which Android runs when
 * the dialog is first shown. Each text property keeps its value in a field and also pushes it to
 * the view once that view exists, so callers can set texts before Show or change them afterwards.
 * Image resources, the logo color and HideNotNowOption are read only in OnCreate, so they must be
 * set before the first show. Button taps and the back key are passed out as events, and the dialog
 * does not dismiss itself on a button tap.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Layouts.Dialogs
{
    /// <summary>
    /// Reminder pop-up with a header image and logo, a title, a description and a proceed button,
    /// optionally a "not now" button. The texts may be set before or after the views exist;
    /// OnViewCreated fires once the views are built.
    /// </summary>
    public class ReminderDialog : BaseDialog
    {
        private TextView _titleTextView;
        private TextView _proceedButton;
        private TextView _notNowButton;
        private ImageView _logoImageView;
        private ImageView _headerImageView;
        private string _titleText;
        private string _descriptionText;
        private string _proceedButtonText;
        private string _notNowButtonText;

        public event EventHandler AcceptClicked;
        public event EventHandler NotNowClicked;
        public event EventHandler BackButtonClicked;
        public event EventHandler OnViewCreated;

        public ReminderDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public TextView DescriptionTextView { get; private set; }

        /// <summary>
        /// Before OnCreate this only stores the text. OnCreate later copies the field into the new
        /// view.
        /// </summary>
        public string TitleText { get => _titleText; set { _titleText = value; if (_titleTextView != null) _titleTextView.Text = value; } }

        public string DescriptionText { get => _descriptionText; set { _descriptionText = value; if (DescriptionTextView != null) DescriptionTextView.Text = value; } }

        public string ProceedButtonText { get => _proceedButtonText; set { _proceedButtonText = value; if (_proceedButton != null) _proceedButton.Text = value; } }

        public string NotNowButtonText { get => _notNowButtonText; set { _notNowButtonText = value; if (_notNowButton != null) _notNowButton.Text = value; } }

        public bool HasNeverAgainOption { get; set; }

        public bool HideNotNowOption { get; set; }

        public bool DisableBackButton { get; set; }

        public int LogoImageResource { get; set; }

        public int HeaderBackgroundImageResource { get; set; }

        /// <summary>
        /// Applied as a color filter, so the logo image is tinted. It stays white unless set.
        /// </summary>
        public Color LogoColor { get; set; } = Color.White;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var content = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            _headerImageView = new ImageView(Context);
            // A resource id of 0 means none was set, so the image view stays empty.
            if (HeaderBackgroundImageResource != 0) _headerImageView.SetImageResource(HeaderBackgroundImageResource);
            _logoImageView = new ImageView(Context);
            if (LogoImageResource != 0) _logoImageView.SetImageResource(LogoImageResource);
            _logoImageView.SetColorFilter(LogoColor);
            _titleTextView = new TextView(Context) { Text = _titleText };
            DescriptionTextView = new TextView(Context) { Text = _descriptionText };
            _proceedButton = new TextView(Context) { Text = _proceedButtonText, Clickable = true };
            _proceedButton.Click += (sender, e) => AcceptClicked?.Invoke(this, EventArgs.Empty);
            _notNowButton = new TextView(Context) { Text = _notNowButtonText, Clickable = true };
            // Gone rather than Invisible, so the hidden button takes no space in the layout.
            _notNowButton.Visibility = HideNotNowOption ? ViewStates.Gone : ViewStates.Visible;
            _notNowButton.Click += (sender, e) => NotNowClicked?.Invoke(this, EventArgs.Empty);
            content.AddView(_headerImageView);
            content.AddView(_logoImageView);
            content.AddView(_titleTextView);
            content.AddView(DescriptionTextView);
            content.AddView(_proceedButton);
            content.AddView(_notNowButton);
            SetContentView(content);
            // Raised last, after SetContentView, so handlers can already use DescriptionTextView
            // and the other views.
            OnViewCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With DisableBackButton the dialog stays open and only BackButtonClicked is raised.
        /// </summary>
        public override void OnBackPressed()
        {
            // Raised before the base handling, so it fires whether or not the dialog then closes.
            BackButtonClicked?.Invoke(this, EventArgs.Empty);
            if (!DisableBackButton)
                base.OnBackPressed();
        }
    }
}
