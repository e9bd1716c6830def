/*
 * Data holder pairing an availability color scheme's name and description with its foreground and
 * background color strings.
 */
namespace MeltaVo.Core.Model.Entities.Availability
{
    public class AvailabilityColorScheme
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string ForegroundColor { get; set; }

        public string BackgroundColor { get; set; }
    }
}
