// Stand-in for the services the program talks to, which cannot be reached here: the AlriVan API,
// the RSP portal, the SureCritic, Google and Yelp review pages, and ShopBoss. One minimal-API
// program serves them all on one port from its data file, filtered by what each request asks.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace ServicesStandIn;

public static class Services
{
    private const int PageSize = 2;

    public static WebApplication Build(string dataFile, string url)
    {
        var data = JsonNode.Parse(File.ReadAllText(dataFile))!;
        var tokens = new HashSet<string>();
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var app = builder.Build();

        // AlriVan API: every call needs the basic credentials that the program's web client sends.
        var alrivan = app.MapGroup("/alrivan/api").AddEndpointFilter(async (context, next) =>
            context.HttpContext.Request.Headers.Authorization.ToString().StartsWith("Basic ")
                ? await next(context) : Results.Unauthorized());
        alrivan.MapGet("/ScrapeUrlParameters", (string socialMediaType) =>
            Json(new JsonArray(Where(data["alrivan"]!["scrapeParameters"], x => Same(x["socialMediaType"], socialMediaType)).Select(x => x.DeepClone()).ToArray())));
        alrivan.MapGet("/Proxy", () => Json(data["alrivan"]!["proxy"]));
        alrivan.MapGet("/AccountDetails", (string bigId) =>
            Json(Where(data["alrivan"]!["accounts"], x => Same(x["bigId"], bigId)).FirstOrDefault()));
        alrivan.MapGet("/RspSettings", () => Json(data["alrivan"]!["rspSettings"]));

        // RSP portal: a login hands out a CSRF token that the VIN decoder asks for.
        app.MapPost("/rsp/api/login", (HttpContext context, Login login) =>
        {
            var user = Where(data["rsp"]!["users"], x => Same(x["username"], login.Username) && (string)x["password"]! == login.Password).FirstOrDefault();
            if (user == null)
            {
                return Results.Json(new { Message = "Invalid username or password", Code = "INVALID_LOGIN" }, statusCode: 401);
            }
            var token = Guid.NewGuid().ToString("N");
            lock (tokens) tokens.Add(token);
            context.Response.Headers["CSRF-Token"] = token;
            return Json(new JsonObject { ["_id"] = (string)user["id"]!, ["Username"] = (string)user["username"]!, ["Role"] = (string)user["role"]!, ["ClubCode"] = (string)user["clubCode"]! });
        });
        app.MapGet("/rsp/api/vin/{vin}", (HttpContext context, string vin) =>
        {
            lock (tokens)
            {
                if (!tokens.Contains(context.Request.Headers["CSRF-Token"].ToString())) return Results.StatusCode(403);
            }
            var vehicle = DecodeVin(data["rsp"]!, vin.ToUpperInvariant());
            return vehicle == null ? Results.NotFound(new { Message = "Unable to decode VIN" }) : Json(vehicle);
        });

        // SureCritic: {shop}.js answers with the script that fills the page's review blocks.
        app.MapGet("/surecritic/{shop}.js", (HttpContext context, string shop, int? page) =>
        {
            var reviews = data["sureCritic"]![shop]?.AsArray();
            if (reviews == null) return Results.NotFound();
            var number = page ?? 1;
            var pages = Math.Max(1, (reviews.Count + PageSize - 1) / PageSize);
            var rows = new StringBuilder();
            foreach (var review in reviews.Skip((number - 1) * PageSize).Take(PageSize))
            {
                rows.Append($"<div class='review-row'><div class='reviewer'><span>{Text(review!["name"])}</span></div>")
                    .Append($"<div class='reviewer-location'>{Text(review["location"])}</div><div class='review-date'>{Text(review["date"])}</div>")
                    .Append($"<div class='row'><span>{Text(review["comment"])}</span></div>")
                    .Append($"<div class='star-rating-lg'><span><img title='{Text(review["rating"])}/5'></span></div></div>");
            }
            var next = number < pages ? $"<a class='next_page' href='/surecritic/{shop}.js?page={number + 1}&amp;sort='>Next</a>" : string.Empty;
            var script = $"$('#brp-reviews-title').html(\"<div><div>Reviews</div><div><div>Rating</div><div>{reviews.Count} Reviews</div></div></div>\");\n" +
                         $"$('#reviews-pagination').html(\"<div class='pageInfo'>Page {number} of {pages}</div>{next}\");\n" +
                         $"$('.reviews-container').html(\"{rows}\");\n";
            return Results.Text(script, "text/javascript");
        });

        // Google: the review dialog of one place, paged by next_page_token.
        app.MapGet("/async/reviewDialog", ([Microsoft.AspNetCore.Mvc.FromQuery(Name = "async")] string request) =>
        {
            var options = request.Split(',').Select(x => x.Split(':', 2)).Where(x => x.Length == 2).ToDictionary(x => x[0], x => x[1]);
            var place = data["google"]![options["feature_id"].Split("0x").Last()];
            if (place == null) return Results.Text("<div>No reviews</div>", "text/html");
            var reviews = place["reviews"]!.AsArray();
            var start = options.TryGetValue("next_page_token", out var token) ? int.Parse(token.TrimStart('p')) : int.Parse(options["start_index"]);
            var html = new StringBuilder($")]}}'\n<div id='reviewSort'><span class='review-count'>{reviews.Count} reviews</span><span class='rating'>{Text(place["rating"])}</span>");
            foreach (var review in reviews.Skip(start).Take(PageSize))
            {
                html.Append($"<div class='review'><div class='author'><a>{Text(review!["author"])}</a></div><div class='date'><span>{Text(review["date"])}</span></div>")
                    .Append($"<div class='stars'><span aria-label='Rated {Text(review["rating"])}.0 out of 5'></span></div><div class='text'><span>{Text(review["text"])}</span></div></div>");
            }
            if (start + PageSize < reviews.Count) html.Append($"<div data-next-page-token='p{start + PageSize}'></div>");
            return Results.Text(html.Append("</div>").ToString(), "text/html");
        });

        // Yelp: the business page names its id; the review feed pages its reviews newest first.
        app.MapGet("/biz/{slug}", (string slug) =>
        {
            var business = data["yelp"]![slug];
            return business == null ? Results.NotFound() : Results.Text($"<html><script>{{\"businessId\":\"{business["id"]}\"}}</script></html>", "text/html");
        });
        app.MapGet("/biz/{id}/review_feed", (string id, int start) =>
        {
            var business = data["yelp"]!.AsObject().Select(x => x.Value).FirstOrDefault(x => (string)x!["id"]! == id);
            if (business == null) return Results.NotFound();
            var reviews = business["reviews"]!.AsArray();
            return Json(new JsonObject
            {
                ["pagination"] = new JsonObject { ["resultsPerPage"] = PageSize, ["startResult"] = start, ["totalResults"] = reviews.Count },
                ["reviews"] = new JsonArray(reviews.Skip(start).Take(PageSize).Select(x => (JsonNode)new JsonObject
                {
                    ["user"] = new JsonObject { ["altText"] = x!["name"]!.DeepClone(), ["displayLocation"] = x["location"]!.DeepClone() },
                    ["comment"] = new JsonObject { ["text"] = x["comment"]!.DeepClone(), ["language"] = "en" },
                    ["localizedDate"] = x["date"]!.DeepClone(),
                    ["rating"] = x["rating"]!.DeepClone()
                }).ToArray())
            });
        });

        // ShopBoss: the invoices of one shop in a date range, as XML.
        app.MapGet("/sbp/api/invoices/", (string shopId, string key, DateTime startDate, DateTime endDate) =>
        {
            var shop = Where(data["shopBoss"], x => (string)x["shopId"]! == shopId && (string)x["key"]! == key).FirstOrDefault();
            if (shop == null) return Results.Unauthorized();
            var invoices = shop["invoices"]!.AsArray().Where(x => DateTime.Parse((string)x!["date"]!) is var date && date >= startDate && date <= endDate).ToList();
            if (invoices.Count == 0) return Results.Text("NO INVOICES FOUND FOR REQUESTED DATE");
            var xml = new StringBuilder("<invoices>");
            foreach (var invoice in invoices)
            {
                xml.Append("<invoice>");
                foreach (var (name, value) in invoice!.AsObject()) xml.Append($"<{name}>{WebUtility.HtmlEncode((string)value!)}</{name}>");
                xml.Append("</invoice>");
            }
            return Results.Text(xml.Append("</invoices>").ToString(), "application/xml");
        });

        return app;
    }

    /// <summary>
    /// Model year from the 10th character, make from the WMI (the first three), model and trim
    /// from the pattern of the first eight; null for a VIN that cannot be decoded.
    /// </summary>
    private static JsonObject DecodeVin(JsonNode rsp, string vin)
    {
        const string yearCodes = "ABCDEFGHJKLMNPRSTVWXY123456789";
        if (vin.Length != 17 || vin.IndexOfAny(new[] { 'I', 'O', 'Q' }) >= 0) return null;
        var code = yearCodes.IndexOf(vin[9]);
        var make = rsp["wmi"]![vin[..3]];
        var pattern = rsp["patterns"]![vin[..8]];
        if (code < 0 || make == null || pattern == null) return null;
        var year = 1980 + code + (char.IsLetter(vin[6]) ? 30 : 0);
        return new JsonObject
        {
            ["Vin"] = vin, ["Year"] = year.ToString(), ["Make"] = make.DeepClone(), ["Model"] = pattern["model"]!.DeepClone(),
            ["Trim"] = pattern["trim"]!.DeepClone(), ["VehicleType"] = "Passenger Car",
            ["Text"] = $"{year} {make} {pattern["model"]} {pattern["trim"]}"
        };
    }

    private static IEnumerable<JsonNode> Where(JsonNode array, Func<JsonNode, bool> predicate) =>
        array!.AsArray().Where(x => predicate(x!))!;

    private static bool Same(JsonNode value, string text) => string.Equals((string)value!, text, StringComparison.OrdinalIgnoreCase);

    // Text goes into HTML inside a script's double-quoted string: & < > and " are encoded.
    private static string Text(JsonNode value) => WebUtility.HtmlEncode(value?.ToString()).Replace("&#39;", "'");

    private static IResult Json(JsonNode node) => Results.Text(node?.ToJsonString() ?? "null", "application/json");

    public record Login(string Username, string Password);
}
