/*
 * Keeps each XP type's current XP and level in its own ValueTracker, alongside a level table per
 * type loaded from config. UpdateXp and SetLevelTable both take dictionaries keyed by type. Level
 * lookups join the two: the level read from the tracker picks the matching LevelData in that
 * type's table. Trackers are created on demand, so listeners can attach before any data arrives,
 * and unknown types read as XP 0 and level 0.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
    public class XpTracker
    {
        /// <summary>
        /// One XP type's levels, kept sorted from highest level to lowest after each load.
        /// </summary>
        public class LevelTable
        {
            private const string LevelsKey = "Levels";
            List<LevelData> m_Levels;

            public List<LevelData> Levels => m_Levels;

            public void Deserialise(Dictionary<string, object> data)
            {
                // Each Deserialise starts a new list, so reloading replaces the levels instead of
                // adding to them. A missing "Levels" entry leaves the table empty.
                m_Levels = new List<LevelData>();

                Dictionary<string, object>[] levelsData = null;
                if (data.GetValidEntry(LevelsKey, out levelsData, null))
                {
                    for (int i = 0; i < levelsData.Length; ++i)
                    {
                        var levelData = new LevelData();
                        levelData.Deserialise(levelsData[i]);
                        m_Levels.Add(levelData);
                    }
                }

                // Sort the levels into most -> least.
                m_Levels.Sort((LevelData x, LevelData y) =>
                {
                    // Sorts in descending order, so levels 1, 3, 2 become 3, 2, 1. Because Find
                    // returns the first match, a duplicated level resolves to whichever copy comes
                    // first in this order.
                    return y.Level.CompareTo(x.Level);
                });
            }

            public LevelData GetLevelData(int level)
            {
                // Returns null when the table was never loaded or has no entry for that level.
                return m_Levels?.Find((LevelData l) => l.Level == level);
            }
        }

        public class LevelData
        {
            private const string LevelKey = "Level";
            private const string XpKey = "Xp";

            private int m_Level;
            private int m_XpRequired;

            public int Level => m_Level;
            public int XpRequired => m_XpRequired;

            public void Deserialise(Dictionary<string, object> data)
            {
                // -1 marks a missing field. A LevelData without "Level" can only be found by
                // asking for level -1.
                data.GetValidEntry(LevelKey, out m_Level, -1);
                data.GetValidEntry(XpKey, out m_XpRequired, -1);
            }
        }

        private const string XpKey = "Xp";
        private const string LevelKey = "Level";

        // Indexed by type
        Dictionary<string, ValueTracker<int>> m_Values = new Dictionary<string, ValueTracker<int>>();

        // Indexed by type
        Dictionary<string, LevelTable> m_LevelTables = new Dictionary<string, LevelTable>();

        /// <summary>
        /// Only "Xp" and "Level" entries that read as ints are written, and any others are ignored.
        /// A type whose value is not a dictionary still gets an empty tracker.
        /// </summary>
        public void UpdateXp(Dictionary<string, object> data)
        {
            if (data == null) return;

            foreach (string type in data.Keys)
            {
                if (m_Values.TryGetValue(type, out var val) == false)
                {
                    val = new ValueTracker<int>();
                    m_Values.Add(type, val);
                }

                if (data[type] is Dictionary<string, object> values)
                {
                    if (values.GetValidEntry(XpKey, out int newVal, 0))
                        val.Update(XpKey, newVal);

                    if (values.GetValidEntry(LevelKey, out newVal, 0))
                        val.Update(LevelKey, newVal);
                }
            }
        }

        public int GetXp(string key)
        {
            int value = 0;
            ValueTracker<int> values = null;

            // An unknown type returns 0; a known type returns whatever its tracker holds under
            // "Xp".
            if (m_Values.TryGetValue(key, out values))
                return values.GetValue(XpKey);

            return value;
        }

        public int GetLevel(string key)
        {
            int value = 0;
            ValueTracker<int> values = null;

            if (m_Values.TryGetValue(key, out values))
                return values.GetValue(LevelKey);

            return value;
        }

        public void AddListeners(string key, System.Action<int, int> xpChanged, System.Action<int, int> levelChanged)
        {
            // Creating the tracker here lets listeners registered before the first UpdateXp
            // receive later updates for that type.
            if (m_Values.TryGetValue(key, out var val) == false)
            {
                val = new ValueTracker<int>();
                m_Values.Add(key, val);
            }

            val.AddListener(XpKey, xpChanged);
            val.AddListener(LevelKey, levelChanged);
        }

        public void RemoveListeners(string key, System.Action<int, int> xpChanged, System.Action<int, int> levelChanged)
        {
            // Removing listeners for an unknown type also creates an empty tracker for it.
            if (m_Values.TryGetValue(key, out var val) == false)
            {
                val = new ValueTracker<int>();
                m_Values.Add(key, val);
            }

            val.RemoveListener(XpKey, xpChanged);
            val.RemoveListener(LevelKey, levelChanged);
        }

		/// <summary>
		/// Set the xp & level data from a dictionary.
		/// </summary>
		public void SetLevelTable(Dictionary<string, object> data)
        {
            // A table is created for each type before its value is checked. A type with
            // non-dictionary data therefore gets a table whose Levels is null, and lookups on it
            // return null through the null-conditional Find.
            if (data == null) return;

            foreach (string type in data.Keys)
            {
                if (m_LevelTables.TryGetValue(type, out LevelTable levelTable) == false)
                {
                    levelTable = new LevelTable();
                    m_LevelTables.Add(type, levelTable);
                }

                if (data[type] is Dictionary<string, object> values)
                {
                    levelTable.Deserialise(values);
                }
            }
        }

        /// <summary>
        /// Gets the level data of a specific xp type.
        /// </summary>
        public LevelTable GetLevelTable(string key)
        {
            LevelTable levelTable = null;
            m_LevelTables.TryGetValue(key, out levelTable);
            return levelTable;
        }

        LevelData GetLevelData(string key, int level)
        {
            // Returns null when the type has no table or the table has no entry for that level.
            LevelTable levelTable = GetLevelTable(key);
            return levelTable?.GetLevelData(level);
        }

        /// <summary>
        /// Gets the level data of a specific xp type for the current level.
        /// </summary>
        public LevelData GetCurrentLevelData(string key)
        {
            int level = GetLevel(key);
            return GetLevelData(key, level);
        }

        /// <summary>
        /// Gets the level data of a specific xp type for the next level.
        /// </summary>
        public LevelData GetNextLevelData(string key)
        {
            // The next level is the current level plus one. An unknown type reads as level 0, so
            // this looks up level 1.
            int level = GetLevel(key) + 1;
            return GetLevelData(key, level);
        }

        /// <summary>
        /// Gets the amount of xp required for the next level.
        /// Returns -1 if the data is not available.
        /// </summary>
        public int GetNextLevelExpRequired(string key)
        {
            // For example, at level 4 with a level-5 entry needing 1200, this returns 1200. With
            // no level-5 entry it returns -1, and a level-5 entry that lacked "Xp" also yields -1.
            return GetNextLevelData(key)?.XpRequired ?? -1;
        }


        /// <summary>
        /// Is the user at max level or is there no more level data.
        /// </summary>
        public bool IsMaxLevelOrNoMoreData(string key)
        {
            int level = GetLevel(key) + 1;
            // True when the table has no entry for the next level, which includes the case where
            // the type has no table at all.
            return null == GetLevelData(key, level);
        }
    }
}
