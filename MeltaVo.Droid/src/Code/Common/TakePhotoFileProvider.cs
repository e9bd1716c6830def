/*
 * Registers a FileProvider subclass under a fixed Java class name so the manifest can refer to it;
 * it adds no behavior.
 */
using Android.Runtime;
using AndroidX.Core.Content;

namespace MeltaVo.Droid.Code.Common
{
    [Register("meltavo.droid.code.common.TakePhotoFileProvider")]
    public class TakePhotoFileProvider : FileProvider
    {
        // Left empty on purpose
    }
}
