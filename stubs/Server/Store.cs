// Stand-in for the company's backend, written from the app's calls: the store. Car parks, places,
// savers and two demo accounts come from carparks.json; accounts, sessions, resets, vehicles, cards,
// savers and parking transactions live in memory and, when a data folder is given, in
// <data>/state.json so that a restarted server keeps them. Tariff bands are read from the
// "dur:rate|dur:rate" strings the app shows.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace NORROVIO.Server;

public sealed class Vehicle
{
    public string vrm { get; set; } = "";
    public string? friendlyName { get; set; }
    public bool defaultEnabled { get; set; }
    public bool autoPayEnabled { get; set; }
    public string? vehicleType { get; set; }
    public string? vrmId { get; set; }
    public bool showBorder { get; set; }
}

public sealed class Address
{
    public bool sendNotification { get; set; }
    public string? addressType { get; set; }
    public string? houseName { get; set; }
    public string? houseNumber { get; set; }
    public string? street { get; set; }
    public string? townCity { get; set; }
    public string? district { get; set; }
    public string? state { get; set; }
    public string? county { get; set; }
    public string? postCode { get; set; }
    public string? country { get; set; }
    public bool isDefault { get; set; }
}

public sealed class Card
{
    public string? AssociatedName { get; set; }
    public string? BillingHouseName { get; set; }
    public string? BillingHouseFlatNumber { get; set; }
    public string? BillingStreet { get; set; }
    public string? BillingDistrict { get; set; }
    public string? BillingTownCity { get; set; }
    public string? BillingCounty { get; set; }
    public string? BillingPostcode { get; set; }
    public string? BillingCountry { get; set; }
    public string CardNumber { get; set; } = "";
    public string? CardType { get; set; }
    public string ExpiryDate { get; set; } = "";
    public bool IsDefault { get; set; }
    public string? IssueCode { get; set; }
    public string PaymentDetailId { get; set; } = "";
    /// <summary>Server-side only: a card added with a number ending in 0002 declines every payment.</summary>
    public bool Declines { get; set; }

    public bool Expired(DateTime now) =>
        !DateTime.TryParseExact("01/" + ExpiryDate, "dd/MM/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
        || d.AddMonths(1) <= now;
}

public sealed class AppliedSaver
{
    public string Id { get; set; } = "";
    public string CustomerSaverId { get; set; } = "";
    public string Code { get; set; } = "";
    public DateTime Added { get; set; }
    public DateTime EntitlementEnd { get; set; }
}

public sealed class Customer
{
    public int AccountId { get; set; }
    public string AccountReference { get; set; } = "";
    public string CustomerId { get; set; } = "";
    public string ClientUserId { get; set; } = "";
    public string CompanyId { get; set; } = "NORROVIO";
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string? Salutation { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? MobileNumber { get; set; }
    public string? DateOfBirth { get; set; }
    public string? Gender { get; set; }
    public bool MarketingAllowed { get; set; }
    public bool IsGuest { get; set; }
    public string Status { get; set; } = Store.Verified;
    public DateTime Created { get; set; } = DateTime.UtcNow;
    public DateTime? QrOrdered { get; set; }
    public List<Address> Addresses { get; set; } = new();
    public Dictionary<string, string> CustomParameters { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    public List<Vehicle> Vehicles { get; set; } = new();
    public List<Card> Cards { get; set; } = new();
    public List<AppliedSaver> Savers { get; set; } = new();
}

public sealed class Txn
{
    public string TransactionId { get; set; } = "";
    public string ParkingSessionId { get; set; } = "";
    public string? ParentTransactionId { get; set; }
    public string? CompanyTransactionId { get; set; }
    public string CustomerId { get; set; } = "";
    public string CarParkCode { get; set; } = "";
    public string VRM { get; set; } = "";
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public decimal Amount { get; set; }
    public decimal InitialAmount { get; set; }
    public decimal Discount { get; set; }
    public bool Failed { get; set; }
    public string PaymentType { get; set; } = "Card";
    public string? QuoteId { get; set; }
    public string Currency { get; set; } = "GBP";
    public DateTime Created { get; set; }
}

public sealed record SessionRec(string CustomerId, DateTime Created);
public sealed record ResetRec(string CustomerId, DateTime Created, bool Used);
public sealed record Quote(string Id, string CarParkCode, string? CustomerId, DateTime From, DateTime To, decimal Amount, decimal Discount, DateTime Created);

public sealed class State
{
    public int NextId { get; set; } = 100100;
    public List<Customer> Customers { get; set; } = new();
    public Dictionary<string, SessionRec> Sessions { get; set; } = new();
    public Dictionary<string, ResetRec> Resets { get; set; } = new();
    public List<Txn> Transactions { get; set; } = new();
    public Dictionary<string, int> SaverUses { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}

public sealed class SaverDef
{
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string DiscountType { get; set; } = "PERCENTAGE";
    public decimal DiscountValue { get; set; }
    public List<string> CarParks { get; set; } = new();
    public int EntitlementDays { get; set; } = 365;
    public Dictionary<string, int>? ActivationCodes { get; set; }
    public DateTime? ActivationStart { get; set; }
    public DateTime? ActivationEnd { get; set; }
    public int? MaxUses { get; set; }

    public bool AppliesTo(string carPark) => CarParks.Count == 0 || CarParks.Contains(carPark, StringComparer.OrdinalIgnoreCase);
    public decimal DiscountOn(decimal amount) => Math.Round(Math.Min(amount,
        DiscountType.Equals("AMOUNT", StringComparison.OrdinalIgnoreCase) ? DiscountValue : amount * DiscountValue / 100m), 2, MidpointRounding.AwayFromZero);
}

public sealed record Place(string Name, double Lat, double Lng, string Address);
public sealed record CarPark(JsonObject Json, string Code, string Title, double Lat, double Lng, string Tariffs, bool TariffDisabled, bool CanExtend, string Postcode, string Haystack);
public sealed record Band(string Label, TimeSpan Length, decimal Rate);

public sealed class Store
{
    public const string Verified = "Verified", Closed = "Closed";
    public static readonly TimeSpan ResetLifetime = TimeSpan.FromMinutes(30), QuoteLifetime = TimeSpan.FromMinutes(30), SessionLifetime = TimeSpan.FromDays(30);
    static readonly JsonSerializerOptions FileJson = new() { WriteIndented = true, PropertyNameCaseInsensitive = true };

    public readonly object Sync = new();
    public readonly List<CarPark> CarParks;
    public readonly List<Place> Places;
    public readonly List<SaverDef> Savers;
    public readonly Dictionary<string, Quote> Quotes = new();
    public State S;
    readonly string? file;

    public Store(string? dataDir)
    {
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "carparks.json")))!.AsObject();
        CarParks = seed["carParks"]!.AsArray().Select(n => ToCarPark(n!.AsObject())).ToList();
        Places = seed["places"].Deserialize<List<Place>>(FileJson)!;
        Savers = seed["savers"].Deserialize<List<SaverDef>>(FileJson)!;
        if (!string.IsNullOrEmpty(dataDir))
        {
            Directory.CreateDirectory(dataDir);
            file = Path.Combine(dataDir, "state.json");
        }
        if (file != null && File.Exists(file))
            S = JsonSerializer.Deserialize<State>(File.ReadAllText(file), FileJson)!;
        else
            S = new State { Customers = seed["accounts"].Deserialize<List<Customer>>(FileJson)! };
        foreach (var c in S.Customers)
            c.CustomParameters = new Dictionary<string, string>(c.CustomParameters, StringComparer.OrdinalIgnoreCase);
    }

    static CarPark ToCarPark(JsonObject o)
    {
        string T(string k) => o[k]?.GetValue<string>() ?? "";
        var postcode = (T("postcodePart1") + " " + T("postcodePart2")).Trim();
        var hay = string.Join(" ", new[] { "carParkCode", "carParkTitle", "addressLine1", "addressLine2", "addressLine3", "addressLine4", "addressLine5" }.Select(T)) + " " + postcode;
        return new CarPark(o, T("carParkCode"), T("carParkTitle"), o["latitude"]!.GetValue<double>(), o["longitude"]!.GetValue<double>(),
            T("TariffDetails"), o["tariffDisabled"]?.GetValue<bool>() ?? false, o["canExtend"]?.GetValue<bool>() ?? false, postcode, hay);
    }

    public void Save()
    {
        if (file == null) return;
        File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(S, FileJson));
        File.Move(file + ".tmp", file, true);
    }

    public static string NewId() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    public static string NormVrm(string? v) => Regex.Replace((v ?? "").Trim().ToUpperInvariant(), @"\s+", " ");
    static string Key(string v) => v.Replace(" ", "");

    // ---- customers and sessions -------------------------------------------------------------
    /// <summary>Finds a customer by any of its ids: customer id, account reference, client user id or account id.</summary>
    public Customer? Find(string? id)
    {
        if (string.IsNullOrWhiteSpace(id)) return null;
        id = id.Trim();
        return S.Customers.FirstOrDefault(c => Eq(c.CustomerId, id) || Eq(c.AccountReference, id) || Eq(c.ClientUserId, id)
            || c.AccountId.ToString(CultureInfo.InvariantCulture) == id);
    }

    public Customer? ByEmail(string? email) => string.IsNullOrWhiteSpace(email) ? null : S.Customers.FirstOrDefault(c => Eq(c.Email, email.Trim()));
    public Customer? ByToken(string? token) =>
        token != null && S.Sessions.TryGetValue(token.Trim(), out var s) && s.Created + SessionLifetime > DateTime.UtcNow ? Find(s.CustomerId) : null;
    static bool Eq(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>Puts back a customer's earlier state (JSON taken before a failed change).</summary>
    public void Restore(Customer c, string json)
    {
        var old = JsonSerializer.Deserialize<Customer>(json, FileJson)!;
        old.CustomParameters = new Dictionary<string, string>(old.CustomParameters, StringComparer.OrdinalIgnoreCase);
        S.Customers[S.Customers.IndexOf(c)] = old;
    }

    public string NewSession(Customer c)
    {
        var now = DateTime.UtcNow;
        foreach (var old in S.Sessions.Where(x => x.Value.Created + SessionLifetime < now).Select(x => x.Key).ToList()) S.Sessions.Remove(old);
        foreach (var old in S.Resets.Where(x => x.Value.Created.AddDays(1) < now).Select(x => x.Key).ToList()) S.Resets.Remove(old);
        var t = NewId();
        S.Sessions[t] = new SessionRec(c.CustomerId, now);
        return t;
    }

    public Customer NewCustomer(string email, string password, bool guest, string? clientUserId)
    {
        var n = S.NextId++;
        var c = new Customer
        {
            AccountId = n, AccountReference = "ACC" + n, CustomerId = "CUS" + n, Email = email.Trim(), Password = password, IsGuest = guest,
            ClientUserId = string.IsNullOrWhiteSpace(clientUserId) || Find(clientUserId) != null ? Guid.NewGuid().ToString() : clientUserId.Trim(),
        };
        S.Customers.Add(c);
        return c;
    }

    // ---- vehicles: the list is the truth, VRN1..VRN5 custom parameters are its slots ----------
    public static string[] VrnSlots(Customer c)
    {
        var ordered = c.Vehicles.OrderByDescending(v => v.defaultEnabled).Select(v => v.vrm).ToList();
        return Enumerable.Range(0, 5).Select(i => i < ordered.Count ? ordered[i] : "").ToArray();
    }

    /// <summary>Rebuilds the vehicle list from slot values, keeping what is known of each registration.</summary>
    public static void SetVrnSlots(Customer c, string[] slots)
    {
        var old = c.Vehicles;
        c.Vehicles = new();
        foreach (var raw in slots)
        {
            var vrm = NormVrm(raw);
            if (vrm.Length == 0 || c.Vehicles.Any(v => Key(v.vrm) == Key(vrm))) continue;
            var v = old.FirstOrDefault(o => Key(o.vrm) == Key(vrm)) ?? new Vehicle { vrm = vrm, vehicleType = "Car" };
            v.vrmId ??= "V" + (c.Vehicles.Count + 1);
            c.Vehicles.Add(v);
        }
        for (int i = 0; i < c.Vehicles.Count; i++) c.Vehicles[i].defaultEnabled = i == 0;
    }

    /// <summary>The customer (other than this one, not closed) that has this registration on AutoPay.</summary>
    public Customer? AutoPayHolder(string vrm, Customer except) =>
        S.Customers.FirstOrDefault(c => c != except && c.Status != Closed && c.Vehicles.Any(v => v.autoPayEnabled && Key(v.vrm) == Key(NormVrm(vrm))));

    // ---- savers ---------------------------------------------------------------------------------
    public SaverDef? Saver(string? code) => Savers.FirstOrDefault(s => Eq(s.Code, code?.Trim()));

    /// <summary>The app's VerifySaverResult code for this saver, activation code and customer.</summary>
    public int VerifySaver(string? code, string? activation, Customer? c, DateTime now)
    {
        var s = Saver(code);
        if (s == null) return 2;                                                   // INVALID
        if (s.ActivationStart > now) return 9;                                     // ACTIVATION_WINDOW_NOT_REACHED
        if (s.ActivationEnd < now) return 10;                                      // ACTIVATION_WINDOW_PASSED
        if (c != null && c.Savers.Any(a => Eq(a.Code, s.Code))) return 7;         // SAVER_ALREADY_REDEEMED_BY_ACCOUNT
        if (s.MaxUses is int max && S.SaverUses.GetValueOrDefault(s.Code) >= max) return 8; // NO_REMAINING_USES
        if (s.ActivationCodes is { } codes)
        {
            if (string.IsNullOrWhiteSpace(activation)) return 3;                  // REQUIRES_ACTIVATION
            var key = codes.Keys.FirstOrDefault(k => Eq(k, activation.Trim()));
            if (key == null) return 4;                                             // INVALID_ACTIVATION
            if (S.SaverUses.GetValueOrDefault(s.Code + "/" + key) >= codes[key]) return 5; // ACTIVATION_FULL
        }
        return 1;                                                                  // VALID
    }

    public AppliedSaver ApplySaver(SaverDef s, string? activation, Customer c, DateTime now)
    {
        S.SaverUses[s.Code] = S.SaverUses.GetValueOrDefault(s.Code) + 1;
        if (!string.IsNullOrWhiteSpace(activation)) S.SaverUses[s.Code + "/" + activation.Trim().ToUpperInvariant()] = S.SaverUses.GetValueOrDefault(s.Code + "/" + activation.Trim().ToUpperInvariant()) + 1;
        var end = now.AddDays(s.EntitlementDays);
        if (s.ActivationEnd < end) end = s.ActivationEnd.Value;
        var a = new AppliedSaver { Id = "SVR" + S.NextId++, CustomerSaverId = "CS" + S.NextId++, Code = s.Code, Added = now, EntitlementEnd = end };
        c.Savers.Add(a);
        return a;
    }

    // ---- car parks ------------------------------------------------------------------------------
    public CarPark? CarPark(string? code) => CarParks.FirstOrDefault(p => Eq(p.Code, code?.Trim()));

    public static double Miles(double lat1, double lng1, double lat2, double lng2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lng2 - lng1) / 2), 2);
        return 3958.8 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    /// <summary>The car park as the app reads it (CarParkModel names), with the distance filled in.</summary>
    public static JsonObject Wire(CarPark p, double distance = 0)
    {
        var o = p.Json.DeepClone().AsObject();
        o.Remove("tariffDisabled");
        o["distance"] = Math.Round(distance, 2);
        return o;
    }

    // ---- tariffs --------------------------------------------------------------------------------
    public static List<Band> Bands(string details)
    {
        var bands = new List<Band>();
        foreach (var item in details.Split('|', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = item.Split(':');
            if (parts.Length != 2) continue;
            var len = Regex.Match(parts[0], @"(\d+(?:\.\d+)?)\s*(min|hr|hour|day)", RegexOptions.IgnoreCase);
            var rate = Regex.Match(WebUtility.HtmlDecode(parts[1]).Replace(",", ""), @"\d+(?:\.\d+)?");
            if (!len.Success || !rate.Success) continue;
            var n = double.Parse(len.Groups[1].Value, CultureInfo.InvariantCulture);
            var unit = len.Groups[2].Value.ToLowerInvariant();
            var span = unit == "min" ? TimeSpan.FromMinutes(n) : unit == "day" ? TimeSpan.FromDays(n) : TimeSpan.FromHours(n);
            bands.Add(new Band(parts[0].Trim(), span, decimal.Parse(rate.Value, CultureInfo.InvariantCulture)));
        }
        return bands.OrderBy(b => b.Length).ToList();
    }

    /// <summary>Price of a stay: the shortest band that covers it, else whole multiples of the longest band.</summary>
    public static decimal Price(List<Band> bands, TimeSpan stay)
    {
        var b = bands.FirstOrDefault(x => x.Length >= stay);
        if (b != null) return b.Rate;
        var last = bands[^1];
        return last.Rate * (decimal)Math.Ceiling(stay.TotalMinutes / last.Length.TotalMinutes);
    }
}
