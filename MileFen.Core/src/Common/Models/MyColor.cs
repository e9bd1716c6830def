/*
 * Three named colors; without explicit values they get 0, 1 and 2.
 */
namespace MileFen.Core.Common.Models
{
    public enum MyColor
    {
        Red,
        Blue,
        Orange,
    }
}
