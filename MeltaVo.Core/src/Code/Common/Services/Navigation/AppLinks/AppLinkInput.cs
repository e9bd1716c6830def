/*
 * Describes an incoming app link: a URL type plus an optional parameter and query, both null when
 * omitted. All values are set only by the constructor.
 */
namespace MeltaVo.Core.Code.Common.Services.Navigation.AppLinks
{
    public class AppLinkInput
    {
        public UrlType UrlType { get; private set; }

        public string Parameter { get; private set; }

        public string Query { get; private set;  }

        public AppLinkInput(UrlType urlType, string parameter = null, string query = null)
        {
            UrlType = urlType;
            Parameter = parameter;
            Query = query;
        }
    }
}
