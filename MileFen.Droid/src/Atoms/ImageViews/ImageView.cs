/*
 * Adapts the Android ImageView to IImageView. Local images arrive by resource name or drawable and
 * go through SetImageFromDrawable, which sets the drawable, re-applies the tint and runs
 * ImageIsSetCommand when a drawable is present. ImageUrl is only stored, and it runs the same
 * command when it is not empty. ScaleType, background and tint translate the shared enums and
 * colours to Android calls. Corner, curve, mask and position settings are only stored.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Resources.Utils;
using MileFen.Droid.Source.Extentions;
using AndroidScaleType = Android.Widget.ImageView.ScaleType;

namespace MileFen.Droid.Source.Atoms.ImageViews
{
    /// <summary>
    /// Image view that shows a drawable given by its resource name, or keeps the URL of a remote
    /// image. A tint other than the undefined colour is applied as a colour filter.
    /// </summary>
    public class ImageView : Android.Widget.ImageView, IImageView
    {
        private string _imageResource;
        private string _imageUrl;
        private MileFen.Core.Enums.ScaleType _scaleType;
        /// <summary>
        /// Starts at the undefined colour so that no colour filter is applied until a tint is set.
        /// </summary>
        private System.Drawing.Color _imageTintColor = ColorUtils.UndefinedColor;
        private System.Drawing.Color _imageBackgroundColor;

        public ImageView(Context context) : base(context) { }
        protected ImageView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ImageView(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ImageView(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public bool IsHidden
        {
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public string ImageResource
        {
            get => _imageResource;
            set
            {
                _imageResource = value;
                // The name is resolved through DrawableUtils; a null result clears the image and
                // does not run ImageIsSetCommand.
                SetImageFromDrawable(DrawableUtils.GetDrawableForName(value, Context));
            }
        }

        /// <summary>
        /// Remote images are not downloaded here; the URL is kept and the command reports it set.
        /// </summary>
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                // A null or empty URL is stored without running the command.
                if (!string.IsNullOrEmpty(value))
                {
                    // The command is started without being awaited.
                    ImageIsSetCommand?.ExecuteAsync();
                }
            }
        }

        /// <summary>
        /// These shape settings are only stored; nothing in this class reads them.
        /// </summary>
        public float CornerRadius { get; set; }
        public float CurveHeight { get; set; }
        public bool HasTopCornerRadius { get; set; }
        public bool HasMask { get; set; }

        public new MileFen.Core.Enums.ScaleType ScaleType
        {
            get => _scaleType;
            set
            {
                _scaleType = value;
                // AspectFitX and AspectFitY both map to FitCenter; any value without a case leaves
                // the Android scale type unchanged while the getter returns the new value.
                switch (value)
                {
                    case MileFen.Core.Enums.ScaleType.AspectFill:
                        SetScaleType(AndroidScaleType.CenterCrop);
                        break;
                    case MileFen.Core.Enums.ScaleType.AspectFitXY:
                        SetScaleType(AndroidScaleType.FitXy);
                        break;
                    case MileFen.Core.Enums.ScaleType.AspectFitX:
                    case MileFen.Core.Enums.ScaleType.AspectFitY:
                        SetScaleType(AndroidScaleType.FitCenter);
                        break;
                }
            }
        }

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public ImagePosition ImagePosition { get; set; }

        public System.Drawing.Color ImageBackgroundColor
        {
            get => _imageBackgroundColor;
            set
            {
                _imageBackgroundColor = value;
                SetBackgroundColor(value.ToAndroidColor());
            }
        }

        public System.Drawing.Color ImageTintColor
        {
            get => _imageTintColor;
            set
            {
                _imageTintColor = value;
                ApplyTint();
            }
        }

        public IMvxAsyncCommand ImageIsSetCommand { get; set; }

        public void SetImageFromDrawable(Context context, int drawableResourceId) =>
            SetImageFromDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(context, drawableResourceId));

        public void SetImageFromDrawable(Drawable drawable)
        {
            SetImageDrawable(drawable);
            // Re-applies the current tint, or clears it, each time the drawable changes.
            ApplyTint();
            if (drawable != null)
            {
                ImageIsSetCommand?.ExecuteAsync();
            }
        }

        private void ApplyTint()
        {
            // Compares ARGB values because Color equality also compares names; an empty colour
            // counts as no tint as well.
            if (_imageTintColor.ToArgb() == ColorUtils.UndefinedColor.ToArgb() || _imageTintColor.IsEmpty)
            {
                ClearColorFilter();
            }
            else
            {
                // SrcIn replaces the drawable's colours with the tint and keeps its alpha, so the
                // image's shape is drawn in one colour.
                SetColorFilter(_imageTintColor.ToAndroidColor(), PorterDuff.Mode.SrcIn);
            }
        }
    }
}
