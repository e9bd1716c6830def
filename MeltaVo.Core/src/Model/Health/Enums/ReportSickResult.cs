/*
 * Possible outcomes of a sickness report: five rejection reasons, a general Error and Success,
 * each carrying an upper-case code string in its Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Health.Enums
{
    public enum ReportSickResult
    {
		[Display(Description = "MISSING_SOCIAL_NUMBER")]
		MissingSocialNumber,
		[Display(Description = "OVERLAP_WITH_OTHER_SICKNESS")]
		OverlapWithOtherSickness,
		[Display(Description = "FIRSTDAY_OF_SICKNESS_TOOFAR_INFUTURE")]
		FirstdaySicknessMoreThenOneWorkingdayInFuture,
		[Display(Description = "FIRSTDAY_OF_SICKNESS_TOOFAR_INPAST")]
		FirstdaySicknessOlderThenOneWeek,
		[Display(Description = "EXPECTED_RECOVERYDATE_BEFORE_STARTSICKNESS")]
		ExpectedRecoveryDateBeforeStartSickness,
		[Display(Description = "ERROR")]
		Error,
		[Display(Description = "SUCCESS")]
		Success
    }
}
