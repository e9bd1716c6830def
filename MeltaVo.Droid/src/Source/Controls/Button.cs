/*
 * Forms the base for buttons built from a layout with a text label and a state-dependent
 * background. A subclass sets factoryName, the text colors and textSize, then calls SetBackgrounds
 * and GetTextView. SetBackgrounds resolves a drawable factory and asks the subclass for normal,
 * pressed and disabled drawables, which it combines into a state selector. The label's colors
 * follow the same state order, so the background and text switch together.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Droid.Source.Controls.DrawableFactory;

using Resource = MeltaVo.Droid.Resource;
using AndroidResource = Android.Resource;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Controls
{
    public abstract class Button : LinearLayout
    {
        /// <summary>
        /// This field is assigned only by GetTextView; Enabled uses it without a null check, so
        /// GetTextView has to run before Enabled is set.
        /// </summary>
        protected AppCompatTextView textView;

        protected int textSize;
        protected int paddingLeft;
        protected int paddingRight;
        protected GravityFlags gravity;

        protected string factoryName;

        protected string text;

        protected Color normalTextColor;
        protected Color pressedTextColor;
        protected Color disabledTextColor;

        protected IDrawableFactory drawableFactory;

        public Button(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }

        public Button(Context context) : this(context, null) { }

        public Button(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.buttonStyle) { }

        public Button(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        protected void SetBackgrounds()
        {
            // factoryName has to be set before this call. If the resolver returns null, the
            // background is left unchanged; otherwise the factory is stored before the three
            // abstract getters run, so overrides can use it.
            drawableFactory = DrawableFactoryResolver.ResolveDrawableFactory(factoryName);

            if (drawableFactory is not null)
            {
                Drawable normal = GetNormalDrawable();
                Drawable pressed = GetPressedDrawable();
                Drawable disabled = GetDisabledDrawable();

                var selector = GetSelector(normal, pressed, disabled);
                Background = selector;
            }
        }

        protected AppCompatTextView GetTextView(Context context, string text)
        {
            textView = new AppCompatTextView(context);
            textView.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // Px units mean textSize is taken as raw pixels, not as scaled sp.
            textView.SetTextSize(ComplexUnitType.Px, textSize);
            textView.SetTextColor(GetColorStateList(normalTextColor, pressedTextColor, disabledTextColor));

            textView.Text = text;
            return textView;
        }

        private StateListDrawable GetSelector(Drawable normal, Drawable pressed, Drawable disabled)
        {
            // StateListDrawable uses the first entry whose states all match, and a negative
            // attribute id requires that state to be off, so the entry order decides the result.
            // An enabled view that is pressed fails the first two entries and gets the pressed
            // drawable.
            var slist = new StateListDrawable();

            slist.AddState(new[] { -AndroidResource.Attribute.StateFocused, -AndroidResource.Attribute.StatePressed, -AndroidResource.Attribute.StateEnabled }, disabled);
            slist.AddState(new[] { -AndroidResource.Attribute.StateFocused, -AndroidResource.Attribute.StatePressed, AndroidResource.Attribute.StateEnabled }, normal);
            slist.AddState(new[] { AndroidResource.Attribute.StatePressed }, pressed);
            slist.AddState(new[] { AndroidResource.Attribute.StateFocused }, pressed);

            return slist;
        }

        protected ColorStateList GetColorStateList(Color colorNormal, Color colorPressed, Color colorDisabled)
        {
            // The rows follow GetSelector's state order; ColorStateList also takes the first
            // matching row, so the text color changes in step with the background.
            ColorStateList colorStateList = new ColorStateList(new int[][]
            {
                new[] { -AndroidResource.Attribute.StateFocused, -AndroidResource.Attribute.StatePressed, -AndroidResource.Attribute.StateEnabled },
                new[] { -AndroidResource.Attribute.StateFocused, -AndroidResource.Attribute.StatePressed, AndroidResource.Attribute.StateEnabled },
                new[] { AndroidResource.Attribute.StatePressed },
                new[] { AndroidResource.Attribute.StateFocused }
            },
            new int[]
            {
                colorDisabled,
                colorNormal,
                colorPressed,
                colorPressed
            });

            return colorStateList;
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                textView.Enabled = value;
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                // The value is stored even before the text view exists, but GetTextView sets the
                // text from its own argument, not from this field.
                text = value;
                if (textView is not null)
                {
                    textView.Text = value;
                }
            }
        }

        protected abstract Drawable GetNormalDrawable();
        protected abstract Drawable GetPressedDrawable();
        protected abstract Drawable GetDisabledDrawable();
    }
}
