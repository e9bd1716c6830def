/*
 * A text view whose only addition is its default style attribute, titleTextViewStyle, which the
 * two-argument constructor passes on so a theme can style every instance.
 */
using System;
using Android.Content;
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using Android.Util;
using Resource = MeltaVo.Droid.Resource;

namespace MeltaVo.Droid.Source.Controls
{
	public class TitleTextView : AppCompatTextView
	{
		public TitleTextView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public TitleTextView(Context context) : this(context, null) { }
		public TitleTextView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.titleTextViewStyle) { }
		public TitleTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

	}
}
