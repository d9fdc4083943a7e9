/*
 * Client for the printing REST API that reads connectors, the profile, users, groups and printers
 * with an OAuth bearer token. The token comes from the configuration on first use and is cached in
 * a field. Every HTTP failure clears that cache, logs a fatal event with the call details and
 * rethrows, so the next request asks the configuration again. RefreshAccessToken posts a
 * refresh-token grant and writes the new tokens and expiry back to the configuration without
 * touching the cached field. The second GetPrinters overload sends a stored ETag and turns an
 * unchanged list into the old hash with no printers.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BelriZo.Core.AutoConnect.Data.Retriever;
using BelriZo.Core.Miscellaneous;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;
using Newtonsoft.Json;
using Serilog;

namespace BelriZo.Core.Dalrotia
{
    public class DalrotiaBackend
    {
        private readonly string _baseUrl;
        /// <summary>
        /// Protected so derived types can reach the token store and URLs.
        /// </summary>
        protected IConfiguration _config;
        /// <summary>
        /// Null until the first request and reset to null after any failed request.
        /// </summary>
        private string _cachedAccessToken;
        
        public DalrotiaBackend(IConfiguration config)
        {
            _config = config;
            _baseUrl = config.ApiUrl;
        }

        private async Task<string> GetAccessToken(CancellationToken cancellationToken)
        {
            // The configuration is asked only while the cache is null; if it returns null, the
            // next call asks again.
            return _cachedAccessToken ??= await _config.GetAccessToken(cancellationToken);
        }
        
        /// <summary>
        /// Returns true only when the server answers 200 with an access_token. A missing refresh
        /// token, another status, a response without that key or any exception (logged) all yield
        /// false.
        /// </summary>
        public virtual async Task<bool> RefreshAccessToken(CancellationToken cancellationToken)
        {
            
            var refreshToken = await _config.GetRefreshToken(cancellationToken);
            if (!string.IsNullOrWhiteSpace(refreshToken))
            {
                try
                {
                    // Starts as NoContent and is overwritten by the AfterCall handler with the
                    // real status; if no response arrives it stays NoContent and the method
                    // returns false.
                    HttpStatusCode statusCode = HttpStatusCode.NoContent;
                    
                    // Authenticates with the client id and an empty password and sends the grant
                    // as multipart form fields.
                    dynamic response = await (_config.AuthUrl + "/oauth/access_token/")
                        .ConfigureRequest(c =>
                        {
                            c.AfterCall += call => statusCode = call.HttpResponseMessage.StatusCode;
                        })
                        .WithDefaultUserAgent()
                        .WithBasicAuth(_config.ClientId, string.Empty)
                        .PostMultipartAsync(e => e
                                .AddString("grant_type", "refresh_token").AddString("scope", _config.Scopes)
                                .AddString("refresh_token", refreshToken),
                            cancellationToken)
                        .ReceiveJson();
                    
                    if (statusCode == HttpStatusCode.OK)
                    {
                        // The dynamic JSON result is an ExpandoObject, so keys are read through
                        // IDictionary. A null result or a missing key both count as an empty
                        // response.
                        var fields = response as IDictionary<string, object>;
                        if (fields?.ContainsKey("access_token") ?? false)
                        {
                            Log.Information("Token refresh was successful.");
                            await _config.SetAccessToken(fields["access_token"] as string, cancellationToken);
                            await _config.SetRefreshToken(fields["refresh_token"] as string, cancellationToken);
                            // Expiry is set one second early in local time, e.g. expires_in 3600
                            // gives now plus 3599 seconds.
                            _config.ExpirationTime = DateTime.Now + TimeSpan.FromSeconds(Convert.ToInt32(fields["expires_in"])-1);
                            return true;
                        }
                        else
                        {
                            Log.Error("Could not refresh token due to an empty response from auth server {ServerUrl}", _config.AuthUrl);
                        }
                    }
                }
                catch (Exception x)
                {
                    Log.Error(x, "Error while refreshing token(s). Server URL: {ServerUrl}", _config.AuthUrl);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a list of all print servers on the associated Organization.
        /// </summary>
        /// <returns>An array of all configured dalrotia Print Servers</returns>
        public async Task<IEnumerable<DalrotiaConnector>> GetPrintServerConnectors(CancellationToken cancellationToken)
        {
            try
            {
                // A limit of int.MaxValue asks for every item in one response; a null body yields
                // null rather than an empty sequence.
                var url = (_baseUrl + "/printing/v1/connectors/").SetQueryParam("limit", int.MaxValue);
                var accessToken = await GetAccessToken(cancellationToken);
                return (await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetJsonAsync<DalrotiaMultiResult<DalrotiaConnector>>(cancellationToken))?.Results;
            }
            catch (FlurlHttpException x)
            {
                // Any HTTP failure, not only an authorization error, drops the cached token, so
                // the next call fetches it from the configuration again.
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get server connectors", string.Empty);
                
                throw;
            }
        }

        public async Task<DalrotiaConnector> GetConnector(string identifier, CancellationToken cancellationToken)
        {
            try
            {
                // The identifier is appended to the path without escaping.
                var url = _baseUrl + "/printing/v1/connectors/" + identifier + "/";
                var accessToken = await GetAccessToken(cancellationToken);
                return await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetJsonAsync<DalrotiaConnector>(cancellationToken);
            }
            catch (FlurlHttpException x)
            {
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get connectors", string.Empty);
                
                throw;
            }
        }

        public async Task<DalrotiaProfile> GetProfile(CancellationToken cancellationToken)
        {
            try
            {
                var url = _baseUrl + "/printing/v1/profile/";
                var accessToken = await GetAccessToken(cancellationToken);
                return await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetJsonAsync<DalrotiaProfile>(cancellationToken);
            }
            catch (FlurlHttpException x)
            {
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get profile", string.Empty);
                
                throw;
            }
        }
        
        public async Task<DalrotiaUser> GetUser(string identifier, CancellationToken cancellationToken)
        {
            try
            {
                var url = _baseUrl + "/printing/v1/users/" + identifier + "/";
                var accessToken = await GetAccessToken(cancellationToken);
                return await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetJsonAsync<DalrotiaUser>(cancellationToken);
            }
            catch (FlurlHttpException x)
            {
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get users", string.Empty);
                
                throw;
            }
        }
        
        /// <summary>
        /// Gets a list of all user groups on the associated Organization.
        /// </summary>
        /// <returns>An array of all configured dalrotia User Groups</returns>
        public async Task<IEnumerable<DalrotiaGroup>> GetGroups(CancellationToken cancellationToken)
        {
            try
            {
                var url = (_baseUrl + "/printing/v1/groups/").SetQueryParam("limit", int.MaxValue);
                var accessToken = await GetAccessToken(cancellationToken);
                return (await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetJsonAsync<DalrotiaMultiResult<DalrotiaGroup>>(cancellationToken))?.Results;
            }
            catch (FlurlHttpException x)
            {
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get groups", string.Empty);
                
                throw;
            }
        }

        /// <summary>
        /// Gets a list of all printers on the associated Organization.
        /// </summary>
        /// <returns>An array of all configured dalrotia Printers</returns>
        public async Task<IEnumerable<DalrotiaPrinter>> GetPrinters(string userId, CancellationToken cancellationToken)
        {
            try
            {
                // Asks the server to expand connector and driver and filters by the given user.
                var url = (_baseUrl + "/printing/v1/printers/").SetQueryParam("limit", int.MaxValue)
                    .SetQueryParam("expand", "connector,driver", false)
                    .SetQueryParam("user_id", userId, false);

                var accessToken = await GetAccessToken(cancellationToken);
                return (await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetJsonAsync<DalrotiaMultiResult<DalrotiaPrinter>>(cancellationToken))?.Results;
            }
            catch (FlurlHttpException x)
            {
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get printers", string.Empty);
                
                throw;
            }
        }

        /// <summary>
        /// Gets a list of all printers on the configured dalrotia Organization.
        /// </summary>
        /// <returns>An array of all configured dalrotia Printers</returns>
        public async Task<(string hash, IEnumerable<DalrotiaPrinter> printers)> GetPrinters(string userId, string hash, CancellationToken cancellationToken)
        {
            try
            {
                var url = (_baseUrl + "/printing/v1/printers/").SetQueryParam("limit", int.MaxValue)
                    .SetQueryParam("expand", "connector,driver", false)
                    .SetQueryParam("user_id", userId, false)
                    .WithHeader("If-None-Match", hash ?? "");

                var accessToken = await GetAccessToken(cancellationToken);
                // The body is fetched as a string and deserialized below, because the ETag header
                // is needed as well.
                var res = await url.WithDefaultUserAgent().WithOAuthBearerToken(accessToken)
                    .GetAsync(cancellationToken);
                
                var json = JsonConvert.DeserializeObject<DalrotiaMultiResult<DalrotiaPrinter>>(await res.GetStringAsync());

                // With no ETag header, the default pair yields a null hash; more than one ETag
                // header makes SingleOrDefault throw.
                return (res.Headers.SingleOrDefault(e => e.Name == "ETag").Value, json?.Results);
            }
            catch (FlurlHttpException he) when (he.Call.HttpResponseMessage.StatusCode == HttpStatusCode.NotModified)
            {
                // Cache hit, so return the hash and no printers
                return (hash, Enumerable.Empty<DalrotiaPrinter>());
            }
            catch (FlurlHttpException x)
            {
                // A 304 is caught by the filtered clause above, so it neither clears the token
                // cache nor gets logged.
                _cachedAccessToken = null;
                await LogHttpException(x, "Could not get printers", string.Empty);
                
                throw;
            }
        }

        /// <summary>
        /// Logs an dalrotia or connector error as fatal event.
        /// </summary>
        private async Task LogHttpException(FlurlHttpException x, string failedAction, string entityName)
        {
            // A failure with no call information gets a short fatal message. Otherwise status,
            // request body, response headers, reason and body are logged, with "~" standing in
            // when the response has no content.
            if (x.Call == null)
            {
                Log.Fatal("{FailedAction}. No error information available.", failedAction);
            } else 
                Log.Fatal(
                    "{FailedAction} {EntityName}: Status {HttpStatusCode}. Request body: {RequestBody}. Response headers: {ResponseHeaders}. Response reason: {ReasonPhrase}. Response body: {ResponseBody}. {Exception}",
                    failedAction,
                    entityName, 
                    x.Call?.HttpResponseMessage?.StatusCode,
                    x.Call?.RequestBody,
                    x.Call?.Response?.Headers,
                    x.Call?.Response?.ResponseMessage.ReasonPhrase,
                    x.Call?.Response?.ResponseMessage?.Content != null ? await x.Call?.Response?.ResponseMessage?.Content?.ReadAsStringAsync() : "~",
                    x);
        }
    }
}
