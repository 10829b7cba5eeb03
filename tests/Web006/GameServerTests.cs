/*
 * Each test starts the stub game server in process on a free local port and talks to it over HTTP,
 * the way the game's web layer does. GameServerHarness builds and starts the app in
 * InitializeAsync, and subclasses can append settings through Settings. Its Call method sends
 * every request as a JSON POST, adds the session header when a token is given, and returns the
 * status code with the parsed JSON body. Login performs the email login, asserts that it succeeded
 * and returns the session token, which later calls pass back. The maintenance subclass reuses all
 * of this with login maintenance turned on in its settings.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Tests.Web006
{
    /// <summary>
    /// The game web API stand-in as the game's web layer calls it: a JSON body to a route, the
    /// session in X-Norravik-JWTSession, errors as {"errors": [...]} with the status codes the
    /// login, purchase and consent states branch on.
    /// </summary>
    public abstract class GameServerHarness : IAsyncLifetime
    {
        /// <summary>
        /// Created in InitializeAsync and released in DisposeAsync; xUnit calls these around each
        /// test on its own class instance, so no server state carries over between tests.
        /// </summary>
        protected WebApplication m_App;
        protected HttpClient m_Http;

        /// <summary>
        /// Arguments appended after the defaults when the app is built; subclasses override this to
        /// change the server's configuration.
        /// </summary>
        protected virtual string[] Settings => Array.Empty<string>();

        public async Task InitializeAsync()
        {
            // Port 0 for HTTP and SmartFox lets the system pick free ports, so separate servers do
            // not collide.
            m_App = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" }.Concat(Settings).ToArray());
            await m_App.StartAsync();
            // The trailing slash makes relative routes such as "auth/1/..." append to the base
            // address rather than replace its last segment.
            m_Http = new HttpClient { BaseAddress = new Uri(m_App.Urls.First() + "/") };
        }

        public async Task DisposeAsync()
        {
            m_Http.Dispose();
            await m_App.StopAsync();
            await m_App.DisposeAsync();
        }

        /// <summary>
        /// A null body is sent as "{}". An empty response is returned as an empty JsonObject so
        /// that callers can index it, but a body that is not a JSON object makes AsObject throw.
        /// </summary>
        protected async Task<(HttpStatusCode, JsonObject)> Call(string route, object body = null, string jwt = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, route)
            {
                Content = new StringContent(body == null ? "{}" : System.Text.Json.JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"),
            };
            if (jwt != null)
            {
                // The header is added only when a token is given, so tests can pass null to check
                // that a call without a session is refused.
                request.Headers.Add("X-Norravik-JWTSession", jwt);
            }
            HttpResponseMessage response = await m_Http.SendAsync(request);
            string text = await response.Content.ReadAsStringAsync();
            return (response.StatusCode, string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject());
        }

        protected async Task<string> Login(string email, string password)
        {
            (HttpStatusCode status, JsonObject body) = await Call("auth/1/login/1/email", new { email, password });
            Assert.Equal(HttpStatusCode.OK, status);
            // The token is read from session.jwt, and this throws if the successful response lacks
            // that field.
            return (string)body["session"]["jwt"];
        }
    }

    public class GameServerTests : GameServerHarness
    {
        [Fact]
        public async Task Login_GivesASessionWhoseSubjectIsTheUserId_AndEveryCallNeedsIt()
        {
            string jwt = await Login("player@example.com", "password1");
            // The payload is the second segment of the token, in base64url; replacing - and _
            // turns it into standard base64.
            string payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Pads the length to a multiple of 4: a length of 10 gets (4 - 2) % 4 = 2 '='
            // characters, and a length of 12 gets none.
            payload += new string('=', (4 - payload.Length % 4) % 4);
            Assert.Equal("1001", (string)JsonNode.Parse(Convert.FromBase64String(payload))["sub"]);

            Assert.Equal(HttpStatusCode.Unauthorized, (await Call("profile/1/profile/1/get")).Item1);
            // Replacing the last two characters alters the signature, and a token altered this way
            // is expected to be refused with 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await Call("profile/1/profile/1/get", null, jwt.Substring(0, jwt.Length - 2) + "xx")).Item1);
            (HttpStatusCode status, JsonObject profile) = await Call("profile/1/profile/1/get", null, jwt);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(1001, (long)profile["user_id"]);

            // After logging out the same token is refused.
            await Call("auth/1/session/1/logout", null, jwt);
            // Refusal is checked on a different route than before, so the logout applies to the
            // token everywhere, not to one route.
            Assert.Equal(HttpStatusCode.Unauthorized, (await Call("shop/1/balance/1/get", null, jwt)).Item1);
        }

        [Fact]
        public async Task LoginErrors_AreAnsweredAsTheLoginStateReadsThem()
        {
            (HttpStatusCode status, JsonObject body) = await Call("auth/1/login/1/email", new { email = "player@example.com", password = "wrong" });
            Assert.Equal(HttpStatusCode.Unauthorized, status);
            Assert.Equal("invalid credentials", (string)body["errors"][0]);

            (status, body) = await Call("auth/1/login/1/email", new { email = "banned@example.com", password = "password3" });
            // A locked account gets 423 with an "error" text and a "lock" object, not the "errors"
            // array that bad credentials get.
            Assert.Equal((HttpStatusCode)423, status);
            Assert.Contains("account locked", (string)body["error"]);
            Assert.NotNull(body["lock"]);

            // A platform sign-in without a linked account is "user not found".
            (status, _) = await Call("auth/1/login/1/google", new { token = "t", id = "g-1" });
            Assert.Equal((HttpStatusCode)412, status);

            // A saved token works once the account has logged in, and not before.
            (status, _) = await Call("auth/1/login/1/token", new { token = "nothing" });
            Assert.Equal(HttpStatusCode.Unauthorized, status);
            (_, body) = await Call("auth/1/login/1/email", new { email = "friend@example.com", password = "password2" });
            (status, body) = await Call("auth/1/login/1/token", new { token = (string)body["login_token"] });
            Assert.Equal(HttpStatusCode.OK, status);
        }

        [Fact]
        public async Task ConsentRequired_GivesAConsentOnlySession_ThatUnlocksLoginOnceConsentsArePosted()
        {
            (HttpStatusCode status, JsonObject body) = await Call("auth/1/login/1/email", new { email = "consent@example.com", password = "password4" });
            // Consent required is signalled by 451 together with the consents to accept and a
            // session limited to the consent calls.
            Assert.Equal((HttpStatusCode)451, status);
            Assert.Equal("terms.1", (string)body["consents"][0]["uuid"]);
            string consentJwt = (string)body["session"]["jwt"];

            // The consent-only session serves the consent calls and nothing else.
            Assert.Equal((HttpStatusCode)451, (await Call("shop/1/balance/1/get", null, consentJwt)).Item1);
            (status, _) = await Call("gdpr/1/consent/1/post", new { consents = new JsonObject { ["terms.1"] = true } }, consentJwt);
            Assert.Equal(HttpStatusCode.OK, status);

            // Login asserts OK, so this checks that posting the consent lifts the 451.
            await Login("consent@example.com", "password4");
        }

        [Fact]
        public async Task Purchase_ChecksTheBalanceAndOwnership_AndGiftsGoToTheRecipient()
        {
            string friend = await Login("friend@example.com", "password2");
            (HttpStatusCode status, JsonObject body) = await Call("shop/1/item/1/purchase", new { item_id = "apartment_loft_01" }, friend);
            // The friend cannot afford the loft and gets 402; the body reports coins as 200.
            Assert.Equal(HttpStatusCode.PaymentRequired, status);
            Assert.Equal(200, (long)body["coins"]);

            string player = await Login("player@example.com", "password1");
            (status, _) = await Call("shop/1/item/1/purchase", new { item_id = "top_basic_01" }, player);
            // The player already owns this item, so buying it again gets 409.
            Assert.Equal(HttpStatusCode.Conflict, status);

            (status, body) = await Call("shop/1/item/1/purchase", new { item_id = "dress_gala_01", recipient = "1002" }, player);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(75, (long)body["gems"]);
            (_, body) = await Call("msg/1/message/1/list", new { last_accessed = 0 }, friend);
            // The gift shows up as the first message in the recipient's list, with mail_type
            // "gift".
            Assert.Equal("gift", (string)body["messages"][0]["mail_type"]);
            (status, _) = await Call("shop/1/item/1/purchase", new { item_id = "dress_gala_01", recipient = "1002" }, player);
            // The same gift to the same recipient a second time gets 409, because the recipient
            // now owns the item.
            Assert.Equal(HttpStatusCode.Conflict, status);
        }

        [Fact]
        public async Task StoreReceipts_AreAnsweredUnpaid()
        {
            string player = await Login("player@example.com", "password1");
            (HttpStatusCode status, _) = await Call("iap/1/store/1/validate", new { store = "GooglePlay", transaction_id = "t1", payload = "{}", signature = "s" }, player);
            // Store receipts are refused with 402, and the gem balance reads 100 afterwards.
            Assert.Equal(HttpStatusCode.PaymentRequired, status);
            (_, JsonObject balance) = await Call("shop/1/balance/1/get", null, player);
            Assert.Equal(100, (long)balance["gems"]);
        }

        [Fact]
        public async Task CdnFiles_AreServedFromTheShippedFolder_AndNothingOutsideIt()
        {
            HttpResponseMessage file = await m_Http.GetAsync("cdn/localisation/en.json");
            Assert.Equal(HttpStatusCode.OK, file.StatusCode);
            Assert.NotNull(JsonNode.Parse(await file.Content.ReadAsStringAsync())["LoginFailedTitle"]);
            // An encoded "../" that would climb out of the CDN folder to Data/seed.json gets 404.
            Assert.Equal(HttpStatusCode.NotFound, (await m_Http.GetAsync("cdn/..%2FData%2Fseed.json")).StatusCode);
        }

        [Fact]
        public async Task SfsToken_IsTheSignatureTheSmartFoxZoneChecksForThatUser()
        {
            string player = await Login("player@example.com", "password1");
            (_, JsonObject body) = await Call("auth/1/sfs/1/token", null, player);
            Assert.Equal(StubServer.SmartFox.SmartFoxServer.SignatureFor(m_App.Configuration, "1001"), (string)body["signature"]);
            // The signature matches the one computed for user 1001 and not the one for 1002, so it
            // depends on the logged-in user.
            Assert.NotEqual(StubServer.SmartFox.SmartFoxServer.SignatureFor(m_App.Configuration, "1002"), (string)body["signature"]);
        }
    }

    public class GameServerMaintenanceTests : GameServerHarness
    {
        /// <summary>
        /// Turns login maintenance on with a duration of 600 seconds, leaving registration open.
        /// </summary>
        protected override string[] Settings => new[] { "--GameWeb:Maintenance:Login=true", "--GameWeb:Maintenance:Seconds=600" };

        [Fact]
        public async Task LoginMaintenance_ClosesLoginButNotRegistration()
        {
            (HttpStatusCode status, JsonObject body) = await Call("ws/1/availability/1/get", new { emulate_login_maintenance = false, emulate_register_maintenance = false });
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.False((bool)body["login"]["available"]);
            Assert.Equal(600, (long)body["login"]["time_in_maintenance"]);
            Assert.True((bool)body["register"]["available"]);

            (status, body) = await Call("auth/1/login/1/email", new { email = "player@example.com", password = "password1" });
            // Email login during maintenance gets 503 with "maintenance" as its first error.
            Assert.Equal(HttpStatusCode.ServiceUnavailable, status);
            Assert.Equal("maintenance", (string)body["errors"][0]);
        }
    }
}
