namespace MeltaVo.Droid.Source.Views.Pincode
{
    /// <summary>
    /// Pages of the pincode setup, in pager order: enter a new pin, then confirm it.
    /// </summary>
    public enum PincodeSetupStep
    {
        Create,
        Confirm
    }
}
