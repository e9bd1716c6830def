/*
 * A button with a transparent fill and transparent outline whose text colour comes from
 * attributes, with disabled and pressed text colours derived by adding transparency and darkening.
 * The constructor reads colours, recycles the attribute array, then builds the background and the
 * text colour states from those fields. SetTextColor re-derives all three text colours and
 * rebuilds both, so the derived colours stay in step with the normal one.
 */
using System;
using AndroidX.Core.Content;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using MeltaVo.Droid.Source.Extensions;
using Resource = MeltaVo.Droid.Resource;

namespace MeltaVo.Droid.Source.Controls
{
	public class TransparentBorderlessButton : CustomButton
	{
		private Color mTextColor;
		private Color mDisabledTextColor;
		private Color mPressedTextColor;
		private Color mTransparentColor;
		private Color mWhiteColor;
		private Color mBlack_15;

		/// <summary>
		/// Fixed at 1 for every state shape, as this control reads no width or radius attributes.
		/// </summary>
		private float mBorderWidth = 1;
		private float mCornerRadius = 1;

		public TransparentBorderlessButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public TransparentBorderlessButton(Context context) : this(context, null) { }
		public TransparentBorderlessButton(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.transparentBorderlessButtonStyle) { }
		public TransparentBorderlessButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
		{
			var attrArray = Context.ObtainStyledAttributes(attributes, Resource.Styleable.TransparentBorderlessButton, defStyle, Resource.Style.TransparentBorderlessButton);

			SetColors(attrArray);

			attrArray.Recycle();

			CreateAndSetBackgroundDrawable();
			CreateAndSetTextColor(mDisabledTextColor, mTextColor, mPressedTextColor);
		}
        
		/// <summary>
		/// Only the normal text colour comes from the attributes; the transparent, white and
		/// black_15 colours are app colour resources, and the disabled and pressed text colours are
		/// computed from the text colour with the base class amounts.
		/// </summary>
		protected sealed override void SetColors(TypedArray attrArray)
		{
			mTextColor = attrArray.GetColor(Resource.Styleable.TransparentBorderlessButton_normalTextColor, Color.Black);
			mTransparentColor = new Color(ContextCompat.GetColor(Context, Resource.Color.white_transparent));
			mWhiteColor = new Color(ContextCompat.GetColor(Context, Resource.Color.white));
			mBlack_15 = new Color(ContextCompat.GetColor(Context, Resource.Color.black_15));
			mDisabledTextColor = mTextColor.WithTransparency(mTransparencyAmount);
			mPressedTextColor = mTextColor.Darken(mDarkenAmount);
		}

		protected override RippleDrawable GetRippleDrawable()
		{
			// The ripple uses black_15 as its colour over transparent inset content, with a plain
			// white shape as the third drawable.
			var normalDrawable = GetInsetDrawable(GetGradientDrawable(mTransparentColor, mTransparentColor, mBorderWidth, mCornerRadius));
			var backgroundDrawable = GetGradientDrawable(mWhiteColor, mWhiteColor, mBorderWidth, mCornerRadius);

			return GetRippleDrawable((int)mBlack_15, normalDrawable, backgroundDrawable);
		}

		protected override StateListDrawable GetStateListDrawable()
		{
			// Disabled and normal shapes are identical, so only the text colour marks a disabled
			// button; pressed keeps a transparent outline with a black_15 fill.
			var disabledDrawable = GetInsetDrawable(GetGradientDrawable(mTransparentColor, mTransparentColor, mBorderWidth, mCornerRadius));
			var normalDrawable = GetInsetDrawable(GetGradientDrawable(mTransparentColor, mTransparentColor, mBorderWidth, mCornerRadius));
			var pressedDrawable = GetInsetDrawable(GetGradientDrawable(mTransparentColor, mBlack_15, mBorderWidth, mCornerRadius));

			return GetSelector(disabledDrawable, normalDrawable, pressedDrawable);
		}

		/// <summary>
		/// Rebuilds background and text colour states right away instead of only storing the
		/// colour, so the new value shows immediately.
		/// </summary>
		public override void SetTextColor(Color color)
		{
			mTextColor = color;
			mDisabledTextColor = mTextColor.WithTransparency(mTransparencyAmount);
			mPressedTextColor = mTextColor.Darken(mDarkenAmount);

			CreateAndSetBackgroundDrawable();
			CreateAndSetTextColor(mDisabledTextColor, mTextColor, mPressedTextColor);
		}
	}
}
