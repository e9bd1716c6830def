/*
 * Holds a country name for a suggestion list, plus a flag that chooses between two fixed colors;
 * ToString returns the name, so text displays show just the country.
 */
using System.Drawing;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.CountrySearch
{
    public class CountrySuggestion
    {
        public CountrySuggestion(string name, bool useAlternateColor = false)
        {
            Name = name;
            UseAlternateColor = useAlternateColor;
        }

        public string Name { get; }
        public bool UseAlternateColor { get; }
        /// <summary>
        /// Both colors are fixed and shared by every instance; only the flag varies.
        /// </summary>
        public Color NormalColor => ColorSetsShady.ShadySet8;
        public Color AlternateColor => ColorSetsBrand.BrandSet1;

        public override string ToString()
        {
            return Name;
        }
    }
}
