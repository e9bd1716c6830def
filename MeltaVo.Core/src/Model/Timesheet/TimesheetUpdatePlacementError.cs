/*
 * Lists the reasons a timesheet update can be rejected; the first fourteen members each carry an
 * upper-case Display Description, and UnknownError has none.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Timesheet
{
    public enum TimesheetUpdatePlacementError
    {
        [Display(Description = "WEEK_NOTALLOWED")]
        WeekNotAllowed,

        /// <summary>
        /// The description text and the member name differ in wording, so matching on the text must
        /// use the string exactly as written here.
        /// </summary>
        [Display(Description = "MAXIMUM_DAYHOURS_EXCEEEDED")]
        MaximumHoursPerDayExceeded,

        [Display(Description = "HOLIDAYHOURS_EXCEEDED")]
        HolidayHoursExceeded,

        [Display(Description = "ALLOWANCEHOURS_INVALID")]
        AllowanceHoursInvalid,

        [Display(Description ="SICKNESSHOURS_INVALID")]
        SicknessHoursInvalid,

        [Display(Description = "PLACEMENT_INVALID")]
        PlacementDataInvalid,

        [Display(Description = "HOURLINES_INVALID")]
        HoursLineInvalid,

        [Display(Description = "PROJECT_OR_DEPARTMENT_REQUIRED")]
        MissingRequiredProjectOrDepartment,

        [Display(Description = "NOTALLOWED_TO_WRITE_HOURS")]
        UserNotAllowedToWriteHours,

        [Display(Description = "UPDATE_DECLARATION_DOESNOTEXIST")]
        UpdateDeclarationDoesNotExist,

        [Display(Description = "FINAL_DECLARATION_ALREADY_EXIST")]
        FinalDeclarationAlreadyExist,

        [Display(Description = "MEMO_SIZE_EXCEEDED")]
        MemoSizeExceeded,

        [Display(Description = "MEMO_WITHOUTLINES")]
        MemoWithoutLines,

        [Display(Description = "HOURS_UNEQUAL_TO_CONTRACTHOURS")]
        ContractHoursNotEqualWithTotalhours,


        /// <summary>
        /// Has no Display attribute and takes the implicit value 14, the last in the list.
        /// </summary>
        UnknownError

    
    }
}
