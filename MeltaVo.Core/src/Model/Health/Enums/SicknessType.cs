/*
 * Kinds of absence; only Sickness and MaternityLeave carry a Display description code.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Health.Enums
{
    public enum SicknessType
    {
		[Display(Description = "SICKNESS")]
		Sickness,
		[Display(Description = "MATERNITY_LEAVE")]
		MaternityLeave,
		Following,
		YourOwn
    }
}
