/*
 * Builds a horizontal panel from a transparent column holding a DefaultDivider and a vertical
 * column holding a Primary60Button, with optional large image toggle buttons stacked under that
 * button. Every constructor runs Initialize, which builds all the child views. The
 * attribute-taking constructors call ReadAttributes only after that, so the children already
 * exist. The divider's colour and padding live in fields and are pushed to the divider and its
 * container whenever those views are present. Turning HasImageToggleButton on appends toggle rows
 * to the protected button column that ConstructBottomSheet creates.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.Buttons;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Source.Atoms.Buttons.TextButtons;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;
using System;
using System.Drawing;

namespace MileFen.Droid.Source.Molecules.BottomSheets.SingleTextButtonBottomSheets
{
    /// <summary>
    /// Horizontal bottom panel with a divider column and a column holding one text button. An image
    /// toggle button can be added below that button.
    /// </summary>
    public abstract class BaseSingleTextButtonBottomSheet : Container
    , ISingleTextButtonBottomSheet
    {
        /// <summary>
        /// Assigned once in ConstructBottomSheet. The casts to Primary60Button there rely on it
        /// holding that concrete type.
        /// </summary>
        public ITextButton LeftTextButton { get; private set; }
        /// <summary>
        /// Stays null until HasImageToggleButton is first set true. After that it refers to the
        /// most recently added toggle, and earlier ones remain in the layout.
        /// </summary>
        public IImageToggleButton ImageToggleButton { get; private set; }
        /// <summary>
        /// Always a DefaultDivider, which lets ConstructBottomSheet cast it back when adding it to
        /// its container.
        /// </summary>
        public IDivider Divider { get; private set; }

        /// <summary>
        /// Protected so subclasses can add views to the button column. AddImageToggleButton appends
        /// its rows here, below the text button.
        /// </summary>
        protected Container _textButtonContainer;

        /// <summary>
        /// Parent of the divider. It is the view that receives DividerPaddingLeft and
        /// DividerPaddingRight.
        /// </summary>
        private Container _dividerContainer;
        private Color _dividerBackgroundColor;
        private float _dividerPaddingLeft;
        private float _dividerPaddingRight;

        private bool _hasImageToggleButton;

        /// <summary>
        /// The divider padding and colour setters store their values and apply them only after
        /// construction. Values set earlier are read when the divider container is built.
        /// </summary>
        public Color DividerBackgroundColor
        {
            get => _dividerBackgroundColor;
            set
            {
                _dividerBackgroundColor = value;
                if (Divider != null)
                {
                    Divider.BackgroundColor = value;
                }
            }
        }

        public float DividerPaddingLeft
        {
            get => _dividerPaddingLeft;
            set
            {
                _dividerPaddingLeft = value;
                if (_dividerContainer != null)
                {
                    _dividerContainer.PaddingLeft = value;
                }
            }
        }

        public float DividerPaddingRight
        {
            get => _dividerPaddingRight;
            set
            {
                _dividerPaddingRight = value;
                if (_dividerContainer != null)
                {
                    _dividerContainer.PaddingRight = value;
                }
            }
        }

        /// <summary>
        /// Each true assignment adds another toggle button and replaces the ImageToggleButton
        /// reference. Setting false removes nothing.
        /// </summary>
        public bool HasImageToggleButton
        {
            get => _hasImageToggleButton;
            set
            {
                _hasImageToggleButton = value;
                if (_hasImageToggleButton)
                {
                    AddImageToggleButton();
                }
            }
        }

        /// <summary>
        /// This constructor builds the children but reads no XML attributes.
        /// </summary>
        protected BaseSingleTextButtonBottomSheet(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// This is the runtime's constructor for wrapping an existing Java object. It still builds
        /// a fresh set of child views.
        /// </summary>
        protected BaseSingleTextButtonBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }

        protected BaseSingleTextButtonBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
            // Runs after Initialize, so anything ReadAttributes touches is already constructed.
            ReadAttributes(context, attributes);
        }

        protected BaseSingleTextButtonBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Initialize();
            ReadAttributes(context, attributes);
        }

        /// <summary>
        /// Only defers to the base. BottomSheetSingleTextButton overrides it to apply its style
        /// values.
        /// </summary>
        public override void ApplyStyle()
        {
            base.ApplyStyle();
        }
        private void Initialize()
        {
            ConstructBottomSheet();
        }

        private void ConstructBottomSheet()
        {
            // FromArgb(0, 0, 0, 0) is fully transparent, so only the divider itself is visible in
            // this column. Its vertical padding is zero and its horizontal padding comes from the
            // stored fields.
            _dividerContainer = new Container(Context)
            {
                BackgroundColor = Color.FromArgb(0, 0, 0, 0),
                PaddingBottom = 0,
                PaddingLeft = DividerPaddingLeft,
                PaddingRight = DividerPaddingRight,
                PaddingTop = 0,
                Spacing = 0,
            };

            Divider = new DefaultDivider(Context);

            // The cast cannot fail because Divider was just created as a DefaultDivider.
            _dividerContainer.AddView((DefaultDivider)Divider);

            // Vertical so the text button and any toggle rows stack top to bottom.
            _textButtonContainer = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Vertical,
                BackgroundColor = Color.FromArgb(0, 0, 0, 0),
                PaddingBottom = 0,
                PaddingLeft = 0,
                PaddingTop = 0,            
            };
            // Weight 1 lets this column take the leftover space along its parent's orientation.
            _textButtonContainer.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 1);
            
            // The button also gets weight 1, so it takes the spare space of the button column in
            // the same way.
            LeftTextButton = new Primary60Button(Context)
            {
            };
            ((Primary60Button)LeftTextButton).LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Weight = 1
            };

            // Added first, so the text button stays at the top and toggle rows follow below it.
            _textButtonContainer.AddView((Primary60Button)LeftTextButton);

            // No field keeps this wrapper. It is reachable only through the view tree and exists
            // to hold _textButtonContainer.
            Container rightContainer = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Vertical,
                BackgroundColor = Color.FromArgb(0, 0, 0, 0),
                Spacing = 0,
                PaddingRight = 0
            };

            rightContainer.AddView(_textButtonContainer);
            // Set after the children are built so the panel lays out the divider and button
            // columns side by side.
            ViewOrientation = ViewOrientation.Horizontal;
            
            // The divider column is added first, so it sits before the button column in the
            // horizontal row.
            this.AddView(_dividerContainer);
            this.AddView(rightContainer);
        }

        /// <summary>
        /// Each call creates a new wrapper and toggle. Nothing here checks whether one was already
        /// added.
        /// </summary>
        private void AddImageToggleButton()
        {
            // Zero padding and spacing keep the toggle flush with the button above it.
            Container container = new(Context)
            {
                ViewOrientation = ViewOrientation.Vertical,
                BackgroundColor = Color.FromArgb(0, 0, 0, 0),
                Spacing = 0,
                Padding = 0,
            };

            // Undefined tints on every state leave the image colours untouched.
            ImageToggleButton = new ImageToggleButtonLarge(Context)
            {
                ImageTintIdleChecked = ColorUtils.UndefinedColor,
                ImageTintIdleUnchecked = ColorUtils.UndefinedColor,
                ImageTintPressed = ColorUtils.UndefinedColor,
                ImageTintDisabled = ColorUtils.UndefinedColor,
            };
            
            container.AddView((ImageToggleButtonLarge)ImageToggleButton);
            
            // Appended at the end of the button column, under the text button and any earlier
            // toggle rows.
            _textButtonContainer.AddView(container);
        }
    }
}
