namespace MeltaVo.Core.Utils
{
    public enum PhoneValidationResult
    {
        Invalid,
        Valid,
        /// <summary>
        /// Success is an alias of Valid; the two compare equal.
        /// </summary>
        Success = Valid
    }
}
