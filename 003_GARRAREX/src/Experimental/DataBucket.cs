/*
 * Stores data as a flat dictionary keyed by '/'-separated paths, and raises add, change, remove
 * and clear events as entries change. Nested dictionaries are never stored as values: Merge and
 * AddOrReplace flatten them into one path per leaf. Remove, Copy and Move accept either an exact
 * key or a path prefix that covers many keys. A separate per-path list holds registered data
 * listeners, and the mode is reported to callers such as DataBinding, which register listeners
 * only on dynamic buckets.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Experimental
{
    public class DataBucket
    {
        public enum Mode
        {
            Static,
            Dynamic
        }


        /// <summary>
        /// Set once at construction. Inside the bucket it is only read back by GetMode.
        /// </summary>
        private readonly Mode _mode;
        public string Name { get; }

        public event EventHandler<DataEventArgs> DataAdded;

        public event EventHandler<DataEventArgs> DataChanged;

        public event EventHandler<DataRemovedEventArgs> DataRemoved;

        public event EventHandler DataCleared;

        private const string PathSep = "/";

        private readonly IDictionary<string, object> _data = new Dictionary<string, object>();

        /// <summary>
        /// Listeners are kept apart from the data, so removing or clearing data leaves them
        /// registered.
        /// </summary>
        private readonly IDictionary<string, IList<IDataListener>> _dataListenerCollection = new Dictionary<string, IList<IDataListener>>(2);

        public DataBucket(string name, Mode mode = Mode.Dynamic, IDictionary<string, object> data = null)
        {
            Name = name;
            _mode = mode;

            // A null initial dictionary is allowed because Merge returns at once, leaving the
            // bucket empty.
            Merge(data);
        }

        public bool FindValidEntry<T>(string lDataPath, out T lOutput)
        {
            return _data.GetValidEntry<T>(lDataPath, out lOutput);
        }

        public Mode GetMode()
        {
            return _mode;
        }

        public void AddDataListener(string lDataPath, IDataListener lListener)
        {
            if (!_dataListenerCollection.ContainsKey(lDataPath))
            {
                _dataListenerCollection.Add(lDataPath, new List<IDataListener>());
            }
            
            // No duplicate check: the same listener added twice is stored twice.
            _dataListenerCollection[lDataPath].Add(lListener);
        }

        public void RemoveDataListener(string lDataPath, IDataListener lListener)
        {
            if (_dataListenerCollection.ContainsKey(lDataPath))
            {
                // List.Remove drops only the first occurrence, so one call undoes one
                // AddDataListener.
                _dataListenerCollection[lDataPath].Remove(lListener);
            }
        }

        public void RemoveDataListener(IDataListener lListener)
        {
            foreach (var kvp in _dataListenerCollection)
            {
                if (kvp.Value.Contains(lListener))
                {
                    kvp.Value.Remove(lListener);
                }
            }
        }

        protected virtual void OnDataAdded(DataEventArgs e) => DataAdded?.Invoke(this, e);
        protected virtual void OnDataChanged(DataEventArgs e) => DataChanged?.Invoke(this, e);
        protected virtual void OnDataRemoved(DataRemovedEventArgs e) => DataRemoved?.Invoke(this, e);
        protected virtual void OnDataCleared() => DataCleared?.Invoke(this, null);

        public void ClearData()
        {
            // Only DataCleared is raised; no per-path removed events are sent for the cleared
            // entries.
            _data.Clear();
            OnDataCleared();
        }

        public void AddOrReplace(string dataPath, object value)
        {
            // If the set is an object then merge it rather than replace it
            if (value is IDictionary<string, object> d)
            {
                // Merging keeps sibling entries under dataPath and stores nothing at dataPath
                // itself. For example, {"hp": 5} at "player" sets "player/hp".
                Merge(d, dataPath);
                return;
            }

            if (!_data.ContainsKey(dataPath))
            {
                _data.Add(dataPath, value);
                OnDataAdded(new DataEventArgs(dataPath, value));
            }
            else
            {
                _data[dataPath] = value;
                OnDataChanged(new DataEventArgs(dataPath, value));
            }
        }

        public void Remove(string dataPath)
        {
            if (_data.ContainsKey(dataPath))
            {
                _data.Remove(dataPath);
                OnDataRemoved(new DataRemovedEventArgs(dataPath));
            }
            else
            {
                var removedPaths = new List<string>(_data.Count);

                foreach (var path in _data.Keys)
                {
                    // This is a plain string prefix test, so removing "a/b" also removes "a/bc/x".
                    // Paths are collected first because entries cannot be removed while the keys
                    // are being enumerated.
                    if (path.StartsWith(dataPath))
                    {
                        removedPaths.Add(path);
                    }
                }

                foreach (var path in removedPaths)
                {
                    _data.Remove(path);
                    OnDataRemoved(new DataRemovedEventArgs(path));
                }
            }
        }

        public void Merge(IDictionary<string, object> data, string dataPathRoot = "")
        {
            if (data == null)
                return;

            foreach (var pair in data)
            {
                // An empty root keeps keys as given. For example, {"player": {"hp": 5}} under root
                // "stats" becomes "stats/player/hp".
                var path = dataPathRoot != ""
                    ? ZString.Concat(dataPathRoot, PathSep, pair.Key)
                    : pair.Key;

                var value = pair.Value;
                if (value is IDictionary<string, object> d)
                {
                    // The recursion carries the joined path, so nesting of any depth flattens; an
                    // empty nested dictionary adds nothing.
                    Merge(d, path);
                }
                // Replace or add the value
                else if (_data.ContainsKey(path))
                {
                    _data[path] = value;
                    
                    OnDataChanged(new DataEventArgs(path, pair.Value));
                }
                else
                {
                    _data.Add(path, pair.Value);
                    OnDataAdded(new DataEventArgs(path, pair.Value));
                }
            }
        }

        public void Copy(string sourceDataPath, string targetDataPath)
        {
            if (_data.ContainsKey(sourceDataPath))
            {
                var value = _data[sourceDataPath];
                AddOrReplace(targetDataPath, value);

                return;
            }

            // See if any of the sub paths start with the root path
            var foundEntryAtSourceRoot = false;
            var copies = new Dictionary<string, object>(_data.Count);
                    
            foreach (var kvp in _data)
            {
                if (kvp.Key.StartsWith(sourceDataPath))
                {
                    // The prefix is swapped for the target and the remainder is kept. For example,
                    // copying "a" to "b" turns "a/x" into "b/x".
                    var copyDataPath = ZString.Concat(targetDataPath, kvp.Key.Substring(sourceDataPath.Length));
                    // Collected into a separate dictionary because AddOrReplace changes _data,
                    // which is still being enumerated here.
                    copies[copyDataPath] = kvp.Value;

                    foundEntryAtSourceRoot = true;
                }
            }

            // Iterate in separate loop to prevent modifiying data in loop
            foreach (var kvp in copies)
            {
                AddOrReplace(kvp.Key, kvp.Value);
            }
                    
            if (foundEntryAtSourceRoot == false)
            {
                LogService.LogError("Data bucket copy failed to find data path {0}", sourceDataPath);
            }
        }

        public void Move(string sourceDataPath, string targetDataPath)
        {
            if (_data.ContainsKey(sourceDataPath))
            {
                var value = _data[sourceDataPath];
                AddOrReplace(targetDataPath, value);
                Remove(sourceDataPath);

                return;
            }
                    
            var copies = new Dictionary<string, KeyValuePair<string, object>>(_data.Count);
                    
            // Find sub paths of the given source data path
            foreach (var kvp in _data)
            {
                if (kvp.Key.StartsWith(sourceDataPath))
                {
                    var copyDataPath = ZString.Concat(targetDataPath, kvp.Key.Substring(sourceDataPath.Length));
                    // Keyed by the source path, so each source entry can be removed after its copy
                    // is written.
                    copies[kvp.Key] = new KeyValuePair<string, object>(copyDataPath, kvp.Value);
                }
            }

            foreach (var copy in copies)
            {
                var args = copy.Value;
                AddOrReplace(args.Key, args.Value);

                // The key exists exactly here, so Remove takes its single-key branch and raises
                // one removed event.
                Remove(copy.Key);
            }
        }
    }
}
