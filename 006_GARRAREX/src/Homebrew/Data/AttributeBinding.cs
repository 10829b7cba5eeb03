/*
 * Tracks one element attribute's link to a data path and forwards data changes for that path to a
 * callback. Paths that validate as local keep their raw form as a stem and stay unbound until
 * Rebind replaces the local prefix with a concrete root. All other paths count as bucket paths and
 * are bound from the start. CheckChangeEvent looks the value up in a bucket before forwarding,
 * while ChangeEvent forwards a value it is given.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using GARRAREX;
using UnityEngine;

namespace Homebrew.Data
{
    public class AttributeBinding
    {
        public string DataPath { get; private set; }
        public readonly AttributeType Type;
        public readonly string Attribute;
        public string ContextID { get; }

        /// <summary>
        /// Receives the event, id, bucket name, attribute, current data path, context id and value,
        /// in that order.
        /// </summary>
        private readonly Action<DataEvent, string, string, string, string, string, object> _onChange;
        /// <summary>
        /// Stays null for bucket bindings, so the comparer below matches those on attribute and
        /// context id alone.
        /// </summary>
        private readonly string _stemPath;
        /// <summary>
        /// Cleared for local bindings so no change is forwarded until Rebind produces a path that
        /// no longer validates as local.
        /// </summary>
        private bool _isBound = true;
        private readonly bool _isWildcard;

        public AttributeBinding(string dataPath, string attribute, Action<DataEvent, string, string, string, string, string, object> onChange, string contextID)
        {
            // DataPath holds the cleaned path, but the local check and the stem use the raw
            // argument.
            DataPath = dataPath.CleanDataPath();
            Attribute = attribute;
            _onChange = onChange;
            ContextID = contextID;
            if (dataPath.ValidLocalPath())
            {
                Type = AttributeType.Local;
                _stemPath = dataPath;
                _isBound = false;
            }
            else
            {
                Type = AttributeType.Bucket;
            }

            if (dataPath.ValidWildcardPath())
            {
                _isWildcard = true;
            }
        }

        public static void RebindAll(List<AttributeBinding> attributeBindings, string rootDataPath)
        {
            foreach (var attributeBinding in attributeBindings)
            {
                attributeBinding.Rebind(rootDataPath);
            }
        }

        // Return false if there is no change in local data path
        public bool Rebind(string rootDataPath)
        {
            if (Type != AttributeType.Local)
            {
                LogService.LogError(ZString.Format("Homebrew attribute binding for attribute '{0}' on context element '{1}' is not a local binding", Attribute, ContextID));
                return false;
            }

            // For example, with stem "@local/name", root "items/3/" and root "items/3" both give
            // "items/3/name". The root's trailing slash decides which token is replaced.
            var newDataPath = rootDataPath.EndsWith("/") ? _stemPath.Replace("@local/", rootDataPath) : _stemPath.Replace("@local", rootDataPath);
            if (newDataPath == DataPath)
            {
                return false;
            }
                    
            DataPath = newDataPath;
            // If the root is itself a local path, the binding stays unbound, yet the new path is
            // still stored and true is returned.
            _isBound = !newDataPath.ValidLocalPath();
            return true;
        }

        public void CheckChangeEvent(DataEvent dataEvent, string id, DataBucket dataBucket)
        {
            if (_isWildcard)
            {
                // A wildcard path forwards every value under the DataPath prefix as one object;
                // nothing is sent when the lookup fails.
                if (_isBound && dataBucket.GetPrefixValues(DataPath, out var allValues))
                {
                    _onChange(dataEvent, id, dataBucket.Name, Attribute, DataPath, ContextID, allValues);
                }
            }
            else
            {
                if (_isBound && dataBucket.FindValidEntry<object>(DataPath, out object entry))
                {
                    _onChange(dataEvent, id, dataBucket.Name, Attribute, DataPath, ContextID, entry);
                }
            }
        }

        public void ChangeEvent(DataEvent dataEvent, string id, string dataBucketName, object value)
        {
            if (_isBound)
            {
                // The value is forwarded without any bucket lookup, so the caller is responsible
                // for its being current for DataPath.
                _onChange(dataEvent, id, dataBucketName, Attribute, DataPath, ContextID, value);
            }
        }

        public static IEqualityComparer<AttributeBinding> AttributeStemPathContextIDComparer { get; } = new AttributeStemPathContextIDEqualityComparer();

        private sealed class AttributeStemPathContextIDEqualityComparer : IEqualityComparer<AttributeBinding>
        {
            public bool Equals(AttributeBinding x, AttributeBinding y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }
                if (ReferenceEquals(x, null))
                {
                    return false;
                }
                if (ReferenceEquals(y, null))
                {
                    return false;
                }
                if (x.GetType() != y.GetType())
                {
                    return false;
                }
                // The stem path is compared, not DataPath, so a binding keeps its identity across
                // rebinds to different roots.
                return x.Attribute == y.Attribute && x._stemPath == y._stemPath && x.ContextID == y.ContextID;
            }
            public int GetHashCode(AttributeBinding obj)
            {
                // Multiplying by 397 and XOR-ing mixes the three hashes in order, and a null field
                // counts as 0.
                return ((obj.Attribute != null ? obj.Attribute.GetHashCode() : 0) * 397 ^ (obj._stemPath != null ? obj._stemPath.GetHashCode() : 0)) * 397 ^ (obj.ContextID != null ? obj.ContextID.GetHashCode() : 0);
            }
        }
    }
}
