// Stands in for Xamarin.Essentials.Permissions: the class the app imports (using static); nothing asks through it.

namespace Xamarin.Essentials
{
    public static class Permissions
    {
    }
}
