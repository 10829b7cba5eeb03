/*
 * Parses one material's texture, scale, translate, rot and colour_tint entries into a config
 * dictionary that the owning item embeds directly. Scale and translate live in nested x/y
 * dictionaries with defaults of 1 and 0. Each data-path entry appends an AttributeBinding, tagged
 * with a context id naming its attribute, to the collection the item supplies, and counts one
 * expected report for its path in DataPathTracker. OnChange applies or resets the reported value
 * and records whether it changed. The tracker then decides when a whole path has reported, so the
 * rebuild callback runs at most once per round.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using UnityEngine;

namespace Ugc.Dynamic
{
    /// <summary>
    /// Builds the config for one material. Literal values go straight into _base. Data-path values
    /// become bindings whose callbacks update _base. A rebuild is requested once every binding
    /// tracked for a path has reported and one of them changed a value.
    /// </summary>
    public class DynamicMaterial
    {
        /// <summary>
        /// These names serve both as config keys and as the context ids given to bindings, which
        /// OnChange switches on.
        /// </summary>
        private const string TextureAttribute = "texture";
        private const string ScaleAttribute = "scale";
        private const string TranslateAttribute = "translate";
        private const string RotationAttribute = "rot";
        private const string ColourTintAttribute = "colour_tint";
        private readonly string _id;
        private readonly Dictionary<string, object> _base;
        private readonly Dictionary<string, object> _scale;
        private readonly Dictionary<string, object> _translate;
        /// <summary>
        /// Counts, for each cleaned data path, how many bindings were registered and how many have
        /// reported in the current round.
        /// </summary>
        private readonly DataPathTracker _dataPathTracker = new();
        /// <summary>
        /// Holds cleaned paths with at least one changed value in the current round; an entry is
        /// removed only when its round completes.
        /// </summary>
        private readonly HashSet<string> _changedDataPaths = new();
        private Action _notifyRebuild;

        public DynamicMaterial(string materialId, IReadOnlyDictionary<string, object> material, string itemId, ICollection<AttributeBinding> attributeBindings, Action notifyRebuild)
        {
            _id = materialId;
            _notifyRebuild = notifyRebuild;

            _base = new Dictionary<string, object>();
            if (material.TryGetValue(TextureAttribute, out var textureId))
            {
                if (textureId is string dataPathTextureId)
                {
                    if (Homebrew.Core.Utils.ValidDataPath(dataPathTextureId))
                    {
                        attributeBindings.Add(new AttributeBinding(dataPathTextureId, TextureAttribute, OnChange, TextureAttribute));
                        _dataPathTracker.Track(dataPathTextureId);
                    }
                    else
                    {
                        _base.Add(TextureAttribute, dataPathTextureId);
                    }
                }
            }

            // The defaults are in place before parsing, so a missing or non-dictionary scale
            // leaves 1 and 1, and a bound axis keeps 1 until its first report.
            _scale = new Dictionary<string, object>
            {
                { "x", 1f },
                { "y", 1f }
            };

            if (material.TryGetValue(ScaleAttribute, out var rawScale) && rawScale is Dictionary<string, object> rawNumericScale)
            {
                ExtractFloat(rawNumericScale, _scale, "x", itemId, attributeBindings, ScaleAttribute);
                ExtractFloat(rawNumericScale, _scale, "y", itemId, attributeBindings, ScaleAttribute);
            }

            // _base holds references to _scale and _translate, so later writes to them in OnChange
            // appear in the config without being added again.
            _base.Add(ScaleAttribute, _scale);

            _translate = new Dictionary<string, object>
            {
                { "x", 0f },
                { "y", 0f }
            };

            if (material.TryGetValue(TranslateAttribute, out var rawTranslate) && rawTranslate is Dictionary<string, object> rawTranslateCoordinates)
            {
                ExtractFloat(rawTranslateCoordinates, _translate, "x", itemId, attributeBindings, TranslateAttribute);
                ExtractFloat(rawTranslateCoordinates, _translate, "y", itemId, attributeBindings, TranslateAttribute);
            }

            _base.Add(TranslateAttribute, _translate);

            // Rotation has no default, so _base has no rot key unless rot is a number or until a
            // bound report arrives.
            ExtractFloat(material, _base, RotationAttribute, itemId, attributeBindings, RotationAttribute);

            if (material.TryGetValue(ColourTintAttribute, out var colourTintRaw))
            {
                if (colourTintRaw is string colourTintDataPath)
                {
                    if (Homebrew.Core.Utils.ValidDataPath(colourTintDataPath))
                    {
                        attributeBindings.Add(new AttributeBinding(colourTintDataPath, ColourTintAttribute, OnChange, ColourTintAttribute));
                        _dataPathTracker.Track(colourTintDataPath);
                    }
                    else
                    {
                        _base.Add(ColourTintAttribute, colourTintDataPath);
                    }
                }
            }
        }

        private void ExtractFloat(IReadOnlyDictionary<string, object> source, IDictionary<string, object> target, string attribute, string itemId, ICollection<AttributeBinding> attributeBindings, string contextId)
        {
            // A missing key keeps the target's default; numbers are stored in their own type and
            // are not converted to float.
            if (!source.TryGetValue(attribute, out var valueRaw))
            {
                return;
            }

            switch (valueRaw)
            {
                case float floatValue:
                    target[attribute] = floatValue;
                    break;

                case int intValue:
                    target[attribute] = intValue;
                    break;

                case double doubleValue:
                    target[attribute] = doubleValue;
                    break;

                // Only data-path strings are accepted; any other string or type goes to the error
                // log and leaves the default in place.
                case string dataPath when Homebrew.Core.Utils.ValidDataPath(dataPath):
                    attributeBindings.Add(new AttributeBinding(dataPath, attribute, OnChange, contextId));
                    _dataPathTracker.Track(dataPath);
                    break;

                default:
                    LogService.LogError(
                        ZString.Format("Dynamic Material '{0}' in item '{1}' failed to extract attribute '{2}' as float or data path with '{3}'", _id, itemId, attribute, valueRaw),
                        file: "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Ugc\\Dynamic\\DynamicMaterial.cs"
                    );
                    break;
            }
        }

        private void OnChange(DataEvent dataEvent, string avakinId, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            // A null report always counts as a change, even when the value was already at its
            // default.
            var changed = true;
            if (value == null)
            {
                switch (contextId)
                {
                    case TextureAttribute:
                        _base.Remove(TextureAttribute);
                        break;

                    case ScaleAttribute:
                        _scale[attribute] = 1f;
                        break;

                    case TranslateAttribute:
                        _translate[attribute] = 0f;
                        break;

                    case RotationAttribute:
                        _base[RotationAttribute] = 0f;
                        break;

                    case ColourTintAttribute:
                        // A null tint report stores this fixed string instead of removing the key,
                        // as texture does.
                        _base[ColourTintAttribute] = "#FFFFFF00";
                        break;
                }
            }
            else
            {
                switch (contextId)
                {
                    case TextureAttribute:
                        if (value is not string valueString) return;
                        if (_base.TryGetValue(TextureAttribute, out var lastTexture) && lastTexture.ToString() == valueString) { changed = false; break; }
                        _base[TextureAttribute] = valueString;
                        break;

                    case ScaleAttribute:
                        // Only float reports are applied; any other type returns here, before the
                        // tracker step below, so that report does not count toward completing its
                        // path's round.
                        if (value is not float floatScaleValue) return;
                        // Stored values may be int or double from ExtractFloat, hence
                        // Convert.ToSingle; float.Epsilon is the smallest positive float, so only
                        // exactly equal values count as unchanged. An equal value still counts as
                        // a report.
                        if (_scale.TryGetValue(attribute, out var lastScale) && Math.Abs(Convert.ToSingle(lastScale) - floatScaleValue) < float.Epsilon) { changed = false; break; }
                        _scale[attribute] = floatScaleValue;
                        break;

                    case TranslateAttribute:
                        if (value is not float floatTranslateValue) return;
                        if (_translate.TryGetValue(attribute, out var lastTranslate) && Math.Abs(Convert.ToSingle(lastTranslate) - floatTranslateValue) < float.Epsilon) { changed = false; break; }
                        _translate[attribute] = floatTranslateValue;
                        break;

                    case RotationAttribute:
                        if (value is not float floatRotValue) return;
                        if (_base.TryGetValue(RotationAttribute, out var lastRot) && Math.Abs(Convert.ToSingle(lastRot) - floatRotValue) < float.Epsilon) { changed = false; break; }
                        _base[RotationAttribute] = floatRotValue;
                        break;

                    case ColourTintAttribute:
                        if (value is not string textValue) return;
                        if (_base.TryGetValue(ColourTintAttribute, out var lastColourTint) && lastColourTint.ToString() == textValue) { changed = false; break; }
                        _base[ColourTintAttribute] = textValue;
                        break;

                    default:
                        return;
                }
            }

            // A rebuild happens only when every binding on this path has reported since the last
            // reset and at least one of those reports changed a value. For example, if scale x and
            // y are bound to one path, Track runs twice. The first callback then returns false, and
            // the second returns true and resets.
            var cleanDataPath = Homebrew.Core.Utils.CleanDataPath(dataPath);
            if (changed) _changedDataPaths.Add(cleanDataPath);
            // Found runs first and resets the round once it completes; if no report in that round
            // changed anything, Remove finds nothing and no rebuild happens. Until the round
            // completes, a changed path stays in the set across callbacks.
            if (_dataPathTracker.Found(dataPath) && _changedDataPaths.Remove(cleanDataPath))
            {
                _notifyRebuild?.Invoke();
            }
        }

        /// <summary>
        /// Only the callback is dropped; bindings that still call OnChange keep updating _base but
        /// no longer trigger rebuilds.
        /// </summary>
        public void Destroy()
        {
            _notifyRebuild = null;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so the item's config follows every later
        /// update.
        /// </summary>
        public Dictionary<string, object> GetConfig()
        {
            return _base;
        }

        /// <summary>
        /// Counts reports, not distinct bindings: with two expected, two reports from the same
        /// binding also complete a round.
        /// </summary>
        private class Tracker
        {
            private int _expected;
            private int _found;
            public void Track() => _expected++;
            /// <summary>
            /// Equality is tested, not at-least, so the round completes when the count reaches the
            /// expected number; the caller then resets it to zero.
            /// </summary>
            public bool Found() { _found++; return _expected == _found; }
            public void Reset() => _found = 0;
        }

        private class DataPathTracker
        {
            private readonly Dictionary<string, Tracker> _dataPathTrackers = new();

            /// <summary>
            /// Keyed by the result of CleanDataPath, so paths that clean to the same string share
            /// one counter; each call adds one expected report.
            /// </summary>
            public void Track(string dataPath)
            {
                var cleanDataPath = Homebrew.Core.Utils.CleanDataPath(dataPath);
                _dataPathTrackers.TryAdd(cleanDataPath, new Tracker());
                _dataPathTrackers[cleanDataPath].Track();
            }

            /// <summary>
            /// A path that was never tracked returns false; on completion the counter resets, so
            /// the next round starts from zero.
            /// </summary>
            public bool Found(string dataPath)
            {
                var cleanDataPath = Homebrew.Core.Utils.CleanDataPath(dataPath);
                if (_dataPathTrackers.TryGetValue(cleanDataPath, out var tracker) && tracker.Found())
                {
                    tracker.Reset();
                    return true;
                }

                return false;
            }
        }
    }
}
