/*
 * Fixed depth values for overlays and tab bars; Toast has the highest, 102, and TopTabbar the
 * lowest, 2.
 */
namespace MileFen.Core.Resources;

public static class DepthResourceConstants
{
    public const int ActionMenu = 96;
    public const int GrowingBottomSheet = 97;
    public const int Dialog = 99;
    public const int TimePicker = 100;
    public const int DatePicker = 101;
    public const int Toast = 102;
    public const int TopTabbar = 2;
    public const int BottomTabbar = 80;
}
