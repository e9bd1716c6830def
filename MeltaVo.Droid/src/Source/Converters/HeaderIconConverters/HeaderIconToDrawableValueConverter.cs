/*
 * Turns a header icon name into an Android drawable. The switch maps each known name to a drawable
 * resource id, and the drawable is loaded with the application context of the current top
 * activity. Any name that matches no case falls to the flat icon. This matches
 * HeaderIconToTintEnabledValueConverter, which disables tinting for that same "ic_flat" name.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MvvmCross.Converters;
using MeltaVo.Core.Utils;
using MvvmCross.Platforms.Android;

namespace MeltaVo.Droid.Source.Converters.HeaderIconConverters
{
    public class HeaderIconToDrawableValueConverter : MvxValueConverter<string, Drawable>
    {
        protected override Drawable Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The top activity is resolved on every conversion, so one has to be registered and
            // current when a binding converts.
            var currentTopActivity = DependencyUtils.Resolve<IMvxAndroidCurrentTopActivity>();
            var context = currentTopActivity.Activity.ApplicationContext;

            return ContextCompat.GetDrawable(context, GetResourceId(value));
        }

        private static int GetResourceId(string value)
        {
            // Most names map to a resource of the same name; "ic_email" is the exception and maps
            // to ic_email_black_24dp.
            switch (value)
            {
                case "ic_notifications":
                    return Resource.Drawable.ic_notifications;

                case "ic_flat":
                // The default shares this branch, so null and any unknown name, such as
                // "ic_unknown", return ic_flat.
                default:
                    return Resource.Drawable.ic_flat;

                case "ic_language":
                    return Resource.Drawable.ic_language;

                case "ic_pincode":
                    return Resource.Drawable.ic_pincode;

                case "ic_fingerprint":
                    return Resource.Drawable.ic_fingerprint;

                case "ic_payment":
                    return Resource.Drawable.ic_payment;

                case "ic_issue":
                    return Resource.Drawable.ic_issue;

                case "ic_timesheets":
                    return Resource.Drawable.ic_timesheets;

                case "ic_holidaybalance":
                    return Resource.Drawable.ic_holidaybalance;

                case "ic_availability":
                    return Resource.Drawable.ic_availability;

                case "ic_schedule":
                    return Resource.Drawable.ic_schedule;

                case "ic_medical":
                    return Resource.Drawable.ic_medical;

                case "ic_faq":
                    return Resource.Drawable.ic_faq;

                case "ic_screenshots":
                    return Resource.Drawable.ic_screenshots;

                case "ic_profile":
                    return Resource.Drawable.ic_profile;

                case "ic_annualstatement":
                    return Resource.Drawable.ic_annualstatement;

                case "ic_email":
                    return Resource.Drawable.ic_email_black_24dp;

                case "ic_app":
                    return Resource.Drawable.ic_app;

                case "ic_daldaren_go":
                    return Resource.Drawable.ic_daldaren_go;

                case "ic_feedback":
                    return Resource.Drawable.ic_feedback;

                case "ic_help":
                    return Resource.Drawable.ic_help;

                case "ic_timesheet_submit":
                    return Resource.Drawable.ic_timesheet_submit;

                case "ic_alert":
                    return Resource.Drawable.ic_alert;
            }
        }
    }
}
