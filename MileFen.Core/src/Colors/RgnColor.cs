/*
 * Wraps a System.Drawing.Color so that plain colors and gradient fills can be passed through the
 * same type. The base class forwards channel values, the name and the HSB queries to the wrapped
 * color. The two subclasses keep that color as their first color and add their gradient data.
 * Implicit casts work both ways, and a null wrapper converts to Color.Empty.
 */
using System;
using System.Drawing;

namespace MileFen.Core.Colors
{
    public class RgnColor
    {
        internal readonly Color _color;

        public RgnColor(Color color)
        {
            _color = color;
        }

        public byte A => _color.A;
        public byte R => _color.R;
        public byte G => _color.G;
        public byte B => _color.B;
        public bool IsEmpty => _color.IsEmpty;
        public bool IsNamedColor => _color.IsNamedColor;
        public virtual string? Name => _color.Name;

        /// <summary>
        /// This is an overload that takes a Color, not an override of object.Equals, so comparing
        /// two RgnColor objects through object.Equals still uses reference equality.
        /// </summary>
        public bool Equals(Color other)
        {
            return _color.Equals(other);
        }

        public float GetBrightness()
        {
            return _color.GetBrightness();
        }

        public float GetHue()
        {
            return _color.GetHue();
        }

        public float GetSaturation()
        {
            return _color.GetSaturation();
        }

        public int ToArgb()
        {
            return _color.ToArgb();
        }

        #region Cast Overloads

        public static implicit operator RgnColor(Color systemColor)
        {
            return new RgnColor(systemColor);
        }

        public static implicit operator Color(RgnColor lanvevexColor)
        {
            // A gradient subclass cast here gives only its primary or start color, and its other
            // gradient data is dropped.
            return lanvevexColor?._color ?? Color.Empty;
        }

        #endregion
    }

    public class RgnGradientColor : RgnColor
    {
        public RgnGradientColor(Color primaryColor, Color secondaryColor, double angle = 180) : base(primaryColor)
        {
            SecondaryColor = secondaryColor;
            Angle = angle;
        }

        public Color PrimaryColor => _color;
        public Color SecondaryColor { get; }

        public double Angle { get; }

        /// <summary>
        /// For example, Red and Blue with the default angle give "Red + Blue with angle 180".
        /// </summary>
        public override string Name => $"{base.Name} + {SecondaryColor.Name} with angle {Angle}";
    }
    
    public class RgnRadialGradientColor : RgnColor
    {
        public RgnRadialGradientColor(Color startColor, Color endColor, bool useMax, double centerX, double centerY, double radius) 
            : this(startColor, Color.Empty, endColor, useMax, centerX, centerY, radius)
        {
        }
        
        public RgnRadialGradientColor(Color startColor, Color centerColor, Color endColor, bool useMax, double centerX, double centerY, double radius) : base(startColor)
        {
            CenterColor = centerColor;
            EndColor = endColor;
            CenterY = centerY;
            CenterX = centerX;
            Radius = radius;
            UseMathMax = useMax;
            // Color equality also compares the name and state, so a transparent color built from
            // ARGB values still counts as a center color. Only Color.Empty, which the shorter
            // constructor passes, leaves this false.
            HasCenterColor = centerColor != Color.Empty;
        }

        public Color StartColor => _color;
        public Color EndColor { get; }
        public Color CenterColor { get; }
        public double CenterY { get; }
        public double CenterX { get; }
        public double Radius { get; }
        public bool UseMathMax { get; }
        public bool HasCenterColor { get; }
    }
}
