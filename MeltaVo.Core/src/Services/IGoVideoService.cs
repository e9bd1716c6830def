namespace MeltaVo.Core.Services
{
    public interface IGoVideoService
    {
        string VideoUrl { get; }

        void SendCloseVideoData(bool videoFinished);
    }
}
