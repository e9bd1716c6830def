/*
 * Possible outcomes of a recovery report: three rejection reasons, a general Error and Success,
 * each tied to an upper-case code string through its Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Health.Enums
{
    public enum ReportBetterResult
    {
		[Display(Description = "ALREADY_CLOSED")]
		AlreadyClosed,
		[Display(Description = "RECOVERYDATE_TOOFAR_INFUTURE")]
		RecoveryDateMoreThenOneWorkingdayInFuture,
		[Display(Description = "RECOVERYDATE_BEFORE_STARTSICKNESS")]
		RecoveryDateBeforeStartSickness,
		[Display(Description = "ERROR")]
		Error,
		[Display(Description = "SUCCESS")]
		Success
    }
}
