// Stands in for the app's backend (the mobile REST API that DataService/MobileApiService calls):
// a small ASP.NET Core minimal API on 127.0.0.1 with its data in memory, seeded from seed.json.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace MobileApi
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static async Task Main(string[] args)
        {
            var url = DefaultUrl;
            string seed = null;
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--urls") url = args[i + 1];
                if (args[i] == "--seed") seed = args[i + 1];
            }
            var app = await MobileApiServer.StartAsync(url, seed);
            Console.WriteLine($"MobileApi listening on {MobileApiServer.AddressOf(app)}");
            await app.WaitForShutdownAsync();
        }
    }

    /// <summary>Starts the replacement backend in-process (tests) or from Main.</summary>
    public static class MobileApiServer
    {
        /// <summary>The store of the instance started last.</summary>
        public static Store Store { get; private set; }

        public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", string seedFile = null)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ApplicationName = typeof(MobileApiServer).Assembly.GetName().Name });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var store = new Store(seedFile);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Api.MapAll(app);
            await app.StartAsync();
            Store = store;
            return app;
        }

        public static Store StoreOf(WebApplication app) => app.Services.GetRequiredService<Store>();

        /// <summary>The actual address (with the port chosen when started on port 0), ending in '/'.</summary>
        public static string AddressOf(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
    }

    /// <summary>One request as an endpoint sees it.</summary>
    public sealed class Call
    {
        public Store Store;
        public JsonObject User;          // null when no token was sent
        public JsonObject Body;          // {} for GET
        public HttpContext Http;
        public string Q(string name) => Http.Request.Query[name].FirstOrDefault();
        public string Header(string name) => Http.Request.Headers[name].FirstOrDefault();
        public string S(string name) => Body[name] is JsonValue v ? v.ToString() : null;
        public int I(string name, int def = 0) => Json.Int(Body[name], def);
        public JsonArray UserList(string name) => Json.List(User, name);
    }

    public static class Api
    {
        public static void MapAll(WebApplication app)
        {
            AccountEndpoints.Map(app);
            WorkEndpoints.Map(app);
            MoneyEndpoints.Map(app);
            VacancyEndpoints.Map(app);
            GoEndpoints.Map(app);
            OnboardingEndpoints.Map(app);
            OtherEndpoints.Map(app);
            app.MapFallback(ctx => { ctx.Response.StatusCode = 404; return Task.CompletedTask; });
        }

        /// <summary>GET endpoint; open ones work without a token.</summary>
        public static void Get(this WebApplication app, string path, Func<Call, object> handler, bool open = false) =>
            app.MapGet("/" + path, (HttpContext http, Store store) => Handle(http, store, handler, open));

        public static void Post(this WebApplication app, string path, Func<Call, object> handler, bool open = false) =>
            app.MapPost("/" + path, (HttpContext http, Store store) => Handle(http, store, handler, open));

        private static async Task<IResult> Handle(HttpContext http, Store store, Func<Call, object> handler, bool open)
        {
            var call = new Call { Store = store, Http = http, Body = new JsonObject() };
            if (!http.Request.HasFormContentType && (http.Request.ContentLength ?? 1) > 0 && !HttpMethods.IsGet(http.Request.Method))
            {
                var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // DataService posts the body as a JSON string built by Newtonsoft; accept it wrapped or not.
                    var node = JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
                    if (node is JsonValue sv && sv.TryGetValue(out string inner)) node = JsonNode.Parse(inner, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
                    if (node is JsonObject o) call.Body = o;
                }
            }
            if (http.Request.HasFormContentType) await http.Request.ReadFormAsync();
            var token = call.Header("token");
            lock (store.Lock)
            {
                // An app older than general.minimumVersion gets NewVersionRequired on every call.
                if (Older(call.Header("version"), Json.Str(Json.Obj(store.Root, "general")["minimumVersion"])))
                    return Results.Text(Status(Codes.NewVersionRequired, "New version required").ToJsonString(), "application/json");
                if (!string.IsNullOrEmpty(token))
                {
                    call.User = store.UserByToken(token);
                    // a stale token still reaches the open endpoints (e.g. verifying the password to get a new one)
                    if (call.User == null && !open) return Results.StatusCode(401);
                }
                else if (!open) return Results.StatusCode(401);
                object result;
                try { result = handler(call); }
                catch (ApiError e) { result = Status(e.Status, e.Message); }
                if (result is IResult r) return r;
                var json = result as JsonObject ?? new JsonObject();
                if (!json.ContainsKey("statusCode")) json["statusCode"] = Codes.Success;
                return Results.Text(json.ToJsonString(JsonOut), "application/json");
            }
        }

        private static readonly System.Text.Json.JsonSerializerOptions JsonOut = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>True when both are versions and <paramref name="version"/> is below <paramref name="than"/>.</summary>
        public static bool Older(string version, string than) =>
            Version.TryParse(version, out var v) && Version.TryParse(than, out var t) && v < t;

        /// <summary>A body carrying one of the statuses BaseResponse.GetStatus maps.</summary>
        public static JsonObject Status(int statusCode, string message = null) =>
            new JsonObject { ["statusCode"] = statusCode, ["statusMessage"] = message };
    }

    /// <summary>The numbers sent in "statusCode" (the app's Rest.Responses.Status enum).</summary>
    public static class Codes
    {
        public const int Success = 0, InvalidToken = 1, WrongCredentials = 2, Error = 3, NewVersionRequired = 4,
            InvalidVersionFormat = 5, AccountLocked = 6, NotActivated = 7, PasswordExpired = 8, RequestedNewPassword = 9, ServerUnavailable = 10;
    }

    public sealed class ApiError : Exception
    {
        public int Status { get; }
        public ApiError(string message, int status = Codes.Error) : base(message) { Status = status; }
    }
}
