/*
 * Builds a list row entirely in code, as a vertical content wrapper followed by an optional 1dp
 * bottom line. The constructor converts dp sizes to pixels and resolves colors, ApplyAttributes
 * reads the row type, texts and icons from styled attributes, and BuildViewStructure then creates
 * the children. The row type chooses the right-side control (icon, check mark or switch) and which
 * Click handler the row gets. Public properties store their value and update any existing child
 * view. Setting SubTitleText or Type discards and recreates every child view.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using Orientation = Android.Widget.Orientation;

namespace MeltaVo.Droid.Source.Widgets
{
    public class ListItemWidgetView : LinearLayout
    {

        /// <summary>
        /// Pixel sizes converted from dp once in the constructor; ApplyDimension multiplies by
        /// screen density and the cast truncates, so at density 2.0 the 56dp minimum height becomes
        /// 112 px.
        /// </summary>
        private int normalHeight;
        private int withSubtitleHeight;
        private int iconSize;
        private int padding;
        private int lineHeight;
        /// <summary>
        /// Values read from attributes or set through properties, kept so that BuildViewStructure
        /// can recreate the child views from them.
        /// </summary>
        private string titleText;
        private string subtitleText;
        private string explanationText;
        private Drawable leftIconDrawable;
        private Drawable rightIconDrawable;
        /// <summary>
        /// Chooses the right-side control and the row's click behavior in BuildViewStructure, and
        /// what ItemOn does.
        /// </summary>
        private ListItemWidget.ListItemType type;
        private Color brandColor;
        private Color lineColor;
        private Color subtitleColor;
        private Color disabledColor;

        /// <summary>
        /// Child views are replaced on every BuildViewStructure; rightIcon is only assigned for the
        /// Icon type, and rightControl only for the check mark and switch types.
        /// </summary>
        private AppCompatTextView titleTextView;
        private AppCompatTextView subtitleTextView;
        private AppCompatTextView explanationTextView;
        private ImageView leftIcon;
        private ImageView rightIcon;
        private View rightControl;

        private Context context;

        private IMvxCommand navigateAction;
        private IMvxCommand controlClickedAction;

        /// <summary>
        /// Stored so that SubTitleText can re-apply the on/off state to the control built by a
        /// rebuild.
        /// </summary>
        private bool itemOn;

        /// <summary>
        /// Remembered so that SubTitleText can re-apply a named icon after a rebuild when no left
        /// drawable was given.
        /// </summary>
        private string leftIconDrawableName;
        private string rightIconDrawableName;

        /// <summary>
        /// Runtime wrapping constructor; it runs no setup, so sizes, colors and child views stay
        /// unset.
        /// </summary>
        public ListItemWidgetView (IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle) { }

        public ListItemWidgetView(Context context) : this(context, null) { }

        /// <summary>
        /// Passes listItemWidgetStyle as the default style attribute, so themes can style rows
        /// without per-view attributes.
        /// </summary>
        public ListItemWidgetView(Context context, IAttributeSet attrs) : this (context, attrs, Resource.Attribute.listItemWidgetStyle) {}

        public ListItemWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;

            this.normalHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 56, Resources.DisplayMetrics);
            this.withSubtitleHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 72, Resources.DisplayMetrics);
            this.iconSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, Resources.DisplayMetrics);
            this.padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, Resources.DisplayMetrics);
            this.lineHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, Resources.DisplayMetrics);
            this.brandColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.colorBrand);
            this.lineColor = new Color(ContextCompat.GetColor(context, Resource.Color.list_item_widget_line));
            this.subtitleColor =  new Color(ContextCompat.GetColor(context, Resource.Color.list_item_widget_subtitle));
            this.disabledColor = new Color(ContextCompat.GetColor(context, Resource.Color.list_item_widget_disabled));

            // Attributes must be read before building, because BuildViewStructure uses type, texts
            // and drawables to decide which children to create.
            this.ApplyAttributes(context, attrs, defStyle);
            this.BuildViewStructure();
        }

        private void ApplyAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // Values fall back to the theme attribute style and then to the
            // Pruimpje_ListItemWidget style resource when the layout does not set them.
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.ListItemWidgetView, defStyle, Resource.Style.Pruimpje_ListItemWidget);

            try
            {
                // Type defaults to Normal when the attribute is missing; texts and drawables come
                // back null when missing.
                type = (ListItemWidget.ListItemType) a.GetInt(Resource.Styleable.ListItemWidgetView_type, (int) ListItemWidget.ListItemType.Normal);
                titleText = a.GetString(Resource.Styleable.ListItemWidgetView_titleText);
                subtitleText = a.GetString(Resource.Styleable.ListItemWidgetView_subtitleText);
                explanationText = a.GetString(Resource.Styleable.ListItemWidgetView_explanationText);
                leftIconDrawable = a.GetDrawable(Resource.Styleable.ListItemWidgetView_leftIcon);
                rightIconDrawable = a.GetDrawable(Resource.Styleable.ListItemWidgetView_rightIcon);
            }
            finally
            {
                // Recycle runs in finally so the TypedArray is returned even if a read throws.
                a.Recycle();
            }
        }

        private void BuildViewStructure()
        {
            // Clears earlier children so a rebuild replaces them instead of appending a second
            // row.
            this.RemoveAllViews();

            // Minimum height is 56dp without a subtitle and 72dp with one; an empty string counts
            // as no subtitle.
            this.SetMinimumHeight(string.IsNullOrEmpty(subtitleText) ? normalHeight : withSubtitleHeight);
            Clickable = true;
            this.SetBackground(ContextCompat.GetDrawable(context, Resource.Drawable.default_black_pale_listview_selector));

            var contentWrapper = this.GetContentWrapper();
            var horizontalLayout = this.GetHorizontalLayout();
            contentWrapper.AddView(horizontalLayout);

            // The left icon view is always created and tinted with the brand color; it is hidden
            // (Gone) when there is no drawable so the title moves to the start, and
            // LeftIconDrawable makes it visible again.
            leftIcon = GetImageView(leftIconDrawable);
            leftIcon.SetColorFilter(brandColor);
            if (leftIconDrawable == null)
            {
                leftIcon.Visibility = ViewStates.Gone;
            }
            horizontalLayout.AddView(leftIcon);

            titleTextView = GetTextView(titleText);
            horizontalLayout.AddView(titleTextView);

            // Unsubscribing an absent handler does nothing, so removing all three first leaves the
            // row with no handler before the type adds its own; switching Type therefore never
            // stacks handlers.
            View fillerView = null;
            base.Click -= OnNavigateClicked;
            base.Click -= OnSwitchClicked;
            base.Click -= OnControlClicked;
            switch (type)
            {
                case ListItemWidget.ListItemType.Normal:
                    base.Click -= OnNavigateClicked;
                    base.Click += OnNavigateClicked;
                    break;
                // The filler takes the remaining width, pushing the right icon to the end; Icon
                // rows get no click handler.
                case ListItemWidget.ListItemType.Icon:

                    rightIcon = GetRightImageView(rightIconDrawable);

                    horizontalLayout.AddView(GetFillerView());
                    horizontalLayout.AddView(rightIcon);

                    break;
                // CheckBox rows add no right-side control and no click handler.
                case ListItemWidget.ListItemType.CheckBox:
                    break;
                case ListItemWidget.ListItemType.CheckMark:
                    // The row click runs the command only if one is set now; a command set later
                    // is wired by the ControlClickedAction setter.
                    if (this.controlClickedAction != null)
                    {
                        base.Click += OnControlClicked;
                    }
                    fillerView = GetFillerView();
                    rightControl = GetCheckMark();

                    horizontalLayout.AddView(fillerView);
                    horizontalLayout.AddView(rightControl);

                    break;
                // Tapping the row flips the switch, and the switch's CheckedChange handler then
                // runs ControlClickedAction, so row taps and direct switch taps end in the same
                // command.
                case ListItemWidget.ListItemType.WithSwitch:

                    fillerView = GetFillerView();
                    rightControl = GetSwitch();

                    horizontalLayout.AddView(fillerView);
                    horizontalLayout.AddView(rightControl);

                    base.Click -= OnSwitchClicked;
                    base.Click += OnSwitchClicked;

                    break;
                // No row click handler here; the check mark stays visible and ItemOn only changes
                // its color.
                case ListItemWidget.ListItemType.AlwaysVisibleCheckMark:

                    fillerView = GetFillerView();
                    rightControl = GetCheckMark();

                    horizontalLayout.AddView(fillerView);
                    horizontalLayout.AddView(rightControl);
                    break;
            }

            // The subtitle goes under the horizontal row inside the same wrapper, so both share
            // the vertical centering.
            if (!string.IsNullOrEmpty(subtitleText))
            {
                subtitleTextView = GetSubtitleTextView(subtitleText);
                contentWrapper.AddView(subtitleTextView);
            }

            this.AddView(contentWrapper);

			// Only the AlwaysVisibleCheckMark type is drawn without the separator line.
			if (type != ListItemWidget.ListItemType.AlwaysVisibleCheckMark)
				this.AddView(GetBottomLineView());
        }

        private void OnNavigateClicked(object sender, EventArgs e)
        {
            // Reads the property at click time, so a command assigned after subscription is still
            // used; the parameter is always null.
            this.NavigateAction?.Execute(null);
        }

        /// <summary>
        /// Changing Checked fires the switch's CheckedChange, which passes the new state to
        /// ControlClickedAction.
        /// </summary>
        private void OnSwitchClicked(object sender, EventArgs e)
        {
            var sw = rightControl as SwitchCompat;
            if (sw != null)
            {
                sw.Checked = !sw.Checked;
            }
        }

        private void OnControlClicked(object sender, EventArgs e)
        {
            // Runs the command with a null parameter; the check mark's visibility changes only
            // through ItemOn.
            this.controlClickedAction?.Execute(null);
        }

        private LinearLayout GetContentWrapper()
        {
            var wrapper = new LinearLayout(context);
            wrapper.SetGravity(GravityFlags.CenterVertical);
            wrapper.Orientation = Orientation.Vertical;
            // Weight 1.0 with MatchParent width lets the wrapper take the space left next to other
            // children of this layout.
            wrapper.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1.0f);
            return wrapper;
        }

        private LinearLayout GetHorizontalLayout()
        {
            var hLayout = new LinearLayout(context);
            hLayout.Orientation = Orientation.Horizontal;
            hLayout.SetGravity(GravityFlags.CenterVertical);
            hLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            return hLayout;
        }

        private ImageView GetImageView(Drawable drawable)
        {
            var imgView = new ImageView(context);
            // A square of iconSize with a 16dp start margin (padding * 2); FitXy stretches the
            // drawable to fill the square.
            var lp = new LinearLayout.LayoutParams(iconSize, iconSize);
            lp.LeftMargin = padding * 2;
            imgView.LayoutParameters = lp;
            imgView.SetScaleType(ImageView.ScaleType.FitXy);
            imgView.SetImageDrawable(drawable);
            return imgView;
        }

		private ImageView GetRightImageView(Drawable drawable)
        {
            var imgView = new ImageView(context);
            var lp = new LinearLayout.LayoutParams(iconSize, iconSize);
            lp.LeftMargin = padding * 2;
            // Same square as the left icon, plus a 16dp end margin so the icon keeps off the row
            // edge.
            lp.RightMargin = padding * 2;
            imgView.LayoutParameters = lp;
            imgView.SetScaleType(ImageView.ScaleType.FitXy);
            imgView.SetImageDrawable(drawable);
            return imgView;
        }

        private AppCompatTextView GetTextView(string text)
        {
            var txtView = new AppCompatTextView(context);
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            lp.LeftMargin = padding * 2;
            // The title uses the default text color until NavigateAction assigns a command.
            txtView.LayoutParameters = lp;
            txtView.Text = text;
            return txtView;
        }

        private AppCompatTextView GetSubtitleTextView(string text)
        {
            var txtView = new AppCompatTextView(context);
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            lp.LeftMargin = padding * 2;
            txtView.LayoutParameters = lp;
            txtView.Text = text;
            // 12sp in the subtitle color, set apart from the default-styled title above it.
            txtView.SetTextSize(ComplexUnitType.Sp, 12.0f);
            txtView.SetTextColor(subtitleColor);
            return txtView;
        }

        private View GetBottomLineView()
        {
            var lineView = new View(context);
            lineView.SetBackgroundColor(lineColor);
            // Full width and lineHeight (1dp) tall, coloured by its background.
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, lineHeight);
            lineView.LayoutParameters = lp;
            return lineView;
        }

        private CheckView GetCheckMark()
        {
            var check = new CheckView(context);
            var lp = new LinearLayout.LayoutParams(iconSize, iconSize);
            lp.LeftMargin = padding  * 2;
            lp.RightMargin = padding * 2;
            check.LayoutParameters = lp;
            // Drawn in the brand color; AlwaysVisibleCheckMark rows recolor it through ItemOn.
            check.CheckColor = brandColor;
            return check;
        }

        private CheckView GetDisabledCheckMark()
        {
            var check = new CheckView(context);
            var lp = new LinearLayout.LayoutParams(iconSize, iconSize);
            lp.LeftMargin = padding * 2;
            lp.RightMargin = padding * 2;
            check.LayoutParameters = lp;
            check.CheckColor = disabledColor;
            return check;
        }

        private SwitchCompat GetSwitch()
        {
            var s = new SwitchCompat(context);
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            lp.LeftMargin = padding * 2;
            lp.RightMargin = padding * 2;
            s.LayoutParameters = lp;

            // CheckedChange fires for user taps and for programmatic changes, including row clicks
            // and ItemOn, and passes the new state as a boxed bool; the command is read at fire
            // time, so no rewiring is needed when it changes.
            s.CheckedChange += (sender, e) =>
            {
                this.ControlClickedAction?.Execute(e.IsChecked);
            };
            return s;
        }

        private View GetFillerView()
        {
            var filler = new View(context);
            // Weight 1.0 makes the filler absorb leftover width, so the control added after it
            // sits at the row's end.
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1.0f);
            filler.LayoutParameters = lp;
            return filler;
        }

        public IMvxCommand NavigateAction
        {
            get { return this.navigateAction; }
            // A non-null command colors the title in the brand color; setting null leaves the
            // color as it was. The navigate handler itself is only wired for Normal rows.
            set
            {
                this.navigateAction = value;
                if (this.navigateAction != null && titleTextView != null)
                {
                    titleTextView.SetTextColor(this.brandColor);
                }
            }
        }

        public IMvxCommand ControlClickedAction
        {
            get { return this.controlClickedAction; }
            // For CheckMark rows the click handler is removed and then added back only for a
            // non-null command, so repeated sets never register it twice.
            set
            {
                this.controlClickedAction = value;

                if (type == ListItemWidget.ListItemType.CheckMark)
                {
                    base.Click -= OnControlClicked;
                    if (this.controlClickedAction != null)
                    {
                        base.Click += OnControlClicked;
                    }
                }
            }
        }

        public bool ItemOn
        {
            get { return this.itemOn; }
            // CheckBox, Normal and Icon rows only store the value. WithSwitch sets Checked, which
            // raises CheckedChange and can run ControlClickedAction.
            set
            {
                this.itemOn = value;
                switch (type)
                {
                    case ListItemWidget.ListItemType.CheckBox:

                        break;

                    case ListItemWidget.ListItemType.CheckMark:

                        var check = rightControl as CheckView;
                        if (check != null)
                        {
                            check.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                        }

                        break;

                    case ListItemWidget.ListItemType.WithSwitch:

                        var sw = rightControl as SwitchCompat;
                        if (sw != null)
                        {
                            sw.Checked = value;
                        }

                        break;

                    case ListItemWidget.ListItemType.AlwaysVisibleCheckMark:

						var alwaysVisibleCheck = rightControl as CheckView;
						if (alwaysVisibleCheck != null)
						{
                            alwaysVisibleCheck.CheckColor = this.itemOn ? brandColor : disabledColor;
						}

						break;
                }
            }
        }

        public string TitleText
        {
            get { return titleText; }
            set
            {
                this.titleText = value;
                if (this.titleTextView != null)
                {
                    this.titleTextView.Text = value;
                }
            }
        }

        /// <summary>
        /// Rebuilds because height and the subtitle view depend on the subtitle, then re-applies
        /// state the new child views lack: the title color from NavigateAction, a named left icon
        /// when no drawable exists, and ItemOn.
        /// </summary>
        public string SubTitleText
        {
            get 
            { 
                return this.subtitleText; 
            }
            set
            { 
                this.subtitleText = value;
                if (this.subtitleTextView != null)
                {
                    this.subtitleTextView.Text = value;
                }

                this.BuildViewStructure();
                this.NavigateAction = this.navigateAction;
                if (this.leftIconDrawable == null && this.leftIconDrawableName != null)
                {
                    this.LeftIconDrawableName = this.leftIconDrawableName;
                }
                // The command is cleared while ItemOn is re-applied, so setting the rebuilt
                // switch's Checked does not run ControlClickedAction; it is restored afterwards.
                var action = this.controlClickedAction;
                this.controlClickedAction = null;
                this.ItemOn = this.itemOn;
                this.controlClickedAction = action;
                this.Invalidate();
            }
        }

        public string ExplanationText
        {
            get { return this.explanationText; }
            set
            { 
                this.explanationText = value;
                if (this.explanationTextView != null)
                {
                    this.explanationTextView.Text = value;
                }
            }
        }

        /// <summary>
        /// Always makes the left icon visible, undoing the Gone set during building when there was
        /// no drawable.
        /// </summary>
        public Drawable LeftIconDrawable
        {
            get { return this.leftIconDrawable; }
            set
            {
                this.leftIconDrawable = value;
                if (this.leftIcon != null)
                {
                    this.leftIcon.SetImageDrawable(value);
                    this.leftIcon.Visibility = ViewStates.Visible;
                }
            }
        }

        public Drawable RightIconDrawable
        {
            get { return this.rightIconDrawable; }
            set
            {
                this.rightIconDrawable = value;
                if (this.rightIcon != null)
                {
                    this.rightIcon.SetImageDrawable(value);
                    this.rightIcon.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// The name is stored even when no icon view exists, and SubTitleText re-applies it after a
        /// rebuild.
        /// </summary>
        public string LeftIconDrawableName
        {
            get
            {
                return this.leftIconDrawableName;
            }
            set
            {
                this.leftIconDrawableName = value;
                if (this.leftIcon != null)
                {
                    this.leftIcon.SetDrawableByName(this.Context, value);
                    this.leftIcon.Visibility = ViewStates.Visible;
                }
            }
        }

        public string RightIconDrawableName
        {
            get
            {
                return this.rightIconDrawableName;
            }
            // Only takes effect when rightIcon exists, which needs the Icon type to have been
            // built.
            set
            {
                this.rightIconDrawableName = value;
                if (this.rightIcon != null)
                {
                    this.rightIcon.SetDrawableByName(this.Context, value);
                    this.rightIcon.Visibility = ViewStates.Visible;
                }
            }
        }

        public ListItemWidget.ListItemType Type
        {
            get { return this.type; }
            // Rebuilds all children, because the type decides which controls and click handlers
            // exist.
            set
            { 
                this.type = value;
                this.BuildViewStructure();
                this.Invalidate();
            }
        }
    }

}
