/*
 * Exposes one read-write action that takes a fragment, a flag and a string.
 */
using System;
using AndroidX.Fragment.App;

namespace MeltaVo.Droid.Code.Common.Interfaces
{
    public interface IFullBlockingLoaderRequester
    {
        Action<Fragment, bool, string> RequestBlockingLoaderAction { get; set; }
    }
}
