/*
 * Builds a vertical banner view in code: a padded content column with a bold title, a message and
 * a close toggle, followed by a hidden shadow view. The constructor builds the child views first,
 * then reads styled attributes through the public setters, which push each value straight into
 * those children. An initialized flag holds back spacing updates until the attributes are applied.
 * The constructor then runs them once, and they run again whenever the title or message text
 * changes. Taps on the close toggle are re-posted through a handler and raised as the
 * CloseToggleClicked event.
 */
using System;
using Android.Content;
using AndroidX.AppCompat.Widget;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using MeltaVo.Droid.Source.Controls;
using Android.Graphics.Drawables;

namespace MeltaVo.Droid.Source.Widgets
{
	public class MessageWidgetView : LinearLayout
	{
		bool mUseCompatElevation;

		Color mBackgroundColor;

		Color mTitleColor;
		Color mMessageColor;

		View mCompatShadowView;
		LinearLayout mMessageContentView;
		TextView mTitleTextView;
		TextView mMessageTextView;
		CloseToggleView mCloseToggleView;

		int mMessageElevation = 0;
		int mMessageTitleSpacing = 0;
		int mMessageCloseToggleSpacing = 0;
		bool mHasCloseToggle = true;
		int mContentPadding = 0;

		string mTitle = string.Empty;
		string mMessage = string.Empty;

		/// <summary>
		/// Stays false while ApplyAttributes runs, so the spacing updates its setters trigger do
		/// nothing. The constructor sets it afterwards and then calls them once with the final
		/// values.
		/// </summary>
		bool mIsInitialized = false;

		/// <summary>
		/// Created in the constructor on the constructing thread's looper and used only to defer
		/// the close event.
		/// </summary>
		readonly Handler mHandler;

		public MessageWidgetView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
		{
		}

		public MessageWidgetView(Context context) : this(context, null)
		{
		}

		public MessageWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.widg_msg_message_default_style)
		{
		}

		public MessageWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Orientation = Orientation.Vertical;
			LayoutParameters = new ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
			// Children must exist before ApplyAttributes, because setters such as HasCloseToggle,
			// Title and Message write to them without null checks.
			BuildViewStructure(context);
			ApplyAttributes(context, attrs, defStyle);
			// Gives the view a fixed resource id when none came from XML or code, so it can still
			// be looked up by id.
			if (Id == View.NoId)
			{
				Id = Resource.Id.ui_home_main_page_prompt_view;
			}

			mHandler = new Handler();
			mIsInitialized = true;

			// These ran as no-ops during ApplyAttributes because the flag was still false; this
			// applies the attribute values now.
			UpdateElementSpacing();
			UpdateCloseToggleSpacing();
		}

		private void BuildViewStructure(Context context)
		{
			mMessageContentView = BuildMessageContentLayout(context);
			// Content is added first, so the shadow view sits below it in this vertical layout.
			AddView(mMessageContentView);

			mCompatShadowView = new View(context);
			mCompatShadowView.Visibility = ViewStates.Gone;
			mCompatShadowView.LayoutParameters = new ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
			AddView(mCompatShadowView);
		}

		private LinearLayout BuildMessageContentLayout(Context context)
		{
			LinearLayout contentLayout = new LinearLayout(context);
			LinearLayout.LayoutParams contentLayoutParams = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
			contentLayout.LayoutParameters = contentLayoutParams;
			contentLayout.Orientation = Orientation.Vertical;
			contentLayout.SetGravity(GravityFlags.CenterHorizontal);

			mTitleTextView = new TextView(context);
			mTitleTextView.SetTypeface(mTitleTextView.Typeface , TypefaceStyle.Bold);
			mTitleTextView.Gravity = GravityFlags.CenterHorizontal;
			mTitleTextView.LayoutParameters = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
			// Top padding equals the status bar height, or 0 if the platform dimension is missing.
			// UpdateElementSpacing later keeps this value and changes only the bottom padding.
			mTitleTextView.SetPadding(0, GetStatusBarHeight(), 0, 0);
			contentLayout.AddView(mTitleTextView);

			mMessageTextView = new TextView(context);
			mMessageTextView.LayoutParameters = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
			mMessageTextView.Gravity = GravityFlags.CenterHorizontal;
			contentLayout.AddView(mMessageTextView);

			mCloseToggleView = new CloseToggleView(context);
			// Converts 50 dp to pixels with the display density, e.g. 150 px at density 3.0. The
			// toggle is square.
			int closeToggleSize = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 50, Resources.DisplayMetrics);
			mCloseToggleView.LayoutParameters = new LinearLayout.LayoutParams(closeToggleSize, closeToggleSize);
			mCloseToggleView.Clickable = true;
			mCloseToggleView.LineColor = Color.White;
			mCloseToggleView.Click += HandleCloseToggleClicked;
			contentLayout.AddView(mCloseToggleView);

			return contentLayout;
		}

		/// <summary>
		/// Looks up the platform dimension resource by name. GetIdentifier returns 0 when it does
		/// not exist, which leaves the result at 0.
		/// </summary>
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

		/// <summary>
		/// DefaultStyle is the fallback style resource when neither the XML nor the theme attribute
		/// supplies a style. Order matters: HasCloseToggle is assigned before ContentPadding, whose
		/// setter reads it to choose the bottom padding. The TypedArray is recycled once everything
		/// is read.
		/// </summary>
		void ApplyAttributes(Context context, IAttributeSet attrs, int defStyle)
		{
			Android.Content.Res.TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.MessageWidgetView, defStyle, DefaultStyle);

			ContentBackgroundColor = a.GetColor(Resource.Styleable.MessageWidgetView_mwvContentBackgroundColor, (int)Color.White);
			MessageElevation = a.GetDimensionPixelSize(Resource.Styleable.MessageWidgetView_mwvMessageElevation, 0);
			PreLollipopElevation = a.GetBoolean(Resource.Styleable.MessageWidgetView_mwvUsePreLollipopElevation, false);
			HasCloseToggle = a.GetBoolean(Resource.Styleable.MessageWidgetView_mwvHasCloseToggle, true);
			// Default spacings are given in dp and converted to pixels, e.g. 10 dp becomes 20 px
			// at density 2.0.
			CloseToggleSpacing = a.GetDimensionPixelSize(Resource.Styleable.MessageWidgetView_mwvCloseToggleSpacing, (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 10, Resources.DisplayMetrics));
			ElementSpacing = a.GetDimensionPixelSize(Resource.Styleable.MessageWidgetView_mwvElementSpacing, (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 10, Resources.DisplayMetrics));
			ContentPadding = a.GetDimensionPixelSize(Resource.Styleable.MessageWidgetView_mwvContentPadding, (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 15, Resources.DisplayMetrics));
			TitleTextColor = a.GetColor(Resource.Styleable.MessageWidgetView_mwvTitleTextColor, (int)Color.Black);
			MessageTextColor = a.GetColor(Resource.Styleable.MessageWidgetView_mwvMessageTextColor, (int)Color.Black);
			// GetString yields null when the attribute is absent. The text view then shows
			// nothing, and UpdateElementSpacing leaves its padding alone.
			Title = a.GetString(Resource.Styleable.MessageWidgetView_mwvTitle);
			Message = a.GetString(Resource.Styleable.MessageWidgetView_mwvMessage);

			a.Recycle();
		}

		/// <summary>
		/// Bottom padding in pixels below the title and below the message, each applied only while
		/// that view's text is not empty.
		/// </summary>
		public int ElementSpacing
		{
			get { return mMessageTitleSpacing; }
			set
			{
				mMessageTitleSpacing = value;
				UpdateElementSpacing();
			}
		}
		public int ContentPadding
		{
			get { return mContentPadding; }
			set
			{
				mContentPadding = value;
				if (mMessageContentView != null)
				{
					// The last SetPadding argument is the bottom edge. With the close toggle shown
					// it is a fixed 10 dp; otherwise it matches the other sides. Example:
					// ContentPadding 45 px at density 3.0 gives 45 px on left, top and right, and
					// a bottom of 30 px with the toggle or 45 px without.
					int topSpacing = HasCloseToggle ? (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 10, Resources.DisplayMetrics) : value;
					mMessageContentView.SetPadding(value, value, value, topSpacing);
				}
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

		public Color ContentBackgroundColor
		{
			get { return mBackgroundColor; }
			set
			{
				mBackgroundColor = value;
				if (mMessageContentView != null)
				{
					mMessageContentView.SetBackgroundColor(value);
				}
			}
		}

		public bool PreLollipopElevation
		{
			get { return mUseCompatElevation; }
			set
			{
				mUseCompatElevation = value;
				UpdateElevation();
			}
		}

		/// <summary>
		/// Gone removes the toggle from layout entirely, so it takes no space. This setter
		/// dereferences mCloseToggleView, so BuildViewStructure must have run first.
		/// </summary>
		public bool HasCloseToggle
		{
			get { return mHasCloseToggle; }
			set
			{
				mHasCloseToggle = value;
				mCloseToggleView.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
				UpdateCloseToggleSpacing();
			}
		}

		public int CloseToggleSpacing
		{
			get { return mMessageCloseToggleSpacing; }
			set
			{
				mMessageCloseToggleSpacing = value;
				UpdateCloseToggleSpacing();
			}
		}

		/// <summary>
		/// A text change can switch a view between empty and non-empty, so spacing is reapplied. A
		/// null value shows nothing.
		/// </summary>
		public string Title
		{
			get { return mTitle; }
			set
			{
				mTitle = value;
				mTitleTextView.Text = value;
				UpdateElementSpacing();
				UpdateCloseToggleSpacing();
			}
		}

		public string Message
		{
			get { return mMessage; }
			set
			{
				mMessage = value;
				mMessageTextView.Text = value;
				UpdateElementSpacing();
				UpdateCloseToggleSpacing();
			}
		}

		/// <summary>
		/// Sets the top margin that separates the toggle from the text above it. Reassigning the
		/// same params object makes the view request a new layout, which editing the margin field
		/// alone does not do.
		/// </summary>
		private void UpdateCloseToggleSpacing()
		{
			if (mIsInitialized)
			{
				if (mCloseToggleView != null)
				{
					LinearLayout.LayoutParams closeToggleLayoutParams = (LinearLayout.LayoutParams)mCloseToggleView.LayoutParameters;
					closeToggleLayoutParams.TopMargin = CloseToggleSpacing;
					mCloseToggleView.LayoutParameters = closeToggleLayoutParams;
				}
			}
		}
		/// <summary>
		/// Left, top and right padding are read back and kept, so the title's status bar top
		/// padding survives; only the bottom changes.
		/// </summary>
		private void UpdateElementSpacing()
		{
			if (mIsInitialized)
			{
				if (mTitleTextView != null && !string.IsNullOrEmpty(mTitleTextView.Text))
				{
					mTitleTextView.SetPadding(mTitleTextView.PaddingLeft, mTitleTextView.PaddingTop, mTitleTextView.PaddingRight, ElementSpacing);
				}
				if (mMessageTextView != null && !string.IsNullOrEmpty(mMessageTextView.Text))
				{
					mMessageTextView.SetPadding(mMessageTextView.PaddingLeft, mMessageTextView.PaddingTop, mMessageTextView.PaddingRight, ElementSpacing);
				}
			}
		}

		/// <summary>
		/// Sets the platform Elevation from MessageElevation and keeps the shadow view hidden on
		/// every call.
		/// </summary>
		private void UpdateElevation()
		{
			Elevation = MessageElevation;
			mCompatShadowView.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Lets subclasses add to or restyle the content column that holds the title, message and
		/// toggle.
		/// </summary>
		protected LinearLayout ContentWrapper
		{
			get { return mMessageContentView; }
		}

		public event EventHandler CloseToggleClicked;
		/// <summary>
		/// PostDelayed with 0 ms queues the invoke on the handler's looper, so subscribers run
		/// after the current click dispatch has returned rather than inside it.
		/// </summary>
		protected virtual void HandleCloseToggleClicked(object sender, EventArgs e)
		{
			int delay = 0;
			mHandler.PostDelayed(() =>
			{
				CloseToggleClicked?.Invoke(this, new EventArgs());
			}, delay);
		}

		/// <summary>
		/// Used as defStyleRes in ApplyAttributes; subclasses can override it to supply their own
		/// fallback style.
		/// </summary>
		protected virtual int DefaultStyle
		{
			get { return Resource.Style.WidgMsg_Prompt_Message_Default_Style; }
		}

		/// <summary>
		/// Detaches the click handler from the toggle before the base class releases the view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && mCloseToggleView != null)
			{
				mCloseToggleView.Click -= HandleCloseToggleClicked;
			}

			base.Dispose(disposing);
		}

	}
}
