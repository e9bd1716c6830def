/*
 * Gives the styled buttons shared helpers: subclasses supply their colours through SetColors and
 * build their ripple and state-list drawables from the methods here, and
 * CreateAndSetBackgroundDrawable installs the ripple as the background. The text colours and the
 * selector both list disabled first, pressed second and a catch-all last, because Android picks
 * the first state set that matches. Corner radius and border width come in dp and are turned into
 * pixels with the display density.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using AndroidX.AppCompat.Widget;
using AndroidResource = Android.Resource;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Base of the styled buttons: subclasses read their colours, this class builds the rounded
    /// (inset) backgrounds, the ripple or state selector and the text colour states from them.
    /// </summary>
    public abstract class CustomButton : AppCompatButton
    {
        /// <summary>Alpha (0-255) of the disabled colours.</summary>
        protected int mTransparencyAmount = 102;

        /// <summary>Fraction by which pressed colours are darkened.</summary>
        protected float mDarkenAmount = 0.15f;

        /// <summary>
        /// Constructor the runtime uses to wrap an existing Java view.
        /// </summary>
        protected CustomButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        protected CustomButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        protected abstract void SetColors(TypedArray attrArray);

        protected abstract RippleDrawable GetRippleDrawable();

        protected abstract StateListDrawable GetStateListDrawable();

        protected void CreateAndSetBackgroundDrawable()
        {
            // Only GetRippleDrawable is called here, so the ripple a subclass returns makes up the
            // whole background.
            Background = GetRippleDrawable();
        }

        protected void CreateAndSetTextColor(Color disabledColor, Color normalColor, Color pressedColor)
        {
            // A disabled button matches the first entry even while pressed, and the empty array
            // matches every state, so it has to come last; each Color is turned into its int
            // value.
            SetTextColor(new ColorStateList(new int[][]
            {
                new[] { -AndroidResource.Attribute.StateEnabled },
                new[] { AndroidResource.Attribute.StatePressed },
                new int[0]
            },
            new int[] { disabledColor, pressedColor, normalColor }));
        }

        /// <summary>Border width and corner radius are in dp.</summary>
        protected GradientDrawable GetGradientDrawable(Color borderColor, Color fillColor, float borderWidth, float cornerRadius)
        {
            float density = Resources.DisplayMetrics.Density;
            var drawable = new GradientDrawable();
            drawable.SetColor(fillColor);
            drawable.SetCornerRadius(cornerRadius * density);
            // At density 2, a 1.5 dp border becomes Math.Round(3.0) = 3 px and an 8 dp radius
            // becomes 16 px; the radius is left unrounded as a float.
            drawable.SetStroke((int)Math.Round(borderWidth * density), borderColor);
            return drawable;
        }

        protected InsetDrawable GetInsetDrawable(Drawable drawable)
        {
            // An inset of 0 on every side, so the wrapped drawable keeps its full bounds.
            return new InsetDrawable(drawable, 0);
        }

        protected RippleDrawable GetRippleDrawable(int rippleColor, Drawable content, Drawable mask)
        {
            // One ripple colour for every state; the mask limits where the ripple shows.
            return new RippleDrawable(ColorStateList.ValueOf(new Color(rippleColor)), content, mask);
        }

        protected StateListDrawable GetSelector(Drawable disabled, Drawable normal, Drawable pressed)
        {
            var selector = new StateListDrawable();
            // The negative attribute means "not enabled"; the entries follow the same first-match
            // order as the text colours.
            selector.AddState(new[] { -AndroidResource.Attribute.StateEnabled }, disabled);
            selector.AddState(new[] { AndroidResource.Attribute.StatePressed }, pressed);
            selector.AddState(new int[0], normal);
            return selector;
        }
    }
}
