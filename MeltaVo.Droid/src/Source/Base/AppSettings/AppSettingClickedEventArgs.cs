/*
 * Holds the list position and the app setting item of one click, both set once in the constructor
 * and read-only afterwards.
 */
using Android.Views;
using MeltaVo.Core.Model.AppSettings;

namespace MeltaVo.Droid.Source.Base.AppSettings
{
    public class AppSettingClickedEventArgs
    {
        public AppSettingClickedEventArgs(int position, AppSettingItem item)
        {
            Position = position;
            AppSettingItem = item;
        }

        public int Position { get; private set; }
        public AppSettingItem AppSettingItem { get; private set; }


    }
}
