/*
 * Sets the User-Agent header on a Flurl request to this assembly's name and four-part version,
 * both read by reflection on each call.
 */
using Flurl.Http;
using System;

namespace BelriZo.Core.Dalrotia
{
    public static class FlurlExtension
    {
        private static string AssemblyName
        {
            get { return System.Reflection.Assembly.GetAssembly(typeof(FlurlExtension)).GetName().Name; }
        }

        private static string AssemblyVersion
        {
            get { return System.Reflection.Assembly.GetAssembly(typeof(FlurlExtension)).GetName().Version.ToString(4); }
        }

        public static IFlurlRequest WithDefaultUserAgent(this IFlurlRequest req)
        {
            return req.WithHeader("User-Agent", $"{AssemblyName}/{AssemblyVersion}");
        }
    }
}
