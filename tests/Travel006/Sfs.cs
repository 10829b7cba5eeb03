using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>Another player in the tests of this folder: a SmartFox client logged in to the test's zone.</summary>
    static class Sfs
    {
        /// <summary>Hands the client's events to its handlers until the condition holds (10 s at most).</summary>
        public static void PumpUntil(SmartFoxClient client, Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(60);
            while (!condition() && DateTime.UtcNow < end)
            {
                client.ProcessEventQueue();
                Thread.Sleep(10);
            }
            Assert.True(condition(), "timed out");
        }

        /// <summary>
        /// A client logged in as that user with the web API's signature, in the room of that area (index 0); the
        /// extension answers it hears (their "r", then the data) are kept in heard.
        /// </summary>
        public static SmartFoxClient Join(GameServer server, string user, int areaId, List<Dictionary<string, object>> heard = null)
        {
            var client = new SmartFoxClient();
            bool connected = false, loggedIn = false;
            client.OnConnection = (success, error) => connected = success;
            client.OnLogin = (success, name, error, address) => loggedIn = success;
            if (heard != null)
            {
                client.OnExtensionResponse = (data, type) =>
                {
                    if (data is Dictionary<string, object> answer)
                    {
                        lock (heard) heard.Add(answer);
                    }
                };
            }
            client.Connect("127.0.0.1", server.SmartFoxPort);
            PumpUntil(client, () => connected);
            client.Login("Life", user, StubServer.SmartFox.SmartFoxServer.SignatureFor(server.App.Configuration, user));
            PumpUntil(client, () => loggedIn);
            client.SendXtMessage("me", "rr", new Hashtable { { "id", areaId }, { "ri", 0 } });
            PumpUntil(client, () => client.GetActiveRoom() != null);
            return client;
        }
    }
}
