using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using MeltaVo.Droid.Source.Utilities;
using Console = System.Console;
using Exception = System.Exception;
using Math = System.Math;
using String = System.String;
using Uri = Android.Net.Uri;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Convert pixel to DP.
        /// </summary>
        ///
        /// <param name="view">The current view.</param>
        /// <param name="context">The context.</param>
        /// <param name="pixels">Value in pixels.</param>
        ///
        /// <returns>Value in dpi.</returns>
        public static Int32 ToDpi(this View view, Context context, Int32 pixels)
        {
            Single displayDensity = context.Resources.DisplayMetrics.Density;
            // Divides by display density and adds 0.5 so the cast rounds rather than truncates;
            // for example, 10 px at density 2.625 gives 4.31 and becomes 4.
            return (Int32)(pixels / displayDensity + 0.5f);
        }

        /// <summary>
        /// Sets drawable by the given name.
        /// </summary>
        ///
        /// <param name="imageView">The image view to set the resource on.</param>
        /// <param name="context">The context used for the retrieval of the resources.</param>
        /// <param name="drawableName">The name of the drawable resource.</param>
        /// <param name="onResourceNotFound">The action to invoke when the resource was not found.</param>
        public static void SetDrawableByName(this ImageView imageView, Context context, String drawableName, Action onResourceNotFound = null)
        {
            // A null name is replaced by an empty string so GetIdentifier receives a string.
            if (drawableName == null)
            {
                drawableName = String.Empty;
            }

            int resourceIdentifier = context.Resources.GetIdentifier(drawableName, "drawable", context.PackageName);
            try
            {
                // An unknown name gives identifier 0, which GetDrawable rejects with
                // NotFoundException, so the callback fires; a null drawable leaves the current
                // image unchanged.
                var resource = ContextCompat.GetDrawable(context, resourceIdentifier);

                if (resource != null)
                {
                    imageView.SetImageDrawable(resource);
                }
            }
            catch (Resources.NotFoundException)
            {
                onResourceNotFound?.Invoke();
            }
        }

        /// <summary>
        /// Sets scale type to top crop.
        /// </summary>
        ///
        /// <param name="imageView">The image view to set the resource on.</param>
        /// <param name="resources">The resources used for the calculation of width and height offset.</param>
        public static void SetScaleTypeToTopCrop(this ImageView imageView, Resources resources)
        {
            imageView.SetScaleType(ImageView.ScaleType.Matrix);
            Matrix matrix = imageView.ImageMatrix;

            float imageWidth = imageView.Drawable.IntrinsicWidth;
            float imageHeight = imageView.Drawable.IntrinsicHeight;

            int screenWidth = resources.DisplayMetrics.WidthPixels;
            int screenHeight = resources.DisplayMetrics.HeightPixels;

            // When the status bar dimension is found, this holds the screen height plus the status
            // bar height; otherwise it stays 0, giving a vertical scale of 0.
            int statusBarHeight = 0;
            int resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                int statusBarOffset = resources.GetDimensionPixelSize(resourceId);
                statusBarHeight = screenHeight + statusBarOffset;
            }

            float scaleX = screenWidth / imageWidth;
            float scaleY = statusBarHeight / imageHeight;

            // Uses the larger of the two scales so the image covers both width and height,
            // cropping the excess; with no translation the crop is taken from the bottom and
            // right.
            if (scaleX > scaleY)
            {
                matrix.PostScale(scaleX, scaleX);
            }
            else
            {
                matrix.PostScale(scaleY, scaleY);
            }

            // When both scales are below 1 the image is larger than the area, so the matrix is
            // dropped and centre crop is used instead.
            if (scaleX >= 1 || scaleY >= 1)
            {
                imageView.ImageMatrix = matrix;
            }
            else
            {
                imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            }
        }

        /// <summary>
        /// Sets view identifier by the given name.
        /// </summary>
        ///
        /// <param name="view">The view to set the identifier on.</param>
        /// <param name="context">The context used for the retrieval of the resources.</param>
        /// <param name="identifier">The identifier.</param>
        /// <param name="onResourceNotFound">The action to invoke when the resource was not found.</param>
        public static void SetIdentifierByName(this View view, Context context, String identifier, Action onResourceNotFound = null)
        {
            var resourceIdentifier = context.Resources.GetIdentifier(identifier, "id", context.PackageName);
            // GetIdentifier returns 0 for an unknown name, so the identifier is left unchanged and
            // the callback runs.
            if (resourceIdentifier != 0)
            {
                view.Id = resourceIdentifier;
            }
            else
            {
                onResourceNotFound?.Invoke();
            }
        }

        /// <summary>
        /// Extension method for setting drawable on a view.
        /// </summary>
        ///
        /// <param name="view">The view the drawable must be set on.</param>
        /// <param name="drawable">The drawable.</param>
        public static void SetBackground(this View view, Drawable drawable)
        {
            view.Background = drawable;
        }

        /// <summary>
        /// Searches recursively for views with the given tag.
        /// </summary>
        ///
        /// <param name="root">The view group to search within.</param>
        /// <param name="tag">The tag to search for.</param>
        ///
        /// <returns>List containing found views.</returns>
        public static List<View> FindViewsWithTag(this ViewGroup root, String tag)
        {
            var views = new List<View>();

            if (root != null)
            {
                for (var i = 0; i < root.ChildCount; i++)
                {
                    var child = root.GetChildAt(i);

                    // Descendants are added before the child itself, so results are in depth-first
                    // post-order.
                    if (child is ViewGroup childGroup)
                    {
                        views.AddRange(childGroup.FindViewsWithTag(tag));
                    }

                    var childTag = child.Tag?.ToString();
                    if (childTag != null && childTag.Equals(tag))
                    {
                        views.Add(child);
                    }
                }
            }

            return views;
        }

        #region AppCompatTextView

        /// <summary>
        /// Sets text color for <see cref="Android.Widget.TextView"/>.
        /// </summary>
        ///
        /// <param name="view">The target view.</param>
        /// <param name="context">The context.</param>
        /// <param name="identifier">The color resource identifier.</param>
        /// <param name="onResourceNotFound">The action to invoke when the resource was not found.</param>
        public static void SetTextColorResource(this AppCompatTextView view, Context context, int identifier, Action onResourceNotFound = null)
        {
            try
            {
                Int32 colorInt = ContextCompat.GetColor(context, identifier);
                // A colour that resolves to 0 (fully transparent black) is treated as unset and
                // leaves the text colour unchanged.
                if (colorInt != default)
                {
                    view.SetTextColor(new Android.Graphics.Color(colorInt));
                }
            }
            catch (Resources.NotFoundException)
            {
                if (onResourceNotFound != null)
                {
                    onResourceNotFound();
                }
            }
        }

        #endregion

        #region AppCompatButton

        /// <summary>
        /// Sets text color for <see cref="Android.Widget.TextView"/>.
        /// </summary>
        ///
        /// <param name="view">The target view.</param>
        /// <param name="context">The context.</param>
        /// <param name="identifier">The color resource identifier.</param>
        /// <param name="onResourceNotFound">The action to invoke when the resource was not found.</param>
        public static void SetTextColorResource(this AppCompatButton view, Context context, int identifier, Action onResourceNotFound = null)
        {
            try
            {
                Int32 colorInt = ContextCompat.GetColor(context, identifier);
                // As with the text view, a resolved colour of 0 is ignored.
                if (colorInt != default)
                {
                    view.SetTextColor(new Android.Graphics.Color(colorInt));
                }
            }
            catch (Resources.NotFoundException)
            {
                if (onResourceNotFound != null)
                {
                    onResourceNotFound();
                }
            }
        }

        #endregion

        #region ImageView

        /// <summary>
        /// Sets the tint of the image view.
        /// </summary>
        ///
        /// <param name="view">The target view.</param>
        /// <param name="context">The context.</param>
        /// <param name="identifier">The color resource identifier.</param>
        /// <param name="onResourceNotFound">The action to invoke when the resource was not found.</param>
        public static void SetTintResource(this ImageView view, Context context, int identifier, Action onResourceNotFound = null)
        {
            try
            {
                Int32 colorInt = ContextCompat.GetColor(context, identifier);
                // A resolved colour of 0 is ignored, so a fully transparent tint is never applied.
                if (colorInt != default)
                {
                    view.SetColorFilter(new Android.Graphics.Color(colorInt));
                }
            }
            catch (Resources.NotFoundException)
            {
                if (onResourceNotFound != null)
                {
                    onResourceNotFound();
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets the view background to a gradient with given color resources.
        /// </summary>
        ///
        /// <param name="view">The view.</param>
        /// <param name="context">The context.</param>
        /// <param name="firstColorInt">The first color.</param>
        /// <param name="secondColorInt">The second color.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="onResourceNotFound">The action to invoke when the resource was not found.</param>
        public static void SetGradientBackground(this View view, Context context, int firstColorInt, int secondColorInt, GradientDrawable.Orientation orientation, Action onResourceNotFound = null)
        {
            Int32 firstColor = 0;
            Int32 secondColor = 0;
            // If either resource is missing, the callback runs and the existing background is
            // kept; no partial gradient is ever built.
            try
            {
                firstColor = ContextCompat.GetColor(context, firstColorInt);
                secondColor = ContextCompat.GetColor(context, secondColorInt);
            }
            catch (Resources.NotFoundException)
            {
                onResourceNotFound?.Invoke();
                return;
            }

            var gd = new GradientDrawable();
            gd.SetColors(new Int32[] { firstColor, secondColor });
            gd.SetOrientation(orientation);
            view.Background = gd;
        }

        /// <summary>
        /// Does not allow the parent to take over the touch events.
        /// </summary>
        ///
        /// <param name="child">The child view.</param>
        /// <param name="e">The motion event.</param>
        public static void InterceptParentTouchEvent(this View child, MotionEvent e)
        {
            // Only a focused child claims touches; the parent may intercept again on Up, but on
            // Cancel the disallow request stays in place.
            if (child != null && child.Parent != null && child.IsFocused)
            {
                child.Parent.RequestDisallowInterceptTouchEvent(true);

                switch (e.Action)
                {
                    case MotionEventActions.Up:
                        child.Parent.RequestDisallowInterceptTouchEvent(false);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Makes the given parts of the text clickable.
        /// </summary>
        ///
        /// <param name="textView">The text view containing the links.</param>
        /// <param name="links">The parts of the text to make clickable.</param>
        /// <param name="clickableSpans">The clickable spans, one for each link.</param>
        /// <param name="linkTextColor">The link text color.</param>
        /// <param name="highlightColor">The highlight color.</param>
        public static void CreateClickableString(this TextView textView, String[] links, ClickableSpan[] clickableSpans, Android.Graphics.Color linkTextColor, Android.Graphics.Color highlightColor)
        {
            var spannableString = new SpannableString(textView.Text);
            // links and clickableSpans are paired by index, so clickableSpans must be at least as
            // long as links. Only the first occurrence of each link is spanned, and a link not in
            // the text gives IndexOf -1.
            for (var i = 0; i < links.Length; i++)
            {
                var clickableSpan = clickableSpans[i];
                var link = links[i];
                int startIndex = textView.Text.IndexOf(link);
                spannableString.SetSpan(clickableSpan, startIndex, startIndex + link.Length, SpanTypes.ExclusiveExclusive);
            }

            // LinkMovementMethod is required for the spans to receive clicks.
            textView.MovementMethod = LinkMovementMethod.Instance;
            textView.SetText(spannableString, TextView.BufferType.Spannable);
            textView.SetLinkTextColor(linkTextColor);
            textView.SetHighlightColor(highlightColor);
        }
    }
}
