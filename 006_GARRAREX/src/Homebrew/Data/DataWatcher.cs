/*
 * Subscribes to one named data bucket and forwards its add, change, remove and clear events to the
 * attribute bindings registered on the exact data path. There is no separate initialise step: each
 * binding gets its Init check as soon as it is added, and local bindings are refused. The
 * watcher's ID is passed where bindings expect a panel ID. Destroy detaches the handlers and
 * clears the bindings; a bucket that cannot be found marks the watcher destroyed at construction,
 * so later adds are refused with an error.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;

namespace Homebrew.Data
{
    using Utils = Homebrew.Core.Utils;
    public class DataWatcher
    {
        private readonly string _id;
        public readonly string DataBucketName;

        private readonly Dictionary<string, List<AttributeBinding>> _dataPathAttributeBindings = new();
        
        private DataBucket _dataBucket;
        
        private bool _isDestroyed;
        
        public DataWatcher(string id, string dataBucketName, ICollection<AttributeBinding> attributeBindings = null, bool createDataBucket = false)
        {
            this._id = id;
            DataBucketName = dataBucketName;

            if (createDataBucket && !GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.HasBucket(dataBucketName))
            {
                GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.RegisterBucket(dataBucketName);
            }

            this._dataBucket = GARRAREX.Services.UIManager.HomebrewManager.DataBucketController.GetBucket(dataBucketName);
            if (this._dataBucket != null)
            {
                // Each handler is wrapped in a new delegate; the removal in Destroy still works
                // because delegates with the same target and method compare equal.
                this._dataBucket.DataAdded += new EventHandler<DataEventArgs>(this.OnDataAdded);
                this._dataBucket.DataChanged += new EventHandler<DataEventArgs>(this.OnDataChanged);
                this._dataBucket.DataRemoved += new EventHandler<DataRemovedEventArgs>(this.OnDataRemoved);
                this._dataBucket.DataCleared += new EventHandler(this.OnDataCleared);
                if (attributeBindings != null)
                {
                    // Initial bindings are added only when the bucket exists, each getting its
                    // Init check immediately.
                    this.AddAttributeBindings(attributeBindings);
                    return;
                }
            }
            else
            {
                this._isDestroyed = true;
                LogService.LogError(ZString.Format<string>("Data Watcher cannot find data bucket '{0}'", dataBucketName));
            }
        }

        /// <summary>
        /// Refuses when destroyed and refuses local bindings; any other binding is stored under its
        /// data path with no duplicate check and checked for Init right away.
        /// </summary>
        public void AddAttributeBinding(AttributeBinding attributeBinding)
        {
            if (this._isDestroyed)
            {
                LogService.LogError("Data Watcher cannot add attribute bindings when destroyed");
                return;
            }
            if (attributeBinding.Type == AttributeType.Local)
            {
                LogService.LogError(ZString.Format<string, string>("Data Watcher does not support local attribute binding for '{0}' on data path '{1}'", attributeBinding.ContextID, attributeBinding.DataPath));
                return;
            }
            var dataPath = attributeBinding.DataPath;
            if (!_dataPathAttributeBindings.ContainsKey(dataPath))
            {
                _dataPathAttributeBindings.Add(dataPath, new List<AttributeBinding>());
            }
            _dataPathAttributeBindings[dataPath].Add(attributeBinding);

            attributeBinding.CheckChangeEvent(DataEvent.Init, this._id, this._dataBucket);
        }

        public void AddAttributeBindings(ICollection<AttributeBinding> attributeBindings)
        {
            if (this._isDestroyed)
            {
                LogService.LogError("Data Watcher cannot add attribute bindings when destroyed");
                return;
            }
            foreach (AttributeBinding attributeBinding in attributeBindings)
            {
                AddAttributeBinding(attributeBinding);
            }
        }
        
        /// <summary>
        /// Each binding goes through RemoveAttributeBinding, so its type and first-match rules
        /// apply to every entry.
        /// </summary>
        public void RemoveAttributeBindings(List<AttributeBinding> attributeBindings)
        {
            foreach (AttributeBinding attributeBinding in attributeBindings)
            {
                RemoveAttributeBinding(attributeBinding);
            }
        }

        /// <summary>
        /// Only AttributeType.Bucket bindings are looked up; bindings of any other type are ignored.
        /// List.Remove drops only the first equal entry, and an emptied list stays under its path.
        /// </summary>
        public void RemoveAttributeBinding(AttributeBinding attributeBinding)
        {
            if (attributeBinding.Type == AttributeType.Bucket)
            {
                string dataPath = attributeBinding.DataPath;
                if (_dataPathAttributeBindings.TryGetValue(dataPath, out List<AttributeBinding> attributeBindings))
                {
                    attributeBindings.Remove(attributeBinding);
                }
            }
        }

        /// <summary>
        /// Compares names with ordinal equality only; it does not tell whether the bucket was
        /// found.
        /// </summary>
        public bool IsWatching(string dataBucketName)
        {
            return (this.DataBucketName == dataBucketName);
        }

        /// <summary>
        /// Drops the bindings but stays subscribed and not destroyed, so new bindings can still be
        /// added, unlike after Destroy.
        /// </summary>
        public void Clear()
        {
            _dataPathAttributeBindings.Clear();
        }

        public void Destroy()
        {
            if (this._isDestroyed) return;

            if (this._dataBucket != null)
            {
                this._dataBucket.DataAdded -= new EventHandler<DataEventArgs>(this.OnDataAdded);
                this._dataBucket.DataChanged -= new EventHandler<DataEventArgs>(this.OnDataChanged);
                this._dataBucket.DataRemoved -= new EventHandler<DataRemovedEventArgs>(this.OnDataRemoved);
                this._dataBucket.DataCleared -= new EventHandler(this.OnDataCleared);
                this._dataBucket = null;
            }

            this._dataPathAttributeBindings.Clear();
            this._isDestroyed = true;
        }

        /// <summary>
        /// Only bindings on the exact path are notified; events on paths without bindings are
        /// ignored.
        /// </summary>
        private void OnChange(DataEvent dataEvent, string dataPath, object value = null)
        {
            if (!this._dataPathAttributeBindings.TryGetValue(dataPath, out List<AttributeBinding> attributeBindings))
            {
                return;
            }
            foreach (AttributeBinding attributeBinding in attributeBindings)
            {
                attributeBinding.ChangeEvent(dataEvent, this._id, this._dataBucket.Name, value);
            }
        }

        private void OnDataAdded(object sender, DataEventArgs evt)
        {
            this.OnChange(DataEvent.Added, evt.DataPath, evt.Value);
        }

        private void OnDataChanged(object sender, DataEventArgs evt)
        {
            this.OnChange(DataEvent.Changed, evt.DataPath, evt.Value);
        }

        private void OnDataRemoved(object sender, DataRemovedEventArgs evt)
        {
            this.OnChange(DataEvent.Removed, evt.DataPath, null);
        }

        /// <summary>
        /// Returns null for an empty path or one that Utils.ValidDataPath rejects with both flags
        /// false; otherwise the path goes through Utils.CleanDataPath before the bucket lookup.
        /// </summary>
        public object GetEntry(string dataPath)
        {
            if (string.IsNullOrEmpty(dataPath) || !Homebrew.Core.Utils.ValidDataPath(dataPath, false, false))
            {
                return null;
            }
            return _dataBucket.GetEntry(Homebrew.Core.Utils.CleanDataPath(dataPath));
        }
        
        /// <summary>
        /// Every tracked path receives Removed, then the clear is logged at error level.
        /// </summary>
        private void OnDataCleared(object sender, EventArgs evt)
        {
            foreach (string dataPoint in this._dataPathAttributeBindings.Keys)
            {
                this.OnChange(DataEvent.Removed, dataPoint);
            }
            LogService.LogError(ZString.Format<string>("Data Watcher for panel '{0}' cleared of data", this._id));
        }
    }
}
