/*
 * Returns the digit at a 1-based position from the right: GetDigit(4725, 2) divides once to 472
 * and returns 2.
 */
namespace MileFen.Core.Utils.Molecules;

public class PickerUtils
{
    public static int GetDigit(int number, int digit)
    {
        for (var i = 0; i < digit - 1; i++)
            number /= 10;

        return number % 10;
    }
}
