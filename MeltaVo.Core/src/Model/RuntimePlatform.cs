/*
 * The two platforms that IDeviceInfoService.RuntimePlatform can report.
 */
namespace MeltaVo.Core.Model
{
    public enum RuntimePlatform
    {
        Android,
        iOS
    }
}
