/*
 * An outlined button with a transparent fill whose border and text colours, border width and
 * corner radius come from attributes. Disabled colours add transparency to the border and text
 * colours and pressed ones darken them, with the pressed fill set to black_15. The constructor
 * reads colours and dimensions, recycles the array, then builds backgrounds and text colour
 * states. The public properties only store values and rebuild nothing, so the derived disabled and
 * pressed colours keep their earlier values.
 */
using System;
using AndroidX.Core.Content;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Resource = MeltaVo.Droid.Resource;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Controls
{
	public class TransparentButton : CustomButton
	{
		private Color mBorderColor;
		private Color mDisabledBorderColor;
		private Color mPressedBorderColor;
		private Color mTextColor;
		private Color mDisabledTextColor;
		private Color mPressedTextColor;
		private Color mTransparentColor;
		private Color mWhiteColor;
		private Color mBlack_15;

		private float mBorderWidth;
		private float mCornerRadius;

		public TransparentButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public TransparentButton(Context context) : this(context, null) { }
		public TransparentButton(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.transparentButtonStyle) { }
		public TransparentButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
		{
			var attrArray = Context.ObtainStyledAttributes(attributes, Resource.Styleable.TransparentButton, defStyle, Resource.Style.TransparentButton);

			// Both readers run before Recycle because they read from the TypedArray; their fields
			// feed the two builders called next.
			SetColors(attrArray);
			SetDimensions(attrArray);

			attrArray.Recycle();

			CreateAndSetBackgroundDrawable();
			CreateAndSetTextColor(mDisabledTextColor, mTextColor, mPressedTextColor);
		}

		protected sealed override void SetColors(TypedArray attrArray)
		{
			mBorderColor = attrArray.GetColor(Resource.Styleable.TransparentButton_borderColor, Color.Black);
			mTextColor = attrArray.GetColor(Resource.Styleable.TransparentButton_normalTextColor, Color.Black);
			mTransparentColor = new Color(ContextCompat.GetColor(Context, Resource.Color.white_transparent));
			mWhiteColor = new Color(ContextCompat.GetColor(Context, Resource.Color.white));
			mBlack_15 = new Color(ContextCompat.GetColor(Context, Resource.Color.black_15));
			mDisabledBorderColor = mBorderColor.WithTransparency(mTransparencyAmount);
			mPressedBorderColor = mBorderColor.Darken(mDarkenAmount);
			mDisabledTextColor = mTextColor.WithTransparency(mTransparencyAmount);
			mPressedTextColor = mTextColor.Darken(mDarkenAmount);
		}

		/// <summary>
		/// GetDimension returns pixels, and dividing by density yields dp: a 2dp border at density
		/// 3 reads as 6 px and is stored as 2. The defaults are divided too, so at density 2 the
		/// default border becomes 0.5 and the radius 1.
		/// </summary>
		private void SetDimensions(TypedArray attrArray)
		{
			float scale = Resources.DisplayMetrics.Density;
			mBorderWidth = attrArray.GetDimension(Resource.Styleable.TransparentButton_borderWidth, 1f) / scale;
			mCornerRadius = attrArray.GetDimension(Resource.Styleable.TransparentButton_cornerRadius, 2f) / scale;
		}

		protected override RippleDrawable GetRippleDrawable()
		{
			// BorderColor returns mBorderColor, so this outline matches the normal state-list
			// shape.
			var normalDrawable = GetInsetDrawable(GetGradientDrawable(BorderColor, mTransparentColor, mBorderWidth, mCornerRadius));
			var backgroundDrawable = GetGradientDrawable(mWhiteColor, mWhiteColor, mBorderWidth, mCornerRadius);

			return GetRippleDrawable((int)mBlack_15, normalDrawable, backgroundDrawable);
		}

		protected override StateListDrawable GetStateListDrawable()
		{
			// Disabled and pressed differ from normal only in the border colour, plus a black_15
			// fill when pressed.
			var disabledDrawable = GetInsetDrawable(GetGradientDrawable(mDisabledBorderColor, mTransparentColor, mBorderWidth, mCornerRadius));
			var normalDrawable = GetInsetDrawable(GetGradientDrawable(mBorderColor, mTransparentColor, mBorderWidth, mCornerRadius));
			var pressedDrawable = GetInsetDrawable(GetGradientDrawable(mPressedBorderColor, mBlack_15, mBorderWidth, mCornerRadius));

			return GetSelector(disabledDrawable, normalDrawable, pressedDrawable);
		}
		
		/// <summary>
		/// Assigning this changes only the field; mDisabledBorderColor and mPressedBorderColor keep
		/// the values derived in SetColors.
		/// </summary>
		public Color BorderColor
		{
			get { return mBorderColor; }
			set { mBorderColor = value; }
		}

		public Color TextColor
		{
			get { return mTextColor; }
			set { mTextColor = value; }
		}
		public float BorderWidth
		{
			get { return mBorderWidth; }
			set { mBorderWidth = value; }
		}

		public float CornerRadius
		{
			get { return mCornerRadius; }
			set { mCornerRadius = value; }
		}
	}
}
