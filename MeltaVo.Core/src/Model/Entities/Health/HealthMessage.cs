/*
 * SQLite row holding a sickness type as text, written through the enum's Display description
 * rather than its numeric value.
 */
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Utils;
using SQLite;

namespace MeltaVo.Core.Model.Entities.Health
{
    public class HealthMessage
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Type { get; set; }

        public void SetSicknessType(SicknessType sicknessType)
        {
            Type = sicknessType.GetDescriptionFromEnumValue();
        }

        public SicknessType GetSicknessType()
        {
            // Reads Type back with the description mapping matching SetSicknessType, passing
            // Sickness as the second argument.
            return Type.ToEnumFromDescription<SicknessType>(SicknessType.Sickness);
        }
    }
}
