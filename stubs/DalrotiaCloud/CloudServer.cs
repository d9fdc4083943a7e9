// Stand-in for the cloud print REST API and its auth server (a server that cannot be had here).
// Serves on 127.0.0.1 every path that DalrotiaBackend calls, from a JSON data file that is read
// again on every request, so it can be edited while the server runs:
//   {"access_tokens":[…], "profile":{…}, "users":[{"id":…}], "groups":[…], "connectors":[{"id":…}],
//    "printers":[{"id":…, "connector_id":…, "user_ids":[…], …}]}
// API calls need "Authorization: Bearer T" with T listed in access_tokens or issued by
// POST /oauth/access_token/; any other token gets 401.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace DalrotiaCloud
{
    public static class CloudServer
    {
        public static WebApplication Create(int port, string dataFile)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            var issuedTokens = new ConcurrentDictionary<string, bool>();

            JsonNode Data() => JsonNode.Parse(File.ReadAllText(dataFile))!;

            bool Authorized(HttpRequest request, JsonNode data)
            {
                var token = request.Headers.Authorization.ToString().Replace("Bearer ", "");
                return issuedTokens.ContainsKey(token)
                       || data["access_tokens"]!.AsArray().Any(t => (string?)t == token);
            }

            IResult Unauthorized() => Results.Json(new { detail = "invalid token" }, statusCode: StatusCodes.Status401Unauthorized);

            IResult Api(HttpRequest request, Func<JsonNode, JsonNode?> answer)
            {
                var data = Data();
                if (!Authorized(request, data))
                    return Unauthorized();
                var result = answer(data);
                return result == null ? Results.NotFound() : Results.Text(result.ToJsonString(), "application/json");
            }

            JsonNode? ById(JsonNode data, string list, string id) =>
                data[list]!.AsArray().FirstOrDefault(e => (string?)e!["id"] == id)?.DeepClone();

            JsonNode Page(JsonNode list) => new JsonObject { ["results"] = list.DeepClone() };

            app.MapPost("/oauth/access_token/", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                if (form["grant_type"] != "refresh_token" || string.IsNullOrWhiteSpace(form["refresh_token"]))
                    return Results.Json(new { error = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest);

                var accessToken = "at-" + Guid.NewGuid().ToString("N");
                issuedTokens[accessToken] = true;
                return Results.Json(new
                {
                    access_token = accessToken,
                    refresh_token = "rt-" + Guid.NewGuid().ToString("N"),
                    expires_in = 3600,
                    token_type = "Bearer"
                });
            });

            app.MapGet("/printing/v1/users/{id}/", (HttpRequest request, string id) => Api(request, data => ById(data, "users", id)));
            app.MapGet("/printing/v1/profile/", (HttpRequest request) => Api(request, data => data["profile"]!.DeepClone()));
            app.MapGet("/printing/v1/groups/", (HttpRequest request) => Api(request, data => Page(data["groups"]!)));
            app.MapGet("/printing/v1/connectors/", (HttpRequest request) => Api(request, data => Page(data["connectors"]!)));
            app.MapGet("/printing/v1/connectors/{id}/", (HttpRequest request, string id) => Api(request, data => ById(data, "connectors", id)));

            app.MapGet("/printing/v1/printers/", (HttpContext context) =>
            {
                var request = context.Request;
                var data = Data();
                if (!Authorized(request, data))
                    return Unauthorized();

                var userId = (string?)request.Query["user_id"];
                var expand = request.Query["expand"].ToString().Split(',');
                var printers = new JsonArray();
                foreach (var printer in data["printers"]!.AsArray())
                {
                    if (userId != null && !printer!["user_ids"]!.AsArray().Any(u => (string?)u == userId))
                        continue;
                    var copy = printer!.DeepClone();
                    if (expand.Contains("connector"))
                        copy["connector"] = ById(data, "connectors", (string)printer["connector_id"]!);
                    printers.Add(copy);
                }

                var body = new JsonObject { ["results"] = printers }.ToJsonString();
                var etag = "\"" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(body)))[..16] + "\"";
                context.Response.Headers.ETag = etag;
                if (request.Headers.IfNoneMatch.ToString() == etag)
                    return Results.StatusCode(StatusCodes.Status304NotModified);
                return Results.Text(body, "application/json");
            });

            return app;
        }
    }
}
