/*
 * Keeps named data buckets, a stack of local contexts, event listeners keyed by event type, and a
 * map from components to their binding components, all as instance fields. Resolve picks a bucket
 * for an address such as "@bucket/path?query", reads the entry, follows any string starting with
 * "@" to another address while guarding against cycles, and merges query pairs into the
 * "parameter" entry of dictionary results. Bind and BindComponent push a temporary "local" bucket,
 * let each DataBindingComponent resolve, then pop it. UpdateData writes values back into named
 * buckets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;
using GARRAREX;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Experimental
{
    [ServiceImplementation]
    public class GARRAREXDataBinding
    {
        /// <summary>
        /// Pairs the bucket served as "local" with an optional event handler; instances live only
        /// on the local context stack.
        /// </summary>
        public class LocalContext
        {
            public readonly DataBucket                 Bucket;
            public readonly Action<string, IDictionary<string, object>>  EventHandler;

            public LocalContext(DataBucket lBucket, Action<string, IDictionary<string, object>> lEventHandler)
            {
                Bucket = lBucket;
                EventHandler = lEventHandler;
            }
        }

        /// <summary>
        /// Exposes the live listener dictionary, so changes made through it affect Resolve and
        /// TriggerEvent.
        /// </summary>
        public IDictionary<string, Action<string, IDictionary<string, object>>> EventListeners =>
            s_EventListenerCollection;

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the event type is already registered.
        /// </summary>
        public void RegisterEventListener(string lEventType,
            Action<string, IDictionary<string, object>> lEventHandler)
        {
            s_EventListenerCollection.Add(lEventType, lEventHandler);
        }

        /// <summary>
        /// Reads JSON from a file system path or, when resourcePath is true, from a TextAsset under
        /// Resources, and registers it as a bucket; if the name is already taken the new bucket is
        /// not stored.
        /// </summary>
        public void LoadLocalData(string lBucketName, string lFilePath, bool resourcePath, DataBucket.Mode lBuckedMode)
        {
            var data = JsonReader.Deserialize<Dictionary<string, object>>(
                (!resourcePath ? File.ReadAllText(lFilePath) : Resources.Load<TextAsset>(lFilePath).text));

            DataBucket bucket = new DataBucket(lBucketName, lBuckedMode, data);

            RegisterBucket(bucket);
        }

        /// <summary>
        /// Null assets are ignored; data loaded this way always becomes a Static bucket.
        /// </summary>
        public void LoadLocalData(string lBucketName, TextAsset dataFile)
        {
            if (dataFile == null) return;
            
            var data = JsonReader.Deserialize<Dictionary<string, object>>(dataFile.text);
            DataBucket bucket = new DataBucket(lBucketName, DataBucket.Mode.Static, data);

            RegisterBucket(bucket);
        }

        /// <summary>
        /// The first binding component registered for a component is kept; later calls for the same
        /// component change nothing.
        /// </summary>
        public void RegisterBackwardsDataBindingComponent(MonoBehaviour lComponent,
            DataBindingComponent lBindingComponent)
        {
            if (!s_BackwardsDataBindingCollection.ContainsKey(lComponent))
            {
                s_BackwardsDataBindingCollection.Add(lComponent, lBindingComponent);
            }
        }

        public void DeRegisterBackwardsDataBindingComponent(MonoBehaviour lComponent)
        {
            if (s_BackwardsDataBindingCollection.ContainsKey(lComponent))
            {
                s_BackwardsDataBindingCollection.Remove(lComponent);
            }
        }

        /// <summary>
        /// Names are unique: a second bucket with an existing name is not stored and false is
        /// returned.
        /// </summary>
        public bool RegisterBucket(DataBucket lBucket)
        {
            bool success = false;
            if (!s_BucketCollection.ContainsKey(lBucket.Name))
            {
                s_BucketCollection.Add(lBucket.Name, lBucket);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Buckets created from a name, or a name and data, without a mode are Dynamic.
        /// </summary>
        public bool RegisterBucket(string lName, IDictionary<string, object> lData)
        {
            var bucket = new DataBucket(lName, DataBucket.Mode.Dynamic, data: lData);

            return RegisterBucket(bucket);
        }

        public bool RegisterBucket(string lName)
        {
            var bucket = new DataBucket(lName, DataBucket.Mode.Dynamic, new Dictionary<string, object>());

            return RegisterBucket(bucket);
        }

        public bool RegisterBucket(string lName, IDictionary<string, object> lData, DataBucket.Mode dataBucketMode)
        {
            var bucket = new DataBucket(lName, dataBucketMode, data: lData);

            return RegisterBucket(bucket);
        }

        /// <summary>
        /// Returns false when no bucket has that name.
        /// </summary>
        public bool DeregisterBucket(string lName)
        {
            return s_BucketCollection.Remove(lName);
        }

        /// <summary>
        /// Contexts nest: the innermost push is what "local" refers to until it is popped, so each
        /// push needs a matching pop.
        /// </summary>
        private void PushLocalContext(DataBucket lBucket, Action<string, IDictionary<string, object>> lEventHandler = null)
        {
            s_LocalBucketStack.Push(new LocalContext(lBucket, lEventHandler));
        }

        private void PopLocalContext()
        {
            s_LocalBucketStack.Pop();
        }

        /// <summary>
        /// Null when the stack is empty, that is outside Bind, BindComponent with local data, or
        /// Resolve with local data.
        /// </summary>
        public LocalContext GetLocalContext()
        {
            return s_LocalBucketStack.Count <= 0 ? null : s_LocalBucketStack.Peek();
        }

         /// <summary>
         /// Makes lLocalData visible as the "local" bucket for this one resolve, with no event
         /// handler.
         /// </summary>
         public bool Resolve<T>(string lDataPath, out T lOutput, IDictionary<string, object> lLocalData)
        {
            var localBucket = new DataBucket("local", DataBucket.Mode.Static, lLocalData);
            PushLocalContext(localBucket);
            
            var doesResolve = Resolve(lDataPath, out lOutput);
            PopLocalContext();
            
            return doesResolve;
        }
        /// <summary>
        /// Returns false when the bucket or entry is missing, a followed address is not valid or a
        /// cycle is found.
        /// </summary>
        public bool Resolve<T>(string lDataPath, out T lOutput)
        {
            // Each pass of the loop below resolves one address; a found string starting with "@"
            // replaces dataPath and starts another pass.
            var dataPath = new DataPath(lDataPath);
            lOutput = default;

            DataBucket searchBucket = null;
            
            // resolve data path - will potentially require a chain
            bool resolveComplete = false;
            
            // track all searchPaths through chained resolves, each with its bucket
            var searchPaths = new List<string> {dataPath.Bucket + ":" + dataPath.Path};
            string output;
            while (resolveComplete == false)
            {
                switch (dataPath.Bucket)
                {
                    case "local":
                        var lContext = GetLocalContext();

                        if (lContext != null)
                        {
                            searchBucket = lContext.Bucket;
                        }
                        else
                        {
                            searchBucket = null;
                            LogService.LogError("Local context needed for " + lDataPath);
                        }
                        
                        break;

                    // "this" keeps the bucket of the previous pass, so it only works inside a
                    // chain; as the first address searchBucket is still null and the call returns
                    // false.
                    case "this":
                        break;

                    default:
                        if (s_BucketCollection.TryGetValue(dataPath.Bucket, out var bucket))
                        {
                            searchBucket = bucket;
                        }
                        else
                        {
                            searchBucket = null;
                            foreach (var kvp in s_EventListenerCollection)
                            {
                                // A listener matches when its key occurs anywhere in the bucket
                                // name, unlike TriggerEvent, which needs the exact scheme; with a
                                // listener "action" and no bucket of that name,
                                // "@action/close?fade=1" returns {"uri": "action/close",
                                // "parameter": {"fade": "1"}}.
                                if (dataPath.Bucket.Contains(kvp.Key))
                                {
                                    var uri = dataPath.Bucket + "/" + dataPath.Path;

                                    var parameter = new Dictionary<string, object>();
                                    Dictionary<string, object> lJson = new Dictionary<string, object>()
                                    {
                                        {"uri", uri},
                                        {"parameter", parameter}
                                    };
                                    
                                    Dictionary<string, object> ret = new Dictionary<string, object>();
                                    PopulateActionDict( lJson, dataPath, ref ret);

                                    object retVal = ret;
                                    // The cast only succeeds when T can hold a Dictionary<string,
                                    // object>, such as object or IDictionary<string, object>;
                                    // other T throw InvalidCastException.
                                    lOutput = (T)retVal;
                                    return true;
                                }
                            }
                        }
                        break;
                }
                
                // did we not find a bucket?
                if (searchBucket == null)
                {
                    return false;
                }
                
                // stars indicate special searching
                if (dataPath.Path.Contains("*"))
                {
                    // Stars at either end are trimmed and the rest split on "/": "*items/red*"
                    // looks up the entry "items" and keeps list items whose text contains "red",
                    // or the values of dictionary entries whose keys contain "red".
                    var stripped = dataPath.Path.Trim(new char[]{'*'});
                    var searchStrings = stripped.Split('/');
                    
                    object entry = null;
                    var found = searchBucket.FindValidEntry<object>(searchStrings[0], out entry);

                    if (found)
                    {
                        // if array
                        object foundParams = null;
                        if (entry.GetType() == typeof(List<object>))
                        {
                            var list = (List<object>) entry;
                            foundParams = list.FindAll(item => {return item.ToString().Contains(searchStrings[1]); });
                        }
                        
                        // if dict
                        if (entry.GetType() == typeof(Dictionary<string, object>))
                        {
                            var dictionary = (Dictionary<string, object>) entry;
                            foundParams = dictionary.Where(item => {return item.Key.Contains(searchStrings[1]); })
                                .ToDictionary(k => k.Key, v=> v.Value).Values.ToList();

                        }
                        
                        // If the entry is neither a List<object> nor a Dictionary<string, object>,
                        // foundParams stays null; otherwise the result is a List<object>, so T
                        // must be able to hold one.
                        lOutput = (T) foundParams;
                    }
                    else
                    {
                        // A missing leading entry returns false with the default value.
                        lOutput = default;
                        return false;
                    }

                }
                else
                {
                    // if no data found
                    if (!searchBucket.FindValidEntry(dataPath.Path, out lOutput))
                    {
                        lOutput = default;
                        return false;
                    }
                }
               
                
                // if its a string and data path its re-resolveable
                output = lOutput as string;
                if (output != null && output.StartsWith("@"))
                {
                    var newDataPath = new DataPath(output);

                    // if data path is valid
                    if (!newDataPath.IsValid)
                    {
                        return false;
                    }
                    
                    // test for circular reference; "this" names the bucket that held the reference
                    var searchPath = (newDataPath.Bucket == "this" ? searchBucket.Name : newDataPath.Bucket) + ":" + newDataPath.Path;
                    // Addresses are compared as "bucket:path" without their query; if A:x holds
                    // "@B/y" and B:y holds "@A/x", the chain stops on reaching A:x again, since
                    // the seed entry already holds it.
                    if (searchPaths.Contains(searchPath))
                    {
                        LogService.LogError("Circular reference found! " + searchPath);
                        lOutput = default;
                        return false;
                    }
                            
                    searchPaths.Add(searchPath);
                    // The query of the new address replaces the old one, and searchBucket keeps
                    // its value so that a following "this" refers to it.
                    dataPath = newDataPath;
                    continue;
                }

                // for everything else - if its a dict, check to see if its function
                if (lOutput?.GetType() == typeof(Dictionary<string, object>))
                {
                    // Dictionary results go through PopulateActionDict so the current address's
                    // query lands in their "parameter" entry; dictionaries without that key come
                    // back unchanged.
                    Dictionary<string, object> ret = new Dictionary<string, object>();
                    PopulateActionDict( lOutput, dataPath, ref ret);

                                
                    object retVal = ret;
                    lOutput = (T)retVal;
                }

                resolveComplete = true;
            }

            return true;
        }
        
        
        
        /// <summary>
        /// Points outputDict at the given dictionary itself, not a copy, and writes query pairs
        /// into its "parameter" dictionary, which must be a Dictionary&lt;string, object&gt;,
        /// replacing existing keys. Repeated query names arrive comma-joined, as
        /// NameValueCollection does, so "?a=1&amp;a=2" stores "1,2".
        /// </summary>
        private void PopulateActionDict( object data, DataPath outputDataPath, ref Dictionary<string, object> outputDict)
        {
            outputDict = data as Dictionary<string, object>;

            if (!outputDict.ContainsKey("parameter"))
            {
                return;
            }
            
            // merge queries into one parameter dict
            var lParams = (Dictionary<string, object>) outputDict["parameter"];
            var keys = outputDataPath.DataQuery.AllKeys;
            for (int i = 0; i < keys.Length; i++)
            {
                if (lParams.ContainsKey(keys[i]))
                {
                    lParams[keys[i]] = outputDataPath.DataQuery[keys[i]];
                }
                else
                {
                    lParams.Add(keys[i], outputDataPath.DataQuery[keys[i]]);
                }
            }

            outputDict["parameter"] = lParams;

        }


        public DataBucket GetBucket(string lName)
        {
            // Without a local context the name "local" falls through to the named buckets.
            if (lName == "local")
            {
                var lContext = GetLocalContext();

                if (lContext != null)
                {
                    return lContext.Bucket;
                }
            }

            if (s_BucketCollection.TryGetValue(lName, out var bucket))
            {
                return bucket;
            }

            return null;
        }
        

        /// <summary>
        /// Passes the address to every DataBindingComponent under lRoot, inactive ones included.
        /// </summary>
        public void SetLocalBindingListener(Transform lRoot, string dataAddress)
        {
            var bindings = lRoot.GetComponentsInChildren<DataBindingComponent>(true);

            foreach (var b in bindings)
            {
                b.UpdateBindingListener(dataAddress);
            }
            
        }

        /// <summary>
        /// Every binding is resolved even after one fails, and the result is false if any failed.
        /// The local bucket is popped before returning, so bindings only see this "local" data
        /// during the call.
        /// </summary>
        public bool Bind(Transform lRoot, IDictionary<string, object> lLocalData = null, Action<string, IDictionary<string, object>> lLocalEventHandler = null)
        {
            bool success = true;

            var localBucket = new DataBucket("local", DataBucket.Mode.Static, lLocalData);
            PushLocalContext(localBucket, lLocalEventHandler);
            
            var bindings = lRoot.GetComponentsInChildren<DataBindingComponent>(true);
            foreach (var binding in bindings)
            {
                if (!binding.Resolve())
                {
                    success = false;
                }
            }
            
            PopLocalContext();


            return success;
        }

        public void BindComponent(DataBindingComponent component, IDictionary<string, object> lLocalData = null,
            Action<string, IDictionary<string, object>> lLocalEventHandler = null)
        {
            // Without local data nothing is pushed and the handler is ignored, so the component
            // resolves against whichever local context is already on the stack, if any.
            if (lLocalData != null)
            {
                var localBucket = new DataBucket("local", DataBucket.Mode.Static, lLocalData);
                PushLocalContext(localBucket, lLocalEventHandler);
            }

            component.Resolve();
           
            if (lLocalData != null)
            {
                PopLocalContext();
            }
        }

        /// <summary>
        /// Only registered named buckets can be written; "local" and unknown bucket names return
        /// false with nothing changed. The query part of the address is ignored.
        /// </summary>
        public bool UpdateData(string lDataPath, object lValue)
        {
            var dataPath = new DataPath(lDataPath);

            DataBucket bucket = null;
            if (dataPath.Bucket != "local")
            {
                // try to find from main
                s_BucketCollection.TryGetValue(dataPath.Bucket, out bucket);
            }

            //if couldnt be found
            if (bucket == null)
            {
                return false;
            }

            // add or replace incoming data update into the bucket
            bucket.AddOrReplace(dataPath.Path, lValue);

            return true;
        }

        /// <summary>
        /// The result of UpdateData is discarded, so a failed write shows only as this log line.
        /// </summary>
        public void SendUpdatedData(string lDataPath, object lValue)
        {
            LogService.Log("Sending data to path " + lDataPath + " Value " + lValue);

            UpdateData(lDataPath, lValue);
        }

        public void TriggerEvent(string lActionURI, IDictionary<string, object> lPayload)
        {
            var uriObject = new Uri(lActionURI);
            if (s_EventListenerCollection.TryGetValue(uriObject.Scheme, out Action<string, IDictionary<string, object>> eventListener))
            {
                eventListener(lActionURI, lPayload);
            }
        }

        /// <summary>
        /// Forwards to the binding component registered for lComponent; unregistered components are
        /// ignored.
        /// </summary>
        public void MarkAsDirty(MonoBehaviour lComponent, string lBindID)
        {
            if (s_BackwardsDataBindingCollection.ContainsKey(lComponent))
            {
                s_BackwardsDataBindingCollection[lComponent].MarkAsDirty(lComponent, lBindID);
            }
        }

        #region VARS

        /// <summary>
        /// Local contexts pushed by Bind, BindComponent and the local-data Resolve; only the top
        /// one is read.
        /// </summary>
        private readonly Stack<LocalContext>                      s_LocalBucketStack      = new Stack<LocalContext>();
        /// <summary>
        /// Named buckets, read by Resolve, GetBucket and UpdateData.
        /// </summary>
        private readonly IDictionary<string, DataBucket>          s_BucketCollection      = new Dictionary<string, DataBucket>();
        /// <summary>
        /// Event handlers keyed by event type; Resolve matches keys by substring of the bucket
        /// name, TriggerEvent by exact URI scheme.
        /// </summary>
        private readonly IDictionary<string, Action<string, IDictionary<string, object>>> s_EventListenerCollection = new Dictionary<string, Action<string, IDictionary<string, object>>>();
        /// <summary>
        /// Components mapped to the binding component that MarkAsDirty forwards to.
        /// </summary>
        private readonly IDictionary<MonoBehaviour, DataBindingComponent> s_BackwardsDataBindingCollection = new Dictionary<MonoBehaviour, DataBindingComponent>();

        #endregion
    }
}
