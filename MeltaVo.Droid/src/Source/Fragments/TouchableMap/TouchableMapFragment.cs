/*
 * Lets callers hear when a touch starts or ends on a map fragment by raising TouchDown and TouchUp
 * events. OnCreateView lays a transparent TouchableWrapper over the map's view and points the
 * wrapper's callbacks at the fragment's events. The wrapper sees each touch in DispatchTouchEvent
 * and fires the matching callback. It then returns the base class result instead of handling the
 * touch itself.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Fragments.TouchableMap
{
	public class TouchableMapFragment : SupportMapFragment
	{
		public event EventHandler TouchDown;
		public event EventHandler TouchUp;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			var mTouchView = new TouchableWrapper(Activity);
			mTouchView.SetBackgroundColor(Android.Graphics.Color.Transparent);
			((ViewGroup)view).AddView(mTouchView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			// The callbacks are set after the wrapper is created. The null checks in
			// DispatchTouchEvent skip them until then.
			mTouchView.TouchUp = () => TouchUp?.Invoke(this, EventArgs.Empty);
			mTouchView.TouchDown = () => TouchDown?.Invoke(this, EventArgs.Empty);
			return view;
		}

		public class TouchableWrapper : FrameLayout
		{
			public Action TouchDown;
			public Action TouchUp;

			/// <summary>
			/// This constructor is used by the runtime when it wraps an existing Java instance.
			/// </summary>
			protected TouchableWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public TouchableWrapper(Context context) : this(context, null)
			{
			}

			public TouchableWrapper(Context context, IAttributeSet attrs) : this(context, attrs, 0)
			{
			}

			public TouchableWrapper(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
			{
			}
			public override bool DispatchTouchEvent(MotionEvent e)
			{
				switch (e.Action)
				{
					case MotionEventActions.Down:
						if (TouchDown != null)
							TouchDown();
						break;
					// Cancel is treated like Up, so a gesture taken over elsewhere still ends with
					// TouchUp.
					case MotionEventActions.Up:
					case MotionEventActions.Cancel:
						if (TouchUp != null)
							TouchUp();
						break;
				}
				return base.DispatchTouchEvent(e);
			}
		}
	}
}
