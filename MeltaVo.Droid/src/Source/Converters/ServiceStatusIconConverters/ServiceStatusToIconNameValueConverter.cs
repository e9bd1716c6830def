/*
 * Maps a service status to an icon name. NoInternet has its own icon, Operational shows the
 * success icon only when the binding parameter is true, and every other status shows the warning
 * icon.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using MeltaVo.Core.Services;

namespace MeltaVo.Droid.Source.Converters.ServiceStatusIconConverters
{
    public class ServiceStatusToIconNameValueConverter : MvxValueConverter<ServiceStatus, string>
    {
        private const string NoInternetIconName = "ic_error_connection";
        private const string WarningIconName = "ic_warning";
        private const string SuccesIconName = "ic_app";

        protected override string Convert(ServiceStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter has to be a boxed bool; null or any other type throws here, before any
            // status is checked.
            var showSucceed = (bool)parameter;

            switch (value)
            {
                case ServiceStatus.Operational:
                    // When the flag is false, the empty string means no icon for the Operational
                    // status.
                    return showSucceed ? SuccesIconName : string.Empty;
                case ServiceStatus.NoInternet:
                    return NoInternetIconName;
                default:
                    return WarningIconName;
            }
        }
    }
}
