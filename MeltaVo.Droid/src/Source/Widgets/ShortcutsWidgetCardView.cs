/*
 * Builds a card that shows a title row above a vertical list of tappable shortcut rows, each an
 * icon followed by a text label, with separators between rows. The constructor creates the view
 * tree first and then reads styled attributes, whose property setters write straight into that
 * tree. Assigning ShortcutNavigations, or changing most shortcut styling properties, clears every
 * row and rebuilds the list from mShortcuts. Click handlers are kept in a dictionary keyed by row,
 * so they can be unsubscribed on detach or dispose and subscribed again on reattach.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using Exception = System.Exception;
using Math = System.Math;
using Orientation = Android.Widget.Orientation;

namespace MeltaVo.Droid.Source.Widgets
{
    public class ShortcutsWidgetCardView : ContentCardView
    {
        /// <summary>
        /// Root vertical layout and the card's only child added here; it holds the title row
        /// followed by the items wrapper.
        /// </summary>
        LinearLayout mWrapper;
        LinearLayout mTitleLayout;
        AppCompatTextView mTitleTextView;
        LinearLayout mItemsWrapperLayout;
        /// <summary>
        /// One entry per shortcut, in display order; the row sits at child index 0 of each entry,
        /// and every entry except the last also holds a separator.
        /// </summary>
        List<LinearLayout> mShortcutLayouts;

        Drawable mTitleBackground;
        ColorStateList mTitleTextColor;

        Drawable mShortcutBackground;
        ColorStateList mShortcutTextColor;
        Color mShortcutIconTint;
        Color mShortcutSeperatorColor;

        List<ShortcutNavigation> mShortcuts;
        /// <summary>
        /// Maps each shortcut row to the exact delegate subscribed to its Click event, because
        /// removing an event handler needs that same delegate instance.
        /// </summary>
        Dictionary<LinearLayout, EventHandler> mShortcutClickHandlers;

        /// <summary>
        /// -1 matches the fallback LoadAttributes passes when no size attribute is set; sizes are
        /// applied as pixels.
        /// </summary>
        int mTitleTextSize = -1;
        int mShortcutTextSize = -1;
        /// <summary>
        /// Pixel defaults that match the fallbacks LoadAttributes passes to GetDimensionPixelSize.
        /// </summary>
        int mShortcutIconSize = 75;
        int mShortcutIconSpacing = 25;
        int mTitleHorizontalPadding = 0;
        int mTitleVerticalPadding = 0;
        int mShortcutHorizontalPadding = 0;
        int mShortcutVerticalPadding = 0;
        int mShortcutSeperatorHeight = 0;

        string mTitle = string.Empty;

        /// <summary>
        /// Runtime wrapper constructor for an existing Java object; it runs neither InitItems nor
        /// the view setup, so no child views are built on this path.
        /// </summary>
        public ShortcutsWidgetCardView(IntPtr javaReference, JniHandleOwnership owner) : base(javaReference, owner)
        {
        }

        public ShortcutsWidgetCardView(Context context) : this(context, null)
        {
        }

        /// <summary>
        /// Uses cardViewStyle as the default style attribute, so the theme's card style applies
        /// when none is given.
        /// </summary>
        public ShortcutsWidgetCardView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.cardViewStyle)
        {
        }

        /// <summary>
        /// The order is required: InitItems creates the collections that ClearShortcuts uses,
        /// SetupWrapperView creates the views the setters write to, and only then does
        /// LoadAttributes run those setters.
        /// </summary>
        public ShortcutsWidgetCardView(Context context, IAttributeSet attrs, int styleDef) : base(context, attrs, styleDef)
        {
            InitItems();
            SetupWrapperView(context);
            LoadAttributes(context, attrs, styleDef);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Unsubscribes row handlers but leaves them in the dictionary, so OnAttachedToWindow
            // can subscribe them again.
            DisposeAllConnectedClickHandlers();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Subscribes the handlers kept from before detaching, so rows respond to taps again
            // after the view returns to a window.
            ReattachAllConnectedClickHandlers();
        }

        private void InitItems()
        {
            mShortcutClickHandlers = new Dictionary<LinearLayout, EventHandler>();
            mShortcutLayouts = new List<LinearLayout>();
            mShortcuts = new List<ShortcutNavigation>();
        }

        private void LoadAttributes(Context context, IAttributeSet attrs, int styleDef)
        {
            // Values not set in the layout XML or through styleDef come from the default style
            // resource passed as the last argument.
            TypedArray settings =
                context.ObtainStyledAttributes(attrs, Resource.Styleable.ShortcutsWidgetCardView, styleDef,
                    Resource.Style.LANVEVEX_ShortcutsWidgetCardView_Default);
            
            Title = settings.GetString(Resource.Styleable.ShortcutsWidgetCardView_swctitle);


            // LoadBackgroundSetting returns a transparent drawable when the attribute is absent,
            // so this null check only matters when the drawable lookup itself yields null.
            Drawable titleBackground = LoadBackgroundSetting(settings, Resource.Styleable.ShortcutsWidgetCardView_swcTitleBackground);
            if (titleBackground != null)
            {
                TitleBackground = titleBackground;
            }
            
            ColorStateList titleTextColor = settings.GetColorStateList(Resource.Styleable.ShortcutsWidgetCardView_swcTitleTextColor);
            // A missing title color falls back to a black state list that uses one color for every
            // state.
            TitleTextColor = titleTextColor ?? CreateStateListForColor(Color.Black);

            // Read as pixels, with -1 when the attribute is not set.
            TitleTextSize = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcTitleTextSize, -1);


            Drawable shortcutBackground = LoadBackgroundSetting(settings, Resource.Styleable.ShortcutsWidgetCardView_swcShortcutBackground);
            if (shortcutBackground != null)
            {
                ShortcutBackground = shortcutBackground;
            }

            ColorStateList shortcutTextColor = settings.GetColorStateList(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutTextColor);
            // The shortcut setters below each rebuild the rows, but during construction mShortcuts
            // is still empty, so each rebuild adds nothing.
            ShortcutTextColor = shortcutTextColor ?? CreateStateListForColor(Color.Black);
            ShortcutTextSize = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutTextSize, -1);
            
            ShortcutIconTint = settings.GetColor(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutIconTint, (int)Color.Black);
            ShortcutIconSize = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutIconSize, 75);
            ShortcutIconSpacing = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutIconSpacing, 25);

            TitleHorizontalPadding = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcTitlePaddingHorizontal, 0);
            TitleVerticalPadding = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcTitlePaddingVertical, 0);
            ShortcutHorizontalPadding = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutPaddingHorizontal, 0);
            ShortcutVerticalPadding = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutPaddingVertical, 0);

            // At the default of 0 the separators take no vertical space.
            ShortcutSeperatorHeight = settings.GetDimensionPixelSize(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutSeperatorHeight, 0);
            ShortcutSeperatorColor = settings.GetColor(Resource.Styleable.ShortcutsWidgetCardView_swcShortcutSeperatorColor, (int)Color.Transparent);

            
            // Releases the TypedArray after the last read; it must not be read after this call.
            settings.Recycle();
        }

        /// <summary>
        /// Turns a background attribute into a drawable based on the value's type: a reference or
        /// string is resolved as a drawable, any color integer becomes a ColorDrawable, any other
        /// present type becomes black, and a missing attribute becomes transparent.
        /// </summary>
        private Drawable LoadBackgroundSetting(TypedArray settings, int attribute)
        {
            // PeekValue returns null when the attribute has no value, which selects the
            // transparent branch.
            TypedValue backgroundSettingWrapper = settings.PeekValue(attribute);
            if (backgroundSettingWrapper != null)
            {
                if (backgroundSettingWrapper.Type == DataType.Reference || backgroundSettingWrapper.Type == DataType.String)
                {
                    var backgroundDrawable = settings.GetDrawable(attribute);
                    return backgroundDrawable;
                }
                else if (backgroundSettingWrapper.Type >= DataType.FirstColorInt && backgroundSettingWrapper.Type <= DataType.LastColorInt)
                {
                    Color backgroundColor = settings.GetColor(attribute, (int)Color.Transparent);
                    return new ColorDrawable(backgroundColor);
                }
                else
                {
                    // A present value of another type, such as a dimension or a boolean, ends up
                    // here.
                    return new ColorDrawable(Color.Black);
                }
            }
            else
                return new ColorDrawable(Color.Transparent);
        }

        private void SetupWrapperView(Context context)
        {
            //Main Wrapper LinearLayout
            mWrapper = new LinearLayout(context);
            // Full width, with the height growing to fit the title and all rows.
            mWrapper.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            mWrapper.Orientation = Orientation.Vertical;

            AddTitleView(context, mWrapper);
            AddItemListWrapperView(context, mWrapper);

            this.AddView(mWrapper);
        }

        private void AddTitleView(Context context, LinearLayout wrapper)
        {
            //Setup Title Area of Card
            mTitleLayout = new LinearLayout(context);
            mTitleLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            mTitleLayout.Orientation = Orientation.Horizontal;
            mTitleLayout.SetGravity(GravityFlags.CenterVertical);
            // When this runs, both padding fields are still 0; the padding setters called from
            // LoadAttributes apply the styled values later through ReloadTitlePadding.
            mTitleLayout.SetPadding(TitleHorizontalPadding, TitleVerticalPadding, TitleHorizontalPadding,
                TitleVerticalPadding);
            // A clickable view consumes its touch events, so taps on the title are not passed up
            // to the card.
            mTitleLayout.Clickable = true;

            //Setup title label
            mTitleTextView = new AppCompatTextView(context);
            mTitleTextView.Text = mTitle;
            mTitleTextView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);
            mTitleTextView.Gravity = GravityFlags.CenterVertical;

            mTitleLayout.AddView(mTitleTextView);

            wrapper.AddView(mTitleLayout);
        }

        private void AddItemListWrapperView(Context context, LinearLayout wrapper)
        {
            //Setup wrapper for items
            mItemsWrapperLayout = new LinearLayout(context);
            mItemsWrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Vertical, so each wrapper added by LoadShortcuts stacks below the one before it.
            mItemsWrapperLayout.Orientation = Orientation.Vertical;

            wrapper.AddView(mItemsWrapperLayout);
        }

        private void ClearShortcuts()
        {
            // Handlers are unsubscribed while the dictionary still lists them; clearing it first
            // would leave them attached to the old rows.
            DisposeAllConnectedClickHandlers();
            mShortcutClickHandlers?.Clear();

            // Removes the old wrappers from the screen and forgets them, so the ShortcutBackground
            // setter no longer reaches them.
            mItemsWrapperLayout.RemoveAllViews();
            mShortcutLayouts.Clear();
        }


        private void DisposeAllConnectedClickHandlers()
        {
            // Entries stay in the dictionary; only ClearShortcuts empties it.
            foreach (KeyValuePair<LinearLayout, EventHandler> kvp in mShortcutClickHandlers)
            {
                kvp.Key.Click -= kvp.Value;
            }
        }

        private void ReattachAllConnectedClickHandlers()
        {
            // Guards the window callbacks; the field is assigned only in InitItems.
            if (mShortcutClickHandlers == null)
                return;

            foreach (var item in mShortcutClickHandlers)
            {
                // Removing before adding keeps each handler subscribed at most once, even if the
                // view is attached without a detach before it.
                item.Key.Click -= item.Value;
                item.Key.Click += item.Value;
            }
        }

        /// <summary>
        /// Appends one wrapper per shortcut to whatever is already in the list and does not clear
        /// it, so every caller in this class calls ClearShortcuts first.
        /// </summary>
        private void LoadShortcuts(List<ShortcutNavigation> shortcuts)
        {
            int counter = 0;
            foreach (ShortcutNavigation shortcutNavigation in shortcuts)
            {
                
                LinearLayout wrapperLayout = new LinearLayout(Context);
                wrapperLayout.Orientation = Orientation.Vertical;
                wrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                LinearLayout shortcutLayout = CreateShortcutLayout(shortcutNavigation);
                wrapperLayout.AddView(shortcutLayout);

                // Adds a separator after every row but the last: with three shortcuts, counters 0
                // and 1 get one and counter 2 does not.
                if (counter != shortcuts.Count - 1)
                {
                    View seperator = new View(Context);
                    // Full-width separator whose height is ShortcutSeperatorHeight in pixels.
                    seperator.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ShortcutSeperatorHeight);
                    seperator.SetBackground(new ColorDrawable(ShortcutSeperatorColor));

                    wrapperLayout.AddView(seperator);
                }
                
                //used for avoiding some clicklistener problems with multiple widgets inside the same screen
                EventHandler clickHandler = (s, e) =>
                {
                    //If we have a ripple background, we delay the execution so the user also sees the effect.
                    //If the background does not have a ripple, we execute instantly.
                    Handler handler = new Handler();
                    // The lambda captures this iteration's shortcutNavigation, so each row runs
                    // its own command; it passes null as the command parameter.
                    Action handlerAction = () => { shortcutNavigation.NavigationCommand.ExecuteAsync(null); };
                    // The delay is in milliseconds; the background is checked when the tap
                    // happens, so a later ShortcutBackground change also changes the delay.
                    handler.PostDelayed(handlerAction, HasRippleBackground(shortcutLayout) ? 50 : 0);
                };
                shortcutLayout.Click += clickHandler;
                // Each row is a new LinearLayout, so Add never meets a duplicate key here.
                mShortcutClickHandlers.Add(shortcutLayout, clickHandler);

                // mShortcutLayouts holds these outer wrappers, and the ShortcutBackground setter
                // reaches each row through them.
                mShortcutLayouts.Add(wrapperLayout);
                mItemsWrapperLayout.AddView(wrapperLayout);

                counter++;
            }
        }

        /// <summary>
        /// Only a background that is itself a RippleDrawable counts; a ripple nested inside another
        /// drawable type returns false.
        /// </summary>
        private bool HasRippleBackground(View v)
        {
            if (v.Background == null)
            {
                return false;
            }

            return v.Background is RippleDrawable;
        }

        private LinearLayout CreateShortcutLayout(ShortcutNavigation shortcutNavigation)
        {
            //Setup main menu item wrapper
            LinearLayout shortcutLayout = new LinearLayout(Context);
            shortcutLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            shortcutLayout.Orientation = Orientation.Horizontal;
            shortcutLayout.SetGravity(GravityFlags.CenterVertical);
            
            // Sets the row's view id from the shortcut's Identifier name; the callback passed here
            // logs a warning naming that identifier.
            shortcutLayout.SetIdentifierByName(Context, shortcutNavigation.Identifier, () =>
            {
                Log.Warn("ShortcutWidgetCardView",
                    "Could not find the identifier for shortcut item " + shortcutNavigation.Identifier);
            });
            
            //Add background if available
            if (ShortcutBackground != null)
            {
                // Mutate and NewDrawable give each row its own drawable instance, so pressed or
                // ripple state on one row does not show on rows built from the same source
                // drawable.
                shortcutLayout.SetBackground(ShortcutBackground.Mutate().GetConstantState().NewDrawable());
            }

            //setup icon
            ImageView shortcutIconImageView = new ImageView(Context);
            shortcutIconImageView.SetScaleType(ImageView.ScaleType.FitXy);
            // The tint color is applied as a color filter to whatever icon is loaded next.
            shortcutIconImageView.SetColorFilter(ShortcutIconTint);

            shortcutIconImageView.SetDrawableByName(Context, shortcutNavigation.IconName, () =>
            {
            });

            LinearLayout.LayoutParams imageLayoutParam =
                new LinearLayout.LayoutParams(ShortcutIconSize, ShortcutIconSize);
            shortcutIconImageView.LayoutParameters = imageLayoutParam;

            // LinearLayout.LayoutParams derives from MarginLayoutParams, so the cast returns the
            // same object; setting it again makes the view pick up the new margin.
            ViewGroup.MarginLayoutParams marginParams = shortcutIconImageView.LayoutParameters as ViewGroup.MarginLayoutParams;
            // The icon spacing is the gap between the icon and the label, 25 pixels by default.
            marginParams.RightMargin = ShortcutIconSpacing;
            shortcutIconImageView.LayoutParameters = marginParams;

            shortcutLayout.AddView(shortcutIconImageView);

            //Setup Text label
            AppCompatTextView shortcutNavigationTextView = new AppCompatTextView(Context);
            shortcutNavigationTextView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            shortcutNavigationTextView.Text = shortcutNavigation.NavigationText;
            // Applied as pixels, the same unit GetDimensionPixelSize returned.
            shortcutNavigationTextView.SetTextSize(ComplexUnitType.Px, ShortcutTextSize);
            shortcutNavigationTextView.SetTextColor(ShortcutTextColor);
            shortcutLayout.AddView(shortcutNavigationTextView);

            // The same horizontal padding is used on the left and right, and the same vertical
            // padding on top and bottom.
            shortcutLayout.SetPadding(ShortcutHorizontalPadding, ShortcutVerticalPadding, ShortcutHorizontalPadding, ShortcutVerticalPadding);
            shortcutLayout.Clickable = true;

            return shortcutLayout;
        }

        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                // Keeps the field and the visible text in step; setting the title needs no
                // rebuild.
                mTitleTextView.Text = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's list instance and rebuilds the rows from it; items added
        /// to that list later appear only when something else triggers a rebuild.
        /// </summary>
        public List<ShortcutNavigation> ShortcutNavigations
        {
            get { return mShortcuts; }
            set
            {
                mShortcuts = value;
                ClearShortcuts();
                LoadShortcuts(value);
            }
        }

        public Drawable TitleBackground
        {
            get { return mTitleBackground; }
            // Set from attributes or through the SetTitleBackground overloads; the title layout
            // shows the new drawable at once.
            private set
            {
                mTitleBackground = value;
                mTitleLayout.SetBackground(value);
            }
        }

        public Drawable ShortcutBackground
        {
            get { return mShortcutBackground; }
            // Changing this updates the rows that already exist. New rows receive their own
            // copy when they are created.
            private set
            {
                mShortcutBackground = value;

                foreach (LinearLayout shortcutLayout in mShortcutLayouts)
                {
                    // GetChildAt(0) is the row inside each wrapper; a null value passes null
                    // through, which clears each row's background.
                    shortcutLayout.GetChildAt(0).SetBackground(value?.Mutate().GetConstantState().NewDrawable());
                }
            }
        }

        public ColorStateList TitleTextColor
        {
            get { return mTitleTextColor; }
            private set
            {
                mTitleTextColor = value;
                // Applied directly to the title text view, so no rebuild is needed.
                mTitleTextView.SetTextColor(value);
            }
        }

        public int TitleTextSize
        {
            get { return mTitleTextSize; }
            set
            {
                mTitleTextSize = value;
                // The title size updates in place, while shortcut sizes rebuild every row.
                mTitleTextView.SetTextSize(ComplexUnitType.Px, value);
            }
        }

        public int TitleHorizontalPadding
        {
            get { return mTitleHorizontalPadding; }
            set
            {
                mTitleHorizontalPadding = value;
                ReloadTitlePadding();
            }
        }

        public int TitleVerticalPadding
        {
            get { return mTitleVerticalPadding; }
            set
            {
                mTitleVerticalPadding = value;
                ReloadTitlePadding();
            }
        }

        public ColorStateList ShortcutTextColor
        {
            get { return mShortcutTextColor; }
            // Row text colors are set only when rows are created, so every row is rebuilt to apply
            // a new color.
            private set
            {
                mShortcutTextColor = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        public int ShortcutTextSize
        {
            get { return mShortcutTextSize; }
            set
            {
                // A rebuild is needed because each label's size is set only in
                // CreateShortcutLayout.
                mShortcutTextSize = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        public int ShortcutIconSize
        {
            get { return mShortcutIconSize; }
            set
            {
                // Changes the width and height of every icon through a full rebuild.
                mShortcutIconSize = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        public Color ShortcutIconTint
        {
            get { return mShortcutIconTint; }
            set
            {
                mShortcutIconTint = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        public int ShortcutIconSpacing
        {
            get { return mShortcutIconSpacing; }
            set
            {
                mShortcutIconSpacing = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        public int ShortcutHorizontalPadding
        {
            get { return mShortcutHorizontalPadding; }
            set
            {
                // Unlike title padding, shortcut padding rebuilds every row through
                // ReloadShortcutPadding.
                mShortcutHorizontalPadding = value;
                ReloadShortcutPadding();
            }
        }

        public int ShortcutVerticalPadding
        {
            get { return mShortcutVerticalPadding; }
            set
            {
                mShortcutVerticalPadding = value;
                ReloadShortcutPadding();
            }
        }

        public int ShortcutSeperatorHeight
        {
            get { return mShortcutSeperatorHeight; }
            set
            {
                // Separators are created only in LoadShortcuts, so a height or color change needs
                // a full rebuild.
                mShortcutSeperatorHeight = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        public Color ShortcutSeperatorColor
        {
            get { return mShortcutSeperatorColor; }
            set
            {
                mShortcutSeperatorColor = value;
                ClearShortcuts();
                LoadShortcuts(ShortcutNavigations);
            }
        }

        private void ReloadTitlePadding()
        {
            // Uses the fields directly, so a horizontal change keeps the current vertical value
            // and the reverse.
            mTitleLayout.SetPadding(mTitleHorizontalPadding, mTitleVerticalPadding, mTitleHorizontalPadding,
                mTitleVerticalPadding);
        }

        private void ReloadShortcutPadding()
        {
            // Rows read padding only when they are created, so they are all rebuilt.
            ClearShortcuts();
            LoadShortcuts(ShortcutNavigations);
        }

        public void SetTitleBackground(Color color)
        {
            // Wraps a plain color in a ColorDrawable so it uses the same path as a drawable
            // background.
            TitleBackground = new ColorDrawable(color);
        }

        public void SetTitleBackground(Drawable drawable)
        {
            TitleBackground = drawable;
        }

        public void SetShortcutBackground(Color color)
        {
            // Each row later receives its own copy of this ColorDrawable through the
            // ShortcutBackground setter and CreateShortcutLayout.
            ShortcutBackground = new ColorDrawable(color);
        }

        public void SetShortcutBackground(Drawable drawable)
        {
            ShortcutBackground = drawable;
        }

        public void SetTitleTextColor(Color color)
        {
            TitleTextColor = CreateStateListForColor(color);
        }

        public void SetTitleTextColor(ColorStateList colorStateList)
        {
            TitleTextColor = colorStateList;
        }

        public void SetShortcutTextColor(ColorStateList colorStateList)
        {
            ShortcutTextColor = colorStateList;
        }

        public void SetShortcutTextColor(Color color)
        {
            // Converts the color to a state list, since the rows and the title take a
            // ColorStateList.
            ShortcutTextColor = CreateStateListForColor(color);
        }

        /// <summary>
        /// A ColorStateList uses the first spec that matches the view's state; the first two specs
        /// cover enabled and not enabled, so every state matches one of them, and all four entries
        /// hold the same color. For example, a pressed enabled label matches the first spec.
        /// </summary>
        private ColorStateList CreateStateListForColor(Color color)
        {
            int[][] states = new int[][]
            {
                new int[] {global::Android.Resource.Attribute.StateEnabled},
                new int[] {-global::Android.Resource.Attribute.StateEnabled},
                new int[] {-global::Android.Resource.Attribute.StateChecked},
                new int[] {global::Android.Resource.Attribute.StatePressed}
            };

            int[] colors = new int[]
            {
                color, //Enabled
                color, //Disabled
                color, //Unchecked
                color, //Pressed
            };

            ColorStateList myList = new ColorStateList(states, colors);
            return myList;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes row handlers when disposed from managed code; on finalizer calls
                // the dictionary and rows are left untouched.
                DisposeAllConnectedClickHandlers();
            }

            base.Dispose(disposing);
        }
    }
}
