/*
 * Holds the criteria for a group search and turns them into a request payload, a validity check,
 * an active-filter count and a short hash. Every criterion defaults to a NONE value, which each
 * method treats as unset. SetSearchHash stores a hash and issues a new SearchId. CompareHash tests
 * a later hash against the stored one, so callers can tell whether the filter has changed.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Hashing;
using Brivator;

namespace GARRAREX.Groups
{
    public class GroupSearchFilter
    {
        public string Query { get; set; }
        public Localisation.Language Language { get; set; } = Localisation.Language.None;
        public eFlagNames Location { get; set; } = eFlagNames.NONE;
        public eInterests Interest { get; set; } = eInterests.NONE;
        public GroupData.PrivacyState Privacy { get; set; } = GroupData.PrivacyState.NONE;
        public GroupData.AgeVerifiedState AgeVerified { get; set; } = GroupData.AgeVerifiedState.NONE;
        public bool FriendsOnly { get; set; }

        /// <summary>
        /// Indexes the language-type table by the enum's integer value; None maps to an empty
        /// string.
        /// </summary>
        private string LanguageType => Language == Localisation.Language.None
            ? ""
            : Localisation.m_LanguageType[(int) Language];
        
        private string SearchHash { get; set; }
        public string SearchId { get; private set; }
        
        public GroupSearchFilter()
        {
            
        }

        /// <summary>
        /// Copies the criteria only; SearchHash and SearchId start empty in the copy.
        /// </summary>
        public GroupSearchFilter(GroupSearchFilter copy)
        {
            Query = copy.Query;
            Language = copy.Language;
            Location = copy.Location;
            Interest = copy.Interest;
            Privacy = copy.Privacy;
            AgeVerified = copy.AgeVerified;
            FriendsOnly = copy.FriendsOnly;
        }

        public Dictionary<string, object> GeneratePayload()
        {
            Dictionary<string, object> payload = new Dictionary<string, object>();

            // A query is sent together with the current localisation language as query_language.
            if (string.IsNullOrEmpty(Query) == false)
            {
                payload.Add("query", Query);
                payload.Add("query_language", GroupData.GetLocalisationLanguage());
            }
            if (Language != Localisation.Language.None)
            {
                payload.Add("language", LanguageType);
            }
            if (Location != eFlagNames.NONE)
            {
                payload.Add("location", Location.ToString());
            }
            if (Interest != eInterests.NONE)
            {
                payload.Add("tag", Interest.ToString());
            }
            // Only OPEN and REQUESTINVITE add a privacy key, so PRIVATE and NONE send nothing. The
            // enum value itself is stored, not its name.
            switch (Privacy)
            {
                case GroupData.PrivacyState.OPEN:
                case GroupData.PrivacyState.REQUESTINVITE:
                    payload.Add("privacy", Privacy);
                    break;
            }
            if (AgeVerified != GroupData.AgeVerifiedState.NONE)
            {
                payload.Add("age_restricted", AgeVerified);
            }

            return payload;
        }

        public bool IsValid()
        {
            // When empty queries are not allowed, only a non-blank query makes the filter valid,
            // whatever else is set. Otherwise any one set criterion, including FriendsOnly, is
            // enough. In both cases a query of only spaces does not count.
            if (Services.GroupManager.Config.AllowEmptySearchQuery == false)
            {
                return string.IsNullOrWhiteSpace(Query) == false;
            }
            
            if (Language != Localisation.Language.None)
            {
                return true;
            }
            if (Location != eFlagNames.NONE)
            {
                return true;
            }
            if (Interest != eInterests.NONE)
            {
                return true;
            }
            if (Privacy != GroupData.PrivacyState.NONE)
            {
                return true;
            }
            if (AgeVerified != GroupData.AgeVerifiedState.NONE)
            {
                return true;
            }
            if (FriendsOnly == true)
            {
                return true;
            }
            if (string.IsNullOrWhiteSpace(Query) == false)
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// A null or empty hash is stored but keeps the previous SearchId. Any other hash gets a
        /// fresh random SearchId, even when it equals the old hash.
        /// </summary>
        public void SetSearchHash(string hash)
        {
            SearchHash = hash;
            
            if (string.IsNullOrEmpty(SearchHash) == false)
            {
                SearchId = Guid.NewGuid().ToString();
            }
        }

        public bool CompareHash(string hash)
        {
            return SearchHash == hash;
        }

        public void ClearFilters()
        {
            Query = string.Empty;
            Language = Localisation.Language.None;
            Location = eFlagNames.NONE;
            Interest = eInterests.NONE;
            Privacy = GroupData.PrivacyState.NONE;
            AgeVerified = GroupData.AgeVerifiedState.NONE;
            FriendsOnly = false;
        }

        /// <summary>
        /// Create unique 8 character code based on filter data.
        /// </summary>
        public string GenerateSearchHash()
        {
            // Fields are joined with no separators. For example, query "cats" with every enum
            // unset gives "catsNoneNONENONENONENONE", and the hash of that string is cut to its
            // first 8 characters. FriendsOnly is not part of the string.
            var builder = string.Empty + Query;
            builder += Language.ToString();
            builder += Location.ToString();
            builder += Interest.ToString();
            builder += Privacy.ToString();
            builder += AgeVerified.ToString();
            return MD5.GenerateHash(builder).Substring(startIndex: 0, length: 8);
        }

        public int FilterCount()
        {
            // Each set criterion adds one; for example, a query plus a language gives 2.
            // FriendsOnly is not counted.
            int count = 0;

            if (string.IsNullOrEmpty(Query) == false)
            {
                ++count;
            }
            if (Language != Localisation.Language.None)
            {
                ++count;
            }
            if (Location != eFlagNames.NONE)
            {
                ++count;
            }
            if (Interest != eInterests.NONE)
            {
                ++count;
            }
            if (Privacy != GroupData.PrivacyState.NONE)
            {
                ++count;
            }
            if (AgeVerified != GroupData.AgeVerifiedState.NONE)
            {
                ++count;
            }

            return count;
        }
    }
}
