/*
 * Loader view that inflates one of several spinner layouts, picked by a style attribute, and
 * stacks a message area beneath it. The constructor reads styled attributes into fields through
 * the property setters, inflates the layouts, then pushes those values onto the message views.
 * Property setters and Set* methods store values first and touch child views only once
 * viewsInitialized is true. This matters because the same setters run during construction, before
 * the child views exist.
 */
using System;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Droid.Source.Layouts;
using AT = MeltaVo.Droid.Source.Widgets.SpecialLoadingWidget.SpecialLoadingStyle;
using Orientation = Android.Widget.Orientation;

namespace MeltaVo.Droid.Source.Widgets
{
	public class SpecialLoaderWidgetView : LinearLayout
	{
		RestrictableLinearLayout messageWrapper;
		AppCompatTextView messageTextView;

		/// <summary>
		/// Replaced in the constructor by the MessageText attribute; TypedArray.GetString returns
		/// null when that attribute is absent.
		/// </summary>
		private string messageText = "loading...";
		private bool showMessage = false;

		Color messageTextColor = Color.DarkGray;
		/// <summary>
		/// Pixels: used as the pixel-size fallback and applied with ComplexUnitType.Px.
		/// </summary>
		int messageTextSize = 20;

		int messageTopSpacing = 0;
		int messageMaxWidth = 0;

		/// <summary>
		/// False until the child views have been inflated and found; setters check it to avoid
		/// using null view fields.
		/// </summary>
		bool viewsInitialized = false;

		public SpecialLoaderWidgetView(IntPtr intpr, JniHandleOwnership handle)
			: base(intpr, handle)
		{
			// No implementation needed
		}

		public SpecialLoaderWidgetView(Context context)
			: this(context, null)
		{
		}

		/// <summary>
		/// Uses the theme attribute SpecialLoaderWidgetViewStyle as the default style, so a theme
		/// can restyle every instance.
		/// </summary>
		public SpecialLoaderWidgetView(Context context, IAttributeSet attrs)
			: this(context, attrs, Resource.Attribute.SpecialLoaderWidgetViewStyle)
		{
		}

		public SpecialLoaderWidgetView(Context context, IAttributeSet attributes, int defStyle)
			: base(context, attributes, defStyle)
		{
			// Values are resolved in order: XML attributes, then the style referenced by defStyle,
			// then the fallback style resource.
			var ta = Context.ObtainStyledAttributes(attributes, Resource.Styleable.SpecialLoaderWidgetView, defStyle, Resource.Style.Widget_LANVEVEX_SpecialLoaderWidgetViewStyle);
			LoadingStyle = (SpecialLoadingWidget.SpecialLoadingStyle)ta.GetInt(Resource.Styleable.SpecialLoaderWidgetView_SpecialLoadingStyle, (int)SpecialLoadingWidget.SpecialLoadingStyle.GarlaTo);
			ShowMessage = ta.GetBoolean(Resource.Styleable.SpecialLoaderWidgetView_MessageVisible, false);
			MessageText = ta.GetString(Resource.Styleable.SpecialLoaderWidgetView_MessageText);
			MessageTextSize = ta.GetDimensionPixelSize(Resource.Styleable.SpecialLoaderWidgetView_MessageTextSize, messageTextSize);
			MessageTextColor = ta.GetColor(Resource.Styleable.SpecialLoaderWidgetView_MessageTextColor, (int)messageTextColor);
			MessageTopSpacing = ta.GetDimensionPixelSize(Resource.Styleable.SpecialLoaderWidgetView_MessageTopSpacing, messageTopSpacing);
			MaxMessageWidth = ta.GetDimensionPixelSize(Resource.Styleable.SpecialLoaderWidgetView_MaxMessageWidth, messageMaxWidth);
			// All values have already been copied into fields, so releasing the TypedArray here
			// loses nothing.
			ta.Recycle();

			// Vertical orientation is what places the message below the loader graphic inflated
			// next.
			LoadHardDefaults();

			var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
			// Mitero and any unrecognized integer from the attribute both fall back to
			// SpecialLoadingStyle2.
			switch (LoadingStyle)
			{
				case AT.Daldaren:
					inflater.Inflate(Resource.Layout.SpecialLoadingStyle1, this);
					break;
				case AT.GarlaTo:
					inflater.Inflate(Resource.Layout.SpecialLoadingStyle3, this);
					break;
				case AT.Yacht:
					inflater.Inflate(Resource.Layout.SpecialLoadingStyleYacht, this);
					break;
				case AT.Mitero:
				default:
					inflater.Inflate(Resource.Layout.SpecialLoadingStyle2, this);
					break;
			}
			// With attachToRoot true, Inflate returns the root (this widget), so the lookups below
			// search the whole widget.
			View messageWidgetView = inflater.Inflate(Resource.Layout.SpecialMessageWidget, this, true);

			messageWrapper = messageWidgetView.FindViewById<RestrictableLinearLayout>(Resource.Id.messageWrapper);
			messageTextView = messageWidgetView.FindViewById<AppCompatTextView>(Resource.Id.messageTextView);

			messageTextView.Text = MessageText;
			messageTextView.SetTextColor(MessageTextColor);
			messageTextView.SetTextSize(ComplexUnitType.Px, MessageTextSize);
			// Only the top padding is replaced; the other sides keep what the layout defined.
			messageWrapper.SetPadding(messageWrapper.PaddingLeft, MessageTopSpacing, messageWrapper.PaddingRight, messageWrapper.PaddingBottom);

			messageWrapper.MaxWidth = MaxMessageWidth;

			messageWrapper.Visibility = ShowMessage ? ViewStates.Visible : ViewStates.Gone;

			// From here on, setters also update the child views.
			viewsInitialized = true;
		}

		private void LoadHardDefaults()
		{
			Orientation = Orientation.Vertical;
			SetGravity(GravityFlags.CenterHorizontal);
		}

		public SpecialLoadingWidget.SpecialLoadingStyle LoadingStyle { get; private set; }

		/// <summary>
		/// Toggles between Visible and Gone, so a hidden message takes no layout space.
		/// </summary>
		public bool ShowMessage
		{
			get => showMessage;
			set
			{
				showMessage = value;
				if (viewsInitialized)
					messageWrapper.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
			}
		}
		public string MessageText
		{
			get => messageText;
			set
			{
				messageText = value;
				if (viewsInitialized)
					messageTextView.Text = value;
			}
		}
		/// <summary>
		/// These private setters only store the value; the public Set* methods below also apply it
		/// to the views.
		/// </summary>
		public Color MessageTextColor
		{
			get => messageTextColor;
			private set
			{
				messageTextColor = value;
			}
		}
		public int MessageTextSize
		{
			get => messageTextSize;
			private set
			{
				messageTextSize = value;
			}
		}
		public int MaxMessageWidth
		{
			get => messageMaxWidth;
			private set
			{
				messageMaxWidth = value;
			}
		}
		public int MessageTopSpacing
		{
			get => messageTopSpacing;
			private set
			{
				messageTopSpacing = value;
			}
		}

		/// <summary>
		/// Changes only the message area's top padding, in pixels, leaving its other padding
		/// unchanged.
		/// </summary>
		public void SetMessageTopSpacing(int pxSpacing)
		{
			MessageTopSpacing = pxSpacing;

			if (viewsInitialized)
				messageWrapper.SetPadding(messageWrapper.PaddingLeft, MessageTopSpacing, messageWrapper.PaddingRight, messageWrapper.PaddingBottom);
		}

		public void SetMaximumMessageWidth(int maxWidthPx)
		{
			MaxMessageWidth = maxWidthPx;
			if (viewsInitialized)
				messageWrapper.MaxWidth = maxWidthPx;
		}

		public void SetMessageColor(Color color)
		{
			MessageTextColor = color;
			if (viewsInitialized)
				messageTextView.SetTextColor(color);
		}

		/// <summary>
		/// Size is in raw pixels, not sp, so it does not scale with the user's font size setting.
		/// </summary>
		public void SetMessageTextSizePX(int textSize)
		{
			MessageTextSize = textSize;
			if (viewsInitialized)
				messageTextView.SetTextSize(ComplexUnitType.Px, textSize);
		}
	}
}
