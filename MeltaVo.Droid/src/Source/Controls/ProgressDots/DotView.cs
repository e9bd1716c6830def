using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Interop;
using Java.Lang;

namespace MeltaVo.Droid.Source.Controls.ProgressDots
{
	/// <summary>
	/// View class representing the single dot in <see cref="ProgressDots"/> control.
	/// </summary>
	public class DotView : View
	{
		#region Fields

		readonly Paint _paint;
		readonly int _diameter;
		private Color _color;
		private int strokeWidth;
		private bool isStroke;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="DotView"/> class.
		/// </summary>
		/// <param name="diameter">Diameter.</param>
		/// <param name="color">Color.</param>
		/// <param name="context">Context.</param>
		public DotView (
			int diameter, 
			Color color, 
			bool isStroke, 
			Context context) : this (diameter, color, isStroke, context, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DotView"/> class.
		/// </summary>
		/// <param name="diameter">Diameter.</param>
		/// <param name="color">Color.</param>
		/// <param name="context">Context.</param>
		/// <param name="attributes">Attributes.</param>
		public DotView (
			int diameter, 
			Color color, 
			bool isStroke, 
			Context context, 
			IAttributeSet attributes) : this (diameter, color, isStroke, context, attributes, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DotView"/> class.
		/// </summary>
		/// <param name="diameter">Diameter.</param>
		/// <param name="color">Color.</param>
		/// <param name="context">Context.</param>
		/// <param name="attributes">Attributes.</param>
		/// <param name="defStyleAttr">Def style attribute.</param>
		public DotView (
			int diameter, 
			Color color, 
			bool isStroke, 
			Context context, 
			IAttributeSet attributes, 
			int defStyleAttr) : base (context, attributes, defStyleAttr)
		{
			this.isStroke = isStroke;

			// One density-independent pixel converted to physical pixels; on a screen with a
			// density of 3 this gives a stroke width of 3.
			strokeWidth = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, context.Resources.DisplayMetrics);



			_diameter = diameter;
			_color = color;

			// Initiate the paint
			_paint = new Paint ();

			_paint.AntiAlias = true;

			// The style is fixed at construction; changing the outline or fill mode later requires
			// a new view.
			if (isStroke)
			{
				_paint.SetStyle(Paint.Style.Stroke);
				_paint.StrokeWidth = strokeWidth;
			}
			else
			{
				_paint.SetStyle(Paint.Style.Fill);
			}

			// Set the paint color
			_paint.Color = _color;

			// The view should act as a button
			Clickable = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the color of the dot.
		/// </summary>
		/// <value>The color of the dot.</value>
		public Color DotColor
		{
			get 
			{ 
				return _color; 
			}
			set 
			{ 
				_color = value; 
				_paint.Color = value;
				Invalidate ();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// That's where the dot should be drawn. This method is being called by Android OS.
		/// </summary>
		/// <param name="canvas">Canvas.</param>
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw (canvas);

			// The oval is drawn in a square of the given diameter from the origin, so the view's
			// measured size must be at least that diameter or the dot is clipped.
			var rect = new RectF (0, 0, _diameter, _diameter);

			if (isStroke)
			{
				// The radius is reduced by half the stroke width because a stroke is centred on
				// the circle's edge. With a diameter of 20 and a stroke of 3, the radius is 10 - 1
				// = 9 in integer arithmetic.
				canvas.DrawCircle(_diameter / 2, _diameter / 2, (_diameter / 2) - (strokeWidth / 2), _paint);
			}
			else
			{
				canvas.DrawOval(rect, _paint);
			}
		}

		#endregion
	}
}
