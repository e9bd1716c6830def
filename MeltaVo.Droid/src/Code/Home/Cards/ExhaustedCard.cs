/*
 * An Android card view that stacks background layers (an image, an animation, a colour overlay and
 * optional snowflake particles) under a vertical content column. The column holds a date, a title,
 * an icon button, two body texts and up to two action buttons. Every constructor builds the full
 * view tree once through CreateCard. Each property setter then stores its value in a backing field
 * and pushes it into the matching view, or only stores it while that view is still null. Date,
 * title and icon button share one routine that detaches them and re-adds them into one or two
 * rows. On each attach, the button row is reset to horizontal, and a one-shot draw check stacks
 * the buttons vertically when the right button's label is cut off.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using JG.ParticleEngine;
using MvvmCross.Commands;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.Buttons;
using MileFen.Core.Resources.Styles.Buttons;
using MileFen.Droid.Source.Atoms.AnimationViews;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Home.Models.ViewDefinitions;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MeltaVo.Droid.Code.Home.Cards
{
	/// <summary>
	/// The card is a full-width, wrap-content LinearLayout-based IntenseCard whose only direct
	/// child is the background frame; all other views hang below that frame.
	/// </summary>
	public class ExhaustedCard : IntenseCard, IExhaustedCard
	{
		/// <summary>
		/// Parent of the image, animation, overlay and content root, in that z-order, and also the
		/// parent handed to each snowflake particle system.
		/// </summary>
		private FrameLayout? _frameLayoutBackgroundViews;
		private Container? _containerRoot;
		private ImageView? _imageViewBackground;
		private AnimationView? _animationViewBackground;
		/// <summary>
		/// Added after the image and animation, so its background colour from
		/// OverlayColorForImageAndAnimation tints both of them.
		/// </summary>
		private LinearLayout? _overlayViewForImageViewAndAnimationView;
		private BodyMTextField? _textFieldDateText;
		private TitleSTextField? _textFieldTitleText;
		private BodyMTextField? _textFieldBodyText;
		private BodyMTextField? _textFieldSecondBodyTextField;
		private ImageButton? _imageButton;
		private Container? _containerContentFirstAndSecondRowWrapper;
		private Container? _containerContentFirstRow;
		private Container? _containerContentSecondRow;
		private RelativeLayout? _containerImageButton;
		private Container? _containerButtonsOutside;
		private Container? _containerButtonsInside;
		private Space? _space;
		private TertiarySmallDefaultButton? _buttonLeft;
		private SecondarySmallDefaultButton? _buttonRight;
		private bool _showSnowflakes;
		private string? _backgroundImageResource;
		private string? _backgroundAnimationResource;
		private string? _dateText;
		private string? _titleText;
		private string? _bodyText;
		private Color _titleTextTintAndIconColor;
		private Color _contentTintColor;
		/// <summary>
		/// Nullable so ButtonTintColor can fall back to ContentTintColor until a button tint is
		/// assigned explicitly.
		/// </summary>
		private Color? _buttonTintColor;
		private Color _overlayColorForImageAndAnimation;
		private string? _imageButtonImageResource;
		private string? _leftButtonText;
		private string? _rightButtonText;
		private string? _secondBodyText;
		private IMvxAsyncCommand? _imageButtonClickCommand;
		private IMvxAsyncCommand? _leftButtonClickCommand;
		private IMvxAsyncCommand? _rightButtonClickCommand;

		public bool ShowSnowFlakes
		{
			get => _showSnowflakes;
			set
			{
				// The flag is stored first; only a true value does further work, and each true
				// assignment calls CreateSnowFlakeEmitters again.
				_showSnowflakes = value;

				if (value == false)
					return;

				// A width of 0 means the frame has not been laid out yet, so emitter creation is
				// retried once after 100 ms on the UI thread; there is no second check that the
				// width has become non-zero.
				if (_frameLayoutBackgroundViews!.Width == 0)
				{
					Task.Run(async () =>
					{
						await Task.Delay(100);
						(Context as Activity)!.RunOnUiThread(() =>
						{
							CreateSnowFlakeEmitters();
						});
					});
				}
				else
				{
					CreateSnowFlakeEmitters();
				}
			}
		}

		public string? BackgroundImageResource
		{
			get => _backgroundImageResource;
			set
			{
				// The view starts hidden and is only shown once a non-empty resource arrives; null
				// or "" hides it again.
				_backgroundImageResource = value;

				if (_imageViewBackground == null)
					return;

				_imageViewBackground.ImageResource = value;
				_imageViewBackground.IsHidden = string.IsNullOrEmpty(_backgroundImageResource);
			}
		}

		public string? BackgroundAnimationResource
		{
			get => _backgroundAnimationResource;
			set
			{
				_backgroundAnimationResource = value;

				if (_animationViewBackground == null)
					return;

				// A non-empty resource makes the view visible and playing, while null or "" both
				// collapses it (Gone) and sets its state to Hidden; the Center scale type is
				// reapplied on every assignment.
				_animationViewBackground.AnimationResource = value;

				var hasImage = !string.IsNullOrEmpty(_backgroundAnimationResource);
				_animationViewBackground.Visibility = hasImage ? ViewStates.Visible : ViewStates.Gone;
				_animationViewBackground.State = hasImage ? AnimationViewState.Playing : AnimationViewState.Hidden;
				_animationViewBackground.SetScaleType(Android.Widget.ImageView.ScaleType.Center);
			}
		}

		public string? DateText
		{
			get => _dateText;
			set
			{
				// Date, title, icon resource and icon command all trigger the same row rebuild,
				// because where the title lands depends on whether a date is present.
				_dateText = value;
				UpdateViewHierarchyTextFieldDateAndTextFieldTitleAndImageButton();
			}
		}

		public string? TitleText
		{
			get => _titleText;
			set
			{
				_titleText = value;
				UpdateViewHierarchyTextFieldDateAndTextFieldTitleAndImageButton();
			}
		}

		public string? BodyText
		{
			get => _bodyText;
			set
			{
				_bodyText = value;

				if (_textFieldBodyText == null)
					return;

				_textFieldBodyText.Text = value;
				// Empty or null text hides the field, so the root container's 10-unit spacing is
				// not spent on it.
				_textFieldBodyText.IsHidden = string.IsNullOrEmpty(_bodyText);
			}
		}

		public Color TitleTextTintAndIconColor
		{
			get => _titleTextTintAndIconColor;
			set
			{
				// The same colour is used for idle and pressed icon tint, so the icon keeps its
				// colour while pressed.
				_titleTextTintAndIconColor = value;

				if (_textFieldTitleText != null)
					_textFieldTitleText.TextTintColor = TitleTextTintAndIconColor;

				if (_imageButton != null)
				{
					_imageButton.ImageTintIdle = TitleTextTintAndIconColor;
					_imageButton.ImageTintPressed = TitleTextTintAndIconColor;
				}
			}
		}

		public Color ContentTintColor
		{
			get => _contentTintColor;
			set
			{
				// Only the date and both body fields are updated here. Buttons see this colour
				// only through the ButtonTintColor fallback, and that fallback is applied only
				// when ButtonTintColor's setter runs.
				_contentTintColor = value;

				if (_textFieldDateText != null)
					_textFieldDateText.TextTintColor = ContentTintColor;

				if (_textFieldBodyText != null)
					_textFieldBodyText.TextTintColor = ContentTintColor;

				if (_textFieldSecondBodyTextField != null)
					_textFieldSecondBodyTextField.TextTintColor = ContentTintColor;
			}
		}

		public Color ButtonTintColor
		{
			// Once any value has been set, the fallback no longer applies, because Color is a
			// value type and the field is then non-null.
			get => _buttonTintColor ?? ContentTintColor;
			set
			{
				_buttonTintColor = value;
				UpdateContentTintForLeftAndRightButton();
			}
		}

		public Color OverlayColorForImageAndAnimation
		{
			get => _overlayColorForImageAndAnimation;
			set
			{
				_overlayColorForImageAndAnimation = value;

				if (_overlayViewForImageViewAndAnimationView == null)
					return;

				_overlayViewForImageViewAndAnimationView.SetBackgroundColor(_overlayColorForImageAndAnimation.ToNativeColor());
			}
		}

		public string? ImageButtonImageResource
		{
			get => _imageButtonImageResource;
			set
			{
				_imageButtonImageResource = value;
				UpdateViewHierarchyTextFieldDateAndTextFieldTitleAndImageButton();
			}
		}

		public string? LeftButtonText
		{
			get => _leftButtonText;
			set
			{
				_leftButtonText = value;
				// A button becomes visible only when both its text and its command are set, so the
				// text, command and visibility setters all re-evaluate the pair.
				UpdateButtonsVisibility();
			}
		}

		public string? RightButtonText
		{
			get => _rightButtonText;
			set
			{
				_rightButtonText = value;
				UpdateButtonsVisibility();
			}
		}

		public string? SecondBodyText
		{
			get => _secondBodyText;
			set
			{
				_secondBodyText = value;

				if (_textFieldSecondBodyTextField == null)
					return;

				_textFieldSecondBodyTextField.Text = value;
				_textFieldSecondBodyTextField.IsHidden = string.IsNullOrEmpty(_secondBodyText);
			}
		}

		public IMvxAsyncCommand? ImageButtonClickCommand
		{
			get => _imageButtonClickCommand;
			set
			{
				_imageButtonClickCommand = value;
				UpdateViewHierarchyTextFieldDateAndTextFieldTitleAndImageButton();
			}
		}

		public IMvxAsyncCommand? LeftButtonClickCommand
		{
			get => _leftButtonClickCommand;
			set
			{
				_leftButtonClickCommand = value;
				UpdateButtonsVisibility();
			}
		}

		public IMvxAsyncCommand? RightButtonClickCommand
		{
			get => _rightButtonClickCommand;
			set
			{
				_rightButtonClickCommand = value;
				UpdateButtonsVisibility();
			}
		}

		#region Constructors

		/// <summary>
		/// Each constructor only calls Initialize, which builds the whole view tree before any
		/// property can reach the views.
		/// </summary>
		public ExhaustedCard(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Used by the Xamarin runtime when wrapping an existing Java peer; it still builds a fresh
		/// hierarchy.
		/// </summary>
		public ExhaustedCard(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
		{
			Initialize();
		}

		public ExhaustedCard(Context context, IAttributeSet attributes) : base(context, attributes)
		{
			Initialize();
		}

		public ExhaustedCard(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			CreateCard();
		}

		#endregion Constructors

		protected override void OnAttachedToWindow()
		{
			// This undoes a vertical stacking left over from an earlier attach before the new
			// layout pass. The attach handler is re-subscribed here every time, and it removes
			// itself on its first call.
			ResetButtonContainerOrientation();
			_buttonRight!.ViewAttachedToWindow += OnButtonRightAttachedToWindow;

			base.OnAttachedToWindow();
		}

		/// <summary>
		/// Hides the base CreateCard. The order of the AddView calls into the frame fixes the
		/// drawing order: image, animation, overlay, then content on top.
		/// </summary>
		private new void CreateCard()
		{
			// A zero side-bar width leaves the full card width to the background frame.
			VerticalSideBarWidth = new OpcoOverrideDimension(0, 0, 0);

			LayoutParameters = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent);

			_frameLayoutBackgroundViews = new FrameLayout(Context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(
					ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.MatchParent)
			};

			AddView(_frameLayoutBackgroundViews);


			_imageViewBackground = new ImageView(Context) { IsHidden = true };
			_imageViewBackground.SetScaleType(Android.Widget.ImageView.ScaleType.CenterCrop);
			_frameLayoutBackgroundViews.AddView(_imageViewBackground);


			_animationViewBackground = new AnimationView(Context)
			{
				IsHidden = true,
				LayoutParameters = new FrameLayout.LayoutParams(
					ViewGroup.LayoutParams.WrapContent,
					ViewGroup.LayoutParams.WrapContent)
			};

			_frameLayoutBackgroundViews.AddView(_animationViewBackground);


			_overlayViewForImageViewAndAnimationView = new LinearLayout(Context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(
					ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.MatchParent)
			};

			_frameLayoutBackgroundViews.AddView(_overlayViewForImageViewAndAnimationView);


			// The root's children, in order, are the row wrapper, the first body text, the second
			// body text and the button row, separated by 10 units of spacing.
			_containerRoot = new Container(Context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(
					ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.MatchParent),
				Spacing = 10,
				Padding = 0
			};

			_frameLayoutBackgroundViews.AddView(_containerRoot);


			// The row wrapper and both rows start hidden and are revealed only by the rebuild
			// routine when a date, title or icon exists.
			_containerContentFirstAndSecondRowWrapper = new Container(Context)
			{
				ViewOrientation = ViewOrientation.Vertical,
				Padding = 0,
				Spacing = 0,
				IsHidden = true
			};

			_containerRoot.AddView(_containerContentFirstAndSecondRowWrapper);


			_containerContentFirstRow = new Container(Context)
			{
				ViewOrientation = ViewOrientation.Horizontal,
				Padding = 0,
				IsHidden = true
			};

			_containerContentFirstAndSecondRowWrapper.AddView(_containerContentFirstRow);


			_containerContentSecondRow = new Container(Context)
			{
				Padding = 0,
				IsHidden = true
			};

			_containerContentFirstAndSecondRowWrapper.AddView(_containerContentSecondRow);


			_imageButton = new ImageButton(Context);

			// Wrapping the icon in a RelativeLayout with AlignParentTop keeps it at the top of the
			// first row when the text beside it is taller.
			_containerImageButton = new RelativeLayout(Context)
			{
				Visibility = ViewStates.Gone
			};

			_containerImageButton.AddView(_imageButton);

			var params2 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent);

			params2.AddRule(LayoutRules.AlignParentTop);

			_imageButton.LayoutParameters = params2;


			// Date and title fields are created but not attached here; the rebuild routine decides
			// which row each one joins. Their weight of 1 lets them take the width left beside the
			// icon.
			_textFieldDateText = new BodyMTextField(Context) { IsHidden = true };
			_textFieldDateText.LayoutParameters = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent,
				1f)
			{
				Gravity = GravityFlags.CenterVertical
			};


			_textFieldTitleText = new TitleSTextField(Context) { IsHidden = true };
			_textFieldTitleText.LayoutParameters = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent,
				1f)
			{
				Gravity = GravityFlags.CenterVertical
			};


			_textFieldBodyText = new BodyMTextField(Context) { IsHidden = true };
			_containerRoot.AddView(_textFieldBodyText);

			_textFieldSecondBodyTextField = new BodyMTextField(Context) { IsHidden = true };
			_containerRoot.AddView(_textFieldSecondBodyTextField);


			// The button row is pushed to the bottom by its gravity, and it stays hidden until
			// UpdateButtonsVisibility finds a complete text-and-command pair.
			_containerButtonsOutside = new Container(Context)
			{
				ViewOrientation = ViewOrientation.Horizontal,
				PaddingTop = 10,
				PaddingLeft = 0,
				PaddingRight = 0,
				PaddingBottom = 0,
				Spacing = 0,
				IsHidden = true,
				LayoutParameters = new FrameLayout.LayoutParams(
					ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.MatchParent)
			};

			_containerButtonsOutside.SetGravity(GravityFlags.Bottom);
			_containerRoot.AddView(_containerButtonsOutside);


			// In horizontal mode this weighted Space absorbs the leftover width ahead of the inner
			// button container.
			_space = new Space(Context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(
					ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.WrapContent,
					1f)
			};

			_containerButtonsOutside.AddView(_space);


			_containerButtonsInside = new Container(Context)
			{
				ViewOrientation = ViewOrientation.Horizontal,
				Padding = 0
			};

			_containerButtonsOutside.AddView(_containerButtonsInside);


			_buttonLeft = new TertiarySmallDefaultButton(Context) { IsAlternative = true };
			_containerButtonsInside.AddView(_buttonLeft);

			_buttonRight = new SecondarySmallDefaultButton(Context) { IsAlternative = true };
			// Both buttons start with weight 1. ResetButtonContainerOrientation replaces these
			// parameters only when the row is vertical.
			_buttonRight.LayoutParameters = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent,
				1f);

			_buttonLeft.LayoutParameters = new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent,
				1f);

			_containerButtonsInside.AddView(_buttonRight);

			// The inner container reserves bottom padding equal to the right button's idle shadow
			// height.
			_containerButtonsInside.PaddingBottom = _buttonRight.ShadowHeightIdle;
		}

		/// <summary>
		/// Example: left text "Cancel" with a command, right text null. The left button is shown,
		/// the right is hidden, and hideContainer ends false, so the row is shown. With neither
		/// pair complete, the whole row is hidden.
		/// </summary>
		private void UpdateButtonsVisibility()
		{
			var hideContainer = true;

			if (_buttonLeft != null)
			{
				if (!string.IsNullOrEmpty(_leftButtonText) && LeftButtonClickCommand != null)
				{
					_buttonLeft.Text = _leftButtonText;
					_buttonLeft.ClickCommand = LeftButtonClickCommand;
					_buttonLeft.Visibility = ViewStates.Visible;
					hideContainer = false;
				}
				else
				{
					_buttonLeft.IsHidden = true;
				}
			}

			if (_buttonRight != null)
			{
				if (!string.IsNullOrEmpty(_rightButtonText) && RightButtonClickCommand != null)
				{
					_buttonRight.Text = _rightButtonText;
					_buttonRight.ClickCommand = RightButtonClickCommand;
					_buttonRight.IsHidden = false;
					hideContainer = false;
				}
				else
				{
					_buttonRight.IsHidden = true;
				}
			}

			_containerButtonsOutside!.IsHidden = hideContainer;
		}

		/// <summary>
		/// Rebuilds the first and second rows from the current date, title and icon values. With a
		/// date only, or a title only, that field sits in the first row. With both, the date goes
		/// to the first row and the title to the second. The icon is always appended to the first
		/// row after the text.
		/// </summary>
		private void UpdateViewHierarchyTextFieldDateAndTextFieldTitleAndImageButton()
		{
			// Returns early while any of these views is missing, so calls made before CreateCard
			// finishes change nothing.
			if (_containerContentFirstAndSecondRowWrapper == null ||
			    _containerContentFirstRow == null ||
			    _containerContentSecondRow == null ||
			    _containerImageButton == null ||
			    _textFieldDateText == null ||
			    _textFieldTitleText == null ||
			    _imageButton == null)
				return;

			// Clean current setup.

			_containerContentFirstAndSecondRowWrapper.IsHidden = true;
			_containerContentFirstRow.IsHidden = true;
			_containerContentSecondRow.IsHidden = true;
			_containerImageButton.Visibility = ViewStates.Gone;

			// Each view is detached from its current parent before re-adding, since Android throws
			// when a view that already has a parent is added again.
			if (_containerImageButton.Parent != null)
			{
				(_containerImageButton.Parent as ViewGroup)!.RemoveView(_containerImageButton);
			}

			if (_textFieldDateText.Parent != null)
			{
				(_textFieldDateText.Parent as ViewGroup)!.RemoveView(_textFieldDateText);
			}

			if (_textFieldTitleText.Parent != null)
			{
				(_textFieldTitleText.Parent as ViewGroup)!.RemoveView(_textFieldTitleText);
			}


			// Example: date "Mon", title "Hi" and icon resource set give a first row of [date,
			// icon] and a second row of [title].
			if (!string.IsNullOrEmpty(_dateText))
			{
				_textFieldDateText.IsHidden = false;
				_textFieldDateText.Text = _dateText;

				_containerContentFirstAndSecondRowWrapper.IsHidden = false;
				_containerContentFirstRow.IsHidden = false;

				_containerContentFirstRow.AddView(_textFieldDateText);
			}

			if (!string.IsNullOrEmpty(_titleText))
			{
				_textFieldTitleText.IsHidden = false;
				_textFieldTitleText.Text = _titleText;

				// Add title textfield depending on content count.

				if (string.IsNullOrEmpty(_dateText))
				{
					_containerContentFirstAndSecondRowWrapper.IsHidden = false;
					_containerContentFirstRow.Visibility = ViewStates.Visible;
					_containerContentFirstRow.AddView(_textFieldTitleText);
				}
				else
				{
					_containerContentFirstAndSecondRowWrapper.IsHidden = false;
					_containerContentSecondRow.IsHidden = false;
					_containerContentSecondRow.AddView(_textFieldTitleText);
				}
			}

			if (!string.IsNullOrEmpty(ImageButtonImageResource))
			{
				_imageButton.ImageResource = ImageButtonImageResource;

				// A whitespace-only resource passes the outer check, so the image is still
				// assigned, but hide is true and the icon container stays Gone and detached.
				var hide = string.IsNullOrWhiteSpace(ImageButtonImageResource);

				if (!hide)
				{
					_containerImageButton.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
					_imageButton!.ClickCommand = ImageButtonClickCommand;
					_containerContentFirstRow.AddView(_containerImageButton);
				}
			}
		}

		/// <summary>
		/// Both labels use ButtonTintColor for idle and pressed states and keep their styles'
		/// disabled colours. The right button is redrawn as an outline: a 2-unit border in the tint
		/// colour, dropped to 0 with a transparent fill while pressed.
		/// </summary>
		private void UpdateContentTintForLeftAndRightButton()
		{
			if (_buttonLeft != null)
			{
				_buttonLeft.TextColorProperties = new DefaultButtonTextColor
				{
					TextColorIdle = ButtonTintColor,
					TextColorPressed = ButtonTintColor,
					TextColorDisabled = DefaultButtonStyles.TertiarySmallDefaultButtonAlternativeStyle.TextColorDisabled
				};
			}

			if (_buttonRight != null)
			{
				_buttonRight.TextColorProperties = new DefaultButtonTextColor
				{
					TextColorIdle = ButtonTintColor,
					TextColorPressed = ButtonTintColor,
					TextColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.TextColorDisabled
				};

				_buttonRight.BackgroundProperties = new DefaultButtonBackground
				{
					CornerRadius = 4,
					BorderThicknessIdle = 2,
					BorderThicknessPressed = 0,
					BorderThicknessDisabled = 2,
					BackgroundColorIdle = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BackgroundColorIdle,
					BackgroundColorPressed = new RgnColor(Color.Transparent),
					BackgroundColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BackgroundColorDisabled,
					BorderColorIdle = ButtonTintColor,
					BorderColorPressed = ButtonTintColor,
					BorderColorDisabled = DefaultButtonStyles.SecondarySmallDefaultButtonAlternativeStyle.BorderColorDisabled
				};
			}
		}

		#region SmallButton handling.

		/// <summary>
		/// Reverses OnButtonRightDraw by restoring the left-then-right order, wrap-content sizes
		/// and horizontal orientation. When the row is already horizontal nothing changes, so the
		/// weighted parameters from CreateCard remain.
		/// </summary>
		private void ResetButtonContainerOrientation()
		{
			if (_containerButtonsInside!.ViewOrientation == ViewOrientation.Vertical)
			{
				// Remove placement.

				_containerButtonsInside.RemoveView(_buttonLeft);
				_containerButtonsInside.RemoveView(_buttonRight);

				// Place them right.

				_containerButtonsInside.AddView(_buttonLeft);
				_containerButtonsInside.AddView(_buttonRight);

				// Reset size.

				_buttonLeft!.LayoutParameters = new LinearLayout.LayoutParams(
					ViewGroup.LayoutParams.WrapContent,
					ViewGroup.LayoutParams.WrapContent);

				_buttonRight!.LayoutParameters = new LinearLayout.LayoutParams(
					ViewGroup.LayoutParams.WrapContent,
					ViewGroup.LayoutParams.WrapContent);

				_containerButtonsInside.ViewOrientation = ViewOrientation.Horizontal;
			}
		}

		/// <summary>
		/// Runs on a draw pass of the right button's tree. If the label's first line is ellipsized,
		/// the buttons are stacked vertically, right above left, each sized to the container's
		/// current width.
		/// </summary>
		private void OnButtonRightDraw(object sender, EventArgs e)
		{
			// When the label is not a BodyLTextField, or its Layout is not ready yet, no
			// restacking happens on this pass.
			var textField = _buttonRight!.TextField as BodyLTextField;

			// Fix ellipsis counts.
			var layout = textField?.Layout;
			if (layout is not null && layout.GetEllipsisCount(0) != 0)
			{
				// Remove placement.

				_containerButtonsInside!.ViewOrientation = ViewOrientation.Vertical;
				_space!.Visibility = ViewStates.Visible;

				_containerButtonsInside.RemoveView(_buttonLeft);
				_containerButtonsInside.RemoveView(_buttonRight);

				// Place them right.

				_containerButtonsInside.AddView(_buttonRight);
				_containerButtonsInside.AddView(_buttonLeft);

				// Set size.

				var width = _containerButtonsInside.Width;

				_buttonRight!.LayoutParameters = new LinearLayout.LayoutParams(
					width,
					ViewGroup.LayoutParams.WrapContent,
					1f);

				_buttonLeft!.LayoutParameters = new LinearLayout.LayoutParams(
					width,
					ViewGroup.LayoutParams.WrapContent,
					1f);
			}


			// Unsubscribe later so we can readjust if the view is no longer visible and brought back later on.
			// Otherwise the consecutive ActualWidth changes aren't recognised since we've already switched over to Vertical mode.

			if (sender is ViewTreeObserver viewTreeObserver && viewTreeObserver.IsAlive)
			{
				try
				{
					// If the view is in a ScrollView or a RecyclerView -> We keep being called.
					viewTreeObserver.Draw -= OnButtonRightDraw;
				}
				catch (IllegalStateException)
				{
					// When already unsubscribed -> Just ignore.
				}
			}
		}

		private void OnButtonRightAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
		{
			// Unsubscribe so we don't get called when added to a activity because the object was e.g. restored from cache.
			e.AttachedView!.ViewAttachedToWindow -= OnButtonRightAttachedToWindow;

			// The listener is attached to the ViewTreeObserver, so that observer is the sender in
			// OnButtonRightDraw, which lets the handler unsubscribe itself.
			e.AttachedView.ViewTreeObserver!.Draw += OnButtonRightDraw;
		}

		#endregion

		/// <summary>
		/// Creates three particle systems on the background frame that differ only in their
		/// snowflake drawable, each emitting from the frame's top edge. Calling this again adds
		/// three more systems.
		/// </summary>
		private void CreateSnowFlakeEmitters()
		{
			new ParticleSystem(_frameLayoutBackgroundViews!, 45, Resource.Drawable.snowflake_1, 8000)
				.SetSpeedByComponentsRange(-0.006f, 0.006f, 0.03f, 0.05f)
				.SetScaleRange(.8f, 1.2f)
				.EmitWithGravity(_frameLayoutBackgroundViews!, GravityFlags.Top, 3,
					500000000);

			new ParticleSystem(_frameLayoutBackgroundViews!, 45, Resource.Drawable.snowflake_2, 8000)
				.SetSpeedByComponentsRange(-0.006f, 0.006f, 0.03f, 0.05f)
				.SetScaleRange(.8f, 1.2f)
				.EmitWithGravity(_frameLayoutBackgroundViews!, GravityFlags.Top, 3,
					500000000);

			new ParticleSystem(_frameLayoutBackgroundViews!, 45, Resource.Drawable.snowflake_3, 8000)
				.SetSpeedByComponentsRange(-0.006f, 0.006f, 0.03f, 0.05f)
				.SetScaleRange(.8f, 1.2f)
				.EmitWithGravity(_frameLayoutBackgroundViews!, GravityFlags.Top, 3,
					500000000);
		}
	}
}
