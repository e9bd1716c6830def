/*
 * Converts a .NET fragment type to its Java class name, the form that Fragment.Instantiate takes.
 */
using System;
using MeltaVo.Droid;
using Java.Lang;

namespace MeltaVo.Droid.Source.Base.MvxFragments
{
    public static class MvxFragmentUtilities
    {
        public static string JavaNameForFragmentType(Type fragmentType)
        {
            return Class.FromType(fragmentType).Name;
        }
    }
}
