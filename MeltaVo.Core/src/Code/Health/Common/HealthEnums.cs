/*
 * Defines result codes for reporting sick or better, and the kind of absence reported. Each member
 * pins an explicit integer and a Description code string.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Health.Common
{
    public enum ReportBetterResult
    {
        [Display(Description = "ALREADY_CLOSED")]
        AlreadyClosed = 0,
        /// <summary>
        /// The Description says only that the date is too far in the future; the one working day
        /// limit appears only in the member name.
        /// </summary>
        [Display(Description = "RECOVERYDATE_TOOFAR_INFUTURE")]
        RecoveryDateMoreThenOneWorkingdayInFuture = 1,
        [Display(Description = "RECOVERYDATE_BEFORE_STARTSICKNESS")]
        RecoveryDateBeforeStartSickness = 2,
        [Display(Description = "ERROR")]
        Error = 3,
        [Display(Description = "SUCCESS")]
        Success = 4
    }

    public enum ReportSickResult
    {
        [Display(Description = "MISSING_SOCIAL_NUMBER")]
        MissingSocialNumber = 0,
        [Display(Description = "OVERLAP_WITH_OTHER_SICKNESS")]
        OverlapWithOtherSickness = 1,
        [Display(Description = "FIRSTDAY_OF_SICKNESS_TOOFAR_INFUTURE")]
        FirstdaySicknessMoreThenOneWorkingdayInFuture = 2,
        /// <summary>
        /// Here the member name gives the one week limit, while the Description says only that the
        /// date is too far in the past.
        /// </summary>
        [Display(Description = "FIRSTDAY_OF_SICKNESS_TOOFAR_INPAST")]
        FirstdaySicknessOlderThenOneWeek = 3,
        [Display(Description = "EXPECTED_RECOVERYDATE_BEFORE_STARTSICKNESS")]
        ExpectedRecoveryDateBeforeStartSickness = 4,
        [Display(Description = "ERROR")]
        Error = 5,
        [Display(Description = "SUCCESS")]
        Success = 6
    }

    public enum SicknessType
    {
        [Display(Description = "SICKNESS")]
        Sickness = 0,
        [Display(Description = "MATERNITY_LEAVE")]
        MaternityLeave = 1
    }
}
