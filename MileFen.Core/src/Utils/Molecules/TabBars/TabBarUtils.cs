/*
 * Measures a list of toggle-button width placeholders, giving the summed width or the narrowest or
 * widest entry. A null list gives 0 or null. An empty list gives 0 for the total and null for the
 * extremes.
 */
using System.Collections.Generic;
using MileFen.Core.Models.Molecules.TabBars;

namespace MileFen.Core.Utils.Molecules.TabBars;

public static class TabBarUtils
{
    public static int GetTotalWidth(List<ToggleButtonWidthPlaceholder>? testWidths)
    {
        if (testWidths is null)
        {
            return 0;
        }

        var result = 0;
        foreach (var placeholder in testWidths)
        {
            result += placeholder.Width;
        }

        return result;
    }

    public static ToggleButtonWidthPlaceholder? GetSmallestWidth(List<ToggleButtonWidthPlaceholder>? testWidths)
    {
        if (testWidths is null)
        {
            return null;
        }

        ToggleButtonWidthPlaceholder? result = null;
        foreach (var placeholder in testWidths)
        {
            // The first placeholder seeds the result, and later ones replace it only when strictly
            // smaller, so among equal widths the earliest one wins.
            if (result is null)
                result = placeholder;
            else if (placeholder.Width < result.Width)
                result = placeholder;
        }

        return result;
    }

    public static ToggleButtonWidthPlaceholder? GetBiggestWidth(List<ToggleButtonWidthPlaceholder>? testWidths)
    {
        if (testWidths is null)
        {
            return null;
        }

        ToggleButtonWidthPlaceholder? result = null;
        foreach (var placeholder in testWidths)
        {
            // The first placeholder seeds the result, and later ones replace it only when strictly
            // larger, so among equal widths the earliest one wins.
            if (result is null)
                result = placeholder;
            else if (placeholder.Width > result.Width)
                result = placeholder;
        }

        return result;
    }
}
