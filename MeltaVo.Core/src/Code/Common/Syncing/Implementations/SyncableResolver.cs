using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Syncing.Implementations
{
    /// <summary>
    /// Finds the registered instances of the given service types that implement TSyncable. The
    /// services are registered as lazy singletons under their interfaces, so each one is resolved
    /// through the first of its other interfaces that the container knows.
    /// </summary>
    internal static class SyncableResolver
    {
        public static List<TSyncable> Resolve<TSyncable>(IEnumerable<Type> serviceTypes) where TSyncable : class
        {
            var result = new List<TSyncable>();

            foreach (var serviceType in serviceTypes.Where(t => typeof(TSyncable).IsAssignableFrom(t)))
            {
                foreach (var interfaceType in serviceType.GetInterfaces().Where(i => i != typeof(TSyncable)))
                {
                    try
                    {
                        if (Mvx.IoCProvider.CanResolve(interfaceType) && Mvx.IoCProvider.Resolve(interfaceType) is TSyncable syncable && syncable.GetType() == serviceType)
                        {
                            result.Add(syncable);
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        LogTrace.TaggedTrace(nameof(SyncableResolver), $"Could not resolve {serviceType.Name} through {interfaceType.Name}", e);
                    }
                }
            }

            return result;
        }
    }
}
