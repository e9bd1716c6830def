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
            public const int ColorAccent = 16843829;
            public const int ColorPrimary = 16843827;
        }

        public sealed class Color
        {
            public const int Black = 17170444;
            public const int Transparent = 17170445;
            public const int White = 17170443;
        }

        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Message = 16908299;
        }

        public sealed class Integer
        {
            public const int ConfigShortAnimTime = 17694720;
        }

        public sealed class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
        }

        /// <summary>
        /// Empty in this stub, unlike Mono.Android, whose Resource.Animation and Resource.Style
        /// hold the framework animation and style ids.
        /// </summary>
        public sealed class Animation
        {
        }

        public sealed class Style
        {
        }
    }

    public sealed partial class Manifest
    {
        public sealed class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
