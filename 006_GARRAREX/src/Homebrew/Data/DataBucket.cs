/*
 * Keeps a named bucket of values in one flat dictionary keyed by data path, flattening nested
 * dictionaries into "/"-joined paths and object lists into per-index entries plus an integer count
 * entry. Every insert or update ends in MergeValue, which raises DataAdded or DataChanged for each
 * leaf written. Remove raises DataRemoved for each key it deletes, and ClearData raises a single
 * DataCleared. Copy and Move work on one exact key or on every key under a root path. The Array*
 * methods read the count entry, shift elements with Copy and Move, then rewrite the count.
 * DataPathSet and DataPathRemove validate and strip prefixed paths before delegating to
 * AddOrReplace and Remove.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Homebrew.Data
{
    using Utils = Homebrew.Core.Utils;
    public class DataBucket
    {
        /// <summary>
        /// DataBucketController registers the bucket under this name.
        /// </summary>
        public string Name { get; }
        
        /// <summary>
        /// DataAdded and DataChanged fire once per leaf path written, so merging a nested
        /// dictionary with three leaves raises three events.
        /// </summary>
        public event EventHandler<DataEventArgs> DataAdded;
        public event EventHandler<DataEventArgs> DataChanged;
        public event EventHandler<DataRemovedEventArgs> DataRemoved;
        /// <summary>
        /// ClearData raises only this event, never DataRemoved for the individual keys, and
        /// handlers receive null as the event args.
        /// </summary>
        public event EventHandler DataCleared;
        /// <summary>
        /// The _data field initializer runs before this body, so Merge can fill it. Any DataAdded
        /// events raised here reach no handler, since none can be subscribed yet. A null data
        /// argument leaves the bucket empty.
        /// </summary>
        public DataBucket(string name, IDictionary<string, object> data = null)
        {
            Name = name;
            Merge(data);
        }
        
        /// <summary>
        /// Keys are full data paths and values are leaves only. Null is never stored because every
        /// write path skips it, so a missing key and a null entry are the same thing here.
        /// </summary>
        private readonly IDictionary<string, object> _data = new Dictionary<string, object>();
        
        public bool FindValidEntry<T>(string dataPath, out T output)
        {
            return _data.GetValidEntry(dataPath, out output);
        }
        
        public object GetEntry(string dataPath)
        {
            // Only leaf paths match exactly. Asking for the root of a nested dictionary or array
            // returns null, because those exist only as prefixed keys.
            return _data.TryGetValue(dataPath, out var entry) ? entry : null;
        }
        
        public bool HasArray(string arrayDataPathRoot)
        {
            // An array is detected by its count entry alone. MergeArray writes that entry even for
            // an empty list, so an empty array still reports true.
            var arrayCountDataPath = Utils.PrepareArrayCountDataPath(arrayDataPathRoot);
            return _data.ContainsKey(arrayCountDataPath);
        }

        public bool PrefixSearch(string dataPathRoot)
        {
            // This is a plain string prefix match, so a root of "item" also matches "items/x". An
            // empty root matches whenever the bucket has any entry.
            foreach (var entry in _data.Keys)
            {
                if (entry.StartsWith(dataPathRoot))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetPrefixValues(string prefixDataPath, out Dictionary<string, object> results, bool trimPrefix = true)
        {
            // results is always a new dictionary, even when nothing matches. The return value
            // tells whether it is non-empty.
            results = new Dictionary<string, object>();
            foreach (var entry in _data)
            {
                var dataPath = entry.Key;
                if (dataPath.StartsWith(prefixDataPath))
                {
                    // With trimPrefix, prefix "a/" turns key "a/b/c" into "b/c". Without it the
                    // full path is kept. A key equal to the prefix yields an empty-string key.
                    var resultKey = trimPrefix ? dataPath.Substring(prefixDataPath.Length) : dataPath;
                    results.Add(resultKey, entry.Value);
                }
            }
            return results.Count > 0;
        }
        
        protected virtual void OnDataAdded(DataEventArgs e) => DataAdded?.Invoke(this, e);
        protected virtual void OnDataChanged(DataEventArgs e) => DataChanged?.Invoke(this, e);
        protected virtual void OnDataRemoved(DataRemovedEventArgs e) => DataRemoved?.Invoke(this, e);
        protected virtual void OnDataCleared() => DataCleared?.Invoke(this, null);
        
        public void ClearData()
        {
            // Entries are cleared before the event is raised, so handlers see the empty bucket.
            _data.Clear();
            OnDataCleared();
        }

        public void AddOrReplace(string dataPath, object value)
        {
            // Routes by shape: a dictionary is flattened under dataPath, an object list becomes
            // indexed entries plus a count, and anything else is one leaf. Existing keys under
            // dataPath that the new value lacks are kept. Callers that need a full replace call
            // Remove first, as the strict array methods do.
            if (value is IDictionary<string,object> valueDictionary)
            {
                Merge(valueDictionary, dataPath);
            }
            else if (value is IReadOnlyList<object> valueArray)
            {
                MergeArray(valueArray, dataPath);
            }
            else
            {
                // A null value ends up here and is ignored. A string also lands here as a single
                // leaf, because it is not a list of objects.
                MergeValue(value, dataPath);
            }
        }
        
        public void Remove(string dataPath)
        {
            // An exact key is removed on its own, even if other keys begin with it.
            if (_data.ContainsKey(dataPath))
            {
                _data.Remove(dataPath);
                OnDataRemoved(new DataRemovedEventArgs(dataPath));
            }
            else
            {
                var dataPathLength = dataPath.Length;
                // Matches are collected first so that the dictionary is not changed while its keys
                // are being enumerated. Each removed key raises its own DataRemoved event.
                var dataPathToRemove = new List<string>(_data.Count);
                foreach (var bucketDataPath in _data.Keys)
                {
                    // This uses the same plain prefix match as PrefixSearch. An empty dataPath
                    // with no exact entry removes every entry, one event per key, without raising
                    // DataCleared.
                    if (bucketDataPath.StartsWith(dataPath))
                    {
                        dataPathToRemove.Add(bucketDataPath);
                    }
                }
                foreach (var removeDataPath in dataPathToRemove)
                {
                    _data.Remove(removeDataPath);
                    OnDataRemoved(new DataRemovedEventArgs(removeDataPath));
                }
            }
        }
        
        public void Merge(IDictionary<string, object> data, string dataPathRoot = "")
        {
            if (data == null)
            {
                return;
            }

            foreach (var entry in data)
            {
                // Child keys are joined with "/", so root "player" and key "hp" give "player/hp".
                // An empty root keeps the key unchanged, which is how top-level data is stored.
                var key = dataPathRoot != "" ? ZString.Concat(dataPathRoot, "/", entry.Key) : entry.Key;
                var value = entry.Value;
                // Null values are skipped, so a merge can never delete or blank an existing entry.
                if (value == null)
                {
                    continue;
                }

                if (value is IDictionary<string, object> valueDictionary)
                {
                    // A nested dictionary recurses with the joined key as its new root, so
                    // {"a":{"b":1}} is stored as "a/b" = 1.
                    Merge(valueDictionary, key);
                }
                else if (value is IReadOnlyList<object> valueArray)
                {
                    MergeArray(valueArray, key);
                }
                else
                {
                    MergeValue(value, key);
                }
            }
        }
        
        private void MergeValue(object value, string dataPath)
        {
            if (value == null)
            {
                return;
            }
            
            // An existing key is overwritten and raises DataChanged, even when the new value
            // equals the old one. A new key raises DataAdded.
            if (_data.ContainsKey(dataPath))
            {
                _data[dataPath] = value;
                OnDataChanged(new DataEventArgs(dataPath, value));
            }
            else
            {
                _data.Add(dataPath, value);
                OnDataAdded(new DataEventArgs(dataPath, value));
            }
        }
        
        private void MergeArray(IReadOnlyList<object> valueArray, string dataPath)
        {
            for (var i = 0; i < valueArray.Count; i++)
            {
                // Element paths are built with the false flag here. ArrayFetch and ArrayCopy pass
                // true when building the prefix they match against.
                var newPath = Utils.PrepareArrayDataPath(dataPath, i, false);
                var arrayValue = valueArray[i];
                // A null element writes nothing but still counts toward the stored length. For
                // example, [x, null] leaves index 1 empty with a count of 2.
                if (arrayValue == null)
                {
                    continue;
                }

                if (arrayValue is IDictionary<string,object> valueDictionary)
                {
                    Merge(valueDictionary, newPath);
                }
                else if (arrayValue is IReadOnlyList<object> valueArrayObject)
                {
                    // remap the data path as key-value pairs
                    MergeArray(valueArrayObject, newPath);
                }
                else
                {
                    MergeValue(valueArray[i], newPath);
                }
            }
            
            // merge the array count path
            var valueArrayPath = Utils.PrepareArrayCountDataPath(dataPath);
            // The count is written after the elements, and as an int. Every array method relies on
            // reading it back as an int, treating anything else as 0.
            MergeValue(valueArray.Count, valueArrayPath);
        }

        /// <summary>
        /// A source that is an exact key is copied as one value to the target path. strictCopy has
        /// no effect on that branch.
        /// </summary>
        public void Copy(string sourceDataPath, string targetDataPath, bool strictCopy = false)
        {
            // is the source datapath a single entry
            if (_data.TryGetValue(sourceDataPath, out var copyValue))
            {
                AddOrReplace(targetDataPath, copyValue);
            }
            else
            {
                // is the source datapath a dictionary entry?
                var found = false;
                // Otherwise each key under the source root is remapped: the text after the source
                // root is appended to the target root. Results are gathered first so that writes
                // do not change _data while it is being enumerated.
                var copy = new Dictionary<string, object>(_data.Count);
                var remove = new List<string>();
                var cleanSource = Utils.CreateRootDataPath(sourceDataPath);
                var cleanTarget = Utils.CreateRootDataPath(targetDataPath);
                foreach (var key in _data)
                {
                    if (key.Key.StartsWith(cleanSource))
                    {
                        var newKey = ZString.Concat(cleanTarget, key.Key.Substring(cleanSource.Length));
                        copy[newKey] = key.Value;
                        found = true;
                    }

                    // In strict mode every existing key under the target root is a removal
                    // candidate. Keys that the copy rewrites are taken off that list below, so
                    // only leftovers the source lacks get removed.
                    if (strictCopy && key.Key.StartsWith(cleanTarget))
                    {
                        remove.Add(key.Key);
                    }
                }
                
                // copy the data to the new location
                foreach (var newEntry in copy)
                {
                    // Stored values are never dictionaries or object lists, so AddOrReplace writes
                    // each one as a single leaf.
                    AddOrReplace(newEntry.Key, newEntry.Value);
                    if (strictCopy)
                    {
                        remove.Remove(newEntry.Key);
                    }
                }
                
                // remove any data at the target key that is not within the source key
                foreach (var removeKey in remove)
                {
                    // Removals run after all writes, so handlers see the new values arrive before
                    // the stale keys go.
                    Remove(removeKey);
                }
                
                if (!found)
                {
                    // A missing source is only logged. In strict mode the target's keys have still
                    // been removed above, because nothing was copied to save them.
                    LogService.LogError($"Data bucket copy failed to find data path: {sourceDataPath}");
                }
            }
        }
        
        public void Move(string sourceDataPath, string targetDataPath, bool strictMove = false)
        {
            // is the source datapath a single entry
            if (_data.TryGetValue(sourceDataPath, out var moveValue))
            {
                // The value is written to the target before the source is removed, so it always
                // exists at one of the two paths when events fire.
                AddOrReplace(targetDataPath, moveValue);
                Remove(sourceDataPath);
            }
            else
            {
                // is the source datapath a dictionary entry?
                var move = new Dictionary<string, KeyValuePair<string,object>>(_data.Count);
                var remove = new List<string>();
                var cleanSource = Utils.CreateRootDataPath(sourceDataPath);
                var cleanTarget = Utils.CreateRootDataPath(targetDataPath);
                foreach (var key in _data)
                {
                    if (key.Key.StartsWith(cleanSource))
                    {
                        var newKey = ZString.Concat(cleanTarget, key.Key.Substring(cleanSource.Length));
                        move[key.Key] = new KeyValuePair<string, object>(newKey, key.Value);
                    }

                    if (strictMove && key.Key.StartsWith(cleanTarget))
                    {
                        remove.Add(key.Key);
                    }
                }
                
                // copy the data to the new location and remove the old key
                foreach (var moveEntry in move)
                {
                    var data = moveEntry.Value;
                    AddOrReplace(data.Key, data.Value);
                    Remove(moveEntry.Key);
                    // A moved-in key is no longer a leftover. In non-strict mode the list is empty
                    // and this does nothing.
                    remove.Remove(data.Key);
                }
                
                // remove any data at the target key that is not within the source key
                foreach (var removeKey in remove)
                {
                    // In strict mode this clears target keys that the source did not supply,
                    // matching the strict behaviour of Copy.
                    Remove(removeKey);
                }
            }
        }
        
        private static bool ValidDataPath(string dataPath)
        {
            // Accepts whatever Utils.ValidDataPath allows with these flags, plus any path starting
            // with "bucket/", which StripDataPathPrefix then removes.
            return Homebrew.Core.Utils.ValidDataPath(dataPath, false, true) || dataPath.StartsWith("bucket/");
        }
        
        private string StripDataPathPrefix(string dataPath)
        {
            // "@bucket/" is stripped first and then "bucket/". So "@bucket/bucket/x" and
            // "bucket/x" both become "x", and other paths pass through unchanged.
            var strippedDataPath = dataPath.StartsWith("@bucket/") ? dataPath.Substring("@bucket/".Length) : dataPath;
            if (strippedDataPath.StartsWith("bucket/"))
            {
                strippedDataPath = strippedDataPath.Substring("bucket/".Length);
            }
            return strippedDataPath;
        }
        
        /// <summary>
        /// Each entry is checked on its own. A bad key or a non-primitive value is logged and
        /// skipped, and the remaining entries still apply.
        /// </summary>
        public void DataPathSet(IDictionary<string, object> dataPathValues)
        {
            foreach (var kvp in dataPathValues)
            {
                if (!ValidDataPath(kvp.Key))
                {
                    LogService.LogError($"Data bucket set data paths requires data path keys: {kvp.Key}");
                    continue;
                }
                
                var targetDataPath = StripDataPathPrefix(kvp.Key);
                var value = kvp.Value;
                // Only string, bool, int, float and double pass, so AddOrReplace always takes its
                // single-leaf branch. A null value fails this check and is logged.
                if (!(value is string || value is bool || value is int || value is float || value is double))
                {
                    LogService.LogError($"Data bucket set data paths requires values to be primitives: {kvp.Key}");
                    continue;
                }
                
                AddOrReplace(targetDataPath, value);
            }
        }
        
        /// <summary>
        /// Uses the same key validation and prefix stripping as DataPathSet, then Remove, so one
        /// path may drop a single leaf or everything under it.
        /// </summary>
        public void DataPathRemove(IEnumerable<string> dataPaths)
        {
            foreach (var dataPath in dataPaths)
            {
                if (!ValidDataPath(dataPath))
                {
                    LogService.LogError($"Data bucket set data paths requires data path keys: {dataPath}");
                    continue;
                }

                var targetDataPath = StripDataPathPrefix(dataPath); 
                Remove(targetDataPath);
            };
        }

        public void ArrayAdd(string arrayDataPath, object data)
        {
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPath);
            if (_data.ContainsKey(countDataPath))
            {
                // copy the entry to the end of the array
                var count = _data[countDataPath] is int intValue ? intValue : 0;
                // The new element goes at index count. For example, with count 3 it is written at
                // index 3 and the count becomes 4.
                var newDataPath = Utils.PrepareArrayDataPath(arrayDataPath, count);
                AddOrReplace(newDataPath, data);
                MergeValue(count + 1, countDataPath);
            }
            else
            {
                // create a new array with a single entry
                MergeArray(new[]{data}, arrayDataPath);
            }
        }

        public void ArrayInsert(string arrayDataPath, object data, int index = -1)
        {
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPath);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket insert array entry targets an array that does not exist: {arrayDataPath}");
                return;
            }
            var count = _data[countDataPath] is int intValue ? intValue : 0;
            // An index of -1 means append. An index equal to count is handed to ArrayAdd.
            index = index == -1 ? count : index;
            if (index > count)
            {
                LogService.LogError($"Data bucket insert array entry '{arrayDataPath}' index is out of bounds '{index}'");
                return;
            }

            if (index == count)
            {
                ArrayAdd(arrayDataPath, data);
                return;
            }

            // each element is moved up by one
            for (var i = count - 1; i >= index; i--)
            {
                // Elements are shifted from the top down, so each one is copied to i + 1 before
                // that slot is reused. The strict copy removes keys the target had but the source
                // lacks. For example, with count 3 and index 1: copy 2 to 3, then 1 to 2, write
                // index 1, and set the count to 4.
                var sourceDataPath = Utils.PrepareArrayDataPath(arrayDataPath, i);
                var targetDataPath = Utils.PrepareArrayDataPath(arrayDataPath, i + 1);
                Copy(sourceDataPath, targetDataPath,true);
            }
            
            // store the data at the index
            var insertDataPath = Utils.PrepareArrayDataPath(arrayDataPath, index);
            AddOrReplace(insertDataPath, data);
            
            // increment the data path count
            MergeValue(count + 1, countDataPath);
        }

        public void ArrayReplace(string arrayDataPath, object data, int index = -1, bool strictReplace = false)
        {
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPath);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket replace array entry targets an array that does not exist: {arrayDataPath}");
                return;
            }
            
            var count = _data[countDataPath] is int intValue ? intValue : 0;
            var max = count - 1;
            // An index of -1 targets the last element, so a count of 4 gives index 3.
            index = index == -1 ? max : index;
            if (index >= count)
            {
                LogService.LogError($"Data bucket replace array entry '{arrayDataPath}' index is out of bounds '{index}' for size '{count}'");
                return;
            }

            var replaceDataPath = Utils.PrepareArrayDataPath(arrayDataPath, index);
            // Strict mode removes every key under the element first, so the new data replaces it
            // entirely. Otherwise keys the new data lacks stay in place.
            if (strictReplace)
            {
                Remove(replaceDataPath);
            }
            AddOrReplace(replaceDataPath, data);
        }
        
        public void ArrayReplaceByValue(string arrayDataPath, string key, object value, object data, bool onlyFirst = true, bool strictReplace = false)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                LogService.LogError($"Data bucket replace array entry by value requires a key: {arrayDataPath}");
                return;
            }
            
            // Double is not accepted here, unlike in DataPathSet. A null value fails the check and
            // logs an empty type name.
            if (!(value is string || value is int || value is bool || value is float))
            {
                LogService.LogError($"Data bucket replace array entry by value requires a primitive value but received '{value?.GetType()}': {arrayDataPath}");
                return;
            }
            
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPath);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket replace array entry by value targets an array that does not exist: {arrayDataPath}");
                return;
            }

            // Values are compared as strings from Convert.ToString. So int 5 matches a stored "5",
            // and bool true matches a stored "True".
            var searchDataStr = Convert.ToString(value);
            var count = _data[countDataPath] is int intValue ? intValue : 0;
            
            var found = false;
            for (var i = 0; i < count; i++)
            {
                // Looks up the key field inside element i. Elements without that field are
                // skipped.
                var dataPath = Utils.CreateArrayDataPath(arrayDataPath, i, key);
                if (_data.TryGetValue(dataPath, out var dataValue))
                {
                    var dataStr = Convert.ToString(dataValue);
                    if (dataStr == searchDataStr)
                    {
                        var replaceDataPath = Utils.PrepareArrayDataPath(arrayDataPath, i);
                        if (strictReplace)
                        {
                            Remove(replaceDataPath);
                        }
                        AddOrReplace(replaceDataPath, data);
                        
                        found = true;
                        // With onlyFirst the scan stops at the first match. Otherwise every
                        // matching element is replaced.
                        if (onlyFirst)
                        {
                            break;
                        }
                    }
                }
            }
            if (!found)
            {
                // Finding no match is a warning rather than an error, and the bucket is left
                // unchanged.
                LogService.LogWarning(
                    $"Data bucket replace array entry by value did not find '{key}' in data path: {arrayDataPath}");  
            }
        }

        public void ArrayRemove(string arrayDataPath, int index = -1)
        {
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPath);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket remove array entry targets an array that does not exist: {arrayDataPath}");
                return;
            }

            var count = _data[countDataPath] is int intValue ? intValue : 0;
            var max = count - 1;
            var maxCopyDelta = max - 1;
            // An index of -1 removes the last element.
            index = index == -1 ? max : index;
            if (index >= count)
            {
                LogService.LogError($"Data bucket remove array entry '{arrayDataPath}' index is out of bounds '{index}' for size '{count}'");
                return;
            }

            // remove the last element
            if (index == max)
            {
                // The last element has nothing after it to shift, so its keys are simply removed.
                var removeDataPath = Utils.PrepareArrayDataPath(arrayDataPath, index);
                Remove(removeDataPath);
            }
            else
            {
                // replace the entries down the array
                for (var i = index; i < maxCopyDelta; i++)
                {
                    // Elements after index are shifted down with strict copies, leaving the last
                    // one for the Move below. For example, with count 5 and index 1: copy 2 to 1
                    // and 3 to 2, move 4 to 3, and set the count to 4.
                    var sourceDataPath = Utils.PrepareArrayDataPath(arrayDataPath, i + 1);
                    var targetDataPath = Utils.PrepareArrayDataPath(arrayDataPath, i);
                    Copy(sourceDataPath, targetDataPath,true);
                }
                
                // move the last element down by one
                {
                    // Move rather than Copy is used so the old last index is emptied, leaving
                    // indices 0 to count - 2 in use.
                    var sourceDataPath = Utils.PrepareArrayDataPath(arrayDataPath, max);
                    var targetDataPath = Utils.PrepareArrayDataPath(arrayDataPath, maxCopyDelta);
                    Move(sourceDataPath, targetDataPath, true);
                }
            }
            
            // decrement the data path count 
            MergeValue(count - 1, countDataPath);
        }
        
        public void ArrayRemoveByValue(string arrayDataPath, string key, object value, bool onlyFirst = true)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                LogService.LogError($"Data bucket remove array entry by value requires a key: {arrayDataPath}");
                return;
            }
            
            if (!(value is string || value is int || value is bool || value is float))
            {
                LogService.LogError($"Data bucket remove array entry by value requires a primitive value but received '{value?.GetType()}': {arrayDataPath}");
                return;
            }
            
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPath);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket remove array entry by value targets an array that does not exist: {arrayDataPath}");
                return;
            }

            var searchDataStr = Convert.ToString(value);
            var count = _data[countDataPath] is int intValue ? intValue : 0;
            
            // Indices are gathered first and removed afterwards, because each removal shifts later
            // elements down.
            var found = new List<int>();
            for (var i = 0; i < count; i++)
            {
                var dataPath = Utils.CreateArrayDataPath(arrayDataPath, i, key);
                if (_data.TryGetValue(dataPath, out var dataValue))
                {
                    var dataStr = Convert.ToString(dataValue);
                    if (dataStr == searchDataStr)
                    {
                        found.Add(i);
                        if (onlyFirst)
                        {
                            break;
                        }
                    }
                }
            }

            if (found.Count > 0)
            {
                // Removing from the highest index keeps earlier indices valid. With matches [1,
                // 3], index 3 goes first; removing 1 first would move the old element 3 to index
                // 2.
                for (var j = found.Count - 1; j >= 0; j--)
                {
                    ArrayRemove(arrayDataPath, found[j]);
                }
            }
            else
            {
                LogService.LogWarning(
                    $"Data bucket remove array entry by value did not find '{key}' in data path: {arrayDataPath}");
            }
        }

        public List<object> ArrayFetch(string arrayDataPathRoot, List<string> keys = null)
        {
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPathRoot);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket fetch array entry targets an array that does not exist: {arrayDataPathRoot}");
                // Returns null, not an empty list, when the array has no count entry.
                return null;
            }
            
            var count = _data[countDataPath] is int intValue ? intValue : 0;
            var results = new List<object>(count);
            for (var i = 0; i < count; i++)
            {
                // One dictionary is added per index even when nothing matches, so the result
                // length always equals the stored count.
                var result = new Dictionary<string, object>();
                var arrayDataPath = Utils.PrepareArrayDataPath(arrayDataPathRoot, i, true);
                foreach (var entry in _data)
                {
                    // Each element scans the whole bucket, so the cost grows with the count times
                    // the number of entries.
                    if (entry.Key.StartsWith(arrayDataPath))
                    {
                        // The element prefix is cut from the key, leaving the path inside the
                        // element. keys filters on that relative path, and a null or empty keys
                        // list keeps everything.
                        var entryKey = entry.Key.Replace(arrayDataPath, "");
                        if (keys == null || keys.Count == 0 || keys.Contains(entryKey))
                        {
                            result.Add(entryKey, entry.Value);
                        }
                    }
                }
                results.Add(result);
            }
            return results;
        }
        
        public void ArrayCopy(string dataPathRoot, string arrayDataPathRoot, bool strictCopy = false, List<string> keys = null)
        {
            var countDataPath = Utils.PrepareArrayCountDataPath(arrayDataPathRoot);
            if (!_data.ContainsKey(countDataPath))
            {
                LogService.LogError($"Data bucket copy array targets an array that does not exist: {arrayDataPathRoot}");
                return;
            }
            
            var count = _data[countDataPath] is int intValue ? intValue : 0;
            for (var i = 0; i < count; i++)
            {
                // Copies the data under dataPathRoot into every element of the array;
                // sourceDataPath is the element being written. A count of 3 means three copies.
                var sourceDataPath = Utils.PrepareArrayDataPath(arrayDataPathRoot, i, true);
                if (keys == null || keys.Count == 0)
                {
                    // Without keys, the whole dataPathRoot subtree is copied into each element.
                    // strictCopy then also removes element keys that the subtree lacks.
                    Copy(dataPathRoot, sourceDataPath, strictCopy);
                }
                else
                {
                    if (strictCopy)
                    {
                        // With keys in strict mode, the element is cleared first so only the
                        // listed keys remain. Each per-key Copy is strict as well.
                        Remove(sourceDataPath);
                    }
                    foreach (var key in keys)
                    {
                        var copySourceDataPath = Utils.CreateDataPath(dataPathRoot, key);
                        var copyTargetDataPath = Utils.CreateDataPath(sourceDataPath, key);
                        Copy(copySourceDataPath, copyTargetDataPath, strictCopy);
                    }
                }
            }
        }
    }
}
