// Stand-in for the company's backend, written from the app's calls: the wire helpers. Error bodies
// are the app's APIResponseModel; header names, the friendly-error keyword and the list separator
// are the values the app's constants hold (StringLiterals and the classes listed in README.md).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace NORROVIO.Server;

/// <summary>Thrown by a handler to answer at once with the given result.</summary>
public sealed class ApiError(IResult result) : Exception
{
    public IResult Result { get; } = result;
}

public static class Api
{
    public const string FriendlyKeyword = "friendly-error";
    public const string HSession = "X-Session-Token", HRef = "X-Account-Ref", HClientUser = "X-Client-User-Id", HCustomer = "X-Customer-Id", HEmail = "X-Email";
    public const string Separator = ",";
    static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

    public static IResult Json(object? o, int status = 200) => Results.Json(o, BackendServer.Json, statusCode: status);

    /// <summary>An APIResponseModel answer. Friendly ones carry the keyword in statusMessage.</summary>
    public static IResult Err(int status, string requestStatus, string display, string? error = null, bool friendly = true, string? statusMessage = null) =>
        Json(new
        {
            message = display,
            errorMessage = error ?? display,
            displayMessage = display,
            statusMessage = (friendly ? FriendlyKeyword + ": " : "") + (statusMessage ?? display),
            RequestStatus = requestStatus,
        }, status);

    public static ApiError Fail(int status, string requestStatus, string display, string? error = null, string? statusMessage = null) =>
        new(Err(status, requestStatus, display, error, true, statusMessage));

    public static ApiError BadInput(string what) => Fail(400, "INVALID_INPUT", what, statusMessage: "Invalid/missing input data.");

    public static string Iso(DateTime d) => d.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    public static string Money(decimal d) => "£" + d.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>The JSON body (property names matched without case), null when empty; malformed JSON answers 400.</summary>
    public static async Task<JsonNode?> Body(HttpRequest r)
    {
        var text = await new StreamReader(r.Body).ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return null;
        try { return JsonNode.Parse(text, NodeOptions); }
        catch (JsonException) { throw BadInput("The request body is not valid JSON"); }
    }

    public static string? Str(JsonNode? v) => v switch
    {
        null => null,
        JsonValue j when j.GetValueKind() == JsonValueKind.String => j.GetValue<string>(),
        JsonValue j when j.GetValueKind() == JsonValueKind.Null => null,
        _ => v.ToJsonString(),
    };

    public static string? S(this JsonNode? n, string key) => n is JsonObject o && o.TryGetPropertyValue(key, out var v) ? Str(v) : null;

    public static decimal? Dec(string? s) =>
        decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;

    public static double? Dbl(string? s) =>
        double.TryParse(s?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && double.IsFinite(d) ? d : null;

    public static bool Bool(string? s) => s != null && (s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || s.Trim() is "1" || s.Trim().Equals("yes", StringComparison.OrdinalIgnoreCase));

    static readonly string[] DateFormats = { "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyyMMddHHmmss" };

    /// <summary>A date the app sent, as UTC (a date without a zone is taken as UTC).</summary>
    public static DateTime? Date(string? s)
    {
        if (string.IsNullOrWhiteSpace(s)) return null;
        const DateTimeStyles utc = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
        if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, utc, out var d)) return d;
        return DateTime.TryParse(s, CultureInfo.InvariantCulture, utc, out d) ? d : null;
    }

    public static string? Q(this HttpRequest r, string key) => r.Query.TryGetValue(key, out var v) ? v.ToString() : null;
    public static string? H(this HttpRequest r, string key) => r.Headers.TryGetValue(key, out var v) && v.ToString().Length > 0 ? v.ToString() : null;
}
