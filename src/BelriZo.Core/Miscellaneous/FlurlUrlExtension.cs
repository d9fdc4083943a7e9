using BelriZo.Core.Dalrotia;
using Flurl;
using Flurl.Http;

namespace BelriZo.Core.Miscellaneous
{
    /// <summary>
    /// Starts a request from a URL with the default User-Agent of FlurlExtension.
    /// </summary>
    public static class FlurlUrlExtension
    {
        public static IFlurlRequest WithDefaultUserAgent(this string url) => new FlurlRequest(url).WithDefaultUserAgent();

        public static IFlurlRequest WithDefaultUserAgent(this Url url) => new FlurlRequest(url).WithDefaultUserAgent();
    }
}
