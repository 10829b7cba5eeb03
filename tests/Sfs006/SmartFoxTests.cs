/*
 * Each test runs the game's SmartFoxWrapper against a SmartFox zone hosted in a fresh in-process
 * web app, so no state carries over between tests. The port settings of 0 let the OS pick free
 * ports, which is why the actual port is read from m_Server after the app starts. Every wrapper
 * comes from NewWrapper and goes into m_Wrappers. PumpUntil drives all of them at once, and
 * DisposeAsync disconnects them all. LogIn attaches its handlers before Connect, so login runs
 * from OnConnected and the responses are gathered for the wrapper's whole life.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using StubServer.SmartFox;
using Norravik.Smartfox.Networking;
using UnityEngine;
using Xunit;

namespace Tests.Sfs006
{
    /// <summary>
    /// The game's SmartFoxWrapper against the server stand-in's SmartFox zone (started in-process on
    /// free ports of 127.0.0.1): login with the web API's signature, joining an area and seeing the
    /// others, public messages, and the errors SmartFoxConnection handles.
    /// </summary>
    [Collection("Engine")]
    public class SmartFoxTests : IAsyncLifetime
    {
        /// <summary>
        /// The host built per test; its Configuration also produces the login signatures through
        /// Signature.
        /// </summary>
        private WebApplication m_App;
        private SmartFoxServer m_Server;
        /// <summary>
        /// Holds every wrapper a test creates; PumpUntil processes their events, and DisposeAsync
        /// disconnects them before the host is disposed.
        /// </summary>
        private readonly List<SmartFoxWrapper> m_Wrappers = new List<SmartFoxWrapper>();

        public async Task InitializeAsync()
        {
            // The engine loop is reset before each host is built, so frames from an earlier test
            // in the "Engine" collection do not leak into this one.
            EngineLoop.Reset();
            m_App = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            await m_App.StartAsync();
            // This is resolved only after StartAsync, so the zone's Port is the bound port and not
            // the configured 0.
            m_Server = SmartFoxServer.For(m_App);
        }

        public async Task DisposeAsync()
        {
            // Disconnect(true) is the game-requested disconnect, which the drop test shows raises
            // no error callback.
            foreach (var wrapper in m_Wrappers)
                wrapper.Disconnect(true);
            await m_App.DisposeAsync();
        }

        /// <summary>
        /// The signature is derived from the app's configuration and the user name. A signature
        /// made for one name and used with another is refused as "bad_signature".
        /// </summary>
        private string Signature(string user) => SmartFoxServer.SignatureFor(m_App.Configuration, user);

        private SmartFoxWrapper NewWrapper(string name)
        {
            // SmartFoxWrapper is a component, so it needs a GameObject to live on.
            var wrapper = new GameObject(name).AddComponent<SmartFoxWrapper>();
            m_Wrappers.Add(wrapper);
            return wrapper;
        }

        /// <summary>Pumps every wrapper's events until the condition holds (5 s at most).</summary>
        private void PumpUntil(Func<bool> condition)
        {
            // The loop checks the condition before each pump, so a condition that already holds
            // returns without pumping. A condition that never holds fails after 5 s.
            var end = DateTime.UtcNow.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                foreach (var wrapper in m_Wrappers)
                    wrapper.ProcessEvents();
                // Each pass advances the engine by a 0.02 s frame and then sleeps 5 ms, so the
                // loop does not spin the CPU while waiting for socket traffic.
                EngineLoop.Frame(0.02f);
                Thread.Sleep(5);
            }
        }

        /// <summary>Connects and logs in as SmartFoxConnection does; returns the responses it gets.</summary>
        private List<Dictionary<string, object>> LogIn(SmartFoxWrapper wrapper, string user, string password = null)
        {
            var responses = new List<Dictionary<string, object>>();
            bool loggedIn = false;
            // Login runs only once the connection is up. A null password falls back to the
            // signature for the same name, and "comp" = "2" goes along as a login parameter.
            wrapper.OnConnected += (s, e) => wrapper.LoginToZone("Life", user, password ?? Signature(user), new Dictionary<string, string> { { "comp", "2" } });
            wrapper.OnLoggedIn += (s, e) => loggedIn = true;
            // The handler stays attached after login, so later extension responses (such as "rr",
            // "ad" and "ch") keep landing in the returned list.
            wrapper.OnReceivedExtensionResponse += (s, e) => responses.Add((Dictionary<string, object>)e.obj);
            // Connect only starts the connection; login finishes asynchronously and is observed
            // through the pumped OnLoggedIn.
            Assert.True(wrapper.Connect("127.0.0.1", m_Server.Port, false, 5000, false, false, false));
            PumpUntil(() => loggedIn);
            return responses;
        }

        [Fact]
        public void JoiningAnAreaShowsTheUsersAlreadyThereAndThoseWhoComeLater()
        {
            var anna = NewWrapper("anna");
            var annaResponses = LogIn(anna, "anna");
            var bob = NewWrapper("bob");
            var bobResponses = LogIn(bob, "bob");
            var annaSaw = new List<int>();
            anna.OnEnterRoom += (s, e) => annaSaw.Add(e.NewUserID);

            // Room join request: "id" is the area and "ri" the room index. An "ad" response marks
            // the join as complete, and the "rr" response carries "s" = 1.
            anna.SendXt("me", "rr", new Hashtable { { "id", 1 }, { "ri", 0 }, { "d", false } });
            PumpUntil(() => annaResponses.Any(r => (string)r["r"] == "ad"));
            // Joining raises OnEnterRoom for the joiner's own ID first.
            Assert.Equal(anna.ID, annaSaw.Single());
            Assert.Equal(1, annaResponses.First(r => (string)r["r"] == "rr")["s"]);

            bob.SendXt("me", "rr", new Hashtable { { "id", 1 }, { "ri", 0 }, { "d", false } });
            // The test waits for both sides: bob's "ad" and anna's second entry event, which is
            // bob's arrival.
            PumpUntil(() => bobResponses.Any(r => (string)r["r"] == "ad") && annaSaw.Count == 2);

            Assert.Equal(bob.ID, annaSaw[1]);
            Assert.Equal(new[] { "anna", "bob" }, bob.CurrentRoom.Users.Select(u => u.GetName()).OrderBy(n => n));
            Assert.Equal(bob.CurrentRoom.GetId(), anna.CurrentRoom.GetId());
            Assert.Equal(1, bobResponses.First(r => (string)r["r"] == "ad")["id"]);

            // Leaving is seen by the one who stays, with the leaver's login name.
            string left = null;
            // The leave event names the leaver by login name through Person.SouqaId.
            anna.OnLeaveRoom += (s, e) => left = e.Person.SouqaId;
            bob.Disconnect(false);
            PumpUntil(() => left != null);
            Assert.Equal("bob", left);
            Assert.Single(anna.CurrentRoom.Users);
        }

        [Fact]
        public void APublicMessageReachesEveryoneInTheRoomButNotOtherRooms()
        {
            var anna = NewWrapper("anna");
            var annaResponses = LogIn(anna, "anna");
            var bob = NewWrapper("bob");
            var bobResponses = LogIn(bob, "bob");
            var carl = NewWrapper("carl");
            var carlResponses = LogIn(carl, "carl");
            anna.SendXt("me", "rr", new Hashtable { { "id", 1 }, { "ri", 0 } });
            bob.SendXt("me", "rr", new Hashtable { { "id", 1 }, { "ri", 0 } });
            // carl asks for area 2, so he lands in another room and must not receive the message.
            carl.SendXt("me", "rr", new Hashtable { { "id", 2 }, { "ri", 0 } });
            PumpUntil(() => new[] { annaResponses, bobResponses, carlResponses }.All(l => l.Any(r => (string)r["r"] == "ad")));
            // Sending waits until anna's room lists both users; otherwise bob might not be in her
            // room yet when the message goes out.
            PumpUntil(() => anna.CurrentRoom.Users.Count == 2);

            var got = new List<(string who, string from, string text)>();
            anna.OnReceivedMessage += (s, e) => got.Add(("anna", e.Sender.GetName(), e.Message));
            bob.OnReceivedMessage += (s, e) => got.Add(("bob", e.Sender.GetName(), e.Message));
            carl.OnReceivedMessage += (s, e) => got.Add(("carl", e.Sender.GetName(), e.Message));

            anna.Send("hello plaza");
            PumpUntil(() => got.Count == 2);
            Thread.Sleep(50);
            PumpUntil(() => true);
            // Ordering by receiver makes the check independent of delivery order. The sender
            // receives her own message too, and carl gets nothing.
            Assert.Equal(new[] { ("anna", "anna", "hello plaza"), ("bob", "anna", "hello plaza") }, got.OrderBy(g => g.who));

            // The room keeps it for the chat history request.
            bob.SendXt("chat", "ch");
            PumpUntil(() => bobResponses.Any(r => (string)r["r"] == "ch"));
            // The "ch" response holds the room's history under "h" as an array of dictionaries
            // whose "m" is the message text.
            var history = (Dictionary<string, object>[])bobResponses.First(r => (string)r["r"] == "ch")["h"];
            Assert.Equal("hello plaza", history.Single()["m"]);
        }

        [Fact]
        public void ABadSignatureOrASecondLoginIsRefusedWithTheReasonSmartFoxConnectionReads()
        {
            var errors = new List<(eSFSError, string)>();
            var mallory = NewWrapper("mallory");
            mallory.m_OnError = (e, m) => errors.Add((e, m));
            // The wrapper logs in as "anna" with the signature made for "mallory", so the name and
            // signature do not match.
            mallory.OnConnected += (s, e) => mallory.LoginToZone("Life", "anna", Signature("mallory"), null);
            mallory.Connect("127.0.0.1", m_Server.Port, false, 5000, false, false, false);
            PumpUntil(() => errors.Count == 1);
            Assert.Equal((eSFSError.LoginFailed, "bad_signature"), errors[0]);
            // A refused login also closes the connection.
            Assert.False(mallory.IsConnected);

            // After a valid login for "anna", a second connection with a correct signature for the
            // same name is refused as "already_logged_in".
            LogIn(NewWrapper("anna"), "anna");
            var again = NewWrapper("again");
            again.m_OnError = (e, m) => errors.Add((e, m));
            again.OnConnected += (s, e) => again.LoginToZone("Life", "anna", Signature("anna"), null);
            again.Connect("127.0.0.1", m_Server.Port, false, 5000, false, false, false);
            PumpUntil(() => errors.Count == 2);
            Assert.Equal((eSFSError.LoginFailed, "already_logged_in"), errors[1]);
        }

        [Fact]
        public void ADroppedConnectionIsReportedAsLostAndAClosedPortAsAFailedConnect()
        {
            var anna = NewWrapper("anna");
            var errors = new List<eSFSError>();
            anna.m_OnError = (e, m) => errors.Add(e);
            LogIn(anna, "anna");

            // Drop cuts the user from the server side. The client reports this as ConnectionLost
            // and resets its ID to -1.
            Assert.True(m_Server.Zone.Drop("anna"));
            PumpUntil(() => errors.Count == 1);
            Assert.Equal(eSFSError.ConnectionLost, errors[0]);
            Assert.Equal(-1, anna.ID);

            // A disconnect the game asks for is no error.
            var annaAgain = NewWrapper("anna again");
            annaAgain.m_OnError = (e, m) => errors.Add(e);
            LogIn(annaAgain, "anna");
            annaAgain.Disconnect(true);
            // The sleep and one ProcessEvents give any pending event from the requested disconnect
            // a chance to arrive; the error count must still be one.
            Thread.Sleep(100);
            annaAgain.ProcessEvents();
            Assert.Single(errors);

            // The port is captured before Stop, so the reconnect targets a port nothing listens
            // on, which is reported as ConnectionFailed.
            var port = m_Server.Port;
            m_Server.Stop();
            annaAgain.Connect("127.0.0.1", port, false, 5000, false, false, false);
            PumpUntil(() => errors.Count == 2);
            Assert.Equal(eSFSError.ConnectionFailed, errors[1]);
        }

        [Fact]
        public void NetActorActionsReachTheRoomAndTheKeptStateIsReplayedToLateComers()
        {
            var anna = NewWrapper("anna");
            var annaResponses = LogIn(anna, "anna");
            var bob = NewWrapper("bob");
            var bobResponses = LogIn(bob, "bob");
            // Each client gets its own NetActorSystem. OnConnect is called before any messages are
            // fed in, and every extension response is routed into it.
            var annaActors = new NetActorSystem(null);
            annaActors.OnConnect();
            anna.OnReceivedExtensionResponse += (s, e) => annaActors.OnMessageRecieved((Dictionary<string, object>)e.obj);
            anna.SendXt("me", "rr", new Hashtable { { "id", 1 } });
            bob.SendXt("me", "rr", new Hashtable { { "id", 1 } });
            PumpUntil(() => annaResponses.Any(r => (string)r["r"] == "ad") && bobResponses.Any(r => (string)r["r"] == "ad"));

            // An "na" request applies the listed actions to the named actor in the room. Here a
            // "var" action sets the key "on" to 1.
            bob.SendXt("me", "na", new Hashtable
            {
                { "actor_id", "lamp" },
                { "actions", new[] { new Hashtable { { "a", "var" }, { "p", new Hashtable { { "k", "on" }, { "v", 1 } } } } } },
            });
            // The actor appears only once the room relays the action, so the test waits until it
            // exists and is initialized before reading its variable.
            PumpUntil(() => annaActors.GetActor("lamp") is NetActor lamp && lamp.HasInitialized);
            var variable = annaActors.GetActor("lamp").GetServerVariable("on");
            Assert.Equal(1L, variable.GetLong());

            int changes = 0;
            variable.OnChanged += () => changes++;
            // Setting "on" to 0 must fire OnChanged exactly once and update the value read through
            // the same variable object.
            bob.SendXt("me", "na", new Hashtable
            {
                { "actor_id", "lamp" },
                { "actions", new[] { new Hashtable { { "a", "var" }, { "p", new Hashtable { { "k", "on" }, { "v", 0 } } } } } },
            });
            PumpUntil(() => changes == 1);
            Assert.Equal(0L, variable.GetLong());

            // Whoever joins later is given the actor as the room keeps it.
            var carl = NewWrapper("carl");
            var carlResponses = LogIn(carl, "carl");
            var carlActors = new NetActorSystem(null);
            carlActors.OnConnect();
            carl.OnReceivedExtensionResponse += (s, e) => carlActors.OnMessageRecieved((Dictionary<string, object>)e.obj);
            carl.SendXt("me", "rr", new Hashtable { { "id", 1 } });
            PumpUntil(() => carlActors.GetActor("lamp") is NetActor lamp && lamp.HasInitialized);
            Assert.Equal(0L, carlActors.GetActor("lamp").GetServerVariable("on").GetLong());

            // A "destroy" action removes the actor from every client in the room.
            bob.SendXt("me", "na", new Hashtable { { "actor_id", "lamp" }, { "actions", new[] { new Hashtable { { "a", "destroy" } } } } });
            PumpUntil(() => annaActors.GetActor("lamp") == null && carlActors.GetActor("lamp") == null);
        }
    }
}
