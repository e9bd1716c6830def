/*
 * Looks up services in the MvvmCross IoC container. The two Resolve overloads return null when
 * there is no container, the type is not registered, or resolution throws MvxIoCResolveException.
 * IoCConstruct calls the container directly, without these checks.
 */
using System;
using MvvmCross;
using MvvmCross.Exceptions;

namespace MileFen.Core.Utils;

public static class DependencyUtils
{
    public static T? Resolve<T>()
        where T : class
    {
        if (Mvx.IoCProvider == null || !Mvx.IoCProvider.CanResolve<T>())
        {
            return null;
        }

        try
        {
            return Mvx.IoCProvider.Resolve<T>();
        }
        catch (MvxIoCResolveException)
        {
            // Only MvxIoCResolveException is turned into null; any other exception from Resolve
            // still propagates to the caller.
            return null;
        }
    }

    public static T IoCConstruct<T>()
        where T : class
    {
        // Builds a new instance, with the container supplying constructor dependencies, instead of
        // returning an existing registration.
        return Mvx.IoCProvider.IoCConstruct<T>();
    }

    public static object? Resolve(Type type)
    {
        if (Mvx.IoCProvider == null || !Mvx.IoCProvider.CanResolve(type))
        {
            return null;
        }

        try
        {
            return Mvx.IoCProvider.Resolve(type);
        }
        catch (MvxIoCResolveException)
        {
            return null;
        }
    }
}
