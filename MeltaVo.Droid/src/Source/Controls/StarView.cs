/*
 * Draws a filled star as a custom view and swaps its fill colour while it is touched. The
 * constructor reads point count, rotation and the normal and pressed colours from styled
 * attributes, defaulting to 4 points, no rotation and black for both, then hooks the Touch handler
 * that Dispose removes again. Touched switches the shared paint between the two colours and raises
 * StarClicked on a press. OnDraw rebuilds the star path from the measured size on every draw.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Util;
using Path = Android.Graphics.Path;

namespace MeltaVo.Droid.Source.Controls
{
    public class StarView : View
    {
		private int mStarPoints;
		private int mRotationAnglePercentage;
		private Color mFillColor;
		private Color mFillColorPressed;
		private Path mStarPath;
		private Paint mPaint;

		/// <summary>
		/// Set on the first Down and cleared on Up or Cancel, so a second Down within the same
		/// press neither raises StarClicked nor invalidates again.
		/// </summary>
		private bool mIsPressed = false;

		public StarView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
		public StarView(Context context) : this(context, null) { }
		public StarView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.starViewStyle) { }
		public StarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			mStarPath = new Path();
			mPaint = new Paint();
			mPaint.SetStyle(Paint.Style.Fill);
			mPaint.AntiAlias = true;

			var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.StarView, defStyle, Resource.Style.StarView);
		    
			RemoveBackground();

			StarPoints = a.GetInteger(Resource.Styleable.StarView_starPoints, 4);
			RotationAnglePercentage = a.GetInteger(Resource.Styleable.StarView_starRotation, 0);
			FillColor = a.GetColor(Resource.Styleable.StarView_starFillColor, Color.Black);
			FillColorPressed = a.GetColor(Resource.Styleable.StarView_starFillColorPressed, Color.Black);
			a.Recycle();

			Touch += Touched;
		}

		private void RemoveBackground()
		{
		    SetBackgroundColor(Color.Transparent);
		}

		private void Touched(object sender, TouchEventArgs e)
		{
			if (e.Event.Action == MotionEventActions.Down && !mIsPressed)
			{
				mIsPressed = true;
				mPaint.Color = FillColorPressed;
				RaiseStarClicked(e);
				Invalidate();
			}
			// Up or Cancel clears the pressed look, so a gesture ending in Cancel restores the
			// fill colour.
			if (e.Event.Action == MotionEventActions.Up || e.Event.Action == MotionEventActions.Cancel)
			{
				mIsPressed = false;
				mPaint.Color = FillColor;
				Invalidate();
			}
		}

		public int StarPoints
		{
			get
			{
				return mStarPoints;
			}
			set
			{
				mStarPoints = value;
				RequestLayout();
			}
		}

		public int RotationAnglePercentage
		{
			get
			{
				return mRotationAnglePercentage;
			}
			set
			{
				mRotationAnglePercentage = value;
				RequestLayout();
			}
		}
		public Color FillColor
		{
			get
			{
				return mFillColor;
			}
			set
			{
				mFillColor = value;
				// The paint changes at once, so setting FillColor during a press shows the normal
				// colour until the next Down; FillColorPressed only reaches the paint on a Down.
				mPaint.Color = mFillColor;
				Invalidate();
			}
		}
		public Color FillColorPressed
		{
			get
			{
				return mFillColorPressed;
			}
			set
			{
				mFillColorPressed = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Event raised when Star is clicked.
		/// </summary>
		public event EventHandler StarClicked;

		protected void RaiseStarClicked(EventArgs args)
		{
			var handler = StarClicked;
			// Event will be null if there are no subscribers
			if (handler != null)
			{
				// Use the () operator to raise the event.
				handler(this, args);
			}
		}

		protected override void OnDraw(Canvas canvas)
		{
			// Fewer than three points cannot form a star, so nothing is drawn and the path is not
			// rebuilt.
			if (mStarPoints < 3)
			{
				return;
			}

			var width = MeasuredWidth;
		    var height = MeasuredHeight;
		    
			ApplyStarToPath(mStarPath, width, height);
			canvas.DrawPath(mStarPath, mPaint);
		}

		/// <summary>
		/// Builds 2·mStarPoints vertices that alternate between outer radius r1 (half the smaller
		/// side) and inner radius r2 = r1/2 (integer halving), half an interval apart, starting at
		/// angle 0 right of centre; for 4 points in a 100×60 view: cx 50, cy 30, r1 30, r2 15,
		/// giving (80,30), then ≈(60.6,40.6), then (50,60), running clockwise on screen.
		/// </summary>
		private void ApplyStarToPath(Path path, int width, int height)
		{
			var cx = width / 2;
		    var cy = height / 2;
		    		    
			var r1 = Math.Min(cx, cy);
			var r2 = r1 /2;
			double pointInterval = 2 * Math.PI / mStarPoints;
		    			
			path.Reset();

			path.MoveTo((float)(cx + r1 * Math.Cos(0)),
						(float)(cy + r1 * Math.Sin(0)));

			path.LineTo((float) (cx + r2 * Math.Cos(0 + (pointInterval / 2))),
				(float) (cy + r2 * Math.Sin(0 + (pointInterval / 2))));

			for (var i = 1; i < mStarPoints; i++)
			{
				path.LineTo((float) (cx + r1 * Math.Cos(pointInterval * i)),
					(float) (cy + r1 * Math.Sin(pointInterval * i)));
				path.LineTo((float) (cx + r2 * Math.Cos(pointInterval * i + (pointInterval / 2))),
					(float) (cy + r2 * Math.Sin(pointInterval * i + (pointInterval / 2))));
			}

			// The value goes to PostRotate as degrees about the centre, so 90 turns the star a
			// quarter turn; zero and negative values leave it unrotated.
			if (mRotationAnglePercentage > 0)
			{
			    var rotationMatrix = new Matrix();
			    
			    var bounds = new RectF();
			    path.ComputeBounds(bounds, true);

			    rotationMatrix.PostRotate(mRotationAnglePercentage, cx, cy);

				path.Transform(rotationMatrix);
			}
			// Close joins the last inner vertex back to the first outer one.
			path.Close();
		}



		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Touch -= Touched;
			}
			base.Dispose(disposing);
		}
	}
}
