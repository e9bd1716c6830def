// Stands in for Mono.Android's Android.Animation and Android.Views.Animations: animators and animations run to their
// end at once on the main looper (start/end listeners and update events fire in order); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Animation
{
    /// <summary>
    /// This interface has no GetInterpolation member, unlike Android's TimeInterpolator, so no
    /// interpolator shapes the animation here.
    /// </summary>
    public interface ITimeInterpolator { }
    public interface ITypeEvaluator { Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue); }

    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();
        protected Animator() { }
        protected Animator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationCancel;

        public virtual long Duration { get; set; } = 300;
        public virtual long StartDelay { get; set; }
        public virtual ITimeInterpolator Interpolator { get; set; }
        public virtual bool IsRunning { get; protected set; }
        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }
        public virtual void SetInterpolator(ITimeInterpolator value) => Interpolator = value;
        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);
        public void RemoveListener(IAnimatorListener listener) => _listeners.Remove(listener);

        public virtual void Start()
        {
            IsRunning = true;
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            // Duration, StartDelay and the interpolator are ignored: the end is posted for the
            // next looper turn instead of playing frames over time.
            AndroidHost.Post(() => { if (IsRunning) End(); }, 0);
        }
        public virtual void End()
        {
            if (!IsRunning) return;
            ApplyEnd();
            IsRunning = false;
            foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Cancel()
        {
            if (!IsRunning) return;
            IsRunning = false;
            foreach (var l in _listeners.ToList()) l.OnAnimationCancel(this);
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
        internal virtual void ApplyEnd() { }

        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public AnimatorListenerAdapter() { }
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationStart(Animator animation) { }
    }

    public enum ValueAnimatorRepeatMode { Restart = 1, Reverse = 2 }

    public class ValueAnimator : Animator
    {
        public const int Infinite = -1;
        protected float[] FloatValues;
        protected int[] IntValues;
        readonly List<IAnimatorUpdateListener> _updateListeners = new List<IAnimatorUpdateListener>();

        public ValueAnimator() { }

        public event EventHandler<AnimatorUpdateEventArgs> Update;
        public int RepeatCount { get; set; }
        public ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;
        public float AnimatedFraction { get; private set; }
        public Java.Lang.Object AnimatedValue { get; private set; }

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { IntValues = values };
        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { FloatValues = values };
        Java.Lang.Object[] _objects; ITypeEvaluator _evaluator;

        public new ValueAnimator SetDuration(long duration) { Duration = duration; return this; }

        public override void Start()
        {
            // an infinitely repeating animation stays "running" without ticking; others finish on the next loop turn
            if (RepeatCount == Infinite) { IsRunning = true; Emit(0f); return; }
            Emit(0f);
            base.Start();
        }

        internal override void ApplyEnd() => Emit(1f);

        void Emit(float fraction)
        {
            AnimatedFraction = fraction;
            // Only the first and last values are used, so intermediate keyframes such as
            // OfFloat(0, 1, 0) are skipped. With that example the start emits 0 and the end emits
            // 0, while Android would pass through 1.
            if (IntValues != null && IntValues.Length > 0)
            {
                int from = IntValues[0], to = IntValues[IntValues.Length - 1];
                AnimatedValue = new Java.Lang.Integer((int)(from + (to - from) * fraction));
            }
            else if (FloatValues != null && FloatValues.Length > 0)
            {
                float from = FloatValues[0], to = FloatValues[FloatValues.Length - 1];
                AnimatedValue = new Java.Lang.Float(from + (to - from) * fraction);
            }
            else if (_objects != null && _objects.Length > 0)
            {
                AnimatedValue = _evaluator != null && _objects.Length > 1 ? _evaluator.Evaluate(fraction, _objects[0], _objects[_objects.Length - 1]) : _objects[fraction >= 1 ? _objects.Length - 1 : 0];
            }
            OnAnimatedValue();
            foreach (var l in _updateListeners.ToList()) l.OnAnimationUpdate(this);
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        internal virtual void OnAnimatedValue() { }

        public interface IAnimatorUpdateListener { void OnAnimationUpdate(ValueAnimator animation); }

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
            public ValueAnimator Animation { get; }
        }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        Java.Lang.Object _target;
        string _property;
        ObjectAnimator() { }
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator { _target = target, _property = propertyName, FloatValues = values };
        public new ObjectAnimator SetDuration(long duration) { Duration = duration; return this; }
        public Java.Lang.Object Target => _target;

        /// <summary>Sets the named property (View's alpha, translationX/Y, scaleX/Y, rotation, x, y, or a public setter) to the current value.</summary>
        internal override void OnAnimatedValue()
        {
            if (_target == null || _property == null || AnimatedValue == null) return;
            float f = AnimatedValue is Java.Lang.Number n ? n.FloatValue() : 0f;
            if (_target is View v)
            {
                switch (_property)
                {
                    case "alpha": v.Alpha = f; return;
                    case "translationX": v.TranslationX = f; return;
                    case "translationY": v.TranslationY = f; return;
                    case "translationZ": v.TranslationZ = f; return;
                    case "scaleX": v.ScaleX = f; return;
                    case "scaleY": v.ScaleY = f; return;
                    case "rotation": v.Rotation = f; return;
                    case "rotationX": v.RotationX = f; return;
                    case "rotationY": v.RotationY = f; return;
                    case "x": v.SetX(f); return;
                    case "y": v.SetY(f); return;
                    case "elevation": v.Elevation = f; return;
                }
            }
            var prop = _target.GetType().GetProperty(char.ToUpperInvariant(_property[0]) + _property.Substring(1));
            if (prop != null && prop.CanWrite)
            {
                try
                {
                    object value = prop.PropertyType == typeof(int) ? (object)(AnimatedValue is Java.Lang.Number ni ? ni.IntValue() : 0)
                        : prop.PropertyType == typeof(float) ? f : prop.PropertyType == typeof(double) ? (double)f : null;
                    if (value != null) prop.SetValue(_target, value);
                }
                catch (Exception) { }
            }
        }
    }

    public sealed class AnimatorSet : Animator
    {
        readonly List<Animator> _items = new List<Animator>();
        public AnimatorSet() { }
        public void PlayTogether(params Animator[] items) => _items.AddRange(items);
        public new AnimatorSet SetDuration(long duration) { Duration = duration; foreach (var a in _items) a.Duration = duration; return this; }
        public override void SetInterpolator(ITimeInterpolator value) { base.SetInterpolator(value); foreach (var a in _items) a.SetInterpolator(value); }
        public override void Start() { foreach (var a in _items) a.Start(); base.Start(); }
        internal override void ApplyEnd() { foreach (var a in _items) a.End(); }
        public override void Cancel() { foreach (var a in _items) a.Cancel(); base.Cancel(); }
    }

    public class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
    {
        public ArgbEvaluator() { }
        public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue)
        {
            int s = (int)startValue, e = (int)endValue;
            // Each channel is mixed linearly in the stored values. For example, at fraction 0.5
            // between 0x00 and 0xFF it gives 0x7F. Android's ArgbEvaluator mixes in linear color
            // space, so its midpoint differs.
            int Lerp(int shift) => (int)(((s >> shift) & 0xFF) + ((((e >> shift) & 0xFF) - ((s >> shift) & 0xFF)) * fraction)) & 0xFF;
            return new Java.Lang.Integer((Lerp(24) << 24) | (Lerp(16) << 16) | (Lerp(8) << 8) | Lerp(0));
        }
    }

    public enum LayoutTransitionType { ChangeAppearing = 0, ChangeDisappearing = 1, Appearing = 2, Disappearing = 3, Changing = 4 }

    public class LayoutTransition : Java.Lang.Object
    {
        readonly HashSet<LayoutTransitionType> _enabled = new HashSet<LayoutTransitionType> { LayoutTransitionType.Appearing, LayoutTransitionType.Disappearing, LayoutTransitionType.ChangeAppearing, LayoutTransitionType.ChangeDisappearing };
        public LayoutTransition() { }
        /// <summary>
        /// Nothing here raises this event, and the enabled set is never read, so no layout change
        /// animates.
        /// </summary>
        public event EventHandler<EndTransitionEventArgs> EndTransition;
        public void EnableTransitionType(LayoutTransitionType transitionType) => _enabled.Add(transitionType);
        public void DisableTransitionType(LayoutTransitionType transitionType) => _enabled.Remove(transitionType);
        /// <summary>
        /// The duration is ignored in this stub, while Android stores it per transition type.
        /// </summary>
        public void SetDuration(LayoutTransitionType transitionType, long duration) { }

        public class EndTransitionEventArgs : EventArgs
        {
            public ViewGroup Container { get; } public View View { get; }
        }
    }

    public class StateListAnimator : Java.Lang.Object
    {
    }

}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator { }

    /// <summary>
    /// No subclass computes a curve, since there is no GetInterpolation, so every interpolator
    /// below behaves the same.
    /// </summary>
    public abstract class BaseInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class LinearInterpolator : BaseInterpolator { public LinearInterpolator() { } }
    public class AccelerateDecelerateInterpolator : BaseInterpolator { public AccelerateDecelerateInterpolator() { } }
    public class AnticipateInterpolator : BaseInterpolator { public AnticipateInterpolator() { } }
    public class OvershootInterpolator : BaseInterpolator { public OvershootInterpolator() { } }
    public class BounceInterpolator : BaseInterpolator { public BounceInterpolator() { } }

    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }
    public enum RepeatMode { Restart = 1, Reverse = 2 }

    /// <summary>A view animation: runs to its end on the next turn of the main looper; listener and events fire.</summary>
    public class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;
        public Animation() { }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public long Duration { get; set; }
        public IInterpolator Interpolator { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
        public bool HasStarted { get; private set; }
        public bool HasEnded { get; private set; }

        internal void StartOn(View view)
        {
            HasStarted = true; HasEnded = false;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            // No transform is ever applied to the view, and an infinite animation only ends
            // through Cancel. The repeat event that Android raises is absent.
            if (RepeatCount == Infinite) return;
            AndroidHost.Post(() =>
            {
                if (HasEnded) return;
                HasEnded = true;
                AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            }, 0);
        }

        public virtual void Cancel()
        {
            if (!HasStarted || HasEnded) return;
            HasEnded = true;
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
    }

    public class AlphaAnimation : Animation { public AlphaAnimation(float fromAlpha, float toAlpha) { FromAlpha = fromAlpha; ToAlpha = toAlpha; } public float FromAlpha { get; } public float ToAlpha { get; } }
    public class RotateAnimation : Animation
    {
        /// <summary>
        /// Degrees and pivots are discarded, unlike Android, which keeps them for the rotation it
        /// applies.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// The resource id is ignored: every call gives a 300 ms fade from 1 to 1, whereas Android
        /// loads the animation XML the id names.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new AlphaAnimation(1f, 1f) { Duration = 300 };
    }
}
