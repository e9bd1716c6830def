using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Droid.Source.Molecules.Cards
{
    /// <summary>
    /// Base of the small cards: holds the image, title, subtitle and toggle that a subclass
    /// builds, and the overlay, shadow and border flags of the card style.
    /// </summary>
    public abstract class BaseCard : Card
    {
        protected BaseCard(Context context) : base(context) { }
        protected BaseCard(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseCard(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IImageView ImageView { get; protected set; }
        public ITextField TitleTextField { get; protected set; }
        public ITextField SubtitleTextField { get; protected set; }
        public IImageToggleButton ImageToggleButton { get; protected set; }

        public bool HasOverlay { get; set; }
        public bool HasShadow { get; set; }
        public bool HasBorder { get; set; }

        /// <summary>
        /// Shadows are not drawn here; the elevation follows HasShadow.
        /// </summary>
        protected void UpdateShadow()
        {
            Elevation = HasShadow ? SoftShadowHeight : 0;
        }
    }
}
