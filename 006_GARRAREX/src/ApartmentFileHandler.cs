/*
 * Saves and loads the furniture and painted-surface layout of one apartment area through web
 * services. Saving turns the zones' placed objects and painted surfaces into a nested dictionary
 * and posts it; a save failure can lead to stripping unowned items, resaving, or a forced reload.
 * Loading reads the current room_layout/painted_surfaces format first and then a legacy flat
 * format for whatever the first did not cover, collecting one AssetLoad per item in m_AssetList.
 * LoadAssetsAsync then starts every bundle download, LoaderCallback places each result in its zone
 * or on its surface, and FinishLoad invokes the stored loaded callback once all downloads are
 * done. m_LoadingState gates those callbacks so that CancelAndUnloadAssetLoadChain can stop a load
 * part way through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valmetix;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using static GARRAREX.GolemService;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Temp;
using UnityEngine;

/// <summary>
/// Apartment file handling. Saving/loading the apartment layout.
/// </summary>
[ServiceImplementation]
public class ApartmentFileHandler : MonoBehaviour
{
    /// <summary>
    /// Remaps two legacy furniture paths to their current folder before the bundle name is taken
    /// from them; only LoadLegacyDataAsync consults it, with keys that already carry the .furniture
    /// extension.
    /// </summary>
    Dictionary<string, string> m_ItemPathOverides = new Dictionary<string, string>
    {
        { $"furniture/Appliances/Towels{FURNITURE_DATA_EXTENSION}", $"furniture/Misc/Towels{FURNITURE_DATA_EXTENSION}"},
        { $"furniture/Appliances/Hardmat{FURNITURE_DATA_EXTENSION}", $"furniture/Misc/Hardmat{FURNITURE_DATA_EXTENSION}"}
    };

    /// <summary>
    /// Values of the "type" key in the room_layout data: GetDataAsDictionary writes them and
    /// LoadDataAsync maps them back, with both golem forms loading the same way.
    /// </summary>
    private const string ITEM_LAYOUT_TYPE_GOLEM_FURNITURE = "glm";
    private const string ITEM_LAYOUT_TYPE_GOLEM_LOCAL_FURNITURE = "glm_local";
    private const string ITEM_LAYOUT_TYPE_CLASSIC_FURNITURE = "furn";
    /// <summary>
    /// Appended to legacy names to form the file name, and the point where bundle-name extraction
    /// stops.
    /// </summary>
    private const string FURNITURE_DATA_EXTENSION = ".furniture";
    /// <summary>
    /// Largest number of unowned item names shown in one popup; longer lists are split across
    /// several popups.
    /// </summary>
    private const int UnownedDisplayCount = 7;

    /// <summary>
    /// Picks the branch in LoadAssetsAsync and LoaderCallback; Invalid is only the starting value
    /// before the "type" switch sets a real one.
    /// </summary>
    enum eAssetLoadType
    {
        Invalid,
        ClassicFurniture,
        GolemFurniture,
        FloorPaint,
        WallPaint
    }

    // if we change this we need to dispatch an event to the server when we save
    bool m_RefreshSMS = false;

    /// <summary>
    /// One pending item: what to load and where to place it, filled by the data readers and used by
    /// LoadAssetsAsync and LoaderCallback. Furniture entries use Position, EulerAngles, Zone and
    /// the flags; paint entries use Surface instead.
    /// </summary>
    private class AssetLoad
    {
        public string UID;
        public ShopItem ShopItem;
        public string FileName;
        public string URL;
        public eAssetLoadType Type;
        public Future<AssetBundle> LoadRequest;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public ApartmentZone Zone;
        public PaintableSurface Surface;
        public bool IsLocked = false;
        public bool MuteAudio = false;

        /// <summary>
        /// Fires when a download ends, and is called directly with null for golem items, which have
        /// no bundle. A failed result is ignored, so that item is never placed.
        /// </summary>
        public void LoadCallback(Future<AssetBundle> result)
        {
            if (result == null || result.IsSuccess)
            {
                // LoadRequest is assigned only once Get returns, so a callback that runs before
                // then still finds it null; storing the result here lets LoaderCallback read the
                // bundle in either order.
                if (LoadRequest == null)
                {
                    LoadRequest = result;
                }

                Services.ApartmentFileHandler.LoaderCallback(this);
            }
        }
    }

    /// <summary>
    /// Unloaded makes LoaderCallback ignore late callbacks; FinishLoad only acts while Loading, so
    /// a second call or a call outside a load does nothing.
    /// </summary>
    public enum eLoadingState
    {
        Unloaded,
        Loading,
        Finished
    }

    public delegate void ApartmentLoadedCallback();

    private eLoadingState m_LoadingState = eLoadingState.Unloaded;

    public GameObject m_ValidBoxPrefab;

    /// <summary>
    /// Zones and paintable surfaces supplied through Set; items are matched to these by name while
    /// loading.
    /// </summary>
    ApartmentZone[] m_ApartmentZones;
    List<PaintableSurface> m_PaintableSurfaces;
    /// <summary>
    /// Rebuilt on each load and kept afterwards so CancelAndUnloadAssetLoadChain can release or
    /// cancel its downloads.
    /// </summary>
    List<AssetLoad> m_AssetList;
    ApartmentLoadedCallback m_LoadedCallback = null;
    /// <summary>
    /// Set by LoadDataAsync when the current format has room or surface data, telling
    /// LoadLegacyDataAsync to skip that part.
    /// </summary>
    bool m_HasRoomData = false;
    bool m_HasSurfaceData = false;
    /// <summary>
    /// True while a save was started with unowned items present; a successful save then reloads the
    /// apartment, and FinishLoad clears it.
    /// </summary>
    bool m_ForceSaveReload = false;


    /// <summary>The handler is the game's ApartmentFileHandler service while it lives (as Apartment is).</summary>
    private void Awake()
    {
        ServiceLocator.Instance.RegisterInstance(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterInstance(this);
    }

    /// <summary>
    /// Must be called before loading, because the data readers look up zones and surfaces in these
    /// collections.
    /// </summary>
    public void Set(ApartmentZone[] lZones, List<PaintableSurface> lPaintableSurfaces)
    {
        m_ApartmentZones = lZones;
        m_PaintableSurfaces = lPaintableSurfaces;
    }

    /// <summary>
    /// Entry point for saving. unownedItems is consumed: DisplayUnownedErrorMessage removes entries
    /// from the caller's list as it shows them.
    /// </summary>
    public void SaveUserObjects(
        ApartmentZone[] zones,
        List<PaintableSurface> paintableSurfaces,
        bool refreshSMS,
        List<ShopItem> unownedItems)
    {
        // Without an area id, souqa id and header the save request cannot be addressed, so nothing
        // is sent and no spinner is pushed.
        if (Services.Apartment.AreaId < 0 || Services.Apartment.SouqaId == null || Services.Apartment.HeaderData == null)
        {
            LogService.LogError($"Error, cannot save objects, area id or souqa id or header data are invalid!");
            return;
        }

        m_RefreshSMS = refreshSMS;
        // A non-empty unowned list both routes through the warning popups and flags a reload after
        // the save succeeds.
        m_ForceSaveReload = (unownedItems != null && unownedItems.Count > 0);
        if (m_ForceSaveReload)
        {
            DisplayUnownedErrorMessage(zones, paintableSurfaces, unownedItems);
        }
        else
        {
            SaveApartment(zones, paintableSurfaces);
        }
    }

    private void SaveApartment(
        ApartmentZone[] lZones,
        List<PaintableSurface> lPaintableSurfaces)
    {
        // The spinner is popped in SaveApartmentCallback under the same key.
        Services.UIManager.PushSpinner("SaveApartment");
        var header = Services.Apartment.HeaderData;
        if (header == null)
        {
            return;
        }

        // Only owned items are serialised, so unowned ones drop out of the saved layout.
        var data = GetDataAsDictionary(lZones, lPaintableSurfaces);
        var request = WebServices.AreaLayoutSave(header, data);
        request.OnFinished += SaveApartmentCallback;
    }

    private void SaveApartmentCallback(IWebRequest request)
    {
        Services.UIManager.PopSpinner("SaveApartment");
        if (request.ResponseStatus == eResponseStatus.Completed)
        {
            // The scene update request is made only in online mode and when the caller asked for
            // it through refreshSMS.
            if (Services.Main.OnlineMode && m_RefreshSMS)
            {
                Services.LifeClient.RequestSceneUpdate(Services.Apartment.AreaId, Services.Apartment.HeaderData.accessLevel, -1, Services.Apartment.SouqaId);
            }

            if (m_ForceSaveReload)
            {
                ForceApartmentReload();
            }
            LogService.Log(ZString.Format("Save area = {0}!", request.ResponseStatus));
        }
        else
        {
            // Status codes the save endpoint can return for layout items.
            const int invalidItem = 412;
            const int itemNotOwned = 500;
            switch (request.StatusCode)
            {
                case invalidItem:
                {
                    // 412 carries a "missing" list in the response; RemoveUnownedItems drops those
                    // items from ownership and saves again, so this case skips the generic error
                    // and reload below.
                    StartCoroutine(RemoveUnownedItems(request.ResponseData));
                }
                return;
                case itemNotOwned:
                {
                    // Only this exact error text triggers an owned-item refresh; every 500 then
                    // falls through to the error popup and reload.
                    if (request.ExtractFirstResponseError().Equals("item not owned", StringComparison.Ordinal))
                    {
                        Services.User.GetOwnedItemList();
                    }
                }
                break;
                default:
                break;
            }

            PopupController.ShowMessage(
                PopupDataFactory.eButtonType.Confirm,
                LocalisationKeys.Error,
                LocalisationKeys.GenericError,
                null,
                null,
                false
            );
            // Reloading replaces the unsaved local layout with what the server holds.
            ForceApartmentReload();
            LogService.LogError(ZString.Format("Save area = {0}!", request.ResponseStatus));
        }
    }

    /// <summary>
    /// Shows unowned item names in pages of UnownedDisplayCount, and each popup's Continue button
    /// calls this method again with what is left. For 10 items: a popup lists 7, its Continue lists
    /// the last 3, and that Continue arrives with an empty list and saves.
    /// </summary>
    private void DisplayUnownedErrorMessage(ApartmentZone[] zones, List<PaintableSurface> paintableSurfaces, List<ShopItem> unownedItems)
    {
        if (unownedItems == null || unownedItems.Count == 0)
        {
            SaveApartment(zones, paintableSurfaces);
        }
        else
        {
            StringBuilder errorMessage = new StringBuilder();
            for (int i = 0; unownedItems.Count > 0 && i < UnownedDisplayCount; ++i)
            {
                // Always reads index 0 and removes it, so the list shrinks as names are shown and
                // the next popup starts at the first unshown item.
                errorMessage.AppendFormat("{0}\n", unownedItems[0].Name);
                unownedItems.RemoveAt(0);
            }

            if (errorMessage.Length > 0)
            {
                // Fills the <ITEM> placeholder in the localised description with the collected
                // names.
                Localisation.AddReplacement("<ITEM>", errorMessage.ToString());
                PopupController.ShowMessage(
                    PopupDataFactory.eButtonType.Continue,
                    LocalisationKeys.ApartmentUnownedItemTitle,
                    LocalisationKeys.ApartmentUnownedItemDescription,
                    () => { DisplayUnownedErrorMessage(zones, paintableSurfaces, unownedItems); },
                    null,
                    true
                );
            }
            else
            {
                SaveApartment(zones, paintableSurfaces);
            }
        }
    }

    /// <summary>
    /// Shows the loading screen, clears zones and surfaces, and reloads this user's layout from the
    /// server with no loaded callback.
    /// </summary>
    private void ForceApartmentReload()
    {
        var panel = Panel_LoadingScreen.GetOrPush();
        Services.Apartment.ClearZoneData(true);
        Services.Apartment.ClearPaintableSurfaces();
        panel.UpdatePercent(15f);
        LoadUserObjects(null, Services.User.UserID);
    }

    /// <summary>
    /// The response is handled in LoadApartmentCallback.
    /// </summary>
    private void LoadUserObjects(ApartmentLoadedCallback apartmentLoadedCallback, long userId)
    {
        LogService.Log("Loading Contents");

        // Passing null, as ForceApartmentReload does, clears any callback left over from an
        // earlier load.
        m_LoadedCallback = apartmentLoadedCallback;

        IWebRequest request = WebServices.AreaGet(Services.Apartment.AreaId.ToString(), userId);
        request.OnFinished += LoadApartmentCallback;
    }

    void LoadApartmentCallback(IWebRequest lRequest)
    {
        // The reply must be complete and contain a non-empty "areas" array; only the first area's
        // "data" entry is used.
        if (lRequest.ResponseStatus == eResponseStatus.Completed &&
            lRequest.ResponseData.GetValidEntry("areas", out Dictionary<string, object>[] areasData) && areasData.Length > 0)
        {
            if (areasData.Length > 1)
            {
                LogService.LogWarning("Multiple areas returned when expecting one. Using the first element.");
            }

            if (areasData[0].GetValidEntry("data", out Dictionary<string, object> dataOut))
            {
                // Apartment.SetZoneData takes over from here and calls OnLoadApartmentCallback
                // when it is done.
                Services.Apartment.SetZoneData(dataOut, OnLoadApartmentCallback);
                return;
            }
        }

        LogService.LogError(ZString.Format("Error when loading the apartment (perhaps it does not exist in the database for this user) with the result being: {0}", lRequest.ResponseStatus.ToString()));
        // FinishLoad runs the loaded callback only if a load is in progress; otherwise this
        // failure path ends with just the log.
        FinishLoad();
    }

    /// <summary>
    /// Runs once zone data has been applied after a server reload, refreshing systems that depend
    /// on the placed items.
    /// </summary>
    private static void OnLoadApartmentCallback()
    {
        Services.Apartment.OnFinishLoad();

        // object placement nodes are neither furniture nor scenery items, so are not handled by the default visibility system
        WallHangingSystem.SetNodeVisibility(false);

        if (Services.Ref.AvaBeatsManager.Exists)
        {
            // Spawn counts are refreshed only when that manager exists in the scene.
            Services.AvaBeatsManager.RefreshSpawnCount();
        }

        Services.LifeClient.OnSceneRefreshZoneLoadedCallback();
    }

    /// <summary>
    /// Loads a layout dictionary already in hand. A null callback keeps any callback already stored
    /// instead of clearing it.
    /// </summary>
    public async UniTask LoadApartmentDataAsync(Dictionary<string, object> apartmentData, ApartmentLoadedCallback callback = null)
    {
        if (!Equals(callback, null))
        {
            m_LoadedCallback = callback;
        }

        await SetDataFromDictionaryAsync(apartmentData);
    }

    private async UniTask SetDataFromDictionaryAsync(IDictionary<string, object> lApartmentData)
    {
        // A fresh list per load, and the shop's apartment furniture list is cleared, so nothing
        // carries over from an earlier load.
        m_AssetList = new List<AssetLoad>();
        Services.Shop.ClearApartmentFurnitureList();

        // Both flags are reset before LoadDataAsync sets them for the data it finds;
        // LoadLegacyDataAsync reads them afterwards to skip what was already covered.
        m_HasRoomData = false;
        m_HasSurfaceData = false;

        // load new 1.3 data
        await LoadDataAsync(lApartmentData);

        // load old pre-1.3 data
        await LoadLegacyDataAsync(lApartmentData);

        // Downloads start only after both readers have filled m_AssetList.
        await LoadAssetsAsync();
    }

    /// <summary>
    /// Reads the current format: a "data" entry with "room_layout" (room, then object UID, then
    /// fields) and "painted_surfaces" (room, then surface name, then fields), matching what
    /// GetDataAsDictionary writes. Shop items are fetched one at a time.
    /// </summary>
    private async UniTask LoadDataAsync(IDictionary<string, object> lApartmentData)
    {
        if (!lApartmentData.GetValidEntry("data", out Dictionary<string, object> lData))
        {
            return;
        }

        Panel_LoadingScreen panel = Panel_LoadingScreen.GetOrPush();
        // Progress point in the loading queue for each shop lookup, starting at 0.15 and moving by
        // loadingStep per item.
        float perItemLoadPercent = 0.15f;
        // Reads the "udp_enabled" flag before any items.
        CheckAppartmentSupportsUdp(lData);

        // The room layout first
        if (lData.GetValidEntry("room_layout", out Dictionary<string, object> roomLayoutDataRoot))
        {
            m_HasRoomData = true;
            // The 0.15 span is shared over every object in every room; with 6 objects each lookup
            // advances the point by 0.025, giving 0.15, 0.175, ... 0.275.
            float loadingStep = CalculateLoadingStep(0.15f, roomLayoutDataRoot);

            // Loop over each room
            foreach (KeyValuePair<string, object> entry in roomLayoutDataRoot)
            {
                // Validate the format of the data
                if (!(entry.Value is Dictionary<string, object> lZoneData))
                {
                    continue;
                }

                foreach (var item in lZoneData)
                {
                    // Entries that are not dictionaries or have no itemID are skipped without a
                    // log.
                    if (!lZoneData.GetValidEntry(item.Key, out Dictionary<string, object> furnitureObjectDataRoot))
                    {
                        continue;
                    }

                    if (!furnitureObjectDataRoot.GetValidEntry("itemID", out string itemID))
                    {
                        continue;
                    }

                    // determine file type
                    furnitureObjectDataRoot.GetValidEntry("type", out string type, ITEM_LAYOUT_TYPE_CLASSIC_FURNITURE);
                    // An item with no "type" key counts as classic furniture; a switch case's
                    // continue skips this item and moves to the next.
                    eAssetLoadType loadType = eAssetLoadType.Invalid;
                    switch (type)
                    {
                        case ITEM_LAYOUT_TYPE_GOLEM_FURNITURE:
                        case ITEM_LAYOUT_TYPE_GOLEM_LOCAL_FURNITURE:
                            loadType = eAssetLoadType.GolemFurniture;
                            break;

                        case ITEM_LAYOUT_TYPE_CLASSIC_FURNITURE:
                            loadType = eAssetLoadType.ClassicFurniture;
                            break;

                        default:
                            LogService.LogWarning(ZString.Format("unknown item type {1} for item ID {0}, ignoring item...", itemID, type));
                            continue;
                    }

                    // Load the shop data
                    var shopItemFuture = Services.Shop.GetItemAsync(itemID);
                    panel.AddToLoadingQueue("SceneData", perItemLoadPercent, new IFuture[] { shopItemFuture });
                    await shopItemFuture.ToUniTask();

                    perItemLoadPercent += loadingStep;

                    ShopItem shopItem = shopItemFuture.Get();
                    if (shopItem != null)
                    {
                        Services.Shop.AddApartmentFurnitureItem(shopItem);

                        // Full bundle path, made of path, name and extension; LoadAssetsAsync
                        // needs it to contain a '/'.
                        string fileName = ZString.Concat(shopItem.BundlePathAsString, shopItem.BundleName, shopItem.BundleExtensionAsString);	// The entire path
                        furnitureObjectDataRoot.GetValidFloatArray("pos", out float[] fPos);
                        Vector3 lPosition = new Vector3(fPos[0], fPos[1], fPos[2]);

                        furnitureObjectDataRoot.GetValidFloatArray("rot", out float[] fRot);
                        Vector3 lEulerAngles = new Vector3(fRot[0], fRot[1], fRot[2]);

                        // Find the correct zone number
                        furnitureObjectDataRoot.GetValidEntry("placement_zone", out string sPlacementZone);

                        // Zones are matched by name; an unmatched "placement_zone" leaves Zone
                        // null.
                        ApartmentZone lZone = null;
                        foreach (ApartmentZone zone in m_ApartmentZones)
                        {
                            if (zone.GetName() == sPlacementZone)
                            {
                                lZone = zone;
                                break;
                            }
                        }

                        furnitureObjectDataRoot.GetValidEntry("isLocked", out bool isLocked, false);
                        furnitureObjectDataRoot.GetValidEntry("muted", out bool muteAudio, false);
                        // Scale is read here keyed by the object's UID and applied in
                        // LoaderCallback once the object exists.
                        FurnitureAdjust.ReadScale(item.Key, furnitureObjectDataRoot);
                        m_AssetList.Add(new AssetLoad
                        {
                            UID = item.Key,
                            ShopItem = shopItem,
                            FileName = fileName,
                            Type = loadType,
                            Position = lPosition,
                            EulerAngles = lEulerAngles,
                            Zone = lZone,
                            IsLocked = isLocked,
                            MuteAudio = muteAudio
                        });
                    }
                    else
                    {
                        LogService.LogWarning(ZString.Format("Could not find shop item with ID: {0}", itemID));
                    }
                }
            }  // end foreach
        }  // end if

        // Surfaces / Paintable Surface
        if (!(m_PaintableSurfaces == null) && lData.GetValidEntry("painted_surfaces", out Dictionary<string, object> paintedSurfacesRoot))
        {
            m_HasSurfaceData = true;
            float loadingStep = CalculateLoadingStep(0.05f, paintedSurfacesRoot);
            // Surface lookups use their own progress span: from 0.3 across a further 0.05 over all
            // surfaces.
            perItemLoadPercent = 0.3f;

            // Loop over rooms
            foreach (KeyValuePair<string, object> entry in paintedSurfacesRoot)
            {
                // Validate the format of the data
                if (!(entry.Value is Dictionary<string, object> surfacesInRoom))
                {
                    continue;
                }

                foreach (KeyValuePair<string, object> item in surfacesInRoom)
                {
                    if (!surfacesInRoom.GetValidEntry(item.Key, out Dictionary<string, object> surfaceEntryRoot))
                    {
                        continue;
                    }

                    if (!surfaceEntryRoot.GetValidEntry("itemID", out string itemID))
                    {
                        continue;
                    }
                    // Load the shop data
                    var shopItemFuture = Services.Shop.GetItemAsync(itemID);
                    panel.AddToLoadingQueue("SceneData", perItemLoadPercent, new IFuture[] { shopItemFuture });
                    await shopItemFuture.ToUniTask();

                    perItemLoadPercent += loadingStep;

                    ShopItem shopItem = shopItemFuture.Get();
                    if (shopItem != null)
                    {
                        Services.Shop.AddApartmentFurnitureItem(shopItem);

                        string fileName = ZString.Concat(shopItem.BundlePathAsString, shopItem.BundleName, shopItem.BundleExtensionAsString);	// The entire path
                        PaintableSurface paintableSurface = null;
                        foreach (PaintableSurface paintableZone in m_PaintableSurfaces)
                        {
                            // Matched by surface name; a key with no matching surface is logged
                            // and skipped, although its shop item was already added to the
                            // furniture list.
                            if (paintableZone.m_Name == item.Key)
                            {
                                paintableSurface = paintableZone;
                                break;
                            }
                        }

                        if (paintableSurface == null)
                        {
                            LogService.LogError($"Custom surface not found: {item.Key}");
                            continue;
                        }

                        // Surfaces whose name starts with "Floor" load as floor paint, all others
                        // as wall paint.
                        eAssetLoadType loadType = paintableSurface.m_Name.CustomStartsWith("Floor")
                            ? eAssetLoadType.FloorPaint
                            : eAssetLoadType.WallPaint;

                        if (surfaceEntryRoot.GetValidEntry("color", out string colorCode))
                        {
                            // The tint is set now and passed on by LoaderCallback when the texture
                            // arrives.
                            Color lTint = GARRAREXTools.ParseColor(colorCode, 0);
                            paintableSurface.m_Tint = lTint;
                        }

                        if (surfaceEntryRoot.GetValidEntry("scale", out float textureScale))
                        {
                            // The saved scale is clamped to 0.8–2.5 and used for both texture
                            // axes; 3.0 becomes 2.5.
                            textureScale = Mathf.Clamp(textureScale, 0.8f, 2.5f);
                            paintableSurface.m_SharedMaterial.mainTextureScale = new Vector2(textureScale, textureScale);
                        }

                        m_AssetList.Add(new AssetLoad
                        {
                            ShopItem = shopItem,
                            FileName = fileName,
                            Type = loadType,
                            Surface = paintableSurface
                        });
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Could not find shop item with ID: {0}", itemID));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the older format for whatever LoadDataAsync did not cover: top-level keys named after
    /// zones hold '|'-separated object strings, and keys named after surfaces hold dictionaries
    /// with "color" and "bundlename".
    /// </summary>
    private async UniTask LoadLegacyDataAsync(IDictionary<string, object> lApartmentData)
    {
        string lBundleName = "";

        if (m_ApartmentZones != null && !m_HasRoomData)
        {
            for (int i = m_ApartmentZones.Length - 1; i > -1; --i)
            {
                var zoneName = m_ApartmentZones[i].GetName();
                if (!lApartmentData.ContainsKey(zoneName))
                {
                    continue;
                }
                
                var zoneData = lApartmentData[zoneName];
                // A zone key with a null value ends legacy reading here after invoking the loaded
                // callback; SetDataFromDictionaryAsync still goes on to LoadAssetsAsync with the
                // items gathered so far.
                if (zoneData is null)
                {
                    LogService.LogError($"Error, cannot find zone when loading: {zoneName}");
                    m_LoadedCallback?.Invoke();
                    return;
                }

                // Then the string data
                string[] lObjectSplit = ((string)zoneData).Split('|');

                // Walks the segments from last to first and stops before index 0, so the first
                // segment is never read as an object.
                for (int j = lObjectSplit.Length - 1; j > 0; --j)
                {
                    // Comma fields: [0] path without extension, [1] position and [2] rotation as
                    // space-separated numbers, then optional [3] locked and [4] muted.
                    string[] lObjectDataSplit = lObjectSplit[j].Split(',');

                    string lFilename = lObjectDataSplit[0] + FURNITURE_DATA_EXTENSION;
                    if (m_ItemPathOverides.ContainsKey(lFilename))
                    {
                        lFilename = m_ItemPathOverides[lFilename];
                    }

                    int lEndSlash = lFilename.LastIndexOf('/') + 1; // End of the parth

                    // The bundle name lies between the last '/' and the last '.', lowercased:
                    // "furniture/Misc/Towels.furniture" gives "towels".
                    lBundleName = lFilename.Substring(lEndSlash, (lFilename.LastIndexOf('.') - lEndSlash)).ToLower();

                    var shopItemFuture = Services.Shop.GetItemByBundleNameAsync(lBundleName);
                    await shopItemFuture.ToUniTask();

                    ShopItem shopItem = shopItemFuture.Get();
                    if (shopItem != null)
                    {
                        Services.Shop.AddApartmentFurnitureItem(shopItem);
                        var isLocked = lObjectDataSplit.Length >= 4 && Convert.ToBoolean(lObjectDataSplit[3]);
                        var mute = false;
                        if (lObjectDataSplit.Length >= 5)
                        {
                            // If the text does not parse, TryParse sets mute to false, so the item
                            // loads unmuted.
                            bool.TryParse(lObjectDataSplit[4], out mute);
                        }

                        m_AssetList.Add(new AssetLoad
                        {
                            FileName = lFilename,
                            ShopItem = shopItem,
                            Type = eAssetLoadType.ClassicFurniture,
                            Position = StringToVec(lObjectDataSplit[1]),
                            EulerAngles = StringToVec(lObjectDataSplit[2]),
                            Zone = m_ApartmentZones[i],
                            IsLocked = isLocked,
                            MuteAudio = mute
                        });
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("ApartmentFileHandler : Unable to find ShopItem via BundleName : {0}", lBundleName));  // FileName include the .furniture version
                    }
                } // for j
            } // for i
        } // if we have data

        // Paintable Surfaces
        if (m_PaintableSurfaces == null || m_HasSurfaceData)
        {
            return;
        }

        // Loop through all the objects
        for (int i = m_PaintableSurfaces.Count - 1; i > -1; --i)
        {
            if (lApartmentData.GetValidEntry(m_PaintableSurfaces[i].m_Name, out Dictionary<string, object> lData))
            {
                string lColourData = null;
                // Colour defaults to white when "color" is absent, and the tint is set below
                // before the shop lookup runs.
                Color lColor = Color.white;
                if (lData.GetValidEntry("color", out lColourData))
                {
                    lColor = GARRAREXTools.ParseColor(lColourData, 0);
                }

                if (lData.GetValidEntry("bundlename", out lBundleName))
                {
                    var lLoadType = m_PaintableSurfaces[i].m_Name.CustomStartsWith("Floor")
                        ? eAssetLoadType.FloorPaint
                        : eAssetLoadType.WallPaint;

                    m_PaintableSurfaces[i].m_Tint = lColor;

                    string lFilename = lBundleName + FURNITURE_DATA_EXTENSION;
                    int lEndSlash = lFilename.LastIndexOf('/') + 1; // End of the parth

                    // Same name extraction as for furniture, but without lowercasing.
                    lBundleName = lFilename.Substring(lEndSlash, lFilename.LastIndexOf('.') - lEndSlash);

                    var shopItemFuture = Services.Shop.GetItemByBundleNameAsync(lBundleName);
                    await shopItemFuture.ToUniTask();

                    ShopItem shopItem = shopItemFuture.Get();
                    if (shopItem != null)
                    {
                        Services.Shop.AddApartmentFurnitureItem(shopItem);

                        m_AssetList.Add(new AssetLoad
                        {
                            ShopItem = shopItem,
                            FileName = lFilename, // we dont use bundle name, we use filename because the bundle name is confusing because it is a custom bundle name (and it is actually a .furniture)
                            Type = lLoadType,
                            Surface = m_PaintableSurfaces[i]
                        });
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("ApartmentFileHandler : Unable to find Paintable surface item via BundleName : {0}", lBundleName));  // FileName include the .furniture version
                    }
                } // if bundlename != null
            } // if we find the key
        } // for i
    }

    /// <summary>
    /// Coroutine run after a 412 save reply. It drops each item in the "missing" list from the
    /// user's owned items, hands the found shop items to Apartment as unowned and saves again;
    /// otherwise it shows the generic error and reloads.
    /// </summary>
    private IEnumerator RemoveUnownedItems(IDictionary<string, object> responseData)
    {
        if (responseData.GetValidEntry("missing", out Dictionary<string, object>[] itemsToRemove))
        {
            if (itemsToRemove.Length == 0)
            {
                // An empty list ends here with no popup, reload or further save.
                yield break;
            }

            Services.UIManager.PushSpinner("SaveApartment");

            bool itemRemoved = true;
            List<ShopItem> itemList = new List<ShopItem>(itemsToRemove.Length);
            foreach (var item in itemsToRemove)
            {
                if (item.GetValidEntry("unique_id", out string uid))
                {
                    // One failed removal marks the whole pass as failed, which leads to the error
                    // path below once every item has been processed.
                    if (!Services.User.RemoveOwnedItem(uid))
                    {
                        itemRemoved = false;
                    }

                    Future<ShopItem> shopItemFuture = Services.Shop.GetItemAsync(uid);
                    // Waits on each lookup in turn; lookups that fail leave that item out of the
                    // list handed to Apartment.
                    yield return shopItemFuture;
                    if (shopItemFuture.IsSuccess)
                    {
                        ShopItem shopItem = shopItemFuture.Get();
                        itemList.Add(shopItem);
                    }
                }
            }

            if (itemRemoved)
            {
                // The new save goes through Apartment with these items marked unowned, which can
                // lead back to the unowned popups in SaveUserObjects.
                Services.Apartment.SetUnownedItems(itemList);
                Services.Apartment.SaveEdits();
                yield break;
            }

        }
        Services.UIManager.PopSpinner("SaveApartment");
        PopupController.ShowMessage(
            PopupDataFactory.eButtonType.Confirm,
            LocalisationKeys.Error,
            LocalisationKeys.GenericError,
            null,
            null,
            false
        );

        ForceApartmentReload();
    }

    /// <summary>
    /// Starts a download for each bundle-backed entry and awaits a monitor that calls FinishLoad
    /// once all of them are done; golem entries skip downloading and are placed at once.
    /// </summary>
    private async UniTask LoadAssetsAsync()
    {
        LogService.Log(ZString.Format("Loading {0} total items", m_AssetList.Count));

        // loading assets
        m_LoadingState = eLoadingState.Loading;
        List<IFuture> futures = new List<IFuture>();

        for (int i = 0; i < m_AssetList.Count; ++i)
        {
            AssetLoad assetLoad = m_AssetList[i];

            // Entries with no '/' in their file name are logged and skipped, but stay in the list.
            if (string.IsNullOrEmpty(assetLoad.FileName) || !assetLoad.FileName.Contains("/"))
            {
                LogService.LogError(String.Format("Error in {0}, bundle is in an invalid format ({1})!", $"{typeof(ApartmentFileHandler)}",
                    m_AssetList[i].FileName));
                continue;
            }

            ShopItem itemValue = assetLoad.ShopItem;
            if (itemValue == null)
            {
                // Entries without a shop item are removed, and the index steps back so the next
                // entry is not skipped.
                m_AssetList.RemoveAt(i);
                --i;
                continue;
            }

            assetLoad.URL = Globals.DataURL(assetLoad.FileName);
            IResourceManager resourceManager = Services.ResourceManager;
            if (assetLoad.Type == eAssetLoadType.GolemFurniture)
            {
                assetLoad.LoadCallback(null);
            }
            else
            {
                // The request carries the shop item's file version and the callback that places
                // the item on success.
                assetLoad.LoadRequest = resourceManager.Get<AssetBundle>
                    (assetLoad.URL, ResourceOptions.Default().SetVersion(itemValue.FileVersion).SetAllChannelMask(), assetLoad.LoadCallback);
                futures.Add(assetLoad.LoadRequest);
            }
        }

        // With no downloads the condition has no futures to wait for; in that case the monitor
        // itself goes on the loading screen.
        var monitor = FutureMonitor.WaitFor(Condition.CreateFutureCondition(futures.ToArray()), FinishLoad);

        Panel_LoadingScreen panel = Panel_LoadingScreen.GetOrPush();
        if (futures.Count > 0)
        {
            panel.AddToLoadingQueue("Furniture", 0.6f, futures.ToArray());
        }
        else
        {
            panel.AddToLoadingQueue("Furniture", 0.6f, new IFuture[] { monitor });
        }
        await monitor.ToUniTask();
    }

    /// <summary>
    /// Places one finished item. It does nothing after a cancel (state Unloaded), for entries
    /// without a shop item, or when no bundle is available.
    /// </summary>
    void LoaderCallback(AssetLoad assetLoad)
    {
        if (m_LoadingState == eLoadingState.Unloaded)
        {
            return;
        }

        ShopItem shopItemValue = assetLoad.ShopItem;
        if (shopItemValue == null)
        {
            return;
        }

        if (assetLoad.Type == eAssetLoadType.GolemFurniture)
        {
            // Golem items come from a database lookup instead of a bundle; the object is built,
            // placed at the saved transform, initialised and added to its zone.
            Services.Golem.LookUp(shopItemValue.ID, (Future<GolemItem> future) =>
            {
                if (future.IsSuccess)
                {
                    GolemItem golemItem = future.Get();
                    PlacementObject golemObject = PlacementObject.CreateFromDatabaseItem(shopItemValue, golemItem);
                    Transform tf = golemObject.transform;
                    tf.localScale = Vector3.one;
                    tf.eulerAngles = assetLoad.EulerAngles;
                    tf.position = assetLoad.Position;

                    if (golemObject.Init(shopItemValue, null, assetLoad.Zone, assetLoad.IsLocked))
                    {
                        golemObject.UID = assetLoad.UID;
                        FurnitureAdjust.ApplyLoadedScale(golemObject);

                        if (assetLoad.Zone.AddObject(golemObject))
                        {
                            golemObject.SetColliderVisibilityAndTriggerState(PlacementSystem.eColliderVisibility.None);
                        }
                        else
                        {
                            // The object is deactivated first because Unity runs Destroy only at
                            // the end of the frame, and this hides it at once.
                            var golemGameObject = golemObject.gameObject;
                            golemGameObject.SetActive(false);
                            Destroy(golemGameObject);
                        }
                    }
                    else
                    {
                        var golemGameObject = golemObject.gameObject;
                        golemGameObject.SetActive(false);
                        Destroy(golemGameObject);
                    }
                }
            });
            return;
        }

        AssetBundle lAssetBundle = assetLoad.LoadRequest.Get();

        if (lAssetBundle == null)
        {
            return;
        }
        AnimatedItemData lItemAnimationData = AnimatedItemData.GetItemAnimationData(lAssetBundle);

        // Bundles must hold an asset named "mainAsset"; those without one are logged and skipped.
        UnityEngine.Object lMainBundle = lAssetBundle.LoadAsset("mainAsset");
        if (lMainBundle == null)
        {
            LogService.LogError(ZString.Format("ApartmentFileHandler.LoaderCallback() - Pre-unity5 asset bundle format... : {0}", lAssetBundle.name));
            return;
        }

        switch (assetLoad.Type)
        {
            case eAssetLoadType.ClassicFurniture:
                {
                    GameObject lObject = Instantiate(lMainBundle) as GameObject;
                    // Items exported disabled are activated so they appear in the room.
                    if (!lObject.activeSelf)
                    {
                        LogService.LogError(ZString.Format("Error: {0} furniture item exported disabled, retail re-export item enabled", lAssetBundle.name));
                        lObject.SetActive(true);
                    }

                    lObject.name = lAssetBundle.name;
                    lObject.transform.localScale = Vector3.one;
                    lObject.transform.eulerAngles = assetLoad.EulerAngles;
                    lObject.transform.position = assetLoad.Position;

                    ItemInformation information =
                        ItemInformation.AddItemInformationComponentFinalised(ItemInformation.Type.Furniture, lObject);
                    AnimatedItemData.SetupAnimatedItemComponent(information, lAssetBundle, lItemAnimationData, false, assetLoad.MuteAudio);

                    // The placement object is built from the instantiated transform before Init,
                    // and added to the zone only when Init succeeds.
                    PlacementObject lPlacementObject = lObject.AddComponent<PlacementObject>();
                    lPlacementObject.GeneratePlacementItemFromTransform(shopItemValue);
                    if (lPlacementObject.Init(shopItemValue, lItemAnimationData, assetLoad.Zone, assetLoad.IsLocked))
                    {
                        if (assetLoad.Zone.AddObject(lPlacementObject))
                        {
                            lPlacementObject.UID = assetLoad.UID;
                            FurnitureAdjust.ApplyLoadedScale(lPlacementObject);

                            LogService.Log(ZString.Format("Loaded from WebServices: {0}, and attached to zone: {1}", lPlacementObject.name,
                                assetLoad.Zone.GetName()));
                        }
                        else
                        {
                            var placementGameObject = lPlacementObject.gameObject;
                            placementGameObject.SetActive(false);
                            Destroy(placementGameObject);
                        }
                    }
                    else
                    {
                        var placementGameObject = lPlacementObject.gameObject;
                        placementGameObject.SetActive(false);
                        Destroy(placementGameObject);
                    }

                    break;
                }

            case eAssetLoadType.FloorPaint:
            case eAssetLoadType.WallPaint:
                // Paint bundles hold a tiled texture, applied with the tint set while the data was
                // read; shop items flagged as golem objects are not applied.
                Texture2D tiledTexture = lMainBundle as Texture2D;
                if (tiledTexture != null && !shopItemValue.GolemObject)
                {
                    assetLoad.Surface.Set(shopItemValue, tiledTexture, assetLoad.Surface.m_Tint);
                }
                break;
        }
    }

    /// <summary>
    /// Marks the load finished and invokes the loaded callback; reached from the asset monitor, or
    /// from a failed server reload.
    /// </summary>
    void FinishLoad()
    {
        if (m_LoadingState != eLoadingState.Loading)
        {
            return;
        }

        m_ForceSaveReload = false;
        m_LoadingState = eLoadingState.Finished;
        m_LoadedCallback?.Invoke();
    }

    /// <summary>
    /// Releases bundles already downloaded, asks pending downloads to cancel, and sets Unloaded so
    /// late LoaderCallback and FinishLoad calls do nothing.
    /// </summary>
    public void CancelAndUnloadAssetLoadChain()
    {
        if (m_AssetList != null)
        {
            IResourceManager resourceManager = Services.ResourceManager;

            foreach (AssetLoad asset in m_AssetList)
            {
                if (asset.LoadRequest != null)
                {
                    if (asset.LoadRequest.IsDone)
                    {
                        if (asset.LoadRequest.IsSuccess)
                        {
                            resourceManager.Release(asset.LoadRequest.Get());
                        }
                    }
                    else
                    {
                        asset.LoadRequest.AttemptCancel();
                    }
                }
            }
        }

        m_LoadingState = eLoadingState.Unloaded;
    }

    /// <summary>
    /// Passes the layout's "udp_enabled" flag to the UDP manager, or false when the key is absent.
    /// </summary>
    static void CheckAppartmentSupportsUdp(Dictionary<string, object> apartmentData)
    {
        bool apartmentUsesUDP = false;
        apartmentData.GetValidEntry("udp_enabled", out apartmentUsesUDP, false);
        Services.NetworkUDPManager.SetSceneDataSupportsUDP(apartmentUsesUDP);
    }

    /// <summary>
    /// Builds the saved layout as {"data": {"room_layout": …, "painted_surfaces": …}}, the shape
    /// LoadDataAsync reads. Only owned items are written, and optional flags appear only when they
    /// are true.
    /// </summary>
    public static Dictionary<string, object> GetDataAsDictionary(
        IEnumerable<ApartmentZone> zones,
        IEnumerable<PaintableSurface> paintableSurfaces)
    {
        var lSaveObject = new Dictionary<string, Dictionary<string, object>>();

        // First save per zone the object(s) in it
        foreach (ApartmentZone lZone in zones)
        {
            var roomName = ZString.Format("Room_{0}", lZone.GetRoomIndex());
            // Zones with the same room index share one dictionary, so their objects end up under a
            // single "Room_N" key.
            var objects = lSaveObject.ContainsKey(roomName) ? lSaveObject[roomName] : new Dictionary<string, object>();

            Transform lTransform = lZone.ContainerTransform;
            string lZoneName = lZone.GetName();

            // Loop to get all our objects
            for (int j = 0; j < lTransform.childCount; ++j)
            {
                Transform lChild = lTransform.GetChild(j);
                PlacementObject lPlacementObject = lChild.GetComponent<PlacementObject>();

                if (lPlacementObject != null && lPlacementObject.HasPlacementItem())
                {
                    var item = lPlacementObject.GetShopItem();

                    if (!Services.User.IsItemOwned(item))
                    {
                        LogService.LogWarning(ZString.Format("Furniture Item: {0} is not owned by the user, not adding to layout", item.ID));
                        continue;
                    } 

                    // determine furniture type
                    var typeString = lPlacementObject.GolemItem == null
                        ? ITEM_LAYOUT_TYPE_CLASSIC_FURNITURE : item.CategoryAsString == ShopUtils.CategoryIDGolemLocal
                            ? ITEM_LAYOUT_TYPE_GOLEM_LOCAL_FURNITURE : ITEM_LAYOUT_TYPE_GOLEM_FURNITURE;

                    Vector3 pos = lChild.position;
                    Vector3 rot = lChild.eulerAngles;

                    var objectDict = new Dictionary<string, object>
                    {
                        { "type", typeString },
                        { "itemID", item.ID },
                        { "pos", new[] { pos.x, pos.y, pos.z } },
                        { "rot", new[] { rot.x, rot.y, rot.z } },
                        { "placement_zone", lZoneName }
                    };
                    FurnitureAdjust.WriteScale(lPlacementObject, objectDict);

                    if (lPlacementObject.IsLocked)
                    {
                        objectDict.Add("isLocked", true);
                    }

                    // The item's audio mute, which loading sets on its audio sources from "muted".
                    AudioSource lAudioSource = lChild.GetComponentInChildren<AudioSource>(true);
                    if (lAudioSource != null && lAudioSource.mute)
                    {
                        objectDict.Add("muted", true);
                    }

                    if (lPlacementObject.GolemItem != null)
                    {
                        objectDict.Add("version", lPlacementObject.GolemItem.VersionID);
                    }

                    // Objects without a UID get an uppercase GUID here, stored on the object so
                    // later saves reuse it; Dictionary.Add throws if two objects in one room share
                    // a UID.
                    if (string.IsNullOrEmpty(lPlacementObject.UID))
                    {
                        lPlacementObject.UID = Guid.NewGuid().ToString().ToUpper();
                    }

                    objects.Add(lPlacementObject.UID, objectDict);
                }
            }

            // A room is added only if it has objects; a reused room dictionary is already in the
            // result.
            if (objects.Count > 0 && !lSaveObject.ContainsKey(roomName))
            {
                lSaveObject.Add(roomName, objects);
            }
        }

        var paintedSurfacesSaveObject = new Dictionary<string, Dictionary<string, object>>();

        // Now save all the data for the painted surfaces
        foreach (var lSurface in paintableSurfaces)
        {
            if (lSurface.m_BrushShopItem == null)
            {
                continue;
            }

            if(!Services.User.IsItemOwned(lSurface.m_BrushShopItem))
            {
                LogService.LogWarning($"Painted Surface: {lSurface.m_BrushShopItem.ID} is not owned by the user, not adding to layout");
                continue;
            }

            var surfaceData = new Dictionary<string, object>
            {
                { "itemID", lSurface.m_BrushShopItem.ID },
                { "color", GARRAREXTools.EncodeColor(lSurface.m_Tint) },
                { "scale", lSurface.m_SharedMaterial.mainTextureScale.x }
            };
            var roomName = ZString.Format("Room_{0}", lSurface.RoomIndex);
            if (!paintedSurfacesSaveObject.ContainsKey(roomName))
            {
                paintedSurfacesSaveObject.Add(roomName, new Dictionary<string, object>());
            }

            paintedSurfacesSaveObject[roomName].Add(lSurface.m_Name, surfaceData);
        }

        var data = new Dictionary<string,object>
        {
            { "room_layout", lSaveObject },
            { "painted_surfaces", paintedSurfacesSaveObject }
        };
        var dataRoot = new Dictionary<string, object>
        {
            { "data", data }
        };
        return dataRoot;
    }

    /// <summary>
    /// Parses "x y z" with space separators, for example "1.5 0 -2" gives (1.5, 0, -2); any parse
    /// or index error is logged and returns the zero vector.
    /// </summary>
    static Vector3 StringToVec(string vec)
    {
        try
        {
            string[] lSplit = vec.Split(' ');
            return new Vector3((float)Convert.ToDouble(lSplit[0]), (float)Convert.ToDouble(lSplit[1]), (float)Convert.ToDouble(lSplit[2]));
        }
        catch (Exception lException)
        {
            LogService.LogError(ZString.Format("TryCatch error parsing vector! {0}, {1}", lException.Message, lException.StackTrace));
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Splits loadingAmount evenly over the total count of entries across all room dictionaries;
    /// for 0.05 and 4 surfaces the step is 0.0125. An empty or null map, or zero counted entries,
    /// returns the full amount.
    /// </summary>
    private static float CalculateLoadingStep(float loadingAmount, IDictionary<string, object> roomLayoutData)
    {
        if (roomLayoutData == null || roomLayoutData.Count == 0)
        {
            return loadingAmount;
        }

        int totalItems = 0;
        foreach (var dataObject in roomLayoutData)
        {
            if (dataObject.Value is Dictionary<string, object> dataSet)
            {
                totalItems += dataSet.Count;
            }
        }

        if (totalItems == 0)
        {
            return loadingAmount;
        }

        return (loadingAmount / totalItems);
    }
}
