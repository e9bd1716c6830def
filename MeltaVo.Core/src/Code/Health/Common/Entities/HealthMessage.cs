/*
 * SQLite row storing a sickness type as its enum description string. Reading maps the string back
 * to the enum, with SicknessType.Sickness passed as the fallback.
 */
using MeltaVo.Core.Utils;
using SQLite;
using System;

namespace MeltaVo.Core.Code.Health.Common.Entities
{
    public class HealthMessage
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Type { get; set; }

        public void SetSicknessType(SicknessType sicknessType) => Type = sicknessType.GetDescriptionFromEnumValue();
        public SicknessType GetSicknessType() => Type.ToEnumFromDescription(SicknessType.Sickness);

    }
}
