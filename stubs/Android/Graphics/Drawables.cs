// Stands in for Mono.Android's Android.Graphics.Drawables (+ .Shapes): drawables keep their settings (colour, bounds,
// alpha, tint, corner radii, layers, states) and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        protected Drawable() { }

        public interface ICallback
        {
        }

        public abstract class ConstantState : Java.Lang.Object
        {
            public abstract Drawable NewDrawable();
        }

        internal sealed class SimpleConstantState : ConstantState
        {
            readonly Func<Drawable> _factory;
            public SimpleConstantState(Func<Drawable> factory) { _factory = factory; }
            public override Drawable NewDrawable() => _factory();
        }

        Rect _bounds = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public virtual int MinimumWidth => Math.Max(0, IntrinsicWidth);
        public virtual int MinimumHeight => Math.Max(0, IntrinsicHeight);
        public virtual int Alpha { get; set; } = 255;
        public ICallback Callback { get; set; }
        public ColorFilter ColorFilter { get; private set; }
        public ColorStateList TintList { get; private set; }
        public virtual int[] GetState() => _state;
        int[] _state = new int[0];

        public virtual void SetBounds(int left, int top, int right, int bottom) => _bounds.Set(left, top, right, bottom);
        public virtual void Draw(Canvas canvas) { }
        public virtual Drawable Mutate() => this;
        public virtual ConstantState GetConstantState() => new SimpleConstantState(() => (Drawable)MemberwiseClone());
        public virtual void SetAlpha(int alpha) => Alpha = alpha;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public virtual void SetTint(int tintColor) => TintList = ColorStateList.ValueOf(new Color(tintColor));
        public virtual void SetTintList(ColorStateList tint) => TintList = tint;
        public virtual bool SetState(int[] stateSet) { _state = stateSet ?? new int[0]; return true; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => "ColorDrawable(#" + Color.ToArgb().ToString("X8") + ")";
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable() { }
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; private set; }
        public Android.Views.GravityFlags Gravity { get; set; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public class GradientDrawable : Drawable
    {
        public enum Orientation { TopBottom, TrBl, RightLeft, BrTl, BottomTop, BlTr, LeftRight, TlBr }

        public GradientDrawable() { }

        public ShapeType Shape { get; private set; } = ShapeType.Rectangle;
        public Orientation GradientOrientation { get; private set; } = Orientation.TopBottom;
        public int[] Colors { get; private set; }
        public ColorStateList Color { get; private set; }
        public float CornerRadius { get; private set; }
        public float[] CornerRadii { get; private set; }
        public int StrokeWidth { get; private set; }
        public ColorStateList StrokeColor { get; private set; }
        int _w = -1, _h = -1;
        public override int IntrinsicWidth => _w;
        public override int IntrinsicHeight => _h;

        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetColor(int argb) { Color = ColorStateList.ValueOf(new Color(argb)); Colors = null; }
        public void SetColor(Color argb) { Color = ColorStateList.ValueOf(argb); Colors = null; }
        public void SetColors(int[] colors) => Colors = colors;
        public void SetOrientation(Orientation orientation) => GradientOrientation = orientation;
        public void SetCornerRadius(float radius) { CornerRadius = radius; CornerRadii = null; }
        public void SetCornerRadii(float[] radii) => CornerRadii = radii;
        public void SetStroke(int width, int color) { StrokeWidth = width; StrokeColor = ColorStateList.ValueOf(new Color(color)); }
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = ColorStateList.ValueOf(color); }
    }

    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    public class LayerDrawable : Drawable
    {
        readonly List<Drawable> _layers;
        public LayerDrawable(Drawable[] layers) { _layers = (layers ?? new Drawable[0]).ToList(); }
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }

    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(ColorStateList color, Drawable content, Drawable mask) : base(content == null ? new Drawable[0] : new[] { content }) { Color = color; Content = content; Mask = mask; }
        public ColorStateList Color { get; private set; }
        public Drawable Content { get; }
        public Drawable Mask { get; }
    }

    public class DrawableWrapper : Drawable
    {
        public DrawableWrapper(Drawable dr) { Drawable = dr; }
        public Drawable Drawable { get; set; }
    }

    public class InsetDrawable : DrawableWrapper
    {
        public InsetDrawable(Drawable drawable, int inset) : base(drawable) { }
        public InsetDrawable(Drawable drawable, int insetLeft, int insetTop, int insetRight, int insetBottom) : base(drawable) { }
    }

    public class DrawableContainer : Drawable { }

    public class StateListDrawable : DrawableContainer
    {
        readonly List<(int[] states, Drawable drawable)> _states = new List<(int[], Drawable)>();
        public void AddState(int[] stateSet, Drawable drawable) => _states.Add((stateSet ?? new int[0], drawable));
        public Drawable Current => _states.Where(s => s.states.All(x => x > 0 ? GetState().Contains(x) : !GetState().Contains(-x))).Select(s => s.drawable).FirstOrDefault();
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable() { }
        public ShapeDrawable(Shapes.Shape s) { Shape = s; }
        public Shapes.Shape Shape { get; set; }
        public Paint Paint { get; } = new Paint();
        int _w = -1, _h = -1;
        public override int IntrinsicWidth => _w;
        public override int IntrinsicHeight => _h;
    }

}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
        public float Width { get; private set; }
        public float Height { get; private set; }
    }

    public class RectShape : Shape { }
    public class OvalShape : RectShape { }
}
