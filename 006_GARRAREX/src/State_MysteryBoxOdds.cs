/*
 * Shows the mystery box odds screen. The state gets a list of possible rewards and their chances,
 * either from a per-user JSON cache that lasts until the server date moves on or from the web
 * service. It turns each entry into an EntryCellData, drops items the shop cannot resolve or the
 * user already owns, sorts the rest and feeds them to a scrolling panel. ShowPanel drives that
 * order with a spinner up throughout, and OnBackPressed closes the state on any failure or empty
 * result. CellDataList and ExclusiveItems are filled before the panel exists and are read later by
 * the cell callback.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class State_MysteryBoxOdds : GameState
{
    /// <summary>
    /// Name of the cache file under Application.persistentDataPath; ExpiresKey and UserKey are
    /// extra fields stamped into the saved JSON to decide whether the cache can be reused.
    /// </summary>
    private const string SaveJsonUri = "mysterybox.json";
    private const string ExpiresKey = "expires";
    private const string UserKey = "user";

    private Panel_MysteryBoxOdds Panel { get; set; }

    /// <summary>
    /// Filled by ProcessLootData, then pruned and sorted by ProcessItemList; the panel's cell
    /// indices index straight into it.
    /// </summary>
    private List<EntryCellData> CellDataList { get; set; }

    /// <summary>
    /// Maps exclusive item ids to the text handed to cell.SetExclusive.
    /// </summary>
    private Dictionary<string, string> ExclusiveItems { get; set; }

    public State_MysteryBoxOdds()
    {
        Id = nameof(State_MysteryBoxOdds);
    }

    protected override void OnEnter()
    {
        ShowPanel().Forget();
    }

    protected override void OnExit()
    {
        Services.UIManager.Pop<Panel_MysteryBoxOdds>(true);
    }

    private async UniTask ShowPanel()
    {
        // The spinner stays up across both awaits; every exit path ends with PopSpinner, either
        // directly or through OnBackPressed.
        Services.UIManager.PushSpinner(Id, LocalisationKeys.PleaseWait, null);
        var success = await GetMysteryBoxOdds();
        if (!success)
        {
            OnBackPressed();
            return;
        }

        await ProcessItemList();

        // Pruning can leave nothing to show, for example when every item is already owned, and
        // then the screen closes instead of opening empty.
        if (CellDataList == null || CellDataList.Count == 0)
        {
            OnBackPressed();
            return;
        }

        var panelOwners = new PanelRelationships();
        panelOwners.AddOwners(Services.UIManager.Get<Panel_MysteryBox>());
        Panel = Services.UIManager.Push<Panel_MysteryBoxOdds>(panelOwners);
        Panel.OnCloseAction = OnBackPressed;
        Panel.OnItemCellHandling = OnItemCellHandling;
        Panel.Initialise();
        Panel.ReloadScroller(GARRAREXAbstractScrollData.CastToInterface(CellDataList));
        Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed, true);
        Services.UIManager.PopSpinner(Id);
    }

    /// <summary>
    /// Returns true once CellDataList holds at least one valid entry. The cache is tried first; if
    /// it is missing, expired, for another user or yields no valid entry, the odds are fetched,
    /// saved when the response has no "error" entry, and parsed. Failures are logged and shown as a
    /// generic error popup.
    /// </summary>
    private async UniTask<bool> GetMysteryBoxOdds()
    {
        var jsonData = LoadMysteryBoxOdds();
        if ((jsonData != null) && (jsonData.Count > 0) && ProcessLootData(jsonData))
        {
            return true;
        }

        var request = WebServices.MysteryBoxGetOdds();
        await request.ToUniTask();

        string error;

        // A non-200 status code takes the else branch, so error holds that code; a 200 response
        // with an "error" entry falls through to the log with that message.
        if (request.ResponseStatus == ResponseStatus.OK && request.StatusCode == 200)
        {
            var data = request.ResponseData;
            data.GetValidEntry("error", out error);
            if (string.IsNullOrEmpty(error))
            {
                // Saving adds the expires and user keys to data itself, which ProcessLootData
                // ignores because it reads only "odds".
                await SaveMysteryBoxOdds(data);
                return ProcessLootData(data);
            }
        }
        else
        {
            error = ZString.Format("request error: {0}", request.StatusCode);
        }

        LogService.LogError(ZString.Format("Error: unable to acquire mystery box odds: {0}", error));
        PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error, LocalisationKeys.GenericError, null, null, false));
        return false;
    }

    /// <summary>
    /// Rebuilds CellDataList from the "odds" array, logging and skipping entries that fail IsValid.
    /// Returns false when the array is missing or empty, leaving the list as it was, or when no
    /// entry is valid, leaving it empty.
    /// </summary>
    private bool ProcessLootData(IDictionary<string, object> data)
    {
        Dictionary<string, object>[] loot;
        if (data.GetValidEntry("odds", out loot) && loot.Length != 0)
        {
            CellDataList = new List<EntryCellData>(loot.Length);
            ExclusiveItems = State_MysteryBox.GetMysteryBoxExclusives();
            var culture = Localisation.CultureInfo;
            foreach (var iDictionary in loot)
            {
                var cellData = new EntryCellData(iDictionary, culture, ExclusiveItems);
                if (cellData.IsValid())
                {
                    CellDataList.Add(cellData);
                }
                else
                {
                    LogService.LogWarning(ZString.Format("Warning - MysteryBox Odds - Data not valid:{0}", iDictionary.GetJsonString()));
                }
            }
            return CellDataList.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Looks up every id in one shop call; currency ids such as "coins_500" are sent too, but
    /// RemoveEntries keeps currency entries whatever the lookup returns.
    /// </summary>
    private async UniTask ProcessItemList()
    {
        var itemIdList = new List<string>(CellDataList.Count);
        itemIdList.AddRange(CellDataList.Select((EntryCellData entry) => entry.Id));
        var items = await Services.Shop.GetItemsUniTask(itemIdList);
        foreach (var data in CellDataList)
        {
            data.Item = items.Find((ShopItem x) => x.ID == data.Id);
            if ((data.Item != null) && Services.User.IsItemOwned(data.Item, false))
            {
                LogService.Log(ZString.Format("DAN: item:{0} is already owned", data.Item.ID));
            }
        }

        CellDataList.RemoveAll(RemoveEntries);
        CellDataList.Sort(SortCells);
    }

    /// <summary>
    /// Drops an Item entry when the shop returned no matching item or the user already owns it;
    /// currency entries are never removed.
    /// </summary>
    private static bool RemoveEntries(EntryCellData entry)
    {
        if (entry.Type != EntryCellData.eType.Item)
        {
            return false;
        }

        return (entry.Item == null) || Services.User.IsItemOwned(entry.Item, false);
    }

    /// <summary>
    /// Currencies come before items, following the enum order. Within a currency, entries sort by
    /// ascending amount, and coins go before other currencies. Items sort exclusives first, then
    /// lowest odds first, then category, subcategory and ordinal name. For example, an exclusive
    /// item at 0.10 precedes a non-exclusive one at 0.01.
    /// </summary>
    private static int SortCells(EntryCellData x, EntryCellData y)
    {
        if (x.Type != y.Type)
        {
            return x.Type.CompareTo(y.Type);
        }

        if (x.Type == EntryCellData.eType.Currency)
        {
            if (x.Currency.Id == y.Currency.Id)
            {
                return x.Amount.CompareTo(y.Amount);
            }

            return x.Currency.Id == "coins" ? -1 : 1;
        }

        if (x.IsExclusive != y.IsExclusive)
        {
            // Arguments are swapped so true sorts before false.
            return y.IsExclusive.CompareTo(x.IsExclusive);
        }

        if (x.OddsValue != y.OddsValue)
        {
            return x.OddsValue.CompareTo(y.OddsValue);
        }

        if (x.Item.Category != y.Item.Category)
        {
            return x.Item.Category.CompareTo(y.Item.Category);
        }

        if (x.Item.Subcategory != y.Item.Subcategory)
        {
            return x.Item.Subcategory.CompareTo(y.Item.Subcategory);
        }

        return String.Compare(x.Item.Name, y.Item.Name, StringComparison.Ordinal);
    }

    /// <summary>
    /// Removes the cache so the next GetMysteryBoxOdds call goes to the server.
    /// </summary>
    public static void DeleteMysteryBoxOdds()
    {
        var filename = Path.Combine(Application.persistentDataPath, SaveJsonUri);
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }
    }

    /// <summary>
    /// Stamps the data with the current server date and user id, then writes it as JSON; nothing is
    /// written for null or empty data or empty JSON text.
    /// </summary>
    private static async UniTask SaveMysteryBoxOdds(IDictionary<string, object> data)
    {
        if (data != null && data.Count > 0)
        {
            data.Add(ExpiresKey, WebServices.ServerTime.Date);
            data.Add(UserKey, Services.User.UserID);
            var dataString = data.GetJsonString();
            if (!string.IsNullOrEmpty(dataString))
            {
                var filepath = Path.Combine(Application.persistentDataPath, SaveJsonUri);
                var fileStream = File.CreateText(filepath);
                await fileStream.WriteAsync(dataString);
                fileStream.Close();
                fileStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the cached dictionary only when the file exists, any stored user id matches the
    /// current user, and the stored expires date parses and is not before today's server date.
    /// Because it is saved as ServerTime.Date, a cache written on one day is reused all that day
    /// and rejected from the next. Exceptions are logged and treated as no cache.
    /// </summary>
    private static Dictionary<string, object> LoadMysteryBoxOdds()
    {
        try
        {
            var filepath = Path.Combine(Application.persistentDataPath, SaveJsonUri);
            if (!File.Exists(filepath))
            {
                return null;
            }

            var fileStream = File.OpenText(filepath);
            DictionaryExtension.TryGetJsonData(fileStream.ReadToEnd(), out Dictionary<string, object> d);
            fileStream.Dispose();
            fileStream.Close();

            // A file with no user key is not rejected by this check.
            if (d.GetValidEntry(UserKey, out long userID) && (userID != Services.User.UserID))
            {
                return null;
            }

            if (!d.GetValidEntry(ExpiresKey, out string expiresString))
            {
                return null;
            }

            if (!DateTime.TryParse(expiresString, out var expires))
            {
                return null;
            }

            return (WebServices.ServerTime.Date > expires) ? null : d;
        }
        catch (Exception ex)
        {
            LogService.LogError(ZString.Format("Error: Configuration - Load Override Config: {0}", ex));
        }

        return null;
    }

    /// <summary>
    /// Called by the panel for each cell it shows. IsExclusive was set from ContainsKey on this
    /// same dictionary, so the lookup finds the id.
    /// </summary>
    private void OnItemCellHandling(MysteryBoxItemCell cell, int index)
    {
        cell.Initialise(CellDataList[index]);
        if (CellDataList[index].IsExclusive)
        {
            cell.SetExclusive(true, ExclusiveItems[CellDataList[index].Id]);
        }
        else
        {
            cell.SetExclusive(false, null);
        }

        cell.OnLoadingStateChangedEventHandler = Panel.LoadingSpinner.OnCellImageLoading;
    }

    /// <summary>
    /// Serves close, hardware back and load failures; popping the spinner covers the case where the
    /// panel never opened, and OnExit removes the panel.
    /// </summary>
    private void OnBackPressed()
    {
        Services.UIManager.PopSpinner(Id);
        m_OwningManager.PopExact<State_MysteryBoxOdds>(null);
    }

    /// <summary>
    /// One row of odds parsed from a single server entry, also carrying the grid cell layout the
    /// scroller needs.
    /// </summary>
    public class EntryCellData : iGridCellInformation, iEnhancedScrollerCellInformation
    {
        public eType Type { get; }

        public string OddsText { get; }

        public decimal OddsValue { get; }

        public string Id { get; }

        public ShopItem Item { get; set; }

        public bool IsExclusive { get; }

        public Wallet.CurrencyDefinition Currency { get; }

        public string CellIdentifier { get; set; } = "MysteryBoxCell";

        public Vector2 GridCellSize { get; set; } = new Vector2(260f, 350f);

        /// <summary>
        /// -1 marks an amount that was never parsed, which IsValid rejects.
        /// </summary>
        public int Amount { get; } = -1;

        public int GridSpan { get; set; } = 1;

        public EntryCellData(IDictionary<string, object> data, IFormatProvider cultureInfo, Dictionary<string, string> exclusiveItems)
        {
            // A missing "type" leaves Type at Currency with no definition, so IsValid fails; any
            // type other than "item" is looked up as a currency id.
            if (data.GetValidEntry("type", out string loot))
            {
                if (loot == "item")
                {
                    Type = eType.Item;
                }
                else
                {
                    Type = eType.Currency;
                    Currency = Wallet.GetDefinition(loot);
                }
            }

            if (data.GetValidEntry("value", out loot))
            {
                if (Type == eType.Item)
                {
                    Id = loot;
                    IsExclusive = exclusiveItems.ContainsKey(Id);
                }
                else if ((Currency != null) && int.TryParse(loot, out var amount))
                {
                    // Builds an id from currency and amount, so coins with value "500" gives
                    // "coins_500".
                    Id = ZString.Format("{0}_{1}", Currency.Id, amount);
                    Amount = amount;
                }
                else
                {
                    LogService.LogWarning(ZString.Format("Error parsing data: {0}", loot));
                }
            }

            if (data.GetValidEntry("odds", out loot) && decimal.TryParse(loot, out var odds))
            {
                OddsValue = odds;
                // Percent format, so odds of 0.05 show as about 5.00% depending on culture.
                OddsText = OddsValue.ToString("P", cultureInfo);
            }

            GridSpan = 1;
        }

        /// <summary>
        /// An entry needs parsed odds plus either a currency with a positive amount or a non-empty
        /// item id.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(OddsText))
            {
                return false;
            }

            switch (Type)
            {
                case eType.Currency:
                    return (Currency != null) && (Amount > 0);

                case eType.Item:
                    return !string.IsNullOrEmpty(Id);
            }

            return false;
        }

        public enum eType
        {
            Currency,
            Item
        }
    }
}
