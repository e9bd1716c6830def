/*
 * Wraps a country name for display, with fixed body-text and background colors that are read from
 * ColorSets on every access rather than stored.
 */
namespace MeltaVo.Core.Code.Onboarding.Common.CountrySearch
{
    using MileFen.Core.Resources.ColorSets;
    using System.Drawing;

    public class CountrySuggestion
    {
        public string Name { get; }

        public Color NormalColor => ColorSets.BodyText;

        public Color PageBackgroundColor => ColorSets.Background;

        public CountrySuggestion(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Returns the bare name, so any control that renders items through ToString shows the
        /// country name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
