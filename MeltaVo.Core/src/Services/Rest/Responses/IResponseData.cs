namespace MeltaVo.Core.Services.Rest.Responses
{
    /// <summary>
    /// A response body that reports its own status.
    /// </summary>
    public interface IResponseData
    {
        Status GetStatus();
    }
}
