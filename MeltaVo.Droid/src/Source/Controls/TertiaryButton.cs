/*
 * A button styled from TertiaryButton attributes that takes its normal, pressed and disabled
 * backgrounds from a drawable factory and shows its label in a child text view. The constructor
 * loads attributes first, because the backgrounds and the text view built next read the values
 * stored there, such as the text passed to GetTextView.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Resource = MeltaVo.Droid.Resource;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MeltaVo.Droid.Source.Factories;

namespace MeltaVo.Droid.Source.Controls
{
	public class TertiaryButton : Button
	{
		private int cornerRadius;
		private Color pressedFillColor;

		public TertiaryButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public TertiaryButton(Context context) : this(context, null) { }
		public TertiaryButton(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.tertiaryButtonStyle) { }
		public TertiaryButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
		{
			LoadAttributes(context, attributes, defStyle);
			SetBackgrounds();
			
			AddView(GetTextView(context, text));
		}
		private void LoadAttributes(Context context, IAttributeSet attrs, int defStyle)
		{
			var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.TertiaryButton, defStyle, Resource.Style.TertiaryButton);
			// The finally block recycles the TypedArray even when reading an attribute throws.
			try
			{
				factoryName = a.GetString(Resource.Styleable.TertiaryButton_factoryName);
				paddingLeft = a.GetDimensionPixelSize(Resource.Styleable.TertiaryButton_paddingLeft, 0);
				paddingRight = a.GetDimensionPixelSize(Resource.Styleable.TertiaryButton_paddingRight, 0);
				// android:gravity arrives as raw flag bits and is cast directly; the default 0
				// means no gravity flags.
				gravity = (GravityFlags)a.GetInt(Resource.Styleable.TertiaryButton_android_gravity, 0);
				cornerRadius = a.GetDimensionPixelSize(Resource.Styleable.TertiaryButton_cornerRadius, 0);

				textSize = a.GetDimensionPixelSize(Resource.Styleable.TertiaryButton_android_textSize, 0);

				text = a.GetString(Resource.Styleable.TertiaryButton_android_text);
				normalTextColor = a.GetColor(Resource.Styleable.TertiaryButton_normalTextColor, Color.Black);
				pressedFillColor = a.GetColor(Resource.Styleable.TertiaryButton_pressedFillColor, Color.Black);
				pressedTextColor = a.GetColor(Resource.Styleable.TertiaryButton_pressedTextColor, Color.Black);
				disabledTextColor = a.GetColor(Resource.Styleable.TertiaryButton_disabledTextColor, Color.Black);
			}
			finally
			{
				a.Recycle();
			}

            // Only the horizontal padding comes from the attributes; top and bottom keep the
            // values the view already has.
            SetPadding(paddingLeft, PaddingTop, paddingRight, PaddingBottom);

            SetGravity(gravity);
		}

		protected override Drawable GetNormalDrawable()
		{
			return drawableFactory.GetTertiaryNormalDrawable();
		}

		protected override Drawable GetPressedDrawable()
		{
			// Only the pressed background is parameterised, using the loaded fill colour and
			// corner radius; the other two come fixed from the factory.
			return drawableFactory.GetTertiaryPressedDrawable(pressedFillColor, cornerRadius);
		}

		protected override Drawable GetDisabledDrawable()
		{
			return drawableFactory.GetTertiaryDisabledDrawable();
		}	
	}
}
