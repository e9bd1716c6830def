/*
 * Enumerates two kinds of health report entries: a health card and a report.
 */
namespace MeltaVo.Droid.Source.Fragments.Health
{
    enum HealthReportItemType
    {
        HealthCard,
        Report
    }
}
