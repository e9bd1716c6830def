namespace MeltaVo.Core.Utils
{
    public enum PostalCodeValidationResult
    {
        Invalid,
        Valid,
        /// <summary>
        /// Success and Ok are aliases of Valid, so all three compare equal.
        /// </summary>
        Success = Valid,
        Ok = Valid
    }
}
