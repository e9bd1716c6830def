/*
 * Limits an Android text field to whole numbers between min and max by checking, on every edit,
 * the text that would result. Returning null keeps the edit. Returning an empty string replaces
 * the inserted characters with nothing. Partial entries that could still reach the range as more
 * digits are typed are allowed.
 */
using Android.Text;
using Java.Lang;

namespace MeltaVo.Droid.Source.Widgets.SliderSettingWidget
{
    public class InputFilterMinMax : Java.Lang.Object, IInputFilter
    {
        private int min;
        private int max;

        public InputFilterMinMax(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            try
            {
                // Builds the candidate text by cutting out the replaced span dstart to dend of
                // dest and putting the new characters from source in its place.
                var input = dest.ToString();
                // Deleting all of the text yields an empty candidate, which fails to parse and is rejected.
                input = input.Remove(dstart, dend - dstart).Insert(dstart, source.ToString().Substring(start, end - start));
                // Leading zeros are refused, so "07" is rejected while "0" alone goes on to the
                // range check.
                if (input != "0" && input.StartsWith("0"))
                {
                    return new Java.Lang.String(string.Empty);
                }
                int result = 0;
                if (int.TryParse(input, out result))
                {
                    if (IsInRange(min, max, result) || CanGrowIntoRange(result))
                    {
                        return null;
                    }
                }
                else
                {
                    return new Java.Lang.String(string.Empty);
                }
            }
            catch (NumberFormatException)
            {

            }
            
            return new Java.Lang.String(string.Empty);
        }

        /// <summary>
        /// True when appending digits to a positive partial entry could reach the allowed range.
        /// </summary>
        private bool CanGrowIntoRange(int value)
        {
            // Example with min 10 and max 50: value 3 gives 3..3, then 30..39, which reaches 10,
            // so true. Value 6 moves to 60..69, above 50, so false. Longs keep the multiplying
            // from overflowing, and zero or negative values return false.
            long low = value, high = value;
            while (value > 0 && low <= System.Math.Max(min, max))
            {
                if (high >= System.Math.Min(min, max))
                {
                    return true;
                }
                low = low * 10;
                high = high * 10 + 9;
            }
            return false;
        }

        /// <summary>
        /// Bounds are inclusive and may be given in either order.
        /// </summary>
        private bool IsInRange(int a, int b, int input)
        {
            if (b > a)
            {
                return input >= a && input <= b;
            }
            else
            {
                return input >= b && input <= a;
            }
        }
    }
}
