using System;

namespace MeltaVo.Core.Code.Common.Extensions
{
    /// <summary>
    /// Extension methods for object of type <see cref="double"/>.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Tolerances as powers of ten. The constant's digit matches the exponent, so _3 is 10^-3.
        /// </summary>
        private const double _3 = 0.001;
        private const double _4 = 0.0001;
        private const double _5 = 0.00001;
        private const double _6 = 0.000001;
        private const double _7 = 0.0000001;

        /// <summary>
        /// Determines if difference between two numbers is less than 3 decimal precision.
        /// </summary>
        /// <param name="left">A first double.</param>
        /// <param name="right">A second double.</param>
        /// <returns>True if the numbers is within 3 precision to the decimal point, otherwise false.</returns>
        public static bool Equals3DigitPrecision(this double left, double right)
        {
            // The comparison is strict: numbers exactly 0.001 apart count as not equal. Any NaN
            // gives false.
            return Math.Abs(left - right) < _3;
        }

        /// <summary>
        /// Determines if difference between two numbers is less than 4 decimal precision.
        /// </summary>
        /// <param name="left">A first double.</param>
        /// <param name="right">A second double.</param>
        /// <returns>True if the numbers is within 4 precision to the decimal point, otherwise false.</returns>
        public static bool Equals4DigitPrecision(this double left, double right)
        {
            return Math.Abs(left - right) < _4;
        }

        /// <summary>
        /// Determines if difference between two numbers is less than 7 decimal precision.
        /// </summary>
        /// <param name="left">A first double.</param>
        /// <param name="right">A second double.</param>
        /// <returns>True if the numbers is within 7 precision to the decimal point, otherwise false.</returns>
        public static bool Equals7DigitPrecision(this double left, double right)
        {
            // For example 1.00000005 and 1.0 differ by 5e-8, which is under 1e-7, so they are
            // equal.
            return Math.Abs(left - right) < _7;
        }
    }
}
