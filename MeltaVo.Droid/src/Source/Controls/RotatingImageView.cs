using Android.Content;
using Android.Views.Animations;
using Android.Widget;
using Android.Util;
using MeltaVo.Droid.Source.Controls.RotatingImage;
using System;
using MeltaVo.Droid;
using RotatingImageViewStyleable = MeltaVo.Droid.Resource.Styleable;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Implementation of an image view that rotates once added to a layout.
    /// </summary>
    public class RotatingImageView : ImageView
    {
        private RotatingDirection mDirection;
        private RotationRelativity mRelativity;
        private float mRotationHorizontalCenter;
        private float mRotationVerticalCenter;
        private bool mStartRotatingDirectly;
        private int mRotatingSpeedMilis;
        private bool _isRotating;
        private RotateAnimation mRotatingAnimation;
        private bool mIsInitialized;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intpr">The java reference pointer</param>
        /// <param name="handle">the Java.Interop handler</param>
        public RotatingImageView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        public RotatingImageView(Context context) : this(context, null)
        {
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attrs"></param>
        public RotatingImageView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.RotatingImageView)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        public RotatingImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Values come from XML, then from the defStyle theme attribute, then from
            // logo_image_view_rotating_default.
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.RotatingImageView, defStyle, Resource.Style.logo_image_view_rotating_default);

            RotationDirection = (RotatingDirection)a.GetInt(RotatingImageViewStyleable.RotatingImageView_rotatingDirection, (int)RotatingDirection.Forward);
            RelativeTo = (RotationRelativity)a.GetInt(RotatingImageViewStyleable.RotatingImageView_rotatingRelativeTo, (int)RotationRelativity.Self);
            // Duration in milliseconds of one full turn; the default is 2000.
            RotationSpeed = a.GetInt(RotatingImageViewStyleable.RotatingImageView_rotatingSpeed, 2000);

            var rotationHorizontalCenterPercentage = a.GetInt(RotatingImageViewStyleable.RotatingImageView_rotatingCenterX, 50);
            // A percentage is turned into a fraction: 50 becomes 0.5, the centre.
            RotationHorizontalCenter = (float)(rotationHorizontalCenterPercentage * 0.01);

            var rotationVertalCenterPercentage = a.GetInt(RotatingImageViewStyleable.RotatingImageView_rotatingCenterY, 50);
            RotationVerticalCenter = (float)(rotationVertalCenterPercentage * 0.01);

            mStartRotatingDirectly = a.GetBoolean(RotatingImageViewStyleable.RotatingImageView_rotatingStartDirectly, true);

            a.Recycle();

            // Rotation starts on the first global layout pass, not in the constructor.
            ViewTreeObserver.GlobalLayout += GlobalLayoutPerformed;

            // The setters above ran before mIsInitialized was set, so they built nothing. The
            // animation is created once here.
            mRotatingAnimation = CreateAnimation();

            mIsInitialized = true;
        }

        /// <summary>
        /// Called when the GlobalLayout has performed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlobalLayoutPerformed(object sender, EventArgs e)
        {
            // _isRotating stops later layout passes from restarting the animation; this class
            // never resets it.
            if (mStartRotatingDirectly && !_isRotating)
            {
                RotateCircle();
            }
        }

        /// <summary>
        /// Gets or sets the rotation direction (forward or backward)
        /// </summary>
        public RotatingDirection RotationDirection
        {
            get { return mDirection; }
            set
            {
                mDirection = value;

                UpdateAnimationIfInitialized();
            }
        }

        /// <summary>
        /// Relativity of the rotation origin (based on self or parent)
        /// </summary>
        public RotationRelativity RelativeTo
        {
            get { return mRelativity; }
            set
            {
                mRelativity = value;

                UpdateAnimationIfInitialized();
            }
        }

        /// <summary>
        /// The horizontal origin of the rotation [0-1]
        /// </summary>
        public float RotationHorizontalCenter
        {
            get { return mRotationHorizontalCenter; }
            set
            {
                mRotationHorizontalCenter = value;

                UpdateAnimationIfInitialized();
            }
        }
        /// <summary>
        /// The vertical origin of the rotation [0-1]
        /// </summary>
        public float RotationVerticalCenter
        {
            get { return mRotationVerticalCenter; }
            set
            {
                mRotationVerticalCenter = value;

                UpdateAnimationIfInitialized();
            }
        }

        /// <summary>
        /// The speed of a full rotation in ms.
        /// </summary>
        public int RotationSpeed
        {
            get { return mRotatingSpeedMilis; }
            set
            {
                mRotatingSpeedMilis = value;

                UpdateAnimationIfInitialized();
            }
        }

        private void UpdateAnimationIfInitialized()
        {
            // Only the field is replaced. An animation that has already started keeps its old
            // settings.
            if(mIsInitialized)
                mRotatingAnimation = CreateAnimation();
        }


        /// <summary>
        /// Creates the rotation animation based on the supplied attributes.
        /// </summary>
        /// <returns></returns>
        private RotateAnimation CreateAnimation()
        {
            // Backward turns counter-clockwise with -360 degrees.
            var toDegrees = RotationDirection.Equals(RotatingDirection.Backward) ? -360 : 360; // If reversed: rotate reversed, else normal
            var pivotType = RelativeTo.Equals(RotationRelativity.Self) ? Dimension.RelativeToSelf : Dimension.RelativeToParent;
            // Pivots are fractions of this view's size or of the parent's, depending on pivotType.
            var pivotX = (float)RotationHorizontalCenter;
            var pivotY = (float)RotationVerticalCenter;

            var rotateAnimation = new RotateAnimation(0, toDegrees, pivotType, pivotX, pivotType, pivotY);

            rotateAnimation.Duration = RotationSpeed;
            // A linear interpolator keeps the speed constant, so each repeat joins the last one
            // seamlessly at 360 degrees.
            rotateAnimation.Interpolator = new LinearInterpolator();
            rotateAnimation.RepeatCount = Animation.Infinite; // we don't set repeatmode because it's no longer necessary

            return rotateAnimation;
        }

        /// <summary>
        /// Starts the rotation animation
        /// </summary>
        private void RotateCircle()
        {
            StartAnimation(mRotatingAnimation);

            _isRotating = true;
        }

        /// <summary>
        /// Removes the events
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Remove event handlers to avoid memory leaks
                ViewTreeObserver.GlobalLayout -= GlobalLayoutPerformed;
            }

            base.Dispose(disposing);
        }
    }
}
