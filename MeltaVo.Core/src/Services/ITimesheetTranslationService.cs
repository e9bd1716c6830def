namespace MeltaVo.Core.Services
{
    public interface ITimesheetTranslationService
    {
        string Get(TimesheetTextKey key);
    }
}
