/*
 * Carries the new ChangesOnClick value, fixed in the constructor and read-only from outside the
 * class.
 */
namespace MeltaVo.Droid.Source.Widgets.SelectionWidget
{
    public class SelectionChangesOnClickSettingChangedEventArgs
    {
        public SelectionChangesOnClickSettingChangedEventArgs(bool newValue)
           : base()
        {
            ChangesOnClick = newValue;
        }

        public bool ChangesOnClick { get; private set; }
    }
}
