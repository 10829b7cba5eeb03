/*
 * Profile configuration whose ProfileProcessor, attached by attribute, runs after deserialization.
 * It turns each StreamDetails entry into a ProfileStreamDetails in DefaultStreamDetails, sorted by
 * priority. It also replaces null StreamDetails, Cooldowns and RestrictedIds maps with empty ones,
 * so readers can use them without null checks.
 */
using System;
using System.Collections.Generic;
using GARRAREX.WebService;
using UnityEngine;
using Brivator;
using GARRAREX.ConfigurationClasses.Utility;
using GARRAREX.Utils;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(ProfileProcessor))]
    public class Profile
    {
        /// <summary>
        /// Read-only view of the list that ProfileProcessor fills. It stays empty until
        /// PostDeserialize runs.
        /// </summary>
        public List<Person.ProfileStreamDetails> DefaultStreamDetails => m_DefaultStreamDetails;
        private List<Person.ProfileStreamDetails> m_DefaultStreamDetails = new List<Person.ProfileStreamDetails>();
        public bool CanAlterStream;
        public bool CanMoveStream;
       
        public Dictionary<string, Dictionary<string, object>> StreamDetails;

        public Dictionary<string, string[]> EditSectionCategories;
        public Dictionary<string, long> Cooldowns;
        public int CooldownJitter;
        public Dictionary<string, string[]> RestrictedIds;
        
        private class ProfileProcessor : ConfigurationItemBase
        {
            /// <summary>
            /// Each StreamDetails key and value are passed to Deserialise and the result is
            /// appended to the list. The list is then sorted by ascending Priority, so priorities
            /// 3, 1 and 2 end up ordered 1, 2, 3. List.Sort is not stable, so entries with equal
            /// priorities may come out in any order.
            /// </summary>
            public override void PostDeserialize(object instance)
            {
                if (instance is Profile profile)
                {
                    // Replacing null with an empty map lets the foreach run safely, leaving the
                    // default list empty.
                    profile.StreamDetails = profile.StreamDetails ?? new Dictionary<string, Dictionary<string, object>>();
                    foreach (var entry in profile.StreamDetails)
                    {
                        var defaultDetails = new Person.ProfileStreamDetails();
                        defaultDetails.Deserialise(entry.Key, entry.Value);
                        profile.m_DefaultStreamDetails.Add(defaultDetails);
                    }

                    profile.m_DefaultStreamDetails.Sort((x, y) => x.Priority.CompareTo(y.Priority));

                    profile.Cooldowns = profile.Cooldowns ?? new Dictionary<string, long>();
                    profile.RestrictedIds = profile.RestrictedIds ?? new Dictionary<string, string[]>();
                }
                else
                {
                    // For an instance of any other type, only the error is logged and nothing is
                    // changed.
                    LogService.LogError($"Profile: PostDeserialize: Instance is not of type Profile");
                }
            }
        }
    }
}
