/*
 * Person JSON extending BasePersonData with gender and phone strings.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoPersonDataV1Json : BasePersonData
    {
        public string gender { get; set; }

        public string phone { get; set; }
    }
}
