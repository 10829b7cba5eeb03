/*
 * Connects a panel's elements to one data bucket and keeps their attribute bindings up to date.
 * The constructor indexes each element's bindings by element ID, by data path for non-local
 * bindings and by context ID for local ones, and subscribes to the bucket's add, change, remove
 * and clear events. OnChange then forwards each event to bindings on that exact path and to
 * matching temporary bindings. Initialise completes setup: it sends an Init check to path and
 * temporary bindings, sets _init and replays Rebind calls that arrived earlier. Local bindings
 * receive values only after Rebind moves them onto a path, and Destroy unsubscribes and empties
 * the maps.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Elements;
using GARRAREX;

namespace Homebrew.Data
{
    public class DataMonitor
    {
        private readonly string _panelID;

        /// <summary>
        /// Element ID to its bindings, used by ReplaceAttributeBinding to find a binding by
        /// Attribute; the same binding objects also sit in one of the two maps below.
        /// </summary>
        private readonly Dictionary<string, List<AttributeBinding>> _elementAttributeBindings = new();
        /// <summary>
        /// Data path to the bindings notified on that path's events; holds non-local bindings from
        /// the start and local ones once Rebind has moved them here.
        /// </summary>
        private readonly Dictionary<string, List<AttributeBinding>> _dataPathAttributeBindings = new();
        /// <summary>
        /// Context ID to local bindings; Rebind looks these up by the element ID it is given, so a
        /// local binding's context ID must equal the element ID that rebinds it.
        /// </summary>
        private readonly Dictionary<string, List<AttributeBinding>> _localContextAttributeBindings = new();

        /// <summary>
        /// Temporary sets keyed by caller ID; adding under an existing ID replaces the earlier set.
        /// </summary>
        private readonly Dictionary<string, TemporaryAttributeBinding> _tempAttributeBindings = new();
        /// <summary>
        /// Rebind requests received before Initialise, one per element ID, so a later request for
        /// the same element replaces an earlier one.
        /// </summary>
        private readonly Dictionary<string, string> _initRebinds = new();
        
        private DataBucket _dataBucket;
        
        /// <summary>
        /// Set at the end of Initialise; before that, new bindings wait for Initialise to send
        /// their Init check and Rebind calls are queued.
        /// </summary>
        private bool _init;
        private bool _isDestroyed;
        
        public DataMonitor(string panelID, string dataBucketName, List<AbstractHomebrewElement> panelElements, bool createDataBucket = false)
        {
            _panelID = panelID;

            // The bucket is registered only when asked for and absent; if GetBucket still finds
            // nothing, the destroyed branch below is taken.
            if (createDataBucket && !GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.HasBucket(dataBucketName))
            {
                GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.RegisterBucket(dataBucketName);
            }

            _dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(dataBucketName);
            if (_dataBucket != null)
            {
                _dataBucket.DataAdded += OnDataAdded;
                _dataBucket.DataChanged += OnDataChanged;
                _dataBucket.DataRemoved += OnDataRemoved;
                _dataBucket.DataCleared += OnDataCleared;
            
                foreach (var abstractHomebrewElement in panelElements)
                {
                    string elementID = abstractHomebrewElement.ElementID;
                    List<AttributeBinding> attributeBindings = abstractHomebrewElement.GetAttributeBindings();
                
                    // A repeated element ID is logged and keeps its first list here, yet the
                    // duplicate's bindings are still added to the path and context maps below.
                    if (!_elementAttributeBindings.ContainsKey(elementID))
                    {
                        // The list is copied, so later changes to the element's own list do not
                        // alter this map.
                        _elementAttributeBindings.Add(elementID, new List<AttributeBinding> (attributeBindings));
                    }
                    else
                    {
                        LogService.LogWarning(
                            ZString.Format(
                                "Homebrew data monitor element already tracked '{0}' on panel '{1}'",
                                elementID, panelID));
                    }
                
                    foreach (AttributeBinding attributeBinding in attributeBindings)
                    {
                        string dataPath = attributeBinding.DataPath;
                        if (attributeBinding.Type == AttributeType.Local)
                        {
                            string contextID = attributeBinding.ContextID;
                            if (!_localContextAttributeBindings.ContainsKey(contextID))
                            {
                                _localContextAttributeBindings.Add(contextID, new List<AttributeBinding>());
                            }
                            _localContextAttributeBindings[contextID].Add(attributeBinding);
                        }
                        else
                        {
                            if (!_dataPathAttributeBindings.ContainsKey(dataPath))
                            {
                                _dataPathAttributeBindings.Add(dataPath, new List<AttributeBinding>());
                            }
                            _dataPathAttributeBindings[dataPath].Add(attributeBinding);
                        }
                    }
                }
            }
            else
            {
                // Marking the monitor destroyed makes Destroy return at once and makes Rebind only
                // log an error.
                _isDestroyed = true;
                LogService.LogError($"Homebrew data monitor cannot find data bucket '{dataBucketName}' for panel '{_panelID}'");
            }
        }

        /// <summary>
        /// Returns at once if already destroyed, so repeated calls do nothing; handlers are
        /// detached before the bucket field is cleared, so no event can reach OnChange after it.
        /// </summary>
        public void Destroy()
        {
            if (_isDestroyed) return;
            
            if (_dataBucket != null)
            {
                _dataBucket.DataAdded -= OnDataAdded;
                _dataBucket.DataChanged -= OnDataChanged;
                _dataBucket.DataRemoved -= OnDataRemoved;
                _dataBucket.DataCleared -= OnDataCleared;
                _dataBucket = null;
            }
            
            _elementAttributeBindings.Clear();
            _dataPathAttributeBindings.Clear();
            _localContextAttributeBindings.Clear();
            
            _tempAttributeBindings.Clear();

            _isDestroyed = true;
        }

        /// <summary>
        /// Local bindings not yet rebound receive no Init here; they first get a value when Rebind
        /// finds one in the bucket.
        /// </summary>
        public void Initialise()
        {
            foreach (List<AttributeBinding> attributeBindings in _dataPathAttributeBindings.Values)
            {
                foreach (AttributeBinding attributeBinding in attributeBindings)
                {
                    attributeBinding.CheckChangeEvent(DataEvent.Init, _panelID, _dataBucket);
                }
            }
            
            foreach (TemporaryAttributeBinding tempBindings in _tempAttributeBindings.Values)
            {
                foreach (AttributeBinding attributeBinding in tempBindings.AttributeBindings)
                {
                    attributeBinding.CheckChangeEvent(DataEvent.Init, _panelID, _dataBucket);
                }
            }
            
            // _init is set before the queued rebinds are replayed, so each replayed Rebind is
            // applied at once instead of being queued again.
            _init = true;
            
            foreach (var initRebind in _initRebinds)
            {
                Rebind(initRebind.Key, initRebind.Value);
            }
            _initRebinds.Clear();
        }

        /// <summary>
        /// Persistent bindings match on exact path; temporary sets are first filtered by prefix and
        /// then each binding by exact path. With prefix "items.3", a change at "items.30.name" also
        /// passes the prefix test, so only the exact-path check keeps a binding on "items.3.name"
        /// from firing.
        /// </summary>
        private void OnChange(DataEvent dataEvent, string dataPath, object value = null)
        {
            if (_dataPathAttributeBindings.TryGetValue(dataPath, out List<AttributeBinding> attributeBindings))
            {
                foreach (AttributeBinding attributeBinding in attributeBindings)
                {
                    attributeBinding.ChangeEvent(dataEvent, _panelID, _dataBucket.Name, value);
                }
            }

            foreach (TemporaryAttributeBinding tempBinding in _tempAttributeBindings.Values)
            {
                if (!dataPath.StartsWith(tempBinding.DataPathPrefix))
                {
                    continue;
                }
                
                foreach (AttributeBinding attributeBinding in tempBinding.AttributeBindings)
                {
                    if (!attributeBinding.DataPath.Equals(dataPath))
                    {
                        continue;
                    }
                    
                    attributeBinding.ChangeEvent(dataEvent, _panelID, _dataBucket.Name, value);
                }
            }
        }

        private void OnDataAdded(object sender, DataEventArgs evt)
        {
            OnChange(DataEvent.Added, evt.DataPath, evt.Value);
        }

        private void OnDataChanged(object sender, DataEventArgs evt)
        {
            OnChange(DataEvent.Changed, evt.DataPath, evt.Value);
        }

        private void OnDataRemoved(object sender, DataRemovedEventArgs evt)
        {
            OnChange(DataEvent.Removed, evt.DataPath);
        }

        /// <summary>
        /// Sends Removed for every path in the persistent map; a temporary binding hears it only if
        /// its path equals one of those keys. The clear is logged at error level.
        /// </summary>
        private void OnDataCleared(object sender, EventArgs evt)
        {
            foreach (string dataPoint in _dataPathAttributeBindings.Keys)
            {
                OnChange(DataEvent.Removed, dataPoint);
            }

            LogService.LogError($"Homebrew data monitor for panel '{_panelID}' cleared of data");
        }

        /// <summary>
        /// Before Initialise the request is queued; afterwards each local binding under elementID
        /// whose own Rebind accepts the new root moves from its old path list to its new one and,
        /// if the bucket already holds a valid entry there, gets a Changed event with that value.
        /// Bindings whose Rebind returns false stay where they were.
        /// </summary>
        public void Rebind(string elementID, string rootDataPath)
        {
            if (_isDestroyed)
            {
                LogService.LogError($"Homebrew data monitor for panel '{_panelID}' is destroyed");
            }
            else
            {
                if (!_init)
                {
                    _initRebinds[elementID] = rootDataPath;
                    LogService.Log($"Homebrew data monitor for panel '{_panelID}' received rebind during init of '{elementID}' element to '{rootDataPath}' ");
                    return;
                }

                if (_localContextAttributeBindings.TryGetValue(elementID, out List<AttributeBinding> attributeBindings))
                {
                    foreach (AttributeBinding attributeBinding in attributeBindings)
                    {
                        string oldDataPath = attributeBinding.DataPath;
                        if (attributeBinding.Rebind(rootDataPath))
                        {
                            // On a binding's first rebind it lives only in the context map, so
                            // there may be nothing to remove; an emptied path list is dropped from
                            // the map.
                            if (_dataPathAttributeBindings.ContainsKey(oldDataPath))
                            {
                                List<AttributeBinding> oldBindings = _dataPathAttributeBindings[oldDataPath];
                                oldBindings.Remove(attributeBinding);
                                if (oldBindings.Count == 0)
                                {
                                    _dataPathAttributeBindings.Remove(oldDataPath);
                                }
                            }

                            string newDataPath = attributeBinding.DataPath;
                            if (!_dataPathAttributeBindings.ContainsKey(newDataPath))
                            {
                                _dataPathAttributeBindings.Add(newDataPath, new List<AttributeBinding>());
                            }

                            _dataPathAttributeBindings[newDataPath].Add(attributeBinding);

                            if (_dataBucket.FindValidEntry<object>(newDataPath, out object result))
                            {
                                attributeBinding.ChangeEvent(DataEvent.Changed, _panelID, _dataBucket.Name, result);
                            }
                        }
                    }
                }
                else
                {
                    LogService.LogError($"Homebrew data monitor could not find element '{elementID}' to rebind");
                }
            }
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy; before Initialise no Init check is sent,
        /// since Initialise then covers every temporary set.
        /// </summary>
        public void AddTemporaryAttributeBindings(string tempID, string dataPathPrefix, List<AttributeBinding> attributeBindings)
        {
            TemporaryAttributeBinding temporaryAttributeBinding = new TemporaryAttributeBinding(dataPathPrefix, attributeBindings);
            _tempAttributeBindings[tempID] = temporaryAttributeBinding;

            if (!_init)
            {
                return;
            }
            
            foreach (AttributeBinding attributeBinding in attributeBindings)
            {
                attributeBinding.CheckChangeEvent(DataEvent.Init, _panelID, _dataBucket);
            }
        }        
        
        public void AddTemporaryAttributeBinding(string tempID, string dataPathPrefix, AttributeBinding attributeBinding)
        {
            TemporaryAttributeBinding temporaryAttributeBinding =
                new TemporaryAttributeBinding(dataPathPrefix, new List<AttributeBinding> { attributeBinding });
            _tempAttributeBindings[tempID] = temporaryAttributeBinding;

            if (!_init)
            {
                return;
            }
            
            attributeBinding.CheckChangeEvent(DataEvent.Init, _panelID, _dataBucket);
        }

        /// <summary>
        /// An unknown ID does nothing, and released bindings receive no Removed event.
        /// </summary>
        public void ReleaseTemporaryAttributeBinding(string tempID)
        {
            _tempAttributeBindings.Remove(tempID);
        }

        /// <summary>
        /// Routes the binding as the constructor does, with no duplicate check, so a binding added
        /// twice is notified twice; after Initialise its Init check runs at once, for local
        /// bindings too.
        /// </summary>
        public void AddAttributeBinding(string elementID, AttributeBinding attributeBinding)
        {
            if (!_elementAttributeBindings.ContainsKey(elementID))
            {
                _elementAttributeBindings.Add(elementID, new List<AttributeBinding>());
            }

            _elementAttributeBindings[elementID].Add(attributeBinding);

            string dataPath = attributeBinding.DataPath;
            if (attributeBinding.Type == AttributeType.Local)
            {
                string contextID = attributeBinding.ContextID;
                if (!_localContextAttributeBindings.ContainsKey(contextID))
                {
                    _localContextAttributeBindings.Add(contextID, new List<AttributeBinding>());
                }
                _localContextAttributeBindings[contextID].Add(attributeBinding);
            }
            else
            {
                if (!_dataPathAttributeBindings.ContainsKey(dataPath))
                {
                    _dataPathAttributeBindings.Add(dataPath, new List<AttributeBinding>());
                }
                _dataPathAttributeBindings[dataPath].Add(attributeBinding);
            }
            
            if (!_init)
            {
                return;
            }
            
            attributeBinding.CheckChangeEvent(DataEvent.Init, _panelID, _dataBucket);
        }

        /// <summary>
        /// Finds the element's first binding with an equal Attribute and detaches it from its
        /// context list, its path list and the element list; found or not, the new binding is then
        /// added through AddAttributeBinding. Emptied lists remain in the maps.
        /// </summary>
        public void ReplaceAttributeBinding(string elementID, AttributeBinding attributeBinding)
        {
            if (_elementAttributeBindings.TryGetValue(elementID, out List<AttributeBinding> elementBindings))
            {
                int index = -1;
                for (int i = 0; i < elementBindings.Count; i++)
                {
                    if (elementBindings[i].Attribute == attributeBinding.Attribute)
                    {
                        index = i;
                        break;
                    }
                }

                if (index > -1)
                {
                    AttributeBinding oldAttributeBinding = elementBindings[index];

                    if (oldAttributeBinding.Type == AttributeType.Local)
                    {
                        if (_localContextAttributeBindings.TryGetValue(oldAttributeBinding.ContextID, out List<AttributeBinding> contextBindings))
                        {
                            contextBindings.Remove(oldAttributeBinding);
                        }
                    }

                    // The path map is searched even for a local binding because Rebind may have
                    // moved it there.
                    if (_dataPathAttributeBindings.TryGetValue(oldAttributeBinding.DataPath, out List<AttributeBinding> dataPathBindings))
                    {
                        dataPathBindings.Remove(oldAttributeBinding);
                    }

                    elementBindings.RemoveAt(index);
                }
                else
                {
                    LogService.Log($"Data Monitor cannot replace element ID '{elementID}' attribute '{attributeBinding.Attribute}' that it cannot find.");
                }
            }
            else
            {
                LogService.Log($"Data Monitor cannot replace element ID '{elementID}' attribute '{attributeBinding.Attribute}' that it cannot find.");
            }

            AddAttributeBinding(elementID, attributeBinding);
        }

        /// <summary>
        /// A prefix used as a first filter in OnChange plus the caller's binding list.
        /// </summary>
        private struct TemporaryAttributeBinding
        {
            public readonly string DataPathPrefix;
            public readonly List<AttributeBinding> AttributeBindings;

            public TemporaryAttributeBinding(string dataPathPrefix, List<AttributeBinding> attributeBindings)
            {
                DataPathPrefix = dataPathPrefix;
                AttributeBindings = attributeBindings;
            }
        }
    }

    /// <summary>
    /// Carries only the path, so removal handlers pass no value to the bindings.
    /// </summary>
    public class DataRemovedEventArgs: System.EventArgs
    {
        public string DataPath { get; }
        
        public DataRemovedEventArgs(string dataPath)
        {
            DataPath = dataPath;   
        }
    }
}
