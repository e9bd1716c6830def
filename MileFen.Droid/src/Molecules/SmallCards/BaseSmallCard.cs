/*
 * Base for small cards that keeps image, background, title and subtitle values in fields and
 * forwards them to the toggle button, image view and text fields when these are non-null. Each
 * constructor runs Initialize, which applies the style and then builds a horizontal inner
 * container with zero padding and the card's corner radius. It then adds an optional border and
 * updates the shadow before calling the abstract CreateCard. The attribute constructors read the
 * BaseSmallCard attributes after that, so their values go through the same forwarding setters.
 * CreateCard runs inside the base constructor, before any subclass constructor body.
 */
using Android.Content;
using Android.Runtime;
using Android.Widget;
using System;
using System.Diagnostics;
using System.Text;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using MileFen.Core.Enums;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Cards;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Source.Atoms.Buttons.ImageButtons;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;

namespace MileFen.Droid.Source.Molecules.SmallCards
{
    /// <summary>
    /// Small card whose image, background and text setters store their values and forward them only
    /// once the matching child view exists. Subclasses build those views in CreateCard.
    /// </summary>
    public abstract class BaseSmallCard : BaseCard, ISmallCard
    {
        /// <summary>
        /// These backing fields hold the values even when no child view exists, so the getters
        /// always return the last assigned value.
        /// </summary>
        private string _imageResourceUncheckedIdle;
        private string _imageResourceCheckedIdle;
        private string _backgroundImageResource;
        private string _titleText;
        private string _subtitleText;

        /// <summary>
        /// Not assigned in this class. Any meaning comes from subclasses.
        /// </summary>
        protected int CardWidth;
        protected int CardHeight;
        protected System.Drawing.Color TextColor { get; set; }   
        /// <summary>
        /// Created in SetDefaultCardValues and added as the card's only direct child from this
        /// class, before CreateCard runs.
        /// </summary>
        protected Container _container;

        #region Text

        public string ImageResourceUncheckedIdle
        {
            get => _imageResourceUncheckedIdle;
            set
            {
                _imageResourceUncheckedIdle = value;
                // Until the toggle exists, the value is only stored in the field.
                if (ImageToggleButton != null)
                {
                    ImageToggleButton.ImageResourceUncheckedIdle = value;
                }
            }
        }
        public string ImageResourceCheckedIdle
        {
            get => _imageResourceCheckedIdle;
            set
            {
                _imageResourceCheckedIdle = value;
                if (ImageToggleButton != null)
                {
                    ImageToggleButton.ImageResourceCheckedIdle = value;
                }
            }
        }

        public string BackgroundImageResource
        {
            get => _backgroundImageResource;
            set
            {
                _backgroundImageResource = value;
                // Without an ImageView, the resource name is only kept in the field.
                if (ImageView != null)
                {
                    ImageView.ImageResource = value;
                }
            }
        }

        public string TitleText
        {
            get => _titleText;
            set
            {
                _titleText = value;
                // Without a title field, only the stored value changes.
                if (TitleTextField != null)
                {
                    TitleTextField.Text = value;
                }
            }
        }

        public string SubtitleText
        {
            get => _subtitleText;
            set
            {
                _subtitleText = value;
                // Without a subtitle field, only the stored value changes.
                if (SubtitleTextField != null)
                {
                    SubtitleTextField.Text = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// This constructor reads no XML attributes, so the values come only from ApplyStyle and
        /// later setter calls.
        /// </summary>
        protected BaseSmallCard(Context context) : base(context)
        {
            Initialize();
        }

        protected BaseSmallCard(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }

        protected BaseSmallCard(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
            // Runs after Initialize, so CreateCard has already built its views and the setters can
            // reach them.
            ReadAttributes(context, attributes);
        }

        protected BaseSmallCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Initialize();
            ReadAttributes(context, attributes);

        }
        /// <summary>
        /// Attribute values that are null or empty are skipped so the current values stay. Any
        /// exception is logged and ignored, which leaves the base attributes unread if it happens
        /// before the base call.
        /// </summary>
        protected sealed override void ReadAttributes(Context context, IAttributeSet attributes)
        {
            try
            {
                // Reads the BaseSmallCard styleable set from the XML attributes.
                TypedArray arr = context.ObtainStyledAttributes(attributes, Resource.Styleable.BaseSmallCard);

                var imageresourceUncheckedIdle = arr.GetString(Resource.Styleable.BaseSmallCard_ImageResourceUncheckedIdle);

                if (!String.IsNullOrEmpty(imageresourceUncheckedIdle))
                {
                    ImageResourceUncheckedIdle = imageresourceUncheckedIdle;
                }

                var imageresourceCheckedIdle = arr.GetString(Resource.Styleable.BaseSmallCard_ImageResourceCheckedIdle);

                if (!String.IsNullOrEmpty(imageresourceCheckedIdle))
                {
                    ImageResourceCheckedIdle = imageresourceCheckedIdle;
                }

                var backgroundImageResource = arr.GetString(Resource.Styleable.BaseSmallCard_BackgroundImageResource);
                if (!String.IsNullOrEmpty(backgroundImageResource))
                {
                    BackgroundImageResource = backgroundImageResource;
                }

                var titleText = arr.GetString(Resource.Styleable.BaseSmallCard_TitleText);
                if (!String.IsNullOrEmpty(titleText))
                {
                    TitleText = titleText;
                }

                var subtitleText = arr.GetString(Resource.Styleable.BaseSmallCard_SubtitleText);
                if (!String.IsNullOrEmpty(subtitleText))
                {
                    SubtitleText = subtitleText;
                }

                // The base attributes are read after this class's five values.
                base.ReadAttributes(context, attributes);
            }
            catch (Exception ex)
            {
                // Debug.WriteLine is only compiled when DEBUG is defined, so release builds drop
                // the exception without output.
                Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// The style is applied before the container is built, so the container copies the styled
        /// CornerRadius. CreateCard runs last, once _container exists.
        /// </summary>
        private void Initialize()
        {
            // ApplyStyle is virtual, so a subclass override runs here, before that subclass's
            // constructor body and before CreateCard.
            ApplyStyle();
            // Must come before CreateCard, which runs once _container is already in the card.
            SetDefaultCardValues();

            CreateCard();
        }

        private void SetDefaultCardValues()
        {
            // Padding is cleared on the card itself; _container's padding is cleared separately
            // below.
            SetPadding(0, 0, 0, 0);
            Spacing = 0;

            _container = new(Context)
            {
                Spacing = 0              
            };
            _container.SetPadding(0, 0, 0, 0);
            _container.ViewOrientation = ViewOrientation.Horizontal;
            // The radius is copied once at this point. A later CornerRadius change on the card is
            // not mirrored to _container.
            _container.CornerRadius = CornerRadius;

            AddView(_container);

            // The border uses HasBorder as it stands after ApplyStyle. Changing HasBorder later
            // does not run AddBorder again.
            AddBorder();
            UpdateShadow();
        }
        /// <summary>
        /// SetStroke takes its width in pixels, so the border is 2 px wide in light grey (220, 220,
        /// 220).
        /// </summary>
        private void AddBorder()
        {
            // The stroke is added only when the container background is exactly a
            // GradientDrawable. Subclasses of it are not matched.
            if(HasBorder && _container != null && _container.Background.GetType() == typeof(GradientDrawable))
            {
                ((GradientDrawable)_container.Background).SetStroke(2, System.Drawing.Color.FromArgb(220, 220, 220).ToNativeColor());
            }
        }
        /// <summary>
        /// Called once from Initialize. Implementations can rely on _container already being added
        /// to the card with zero padding and the styled corner radius.
        /// </summary>
        protected abstract void CreateCard();
    }
}
