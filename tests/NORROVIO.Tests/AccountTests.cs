/*
 * These tests drive the app host with scripted UI commands against the shared server fixture, and
 * call the server's HTTP API directly to register and to check sign-in. Each test registers a
 * fresh account with NewAccount, runs one or more command scripts through SignedIn or SignedInTo
 * (or HostProcess.Run for the reset link), and then asserts on the text the host prints. That text
 * is split on "\n== " page headers and "-- popup" markers to find which page a run ended on and
 * what each dialog said. Some tests also read the host's data folder (securestorage.json,
 * preferences.json) to check what the app kept locally.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using NORROVIO.Utilities;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The account pages: personal details, change and reset password, saver ids,
    /// notification preferences and the about pages, through the host as a person uses them, each
    /// on an account of its own.
    /// </summary>
    public class AccountTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Registration uses this password, and tests sign in with it afterwards to prove that a
        /// change did or did not take effect.
        /// </summary>
        private const string Password = "Parking123!";
        /// <summary>
        /// These commands open the personal details list from the main menu; Menu appends the item
        /// to pick on it.
        /// </summary>
        private static readonly string[] PersonalMenu = { "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 0" };
        private readonly ServerFixture server;

        public AccountTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Blocks on .Result and returns the status code and body as one string, such as "200
        /// {...}", so a failure status comes back as text instead of throwing. SignsIn relies on
        /// that prefix.
        /// </summary>
        private string Post(string path, string json)
        {
            using var http = new HttpClient();
            var response = http.PostAsync(server.BaseUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return (int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Eight hex characters of a new Guid give each test its own e-mail, so tests sharing the
        /// fixture never meet an existing account. The register response is ignored, and the
        /// account starts with one vehicle, AC12 CNT.
        /// </summary>
        private string NewAccount()
        {
            var email = "acc" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@norrovio.test";
            Post("customer/register", "{\"Email\":\"" + email + "\",\"Password\":\"" + Password + "\",\"FirstName\":\"Ann\",\"LastName\":\"Lee\",\"VechileNo1\":\"AC12 CNT\"}");
            return email;
        }

        /// <summary>
        /// True only when the authenticate call answers with status 200.
        /// </summary>
        private bool SignsIn(string email, string password) => Post("account/authenticate", "{\"Email\":\"" + email + "\",\"Password\":\"" + password + "\"}").StartsWith("200");

        /// <summary>Signs the account in (a PIN already set up) and runs the commands; the data folder is kept for another run.</summary>
        private string SignedInTo(string email, string dataDir, params string[] commands) => server.SignedIn(email, HostProcess.WithPin(dataDir), commands);

        /// <summary>
        /// Uses a new data folder each time, so nothing the app stored locally in an earlier run is
        /// reused; SignedInTo takes a folder the caller can keep or read.
        /// </summary>
        private string SignedIn(string email, params string[] commands) => SignedInTo(email, HostProcess.NewDataDir(), commands);

        /// <summary>
        /// For example, Menu(6, "show") gives tap Menu, pick MainMenuListView 6, pick
        /// AccountMenuListView 0, pick PersonalDetailListView 6, wait 500, show.
        /// </summary>
        private static string[] Menu(int personalItem, params string[] commands) =>
            PersonalMenu.Append("pick PersonalDetailListView " + personalItem).Append("wait 500").Concat(commands).ToArray();

        [Fact]
        public void TheDefaultAddressIsSavedOnceItHasAPostcodeAndShownOnTheNextVisit()
        {
            var email = NewAccount();
            // The first Save has no postcode and must raise the validation popup; the postcode is
            // typed only after OK, and the second Save is the one expected to store the address.
            var output = SignedIn(email, Menu(6, "type HouseNameEntry Rose Cottage", "type HouseNumberEntry 12", "type TownCityEntry London",
                "tap Save", "show", "tap OK", "type PostCodeEntry SW1A1AA", "tap Save", "wait 1500", "show"));
            // The second visit starts from a new data folder, so the address it shows does not
            // come from the first run's folder.
            var again = SignedIn(email, Menu(6, "show", "back", "wait 500", "show"));

            // The expected label is the two messages joined and then trimmed, matching how the
            // popup text is printed.
            Assert.Contains("label: " + (AppPagesMessage.VALIDATIONERROR_NOTSAVED + AppPagesMessage.VALIDATIONERROR_POSTCODE).Trim(), output);
            Assert.Contains("entry HouseNameEntry: Rose Cottage\nentry HouseNumberEntry: 12\nentry StreetEntry:\nentry TownCityEntry: London\nentry CountyEntry:\nentry PostCodeEntry: SW1A1AA", again);
            // The last chunk after splitting on "\n== " is the page the run ended on.
            Assert.StartsWith("MapPage", output.Split("\n== ").Last());
            Assert.StartsWith("MapPage", again.Split("\n== ").Last());
        }

        [Fact]
        public void TheNameAndEmailFormsRefuseAnEmptyNameAndAMalformedEmail()
        {
            var email = NewAccount();
            // The trailing spaces give a blank first name, which must be refused; after that a
            // 256-character last name is tried.
            var name = SignedIn(email, Menu(3, "show", "type FirstNameEntry  ", "tap Save", "show", "tap OK",
                "type FirstNameEntry Ann", "type LastNameEntry " + new string('L', 256), "tap Save", "show"));
            // Main menu item 0 is visited and closed before the e-mail form, and its name page
            // dump is the one checked at index 1 below. "ann@norrovio" contains an '@' but is
            // still expected to be refused by the app.
            var mail = SignedIn(email, new[] { "tap Menu", "pick MainMenuListView 0", "wait 500", "show", "tap Close", "wait 500" }
                .Concat(Menu(5, "type EmailEntry ann@norrovio", "tap Save", "show", "tap OK", "tap Close", "tap Continue", "wait 500", "show")).ToArray());

            Assert.Contains("entry FirstNameEntry: Ann\nentry LastNameEntry: Lee", name);
            Assert.Contains("label: " + (AppPagesMessage.VALIDATIONERROR_NOTSAVED + AppPagesMessage.VALIDATIONERROR_FIRSTNAME).Trim(), name);
            // Index 3 of the split is the third AddEditNamePage dump, the one taken after saving
            // the 256-character last name.
            Assert.Contains("label: " + AppPagesMessage.VALIDATIONFIELDERROR.Trim(), name.Split("== AddEditNamePage")[3]);
            Assert.Contains("label: " + AppPagesMessage.VALIDATIONERROR, mail);
            Assert.Contains("label: Edit name\nlabel: Save\nentry SalutationEntry:\nentry FirstNameEntry: Ann\nentry LastNameEntry: Lee", mail.Split("== AddEditNamePage")[1]);
            Assert.StartsWith("MapPage", mail.Split("\n== ").Last());
            // After the refused edits, the original password must still sign in.
            Assert.True(SignsIn(email, Password));
        }

        [Fact]
        public void APasswordChangeRefusesTheSamePasswordThenSavesTheNewOne()
        {
            var email = NewAccount();
            // "parking123!" differs from the current password only in case, and the app is
            // expected to treat it as the same password. The second attempt changes only the new
            // password and keeps the current one already typed.
            var output = SignedIn(email, Menu(7, "type entCurrentPassword " + Password, "type entNewPassword parking123!", "tap Save", "show",
                "tap Ok", "type entNewPassword Changed456!", "tap Save", "wait 2000", "show"));

            Assert.Contains("label: " + Constants.TheNewPasswordYouHaveEnteredIsThesameAsYourOldOne, output);
            Assert.Contains("label: " + Constants.PasswordChangedSuccessfully, output);
            Assert.True(SignsIn(email, "Changed456!"));
            Assert.False(SignsIn(email, Password));
        }

        [Fact]
        public void AThirdWrongCurrentPasswordSignsTheCustomerOut()
        {
            var email = NewAccount();
            var wrong = new[] { "type entCurrentPassword Wrong123!", "type entNewPassword Changed456!", "tap Save", "wait 1000", "show", "tap Ok" };
            // The same wrong-password block runs three times, and each round ends by tapping Ok on
            // its popup.
            var output = SignedIn(email, Menu(7, wrong.Concat(wrong).Concat(wrong).Append("show").ToArray()));

            var alerts = output.Split("-- popup").Skip(1).Select(p => p.Split('\n')[2].Trim()).ToList();
            // The first two rounds report the wrong current password, but the third round is
            // expected to show a different message and leave the app on LoginPage.
            Assert.Equal(new[] { Constants.CurrentPasswordError, Constants.CurrentPasswordError, Constants.OldAndNewPasswordCannotBeSame }.Select(a => "label: " + a), alerts);
            Assert.StartsWith("LoginPage", output.Split("\n== ").Last());
            // Being signed out did not change the password: the original one still works.
            Assert.True(SignsIn(email, Password));
        }

        [Fact]
        public void TheEmailLinkResetsThePasswordOnceAndThenHasExpired()
        {
            var email = NewAccount();
            var dataDir = HostProcess.NewDataDir();
            // A run without a link, in its own data folder, asks for a reset; the key it stores is
            // then read from securestorage.json.
            HostProcess.Run(null, dataDir, server.Settings(), "tap Log in", "type EmailEntry " + email, "tap Forgot password?", "wait 1500");
            // Splitting the JSON on quotes puts the key name, then the ": " between them, then the
            // value. For example, "K": "abc" gives K, ": ", abc, so ElementAt(2) after the name is
            // the stored value.
            var key = File.ReadAllText(Path.Combine(dataDir, "securestorage.json")).Split('"').SkipWhile(s => s != SecureStorageConstants.FORGOT_PASSWORD_KEY).ElementAt(2);
            var link = "ncpparkpass://reset/" + key;

            // The same value is typed into both fields; the header assertion below shows this is
            // the reset form, not the ordinary change form.
            var reset = HostProcess.Run(link, dataDir, server.Settings(), "wait 1000", "show", "type entCurrentPassword Reset789!", "type entNewPassword Reset789!",
                "tap Save", "wait 2000", "show", "tap Ok", "show");
            // Opening the same link again, after it has been used once, must show the session
            // timeout message.
            var expired = HostProcess.Run(link, dataDir, server.Settings(), "wait 1500", "show");

            Assert.Contains("== ChangePasswordPage\nlabel: " + Constants.ResetPasswordHeader, reset);
            Assert.Contains("label: " + Constants.PasswordChangedSuccessfully, reset);
            Assert.Contains("== LoginPage", reset);
            Assert.True(SignsIn(email, "Reset789!"));
            Assert.False(SignsIn(email, Password));
            Assert.Contains("label: " + Constants.SESSION_TIMEOUT_ERROR, expired);
        }

        [Fact]
        public void SaverIdsAreVerifiedAddedWithTheirActivationCodeAndRemoved()
        {
            var email = NewAccount();
            // In order, the script tries an empty id, an unknown id NOPE1, SAVE10, a lower-case
            // duplicate save10, and STAFF25 with activation code act2026, then removes one saver.
            var output = SignedIn(email, "tap Menu", "pick MainMenuListView 5", "wait 1500", "tap Add saver", "tap Add", "show", "tap OK",
                "type SaverIdEntry NOPE1", "tap Add", "wait 1000", "show", "tap OK", "type SaverIdEntry SAVE10", "tap Add", "wait 1500",
                "tap Add saver", "type SaverIdEntry save10", "tap Add", "wait 1000", "show", "tap OK", "tap Cancel",
                "tap Add saver", "type SaverIdEntry STAFF25", "tap Add", "wait 1500", "type ActivationCodeEntry act2026", "tap Activate", "wait 1500", "show",
                "tap Remove", "tap Remove", "wait 1500", "show", "tap Back", "wait 500", "show");

            Assert.Contains("[0] ID: SAVE10 | [Remove] | Name: Everyday Saver", output);
            Assert.Contains("[1] ID: STAFF25 | [Remove]", output);
            // After the first Remove, only STAFF25 is left, at index 0.
            Assert.Contains("list listSavers:\n  [0] ID: STAFF25 | [Remove]", output);
            Assert.Contains("label: " + CommonResources.SaverIDEmptyText, output);
            Assert.Contains("label: " + CommonResources.SaverIDInValid, output);
            Assert.Contains("label: " + CommonResources.SaverIDIsAlreadyAddedToListError, output);
            Assert.StartsWith("MapPage", output.Split("\n== ").Last());
        }

        [Fact]
        public void NotificationChoicesAreKeptInTheLocalTableAndShownOnReturn()
        {
            var email = NewAccount();
            // The first item is toggled and saved with Done, then the page is opened again, and
            // the last NotificationsPage dump shows the state it reloads.
            var output = SignedIn(email, Menu(8, "toggle toggle", "tap Done", "wait 500", "show", "tap OK", "back", "wait 500")
                .Concat(Menu(8, "show", "tap Back", "wait 500", "show")).ToArray());

            Assert.Contains("label: " + AppResources.NotificationSettingsSaveSuccessMessage, output);
            Assert.Contains("[0] Parking end | toggle: on\n  [1] Parking reminder | toggle: off\n  [2] Payment reminder | toggle: off\n  [3] Vehicle reminder | toggle: off",
                output.Split("== NotificationsPage").Last());
            Assert.StartsWith("MapPage", output.Split("\n== ").Last());
        }

        [Fact]
        public void TheAboutPagesLoadTheirDocumentsFromTheServerAndKeepThem()
        {
            var email = NewAccount();
            var dataDir = HostProcess.NewDataDir();
            // The data folder is kept so that preferences.json can be read afterwards. About items
            // 2, 1 and 3 are opened with the network on, and the last visit happens after "network
            // off".
            var output = SignedInTo(email, dataDir, "tap Menu", "pick MainMenuListView 7", "pick AboutAppListView 2", "wait 1500", "show", "tap Done", "pick AboutAppListView 1", "wait 1500", "show", "back",
                "tap Menu", "pick MainMenuListView 7", "pick AboutAppListView 3", "wait 1500", "show", "link https://twitter.com/norrovio", "tap Back", "wait 500", "show",
                "network off", "tap Menu", "tap Back", "pick AccountMenuListView 0", "pick PersonalDetailListView 0", "wait 1000", "show", "tap OK", "show");
            // preferences.json holds each fetched document under its key as a full HTML page.
            var cached = File.ReadAllText(Path.Combine(dataDir, "preferences.json"));

            Assert.Contains("== AppFaq\nlabel: FAQ", output);
            Assert.Contains("== ParkPassFaq\nlabel: Park Pass FAQ", output);
            // Terms condition shows the terms, and its button closes them.
            Assert.Contains("-- popup InputAlertDialogBase`1\nlabel: " + Resource.NORROVIOTermsAndConditions, output);
            Assert.Contains("\"" + ResourcePathConstants.TermsandConditionKey + "\": \"<!DOCTYPE html>", cached);
            // From the first AppFaq dump to the first ImportantInfo dump, no popup may appear.
            Assert.DoesNotContain("-- popup", output.Substring(output.IndexOf("== AppFaq"), output.IndexOf("== ImportantInfo") - output.IndexOf("== AppFaq")));
            Assert.Contains("[launcher] open https://twitter.com/norrovio", output);
            Assert.Contains("== MapPage", output.Substring(output.IndexOf("== ParkPassFaq")));
            // The important information was never fetched, and with the phone offline the app says so.
            Assert.Contains("label: " + NavigationConstants.CheckInternetConnectionMsg, output.Substring(output.IndexOf("== ImportantInfo")));
            // The final page dump, after OK on the offline message, must show no popup.
            Assert.DoesNotContain("-- popup", output.Substring(output.LastIndexOf("== ")));
            Assert.Contains("\"" + AppConstants.App_FAQ + "\": \"<!DOCTYPE html>", cached);
            Assert.Contains("How do I pay for parking?", cached);
            Assert.Contains("\"" + AppConstants.ParkPassFAQ + "\": \"<!DOCTYPE html>", cached);
        }
    }
}
