namespace MeltaVo.Core.Code.Common
{
    /// <summary>
    /// Picks a brand-dependent value. Like OpcoOverride in MileFen.Core, it always yields the
    /// Solneria value, the brand this app runs as.
    /// </summary>
    public static class Opco
    {
        public static T Switch<T>(T solneriaValue, T ralrenorValue, T otherValue)
        {
            return solneriaValue;
        }
    }
}
