
/*
 * Abstraction for opening a web page given a URL string.
 */
namespace MeltaVo.Core.Services
{
    public interface IWebBrowserService
    {
        void ShowWebPage(string url);
    }
}
