/*
 * Person JSON adding nothing to BasePersonData's name and birth-date fields.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoPersonDataV2Json : BasePersonData
    {
    }
}
