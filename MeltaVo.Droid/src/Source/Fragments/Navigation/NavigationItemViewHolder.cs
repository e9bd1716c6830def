/*
 * View holder for one row of the navigation list. It finds the title, icon and hit-area views,
 * forwards row clicks to a caller-supplied callback as the adapter position, and tints the icon
 * white at reduced opacity. It also paints the row background, and the DifferentBackgroundColor
 * setter switches between a theme-based active color and a fixed resource color each time it is
 * assigned.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Utilities;
using System;

namespace MeltaVo.Droid.Source.Fragments.Navigation
{
    public class NavigationItemViewHolder : RecyclerView.ViewHolder
    {
        private View view;

        private Context context;

        private bool differentBackgroundColor = false;

        public TextView TitleTextView { get; private set; }

        public ImageView IconImageView { get; private set; }

        public LinearLayout HitWrapper { get; private set; }


        public NavigationItemViewHolder(View view, Action<int> clickListener, Context context) : base(view)
        {
            this.view = view;
            this.context = context;

            TitleTextView = view.FindViewById<TextView>(Resource.Id.navigation_event_text);
            IconImageView = view.FindViewById<ImageView>(Resource.Id.navigation_event_icon);
            HitWrapper = view.FindViewById<LinearLayout>(Resource.Id.navigation_hit_wrapper);

            // Clicks while the holder has no adapter position (NoPosition) are dropped, so the
            // callback only receives a real index.
            base.ItemView.Click += (object s, EventArgs e) =>
            {
                if (base.AdapterPosition != RecyclerView.NoPosition)
                {
                    clickListener(base.AdapterPosition);
                }
            };

            // SrcAtop paints white only over the icon's non-transparent pixels, keeping its shape.
            IconImageView.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
            // ImageAlpha ranges from 0 to 255, so 153 draws the icon at 60 percent opacity (153 /
            // 255 = 0.6).
            IconImageView.ImageAlpha = 153;

            // The backing field is still false at this point, so the constructor applies the
            // normal color. The active color comes only from later assignments to
            // DifferentBackgroundColor.
            if (DifferentBackgroundColor)
            {
                HandleDifferentColor();
            }
            else
            {
                HandleNormalColor();
            }
        }


        private void HandleDifferentColor()
        {
            // Resolves the color from the colorNavigationItemActive attribute of the theme
            // attached to the context, so it follows that theme.
            Color backgroundColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.colorNavigationItemActive);
            view.SetBackgroundColor(backgroundColor);
        }

        private void HandleNormalColor()
        {
            Color backgroundColor = new Color(ContextCompat.GetColor(context, Resource.Color.quiteDarkBlue));
            view.SetBackgroundColor(backgroundColor);
        }

        public bool DifferentBackgroundColor
        {
            get
            {
                return differentBackgroundColor;
            }
            // Every assignment repaints the background, even when the new value equals the current
            // one.
            set
            {
                differentBackgroundColor = value;

                if (value)
                {
                    HandleDifferentColor();
                }
                else
                {
                    HandleNormalColor();
                }
            }
        }
    }
}
