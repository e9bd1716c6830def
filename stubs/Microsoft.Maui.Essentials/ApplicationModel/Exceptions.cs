// Stands in for the exceptions of Microsoft.Maui.ApplicationModel (Microsoft.Maui.Essentials) that the app catches.
using System;

namespace Microsoft.Maui.ApplicationModel
{
    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
