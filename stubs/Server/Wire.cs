// Stand-in for the company's backend, written from the app's calls: what the app reads, built from
// the store in the app's model names (MPPCustomerModel, Result, CustomerPromotion, SaverID,
// BarrierSessionModel), the account patch paths it sends, and the small HTML pages it shows.
using System.Globalization;
using System.Net;
using static NORROVIO.Server.Api;

namespace NORROVIO.Server;

public static class Wire
{
    /// <summary>Slot index 0..4 of keys like VRN1..VRN5 or FavCP1..FavCP5.</summary>
    public static int? Slot(string key, string prefix) =>
        key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && int.TryParse(key[prefix.Length..], out var n) && n is >= 1 and <= 5 ? n - 1 : null;

    public static object CardOut(Card k) => new
    {
        k.AssociatedName, k.BillingHouseName, k.BillingHouseFlatNumber, k.BillingStreet, k.BillingDistrict, k.BillingTownCity, k.BillingCounty,
        k.BillingPostcode, k.BillingCountry, k.CardNumber, k.CardType, k.ExpiryDate, k.IsDefault, k.IssueCode, k.PaymentDetailId,
    };

    /// <summary>The custom parameters as the app reads them: stored ones, VRN1..5 and FavCP1..5 always present, and summaries.</summary>
    static Dictionary<string, string> Params(Customer c)
    {
        var p = new Dictionary<string, string>(c.CustomParameters, StringComparer.OrdinalIgnoreCase);
        var slots = Store.VrnSlots(c);
        for (int i = 0; i < 5; i++)
        {
            p["VRN" + (i + 1)] = slots[i];
            p.TryAdd("FavCP" + (i + 1), "");
        }
        p["Vehicles"] = string.Join(Separator, slots.Where(s => s.Length > 0));
        p["Favorites"] = string.Join(Separator, Enumerable.Range(1, 5).Select(i => p["FavCP" + i]).Where(s => s.Length > 0));
        return p;
    }

    /// <summary>MppAccountInfo, which is also the Result of an account update.</summary>
    static Dictionary<string, object?> Account(Customer c, string? token) => new()
    {
        ["IsCardsExpired"] = (c.Cards.FirstOrDefault(k => k.IsDefault) ?? c.Cards.FirstOrDefault())?.Expired(DateTime.UtcNow) ?? false,
        ["PaymentDetails"] = new { PaymentDetails = new { Cards = c.Cards.Select(CardOut).ToList(), PayPal = (object?)null } },
        ["AccountId"] = c.AccountId, ["AccountReference"] = c.AccountReference, ["Status"] = c.Status, ["Verified"] = true,
        ["Email"] = c.Email, ["ClientUserId"] = c.ClientUserId, ["Salutation"] = c.Salutation, ["FirstName"] = c.FirstName,
        ["LastName"] = c.LastName, ["MobileNumber"] = c.MobileNumber, ["DateOfBirth"] = c.DateOfBirth, ["Gender"] = c.Gender,
        ["Addresses"] = c.Addresses, ["CustomParameters"] = Params(c), ["SessionToken"] = token, ["MarketingAllowed"] = c.MarketingAllowed,
    };

    public static object Customer(Store st, Customer c, string? token) => new
    {
        c.CompanyId, CompanyCustomerId = "NRV-" + c.AccountId, c.CustomerId, RecognitionCarrierId = c.AccountId.ToString(CultureInfo.InvariantCulture),
        RecognitionCarrierType = "QR", Promotions = ActiveSavers(st, c).Select(x => Promotion(st, x.a, x.s)).ToList(), c.Vehicles,
        StartDateTime = Iso(c.Created), EndDateTime = "2099-12-31T23:59:59Z", State = c.Status == Store.Closed ? "CLOSED" : "ACTIVE",
        IsPDSessionAvailable = st.S.Transactions.Any(t => t.CustomerId == c.CustomerId && !t.Failed && t.End > DateTime.UtcNow),
        IsBarrierSessionActive = false, AccountNumber = c.AccountId.ToString(CultureInfo.InvariantCulture), MppAccountInfo = Account(c, token),
    };

    /// <summary>An account update's answer: the Result fields at the top (one reader) and under "Result" (the other).</summary>
    public static object Result(Customer c, string? token)
    {
        var r = Account(c, token);
        r["CustomerVehicles"] = c.Vehicles;
        return new Dictionary<string, object?>(r)
        {
            ["Result"] = r, ["Id"] = 1, ["Exception"] = null, ["IsCanceled"] = false, ["IsCompleted"] = true,
            ["CreationOptions"] = 0, ["AsyncState"] = null, ["IsFaulted"] = false,
        };
    }

    /// <summary>One patch op of an account update: replace/add set a value, remove clears it.</summary>
    public static void ApplyPatch(Store st, Customer c, string? op, string? path, string? value)
    {
        op = op?.Trim().ToLowerInvariant();
        if (op is not ("replace" or "add" or "remove")) throw BadInput($"Unknown patch op '{op}'");
        var parts = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        if (parts.Count > 1 && parts[0].Equals("MppAccountInfo", StringComparison.OrdinalIgnoreCase)) parts.RemoveAt(0);
        if (parts.Count == 0 || parts.Count > 2) throw BadInput($"Unknown patch path '{path}'");
        var v = op == "remove" ? "" : (value ?? "").Trim();
        if (parts.Count == 2)
        {
            if (!parts[0].Equals("CustomParameters", StringComparison.OrdinalIgnoreCase)) throw BadInput($"Unknown patch path '{path}'");
            SetParam(st, c, parts[1], v);
            return;
        }
        switch (parts[0].ToLowerInvariant())
        {
            case "firstname": c.FirstName = v; break;
            case "lastname": c.LastName = v; break;
            case "salutation": c.Salutation = v; break;
            case "mobilenumber": c.MobileNumber = v; break;
            case "dateofbirth": c.DateOfBirth = v; break;
            case "gender": c.Gender = v; break;
            case "marketingallowed": c.MarketingAllowed = Bool(v); break;
            case "password":
                if (string.IsNullOrEmpty(value) || op == "remove") throw BadInput("A password is needed");
                c.Password = value;
                break;
            case "email":
                if (!v.Contains('@')) throw BadInput("The e-mail address is not valid");
                if (st.ByEmail(v) is { } other && other != c)
                    throw Fail(409, "CUSTOMER_ALREADY_EXISTS", "An account already exists with this email address. Please check and try again", "CustomerAlreadyExists", "CustomerAlreadyExists");
                c.Email = v;
                c.IsGuest = false;   // a guest that takes an e-mail of its own is registered
                break;
            default: SetParam(st, c, parts[0], v); break;
        }
    }

    static void SetParam(Store st, Customer c, string key, string v)
    {
        if (Slot(key, "VRN") is int i)
        {
            var slots = Store.VrnSlots(c);
            slots[i] = v;
            Store.SetVrnSlots(c, slots);
        }
        else if (v.Length == 0) c.CustomParameters.Remove(key);
        else if (Slot(key, "FavCP") is not null) c.CustomParameters[key] = (st.CarPark(v) ?? throw BadInput($"Unknown car park '{v}'")).Code;
        else c.CustomParameters[key] = v;
    }

    // ---- savers ---------------------------------------------------------------------------------
    public static readonly string[] SaverMessages =
    {
        "None", "Valid", "Invalid", "Requires Activation Code", "Invalid Activation Code", "Activation Code Full",
        "Activation Code Redeemed", "SaverID Redeemed", "No Remaining Uses", "Activation Window Not Reached", "Activation Window Passed",
    };

    static IEnumerable<(AppliedSaver a, SaverDef s)> ActiveSavers(Store st, Customer c) =>
        c.Savers.Where(a => a.EntitlementEnd > DateTime.UtcNow).Select(a => (a, s: st.Saver(a.Code)!)).Where(x => x.s != null);

    /// <summary>A saver as a CustomerPromotion (SaverReferenceId is what the app sends back with quotes).</summary>
    public static object Promotion(Store st, AppliedSaver a, SaverDef s) => new
    {
        a.Id, PromotionType = 1, PromotionValue = s.DiscountValue, PromotionValueType = s.DiscountType == "AMOUNT" ? 2 : 1,
        EffectiveFrom = Iso(a.Added), EffectiveTo = Iso(a.EntitlementEnd),
        SaverCalculatedCustomerEntitlementStartDate = Iso(a.Added), SaverCalculatedCustomerEntitlementEndDate = Iso(a.EntitlementEnd),
        PromotionName = s.Name, VoucherCode = s.Code, AddedDate = Iso(a.Added), RemovedDate = Iso(a.EntitlementEnd), PromotionStatus = 1,
        DiscountAmounts = s.DiscountValue.ToString(CultureInfo.InvariantCulture), IsDefaultSaver = "false", CanBeDeleted = "true", DeletionState = "None",
        PromotionValueTypeName = s.DiscountType, SaverReferenceId = a.Id, SaverCarParkType = s.CarParks.Count == 0 ? "All" : "Selected",
        CarParkSummary = (s.CarParks.Count == 0 ? st.CarParks : s.CarParks.Select(st.CarPark).OfType<CarPark>()).Select(p => new
        {
            CarParkCode = p.Code, EquipmentType = p.Json["equipmentType"]?.ToString(), CarParkTitle = p.Title,
            CanExtend = p.CanExtend ? "true" : "false", MobilePaymentServiceId = p.Json["mobilePaymentServiceId"]?.ToString(),
        }).ToList(),
    };

    /// <summary>The customer's savers as SaverID objects; every one has Carparks[0].Promotions[0].</summary>
    public static List<object> Savers(Store st, Customer c) => c.Savers.Select(a => (a, s: st.Saver(a.Code))).Where(x => x.s != null).Select(x => (object)new
    {
        x.a.Id, CustomerSaverID = x.a.CustomerSaverId, SaverId = x.s!.Code, x.s.Name, Code = x.s.Code, x.s.Description,
        DiscountValue = x.s.DiscountValue.ToString(CultureInfo.InvariantCulture), Status = x.a.EntitlementEnd > DateTime.UtcNow ? 1 : 3,
        x.s.DiscountType, EntitlementEndDate = Iso(x.a.EntitlementEnd),
        Carparks = (x.s.CarParks.Count == 0 ? new List<string> { "ALL" } : x.s.CarParks).Select(code => new
        {
            CarParkCode = code,
            Promotions = new[] { new { SaverCalculatedCustomerEntitlementStartDate = Iso(x.a.Added), SaverCalculatedCustomerEntitlementEndDate = Iso(x.a.EntitlementEnd) } },
        }).ToList(),
    }).ToList();

    // ---- transactions -----------------------------------------------------------------------------
    /// <summary>A parking transaction as BarrierSessionModel. Status: Active, Expired or PAYMENT_FAILED; TimeLeft "H.MM"; TransactionType ANPR (the car park knows a session bought in the app by its registration).</summary>
    public static object Transaction(Store st, Customer c, Txn t, DateTime now)
    {
        var p = st.CarPark(t.CarParkCode)!;
        var status = t.Failed ? "PAYMENT_FAILED" : t.End > now ? "Active" : "Expired";
        var left = t.End - now;
        return new
        {
            t.TransactionId, t.ParkingSessionId, CanExtend = status == "Active" && p.CanExtend, TransactionType = "ANPR",
            Description = $"Parking at {p.Title}", Amount = (double)t.Amount, Status = status, t.CarParkCode, CarParkName = p.Title,
            t.PaymentType, p.Postcode, TransactionDateTime = Iso(t.Start), TransactionEndDateTime = Iso(t.End),
            TimeLeft = status == "Active" ? $"{(int)left.TotalHours}.{left.Minutes:00}" : "0.00", VRN = t.VRM,
            InitialAmount = (double)t.InitialAmount, TotalDiscountAmount = (double)t.Discount, CarPark = Store.Wire(p),
            IsFavourite = c.CustomParameters.Any(kv => Slot(kv.Key, "FavCP") != null && kv.Value.Equals(p.Code, StringComparison.OrdinalIgnoreCase)),
        };
    }

    // ---- pages --------------------------------------------------------------------------------------
    public static readonly Dictionary<string, (string Title, string Body)> Docs = new(StringComparer.OrdinalIgnoreCase)
    {
        ["appfaq"] = ("App FAQ", "<h2>How do I pay for parking?</h2><p>Find a car park on the map or search, choose how long you want to stay, check your vehicle and card, then swipe to pay.</p><h2>Can I extend my stay?</h2><p>Where the car park allows it, open <em>Parking sessions</em> and tap <em>Extend</em> before your session ends.</p><p>More help: <a href=\"{base}doc/about/parkpassfaq\">ParkPass FAQ</a>.</p>"),
        ["parkpassfaq"] = ("ParkPass FAQ", "<h2>What is ParkPass?</h2><p>Your NORROVIO ParkPass account keeps your vehicles, payment card, savers and favourite car parks together.</p><h2>What is AutoPay?</h2><p>At AutoPay car parks your registration is read on the way in and out and the stay is charged to your card.</p><p>See also the <a href=\"{base}doc/about/terms\">terms and conditions</a>.</p>"),
        ["importantinfo"] = ("Important information", "<p>Check the signs at the car park: tariffs and opening times can change. A parking session is for one vehicle in one car park.</p><p>Read our <a href=\"{base}doc/about/privacypolicy\">privacy policy</a>.</p>"),
        ["importantinfoguest"] = ("Important information for guests", "<p>As a guest you can pay for parking without an account. Register to keep your vehicles, cards and parking history.</p><p>Read the <a href=\"{base}doc/about/guestterms\">guest terms</a>.</p>"),
        ["privacypolicy"] = ("Privacy policy", "<p>We keep your name, contact details, vehicle registrations and parking history to run your account and take payments. Card details are held by our payment provider.</p><p>Questions: <a href=\"mailto:privacy@norrovio.example\">privacy@norrovio.example</a>.</p>"),
        ["terms"] = ("Terms and conditions", "<p>By using NORROVIO ParkPass you agree to pay the tariff shown for the time you choose and to park within the bay markings.</p><p>See also our <a href=\"{base}doc/about/privacypolicy\">privacy policy</a>.</p>"),
        ["aboutus"] = ("About NORROVIO", "<p>NORROVIO runs car parks in London, Manchester and Cardiff. ParkPass lets you find a space and pay from your phone.</p><p>Read the <a href=\"{base}doc/about/appfaq\">app FAQ</a>.</p>"),
        ["contactus"] = ("Contact us", "<p>Customer Services: 0306 999 0000, every day 8am-8pm, or <a href=\"mailto:help@norrovio.example\">help@norrovio.example</a>.</p>"),
        ["guestterms"] = ("Guest terms and conditions", "<p>Guest payments are taken from the card you enter for each session. Receipts go to the e-mail address you give.</p><p>See the full <a href=\"{base}doc/about/terms\">terms and conditions</a>.</p>"),
    };

    public static string Page(HttpRequest r, string title, string body) =>
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title></head>" +
        $"<body><h1>{title}</h1>{body.Replace("{base}", $"{r.Scheme}://{r.Host}/")}</body></html>";

    /// <summary>The hosted card page: its form posts to /payment/card, then tells the app through invokeCSharpAction ("true" or "error", the app's AppResources.WebTrue/WebError).</summary>
    public static string CardPage(string guid, string source) => $$"""
        <!DOCTYPE html><html><head><meta charset="utf-8"><meta name="viewport" content="width=device-width"><title>Payment card</title></head>
        <body><h1>Add a payment card</h1>
        <form id="card"><input type="hidden" name="customerId" value="{{WebUtility.HtmlEncode(guid)}}"><input type="hidden" name="source" value="{{WebUtility.HtmlEncode(source)}}">
        <p><label>Name on card <input name="name" autocomplete="cc-name"></label></p>
        <p><label>Card number <input name="cardNumber" inputmode="numeric" autocomplete="cc-number"></label></p>
        <p><label>Expiry (MM/YY) <input name="expiryDate" autocomplete="cc-exp"></label></p>
        <p><button type="submit">Save card</button></p></form><p id="result"></p>
        <script>
        document.getElementById('card').addEventListener('submit', async function (e) {
          e.preventDefault();
          var ok = false;
          try { ok = (await fetch('/payment/card', { method: 'POST', body: new FormData(e.target) })).ok; } catch (x) { }
          document.getElementById('result').textContent = ok ? 'Card saved' : 'Sorry, the card was not saved';
          if (typeof invokeCSharpAction === 'function') invokeCSharpAction(ok ? 'true' : 'error');
        });
        </script></body></html>
        """;
}
