using MileFen.Core.Colors;

namespace MileFen.Core.Common.Models
{
    /// <summary>
    /// Provides different values resolver based on current API's header, to handle Brand specific overridden values.
    /// </summary>
    public class OpcoOverride<T>
    {
        /// <summary>
        /// Gets the value dependent upon the API Opco in the request
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Instantiate an opco override instance using the provided override values.
        /// </summary>
        /// <param name="solneria">The value to return when SOLNERIA opco is the API request Opco.</param>
        /// <param name="ralrenor">The value to return when RALRENOR opco is the API request Opco.</param>
        /// <param name="yacht">The value to return when Yacht opco is the API request Opco.</param>
        public OpcoOverride(T solneria, T ralrenor, T yacht)
        {
            // Only the first argument is kept, so Value is always the solneria value whatever is passed
            // for ralrenor and yacht.
            Value = solneria;
        }
        
        /// <inheritdoc />
        public override string ToString()
        {
            // When Value is null this falls back to the type name from object.ToString. A value
            // whose ToString returns null gives an empty string.
            return Value != null ? Value.ToString() ?? string.Empty : base.ToString();
        }

        public static implicit operator T(OpcoOverride<T> @override)
        {
            // This throws NullReferenceException when the override itself is null, unlike the
            // null-tolerant color casts below.
            return @override.Value;
        }

        public static implicit operator OpcoOverride<T>(T TValue)
        {
            // A plain value converts into an override that holds the same value for all three
            // brands.
            return new OpcoOverride<T>(TValue, TValue, TValue);
        }
    }

    /// <summary>
    /// Holds a bool override. Value is always the solneria argument, and the casts work in both
    /// directions.
    /// </summary>
    public class OpcoOverrideBool
    {
        /// <summary>
        /// Gets the opco overridden value depending on BrandCode.
        /// </summary>
        public bool Value { get; }

        /// <summary>
        /// Instantiate an <see cref="T:MileFen.Core.Common.Models.OpcoOverrideBool" /> instance using the provided override values.
        /// </summary>
        /// <param name="solneria">The value to return when SOLNERIA opco is the API request Opco.</param>
        /// <param name="ralrenor">The value to return when RALRENOR opco is the API request Opco.</param>
        /// <param name="yacht">The value to return when Yacht opco is the API request Opco.</param>
        public OpcoOverrideBool(bool solneria, bool ralrenor, bool yacht)
        {
            // Only solneria is stored; ralrenor and yacht are ignored.
            Value = solneria;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Value.ToString();
        }

        #region Cast Overloads

        public static implicit operator bool(OpcoOverrideBool overrideBool)
        {
            return overrideBool.Value;
        }

        public static implicit operator OpcoOverrideBool(bool @bool)
        {
            return new OpcoOverrideBool(@bool, @bool, @bool);
        }

        #endregion
    }

    /// <summary>
    /// Holds a string override that only converts to string, not from it. Value is always
    /// valueDaldaren.
    /// </summary>
    public class OpcoOverrideString
    {
        /// <summary>
        /// Gets the opco overridden string depending on BrandCode.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Instantiate an <see cref="T:MileFen.Core.Common.Models.OpcoOverrideString" /> instance using the provided override values.
        /// </summary>
        /// <param name="valueDaldaren">The value to return when Daldaren opco is the API request Opco.</param>
        /// <param name="valueTaldeVex">The value to return when TaldeVex opco is the API request Opco.</param>
        /// <param name="valueYacht">The value to return when Yacht opco is the API request Opco.</param>
        public OpcoOverrideString(string valueDaldaren, string valueTaldeVex, string valueYacht)
        {
            Value = valueDaldaren;
        }

        #region Cast Overloads

        /// <summary>
        /// A null override throws NullReferenceException here.
        /// </summary>
        public static implicit operator string(OpcoOverrideString @string)
        {
            return @string.Value;
        }

        #endregion
    }

    /// <summary>
    /// Holds a gradient override. Value is always valueDaldaren.
    /// </summary>
    public class OpcoOverrideGradientColor
    {
        /// <summary>
        /// Gets the value dependent upon the API Opco in the request
        /// </summary>
        public RgnGradientColor Value { get; }

        /// <summary>
        /// Instantiate an <see cref="T:MileFen.Core.Common.Models.OpcoOverrideGradientColor" /> instance using the provided override values.
        /// </summary>
        /// <param name="valueDaldaren">The value to return when Daldaren opco is the API request Opco.</param>
        /// <param name="valueTaldeVex">The value to return when TaldeVex opco is the API request Opco.</param>
        /// <param name="valueYacht">The value to return when Yacht opco is the API request Opco.</param>
        public OpcoOverrideGradientColor(RgnGradientColor valueDaldaren, RgnGradientColor valueTaldeVex, RgnGradientColor valueYacht)
        {
            Value = valueDaldaren;
        }

        #region Cast Overloads

        public static implicit operator RgnGradientColor(OpcoOverrideGradientColor opcoOverrideColor)
        {
            // A null override converts to null instead of throwing.
            return opcoOverrideColor?.Value;
        }

        public static implicit operator OpcoOverrideGradientColor(RgnGradientColor RgnGradientColor)
        {
            return new OpcoOverrideGradientColor(RgnGradientColor, RgnGradientColor, RgnGradientColor);
        }

        #endregion
    }
    
    /// <summary>
    /// Holds a color override. There is no cast from a color into this type, so instances must be
    /// built with the constructor.
    /// </summary>
    public class OpcoOverrideColor
    {
        public RgnColor Value { get; }

        /// <summary>
        /// Instantiate an <see cref="T:MileFen.Core.Common.Models.OpcoOverrideColor" /> instance using the provided override values.
        /// </summary>
        /// <param name="valueDaldaren">The value to return when Daldaren opco is the API request Opco.</param>
        /// <param name="valueTaldeVex">The value to return when TaldeVex opco is the API request Opco.</param>
        /// <param name="valueYacht">The value to return when Yacht opco is the API request Opco.</param>
        public OpcoOverrideColor(RgnColor valueDaldaren, RgnColor valueTaldeVex, RgnColor valueYacht)
        {
            // Only valueDaldaren is stored; the other two arguments are ignored.
            Value = valueDaldaren;
        }
        

        #region Cast Overloads

        public static implicit operator RgnColor(OpcoOverrideColor opcoOverrideColor)
        {
            // This always wraps the value in a new RgnColor, so a gradient subclass in Value
            // loses its secondary color and angle. A null override or null value gives
            // Color.Empty.
            return new RgnColor(opcoOverrideColor?.Value ?? System.Drawing.Color.Empty);
        }

        public static implicit operator System.Drawing.Color(OpcoOverrideColor opcoOverrideColor)
        {
            // Value goes through RgnColor's implicit cast to Color, which maps null to
            // Color.Empty.
            return opcoOverrideColor?.Value ?? System.Drawing.Color.Empty;
        }

        #endregion
    }

    /// <summary>
    /// Holds a numeric dimension override. Value is always solneriaDimension, and it casts to int,
    /// double and float.
    /// </summary>
    public class OpcoOverrideDimension
    {
        /// <summary>
        /// Gets the value dependent upon the API Opco in the request
        /// </summary>
        public double Value { get; }

        /// <summary>
        /// Instantiate an <see cref="T:MileFen.Core.Common.Models.OpcoOverrideDimension" /> instance using the provided override values.
        /// </summary>
        /// <param name="solneriaDimension">The value to return when SOLNERIA opco is the API request Opco.</param>
        /// <param name="taldeVexDimension">The value to return when RALRENOR opco is the API request Opco.</param>
        /// <param name="yachtDimension">The value to return when Yacht opco is the API request Opco.</param>
        public OpcoOverrideDimension(double solneriaDimension, double taldeVexDimension, double yachtDimension)
        {
            Value = solneriaDimension;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Value.ToString();
        }

        #region Cast Overloads

        public static implicit operator int(OpcoOverrideDimension dimension)
        {
            // The cast truncates toward zero, so 12.9 becomes 12 and -1.5 becomes -1.
            return (int) dimension.Value;
        }

        public static implicit operator double(OpcoOverrideDimension dimension)
        {
            return dimension.Value;
        }

        public static implicit operator float(OpcoOverrideDimension dimension)
        {
            return (float) dimension.Value;
        }

        #endregion
    }
}
