/*
 * Shows a notification alert banner whose layout is inflated from a resource into this vertical
 * view, followed by a hidden shadow view. The inflated content wrapper holds an icon, a dot image,
 * and title and message labels. The constructor finds the inflated children, pushes the wrapper
 * below the status bar, and only then applies styled attributes, since those setters write into
 * the found views. Background and clickability are recomputed together whenever the color or
 * ContentViewClickable changes, and wrapper taps are raised as the ContentClick event.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Widgets
{
	public class NotificationAlertWidgetView : LinearLayout
	{
		LinearLayout mContentView;

		AppCompatTextView mMessageTextView;
		View mCompatShadowView;
		AppCompatTextView mTitleTextView;

		ImageView mIconImageView;

		ImageView mDotImageView;

		FrameLayout mIconWrapper;
		LinearLayout mLabelsWrapper;
		LinearLayout mContentWrapper;

		bool mUseCompatElevation;

		string mTitle;
		string mMessage;
		string mIconName;

		Color mBackgroundColor;

		Color mTitleColor;
		Color mMessageColor;

		int mElementSpacing;
		int mTextPadding;
		bool mBackgroundClickFeedback;
		int mMessageElevation = 0;

		public NotificationAlertWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public NotificationAlertWidgetView(Context context) : this(context, null) { }
		public NotificationAlertWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.widg_alert_content_default_style) { }
		public NotificationAlertWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Orientation = Orientation.Vertical;
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// With this view passed as root, the layout is attached here and Inflate returns this
			// view itself, so mContentView refers to this LinearLayout.
			mContentView = (LinearLayout)LayoutInflater.From(context).Inflate(Resource.Layout.notification_alert_layout, this);

			mContentWrapper = FindViewById<LinearLayout>(Resource.Id.ui_common_alert_content_wrapper);
			LinearLayout.LayoutParams contentLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// Top margin equal to the status bar height, or 0 if the platform dimension is
			// missing.
			contentLayoutParams.SetMargins(0, GetStatusBarHeight(), 0, 0);
			mContentWrapper.LayoutParameters = contentLayoutParams;

			mTitleTextView = FindViewById<AppCompatTextView>(Resource.Id.alert_content_title_text_view);
			mMessageTextView = FindViewById<AppCompatTextView>(Resource.Id.alert_content_subtitle_text_view);
			mIconImageView = FindViewById<ImageView>(Resource.Id.alert_content_icon_view);
			mDotImageView = FindViewById<ImageView>(Resource.Id.notification_icon_dot_image_view);
			mIconWrapper = FindViewById<FrameLayout>(Resource.Id.ui_common_alert_content_icon_layout);
			mLabelsWrapper = FindViewById<LinearLayout>(Resource.Id.alert_content_labels_wrapper);

			// Attaching the listener makes the wrapper clickable. UpdateBackground later sets
			// Clickable from ContentViewClickable, so wrapper taps raise ContentClick only while
			// that property is true.
			mContentWrapper.Click += OnContentWrapperClicked;

			mCompatShadowView = new View(context);
			mCompatShadowView.Visibility = ViewStates.Gone;
			mCompatShadowView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// Added after the inflated content, so it sits below it.
			AddView(mCompatShadowView);

			// Assign a generic Id to view for finding by new MvvmCross Binding API
			if (Id == View.NoId)
			{
				Id = Resource.Id.ui_home_main_page_prompt_view;
			}

			// Runs last because the setters it triggers use the text views, icon wrapper and
			// content wrapper found above.
			ApplyAttributes(context, attrs, defStyle);
		}
		int GetStatusBarHeight()
		{
			int result = 0;
			int resourceId = Context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
			if (resourceId > 0)
			{
				result = Context.Resources.GetDimensionPixelSize(resourceId);
			}
			return result;
		}

		void ApplyAttributes(Context context, IAttributeSet attrs, int defStyle)
		{
			// DefaultStyle is the fallback style resource when neither XML nor the theme attribute
			// gives one. ContentViewClickable is not read here, so the initial background is the
			// plain color and the wrapper is not clickable.
			Android.Content.Res.TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.NotificationAlert, defStyle, DefaultStyle);

			ContentBackgroundColor = a.GetColor(Resource.Styleable.NotificationAlert_ntaContentBackgroundColor, (int)Color.White);
			MessageElevation = a.GetDimensionPixelSize(Resource.Styleable.NotificationAlert_ntaMessageElevation, 0);
			PreLollipopElevation = a.GetBoolean(Resource.Styleable.NotificationAlert_ntaUsePreLollipopElevation, false);
			// Defaults of 8 dp are converted to pixels, e.g. 24 px at density 3.0.
			IconSpacing = a.GetDimensionPixelSize(Resource.Styleable.NotificationAlert_ntaIconSpacing, (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 8, Resources.DisplayMetrics));
			TextSpacing = a.GetDimensionPixelSize(Resource.Styleable.NotificationAlert_ntaTextSpacing, (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 8, Resources.DisplayMetrics));
			TitleTextColor = a.GetColor(Resource.Styleable.NotificationAlert_ntaTitleTextColor, (int)Color.Black);
			MessageTextColor = a.GetColor(Resource.Styleable.NotificationAlert_ntaMessageTextColor, (int)Color.Black);

			a.Recycle();
		}

		public void StartDotAnimation()
		{
			// Scale keyframes: the dot grows to 1.5 times its size and back, twice, ending at
			// normal size.
			float[] animationScale = { 1.0f, 1.5f, 1.0f, 1.5f, 1.0f };
			AnimationUtilities.DoScalingAnimation(mDotImageView, animationScale, null, 1600, 0);
		}

		private void UpdateElevation()
		{
			Elevation = MessageElevation;
			mCompatShadowView.Visibility = ViewStates.Gone;
		}

		private void UpdateElementSpacing()
		{
			// Margins are set only when the inflated params support them. Reassigning the params
			// makes the wrapper request a new layout.
			if (mIconWrapper.LayoutParameters is ViewGroup.MarginLayoutParams iconParams)
			{
				iconParams.SetMargins(IconSpacing, IconSpacing, IconSpacing, IconSpacing);
				mIconWrapper.LayoutParameters = iconParams;
			}
			// There is no left padding, so text starts right after the icon's right margin. For
			// example, TextSpacing 24 px pads the top, right and bottom by 24 px each.
			mLabelsWrapper.SetPadding(0, TextSpacing, TextSpacing, TextSpacing);
		}

		private void UpdateBackground()
		{
			if (mContentWrapper != null)
			{
				// When clickable, the ripple drawable replaces the color background entirely, so
				// ContentBackgroundColor is not shown. Otherwise a ColorDrawable of that color is
				// used.
				mContentWrapper.SetBackground(ContentViewClickable ? AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.mat_custom_foreground_ripple) : new ColorDrawable(ContentBackgroundColor));
				mContentWrapper.Clickable = ContentViewClickable;
			}
		}

		private void OnContentWrapperClicked(object sender, EventArgs e)
		{
			RaiseOnContentClick();
		}

		// Message Title
		public string Title
		{
			get { return mTitle; }
			set
			{
				mTitle = value;
				mTitleTextView.Text = value;
			}
		}
		// Message Subtitle
		public string Message
		{
			get { return mMessage; }
			set
			{
				mMessage = value;
				mMessageTextView.Text = value;
			}
		}

		// Title text color
		public Color TitleTextColor
		{
			get { return mTitleColor; }
			set
			{
				mTitleColor = value;
				if (mTitleTextView != null)
				{
					mTitleTextView.SetTextColor(value);
				}
			}
		}

		// Message text color
		public Color MessageTextColor
		{
			get { return mMessageColor; }
			set
			{
				mMessageColor = value;
				if (mMessageTextView != null)
				{
					mMessageTextView.SetTextColor(value);
				}
			}
		}

		// Alert Icon image resource name (see SetDrawableByName under ViewExtensions.cs for usage)
		public string IconName
		{
			get { return mIconName; }
			set
			{
				mIconName = value;
				mIconImageView.SetDrawableByName(Context, value);
			}
		}

		public int MessageElevation
		{
			get { return mMessageElevation; }
			set
			{
				mMessageElevation = value;
				UpdateElevation();
			}
		}
		// Show click animation on tap/click
		public bool ContentViewClickable
		{
			get { return mBackgroundClickFeedback; }
			set
			{
				mBackgroundClickFeedback = value;
				UpdateBackground();
			}
		}
		public Color ContentBackgroundColor
		{
			get { return mBackgroundColor; }
			set
			{
				mBackgroundColor = value;
				UpdateBackground();
			}
		}
		// Spacing is applied around the icon
		public int IconSpacing
		{
			get { return mElementSpacing; }
			set
			{
				mElementSpacing = value;
				UpdateElementSpacing();
			}
		}

		public int TextSpacing
		{
			get { return mTextPadding; }
			set
			{
				mTextPadding = value;
				UpdateElementSpacing();
			}
		}
		/// <summary>
		/// Overridable so subclasses can supply their own fallback style; it is read during
		/// construction.
		/// </summary>
		protected virtual int DefaultStyle => Resource.Style.Widg_Alert_Content_Default_Style;

		public bool PreLollipopElevation
		{
			get { return mUseCompatElevation; }
			set
			{
				mUseCompatElevation = value;
				UpdateElevation();
			}
		}

		public event EventHandler ContentClick;
		/// <summary>
		/// A new EventArgs is raised each time; nothing happens if no handler is attached.
		/// </summary>
		private void RaiseOnContentClick() => ContentClick?.Invoke(this, new EventArgs());
	}
}
