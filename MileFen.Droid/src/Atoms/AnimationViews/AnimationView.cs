/*
 * Wraps LottieAnimationView behind IAnimationView, keeping each value it is given in a field so
 * the getters return it. The animation is looked up as a raw resource by name, and the State value
 * decides whether it plays, pauses or stops. AnimationResource and State work in either order:
 * setting the resource while State is Start plays the new animation. Loop and ScaleTypeAnimation
 * forward to the Lottie view, while the frame offsets are only stored.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Com.Airbnb.Lottie;
using MileFen.Core.Definitions.Atoms.AnimationView;
using MileFen.Core.Enums;

namespace MileFen.Droid.Source.Atoms.AnimationViews
{
    /// <summary>
    /// A Lottie animation taken from a raw resource by name; State starts, pauses or stops it.
    /// </summary>
    public class AnimationView : LottieAnimationView, IAnimationView
    {
        private string _animationResource;
        private AnimationViewState _state;
        private bool _loop;
        private MileFen.Core.Enums.ScaleType _scaleTypeAnimation;

        public AnimationView(Context context) : base(context) { }
        protected AnimationView(IntPtr intpr, JniHandleOwnership handle) : base(null) { }
        public AnimationView(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public AnimationView(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public bool IsHidden
        {
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public string AnimationResource
        {
            get => _animationResource;
            set
            {
                _animationResource = value;
                // GetIdentifier returns 0 for an unknown name, and an empty name is mapped to 0,
                // so in both cases the previous animation stays loaded.
                var id = string.IsNullOrEmpty(value) ? 0 : Context.Resources.GetIdentifier(value, "raw", Context.PackageName);
                if (id != 0)
                {
                    SetAnimation(id);
                }
                // Replays when the resource changes while State is Start, so a resource set after
                // State still starts playing.
                if (_state == AnimationViewState.Start)
                {
                    PlayAnimation();
                }
            }
        }

        public AnimationViewState State
        {
            get => _state;
            set
            {
                _state = value;
                switch (value)
                {
                    case AnimationViewState.Start:
                        PlayAnimation();
                        break;
                    case AnimationViewState.Pause:
                        PauseAnimation();
                        break;
                    // Any state other than Start or Pause cancels playback and rewinds Progress to
                    // 0, so the next Start begins at the first frame.
                    default:
                        CancelAnimation();
                        Progress = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Hides the base Loop method with a property, storing the value because the base method
        /// offers no matching getter here.
        /// </summary>
        public new bool Loop
        {
            get => _loop;
            set
            {
                _loop = value;
                base.Loop(value);
            }
        }

        public MileFen.Core.Enums.ScaleType ScaleTypeAnimation
        {
            get => _scaleTypeAnimation;
            set
            {
                _scaleTypeAnimation = value;
                // AspectFill maps to CenterCrop, and every other value maps to FitCenter.
                SetScaleType(value == MileFen.Core.Enums.ScaleType.AspectFill ? ScaleType.CenterCrop : ScaleType.FitCenter);
            }
        }

        /// <summary>
        /// The frame offsets are only stored; nothing in this class reads them.
        /// </summary>
        public int FrameOffsetStart { get; set; }
        public int FrameOffsetEnd { get; set; }
        /// <summary>
        /// Truncates the base Duration value to an int.
        /// </summary>
        public int FrameCount => (int)Duration;
    }
}
