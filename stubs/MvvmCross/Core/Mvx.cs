// Stands in for MvvmCross (MvvmCross.Mvx): the static entry to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>The app-wide container; created by MvxSetup (or on first use with default options).</summary>
        public static IMvxIoCProvider IoCProvider
        {
            get => MvxIoCProvider.Instance;
        }
    }
}
