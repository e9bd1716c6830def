/*
 * Draws one chat-message row: an avatar beside a full-width frame holding a text bubble, with an
 * optional Lottie bubble stacked under it, and a spacer on the far side. The constructor first
 * copies the styled attributes into fields and then builds the child tree from those fields, so
 * the builders depend on that order. The Left or Right orientation mirrors the order of the
 * children and which margins they get. HideImage makes the avatar invisible and slides the bubble
 * frame sideways into the space it leaves, or slides it back. When the frame has not been laid out
 * yet, the slide is deferred to the next global layout through a flag.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Com.Airbnb.Lottie;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using static Android.Views.ViewGroup;

namespace MeltaVo.Droid.Source.Widgets
{
    using Resource = MeltaVo.Droid.Resource;
    using Orientation = Android.Widget.Orientation;

    public class ChatMessageWidgetView : LinearLayout
    {
        #region Fields

        /// <summary>
        /// Read from an integer attribute cast to the enum. Left and Right each pick a child order
        /// and margin side in AddViews, the text gravity, and the slide direction. Any other value
        /// adds the wrapper with no children in it.
        /// </summary>
        private ChatMessageWidget.ChatMessageOrientation mChatMessageOrientation;

        /// <summary>
        /// When true, the avatar is a LottieAnimationView and a second, Lottie-filled bubble shares
        /// the frame with the text bubble. Both bubble wrappers then start invisible.
        /// </summary>
        private bool mUseLottiePicture;

        private Color mChatMessageColor;
        /// <summary>
        /// Held in pixels, because it comes from GetDimensionPixelSize and is applied with
        /// ComplexUnitType.Px.
        /// </summary>
        private float mChatMessageSize;

        private bool mUseProfilePicture;
        /// <summary>
        /// Sets the width of the spacer view that keeps the bubble away from the far edge of the
        /// row.
        /// </summary>
        private int mFarSidePadding;
        /// <summary>
        /// Used as the avatar's outer margin and as the bubble frame's margin on the avatar side.
        /// </summary>
        private int mNearSidePadding;
        /// <summary>
        /// The total gap between the avatar and the bubble frame. AddViews splits it as (this -
        /// near) on the avatar plus near on the frame. For example, 16 and 8 give 8 + 8 = 16.
        /// </summary>
        private int mImageChatBubblePadding;
        private int mChatBubbleCornerRadius;
        private int mChatBubbleShadowHeight;
        private int mChatBubblePadding;
        private Color mChatBubbleBackgroundColor;

        /// <summary>
        /// These four values take effect only on a CircularImageView, which exists only when
        /// profile pictures are used without Lottie.
        /// </summary>
        private bool mCircularImageViewHasBorder;
        private int mCircularImageViewBorderWidth;
        private Color mCircularImageViewBorderColor;
        private bool mCircularImageViewHasShadow;

        /// <summary>
        /// The side length of the square avatar, in pixels. The circular avatar is also padded by a
        /// quarter of it on every side, so a size of 48 gives 12 per side.
        /// </summary>
        private int mImageSize;
        /// <summary>
        /// Used only by the plain ImageView avatar. The circular and Lottie avatars ignore it.
        /// </summary>
        private Drawable mImageSource;

        /// <summary>
        /// Holds whichever avatar kind CreateImageView built, so it can be a LottieAnimationView, a
        /// CircularImageView or a plain ImageView.
        /// </summary>
        private ImageView mImageView;
        /// <summary>
        /// Stays null unless the circular avatar was built. The circular property setters check it
        /// before forwarding values.
        /// </summary>
        private CircularImageView mCircularImageView;
        private AppCompatTextView mChatMessageTextView;
        /// <summary>
        /// Stays null unless UseLottiePicture was true during construction.
        /// </summary>
        private LottieAnimationView mChatBubbleLottieView;
        private LinearLayout mChatBubbleWithTextWrapper;
        private LinearLayout mChatBubbleWithLottieViewWrapper;
        /// <summary>
        /// The view that both slide methods translate. Its X position is also sampled to tell
        /// whether the row has been laid out.
        /// </summary>
        private FrameLayout mMultipleChatBubblesWrapper;
        private LinearLayout mWrapper;

        /// <summary>
        /// Set by HideImage when a slide has to wait for layout. OnGlobalLayout consumes it.
        /// </summary>
        private bool startSlideAnimation = false;
        /// <summary>
        /// Zero (or at most epsilon) means no X position has been recorded yet. After the first
        /// nonzero value is stored, it is not overwritten.
        /// </summary>
        private float lastChatBubblePosition = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Used when a managed wrapper is created for an existing Java object. It neither applies
        /// attributes nor builds children, so every view field stays null on this path.
        /// </summary>
        public ChatMessageWidgetView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public ChatMessageWidgetView(Context context) : this(context, null)
        {

        }

        /// <summary>
        /// Supplies the theme attribute ChatMessageWidgetViewStyle as the default style, so themed
        /// values apply when XML gives none.
        /// </summary>
        public ChatMessageWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.ChatMessageWidgetViewStyle)
        {

        }

        public ChatMessageWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Must run before BuildViewStructure, because every builder reads the fields filled
            // here.
            this.ApplyAttributes(context, attrs, defStyle);


            this.BuildViewStructure(context);

            // A pending slide is run on the next global layout, because before layout the bubble
            // frame has no X position and the avatar has no width, so the slide distance would be
            // computed as zero. The flag is cleared before sliding so that later layout passes do
            // not repeat the slide.
            // The handler is added while the view is attached to a window and removed when it
            // is detached.
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Subscribed only while attached, so the view tree observer does not keep calling this
            // view after it leaves the window.
            this.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
        }

        protected override void OnDetachedFromWindow()
        {
            this.ViewTreeObserver.GlobalLayout -= OnGlobalLayout;
            base.OnDetachedFromWindow();
        }

        private void OnGlobalLayout(object sender, EventArgs e)
        {
            if (startSlideAnimation)
            {
                startSlideAnimation = false;
                this.DoSlideAnimationToAvatarPosition();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Translates the bubble frame by GetSlideDistance, using a duration of 500, or 0 when
        /// withoutAnimation is true so the frame jumps there at once.
        /// </summary>
        private void DoSlideAnimationToAvatarPosition(bool withoutAnimation = false)
        {
            // Keep the last positon of the chat bubble to ensure animation will work if the chat bubble has no inital position
            if (lastChatBubblePosition <= float.Epsilon)
            {
                // Records the frame's current X only while none is stored. HideImage uses this
                // value to decide whether to slide now or wait for layout.
                lastChatBubblePosition = mMultipleChatBubblesWrapper.GetX();
            }

            int translationToX = this.GetSlideDistance();

            long duration = 500;
            if (withoutAnimation)
            {
                duration = 0;
            }

            AnimationUtilities.DoTranslationAnimation(mMultipleChatBubblesWrapper, Translation.Horizontal, translationToX, false, null, duration);
        }

        /// <summary>
        /// Translating to 0 returns the frame to its laid-out position. No duration is passed, so
        /// AnimationUtilities' default applies.
        /// </summary>
        private void DoSlideAnimationToOriginalPosition()
        {
            AnimationUtilities.DoTranslationAnimation(mMultipleChatBubblesWrapper, Translation.Horizontal, 0, false, null);
        }

        /// <summary>
        /// Returns the distance that puts the bubble frame where the avatar was: avatar width minus
        /// the avatar's margin on the bubble side, plus the border width when profile pictures are
        /// on. Left is negated. For example, width 48, inner margin 8 and border 2 give -42 for
        /// Left and +42 for Right.
        /// </summary>
        private int GetSlideDistance()
        {
            // The cast succeeds because every avatar path uses LinearLayout.LayoutParams, which
            // derives from MarginLayoutParams.
            var marginLayoutParams = mImageView.LayoutParameters as MarginLayoutParams;

            int borderWidth = 0;
            if (this.mUseProfilePicture)
                borderWidth = mCircularImageViewBorderWidth;

            int translationToX = 0;

            // Any orientation other than Left or Right leaves the distance at 0, so the frame does
            // not move.
            switch (mChatMessageOrientation)
            {
                case ChatMessageWidget.ChatMessageOrientation.Left:
                    translationToX = mImageView.Width - marginLayoutParams.RightMargin + borderWidth;
                    translationToX *= -1;
                    break;
                case ChatMessageWidget.ChatMessageOrientation.Right:
                    translationToX = mImageView.Width - marginLayoutParams.LeftMargin + borderWidth;
                    break;
                default:
                    break;
            }

            return translationToX;
        }

        private void ApplyAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            // Values resolve from the XML attributes first, then the theme's default style
            // attribute, then the fallback style resource, and finally the per-call defaults
            // below.
            TypedArray attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.ChatMessageWidgetView, defStyle, Resource.Style.Widget_Daldaren50Rgn_ChatMessageWidgetView);

            try
            {
                // A missing attribute yields 0 cast to the enum.
                mChatMessageOrientation = (ChatMessageWidget.ChatMessageOrientation)attributes.GetInt(Resource.Styleable.ChatMessageWidgetView_chatMessageOrientation, 0);

                mUseLottiePicture = attributes.GetBoolean(Resource.Styleable.ChatMessageWidgetView_useLottiePicture, false);

                mChatMessageColor = attributes.GetColor(Resource.Styleable.ChatMessageWidgetView_chatMessageColor, (int)Color.Black);
                // GetDimensionPixelSize rounds to a whole pixel. The int result is widened into
                // the float field.
                mChatMessageSize = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_chatMessageSize, 0);

                mUseProfilePicture = attributes.GetBoolean(Resource.Styleable.ChatMessageWidgetView_useProfilePicture, false);

                mFarSidePadding = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_farSidePadding, 0);
                mNearSidePadding = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_nearSidePadding, 0);
                mImageChatBubblePadding = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_imageChatBubblePadding, 0);

                mImageSize = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_profilePictureSize, 0);
                mImageSource = attributes.GetDrawable(Resource.Styleable.ChatMessageWidgetView_imageSource);

                mChatBubbleCornerRadius = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_chatBubbleCornerRadius, 0);
                mChatBubbleShadowHeight = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_chatBubbleShadowHeight, 0);
                mChatBubblePadding = attributes.GetDimensionPixelSize(Resource.Styleable.ChatMessageWidgetView_chatBubblePadding, 0);
                mChatBubbleBackgroundColor = attributes.GetColor(Resource.Styleable.ChatMessageWidgetView_chatBubbleBackgroundColor, (int)Color.White);

                // Defaults to true, unlike the other booleans here.
                mCircularImageViewHasBorder = attributes.GetBoolean(Resource.Styleable.ChatMessageWidgetView_circularImageViewHasBorder, true);
                // GetDimensionPixelOffset truncates the value instead of rounding it, unlike the
                // other dimensions read here.
                mCircularImageViewBorderWidth = attributes.GetDimensionPixelOffset(Resource.Styleable.ChatMessageWidgetView_circularImageViewBorderWidth, 0);
                mCircularImageViewBorderColor = attributes.GetColor(Resource.Styleable.ChatMessageWidgetView_circularImageViewBorderColor, (int)Color.Black);
                mCircularImageViewHasShadow = attributes.GetBoolean(Resource.Styleable.ChatMessageWidgetView_circularImageViewHasShadow, false);
            }
            finally
            {
                // Placed in finally so the TypedArray is returned even if a read throws.
                attributes.Recycle();
            }
        }

        /// <summary>
        /// Assembles the tree: wrapper → [avatar, bubble frame, spacer] in an order set by
        /// orientation. The frame holds one or two bubble wrappers, each containing a ChatBubble.
        /// </summary>
        private void BuildViewStructure(Context context)
        {
            mWrapper = this.GetWrapperLayout(context);
            mMultipleChatBubblesWrapper = this.GetChatBubblesFrameLayout(context);
            mChatBubbleWithTextWrapper = this.GetChatBubbleWrapperLayout(context);
            // Always created. In non-Lottie mode it is never attached to the frame, but its
            // property still returns it.
            mChatBubbleWithLottieViewWrapper = this.GetChatBubbleWrapperLayout(context);
            var spacerView = this.GetSpacerView(context);
            var chatBubble = this.GetChatBubbleWithText(context);

            // The Lottie wrapper is added to the frame before the text wrapper. A FrameLayout
            // draws later children on top, so the text bubble is drawn above the Lottie bubble.
            if (this.UseLottiePicture)
            {
                var chatBubbleWithLottieView = this.GetChatBubbleWithLottieView(context);
                mChatBubbleWithLottieViewWrapper.AddView(chatBubbleWithLottieView);
                mMultipleChatBubblesWrapper.AddView(mChatBubbleWithLottieViewWrapper);
                // Both wrappers start invisible in Lottie mode and keep their space. Callers
                // reveal them through ChatBubbleTextViewWrapper and ChatBubbleLottieViewWrapper.
                mChatBubbleWithTextWrapper.Visibility = Android.Views.ViewStates.Invisible;
                mChatBubbleWithLottieViewWrapper.Visibility = Android.Views.ViewStates.Invisible;
            }

            // Must run before AddViews, which reads and changes mImageView's layout parameters.
            this.CreateImageView(context);
            mChatBubbleWithTextWrapper.AddView(chatBubble);
            mMultipleChatBubblesWrapper.AddView(mChatBubbleWithTextWrapper);

            this.AddViews(mWrapper, mMultipleChatBubblesWrapper, spacerView);
        }

        private LinearLayout GetWrapperLayout(Context context)
        {
            LinearLayout view = new LinearLayout(context);

            view.LayoutParameters = new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            view.Orientation = Orientation.Horizontal;
            // Turning off clipping here and on the frame and bubble wrappers lets children, such
            // as the translated frame, draw outside these layouts' bounds.
            view.SetClipChildren(false);
            view.SetClipToPadding(false);

            return view;
        }

        private FrameLayout GetChatBubblesFrameLayout(Context context)
        {
            FrameLayout view = new FrameLayout(context);

            // Width 0 with weight 1 makes the frame take all the width left over after the avatar
            // and the spacer.
            view.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.WrapContent, 1f);
            view.SetClipChildren(false);
            view.SetClipToPadding(false);

            return view;
        }

        private LinearLayout GetChatBubbleWrapperLayout(Context context)
        {
            LinearLayout view = new LinearLayout(context);
            view.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            view.Orientation = Orientation.Horizontal;
            view.SetClipChildren(false);
            view.SetClipToPadding(false);

            // Pushes the bubble to the right edge of the frame for right-side messages. Other
            // orientations keep the LinearLayout default start alignment.
            if (this.ChatMessageOrientation == ChatMessageWidget.ChatMessageOrientation.Right)
            {
                view.SetGravity(GravityFlags.Right);
            }

            return view;
        }

        private View GetSpacerView(Context context)
        {
            View view = new View(context);

            // The spacer is farSidePadding wide and as tall as the row.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(this.mFarSidePadding, LayoutParams.MatchParent);
            view.LayoutParameters = layoutParams;

            return view;
        }

        private ChatBubble GetChatBubbleWithText(Context context)
        {
            ChatBubble chatBubble = new ChatBubble(context);

            chatBubble.LayoutParameters = new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            chatBubble.CornerRadius = this.mChatBubbleCornerRadius;
            chatBubble.ShadowHeight = this.mChatBubbleShadowHeight;
            chatBubble.BubblePadding = this.mChatBubblePadding;
            chatBubble.BubbleBackgroundColor = this.mChatBubbleBackgroundColor;

            this.mChatMessageTextView = this.GetTextViewForChatBubble(context);

            chatBubble.AddView(this.mChatMessageTextView);

            return chatBubble;
        }

        /// <summary>
        /// Gets the same corner radius, shadow, padding and color as the text bubble, so the two
        /// stacked bubbles look alike.
        /// </summary>
        private ChatBubble GetChatBubbleWithLottieView(Context context)
        {
            ChatBubble chatBubble = new ChatBubble(context);

            chatBubble.LayoutParameters = new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            chatBubble.CornerRadius = this.mChatBubbleCornerRadius;
            chatBubble.ShadowHeight = this.mChatBubbleShadowHeight;
            chatBubble.BubblePadding = this.mChatBubblePadding;
            chatBubble.BubbleBackgroundColor = this.mChatBubbleBackgroundColor;

            this.mChatBubbleLottieView = this.GetLottieViewForChatBubble(context);

            chatBubble.AddView(this.mChatBubbleLottieView);

            return chatBubble;
        }

        private LottieAnimationView GetLottieViewForChatBubble(Context context)
        {
            LottieAnimationView lottieAnimationView = new LottieAnimationView(context);

            // A fixed 27 × 18 dp area converted with the display density. At density 2.0 this
            // gives 54 × 36 pixels.
            int pixelsWidth = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 27, this.Resources.DisplayMetrics);
            int pixelsHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 18, this.Resources.DisplayMetrics);

            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(pixelsWidth, pixelsHeight);
            lottieAnimationView.LayoutParameters = layoutParams;

            return lottieAnimationView;
        }

        private AppCompatTextView GetTextViewForChatBubble(Context context)
        {
            AppCompatTextView appCompatTextView = new AppCompatTextView(context);

            LinearLayout.LayoutParams chatMessageTextViewLayoutParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            // Aligns the text toward the avatar side inside the bubble.
            switch (this.mChatMessageOrientation)
            {
                case ChatMessageWidget.ChatMessageOrientation.Left:
                    chatMessageTextViewLayoutParams.Gravity = GravityFlags.Left;
                    break;
                case ChatMessageWidget.ChatMessageOrientation.Right:
                    chatMessageTextViewLayoutParams.Gravity = GravityFlags.Right;
                    break;
                default:
                    break;
            }
            appCompatTextView.LayoutParameters = chatMessageTextViewLayoutParams;
            // Uses the Px unit because mChatMessageSize already holds pixels, so no extra scaling
            // is applied.
            appCompatTextView.SetTextSize(ComplexUnitType.Px, this.mChatMessageSize);
            appCompatTextView.SetTextColor(this.mChatMessageColor);

            return appCompatTextView;
        }

        private void CreateImageView(Context context)
        {
            // Lottie takes precedence over the profile picture, which takes precedence over the
            // plain image.
            if (this.mUseLottiePicture)
            {
                LottieAnimationView lottieAnimationView = new LottieAnimationView(context);

                // Unlike the other two avatars, this one gets no Bottom gravity, so it sits at the
                // wrapper's default top position.
                LinearLayout.LayoutParams profilePictureLayoutParams = new LinearLayout.LayoutParams(this.mImageSize, this.mImageSize);
                lottieAnimationView.LayoutParameters = profilePictureLayoutParams;

                this.mImageView = lottieAnimationView;
            }
            else
            {
                if (this.mUseProfilePicture)
                {
                    this.mCircularImageView = new CircularImageView(context);
                    this.mCircularImageView.SetScaleType(ImageView.ScaleType.FitXy);

                    LinearLayout.LayoutParams profilePictureLayoutParams = new LinearLayout.LayoutParams(this.mImageSize, this.mImageSize);
                    profilePictureLayoutParams.Gravity = GravityFlags.Bottom;
                    // Pads by a quarter of the size on each side, which shrinks the drawn picture
                    // inside the circle.
                    this.mCircularImageView.SetPadding(this.mImageSize / 4, this.mImageSize / 4, this.mImageSize / 4, this.mImageSize / 4);

                    this.mCircularImageView.LayoutParameters = profilePictureLayoutParams;
                    this.mCircularImageView.HasBorder = this.mCircularImageViewHasBorder;
                    this.mCircularImageView.BorderWidth = this.mCircularImageViewBorderWidth;
                    this.mCircularImageView.BorderColor = this.mCircularImageViewBorderColor;
                    this.mCircularImageView.HasShadow = this.mCircularImageViewHasShadow;
                    // Loads the drawable named "ic_account" through the SetDrawableByName
                    // extension. mImageSource is not used on this path.
                    this.mCircularImageView.SetDrawableByName(context, "ic_account");

                    this.mImageView = this.mCircularImageView;
                }
                else
                {
                    this.mImageView = new ImageView(context);
                    this.mImageView.SetScaleType(ImageView.ScaleType.FitXy);

                    LinearLayout.LayoutParams imageSourceLayoutParams = new LinearLayout.LayoutParams(this.mImageSize, this.mImageSize);
                    imageSourceLayoutParams.Gravity = GravityFlags.Bottom;
                    this.mImageView.LayoutParameters = imageSourceLayoutParams;

                    // mImageSource is null when the imageSource attribute is absent.
                    this.mImageView.SetImageDrawable(mImageSource);
                }
            }
        }

        private void AddViews(LinearLayout wrapper, FrameLayout chatBubblesWrapper, View spacer)
        {
            // The avatar's inner margin, chosen so that it plus the frame's near margin equals
            // mImageChatBubblePadding. It is negative when the near padding is larger.
            int width = this.mImageChatBubblePadding - this.mNearSidePadding;

            MarginLayoutParams marginLayoutParams;

            switch (this.mChatMessageOrientation)
            {
                case ChatMessageWidget.ChatMessageOrientation.Left:
                    // Left order is avatar, frame, spacer, with the near padding on the avatar's
                    // left and on the frame's left.
                    marginLayoutParams = this.mImageView.LayoutParameters as MarginLayoutParams;
                    marginLayoutParams.LeftMargin = this.mNearSidePadding;
                    marginLayoutParams.RightMargin = width;
                    this.mImageView.LayoutParameters = marginLayoutParams;

                    marginLayoutParams = chatBubblesWrapper.LayoutParameters as MarginLayoutParams;
                    marginLayoutParams.LeftMargin = this.mNearSidePadding;
                    chatBubblesWrapper.LayoutParameters = marginLayoutParams;

                    wrapper.AddView(this.mImageView);
                    wrapper.AddView(chatBubblesWrapper);
                    wrapper.AddView(spacer);

                    break;
                case ChatMessageWidget.ChatMessageOrientation.Right:

                    // Right mirrors Left: spacer, frame, avatar, with the margins moved to the
                    // opposite sides.
                    marginLayoutParams = this.mImageView.LayoutParameters as MarginLayoutParams;
                    marginLayoutParams.RightMargin = this.mNearSidePadding;
                    marginLayoutParams.LeftMargin = width;
                    this.mImageView.LayoutParameters = marginLayoutParams;

                    marginLayoutParams = chatBubblesWrapper.LayoutParameters as MarginLayoutParams;
                    marginLayoutParams.RightMargin = this.mNearSidePadding;
                    chatBubblesWrapper.LayoutParameters = marginLayoutParams;

                    wrapper.AddView(spacer);
                    wrapper.AddView(chatBubblesWrapper);
                    wrapper.AddView(this.mImageView);
                    break;
                default:
                    break;
            }

            // The wrapper becomes this layout's only child, including when the orientation matched
            // neither case.
            this.AddView(wrapper);
        }
        #endregion

        #region Public Properties
        public ImageView ImageView
        {
            get
            {
                return this.mImageView;
            }
        }

        public AppCompatTextView ChatMessageTextView
        {
            get
            {
                return this.mChatMessageTextView;
            }
        }

        public LottieAnimationView ChatBubbleLottieView
        {
            get
            {
                return this.mChatBubbleLottieView;
            }
        }

        public LinearLayout ChatBubbleTextViewWrapper
        {
            get
            {
                return this.mChatBubbleWithTextWrapper;
            }
        }

        public LinearLayout ChatBubbleLottieViewWrapper
        {
            get
            {
                return this.mChatBubbleWithLottieViewWrapper;
            }
        }

        /// <summary>
        /// Returns 0 until the frame has been measured.
        /// </summary>
        public int ChatBubblesWrapperHeight
        {
            get
            {
                return this.mMultipleChatBubblesWrapper.MeasuredHeight;
            }
        }

        /// <summary>
        /// Uses Invisible rather than Gone, so the avatar keeps its space and the row width stays
        /// fixed while the frame slides over that space. Showing the avatar always slides the frame
        /// back with the default duration, whatever useAnimation is.
        /// </summary>
        public void HideImage(bool hide, bool useAnimation)
        {
            ImageView.Visibility = hide ? ViewStates.Invisible : ViewStates.Visible;

            if (hide)
            {
                if (useAnimation)
                {
                    // If it does not have the coordinates yet, start the slide after it has loaded
                    if (lastChatBubblePosition <= float.Epsilon) startSlideAnimation = true;
                    else this.DoSlideAnimationToAvatarPosition();
                }
                else
                {
                    // The slide still happens, but with duration 0, so the frame jumps straight to
                    // the avatar position.
                    bool withoutAnimation = true;
                    this.DoSlideAnimationToAvatarPosition(withoutAnimation);
                }
            }
            else
            {
                this.DoSlideAnimationToOriginalPosition();
            }
        }

        /// <summary>
        /// This setter and the plain setters below only store the field. The tree was built in the
        /// constructor, so later changes alter no layout. Orientation alone still affects the
        /// direction used by later slides.
        /// </summary>
        public ChatMessageWidget.ChatMessageOrientation ChatMessageOrientation
        {
            get
            {
                return mChatMessageOrientation;
            }
            set
            {
                mChatMessageOrientation = value;
            }
        }

        public bool UseProfilePicture
        {
            get
            {
                return mUseProfilePicture;
            }
            set
            {
                mUseProfilePicture = value;
            }
        }

        public bool UseLottiePicture
        {
            get
            {
                return mUseLottiePicture;
            }
            set
            {
                mUseLottiePicture = value;
            }
        }

        public int FarSidePadding
        {
            get
            {
                return mFarSidePadding;
            }
            set
            {
                mFarSidePadding = value;
            }
        }

        public int NearSidePadding
        {
            get
            {
                return mNearSidePadding;
            }
            set
            {
                mNearSidePadding = value;
            }
        }

        public int ImageChatBubblePadding
        {
            get
            {
                return mImageChatBubblePadding;
            }
            set
            {
                mImageChatBubblePadding = value;
            }
        }

        public int ImageSize
        {
            get
            {
                return mImageSize;
            }
            set
            {
                mImageSize = value;
            }
        }

        public Drawable ImageSource
        {
            get
            {
                return mImageSource;
            }
            set
            {
                mImageSource = value;
            }
        }

        public int ChatBubbleCornerRadius
        {
            get
            {
                return mChatBubbleCornerRadius;
            }
            set
            {
                mChatBubbleCornerRadius = value;
            }
        }

        public int ChatBubbleShadowHeight
        {
            get
            {
                return mChatBubbleShadowHeight;
            }
            set
            {
                mChatBubbleShadowHeight = value;
            }
        }

        public int ChatBubblePadding
        {
            get
            {
                return mChatBubblePadding;
            }
            set
            {
                mChatBubblePadding = value;
            }
        }

        public Color ChatBubbleBackgroundColor
        {
            get
            {
                return mChatBubbleBackgroundColor;
            }
            set
            {
                mChatBubbleBackgroundColor = value;
            }
        }

        public bool CircularImageViewHasBorder
        {
            get
            {
                return mCircularImageViewHasBorder;
            }
            set
            {
                mCircularImageViewHasBorder = value;

                // Unlike the plain setters, the circular-image setters forward the new value to
                // the live circular avatar when one was built.
                if (this.mCircularImageView != null)
                    mCircularImageView.HasBorder = value;
            }
        }

        public int CircularImageViewBorderWidth
        {
            get
            {
                return mCircularImageViewBorderWidth;
            }
            set
            {
                mCircularImageViewBorderWidth = value;

                if (this.mCircularImageView != null)
                    mCircularImageView.BorderWidth = value;
            }
        }

        public Color CircularImageViewBorderColor
        {
            get
            {
                return mCircularImageViewBorderColor;
            }
            set
            {
                mCircularImageViewBorderColor = value;

                if (this.mCircularImageView != null)
                    mCircularImageView.BorderColor = value;
            }
        }

        public bool CircularImageViewHasShadow
        {
            get
            {
                return mCircularImageViewHasShadow;
            }
            set
            {
                mCircularImageViewHasShadow = value;

                if (this.mCircularImageView != null)
                    mCircularImageView.HasShadow = value;
            }
        }
    }
    #endregion
}
