/*
 * Shows an empty-state panel by inflating a layout resource into itself and locating its icon,
 * title, subtitle and button. Each property stores its value and pushes it into the matching view
 * when that view exists. The constructor inflates before applying attributes, so the setters
 * called from ApplyAttributes find their views. A button click runs whatever async command is
 * assigned at that moment.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Widgets
{
    using Resource = MeltaVo.Droid.Resource;
    using Orientation = Android.Widget.Orientation;

    public class EmptyViewWidgetView : LinearLayout
    {
        #region Fields
        /// <summary>
        /// Inflate with a non-null root attaches the layout to that root and returns the root, so
        /// this field refers to this view itself.
        /// </summary>
        private LinearLayout mContentView;
        private LinearLayout mContentWrapper;

        private ImageView mIconView;
        private TextView mTitleTextview;
        private TextView mSubtitleTextview;
        private AppCompatButton mButton;

        private string mTitleText;
        private string mSubTitleText;
        private string mImageName;
        private Drawable mImage;
        private string mButtonText;
        private IMvxAsyncCommand mButtonCommand;

        #endregion

        #region Constructors
        /// <summary>
        /// Used for an existing Java object. It does no inflation, so every view field stays null
        /// and the property setters skip updating views.
        /// </summary>
        public EmptyViewWidgetView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public EmptyViewWidgetView(Context context) : this(context, null)
        {

        }

        /// <summary>
        /// Passes 0 as the default style, so only explicit XML attributes and the theme supply
        /// values.
        /// </summary>
        public EmptyViewWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {

        }

        public EmptyViewWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Inflation must come first, because ApplyAttributes assigns through setters that
            // write into the found views.
            this.InitializeView();
            this.ApplyAttributes(attrs, defStyle);
        }

        #endregion

        #region Private Methods
        private void InitializeView()
        {
            this.Orientation = Orientation.Vertical;
            // Switched to vertical before inflating, so the inflated children stack top to bottom.
            mContentView = (LinearLayout)LayoutInflater.From(this.Context).Inflate(Resource.Layout.layout_widget_empty_view, this);
            mContentWrapper = this.FindViewById<LinearLayout>(Resource.Id.ContentWrapper);
            mIconView = this.FindViewById<ImageView>(Resource.Id.ImageView);
            mTitleTextview = this.FindViewById<TextView>(Resource.Id.TitleTextView);
            mSubtitleTextview = this.FindViewById<TextView>(Resource.Id.SubtitleTextView);
            mButton = this.FindViewById<AppCompatButton>(Resource.Id.Button);
            // Subscribed once here. The command itself is read at click time.
            mButton.Click += OnButtonClicked;
        }

        private void ApplyAttributes(IAttributeSet attributes, int defStyle)
        {
            // The defStyle argument is not passed on, since both default-style arguments are 0.
            // Attributes absent from XML produce null strings and a null drawable, which the
            // setters still apply.
            TypedArray attributeArray = Context.ObtainStyledAttributes(attributes, Resource.Styleable.EmptyViewWidgetView, 0, 0);

            this.TitleText = attributeArray.GetString(Resource.Styleable.EmptyViewWidgetView_titleText);
            this.SubTitleText = attributeArray.GetString(Resource.Styleable.EmptyViewWidgetView_subTitleText);
            this.Image = attributeArray.GetDrawable(Resource.Styleable.EmptyViewWidgetView_imageSource);
            this.ButtonText = attributeArray.GetString(Resource.Styleable.EmptyViewWidgetView_buttonText);
        }
        #endregion

        #region Public Properties
        public string TitleText
        {
            get
            {
                return this.mTitleText;
            }
            set
            {
                mTitleText = value;

                // The null check covers the JNI constructor path, where nothing was inflated.
                if (this.mTitleTextview != null) this.mTitleTextview.Text = this.mTitleText;
            }
        }

        public string SubTitleText
        {
            get
            {
                return this.mSubTitleText;
            }
            set
            {
                mSubTitleText = value;

                if (this.mSubtitleTextview != null) this.mSubtitleTextview.Text = this.mSubTitleText;
            }
        }

        public string ImageName
        {
            get
            {
                return this.mImageName;
            }
            set
            {
                mImageName = value;

                // Writes into the same icon view as Image, so whichever was set last decides the
                // shown icon.
                if (this.mIconView != null) this.mIconView.SetDrawableByName(this.Context, this.mImageName);
            }
        }

        public Drawable Image
        {
            get
            {
                return this.mImage;
            }
            set
            {
                mImage = value;

                if (this.mIconView != null) this.mIconView.SetImageDrawable(this.mImage);
            }
        }

        public string ButtonText
        {
            get
            {
                return this.mButtonText;
            }
            set
            {
                mButtonText = value;

                if (this.mButton != null) this.mButton.Text = this.mButtonText;
            }
        }

        public IMvxAsyncCommand ButtonCommand
        {
            get
            {
                return this.mButtonCommand;
            }
            set
            {
                // Only stored. It can be replaced at any time, because OnButtonClicked reads it on
                // each click.
                mButtonCommand = value;
            }
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Does nothing when no command is set. The task returned by ExecuteAsync is not
            // awaited.
            this.mButtonCommand?.ExecuteAsync();
        }
        #endregion
    }
}
