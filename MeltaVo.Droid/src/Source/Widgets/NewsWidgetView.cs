/*
 * Lays out a news card in code on top of ContentCardView: an icon column on the left and, beside
 * it, a header row with title and timestamp above a message. The constructor builds all children
 * first and then reads styled attributes through the public setters, which write straight into
 * those children. Each change of title, message or timestamp raises ContentsChanged with the
 * current values of all three. Subclasses can hook the icon column through OnIconViewCreated.
 */
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Views;
using MeltaVo.Droid.Source.Controls;
using Android.Graphics.Drawables;
using System;

namespace MeltaVo.Droid.Source.Widgets
{
	public class NewsWidgetView : ContentCardView
	{
		Drawable mIcon;

		LinearLayout mHeaderWrapper;
		LinearLayout mIconWrapper;

		ImageView mIconView;

		SubtitleTextView mTitleView;
		SmallTextView mTimestampView;

		TextView mMessageView;

		string mTimeStamp = string.Empty;
		string mTitle = string.Empty;
		string mMessage = string.Empty;

		/// <summary>
		/// Bottom margin in pixels under the header row, which separates it from the message.
		/// </summary>
		int mMessageMargin = 20;

		int mIconPaddingTop = 0;
		int mIconPaddingRight = 0;
		int mIconPaddingBottom = 0;

		int mIconHeight = 0;
		int mIconWidth = 0;

		public NewsWidgetView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
		{
		}

		public NewsWidgetView(Context context) : this(context, null)
		{
		}

		public NewsWidgetView(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.widg_news_content_default_style)
		{
		}

		public NewsWidgetView(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
		{
			// Children must be built first, because every setter ApplyAttributes calls
			// dereferences a child view without a null check.
			InitializeView();
			ApplyAttributes(attributes, defStyle);
		}

		private void InitializeView()
		{
			// Horizontal row: the icon column first, then the text column to its right.
			LinearLayout contentWrapper = new LinearLayout(Context);
			contentWrapper.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			contentWrapper.Orientation = Orientation.Horizontal;

			LinearLayout iconWrapper = BuildIconView();
			contentWrapper.AddView(iconWrapper);

			LinearLayout contentView = BuildContentView();
			contentWrapper.AddView(contentView);

			AddView(contentWrapper);
		}

		private void ApplyAttributes(IAttributeSet attributes, int defStyle)
		{
			// WidgNews_Content_Default_Style is the fallback style when no style comes from XML or
			// the theme attribute.
			Android.Content.Res.TypedArray a = Context.ObtainStyledAttributes(attributes, Resource.Styleable.NewsWidgetView, defStyle, Resource.Style.WidgNews_Content_Default_Style);

			// These defaults are raw pixels, not dp, because GetDimensionPixelSize returns the
			// default unchanged. For example, a 40 px icon is about 13 dp at density 3.0.
			IconPaddingRight = a.GetDimensionPixelSize(Resource.Styleable.NewsWidgetView_nveIconPaddingRight, 20);
			IconPaddingTop = a.GetDimensionPixelSize(Resource.Styleable.NewsWidgetView_nveIconPaddingTop, 20);
			IconPaddingBottom = a.GetDimensionPixelSize(Resource.Styleable.NewsWidgetView_nveIconPaddingBottom, 20);

			IconHeight = a.GetDimensionPixelSize(Resource.Styleable.NewsWidgetView_nveIconHeight, 40);
			IconWidth = a.GetDimensionPixelSize(Resource.Styleable.NewsWidgetView_nveIconWidth, 40);

			MessageMargin = a.GetDimensionPixelSize(Resource.Styleable.NewsWidgetView_nveMessageMargin, 20);

			// Each of these three setters raises ContentsChanged. During construction the event
			// has no subscribers yet, though an override of RaiseContentsChanged still runs. A
			// missing attribute gives null text.
			Title = a.GetString(Resource.Styleable.NewsWidgetView_nveTitle);
			Message = a.GetString(Resource.Styleable.NewsWidgetView_nveMessage);
			TimeStamp = a.GetString(Resource.Styleable.NewsWidgetView_nveTimestamp);

			Icon = a.GetDrawable(Resource.Styleable.NewsWidgetView_nveIcon);

			a.Recycle();
		}

		public string Title
		{
			get { return mTitle; }
			set
			{
				mTitle = value;
				mTitleView.Text = value;
				// The args carry all three current values, not only the one that changed, so a
				// handler sees the whole new state.
				RaiseContentsChanged(new ContentsChangedEventArgs(mTitle, mMessage, mTimeStamp));
			}
		}
		public string Message
		{
			get { return mMessage; }
			set
			{
				mMessage = value;
				mMessageView.Text = value;
				RaiseContentsChanged(new ContentsChangedEventArgs(mTitle, mMessage, mTimeStamp));
			}
		}
		public string TimeStamp
		{
			get { return mTimeStamp; }
			set
			{
				mTimeStamp = value;
				mTimestampView.Text = value;
				RaiseContentsChanged(new ContentsChangedEventArgs(mTitle, mMessage, mTimeStamp));
			}
		}
		public Drawable Icon
		{
			get { return mIcon; }
			set
			{
				mIcon = value;
				mIconView.SetImageDrawable(value);
			}
		}

		public int IconPaddingRight
		{
			get { return mIconPaddingRight; }
			set
			{
				mIconPaddingRight = value;
				// Left padding is always 0. Each of the three padding setters rewrites all sides
				// from the stored fields, so they can be set in any order.
				mIconWrapper.SetPadding(0, mIconPaddingTop, mIconPaddingRight, mIconPaddingBottom);
			}
		}

		public int IconPaddingBottom
		{
			get { return mIconPaddingBottom; }
			set
			{
				mIconPaddingBottom = value;
				mIconWrapper.SetPadding(0, mIconPaddingTop, mIconPaddingRight, mIconPaddingBottom);
			}
		}

		public int IconPaddingTop
		{
			get { return mIconPaddingTop; }
			set
			{
				mIconPaddingTop = value;
				mIconWrapper.SetPadding(0, mIconPaddingTop, mIconPaddingRight, mIconPaddingBottom);
			}
		}

		public int IconHeight
		{
			get { return mIconHeight; }
			set
			{
				mIconHeight = value;
				// Edits the existing params in place without reassigning them, so the new size
				// takes effect at the next layout pass.
				mIconView.LayoutParameters.Height = value;
			}
		}

		public int IconWidth
		{
			get { return mIconWidth; }
			set
			{
				mIconWidth = value;
				mIconView.LayoutParameters.Width = value;
			}
		}

		public int MessageMargin
		{
			get { return mMessageMargin; }
			set
			{
				// The header's params are LinearLayout.LayoutParams by now. Adding it to a
				// LinearLayout in BuildContentView replaced its plain ViewGroup params with
				// generated ones, so this cast holds once the view is built.
				mMessageMargin = value;
				((LinearLayout.LayoutParams)mHeaderWrapper.LayoutParameters).SetMargins(0, 0, 0, value);
			}
		}

		/// <summary>
		/// Expose the child views so callers can restyle them directly.
		/// </summary>
		public ImageView IconView { get { return mIconView; } }
		public SubtitleTextView TitleView { get { return mTitleView; } }
		public SmallTextView TimeStampView { get { return mTimestampView; } }
		public TextView MessageView { get { return mMessageView; } }

		private LinearLayout BuildIconView()
		{
			mIconWrapper = new LinearLayout(Context);
			mIconWrapper.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			// Top gravity pins the icon to the top of its full-height column when the text beside
			// it is taller.
			mIconWrapper.SetGravity(GravityFlags.Top);
			mIconView = new ImageView(Context);
			mIconView.LayoutParameters = new FrameLayout.LayoutParams(40, 40);
			mIconView.SetScaleType(ImageView.ScaleType.FitXy);
			mIconWrapper.AddView(mIconView);

			// Subclass hook, called after the icon is added and before the column is attached to
			// the row.
			OnIconViewCreated(mIconWrapper);

			return mIconWrapper;
		}

		private LinearLayout BuildContentView()
		{
			LinearLayout contentWrapper = new LinearLayout(Context);
			contentWrapper.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			contentWrapper.Orientation = Orientation.Vertical;

			LinearLayout headerView = BuildHeaderView();
			contentWrapper.AddView(headerView);

			LinearLayout messageView = BuildMessageView();
			contentWrapper.AddView(messageView);

			return contentWrapper;
		}

		private LinearLayout BuildHeaderView()
		{
			mHeaderWrapper = new LinearLayout(Context);
			mHeaderWrapper.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			mHeaderWrapper.Orientation = Orientation.Horizontal;

			mTitleView = new SubtitleTextView(Context);

			// Width 0 with weight 1 lets the title take whatever width the timestamp leaves.
			// TableRow.LayoutParams is a subtype of LinearLayout.LayoutParams, so the weight
			// applies in this horizontal row.
			TableRow.LayoutParams tableTilteParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);

			mTitleView.LayoutParameters = tableTilteParameters;
			mHeaderWrapper.AddView(mTitleView);

			mTimestampView = new SmallTextView(Context);
			mTimestampView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			// Centers the timestamp vertically against the title, whose height can exceed one
			// line.
			mTimestampView.Gravity = GravityFlags.CenterVertical;
			mHeaderWrapper.AddView(mTimestampView);

			return mHeaderWrapper;
		}

		private LinearLayout BuildMessageView()
		{
			LinearLayout messageWrapper = new LinearLayout(Context);
			messageWrapper.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

			mMessageView = new TextView(Context);
			mMessageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			messageWrapper.AddView(mMessageView);

			return messageWrapper;
		}

		public event EventHandler<ContentsChangedEventArgs> ContentsChanged;
		/// <summary>
		/// Virtual so subclasses can act on the change or suppress it before subscribers see it.
		/// </summary>
		protected virtual void RaiseContentsChanged(ContentsChangedEventArgs args)
		{
			ContentsChanged?.Invoke(this, args);
		}

		protected virtual void OnIconViewCreated(LinearLayout iconLayout) { }
		protected virtual void OnContentViewCreated(LinearLayout contentLayout) { }

		/// <summary>
		/// Snapshot of the title, message and timestamp at the moment one of them was set.
		/// </summary>
		public class ContentsChangedEventArgs : EventArgs
		{
			public ContentsChangedEventArgs(string newTitle, string newMessage, string newTimeStamp)
			{
				NewTitle = newTitle;
				NewMessage = newMessage;
				NewTimestamp = newTimeStamp;
			}

			public string NewTitle { get; set; }
			public string NewMessage { get; set; }
			public string NewTimestamp { get; set; }
		}
	}
}
