/*
 * One parameterless effect method for each of two holidays.
 */
namespace MeltaVo.Core.Plugins.SpecialDay
{
    public interface ISpecialDayEffect
    {
        void SinterklaasEffect();
        void ChristmasEffect();
    }
}
