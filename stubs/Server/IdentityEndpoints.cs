// Stands in for the game's web services: the identity hosts that 004 IdentityBackend.cs calls (route = /host/path).
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServerStandIn
{
    static class IdentityEndpoints
    {
        const string Device = "/device-auth.midavel.example", Facebook = "/facebook-auth.midavel.example";
        const string Email = "/email-auth.midavel.example", Users = "/users.midavel.example", Permissions = "/permissions.midavel.example";

        public static void Map(WebApplication app, ServerData data)
        {
            // Same device id, same anonymous user; each login hands out a fresh token.
            app.MapPost(Device + "/login", async (HttpRequest req) =>
            {
                var deviceId = Web.Str(await Web.ReadJson(req), "device_id");
                if (string.IsNullOrEmpty(deviceId)) return Web.Error(400, "device_id is missing");
                return Web.Token(data.MakeToken(data.DeviceUser(deviceId)));
            });

            app.MapGet(Facebook + "/login", (HttpRequest req) =>
            {
                var user = data.FacebookUser(req.Query["facebook_token"]);
                return user == null ? Web.Error(401, "facebook token is not valid") : Web.Token(data.MakeToken(user));
            });

            // The profile picture that the Facebook stand-in (stubs/Engine/Facebook.Unity) names: a blank one.
            app.MapGet("/graph.facebook.example/{id}/picture", (string id) => Results.Bytes(ServerData.BlankPng, "image/png"));

            app.MapPost(Email + "/register", async (HttpRequest req) =>
            {
                var body = await Web.ReadJson(req);
                string email = Web.Str(body, "email"), password = Web.Str(body, "password");
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Web.Error(400, "email and password are required");
                var user = data.Register(email, password);
                return user == null ? Web.Error(409, "a user with this email already exists") : Web.Token(data.MakeToken(user));
            });

            // IdentityBackend.LoginCo tells a wrong password by status 500 and this text.
            app.MapPost(Email + "/login", async (HttpRequest req) =>
            {
                var body = await Web.ReadJson(req);
                var user = data.FindByEmail(Web.Str(body, "email"));
                if (user == null) return Web.Error(404, "user not found");
                if (user.Password == null || user.Password != Web.Str(body, "password")) return Web.Error(500, "password is not correct");
                return Web.Token(data.MakeToken(user));
            });

            app.MapPost(Email + "/token/refresh", (HttpRequest req) =>
            {
                var user = Web.Caller(req, data);
                return user == null ? Web.Error(401, "token is not valid") : Web.Token(data.MakeToken(user));
            });

            app.MapPut(Email + "/password/recovery", async (HttpRequest req) =>
            {
                var user = data.FindByEmail(Web.Str(await Web.ReadJson(req), "email"));
                if (user == null) return Web.Error(404, "user not found");
                data.MakeRecoveryCode(user.Email);
                return Web.Json(new JsonObject { ["sent"] = true });
            });

            // A right code signs the user in: the game then sets the new password with this token (users/{id}).
            app.MapPut(Email + "/password/recovery/confirm", async (HttpRequest req) =>
            {
                var body = await Web.ReadJson(req);
                var user = data.FindByEmail(Web.Str(body, "email"));
                if (user == null || !data.UseRecoveryCode(user.Email, Web.Str(body, "authorization_code")))
                    return Web.Error(401, "authorization code is not correct");
                return Web.Token(data.MakeToken(user));
            });

            app.MapPut(Users + "/email", async (HttpRequest req) =>
            {
                var email = Web.Str(await Web.ReadJson(req), "email");
                if (string.IsNullOrEmpty(email)) return Web.Error(400, "email is missing");
                return data.FindByEmail(email) != null ? Web.Error(409, "email is taken") : Web.Json(new JsonObject { ["email"] = email });
            });

            app.MapGet(Users + "/users/{id}", (HttpRequest req, string id) =>
            {
                var user = Web.Owner(req, data, id, out var refused);
                return user == null ? refused : Web.Json(data.ReadProfile(user));
            });

            // A "password" key changes the password; the other keys are the profile's (a null removes one).
            app.MapPut(Users + "/users/{id}", async (HttpRequest req, string id) =>
            {
                var user = Web.Owner(req, data, id, out var refused);
                if (user == null) return refused;
                var body = await Web.ReadJson(req);
                if (body == null) return Web.Error(400, "body is not a JSON object");
                if (body.ContainsKey("password"))
                {
                    var password = Web.Str(body, "password");
                    if (string.IsNullOrEmpty(password)) return Web.Error(400, "password is empty");
                    data.SetPassword(user, password);
                    body.Remove("password");
                }
                data.UpdateProfile(user, body);
                return Web.Json(data.ReadProfile(user));
            });

            app.MapGet(Permissions + "/consents/packages", (HttpRequest req) =>
            {
                var user = Web.Owner(req, data, req.Query["user"], out var refused);
                return user == null ? refused : Web.Json(data.ReadConsents(user));
            });

            app.MapPut(Permissions + "/consents/packages", async (HttpRequest req) =>
            {
                var user = Web.Owner(req, data, req.Query["user"], out var refused);
                if (user == null) return refused;
                var body = await Web.ReadJson(req);
                if (body == null || !int.TryParse(Web.Str(body, "legal_package_id"), out var package)) return Web.Error(400, "legal_package_id is missing");
                var consent = new JsonObject
                {
                    ["application_id"] = int.TryParse(Web.Str(body, "application_id"), out var appId) ? appId : 0,
                    ["legal_package_id"] = package,
                    ["terms_conditions"] = int.TryParse(Web.Str(body, "terms_conditions"), out var terms) ? terms : 0,
                    ["consent_form"] = int.TryParse(Web.Str(body, "consent_form"), out var form) ? form : 0,
                };
                data.SetConsent(user, package, consent);
                return Web.Json(consent.DeepClone());
            });
        }
    }

    /// <summary>Reading requests and writing replies the way the game's callers expect them.</summary>
    static class Web
    {
        public static async Task<JsonObject> ReadJson(HttpRequest req)
        {
            var text = await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync();
            try { return JsonNode.Parse(text) as JsonObject; }
            catch (JsonException) { return null; }
        }

        /// <summary>A value as text, whether it came as a JSON string or a number; null when missing.</summary>
        public static string Str(JsonObject obj, string key)
        {
            var node = obj?[key];
            if (node == null) return null;
            return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString();
        }

        public static IResult Json(JsonNode node, int status = 200) => Results.Content(node.ToJsonString(), "application/json", Encoding.UTF8, status);

        /// <summary>Errors carry their status in the body too: the kids club caller reads "statusCode" from it.</summary>
        public static IResult Error(int status, string message) => Json(new JsonObject { ["statusCode"] = status, ["error"] = message }, status);

        /// <summary>The token alone is the body: IdentityBackend hands the reply text to UserToken.Create.</summary>
        public static IResult Token(string token) => Results.Text(token, "text/plain", Encoding.UTF8);

        /// <summary>The user of a valid "Authorization: Bearer" token, or null.</summary>
        public static User Caller(HttpRequest req, ServerData data)
        {
            var auth = req.Headers.Authorization.ToString();
            return auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? data.CheckToken(auth.Substring(7).Trim()) : null;
        }

        /// <summary>The caller when the token is valid and its user is the one named; else null and the refusal.</summary>
        public static User Owner(HttpRequest req, ServerData data, string id, out IResult refused)
        {
            var user = Caller(req, data);
            refused = user == null ? Error(401, "token is not valid")
                : user.Id.ToString() != id ? Error(403, "token is for another user") : null;
            return refused == null ? user : null;
        }
    }
}
