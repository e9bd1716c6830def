/*
 * Holds one shared string key, ClearBackstackKey, used for presentation values.
 */
namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    public static class PresentationValueKeyConstants
	{
		public const string ClearBackstackKey = "Clearbackstack";
	}
}
