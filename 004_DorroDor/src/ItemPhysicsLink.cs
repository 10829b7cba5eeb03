/*
 * Sends cloth-physics item entries to the game's server through the game's own request method,
 * found by reflection, and feeds the reply back into ItemPhysics. Update runs Poll every frame,
 * and Poll first finishes any pending request through Receive before it considers sending. Sending
 * waits for a time gate, a successful Configure, a bound request method from Resolve and a
 * logged-in user. Receive may switch to the second path once, marks the sent entries reported and
 * applies the returned text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// Asks the game's own server for cloth physics through the game's request
    /// method, so the sign-in stays on the game's side.
    /// </summary>
    public sealed class ItemPhysicsLink : MonoBehaviour
    {
        private const string Api = "auth/1/jailbroken/item-physics";
        private const string LegacyApi = "auth/1/jailbroken/item_physics";

        private const BindingFlags Statics = BindingFlags.Public | BindingFlags.Static;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Starts on Api, and Receive may swap it to LegacyApi. Nothing swaps it back.
        /// </summary>
        private string api = Api;
        /// <summary>
        /// The pending request returned by submit. While it is set and not yet "Done", Poll only
        /// waits.
        /// </summary>
        private object request;
        /// <summary>
        /// The entries in the last request, kept so Receive marks exactly those as reported.
        /// </summary>
        private Dictionary<string, string> sending;
        /// <summary>
        /// The unscaled time before which Poll does not send. Update, Poll and Receive all move it.
        /// </summary>
        private float next;
        private bool configured;
        private bool resolved;
        private PropertyInfo loggedIn, state, status, statusCode, data;
        private MethodInfo submit;
        private object requestType, channel;

        private void Update()
        {
            try { Poll(); }
            catch (Exception error)
            {
                // Dropping the request stops later polls from reading a failed object again, and
                // sending pauses for 30 seconds.
                Debug.LogWarning("[Item Physics] social link unavailable: " + error.Message);
                request = null;
                next = Time.unscaledTime + 30f;
            }
        }

        private void Poll()
        {
            if (request != null)
            {
                // The state is compared by its ToString name, so only a value named "Done" counts
                // as finished.
                if (state.GetValue(request)?.ToString() != "Done") return;
                object finished = request;
                // The field is cleared before Receive runs, so an exception in Receive cannot make
                // the same request be handled twice.
                request = null;
                Receive(finished);
            }

            if (Time.unscaledTime < next) return;
            // Sending is tried at most every 2 seconds, and after a send the delay becomes
            // ItemPhysics.Refresh.
            next = Time.unscaledTime + 2f;

            // Configure runs again on each attempt until it returns true.
            if (!configured) configured = Configure();
            // Resolve must succeed before loggedIn is read, because the property is null until
            // then.
            if (!Resolve() || !(bool)loggedIn.GetValue(null)) return;

            sending = ItemPhysics.Unreported();
            var items = new List<object>();
            foreach (KeyValuePair<string, string> part in sending)
            {
                // Each value is "type|number". For example, "a|3" gives type "a" and value 3. A
                // missing part or a non-integer throws, and Update catches it.
                string[] parts = part.Value.Split('|');
                items.Add(new Dictionary<string, object>
                {
                    ["unid"] = part.Key,
                    ["type"] = parts[0],
                    ["value"] = int.Parse(parts[1]),
                });
            }

            // The arguments follow the signature matched in Resolve: path, body, request type,
            // channel. The method is static, so the target is null.
            request = submit.Invoke(null, new object[] { api,
                new Dictionary<string, object> { ["items"] = items }, requestType, channel });
            next = Time.unscaledTime + ItemPhysics.Refresh;
        }

        private void Receive(object finished)
        {
            // Only a "Complete" status yields reply data, and a missing status reads as "null".
            string result = status.GetValue(finished)?.ToString() ?? "null";
            object reply = result == "Complete" ? data.GetValue(finished) : null;

            // A 404 or an unknown-user reply on the first path means the game
            // serves the other path, so the next request uses that one.
            if (api == Api)
            {
                var reported = reply as IDictionary;
                // For example, a 404 sets api to LegacyApi and next to now, so the next poll
                // resends at once. The entries are not marked reported, so they go out again.
                bool old = (int)statusCode.GetValue(finished) == 404 ||
                    (reported != null && !reported.Contains("data") &&
                     object.Equals(reported["error"], "user_not_exists"));
                if (old) { api = LegacyApi; next = Time.unscaledTime; return; }
            }

            if (result != "Complete")
            {
                Debug.LogWarning("[Item Physics] physics request finished as " + result);
                return;
            }

            var payload = reply as IDictionary;
            if (payload == null)
            {
                Debug.LogWarning("[Item Physics] unexpected physics reply: " +
                    (reply == null ? "null" : reply.GetType().FullName));
                return;
            }

            if (!payload.Contains("data"))
            {
                Debug.LogWarning("[Item Physics] the game rejected the physics request");
                return;
            }

            object items = payload["data"];

            string text = ItemPhysics.Text(items);
            // A dictionary reply that Text cannot read is encoded instead.
            if (text == null && items is IDictionary) text = ItemPhysics.Encode(items);

            if (text == null)
            {
                Debug.LogWarning("[Item Physics] physics reply has no item list (" +
                    (items == null ? "null" : items.GetType().AssemblyQualifiedName) + ")");
                return;
            }

            // Entries are marked reported once readable text arrives, even if Apply then rejects
            // it.
            if (sending != null) ItemPhysics.Reported(sending);

            if (!ItemPhysics.Apply(text))
                Debug.LogWarning("[Item Physics] physics reply was not recognised");
        }

        /// <summary>Learn whether the game enables item physics on this device and apply its configured parameters.</summary>
        private bool Configure()
        {
            Type social = Type.GetType("PrivateData");
            object pd = social?.GetProperty("Instance", Statics)?.GetValue(null);
            // Returning false makes Poll call Configure again later, once the instance exists.
            if (pd == null) return false;

            MethodInfo configure = pd.GetType().GetMethod("ItemPhysicsConfigure",
                new[] { typeof(string), typeof(bool).MakeByRefType() });
            // Without this method, the setup counts as done and ItemPhysics.Enabled keeps its
            // value.
            if (configure == null) return true;

            var toggled = new object[] { "item_physics", false };
            // Invoke writes the by-reference result back into toggled[1].
            if (!(bool)configure.Invoke(pd, toggled)) return false;
            ItemPhysics.Enabled = (bool)toggled[1];
            Debug.Log("[Item Physics] on this device: " + ItemPhysics.Enabled);

            MethodInfo fields = pd.GetType().GetMethod("CfgSettingsField");
            if (fields == null) return true;
            // The element type of the by-reference second parameter is created as a fresh value,
            // so the method has an object to fill.
            Type wire = fields.GetParameters()[1].ParameterType.GetElementType();
            var readFields = new object[] { "fab_cls_physics_params",
                wire == null ? null : Activator.CreateInstance(wire) };
            if ((bool)fields.Invoke(pd, readFields) && readFields[1] != null)
            {
                object value = readFields[1].GetType().GetField("data",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.GetValue(readFields[1]);
                string text = ItemPhysics.Text(value);
                if (text != null) ItemPhysics.Apply(text);
            }
            return true;
        }

        /// <summary>
        /// Bind the game's requests once it is running. They live in the game's
        /// own types, so they are looked up by name.
        /// </summary>
        private bool Resolve()
        {
            if (resolved) return submit != null;
            // The flag is set before the lookups, so any failure here leaves submit null, and
            // Resolve returns false on every later poll.
            resolved = true;

            Type social = Type.GetType("PrivateData");
            Type rules = Type.GetType("PrivateData+Rules");
            Type pool = social?.GetNestedType("ServerEndPoint");
            Type run = Type.GetType("FiniteStateMachine+Run");
            if (social == null || rules == null || pool == null || run == null) return false;

            loggedIn = social.GetProperty("IsUserLoggedIn", Statics);
            state = run.GetProperty("st");
            status = run.GetProperty("code");
            statusCode = run.GetProperty("status_code");
            data = run.GetProperty("data");
            requestType = Enum.Parse(rules, "RequestTypeEnum_REST");
            channel = Enum.Parse(pool, "LOCAL");

            MethodInfo call = social.GetMethod("MakeAndExecuteRequestWithKey", new[] {
                typeof(string), typeof(Dictionary<string, object>), rules, pool });
            if (loggedIn == null || state == null || status == null || statusCode == null ||
                data == null || call == null) return false;

            submit = call;
            return true;
        }
    }
}
