/*
 * Builds and rebuilds the view tree of a card that shows one PaymentWeek. The card has a header
 * row with an optional tinted icon and a title, a list of payments whose detail blocks expand and
 * collapse, and an optional payslips button panel. Styling comes from XML attributes, read once in
 * the constructor, and from property setters. Each setter stores its value and calls
 * ReloadCardContents, which removes every child view and builds the whole tree again from current
 * values, except while the constructor is still running. Per-payment dropdowns are recorded in two
 * dictionaries during each build, so ExpandPayment, CollapsePayment and the arrow-toggling handler
 * always act on the latest views. User actions surface as three public events: payslip button
 * clicks, payment week changes, and a single payment expanding or collapsing.
 */
using System;
using Android.Content;
using AndroidX.AppCompat.Widget;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Views;
using Android.Graphics;
using System.Collections.Generic;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Core.Model;
using MeltaVo.Core.Utils;
using Android.OS;
using System.Linq;
using Java.Lang;
using Android.Text.Style;
using Android.Text;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Core.Helpers;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation;
using Orientation = Android.Widget.Orientation;
using LinearDropdown = MeltaVo.Droid.Source.Layouts.LinearDropdown;

namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// Card view whose whole content is rebuilt from scratch whenever a styling value or the
    /// PaymentWeek changes; no individual child view is updated in place, apart from the arrow text
    /// on payment amounts.
    /// </summary>
    public class PaymentWeekCardWidgetView : ContentCardView
    {
        // Some statics
        private const string CharacterUp = "▲";
        /// <summary>
        /// Arrow glyphs appended to each payment amount; OnPaymentDropdownStateChanged swaps one
        /// for the other by plain string replacement, so the amount text must not itself contain
        /// either glyph.
        /// </summary>
        private const string CharacterDown = "▼";
        
        // Some constants
        private const int IconSizeDefault = 20;

        // The padding
        private int mContentPaddingLeft;
        /// <summary>
        /// Overall padding set through SetOverallContentPadding, applied to the wrapper around
        /// header and payments but not to the button panel.
        /// </summary>
        private int mContentPaddingRight;
        private int mContentPaddingBottom;
        private int mContentPaddingTop;
        private int mPaymentHeaderPaddingTop;
        private int mPaymentHeaderPaddingBottom;
        private int mPaymentDetailPaddingLeft;
        private int mPaymentDetailPaddingRight;
        private int mPaymentDetailPaddingBottom;
        private int mPaymentDetailPaddingTop;
        /// <summary>
        /// Payslip button padding in left, right, top, bottom fields, filled by SetButtonPadding
        /// whose parameters come in left, top, right, bottom order.
        /// </summary>
        private int mButtonPaddingLeft;
        private int mButtonPaddingRight;
        private int mButtonPaddingTop;
        private int mButtonPaddingBottom;

        // Icon dimensions
        private int mCardIconWidth;
        /// <summary>
        /// Icon size in pixels; the width is also used to indent the payments list, so it takes
        /// effect even when no icon drawable is set.
        /// </summary>
        private int mCardIconHeight;

        // Some spacings
        private int mHoziontalElementSpacing;
        /// <summary>
        /// Spacing values are raw pixel counts, as read with GetDimensionPixelSize, and are applied
        /// as padding or margins without further conversion.
        /// </summary>
        private int mHeaderSpacingBottom;
        private int mPaymentInfoHorizontalPadding;
        private int mDetailSpacing;
        private int mPaymentsVerticalSpacing;
        private int mPaymentSeperationSpacing;

        // The content attributes
        private Drawable mCardIcon;
        private Drawable mButtonBackground;
        private Drawable mPaymentHeaderBackground;
        /// <summary>
        /// Text sizes in pixels; CreateTextView applies them with ComplexUnitType.Px, so no
        /// scaled-pixel conversion happens here.
        /// </summary>
        private int mTextSizeDefault;
        private int mTextSizeAccent;

        // The colors
        private Color mIconTintColor;
        private Drawable mButtonPanelBackground;
        private Color mNormalTextColor;
        private Color mAccentTextColor;
        private Color mNoPaymentsTextColor;
        private ColorStateList mPayslipsButtonTextColor;
        /// <summary>
        /// Defaults to true, so the payslips button panel is built unless a caller turns it off.
        /// </summary>
        private bool mShowPayslipsButton = true;
        private Color mPaymentSeperatorColor;

        // Some flags
        private bool mIsInitializing = true;

        // The data
        private PaymentWeek mPaymentWeek;

        // The widgets
        private LinearLayout mTotalWrapperLayout;
        private LinearLayout mContentWrapperLayout;
        private FrameLayout mHeaderWrapperLayout;
        private LinearLayout mPaymentsWrapperLayout;
        private LinearLayout mPayslipButtonPanelLayout;
        private LinearLayout mPayslipsButtonLayout;
        private AppCompatTextView mPayslipButtonTextView;

        // The indexed dictionary for the payment dropdowns
        private Dictionary<int, LinearDropdownLayout> mIndexedPaymentDropdowns = new Dictionary<int, LinearDropdownLayout>();
        /// <summary>
        /// Both dictionaries are refilled on every build: the first maps a payment's position in
        /// PaymentWeek.Payments to its dropdown, the second maps each dropdown to the tag placed on
        /// that payment's amount label. They are cleared before each rebuild because Dictionary.Add
        /// throws on a key that is already present.
        /// </summary>
        private Dictionary<LinearDropdownLayout, string> mRenderedPaymentDetails = new Dictionary<LinearDropdownLayout, string>();

        // Some typed value attributes
        private TypedValue paymentHeaderBackgroundValue;

        // The typed array with the settings
        private TypedArray settings;

        /// <summary>
        /// Constructor that is used when inflating via an XML layout
        /// </summary>
        /// <param name="intpr"></param>
        /// <param name="handle"></param>
        public PaymentWeekCardWidgetView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Passes null attributes, so the attribute block in the main constructor is skipped and
        /// every styling value keeps its field default.
        /// </summary>
        public PaymentWeekCardWidgetView(Context context) : this(context, null)
        {
        }

        /// <summary>
        /// Supplies paymentweekCardWidgetStyle as the default style attribute, so a theme can style
        /// every instance of the card.
        /// </summary>
        public PaymentWeekCardWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.paymentweekCardWidgetStyle)
        {
        }

        /// <summary>
        /// Every setter called here reaches ReloadCardContents, which does nothing while
        /// mIsInitializing is true. All attributes are therefore stored first, and a single
        /// LoadContents call builds the tree at the end.
        /// </summary>
        public PaymentWeekCardWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Now grab any and all attributes
            if (attrs != null)
            {
                // Attribute lookup falls back to the theme attribute given by defStyle and then to
                // the PaymentWeekCardWidget style resource when the XML element leaves an
                // attribute out.
                this.settings = context.ObtainStyledAttributes(attrs, Resource.Styleable.PaymentWeekCardWidgetView, defStyle, Resource.Style.PaymentWeekCardWidget);
                int contentPadding = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_contentPaddingOverall, 0);
                SetOverallContentPadding(contentPadding, contentPadding, contentPadding, contentPadding);
                int paymentHeaderPaddingVertical = settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentHeaderPaymentPaddingTopAndBottom, 0);
                SetPaymentHeaderPadding(paymentHeaderPaddingVertical, paymentHeaderPaddingVertical);
                int paymentDetailPadding = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentDetailsContentPadding, 0);
                SetPaymentDetailPadding(paymentDetailPadding, paymentDetailPadding, paymentDetailPadding, paymentDetailPadding);

                // The single size attribute is used for both width and height, so the icon is
                // always square when styled from XML; it defaults to 20 px.
                int iconSizeCommon = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_cardIconSizeBoth, IconSizeDefault);
                SetIconSize(iconSizeCommon, iconSizeCommon);

                int buttonHorizontalPadding = settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_payslipsButtonContentPadding_horizontal, 0);
                int buttonVerticalPadding = settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_payslipsButtonContentPadding_vertical, 0);
                SetButtonPadding(buttonHorizontalPadding, buttonVerticalPadding, buttonHorizontalPadding, buttonVerticalPadding);

                GeneralHorizontalElementSpacing = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_horizontalElemSpacingGeneral, 0);
                HeaderBottomSpacing = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_cardHeaderSpacingBottom, 0);
                PaymentsSectionVerticalSpacing = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentsSectionVerticalSpacing, 0);
                PaymentDetailsSpacing = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentDetailsSpacing, 0);
                PaymentSeperationSpacing = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentSeperationVerticalSpacing, 0);
                PaymentInfoHorizontalPadding = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_PaymentInfoHorizontalPadding, 0);

                IconDrawable = this.settings.GetDrawable(Resource.Styleable.PaymentWeekCardWidgetView_widget_cardIcon);
                NormalTextColor = this.settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_normalTextColor, Color.DarkGray);
                NoPaymentsTextColor = this.settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_noPaymentsTextColor, Color.DarkGray);
                AccentTextColor = this.settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_accentTextColor, Color.Black);
                IconTint = this.settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_iconTint, Color.Transparent);

                PaymentSeperatorColor = settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentSeperatorColor, Color.LightGray);

                // The type has to be determined for the button panel background
                TypedValue paymentHeaderButtonPanelBGValue = settings.PeekValue(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentsButtonPanelBackground);
                if (paymentHeaderButtonPanelBGValue != null)
                {
                    // PeekValue exposes the raw resource type. A reference or string is loaded as
                    // a drawable, while an inline colour literal of any of the four colour
                    // encodings is wrapped in a ColorDrawable. Any other type leaves
                    // ButtonPanelBackground unset, so the panel gets no background.
                    if (paymentHeaderButtonPanelBGValue.Type == DataType.Reference || paymentHeaderButtonPanelBGValue.Type == DataType.String)
                    {
                        Drawable buttonPanelBgPaymentHeaderValue = settings.GetDrawable(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentsButtonPanelBackground);
                        if (buttonPanelBgPaymentHeaderValue != null)
                        {
                            ButtonPanelBackground = buttonPanelBgPaymentHeaderValue;
                        }
                    }
                    else if (paymentHeaderButtonPanelBGValue.Type == DataType.IntColorArgb4 || paymentHeaderButtonPanelBGValue.Type == DataType.IntColorRgb8 || paymentHeaderButtonPanelBGValue.Type == DataType.IntColorRgb4 || paymentHeaderButtonPanelBGValue.Type == DataType.IntColorArgb8)
                    {
                        Color paymentHeaderButtonPanelBgColor = settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentsButtonPanelBackground, Color.Transparent);
                        ButtonPanelBackground = CreateColorDrawable(paymentHeaderButtonPanelBgColor);
                    }
                }

                // Same type dispatch as the panel background above, here for the background of the
                // payslip button itself.
                TypedValue paymentButtonBGValue = settings.PeekValue(Resource.Styleable.PaymentWeekCardWidgetView_widget_payslipsButtonBackground);
                if (paymentButtonBGValue != null)
                {
                    if (paymentButtonBGValue.Type == DataType.Reference || paymentButtonBGValue.Type == DataType.String)
                    {
                        Drawable buttonBgPaymentHeaderValue = settings.GetDrawable(Resource.Styleable.PaymentWeekCardWidgetView_widget_payslipsButtonBackground);
                        if (buttonBgPaymentHeaderValue != null)
                        {
                            ButtonBackground = buttonBgPaymentHeaderValue;
                        }
                    }
                    else if (paymentButtonBGValue.Type == DataType.IntColorArgb4 || paymentButtonBGValue.Type == DataType.IntColorRgb8 || paymentButtonBGValue.Type == DataType.IntColorRgb4 || paymentButtonBGValue.Type == DataType.IntColorArgb8)
                    {
                        Color paymentHeaderButtonPanelBgColor = settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_payslipsButtonBackground, Color.Transparent);
                        ButtonBackground = CreateColorDrawable(paymentHeaderButtonPanelBgColor);
                    }
                }

                // The type has to be determined for the payment header background
                paymentHeaderBackgroundValue = settings.PeekValue(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentHeaderBackground);
                // The peeked value is kept in a field so CreatePaymentHeaderBackground can read
                // it. That method must run before settings.Recycle below, because it reads from
                // the TypedArray again.
                if (paymentHeaderBackgroundValue != null)
                {
                    CreatePaymentHeaderBackground();
                }

                // The payslips button text color falls back to black
                ColorStateList payslipsButtonTextColor = settings.GetColorStateList(Resource.Styleable.PaymentWeekCardWidgetView_widget_payslipsButtonTextColor);
                // GetColorStateList returns null when the attribute is absent; the fallback is a
                // list that maps every view state to black.
                if (payslipsButtonTextColor == null)
                {
                    payslipsButtonTextColor = CreateColorStateList(Color.Black);
                }
                PayslipsButtonTextColor = payslipsButtonTextColor;

                // Defaults of 15 and 14 are pixel values, not scaled pixels, because
                // CreateTextView uses ComplexUnitType.Px.
                DefaultTextSize = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_textSizeDefault, 15);
                AccentTextSize = this.settings.GetDimensionPixelSize(Resource.Styleable.PaymentWeekCardWidgetView_widget_textSizeAccent, 14);

                // Finally just recycle the style
                settings.Recycle();
            }
            // Runs whether or not attributes were given. PaymentWeek is still null here, so the
            // first build holds only an empty vertical wrapper until a PaymentWeek is assigned.
            LoadContents();

            // After the loading has ignored all events
            mIsInitializing = false;
        }

        /// <summary>
        /// Turns the peeked header background value into PaymentHeaderBackground by the same
        /// reference-or-colour dispatch used for the button backgrounds. Other value types leave
        /// the background null, and payment headers are then built without one.
        /// </summary>
        private void CreatePaymentHeaderBackground()
        {
            if (paymentHeaderBackgroundValue != null)
            {
                if (paymentHeaderBackgroundValue.Type == DataType.Reference || paymentHeaderBackgroundValue.Type == DataType.String)
                {
                    Drawable defaultPaymentHeaderValue = settings.GetDrawable(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentHeaderBackground);
                    if (defaultPaymentHeaderValue != null)
                    {
                        PaymentHeaderBackground = defaultPaymentHeaderValue;
                    }
                }
                else if (paymentHeaderBackgroundValue.Type == DataType.IntColorArgb4 || paymentHeaderBackgroundValue.Type == DataType.IntColorRgb8 || paymentHeaderBackgroundValue.Type == DataType.IntColorRgb4 || paymentHeaderBackgroundValue.Type == DataType.IntColorArgb8)
                {
                    Color paymentHeaderBgColor = settings.GetColor(Resource.Styleable.PaymentWeekCardWidgetView_widget_paymentHeaderBackground, Color.Transparent);
                    PaymentHeaderBackground = CreateColorDrawable(paymentHeaderBgColor);
                }
            }
        }

        /// <summary>
        /// Central rebuild step called by every setter. A PaymentWeek assignment, a colour change
        /// or a padding change each discards the entire tree and all dropdown state, so expanded
        /// payments come back collapsed unless a caller expands them again.
        /// </summary>
        private void ReloadCardContents()
        {
            if (!mIsInitializing)
            {
                ClearCardContents();
                LoadContents();
            }
        }

        /// <summary>
        /// After the first LoadContents the card always holds one child, the total wrapper, so from
        /// then on every reload clears both dictionaries and the views. The ChildCount guard only
        /// matters before that first build.
        /// </summary>
        private void ClearCardContents()
        {
            if (ChildCount > 0)
            {
                mIndexedPaymentDropdowns.Clear();
                mRenderedPaymentDetails.Clear();
                RemoveAllViews();
            }
        }

        /// <summary>
        /// Builds the tree top-down: a vertical wrapper, then content (header and payments) and the
        /// optional button panel, but only when PaymentWeek is set. With a null PaymentWeek an
        /// empty wrapper is still added, so ChildCount stays at one.
        /// </summary>
        private void LoadContents()
        {
            mTotalWrapperLayout = new LinearLayout(Context);
            mTotalWrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            mTotalWrapperLayout.Orientation = Orientation.Vertical;

            if (PaymentWeek != null)
            {
                // The out parameters store the header and payments layouts in fields while the
                // content wrapper is built.
                mContentWrapperLayout = BuildContentLayout(out mHeaderWrapperLayout, out mPaymentsWrapperLayout);

                mTotalWrapperLayout.AddView(mContentWrapperLayout);

                if (ShowPayslipsButton)
                {
                    // Only reached with a non-null PaymentWeek, which CreatePayslipButton relies
                    // on for PayslipCount and its texts.
                    mPayslipButtonPanelLayout = BuildButtonPanel(out mPayslipsButtonLayout, out mPayslipButtonTextView);
                    mTotalWrapperLayout.AddView(mPayslipButtonPanelLayout);
                }
            }

            AddView(mTotalWrapperLayout);
            RequestLayout();
        }

        /// <summary>
        /// Horizontal strip holding a single payslip button; the strip carries
        /// ButtonPanelBackground and the button carries ButtonBackground, so the two can differ.
        /// </summary>
        private LinearLayout BuildButtonPanel(out LinearLayout payslipButtonLayout, out AppCompatTextView payslipButtonTextView)
        {
            LinearLayout buttonPanelWrapper = new LinearLayout(Context);
            buttonPanelWrapper.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            buttonPanelWrapper.Orientation = Orientation.Horizontal;

            if (ButtonPanelBackground != null)
            {
                buttonPanelWrapper.SetBackground(ButtonPanelBackground);
            }

            payslipButtonLayout = CreatePayslipButton(out payslipButtonTextView);
            // Fixed resource id on the button, so it can be located by id inside the card.
            payslipButtonLayout.Id = Resource.Id.payments_payslip_button;
            buttonPanelWrapper.AddView(payslipButtonLayout);

            return buttonPanelWrapper;
        }

        /// <summary>
        /// Text and enabled state both depend on PayslipCount. With 0 payslips the button is
        /// disabled and shows NoPayslipsText; with 3 it is enabled and shows ShowPayslipsText.
        /// </summary>
        private LinearLayout CreatePayslipButton(out AppCompatTextView buttonTextView)
        {
            LinearLayout payslipButtonLayout = new LinearLayout(Context);
            payslipButtonLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            payslipButtonLayout.Orientation = Orientation.Horizontal;
            payslipButtonLayout.SetGravity(GravityFlags.Center);
            payslipButtonLayout.Clickable = true;
            // Padding comes from SetButtonPadding, which the XML constructor feeds with the same
            // horizontal value for left and right and the same vertical value for top and bottom.
            payslipButtonLayout.SetPadding(ButtonPaddingLeft, ButtonPaddingTop, ButtonPaddingRight, ButtonPaddingBottom);
            payslipButtonLayout.Enabled = PaymentWeek.PayslipCount > 0;

            if (ButtonBackground != null)
            {
                // The same Drawable instance is set on every build and is not copied, unlike the
                // payment header background.
                payslipButtonLayout.SetBackground(ButtonBackground);
            }

            buttonTextView = CreateTextView(PaymentWeek.PayslipCount > 0 ? PaymentWeek.ShowPayslipsText : PaymentWeek.NoPayslipsText, DefaultTextSize, PayslipsButtonTextColor);
            buttonTextView.Id = Resource.Id.payments_payslip_button_base_text;
            buttonTextView.Gravity = GravityFlags.Center;
            buttonTextView.AlignCenter();

            // PayslipButtonClicked only forwards to RaisePayslipButtonClicked; Dispose
            // unsubscribes it from the button referenced by mPayslipsButtonLayout.
            payslipButtonLayout.Click += PayslipButtonClicked;

            payslipButtonLayout.AddView(buttonTextView);

            return payslipButtonLayout;
        }

        /// <summary>
        /// Vertical stack of header then payments, inset by the overall content padding; the button
        /// panel is outside this wrapper and so is not inset.
        /// </summary>
        private LinearLayout BuildContentLayout(out FrameLayout headerLayout, out LinearLayout paymentsContentLayout)
        {
            LinearLayout wrapperLayout = new LinearLayout(Context);
            wrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            wrapperLayout.Orientation = Orientation.Vertical;
            wrapperLayout.SetPadding(OverallPaddingLeft, OverallPaddingTop, OverallPaddingRight, OverallPaddingBottom);

            headerLayout = BuildHeaderLayout();
            paymentsContentLayout = BuildPaymentsContentLayout();

            wrapperLayout.AddView(headerLayout);
            wrapperLayout.AddView(paymentsContentLayout);

            return wrapperLayout;
        }

        /// <summary>
        /// Layers two rows with the same structure in a FrameLayout. visibleWrapperLayout shows the
        /// title but holds an invisible icon, and bgHackLayout shows the icon but holds an
        /// invisible label. Invisible views still take up space, so both rows measure alike and the
        /// icon and title line up.
        /// </summary>
        private FrameLayout BuildHeaderLayout()
        {
            FrameLayout headerContentLayout = new FrameLayout(Context);
            headerContentLayout.LayoutParameters = new FrameLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            // HeaderBottomSpacing is added to the frame and to both rows. The frame's height is
            // its tallest row plus its own padding, so the gap under the title is twice the value:
            // 8 px of spacing gives 16 px.
            headerContentLayout.SetPadding(headerContentLayout.PaddingLeft,
                                      headerContentLayout.PaddingTop,
                                      headerContentLayout.PaddingRight,
                                      headerContentLayout.PaddingBottom + HeaderBottomSpacing);

            LinearLayout visibleWrapperLayout = new LinearLayout(Context);
            visibleWrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            visibleWrapperLayout.Orientation = Orientation.Horizontal;
            visibleWrapperLayout.SetPadding(visibleWrapperLayout.PaddingLeft,
                                         visibleWrapperLayout.PaddingTop,
                                         visibleWrapperLayout.PaddingRight,
                                         visibleWrapperLayout.PaddingBottom + HeaderBottomSpacing);
            visibleWrapperLayout.SetGravity(GravityFlags.CenterVertical);

            LinearLayout bgHackLayout = new LinearLayout(Context);
            bgHackLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            bgHackLayout.Orientation = Orientation.Horizontal;
            bgHackLayout.SetPadding(bgHackLayout.PaddingLeft,
                                         bgHackLayout.PaddingTop,
                                         bgHackLayout.PaddingRight,
                                         bgHackLayout.PaddingBottom + HeaderBottomSpacing);
            bgHackLayout.SetGravity(GravityFlags.CenterVertical);

            if (IconDrawable != null)
            {
                ImageView iconView = new ImageView(Context);
                LinearLayout.LayoutParams iconParams = new LinearLayout.LayoutParams(CardIconWidth, CardIconHeight);
                iconView.LayoutParameters = iconParams;
                iconView.SetImageDrawable(IconDrawable);
                // SetColorFilter with a single colour tints the icon. With the XML default of
                // Color.Transparent, the colour filter applies a fully transparent colour.
                iconView.SetColorFilter(IconTint);
                bgHackLayout.AddView(iconView);

                ImageView bgIconView = new ImageView(Context);
                LinearLayout.LayoutParams bgParams = new LinearLayout.LayoutParams(CardIconWidth, CardIconHeight);
                bgIconView.LayoutParameters = bgParams;
                bgIconView.SetImageDrawable(IconDrawable);
                bgIconView.SetColorFilter(IconTint);
                bgIconView.Visibility = ViewStates.Invisible;
                // Invisible copy kept only for its size, so the title in this row starts at the
                // same x as the title would next to the visible icon.
                visibleWrapperLayout.AddView(bgIconView);
            }

            AppCompatTextView visibleHeaderLabel = CreateTextView(PaymentWeek.HeaderTitle, AccentTextSize, AccentTextColor);
            visibleHeaderLabel.SetTypeface(visibleHeaderLabel.Typeface, TypefaceStyle.Bold);
            // Without an icon the title gets no extra left padding and sits flush with the content
            // padding.
            if (IconDrawable != null) // Need to move it a tad
            {
                visibleHeaderLabel.SetPadding(visibleHeaderLabel.PaddingLeft + GeneralHorizontalElementSpacing,
                                       visibleHeaderLabel.PaddingTop,
                                       visibleHeaderLabel.PaddingRight,
                                       visibleHeaderLabel.PaddingBottom);
            }
            visibleWrapperLayout.AddView(visibleHeaderLabel);

            // Placeholder label with the same text size, style and padding as the title, kept
            // invisible. It sizes the icon row's height like the title row, so its red background
            // colour is never drawn.
            AppCompatTextView bgHeaderLabel = CreateTextView("bg", AccentTextSize, AccentTextColor);
            bgHeaderLabel.SetTypeface(visibleHeaderLabel.Typeface, TypefaceStyle.Bold);
            bgHeaderLabel.SetBackgroundColor(Color.Red);
            if (IconDrawable != null) // Need to move it a tad
            {
                bgHeaderLabel.SetPadding(bgHeaderLabel.PaddingLeft + GeneralHorizontalElementSpacing,
                                                  bgHeaderLabel.PaddingTop,
                                                  bgHeaderLabel.PaddingRight,
                                                  bgHeaderLabel.PaddingBottom);
            }
            bgHeaderLabel.Visibility = ViewStates.Invisible;
            bgHackLayout.AddView(bgHeaderLabel);

            headerContentLayout.AddView(visibleWrapperLayout);
            // Added after visibleWrapperLayout, so in the FrameLayout this row is drawn on top;
            // only its icon is visible.
            headerContentLayout.AddView(bgHackLayout);

            return headerContentLayout;
        }

        /// <summary>
        /// Replaces the label's text with one space carrying an ImageSpan of the card icon, tinted
        /// with the label's current text colour and sized to one line height. IconDrawable must be
        /// non-null, or the GetConstantState call throws a NullReferenceException.
        /// </summary>
        private void SetupEuroSignLabel(AppCompatTextView euroSignLabel)
        {
            Drawable originalDrawable = IconDrawable;
            // A fresh instance from the constant state, mutated, so the colour filter below does
            // not change the shared icon used in the header.
            Drawable drawable = originalDrawable.GetConstantState().NewDrawable().Mutate();

            drawable.SetColorFilter(new Android.Graphics.Color(euroSignLabel.CurrentTextColor), global::Android.Graphics.PorterDuff.Mode.SrcAtop);
            int drawableSize = euroSignLabel.LineHeight;
            drawable.SetBounds(0, 0, drawableSize, drawableSize);

            ImageSpan span = new ImageSpan(drawable);
            SpannableString spannableString = new SpannableString(" ");
            // Exclusive-exclusive span covering only the single space character, so text inserted
            // next to it does not extend the image span.
            spannableString.SetSpan(span, 0, 1, SpanTypes.ExclusiveExclusive);
            euroSignLabel.TextFormatted = spannableString;
        }

        /// <summary>
        /// Builds the payments list, with a 1 px separator line between consecutive payments and a
        /// no-payments message when the list is empty.
        /// </summary>
        private LinearLayout BuildPaymentsContentLayout()
        {
            LinearLayout overviewContentLayout = new LinearLayout(Context);
            overviewContentLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            overviewContentLayout.Orientation = Orientation.Vertical;

            // Indents payments so they start under the title rather than under the icon: a 20 px
            // icon plus 8 px spacing gives a 28 px left padding.
            int paddingHorizontalBase = CardIconWidth + GeneralHorizontalElementSpacing;
            overviewContentLayout.SetPadding(paddingHorizontalBase, PaymentsSectionVerticalSpacing, overviewContentLayout.PaddingRight, PaymentsSectionVerticalSpacing);
            if (PaymentWeek.Payments.Count < 1)
            {
                // With no payments the indent is dropped, so the message aligns with the icon's
                // left edge and uses only PaymentInfoHorizontalPadding inside its wrapper.
                overviewContentLayout.SetPadding(0, PaymentsSectionVerticalSpacing, overviewContentLayout.PaddingRight, PaymentsSectionVerticalSpacing);

                LinearLayout noPaymentsWrapper = new LinearLayout(Context);
                noPaymentsWrapper.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
                noPaymentsWrapper.SetPadding(PaymentInfoHorizontalPadding, noPaymentsWrapper.PaddingTop, PaymentInfoHorizontalPadding, noPaymentsWrapper.PaddingBottom);

                AppCompatTextView noPaymentsTextView = CreateTextView(PaymentWeek.NoPaymentsInWeekText, DefaultTextSize, NoPaymentsTextColor);
                noPaymentsTextView.Id = Resource.Id.payments_no_payments_label;
                noPaymentsTextView.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
                noPaymentsWrapper.AddView(noPaymentsTextView);

                overviewContentLayout.AddView(noPaymentsWrapper);
            }
            // currentIndex is the payment's position in PaymentWeek.Payments; it becomes the
            // dictionary key, the event index and part of the amount label tag.
            int currentIndex = 0;
            int totalPayments = PaymentWeek.Payments.Count;
            foreach (Payment payment in PaymentWeek.Payments)
            {
                LinearLayout paymentWrapper = CreateSinglePaymentLayout(currentIndex, payment);
                overviewContentLayout.AddView(paymentWrapper);
                currentIndex++;
                // Create a separator between payments, not after the last one
                if (currentIndex < totalPayments)
                {
                    LinearLayout seperatorWrapper = new LinearLayout(Context);
                    seperatorWrapper.Orientation = Orientation.Vertical;

                    LinearLayout.LayoutParams seperatorParams = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
                    seperatorParams.SetMargins(0, PaymentSeperationSpacing, 0, PaymentSeperationSpacing);
                    // Height is forced to 1 px after the WrapContent constructor. The margins put
                    // PaymentSeperationSpacing above and below the line, so the distance between
                    // two payments is twice that value plus 1 px.
                    seperatorParams.Height = 1;
                    seperatorWrapper.LayoutParameters = seperatorParams;
                    seperatorWrapper.SetBackgroundColor(PaymentSeperatorColor);

                    overviewContentLayout.AddView(seperatorWrapper);
                }
            }

            return overviewContentLayout;
        }

        /// <summary>
        /// One payment is a clickable header followed by its detail dropdown. The header is passed
        /// in as the dropdown's trigger, which ties the two together.
        /// </summary>
        private LinearLayout CreateSinglePaymentLayout(int idx, Payment payment)
        {
            LinearLayout wrapperLayout = new LinearLayout(Context);
            wrapperLayout.Orientation = Orientation.Vertical;
            wrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);

            LinearLayout headerWrapper = CreatePaymentHeader(idx, payment);
            wrapperLayout.AddView(headerWrapper);

            // Must run after CreatePaymentHeader has built the header, since the header view
            // becomes the dropdown trigger.
            wrapperLayout.AddView(CreatePaymentDetailDropdown(idx, payment, headerWrapper));

            return wrapperLayout;
        }

        /// <summary>
        /// Builds a payment header row: date on the left, amount with an arrow on the right,
        /// layered in a FrameLayout. A layout listener then narrows the date side so long dates
        /// wrap instead of running under the amount.
        /// </summary>
        private LinearLayout CreatePaymentHeader(int idx, Payment payment)
        {
            LinearLayout paymentHeaderLayout = new LinearLayout(Context);
            paymentHeaderLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            paymentHeaderLayout.Orientation = Orientation.Vertical;
            paymentHeaderLayout.Clickable = true;

            // Determine our content wrapper layout
            FrameLayout contentWrapperLayout = new FrameLayout(Context);
            contentWrapperLayout.LayoutParameters = new FrameLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            // PaymentInfoHorizontalPadding is used on both sides so header text lines up with the
            // detail block below, which uses the same inset.
            contentWrapperLayout.SetPadding(PaymentInfoHorizontalPadding, paymentHeaderLayout.PaddingTop + PaymentHeaderPaddingTop,
                                             PaymentInfoHorizontalPadding, paymentHeaderLayout.PaddingBottom + PaymentHeaderPaddingBottom);
            
            // The header background
            if (PaymentHeaderBackground != null)
            {
                try
                {
                    // Each header gets its own drawable made from the constant state rather than
                    // sharing PaymentHeaderBackground's instance. If that drawable's managed
                    // wrapper has already been disposed, as Dispose does to it, the exception is
                    // logged and the header is built without a background.
                    contentWrapperLayout.SetBackground(PaymentHeaderBackground.Mutate().GetConstantState().NewDrawable());
                }
                catch (ObjectDisposedException ode)
                {
                    LogTrace.TaggedTrace("PaymentWeekCardWidgetView", "Can't mutate a drawable that has been disposed", ode);
                }
            }

            // The left part needs to be weight is automatically determined by the right part
            LinearLayout leftSideLayout = new LinearLayout(Context);
            // Both sides start MatchParent and overlap in the frame; EnsureCorrectTextWrapping
            // later shrinks the left side to the space the amount leaves free.
            leftSideLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            leftSideLayout.Orientation = Orientation.Horizontal;
            leftSideLayout.SetGravity(GravityFlags.Left);

            // The right part is wrap content
            LinearLayout rightSideLayout = new LinearLayout(Context);
            rightSideLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            rightSideLayout.Orientation = Orientation.Horizontal;
            rightSideLayout.SetGravity(GravityFlags.Right);

            // Date and amount label
            AppCompatTextView rightDateLabel = CreateTextView(payment.FullPayDateText, AccentTextSize, NormalTextColor);
            rightDateLabel.Id = Resource.Id.payment_header_date_label;
            rightDateLabel.LayoutParameters = new ViewGroup.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            // Adds 2 px of right padding to the date label.
            rightDateLabel.SetPadding(rightDateLabel.PaddingLeft, rightDateLabel.PaddingTop, rightDateLabel.PaddingRight + 2, rightDateLabel.PaddingBottom);
            rightDateLabel.Gravity = GravityFlags.Left;

            // Converts 24 dp to pixels for the current screen; at a density of 2.0 this is 48 px
            // of left padding, which keeps a minimum gap between the date and the amount.
            int spacingInDp = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 24, Resources.DisplayMetrics);

            // Four spaces separate the amount from the down arrow, which marks a collapsed
            // payment; the arrow is swapped in place by OnPaymentDropdownStateChanged.
            AppCompatTextView rightAmountLabel = CreateTextView(payment.AmountText + "    " + CharacterDown, AccentTextSize, NormalTextColor);
            rightAmountLabel.Id = Resource.Id.payment_header_amount_label;
            // The tag is the key OnPaymentDropdownStateChanged uses to find this label again;
            // mRenderedPaymentDetails stores the identical string for the dropdown.
            rightAmountLabel.Tag = CreateTagForPayment(payment, idx);
            rightAmountLabel.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
            rightAmountLabel.SetPadding(rightAmountLabel.PaddingLeft + spacingInDp, rightAmountLabel.PaddingTop, rightAmountLabel.PaddingRight, rightAmountLabel.PaddingBottom);
            rightAmountLabel.Gravity = GravityFlags.Right;

            // Passes the frame, the left side and the amount label to GlobalRowLayoutListener
            // together with EnsureCorrectTextWrapping, and registers the listener on the frame's
            // view tree observer for global layout passes.
            GlobalRowLayoutListener layoutListener = new GlobalRowLayoutListener(contentWrapperLayout, leftSideLayout, rightAmountLabel, EnsureCorrectTextWrapping);
            contentWrapperLayout.ViewTreeObserver.AddOnGlobalLayoutListener(layoutListener);

            leftSideLayout.AddView(rightDateLabel);
            rightSideLayout.AddView(rightAmountLabel);

            contentWrapperLayout.AddView(leftSideLayout);
            contentWrapperLayout.AddView(rightSideLayout);

            paymentHeaderLayout.AddView(contentWrapperLayout);

            return paymentHeaderLayout;
        }

        /// <summary>
        /// Sets the left side's width to what the amount leaves free in the frame: a frame measured
        /// at 600 px with a 180 px amount gives the date side 420 px. It reads measured widths, so
        /// it gives meaningful values only after a measure pass.
        /// </summary>
        private void EnsureCorrectTextWrapping(View frameLayout, LinearLayout leftLayout, AppCompatTextView amountLabel)
        {
            int frameWidth = frameLayout.MeasuredWidth;
            int amountWidth = amountLabel.MeasuredWidth;

            ViewGroup.LayoutParams newLayout = leftLayout.LayoutParameters;
            newLayout.Width = frameWidth - amountWidth;

            // Assigning LayoutParameters again, rather than only changing the width field, is what
            // makes the view request a new layout with the changed width.
            leftLayout.LayoutParameters = newLayout;
        }

        /// <summary>
        /// Wraps a payment's three detail blocks in a LinearDropdownLayout triggered by the header.
        /// It subscribes to state changes for the arrow and to expand and collapse for the public
        /// event, then records the dropdown in both dictionaries under the payment's index.
        /// </summary>
        private LinearDropdownLayout CreatePaymentDetailDropdown(int idx, Payment payment, View trigger)
        {
            LinearDropdownLayout dropdown = new LinearDropdownLayout(Context);
            dropdown.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            dropdown.Orientation = Orientation.Vertical;
            dropdown.Trigger = trigger;

            LinearLayout innerLayout = new LinearLayout(Context);
            innerLayout.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            innerLayout.Orientation = Orientation.Vertical;
            innerLayout.SetPadding(PaymentInfoHorizontalPadding, innerLayout.PaddingTop, PaymentInfoHorizontalPadding, innerLayout.PaddingBottom);
            innerLayout.Clickable = true;

            LinearLayout benificiantValueLayout = CreatePaymentDetailsLabel(payment.BenificiantLabel, payment.Benificiant);
            benificiantValueLayout.Id = Resource.Id.payment_detail_benificiant_label;

            LinearLayout banknumberValueLayout = CreatePaymentDetailsLabel(payment.BanknumberLabel, payment.BankNumber);
            banknumberValueLayout.Id = Resource.Id.payment_detail_banknumber_label;

            LinearLayout descriptionValueLayout = CreatePaymentDetailsLabel(payment.DescriptionLabel, payment.Description);
            descriptionValueLayout.Id = Resource.Id.payment_detail_description_label;

            innerLayout.AddView(benificiantValueLayout);
            innerLayout.AddView(banknumberValueLayout);
            innerLayout.AddView(descriptionValueLayout);

            // Tapping the expanded details also toggles the dropdown, so the user can collapse it
            // from the body as well as from the header.
            innerLayout.Click += (s, e) => dropdown.Toggle(true);

            dropdown.AddView(innerLayout);

            dropdown.DropdownStateChanged += OnPaymentDropdownStateChanged;

            // Subscribe to the new methods
            dropdown.Expanded += (s, e) => RaiseSinglePaymentStateChanged(idx, LinearDropdown.LinearDropdownState.Expanded);
            dropdown.Collapsed += (s, e) => RaiseSinglePaymentStateChanged(idx, LinearDropdown.LinearDropdownState.Collapsed);

            // Add throws if idx or the dropdown is already present, which is why ClearCardContents
            // empties both dictionaries before every rebuild.
            mIndexedPaymentDropdowns.Add(idx, dropdown);
            mRenderedPaymentDetails.Add(dropdown, CreateTagForPayment(payment, idx));

            return dropdown;
        }

        /// <summary>
        /// One detail block: a caption over its value. Vertical margins of PaymentDetailsSpacing on
        /// both sides add up between adjacent blocks, so a spacing of 6 px leaves 12 px between two
        /// blocks.
        /// </summary>
        private LinearLayout CreatePaymentDetailsLabel(string label, string value)
        {
            LinearLayout labelLayout = new LinearLayout(Context);
            LinearLayout.LayoutParams labelLayoutLp = new LinearLayout.LayoutParams(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
            labelLayoutLp.SetMargins(0, PaymentDetailsSpacing, 0, PaymentDetailsSpacing);
            labelLayout.LayoutParameters = labelLayoutLp;
            labelLayout.Orientation = Orientation.Vertical;

            // Caption uses the default size with the accent colour, while the value below uses the
            // accent size with the normal colour.
            AppCompatTextView textLabel = CreateTextView(label, DefaultTextSize, AccentTextColor);
            labelLayout.AddView(textLabel);

            TextView valueLabel = CreateTextView(value, AccentTextSize, NormalTextColor);
            labelLayout.AddView(valueLabel);

            return labelLayout;
        }

        private AppCompatTextView CreateTextView(string txt, int txtSize, Color textColor)
        {
            // Wraps the colour in a ColorStateList that applies it in every view state.
            return CreateTextView(txt, txtSize, CreateColorStateList(textColor));
        }

        private AppCompatTextView CreateTextView(string txt, int txtSize, ColorStateList textColor)
        {
            AppCompatTextView txtView = new AppCompatTextView(Context);
            txtView.LayoutParameters = new LinearLayout.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
            txtView.SetTextColor(textColor);
            txtView.Text = txt;
            txtView.AlignCenter();
            // Pixel units, because the sizes come from GetDimensionPixelSize or raw pixel
            // defaults; sizing in SP here would apply font scaling a second time.
            txtView.SetTextSize(ComplexUnitType.Px, txtSize);

            return txtView;
        }

        #region Event Handlers

        private void PayslipButtonClicked(object sender, EventArgs e)
        {
            RaisePayslipButtonClicked();
        }

        /// <summary>
        /// Swaps the arrow on a payment's amount label when its dropdown changes state. The
        /// dropdown's parent is the single-payment wrapper and that wrapper's parent is the
        /// payments list, so the tag search covers every payment header in the list.
        /// </summary>
        private void OnPaymentDropdownStateChanged(object sender, LinearDropdown.DropdownStateChangedEventArgs args)
        {
            // Determine our header
            View frameLayout = (View)args.Dropdown.Parent.Parent;
            // The indexer throws if the dropdown was not recorded by CreatePaymentDetailDropdown
            // in the current build.
            string renderedDetailsHash = mRenderedPaymentDetails[args.Dropdown];
            // The tag ends in the payment's index, so it is unique within one build even when two
            // payments produce the same text.
            View detailAmountView = frameLayout.FindViewWithTag(renderedDetailsHash);
            if (detailAmountView is TextView)
            {
                TextView detailAmountLabel = (TextView)detailAmountView;
                string newText = detailAmountLabel.Text;
                // Collapsed turns ▲ into ▼ and any other state turns ▼ into ▲; replacing a glyph
                // that is not present leaves the text unchanged.
                if (args.NewState == LinearDropdown.LinearDropdownState.Collapsed)
                {
                    newText = newText.Replace(CharacterUp, CharacterDown);
                }
                else
                {
                    newText = newText.Replace(CharacterDown, CharacterUp);
                }
                detailAmountLabel.Text = newText;
            }
        }

        protected string CreateTagForPayment(Payment payment, int indexInWeek)
        {
            // Joins the payment's string form and its index with an underscore; for index 2 the
            // tag ends in "_2".
            return payment + "_" + indexInWeek;
        }
        #endregion

        #region Color Helper Methods

        protected Drawable CreateColorDrawable(Color color)
        {
            return new Android.Graphics.Drawables.ColorDrawable(color);
        }

        /// <summary>
        /// A single empty state set matches every view state, so the returned list yields the same
        /// colour whether the view is enabled, pressed or disabled.
        /// </summary>
        protected ColorStateList CreateColorStateList(Color color)
        {
            int[][] states = new int[][] {
                                        new int[] { }
                                    };
            int[] colors = new int[] {
                                        (int)color
                                    };
            return new ColorStateList(states, colors);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the card icon
        /// </summary>
        /// <value>The card icon.</value>
        public Drawable IconDrawable
        {
            get
            {
                return mCardIcon;
            }
            set
            {
                mCardIcon = value;
                // Like every styling setter below, triggers a full rebuild of the card once
                // construction has finished.
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the icon tint color.
        /// </summary>
        /// <value>The icon tint.</value>
        public Color IconTint
        {
            get { return mIconTintColor; }
            set
            {
                mIconTintColor = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the background of the button panel
        /// </summary>
        /// <value>The button panel background.</value>
        public Drawable ButtonPanelBackground
        {
            get { return mButtonPanelBackground; }
            set
            {
                mButtonPanelBackground = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the background for the individual button elements
        /// </summary>
        /// <value>The button background.</value>
        public Drawable ButtonBackground
        {
            get { return mButtonBackground; }
            set
            {
                mButtonBackground = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the header background.
        /// </summary>
        /// <value>The header background.</value>
        public Drawable PaymentHeaderBackground
        {
            get { return mPaymentHeaderBackground; }
            set
            {
                mPaymentHeaderBackground = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the color of the normal text.
        /// </summary>
        /// <value>The color of the normal text.</value>
        public Color NormalTextColor
        {
            get { return mNormalTextColor; }
            set
            {
                mNormalTextColor = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the color of the no payments text.
        /// </summary>
        /// <value>The color of the no payments text.</value>
        public Color NoPaymentsTextColor
        {
            get { return mNoPaymentsTextColor; }
            set
            {
                mNoPaymentsTextColor = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the color of the accent text.
        /// </summary>
        /// <value>The color of the accent text.</value>
        public Color AccentTextColor
        {
            get { return mAccentTextColor; }
            set
            {
                mAccentTextColor = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the color of the seperator of the payments.
        /// </summary>
        /// <value>The color of the payment seperator.</value>
        public Color PaymentSeperatorColor
        {
            get { return mPaymentSeperatorColor; }
            set
            {
                mPaymentSeperatorColor = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the payslips button.
        /// </summary>
        /// <value><c>true</c> if show payslips button; otherwise, <c>false</c>.</value>
        public bool ShowPayslipsButton
        {
            get { return mShowPayslipsButton; }
            set
            {
                mShowPayslipsButton = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets the color of the payslips button text.
        /// </summary>
        /// <value>The color of the payslips button text.</value>
        public ColorStateList PayslipsButtonTextColor
        {
            get { return mPayslipsButtonTextColor; }
            // Private setter; outside callers change this colour through SetTextColor, which
            // accepts a single colour for all states.
            private set
            {
                mPayslipsButtonTextColor = value;
                ReloadCardContents();
            }
        }

        public int DefaultTextSize
        {
            get { return mTextSizeDefault; }
            set
            {
                mTextSizeDefault = value;
                ReloadCardContents();
            }
        }

        public int AccentTextSize
        {
            get { return mTextSizeAccent; }
            set
            {
                mTextSizeAccent = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Compromise for the positioning of the element within the Header.
        /// Gets or sets the general spacing for horizontal elements.
        /// </summary>
        /// <value>The general spacing for horizontal elements.</value>
        public int GeneralHorizontalElementSpacing
        {
            get { return mHoziontalElementSpacing; }
            set
            {
                mHoziontalElementSpacing = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the spacing between the header and the payments.
        /// </summary>
        /// <value>The header bottom spacing.</value>
        public int HeaderBottomSpacing
        {
            get { return mHeaderSpacingBottom; }
            set
            {
                mHeaderSpacingBottom = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the spacing between the payment detail header and the body.
        /// </summary>
        /// <value>The payment detail spacing.</value>
        public int PaymentDetailsSpacing
        {
            get { return mDetailSpacing; }
            set
            {
                mDetailSpacing = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the payments section vertical spacing.
        /// This is the vertical spacing at the start and end of each payment section
        /// </summary>
        /// <value>The payments section vertical spacing.</value>
        public int PaymentsSectionVerticalSpacing
        {
            get { return mPaymentsVerticalSpacing; }
            set
            {
                mPaymentsVerticalSpacing = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Gets or sets the payment info horizontal spacing.
        /// This is the horizontal spacing at the start and end that occur within the expanded payment details
        /// </summary>
        /// <value>The payment info horizontal spacing.</value>
        public int PaymentInfoHorizontalPadding
        {
            get { return mPaymentInfoHorizontalPadding; }
            set
            {
                mPaymentInfoHorizontalPadding = value;
                ReloadCardContents();
            }
        }
        #endregion

        #region Padding variables
        /// <summary>
        /// Read-only padding values; they change only through the Set…Padding methods, each of
        /// which triggers a rebuild.
        /// </summary>
        public int OverallPaddingLeft { get { return mContentPaddingLeft; } }
        public int OverallPaddingRight { get { return mContentPaddingRight; } }
        public int OverallPaddingTop { get { return mContentPaddingTop; } }
        public int OverallPaddingBottom { get { return mContentPaddingBottom; } }

        public int PaymentDetailPaddingLeft { get { return mPaymentDetailPaddingLeft; } }
        public int PaymentDetailPaddingRight { get { return mPaymentDetailPaddingRight; } }
        public int PaymentDetailPaddingTop { get { return mPaymentDetailPaddingTop; } }
        public int PaymentDetailPaddingBottom { get { return mPaymentDetailPaddingBottom; } }

        public int PaymentHeaderPaddingTop { get { return mPaymentHeaderPaddingTop; } }
        public int PaymentHeaderPaddingBottom { get { return mPaymentHeaderPaddingBottom; } }

        public int ButtonPaddingLeft { get { return mButtonPaddingLeft; } }
        public int ButtonPaddingRight { get { return mButtonPaddingRight; } }
        public int ButtonPaddingTop { get { return mButtonPaddingTop; } }
        public int ButtonPaddingBottom { get { return mButtonPaddingBottom; } }
        #endregion

        #region Icon dimens
        public int CardIconWidth { get { return mCardIconWidth; } }
        public int CardIconHeight { get { return mCardIconHeight; } }
        #endregion

        /// <summary>
        /// Gets or sets the payment speration spacing.
        /// </summary>
        /// <value>The payment seperation spacing.</value>
        public int PaymentSeperationSpacing
        {
            get { return mPaymentSeperationSpacing; }
            set
            {
                mPaymentSeperationSpacing = value;
                ReloadCardContents();
            }
        }

        /// <summary>
        /// Assigning a week raises OnPaymentWeekChanged before the rebuild, so handlers see the new
        /// PaymentWeek while the old views are still shown. Assigning null rebuilds the card as an
        /// empty wrapper.
        /// </summary>
        public PaymentWeek PaymentWeek
        {
            get { return mPaymentWeek; }
            set
            {
                mPaymentWeek = value;
                RaisePaymentWeekChanged();
                ReloadCardContents();
                // LoadContents has already requested a layout during the rebuild; this requests
                // another, which also covers the constructor period when the rebuild is skipped.
                RequestLayout();
            }
        }

        #region Padding public methods

        // This will apply the padding EVERYWHERE
        public void SetOverallContentPadding(int left, int top, int right, int bottom)
        {
            mContentPaddingLeft = left;
            mContentPaddingTop = top;
            mContentPaddingRight = right;
            mContentPaddingBottom = bottom;
            // Stores all four sides before rebuilding, so one rebuild covers the whole change.
            ReloadCardContents();
        }

        public void SetPaymentDetailPadding(int left, int top, int right, int bottom)
        {
            mPaymentDetailPaddingLeft = left;
            mPaymentDetailPaddingTop = top;
            mPaymentDetailPaddingRight = right;
            mPaymentDetailPaddingBottom = bottom;
            ReloadCardContents();
        }

        public void SetPaymentHeaderPadding(int top, int bottom)
        {
            mPaymentHeaderPaddingTop = top;
            mPaymentHeaderPaddingBottom = bottom;
            ReloadCardContents();
        }

        public void SetButtonPadding(int left, int top, int right, int bottom)
        {
            mButtonPaddingLeft = left;
            mButtonPaddingRight = right;
            mButtonPaddingBottom = bottom;
            mButtonPaddingTop = top;
            ReloadCardContents();
        }

        /// <summary>
        /// Sets the size of the icon.
        /// This icon is shown at the left of the card title.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public void SetIconSize(int width, int height)
        {
            mCardIconWidth = width;
            mCardIconHeight = height;
            ReloadCardContents();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the color of the button panel.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetButtonPanelBackgroundColor(Color color)
        {
            ButtonPanelBackground = CreateColorDrawable(color);
        }

        /// <summary>
        /// Sets the color of the button background.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetButtonBackgroundColor(Color color)
        {
            ButtonBackground = CreateColorDrawable(color);
        }

        /// <summary>
        /// Sets the text color of the payslips button text.
        /// Use the colors that resound with the button background color.
        /// </summary>
        /// <param name="textColor">Text color.</param>
        public void SetTextColor(Color textColor)
        {
            // Affects only the payslip button text; other labels take their colours from
            // NormalTextColor, AccentTextColor and NoPaymentsTextColor.
            PayslipsButtonTextColor = CreateColorStateList(textColor);
        }

        /// <summary>
        /// index is the payment's position in PaymentWeek.Payments; an index with no dropdown,
        /// including any index while PaymentWeek is null, is ignored. The dropdown looked up
        /// belongs to the latest build.
        /// </summary>
        public void ExpandPayment(int index, bool doAnimate = true)
        {
            if (mIndexedPaymentDropdowns.ContainsKey(index))
            {
                LinearDropdownLayout dropdown = mIndexedPaymentDropdowns[index];
                dropdown.Expand(doAnimate);
            }
        }

        public void CollapsePayment(int index, bool doAnimate = true)
        {
            if (mIndexedPaymentDropdowns.ContainsKey(index))
            {
                LinearDropdownLayout dropdown = mIndexedPaymentDropdowns[index];
                dropdown.Collapse(doAnimate);
            }
        }

        /// <summary>
        /// Calls ReInitializeIfNecessary on each dropdown of the current build; with no payments
        /// rendered it does nothing.
        /// </summary>
        public void ReInitializePaymentExpandedStates()
        {
            if (mIndexedPaymentDropdowns.Count > 0)
            {
                foreach (KeyValuePair<int, LinearDropdownLayout> indexedDropdown in mIndexedPaymentDropdowns)
                {
                    LinearDropdownLayout dropdown = indexedDropdown.Value;
                    if (dropdown != null)
                    {
                        dropdown.ReInitializeIfNecessary();
                    }
                }
            }
        }
        #endregion

        #region Event

        public event EventHandler<PaymentWeekCardWidget.PayslipButtonClickEventArgs> OnPayslipButtonClicked;

        private void RaisePayslipButtonClicked()
        {
            // The handler is copied to a local before the null check so an unsubscribe between the
            // check and the call cannot make it null.
            EventHandler<PaymentWeekCardWidget.PayslipButtonClickEventArgs> handler = OnPayslipButtonClicked;
            if (handler != null)
            {
                handler(this, new PaymentWeekCardWidget.PayslipButtonClickEventArgs(PaymentWeek));
            }
        }

        public event EventHandler<PaymentWeekCardWidget.PaymentWeekChangedEventArgs> OnPaymentWeekChanged;

        /// <summary>
        /// Raises the payment week changed event.
        /// </summary>
        private void RaisePaymentWeekChanged()
        {
            EventHandler<PaymentWeekCardWidget.PaymentWeekChangedEventArgs> handler = OnPaymentWeekChanged;
            if (handler != null)
            {
                // Carries the new PaymentWeek, which may be null when the week is cleared.
                handler(this, new PaymentWeekCardWidget.PaymentWeekChangedEventArgs(PaymentWeek));
            }
        }

        public event EventHandler<PaymentWeekCardWidget.PaymentDropdownStateChangedEventArgs> OnSinglePaymentStateChanged;

        private void RaiseSinglePaymentStateChanged(int paymentIndex, LinearDropdown.LinearDropdownState newState)
        {
            EventHandler<PaymentWeekCardWidget.PaymentDropdownStateChangedEventArgs> handler = OnSinglePaymentStateChanged;
            if (handler != null)
            {
                // Reports the index captured at build time and the state the dropdown has moved
                // to.
                handler(this, new PaymentWeekCardWidget.PaymentDropdownStateChangedEventArgs(paymentIndex, newState));
            }
        }
        #endregion

        /// <summary>
        /// On disposing, detaches this view's handlers from the dropdowns of the latest build and
        /// from the payslip button, then disposes the four styling drawables. Any header build that
        /// happens afterwards meets a disposed background and takes the logged
        /// ObjectDisposedException path in CreatePaymentHeader.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Decouple the global handlers
            if (disposing)
            {
                foreach (KeyValuePair<LinearDropdownLayout, string> value in mRenderedPaymentDetails)
                {
                    value.Key.DropdownStateChanged -= OnPaymentDropdownStateChanged;
                }

                if (mPayslipsButtonLayout != null)
                {
                    mPayslipsButtonLayout.Click -= PayslipButtonClicked;
                }

                PaymentHeaderBackground?.Dispose();
                ButtonBackground?.Dispose();
                ButtonPanelBackground?.Dispose();
                IconDrawable?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
