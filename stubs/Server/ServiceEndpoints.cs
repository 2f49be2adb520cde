// Stands in for the game's web services: partner, support, reward portal, kids club, offer, resource and comic hosts.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServerStandIn
{
    static class ServiceEndpoints
    {
        public static void Map(WebApplication app, ServerData data)
        {
            // --- partner (004 DalmeniaBackend.cs): a found email is remembered for the caller's user/info ---
            app.MapPut("/dalmenia-sender.example/email/check", async (HttpRequest req) =>
            {
                // FirstString takes the first string value found anywhere in the body, so the
                // wrapping around the email does not matter; a body with no string gives null.
                var email = FirstString(await Web.ReadJson(req));
                return data.CheckDalmenia(CallerKey(req, data), email) ? Web.Json(new JsonObject { ["email"] = email }) : Web.Error(404, "no such member");
            });
            app.MapGet("/dalmenia-sender.example/user/info", (HttpRequest req) =>
            {
                var profile = data.DalmeniaProfile(CallerKey(req, data));
                return profile == null ? Web.Error(404, "no member was checked") : Web.Json(profile);
            });
            // The stand-in's own way to make a partner member (a form of email, name, birthday, gender, country, zip).
            app.MapPost("/dalmenia-sender.example/members", async (HttpRequest req) =>
            {
                var form = req.HasFormContentType ? await req.ReadFormAsync() : FormCollection.Empty;
                var fields = new[] { "email", "name", "birthday", "gender", "country", "zip" }.Select(f => form[f].ToString()).ToArray();
                if (fields.Any(string.IsNullOrEmpty) || !fields[0].Contains('@') || !int.TryParse(fields[3], out var gender))
                    return Web.Error(400, "email, name, birthday, gender (a number), country and zip are required");
                data.AddDalmeniaMember(fields[0], fields[1], fields[2], gender, fields[4], fields[5]);
                return Web.Json(new JsonObject { ["email"] = fields[0] }, 201);
            });

            // --- support tickets (004 ZenDesk/*): Basic auth is the requester's email in base64, 201 when kept ---
            foreach (var host in new[] { "midavel.zendesk.com", "helpdesk.example" })
                app.MapPost("/" + host + "/api/v2/requests.json", async (HttpRequest req) =>
                {
                    var request = (await Web.ReadJson(req))?["request"] as JsonObject;
                    var requester = request?["requester"] as JsonObject;
                    var email = Web.Str(requester, "email");
                    var body = Web.Str(request?["comment"] as JsonObject, "body");
                    if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(body)) return Web.Error(422, "requester email and comment body are required");
                    if (req.Headers.Authorization.ToString() != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(email)))
                        return Web.Error(401, "not authorized for this requester");
                    var ticket = data.AddTicket(new SupportTicket { Host = host, Subject = Web.Str(request, "subject"), Body = body, Name = Web.Str(requester, "name"), Email = email });
                    return Web.Json(new JsonObject
                    {
                        ["request"] = new JsonObject { ["id"] = data.TicketCount, ["status"] = "new", ["subject"] = ticket.Subject, ["description"] = ticket.Body }
                    }, 201);
                });

            // --- reward portal (004 PVSettings.cs) ---
            app.MapPut("/rewards.reward-portal.example/codes/check", async (HttpRequest req) =>
            {
                if (req.Headers.ContainsKey("Authorization") && Web.Caller(req, data) == null) return Web.Error(401, "token is not valid");
                var code = Web.Str(await Web.ReadJson(req), "code");
                return data.IsPromoCode(code) ? Web.Json(new JsonObject { ["code"] = code, ["valid"] = true }) : Web.Error(404, "unknown code");
            });
            app.MapGet("/shops.reward-portal.example/vouchers/unclassified", (HttpRequest req) =>
            {
                var q = req.Query;
                var list = Vouchers.Where(v => (string.IsNullOrEmpty(q["status"]) || (string)v["status"] == q["status"])
                                            && (string.IsNullOrEmpty(q["partner"]) || v["partner_id"].ToJsonString() == q["partner"])
                                            && (string.IsNullOrEmpty(q["shop"]) || ((JsonArray)v["vouchershops"]).Any(s => s.ToJsonString() == q["shop"])));
                if (q["sort"] == "random") list = list.OrderBy(_ => RandomNumberGenerator.GetInt32(int.MaxValue));
                return Web.Json(new JsonArray(list.Select(v => v.DeepClone()).ToArray()));
            });
            app.MapGet("/shops.reward-portal.example/images/{file}", (string file) =>
                Vouchers.Any(v => (string)v["logo_url"] == "https://shops.reward-portal.example/images/" + file) ? Results.Bytes(ServerData.BlankPng, "image/png") : Web.Error(404, "no such image"));
            // The account, voucher and voucher-shop pages carry the user's token in the URL: a page for a valid one, else a sign-in refusal.
            app.MapGet("/auth.reward-portal.example/{**page}", (HttpRequest req, string page) =>
            {
                var token = req.Query["token"].ToString();
                if (token.Length == 0) return Page(200, "Midavel: " + page);
                var user = data.CheckToken(token);
                return user == null ? Page(401, "Please sign in.") : Page(200, "Midavel: " + page + " for user " + user.Id);
            });

            // --- kids club (002 ChildrensClubArea.cs): the request is signed with the code's placeholder key, taken as it is ---
            app.MapPost("/api.retailer.example/v2/newsletters/is-subscribed/kidsclub", async (HttpRequest req) =>
            {
                if (!req.Headers.Authorization.ToString().StartsWith("jwt ")) return Web.Error(401, "missing jwt");
                var email = Web.Str(await Web.ReadJson(req), "email");
                if (string.IsNullOrEmpty(email)) return Web.Error(400, "email is missing");
                return Web.Json(new JsonObject { ["isSubscribed"] = data.IsKidsClubMember(email) });
            });
            app.MapGet("/www.retailer.example/kids-club/signup", () => Page(200,
                "<form id=\"gigya-subscribe-with-email-form\" method=\"post\"><input name=\"profile.email\" type=\"email\"><button>Tilmeld</button></form>"));
            app.MapPost("/www.retailer.example/kids-club/signup", async (HttpRequest req) =>
            {
                var email = req.HasFormContentType ? (await req.ReadFormAsync())["profile.email"].ToString() : "";
                if (!email.Contains('@')) return Page(400, "Skriv en gyldig e-mail.");
                data.AddKidsClubMember(email);
                return Page(200, "Velkommen i børneklubben, " + WebUtility.HtmlEncode(email));
            });

            // --- monthly offer (002 ParentAreaPopup.cs): files by id ---
            app.MapGet("/drive.google.com/uc", (HttpRequest req) =>
            {
                var bytes = data.DriveFile(req.Query["id"]);
                if (bytes == null) return Web.Error(404, "no such file");
                return Results.Bytes(bytes, bytes.AsSpan().StartsWith(ServerData.BlankPng.AsSpan(0, 8)) ? "image/png" : "text/plain; charset=utf-16");
            });

            // --- resources (004 PVResourceData.GetServerUrl): {base}/{ver}/{name}.json from the data folder ---
            app.MapGet("/backend.example/{version}/{file}", (string version, string file) =>
            {
                if (!file.EndsWith(".json") || version.Contains("..") || file.Contains("..")) return Web.Error(404, "no such resource");
                var path = Path.Combine(data.DataPath, version, file);
                return File.Exists(path) ? Results.Bytes(File.ReadAllBytes(path), "application/json") : Web.Error(404, "no such resource");
            });

            // --- comic sheet (002 ComicConstants.cs) as CSV, and the comics' video and cover files ---
            app.MapGet("/docs.google.com/spreadsheets/d/{id}/export", (HttpRequest req, string id) =>
            {
                if (id != ServerData.ComicSheetId) return Web.Error(404, "no such sheet");
                // Only CSV is served here, while a Google Sheets export also answers other formats
                // such as xlsx or pdf.
                if (req.Query["format"] != "csv") return Web.Error(400, "only format=csv is served");
                return Results.Text(ComicSheet(data), "text/csv", Encoding.UTF8);
            });
            app.MapGet("/" + ServerData.ComicHost + "/{file}", (string file) =>
            {
                if (!data.Comics.Any(c => c[1] == file || c[2] == file)) return Web.Error(404, "no such comic file");
                return file.EndsWith(".mp4") ? Results.Bytes(ServerData.BlankMp4, "video/mp4") : Results.Bytes(ServerData.BlankPng, "image/png");
            });
        }

        static IResult Page(int status, string body)
            => Results.Content("<!DOCTYPE html><html><body>" + body + "</body></html>", "text/html", Encoding.UTF8, status);

        /// <summary>Partner calls are told apart by the caller's token (anonymous callers share one slot).</summary>
        static string CallerKey(HttpRequest req, ServerData data) => Web.Caller(req, data)?.Id.ToString() ?? "";

        /// <summary>The contact's email: the first string anywhere in the body (DalmeniaBackend wraps it in a Contact).</summary>
        static string FirstString(JsonNode node)
        {
            if (node is JsonValue v) return v.TryGetValue(out string s) ? s : null;
            var children = node is JsonObject o ? o.Select(p => p.Value) : node is JsonArray a ? a : Enumerable.Empty<JsonNode>();
            return children.Select(FirstString).FirstOrDefault(s => s != null);
        }

        /// <summary>
        /// Rows 0-1 are headers and column 0 labels (ComicBookcase skips them); each further column is one comic whose
        /// URLs follow in its rows, the video before the cover.
        /// </summary>
        static string ComicSheet(ServerData data)
        {
            var rows = new[]
            {
                new[] { "" }.Concat(data.Comics.Select((c, i) => "Comic " + (i + 1))),
                new[] { "Title" }.Concat(data.Comics.Select(c => c[0])),
                new[] { "Video" }.Concat(data.Comics.Select(c => "https://" + ServerData.ComicHost + "/" + c[1])),
                new[] { "Cover" }.Concat(data.Comics.Select(c => "https://" + ServerData.ComicHost + "/" + c[2])),
            };
            return string.Join("\n", rows.Select(r => string.Join(",", r.Select(Csv)))) + "\n";
        }

        static string Csv(string cell) => cell.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? cell : "\"" + cell.Replace("\"", "\"\"") + "\"";

        /// <summary>The reward portal's vouchers, in the fields that 002 VoucherAdService.cs reads.</summary>
        static readonly JsonObject[] Vouchers = new (string name, int price, int partner, int shop, string status)[]
        {
            ("Biograftur for to", 500, 4, 1, "active"),
            ("Is i frikvarteret", 150, 4, 1, "active"),
            ("Legetøj til 100 kr.", 1000, 4, 1, "active"),
            ("Bog efter eget valg", 300, 4, 1, "active"),
            ("Svømmehal", 250, 4, 1, "expired"),
            ("Kaffe", 100, 2, 1, "active"),
        }.Select((v, i) => new JsonObject
        {
            ["id"] = i + 1, ["name"] = v.name, ["partner_id"] = v.partner, ["vouchershops"] = new JsonArray(v.shop), ["status"] = v.status,
            ["price"] = v.price, ["type"] = "voucher", ["vouchercodes_type"] = "generated", ["category"] = "family",
            ["num_of_winners"] = 0, ["limit_per_user"] = 1, ["vouchers_limit"] = 100, ["show_left"] = false, ["vouchers_left"] = 100,
            ["start_date"] = "2024-01-01", ["end_date"] = "2030-12-31", ["expiry_date"] = "2030-12-31", ["created_at"] = "2024-01-01",
            ["timezone"] = "Europe/Copenhagen", ["logo_url"] = "https://shops.reward-portal.example/images/voucher" + (i + 1) + ".png",
            ["header_images"] = new JsonArray(), ["additional_assets"] = new JsonArray(), ["additional_images"] = new JsonArray(),
            ["details"] = new JsonArray(new JsonObject { ["id"] = i + 1, ["language"] = "da", ["title"] = v.name, ["description"] = v.name }),
        }).ToArray();
    }
}
