/*
 * Builds the plain Android views that make up the timesheet card's sheet: linear layouts,
 * line-wrapping layouts and styled text views, all created from the Context given at construction.
 * Each builder method creates a new view, applies the given layout parameters and orientation or
 * text settings, and returns it without adding it to a parent, so the caller decides where it is
 * placed.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Subviews;
using System;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet
{
    /// <summary>
    /// Class responsible for supporting the presentation of sheets within the widget. 
    /// </summary>
    public class SimpleSheetViewBuilder : Java.Lang.Object
    {
        /// <summary>
        /// Must match the tag that LegendaViewHolder.FindSpacerViews searches for; spacers tagged
        /// with it are resized by ApplySpacerWidth to align day labels with the hour lines.
        /// </summary>
        protected const string TagSeperator = "placementsheet_spacer";
        protected const string TagMockSquare = "placementsheet_mockblock";

        /// <summary>
        /// Context is not assigned on this path.
        /// </summary>
        public SimpleSheetViewBuilder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SimpleSheetViewBuilder(Context context)
        {
            Context = context;
        }

        public Context Context { get; protected set; }

        public LinearLayout BuildLinearLayout(ViewGroup.LayoutParams layoutParameters, Orientation orientation)
        {
            LinearLayout layout = new LinearLayout(Context);
            layout.LayoutParameters = layoutParameters;
            layout.Orientation = orientation;

            return layout;
        }

        public LinearLineWrapperLayout BuildLineWrapperLayout(ViewGroup.LayoutParams layoutParameters, Orientation orientation, int maxWidth = -1)
        {
            LinearLineWrapperLayout layout = new LinearLineWrapperLayout(Context);
            layout.LayoutParameters = layoutParameters;
            layout.Orientation = orientation;
            layout.MaxWidth = maxWidth;

            return layout;
        }

        public AppCompatTextView BuildTextView(ViewGroup.LayoutParams viewLayoutParams, int textSize, Color color, string text = "")
        {
            AppCompatTextView textView = new AppCompatTextView(Context);
            textView.LayoutParameters = viewLayoutParams;
            // The size is taken as raw pixels, so callers pass an already scaled dimension rather
            // than sp.
            textView.SetTextSize(ComplexUnitType.Px, textSize);
            textView.SetTextColor(color);
            textView.AlignCenter();

            return textView;
        }
        


    }
}
