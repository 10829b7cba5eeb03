/*
 * Keeps per-user dance data behind a lazily created singleton: saved action sequences fetched from
 * the web service and a list of favourite animation ids. LoadAnimationSequencesAsync awaits the
 * request, decodes each returned object's first value as a token, builds an ActionSequence from
 * its data, rebuilds it from shop animation items and keeps the list newest first. Load must run
 * before IsFavourite or FavouriteAnimation, because it replaces the in-memory favourites with a
 * copy from the user entry; each toggle then writes the whole list back and applies the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using LogService = GARRAREX.LogService;
using Services = GARRAREX.Services;
using UserEntryFavourite = GARRAREX.UserEntryService.UserEntryFavourite;

public class DanceRoutineUserSettings
{
    public static DanceRoutineUserSettings Instance => m_Instance ??= new DanceRoutineUserSettings();
    
    /// <summary>
    /// List of saved sequences taken from the backend
    /// </summary>
    private readonly List<ActionSequence> m_SavedSequences = new List<ActionSequence>();
    
    private static DanceRoutineUserSettings m_Instance;
    
    private List<string> m_FavouriteAnimations = new List<string>();


    #region Animation Sequences

    public async UniTask LoadAnimationSequencesAsync()
    {
        GARRAREX.WebService.IWebRequest request = GARRAREX.WebService.WebServices.GetObjects(GARRAREX.WebService.WebServices.Type.AnimationSequence);
        await request.ToUniTask();

        // A failed status is only logged; parsing continues as long as ResponseData is non-null.
        if (request.ResponseStatus != GARRAREX.WebService.eResponseStatus.Successful)
        {
            LogService.LogError("Avakin", $"{nameof(LoadAnimationSequencesAsync)} - Unable to get Animation Sequences");
        }

        if (request.ResponseData == null)
        {
            LogService.LogError("Avakin", $"{nameof(LoadAnimationSequencesAsync)} - Response Data was null");
            return;
        }

        if (request.ResponseData.GetValidEntry("error", out string error, null) && !string.IsNullOrEmpty(error))
        {
            LogService.LogError("Avakin", $"{nameof(LoadAnimationSequencesAsync)} - Backend error: {error}");
        }

        // Without an objects array nothing is added and the list keeps whatever it held.
        if (!request.ResponseData.GetValidEntry("objects", out Dictionary<string, object>[] animationSequences, null))
        {
            return;
        }

        for (var index = 0; index < animationSequences.Length; index++)
        {
            // Each object's first entry is read as the token string; parsed sequences are
            // appended, and entries whose payload lacks a data key are skipped.
            Dictionary<string, object> dataDictionary = Deserialize(animationSequences[index].ElementAt(0).Value as string);

            if (dataDictionary == null || !dataDictionary.ContainsKey("data"))
            {
                continue;
            }

            // A missing uuid becomes an empty string.
            dataDictionary.GetValidEntry("uuid", out string uuid, string.Empty);
            dataDictionary.GetValidEntry("date", out int date);

            var sequenceObject = new ActionSequence(uuid, date);
            sequenceObject.Load(dataDictionary["data"] as Dictionary<string, object>);

            ActionSequence actionSequence = ConvertSequenceFromObject(sequenceObject);
            m_SavedSequences.Add(actionSequence);
        }

        // Comparing y to x sorts by Date descending, so the newest sequence comes first.
        m_SavedSequences.Sort((x, y) => y.Date.CompareTo(x.Date));
    }

    /// <summary>
    /// Splits the token with JWTHandler.DecodeAll; returns null when the last part is empty,
    /// otherwise the result of parsing the second part as JSON.
    /// </summary>
    private Dictionary<string, object> Deserialize(string jwt)
    {
        var data = new Dictionary<string, object>();

        List<string> jwtParts = JWTHandler.DecodeAll(jwt);

        if (string.IsNullOrEmpty(jwtParts.Last()))
        {
            return null;
        }

        jwtParts[1].TryGetJsonData(out data);

        return data;
    }

    /// <summary>
    /// Starts from a copy made by the ActionSequence copy constructor, empties its clips and
    /// re-adds only animation clips whose id resolves to a shop item and whose clip index exists,
    /// each rebuilt by bundle name with its length and loop flag. Other action types and unresolved
    /// clips are dropped rather than kept as they were.
    /// </summary>
    private static ActionSequence ConvertSequenceFromObject(ActionSequence sequence)
    {
        var tmpSequence = new ActionSequence(sequence);
        tmpSequence.Clips.Clear();

        for (var i = 0; i < sequence.Count; ++i)
        {
            ActionSequenceClip actionClip = sequence[i];

            if (actionClip.ActionType != "animation")
            {
                continue;
            }

            actionClip.Data.GetValidEntry("id", out string animationId, string.Empty);

            if (string.IsNullOrEmpty(animationId))
            {
                continue;
            }

            ShopItem shopItem = Services.Shop.GetItemSync(animationId);

            if (shopItem == null)
            {
                continue;
            }
            

            actionClip.Data.GetValidEntry("clip", out int clipIndex);
            // Negative indices fall back to the first clip; too-large ones skip the clip. Example:
            // with two animation items, clip -1 uses index 0 and clip 2 is dropped.
            if (clipIndex < 0)
            {
                clipIndex = 0;
            }

            if (clipIndex >= shopItem.AnimationParams.AnimationItems.Count())
            {
                continue;
            }

            string bundleName = shopItem.AnimationParams.AnimationItems[clipIndex].BundleName;

            actionClip.Data.GetValidEntry("length", out float length);
            actionClip.Data.GetValidEntry("loop", out bool loop);

            tmpSequence.Add(ActionSequenceClip.Animation(bundleName, length, loop));
        }

        return tmpSequence;
    }
    
    #endregion

    public void Load()
    {
        // The ids are copied into a new list, so toggles change only this list until
        // SaveFavourites writes it back; no entry means no favourites.
        List<string> lFavourites = Services.User.UserEntry.Favourites.TryGetValue("favourite_dances", out UserEntryFavourite ref_lFavourites) ? new List<string>(ref_lFavourites.Ids) : new List<string>();
        this.m_FavouriteAnimations = lFavourites;
    }

    public bool IsFavourite(string id)
    {
        return m_FavouriteAnimations.Contains(id);
    }

    /// <summary>
    /// Toggles the id: present is removed, absent is added. Returns whether ApplyChanges succeeded.
    /// </summary>
    public bool FavouriteAnimation(string id)
    {
        if (m_FavouriteAnimations.Contains(id))
        {
            m_FavouriteAnimations.Remove(id);
        }
        else
        {
            m_FavouriteAnimations.Add(id);
        }
        
        return this.SaveFavourites();
    }

    private bool SaveFavourites()
    {
        // Replaces the whole favourite entry with the current list rather than sending a single
        // change.
        Services.User.UserEntry.ReplaceFavourites("favourite_dances", new GARRAREX.UserEntryService.UserEntryFavourite("item", m_FavouriteAnimations.ToArray()));
        return Services.User.UserEntry.ApplyChanges();
    }
}
