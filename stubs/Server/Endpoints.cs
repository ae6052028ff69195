// Stand-in for the company's backend, written from the app's calls: the endpoints. Paths are the
// values of the app's constants (StringLiterals and the classes listed in README.md); each block
// names the call (E1..E28) of shared/notes/backend.md that it answers. Shapes are the app's models.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using QRCoder;
using static NORROVIO.Server.Api;

namespace NORROVIO.Server;

public static class Endpoints
{
    public static void Map(WebApplication app, Store st)
    {
        DateTime Now() => DateTime.UtcNow;

        // Runs a handler's store work under the store's lock and saves after it.
        IResult Locked(Func<IResult> work)
        {
            lock (st.Sync)
            {
                var r = work();
                st.Save();
                return r;
            }
        }

        Customer NeedSession(HttpRequest r) =>
            st.ByToken(r.H(HSession)) ?? throw Fail(401, "SESSION_NOT_FOUND", "Your session has ended. Please log in again", statusMessage: "Session not found");

        // ---- E1 sign-in, E3 refresh, E4 session status ---------------------------------------
        app.MapPost("account/authenticate", async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var c = st.ByEmail(b.S("Email"));
                if (c == null || c.Password != b.S("Password"))
                    return Err(401, "UNAUTHENTICATED", "Sorry, we don't recognise the details entered. Please try again", "isCurrentPasswordFailed");
                return Json(new { resourceReference = c.AccountReference, sessionToken = st.NewSession(c) });
            });
        });

        app.MapPost("account/app/authenticate", (HttpRequest r) => Locked(() =>
        {
            var c = st.Find(r.H(HClientUser));
            return c == null
                ? Err(401, "UNAUTHENTICATED", "We couldn't sign you in. Please log in with your e-mail and password")
                : Json(new { resourceReference = c.AccountReference, sessionToken = st.NewSession(c) });
        }));

        app.MapGet("Account/sessions/{token}", (string token) => Locked(() =>
        {
            if (st.S.Resets.TryGetValue(token, out var reset))
            {
                var c = st.Find(reset.CustomerId);
                var expiry = reset.Created + Store.ResetLifetime;
                var active = !reset.Used && expiry > Now();
                return Json(new { accountId = c?.AccountId ?? 0, shortSessionActive = active, shortSessionExpiry = Iso(expiry), longSessionActive = active, longSessionExpiry = Iso(expiry) });
            }
            if (st.S.Sessions.TryGetValue(token, out var s) && st.ByToken(token) is { } owner)
                return Json(new { accountId = owner.AccountId, shortSessionActive = true, shortSessionExpiry = Iso(Now().AddMinutes(15)), longSessionActive = true, longSessionExpiry = Iso(s.Created + Store.SessionLifetime) });
            return Err(404, "SESSION_NOT_FOUND", "This link is not valid", statusMessage: "Resource not found");
        }));

        // ---- E2 load customer -----------------------------------------------------------------
        app.MapGet("customer", (HttpRequest r) => Locked(() =>
        {
            var c = NeedSession(r);
            return Json(new[] { Wire.Customer(st, c, r.H(HSession)) });
        }));

        // ---- E5 forgot password ------------------------------------------------------------------
        app.MapPost("customer/passwordreset", (HttpRequest r) => Locked(() =>
        {
            var email = r.H(HEmail) ?? throw BadInput("An e-mail address is needed");
            var c = st.ByEmail(email) ?? throw Fail(404, "CUSTOMER_NOT_FOUND", "We couldn't find an account with that e-mail address", statusMessage: "Customer not found.");
            var id = Guid.NewGuid().ToString();
            st.S.Resets[id] = new ResetRec(c.CustomerId, Now(), false);
            Console.WriteLine($"[mail] to {c.Email}: reset your password with ncpparkpass://reset/{id}");
            return Json(new { Key = id, StatusMessage = "Password reset e-mail sent", DisplayMessage = "We've sent a link to your registered email address. Please use this to reset your password.", RequestStatus = "SUCCESS" });
        }));

        // ---- E6 register, E7 guest account --------------------------------------------------------
        async Task<IResult> Register(HttpRequest r, bool guest)
        {
            var b = await Body(r) ?? throw BadInput("Registration details are missing");
            return Locked(() =>
            {
                var email = b.S("Email")?.Trim();
                var password = b.S("Password");
                if (string.IsNullOrEmpty(email) || !email.Contains('@') || string.IsNullOrEmpty(password))
                    throw BadInput("An e-mail address and a password are needed");
                if (st.ByEmail(email) != null)
                    return Err(409, "CUSTOMER_ALREADY_EXISTS", "An account already exists with this email address. Please check and try again",
                        guest ? "CustomerAlreadyExists" : null, statusMessage: "CustomerAlreadyExists");
                var saverCode = b.S("SaverCode");
                var activation = b.S("ActivationCode");
                var saver = string.IsNullOrWhiteSpace(saverCode) ? null : st.Saver(saverCode);
                if (!string.IsNullOrWhiteSpace(saverCode) && (saver == null || st.VerifySaver(saverCode, activation, null, Now()) != 1))
                    return Err(409, "SAVER_REJECTED", "Your SaverID could not be added", statusMessage: "conflict: SaverID could not be applied");
                var c = st.NewCustomer(email, password, guest, b.S("ClientUserId"));
                c.CompanyId = b.S("CompanyId") ?? c.CompanyId;
                c.FirstName = b.S("FirstName");
                c.LastName = b.S("LastName");
                c.MobileNumber = b.S("MobileNumber");
                c.MarketingAllowed = Bool(b.S("marketingAllowed"));
                var slots = new string[5];
                if (b?["CustomParameters"] is JsonObject cp)
                    foreach (var (k, v) in cp)
                    {
                        var value = Str(v)?.Trim() ?? "";
                        if (Wire.Slot(k, "VRN") is int i) slots[i] = value;
                        else c.CustomParameters[k] = value;
                    }
                if (string.IsNullOrWhiteSpace(slots[0])) slots[0] = b.S("VechileNo1") ?? "";
                Store.SetVrnSlots(c, slots);
                if (saver != null) st.ApplySaver(saver, activation, c, Now());
                return Json(Wire.Customer(st, c, st.NewSession(c)));
            });
        }
        app.MapPost("customer/register", (HttpRequest r) => Register(r, false));
        app.MapPost("customer", (HttpRequest r) => Register(r, true));

        // ---- E8 update account by patch list (also the session-only form without a reference) --
        async Task<IResult> Patch(HttpRequest r, string? reference)
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var token = r.H(HSession);
                Customer? c;
                ResetRec? reset = null;
                if (token != null && st.S.Resets.TryGetValue(token, out var rs))
                {
                    if (rs.Used || rs.Created + Store.ResetLifetime <= Now())
                        throw Fail(401, "SESSION_EXPIRED", "Your password reset link has expired", statusMessage: "Session not found");
                    reset = rs;
                    c = st.Find(rs.CustomerId) ?? throw Fail(404, "CUSTOMER_NOT_FOUND", "Customer not found.");
                }
                else
                {
                    c = NeedSession(r);
                    if (reference != null && st.Find(reference) != c)
                        throw Fail(403, "FORBIDDEN", "This session belongs to another account");
                }
                if (b is not JsonArray ops) throw BadInput("A list of changes is needed");
                var before = JsonSerializer.Serialize(c, BackendServer.Json);
                try
                {
                    foreach (var op in ops) Wire.ApplyPatch(st, c, op.S("op"), op.S("path"), op.S("value"));
                }
                catch (ApiError)
                {
                    st.Restore(c, before);   // all the changes or none
                    throw;
                }
                if (reset != null && ops.Any(o => o.S("path")?.Trim('/').Equals("Password", StringComparison.OrdinalIgnoreCase) == true))
                    st.S.Resets[token!] = reset with { Used = true };
                return Json(Wire.Result(c, reset == null ? token : null));
            });
        }
        app.MapMethods("account/{reference}", new[] { "PUT", "PATCH" }, (HttpRequest r, string reference) => Patch(r, reference));
        app.MapMethods("account", new[] { "PUT", "PATCH" }, (HttpRequest r) => Patch(r, null));

        // E28 account detail: read without headers and kept as it is; with a session it is the account.
        app.MapGet("account/detail", (HttpRequest r) => Locked(() => st.ByToken(r.H(HSession)) is { } c
            ? Json(Wire.Result(c, r.H(HSession)))
            : Json(new { profileFields = new[] { "FirstName", "LastName", "Email", "MobileNumber", "Password", "MarketingAllowed" }, maxVehicles = 4, maxFavourites = 5 })));

        // Unused by the app's pages (UpdateAccountDetailService): sign in with the body's e-mail and
        // password, take its name and mobile fields, answer a new session.
        app.MapPost("customer/update", async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var c = st.ByEmail(b.S("Email"));
                if (c == null || c.Password != b.S("Password")) return Err(401, "UNAUTHENTICATED", "Sorry, we don't recognise the details entered. Please try again");
                c.FirstName = b.S("FirstName") ?? c.FirstName;
                c.LastName = b.S("LastName") ?? c.LastName;
                c.MobileNumber = b.S("MobileNumber") ?? c.MobileNumber;
                return Json(new { resourceReference = c.AccountReference, sessionToken = st.NewSession(c) });
            });
        });

        // ---- E9 default address ---------------------------------------------------------------------
        app.MapMethods("account/addresses", new[] { "POST", "PUT", "PATCH" }, async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var c = NeedSession(r);
                var a = b?.Deserialize<Address>(BackendServer.Json) ?? throw BadInput("An address is needed");
                if (string.IsNullOrWhiteSpace(a.postCode) || string.IsNullOrWhiteSpace(a.houseName) && string.IsNullOrWhiteSpace(a.houseNumber))
                    throw BadInput("A house name or number and a postcode are needed");
                a.isDefault = true;
                c.Addresses = new() { a };
                return Json(new { StatusMessage = "Address saved", DisplayMessage = "Your address has been saved", RequestStatus = "SUCCESS", Addresses = c.Addresses });
            });
        });

        // ---- E10 order a posted QR card, E11 sign out (and close), E12 QR image -------------------
        app.MapPost("customer/{id}/PostQR", (string id) => Locked(() =>
        {
            var c = st.Find(id) ?? throw Fail(404, "CUSTOMER_NOT_FOUND", "Customer not found.");
            if (c.Addresses.Count == 0) return Err(400, "ERROR", "Please add your postal address first");
            c.QrOrdered = Now();
            return Json(new { StatusMessage = "QR card ordered", DisplayMessage = "We're processing your request.", RequestStatus = "SUCCESS" });
        }));

        Customer Owner(HttpRequest r, string id)
        {
            var c = NeedSession(r);
            return st.Find(id) == c ? c : throw Fail(403, "FORBIDDEN", "This session belongs to another account");
        }

        app.MapPost("customer/{id}/signout", (HttpRequest r, string id) => Locked(() =>
        {
            Owner(r, id);
            st.S.Sessions.Remove(r.H(HSession)!);
            return Json(new { StatusMessage = "Signed out", DisplayMessage = "You have signed out", RequestStatus = "SUCCESS" });
        }));

        app.MapPost("customer/{id}/close", (HttpRequest r, string id) => Locked(() =>
        {
            var c = Owner(r, id);
            c.Status = Store.Closed;
            c.Vehicles.ForEach(v => v.autoPayEnabled = false);
            foreach (var t in st.S.Sessions.Where(s => s.Value.CustomerId == c.CustomerId).Select(s => s.Key).ToList()) st.S.Sessions.Remove(t);
            return Json(new { StatusMessage = "Account closed", DisplayMessage = "Your account has been closed", RequestStatus = "SUCCESS" });
        }));

        app.MapGet("customer/{id}/GenerateQRCode", (string id) =>
        {
            string customerId;
            lock (st.Sync) customerId = (st.Find(id) ?? throw Fail(404, "CUSTOMER_NOT_FOUND", "Customer not found.")).CustomerId;
            using var gen = new QRCodeGenerator();
            using var data = gen.CreateQrCode(customerId, QRCodeGenerator.ECCLevel.Q);
            return Results.Bytes(new PngByteQRCode(data).GetGraphic(10), "image/png");
        });

        // ---- E13 server time, E27 app version -------------------------------------------------------
        app.MapGet("currenttime", () => Json(Iso(Now())));

        app.MapGet("features/appversion", () =>
        {
            var p = new { latestVersion = "1.0.0", releaseDate = "2026-01-01T00:00:00Z", warningDate = "2099-12-31T00:00:00Z", forcedUpdate = "2099-12-31T00:00:00Z" };
            return Json(new { platform = new { ios = p, android = p } });
        });

        // ---- E14 tariff quote ------------------------------------------------------------------------
        async Task<IResult> Tariff(HttpRequest r, bool longList)
        {
            var b = await Body(r) ?? throw BadInput("A tariff request is needed");
            return Locked(() =>
            {
                var now = Now();
                var p = st.CarPark(b.S("Carparkcode") ?? throw BadInput("A car park code is needed"))
                        ?? throw Fail(404, "NOT_FOUND", "Car park not found", statusMessage: "Resource not found");
                var start = b.S("StartDateTime") is { Length: > 0 } s ? Date(s) ?? throw BadInput("The start time is not a date") : now;
                DateTime? end = b.S("EndDateTime") is { Length: > 0 } e ? Date(e) ?? throw BadInput("The end time is not a date") : null;
                if (end <= start) throw BadInput("The end time must be after the start time");
                var bands = Store.Bands(p.Tariffs);
                if (bands.Count == 0) return Json(new { Success = true, Message = "No tariffs at this car park", rates = (object?)null });

                var c = st.Find(b.S("CustomerId"));
                var ids = (b?["SaverReferenceIds"] as JsonArray)?.Select(Str).ToHashSet(StringComparer.OrdinalIgnoreCase) ?? new();
                var savers = (c?.Savers ?? new()).Where(a => ids.Contains(a.Id) && a.EntitlementEnd > now)
                    .Select(a => (a, def: st.Saver(a.Code)!)).Where(x => x.def != null && x.def.AppliesTo(p.Code)).ToList();

                var stays = end is DateTime until
                    ? new List<(string, TimeSpan)> { (bands.FirstOrDefault(x => x.Length >= until - start)?.Label ?? "Long stay", until - start) }
                    : bands.Select(x => (x.Label, x.Length)).ToList();
                if (longList && end == null)
                    stays.AddRange(Enumerable.Range(2, 4).Select(d => ($"{d} days", TimeSpan.FromDays(d))));
                foreach (var old in st.Quotes.Where(q => q.Value.Created + Store.QuoteLifetime < now).Select(q => q.Key).ToList()) st.Quotes.Remove(old);

                var rates = stays.Select((stay, i) =>
                {
                    var amount = Store.Price(bands, stay.Item2);
                    var best = savers.Select(x => (x.a, x.def, off: x.def.DiscountOn(amount))).OrderByDescending(x => x.off).FirstOrDefault();
                    var q = new Quote("Q" + Store.NewId()[..12], p.Code, c?.CustomerId, start, start + stay.Item2, amount, best.off, now);
                    st.Quotes[q.Id] = q;
                    return new
                    {
                        date_from = Iso(q.From), date_to = Iso(q.To), amount, totalDiscountAmount = best.off, discountedAmount = amount - best.off,
                        duration = new { days = (int)stay.Item2.TotalDays, hours = stay.Item2.Hours, minutes = stay.Item2.Minutes },
                        quoteId = q.Id, locationId = p.Code, rate_id = i + 1, rate_server_id = 1000 + i + 1, rate_name = stay.Item1,
                        product_id = 1, product_server_id = 1, tariffDisabled = p.TariffDisabled, saverApplied = best.off > 0,
                        tariffRate = Money(amount), promotionsApplied = best.off > 0 ? new[] { Wire.Promotion(st, best.a, best.def) } : null,
                    };
                }).ToList();
                return Json(new { Success = true, Message = (object?)null, rates });
            });
        }
        app.MapPost("tariff/gettariff", (HttpRequest r) => Tariff(r, false));
        app.MapPost("tariff/gettariffs", (HttpRequest r) => Tariff(r, true));

        // ---- E15 parking purchase ---------------------------------------------------------------------
        // Declined (402 DECLINE, the status the app reads as a declined card): registration DECLINE1, a card
        // added with a number ending 0002, an expired card, or a charge over £100.00. The attempt is kept as a
        // failed transaction. The charge is the quote's amount less its discount, whatever the app sends.
        app.MapPost("pdsession", async (HttpRequest r) =>
        {
            var b = await Body(r) ?? throw BadInput("A purchase is needed");
            return Locked(() =>
            {
                var now = Now();
                var c = st.Find(b.S("customerId"));
                if (c == null || c.Status == Store.Closed) return Err(401, "UNAUTHENTICATED", "Please log in again to pay for parking");
                if (!st.Quotes.TryGetValue(b.S("quoteId") ?? "", out var q) || q.Created + Store.QuoteLifetime < now || !q.CarParkCode.Equals(b.S("locationId"), StringComparison.OrdinalIgnoreCase))
                    return Err(400, "FAILED", "Sorry, your session has timed out. Please start again.");
                var vrm = Store.NormVrm(b.S("VRM"));
                if (vrm.Length == 0) return Err(400, "FAILED", "Please choose a vehicle");
                var card = c.Cards.FirstOrDefault(x => x.IsDefault) ?? c.Cards.FirstOrDefault();
                if (card == null) return Err(402, "FAILED", "Please add a payment card first");
                var amount = q.Amount - q.Discount;
                var declined = vrm.Replace(" ", "") == "DECLINE1" || card.Declines || card.Expired(now) || amount > 100m;
                var parent = st.S.Transactions.FirstOrDefault(t => t.TransactionId == b.S("ParentTransactionId") && t.CustomerId == c.CustomerId);
                var t = new Txn
                {
                    TransactionId = "TX" + st.S.NextId++, ParkingSessionId = parent?.ParkingSessionId ?? "PS" + st.S.NextId++, ParentTransactionId = parent?.TransactionId,
                    CompanyTransactionId = b.S("companyTransactionId"), CustomerId = c.CustomerId, CarParkCode = q.CarParkCode, VRM = vrm, Start = q.From, End = q.To,
                    Amount = amount, InitialAmount = q.Amount, Discount = q.Discount, Failed = declined, QuoteId = q.Id, Created = now,
                };
                st.S.Transactions.Add(t);
                st.Quotes.Remove(q.Id);
                if (declined) return Err(402, "DECLINE", "Your payment was declined. Please check your card or choose another tariff");
                Console.WriteLine($"[payment] {c.Email} paid {Money(amount)} at {t.CarParkCode} for {vrm} until {Iso(t.End)}");
                return Json(new
                {
                    transactionId = t.TransactionId, parentTransactionId = t.ParentTransactionId, parkingSessionId = t.ParkingSessionId, companyTransactionId = t.CompanyTransactionId,
                    companyId = c.CompanyId, customerId = c.CustomerId, companyCustomerId = "NRV-" + c.AccountId, VRM = vrm, startDateTime = Iso(t.Start), endDateTime = Iso(t.End),
                    locationId = t.CarParkCode, quoteId = q.Id, chargeAmount = amount, currency = b.S("currency") ?? "GBP", createdOn = Iso(now), modifiedOn = Iso(now),
                    statusMessage = "Payment taken", displayMessage = "Your payment is complete", requestStatus = "SUCCEEDED",
                });
            });
        });

        // ---- E16 transactions report, E20 recent car parks --------------------------------------------
        app.MapPost("app/reports/report/customer/transactions", async (HttpRequest r) =>
        {
            var b = await Body(r) ?? throw BadInput("A customer id is needed");
            return Locked(() =>
            {
                var c = st.Find(b.S("CustomerId") ?? throw BadInput("A customer id is needed"))
                        ?? throw Fail(404, "CUSTOMER_NOT_FOUND", "Customer not found.", statusMessage: "Customer not found.");
                var max = int.TryParse(b.S("SearchResultMaxCount"), out var m) && m > 0 ? m : 10;
                var list = st.S.Transactions.Where(t => t.CustomerId == c.CustomerId).OrderByDescending(t => t.Created).Take(max)
                    .Select(t => Wire.Transaction(st, c, t, Now())).ToList();
                return Json(new { Message = "OK", StatusCode = 200, TransactionSummaryList = list });
            });
        });

        app.MapGet("carpark/recentcarparks", (HttpRequest r) => Locked(() =>
        {
            var c = st.Find(r.H(HCustomer)) ?? throw Fail(401, "UNAUTHENTICATED", "Customer not recognised", statusMessage: "Customer not found.");
            var codes = st.S.Transactions.Where(t => t.CustomerId == c.CustomerId && !t.Failed).OrderByDescending(t => t.Created).Select(t => t.CarParkCode).Distinct().Take(5);
            return Json(codes.Select(st.CarPark).OfType<CarPark>().Select(p => Store.Wire(p)).ToList());
        }));

        // ---- E17/E19 text or code search, E18 near a point, fetchcarparks -----------------------------
        app.MapGet("CarparkSearch", (HttpRequest r) =>
        {
            var count = r.Q("count") is { } cs ? int.TryParse(cs, out var n) && n > 0 ? n : throw BadInput("count is not a number") : 10;
            var text = r.Q("searchtext")?.Trim();
            if (string.IsNullOrEmpty(text)) throw BadInput("searchtext is needed");
            double? lat = r.Q("latitude") is { Length: > 0 } la ? Dbl(la) ?? throw BadInput("latitude is not a number") : null;
            double? lng = r.Q("longitude") is { Length: > 0 } lo ? Dbl(lo) ?? throw BadInput("longitude is not a number") : null;
            IEnumerable<CarPark> found;
            if (text.Contains(Separator))
            {
                var codes = text.Split(Separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                found = st.CarParks.Where(p => codes.Contains(p.Code, StringComparer.OrdinalIgnoreCase));
            }
            else
            {
                var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                found = st.CarParks.Where(p => words.All(w => p.Haystack.Contains(w, StringComparison.OrdinalIgnoreCase)));
            }
            var withDistance = found.Select(p => (p, d: lat is double a && lng is double g ? Store.Miles(a, g, p.Lat, p.Lng) : 0));
            return Json(withDistance.OrderBy(x => x.d).Take(count).Select(x => Store.Wire(x.p, x.d)).ToList());
        });

        IResult Near(HttpRequest r, string radiusKey, bool countOnly)
        {
            var lat = Dbl(r.Q("latitude"));
            var lng = Dbl(r.Q("longitude"));
            var radius = Dbl(r.Q(radiusKey));
            if (lat is not (>= -90 and <= 90) || lng is not (>= -180 and <= 180) || radius is not > 0)
                return Err(400, "INVALID_INPUT", "The location search is not valid", statusMessage: "Invalid/missing input data.");
            var near = st.CarParks.Select(p => (p, d: Store.Miles(lat.Value, lng.Value, p.Lat, p.Lng))).OrderBy(x => x.d);
            var chosen = countOnly ? near.Take((int)radius.Value) : near.Where(x => x.d <= radius.Value);
            return Json(chosen.Select(x => Store.Wire(x.p, x.d)).ToList());
        }
        app.MapGet("getlocation", (HttpRequest r) => Near(r, "radius", false));
        app.MapGet("fetchcarparks", (HttpRequest r) => Near(r, "maxResult", true));

        // ---- E21 vehicles and AutoPay ------------------------------------------------------------------
        app.MapPost("customer/vrm", async (HttpRequest r) =>
        {
            var b = await Body(r);
            IResult V(int status, int code, string message, object? data = null) => Json(new { messages = new[] { message }, ResponseCode = code, Data = data }, status);
            return Locked(() =>
            {
                if (b is not JsonObject || b["vehicles"] is not JsonArray list) return V(400, 2, "customerId and vehicles are needed");
                var c = st.Find(b.S("customerId"));
                if (c == null || c.Status == Store.Closed) return V(404, 4, "Customer not found.");
                var vehicles = list.Select(v => new Vehicle
                {
                    vrm = Store.NormVrm(v.S("vrm")), friendlyName = v.S("friendlyName"), defaultEnabled = Bool(v.S("defaultEnabled")),
                    autoPayEnabled = Bool(v.S("autoPayEnabled")), vehicleType = v.S("vehicleType") ?? "Car", vrmId = v.S("vrmId"),
                }).ToList();
                if (vehicles.Count > 5 || vehicles.Any(v => v.vrm.Length == 0)) return V(400, 2, "Up to 5 vehicles, each with a registration");
                if (vehicles.GroupBy(v => v.vrm.Replace(" ", "")).Any(g => g.Count() > 1)) return V(400, 5, "The same registration is in the list twice");
                if (vehicles.FirstOrDefault(v => v.autoPayEnabled && st.AutoPayHolder(v.vrm, c) != null) is { } taken)
                    return V(409, 3, $"{taken.vrm} is already enabled for AutoPay on another account");
                var def = vehicles.FirstOrDefault(v => v.defaultEnabled) ?? vehicles.FirstOrDefault();
                for (int i = 0; i < vehicles.Count; i++)
                {
                    vehicles[i].defaultEnabled = vehicles[i] == def;
                    vehicles[i].vrmId ??= "V" + (i + 1);
                }
                c.Vehicles = vehicles.OrderByDescending(v => v.defaultEnabled).ToList();
                return V(200, 0, "Vehicles updated", c.Vehicles);
            });
        });

        // ---- E22-E25 savers ------------------------------------------------------------------------------
        app.MapPost("saverid/customer/verifycustomersaver", async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var s = st.Saver(b.S("SaverId"));
                var code = st.VerifySaver(b.S("SaverId"), b.S("ActivationCode"), st.Find(b.S("CustomerId")), Now());
                return Json(new
                {
                    Success = code == 1 ? "true" : "false", Message = Wire.SaverMessages[code], StatusCode = 200, VerifySaverResult = code,
                    ActivationStartDate = Iso(s?.ActivationStart ?? Now()),
                });
            });
        });

        app.MapPost("saverid/customer/getcustomersaversbycustomerid", async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() => st.Find(b.S("CustomerId")) is { } c
                ? Json(new { Data = Wire.Savers(st, c) })
                : Json(new { Data = Array.Empty<object>() }, 404));
        });

        app.MapPost("saverid/customer/applycustomersaver", async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var c = st.Find(b.S("CustomerId"));
                if (c == null) return Json(new { Data = (object?)null, Message = "Customer not found.", Success = "false", StatusCode = 404, VerifySaverResult = 0 }, 404);
                var code = st.VerifySaver(b.S("SaverId"), b.S("ActivationCode"), c, Now());
                if (code == 1) st.ApplySaver(st.Saver(b.S("SaverId"))!, b.S("ActivationCode"), c, Now());
                return Json(new { Data = code == 1 ? Wire.Savers(st, c) : null, Message = Wire.SaverMessages[code], Success = code == 1 ? "true" : "false", StatusCode = 200, VerifySaverResult = code });
            });
        });

        app.MapPost("saverid/customer/removecustomersaver", async (HttpRequest r) =>
        {
            var b = await Body(r);
            return Locked(() =>
            {
                var c = st.Find(b.S("CustomerId"));
                var removed = c?.Savers.RemoveAll(a => a.Code.Equals(b.S("SaverId")?.Trim(), StringComparison.OrdinalIgnoreCase) || a.Id == b.S("SaverId")) ?? 0;
                return removed > 0 ? Json(new { Data = Wire.Savers(st, c!) }) : Json(new { Data = (object?)null }, 404);
            });
        });

        // Unused by the app's pages (ProcessPromotionService): the best of the given promotions.
        app.MapPost("promotions/processpromotion", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var charge = Dec(b.S("ChargeAmount")) ?? 0;
            var best = (b?["CustomerPromotions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Select(p => (p, off: Math.Round(Math.Min(charge, Str(p["PromotionValueType"]) is "2" or "AMOUNT" ? Dec(p.S("PromotionValue")) ?? 0 : charge * (Dec(p.S("PromotionValue")) ?? 0) / 100m), 2)))
                .OrderByDescending(x => x.off).FirstOrDefault();
            return Json(new { promotionApplied = best.off > 0 ? best.p : null, originalCharge = charge, discountedCharge = charge - best.off, ProcessPromotionStatus = best.off > 0 ? 3 : 2, message = best.off > 0 ? "Promotion applied" : "No promotion applied" });
        });

        // ---- E26 about documents, geocoding, the hosted card page ------------------------------------------
        app.MapGet("doc/about/{name}", (HttpRequest r, string name) =>
            Wire.Docs.TryGetValue(name, out var d) ? Results.Content(Wire.Page(r, d.Title, d.Body), "text/html; charset=utf-8") : Err(404, "NOT_FOUND", "Document not found", statusMessage: "Resource not found"));

        // Answers in the shape of Google's geocoding API for the places (and car park postcodes) in the data file.
        app.MapGet("geocode/json", (HttpRequest r) =>
        {
            // An empty or missing address gives ZERO_RESULTS here, where Google's geocoding API
            // answers INVALID_REQUEST, and no key parameter is read, though Google refuses
            // requests without one.
            var text = (r.Q("address") ?? "").Trim();
            var hits = text.Length == 0 ? new List<Place>()
                : st.Places.Where(p => p.Name.Equals(text, StringComparison.OrdinalIgnoreCase))
                    .Concat(st.CarParks.Where(p => p.Postcode.Replace(" ", "").Equals(text.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
                        .Select(p => new Place(p.Postcode, p.Lat, p.Lng, p.Title + ", " + p.Postcode))).ToList();
            if (hits.Count == 0 && text.Length >= 3)
                hits = st.Places.Where(p => p.Name.Contains(text, StringComparison.OrdinalIgnoreCase) || text.Contains(p.Name, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(p => p.Name.Length).Take(5).ToList();
            // Every hit is typed locality with location_type APPROXIMATE, even a car park
            // postcode, which Google's API would type as a postal code, and address_components
            // holds only the one name.
            return Json(new
            {
                results = hits.Select(h => new
                {
                    address_components = new[] { new { long_name = h.Name, short_name = h.Name, types = new[] { "locality", "political" } } },
                    formatted_address = h.Address,
                    geometry = new { location = new { lat = h.Lat, lng = h.Lng }, location_type = "APPROXIMATE" },
                    place_id = "place-" + h.Name.ToLowerInvariant().Replace(' ', '-'),
                    types = new[] { "locality", "political" },
                }),
                status = hits.Count > 0 ? "OK" : "ZERO_RESULTS",
            });
        });

        app.MapGet("payment", (HttpRequest r) => Results.Content(Wire.CardPage(r.Q("customerId") ?? r.Q("guid") ?? "", r.Q("source") ?? ""), "text/html; charset=utf-8"));

        // Adds a card to a customer (JSON or the card page's form): customer (or guid), cardNumber,
        // expiryDate "MM/YY", name. The new card becomes the default. A number ending 0002 declines.
        app.MapPost("payment/card", async (HttpRequest r) =>
        {
            JsonNode? b = r.HasFormContentType
                ? new JsonObject((await r.ReadFormAsync()).Select(f => KeyValuePair.Create(f.Key, (JsonNode?)JsonValue.Create(f.Value.ToString()))), new() { PropertyNameCaseInsensitive = true })
                : await Body(r);
            return Locked(() =>
            {
                var c = st.Find(b.S("customerId") ?? b.S("guid")) ?? throw Fail(404, "CUSTOMER_NOT_FOUND", "Customer not found.");
                var number = new string((b.S("cardNumber") ?? "").Where(char.IsDigit).ToArray());
                var expiry = (b.S("expiryDate") ?? "").Trim();
                if (number.Length is < 12 or > 19) throw BadInput("The card number is not valid");
                if (!DateTime.TryParseExact("01/" + expiry, "dd/MM/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) throw BadInput("The expiry date must be MM/YY");
                c.Cards.ForEach(x => x.IsDefault = false);
                var card = new Card
                {
                    AssociatedName = b.S("name") ?? $"{c.FirstName} {c.LastName}".Trim(), CardNumber = new string('*', number.Length - 4) + number[^4..],
                    CardType = number[0] switch { '4' => "VISA", '5' or '2' => "MASTERCARD", '3' => "AMEX", _ => "CARD" },
                    ExpiryDate = expiry, IsDefault = true, PaymentDetailId = "PD" + st.S.NextId++, Declines = number.EndsWith("0002"),
                };
                c.Cards.Add(card);
                return Json(new { StatusMessage = "Card added", DisplayMessage = "Your card details have been successfully added.", RequestStatus = "SUCCESS", Card = Wire.CardOut(card) });
            });
        });

        app.MapFallback(() => Err(404, "NOT_FOUND", "Resource not found", statusMessage: "Resource not found"));
    }
}
