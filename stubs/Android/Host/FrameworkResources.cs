// Stands in for Mono.Android's Android.Resource (the framework R) and Android.Manifest: the constants the app uses.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Attribute
        {
            public const int Enabled = 16842766;
            public const int TextColorSecondary = 16842808;
            public const int StateFocused = 16842908;
            public const int StateEnabled = 16842910;
            public const int StateChecked = 16842912;
            public const int StateSelected = 16842913;
            public const int StatePressed = 16842919;
            public const int StateActivated = 16843518;
            public const int SelectableItemBackground = 16843534;
            public const int SelectableItemBackgroundBorderless = 16843868;
            public const int ColorAccent = 16843829;
            public const int ColorPrimary = 16843827;
            public const int TextColorPrimary = 16842806;
            public const int ActionBarSize = 16843499;
        }

        public sealed class Color
        {
            public const int Black = 17170444;
            public const int DarkerGray = 17170432;
            public const int Transparent = 17170445;
            public const int White = 17170443;
        }

        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int Message = 16908299;
        }

        public sealed class Integer
        {
            public const int ConfigShortAnimTime = 17694720;
            public const int ConfigMediumAnimTime = 17694721;
            public const int ConfigLongAnimTime = 17694722;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public sealed class Animation
        {
            public const int FadeIn = 17432576;
            public const int FadeOut = 17432577;
            public const int SlideInLeft = 17432578;
            public const int SlideOutRight = 17432579;
        }

        public sealed class Style
        {
            public const int ThemeTranslucentNoTitleBar = 16973840;
        }
    }

    public sealed partial class Manifest
    {
        public sealed class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
