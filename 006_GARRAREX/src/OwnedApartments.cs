/*
 * Keeps a static cache of header data for areas the current user owns, restricted to shop items
 * whose space type is User. UpdateOwnedApartmentsAsync lists the user's area headers from the web
 * service and keeps the User-space ones. It then re-creates default server data for entries
 * flagged for reupload or below header version 3, and creates default data for owned User-space
 * shop items that have no header yet. Only after both passes does it swap the cache and raise
 * OwnedApartmentsUpdated. The other public methods read the cache, copy it, or replace one entry
 * in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

public static class OwnedApartments
{

    /// <summary>
    /// Replaced as a whole by UpdateOwnedApartmentsAsync; only UpdateOwnedApartmentHeaderData
    /// changes single entries in place.
    /// </summary>
    private static List<HeaderData> ownedApartmentList = new List<HeaderData>();

    public static event Action OwnedApartmentsUpdated;

    private static async Task<List<HeaderData>> ReuploadRequiredAreaDataAsync(List<HeaderData> owned)
    {
        // ToList takes a snapshot, so replacing items in owned inside the loop does not disturb
        // the iteration.
        var ownedHeaderData = owned.Where((x) => x.reuploadAreaData || x.headerDataVersion < 3).ToList();

        foreach (var data in ownedHeaderData)
        {
            try
            {
                var headerData = await SaveDefaultAreaDataAsync(data.shopItem);
                if (headerData != null)
                {
                    // Matches on shop item ID rather than the old reference; if several entries
                    // share that ID, only the first is replaced.
                    var index = owned.FindIndex((x) => x.shopItem.ID == headerData.shopItem.ID);
                    if (index >= 0)
                    {
                        owned[index] = headerData;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed re-creation is logged and the old header stays in the list, so one bad
                // area does not stop the rest.
                GARRAREX.LogService.LogError(ex);
            }
        }

        return owned;
    }

    private static async Task<List<HeaderData>> UploadMissingAreaDataAsync(List<HeaderData> owned)
    {
        // The query is lazy, so each candidate is checked against owned as it stands at that
        // moment, including headers added earlier in this loop.
        var ownedShopItems = Shop.GetAreaShopItemEnumerable()
            .Where((x) => x.AreaParams != null && x.AreaParams.SpaceType == AreaData.Types.eSpaceType.User && User.IsItemOwned(x) && !owned.Any((y) => y.shopItem.ID == x.ID));

        foreach (var shopItem in ownedShopItems)
        {
            try
            {
                var headerData = await SaveDefaultAreaDataAsync(shopItem);
                if (headerData != null)
                {
                    owned.Add(headerData);
                }
            }
            catch (Exception ex)
            {
                GARRAREX.LogService.LogError(ex);
            }
        }

        return owned;
    }

    private static async Task<HeaderData> SaveDefaultAreaDataAsync(ShopItem shopItem)
    {
        // Throws instead of returning null; both callers catch the exception, log it and skip that
        // item.
        if (!User.IsItemOwned(shopItem)) throw new Exception("ShopItem [id:" + shopItem.ID + "] \"" + shopItem.Name + "\" is not owned by player " + User.UserID + ". No area data saved.");

        var data = HeaderData.GetDefaultApartmentData(shopItem, 0, User);
        var request = WebServices.AreaCreate(data);

        await request.Task;

        // Success needs a successful status, non-null response data and a valid "area" dictionary;
        // anything else throws with the logged response error.
        if (request.ResponseStatus == eWebRequestStatus.Successful && request.ResponseData != null
            && request.ResponseData.GetValidEntry<Dictionary<string, object>>("area", out var savedApartmentJson))
        {
            return HeaderData.CreateHeaderData(savedApartmentJson);
        }
        else
        {
            throw new Exception(request.LogResponseError());
        }
    }

    public static HeaderData GetHeaderDataForResetApartments()
    {
        // Scans from the end, so the last entry flagged resetToPrivate wins; returns null when
        // none is flagged.
        for (var i = ownedApartmentList.Count - 1; i > -1; i--)
        {
            if (ownedApartmentList[i].resetToPrivate)
            {
                return ownedApartmentList[i];
            }
        }
        return null;
    }

    public static HeaderData FindOwnedApartment(Func<HeaderData, bool> predicate)
    {
        return ownedApartmentList?.Where(predicate).FirstOrDefault();
    }

    /// <summary>
    /// Add references using copy-constructor of local List<HeaderData>
    /// </summary>
    /// <returns>Deep Copy of List<HeaderData> items.</returns>
    public static List<HeaderData> GetOwnedApartmentsListCopy()
    {
        if (ownedApartmentList == null)
        {
            return null;
        }

        // Each element is wrapped in a new HeaderData from the copy constructor, so replacing
        // items in the returned list leaves the cache untouched.
        var listCopy = new List<HeaderData>(ownedApartmentList.Count);
        for (var i = 0; i < ownedApartmentList.Count; i++)
        {
            listCopy.Add(new HeaderData(ownedApartmentList[i]));
        }
        return listCopy;
    }

    public static bool UpdateOwnedApartmentHeaderData(HeaderData data)
    {
        // Matches on areaInstanceId; an unknown id returns false without adding anything, and no
        // update event is raised.
        var index = ownedApartmentList.FindIndex(x => x.areaInstanceId == data.areaInstanceId);
        if (index < 0) return false;
        ownedApartmentList[index] = data;
        return true;
    }

    public static async UniTask UpdateOwnedApartmentsAsync()
    {
        var allAreasRequest = WebServices.AreaHeaderGet(null, User.UserID);
        await allAreasRequest.Task;

        if (allAreasRequest.ResponseStatus != eWebRequestStatus.Successful || allAreasRequest.ResponseData == null)
        {
            // Throws before the cache is touched, so the previous list stays in place.
            throw new Exception("Could not list owned areas");
        }

        Dictionary<string, object>[] areasJson = null;
        var apartments = new List<HeaderData>();

        // If "areas" is missing, the reupload pass is skipped and the missing pass runs on an
        // empty list, creating default data for every owned User-space shop item.
        if (allAreasRequest.ResponseData.GetValidEntry("areas", out areasJson))
        {
            foreach (var areaHeader in areasJson)
            {
                try
                {
                    var header = HeaderData.CreateHeaderData(areaHeader);
                    if (header.shopItem != null && header.shopItem.AreaParams != null && header.shopItem.AreaParams.SpaceType == AreaData.Types.eSpaceType.User)
                    {
                        apartments.Add(header);
                    }
                }
                catch
                {
                    // A header that fails to parse is skipped and the loop continues.
                    GARRAREX.LogService.LogError("Failed to create area header data from json; some areas may be missing");
                }
            }

            var reuploadTask = ReuploadRequiredAreaDataAsync(apartments);
            await reuploadTask;
            apartments = reuploadTask.Result;
        }

        var uploadMissingTask = UploadMissingAreaDataAsync(apartments);
        await uploadMissingTask;
        apartments = uploadMissingTask.Result;

		// Assigned only after both passes finish, so readers never see a half-built list.
		ownedApartmentList = apartments;

        OwnedApartmentsUpdated?.Invoke();
    }

}
