/*
 * A text view whose only addition is its default style attribute, subtitleTextViewStyle, passed on
 * by the two-argument constructor so a theme can style every instance; the handle constructor lets
 * the runtime wrap existing Java objects.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Resource = MeltaVo.Droid.Resource;
using Android.Util;

namespace MeltaVo.Droid.Source.Controls
{
	public class SubtitleTextView : AppCompatTextView
	{
		public SubtitleTextView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public SubtitleTextView(Context context) : this(context, null) { }
		public SubtitleTextView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.subtitleTextViewStyle) { }
		public SubtitleTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
	}
}
