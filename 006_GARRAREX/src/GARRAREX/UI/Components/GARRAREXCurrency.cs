/*
 * Shows one or more currency balances, each entry pairing a wallet key with a counter and a cost
 * display. On Awake each entry can take its key from the "CurrencyBalance" configuration. It then
 * works out its key (the override if set, else the wallet key) and loads the icon, colours,
 * display string and current balance. Unless manuallyControlled is set, entries subscribe to
 * balance changes for their key in OnEnable and unsubscribe in OnDisable. Manual instances are
 * updated only through SetBalance or UpdateBalance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Components
{
/// <summary>
/// Events driven currency control
/// Able to have one or more currency UIs displayed,
/// Can also have it override the backed value with a designated key
/// Only one instance of each currency is supported per instance
/// </summary>
public class GARRAREXCurrency : MonoBehaviour
{
    #region Classes
    [System.Serializable]
    private class CurrencyData
    {
        #region Variables
        [SerializeField]
        private int index;

        [SerializeField]
        private string walletKey = "coins";

        [SerializeField]
        private IncrementingCounter counterUI;

        [SerializeField]
        private GARRAREXCost currencyUI;

        /// <summary>
        /// Last amount pushed to the counter; it starts at 0, so a first SetValue of 0 never calls
        /// counterUI.Set.
        /// </summary>
        private int _balance;
        #endregion

        #region Properties
        public string Key { get; private set; }

        private string OverrideKey { get; set; }
        #endregion


        #region MonoBehaviour Lifecycle Methods
        /// <summary>
        /// Key is derived again on every call, which is also how SetOverride applies a new
        /// OverrideKey; if no definition is found, Key is still set but the display and balance are
        /// left as they were.
        /// </summary>
        public void Initialise()
        {
            // Use the btn wallet as default key
            Key = string.IsNullOrEmpty(OverrideKey) ? walletKey : OverrideKey;

            // Invalid key, disable UI
            if (string.IsNullOrEmpty(Key))
            {
                // With an empty key the definition lookup is skipped and Key stays empty, so
                // Enable, Disable and SetOverride add or remove no listener.
                currencyUI.gameObject.SetActive(false);
                return;
            }

            // Set Currency data
            Wallet.CurrencyDefinition definition = Wallet.GetDefinition(Key);

            if (null != definition)
            {
                currencyUI.Initialise(definition.SmallIconPath);
                currencyUI.Text.color = definition.PrimaryColour;
                
                // The icon is tinted only when the definition asks for a colour other than white.
                if (definition.IconColour != Color.white)
                {
                    currencyUI.SetIconColor(definition.IconColour);
                }

                counterUI.SetDisplayString(definition.DisplayString);
                // Instant is true so the first balance shown does not count up from the previous
                // value.
                SetValue(Services.User.Currency.GetValue(Key), true);
            }
        }

        public void Configuration(IDictionary<string, object> configKey)
        {
            // The entry's index, as a string, is the lookup key: an entry with index 2 reads
            // config entry "2". Without a valid entry the display is hidden and walletKey keeps
            // its serialized value.
            if (configKey.GetValidEntry<string>(index.ToString(), out string key))
            {
                walletKey = key;
                return;
            }

            currencyUI.gameObject.SetActive(false);
        }

        /// <summary>
        /// The balance is refreshed instantly before subscribing, so changes made while disabled
        /// still show.
        /// </summary>
        public void Enable(bool manual)
        {
            if (false == manual &&
                false == string.IsNullOrEmpty(Key))
            {
                SetValue(Services.User.Currency.GetValue(Key), true);
                Services.User.Currency.AddListener(Key, OnCurrencyChanged);
            }
        }

        public void Disable(bool manual)
        {
            if (false == manual &&
                false == string.IsNullOrEmpty(Key))
            {
                Services.User.Currency.RemoveListener(Key, OnCurrencyChanged);
            }
        }
        #endregion

        /// <summary>
        /// Pushed changes animate because instant is false.
        /// </summary>
        private void OnCurrencyChanged(int previous, int current) => SetValue(current, false);

        #region API
        public void Update(bool instant)
        {
            SetValue(Services.User.Currency.GetValue(Key), instant);
        }

        public void SetValue(int amount, bool instant)
        {
            // An unchanged amount returns early, so the counter is not set again.
            if (counterUI == null ||
                _balance == amount)
                return;

            _balance = amount;
            counterUI.Set(_balance, instant);
        }

        /// <summary>
        /// Show runs first, so the display becomes visible even when one of the early returns below
        /// is taken.
        /// </summary>
        public void SetOverride(string overrideKey, bool manual = false)
        {
            // Show currency
            Show();

            // Invalid input
            if (string.IsNullOrEmpty(overrideKey) &&
                Key == walletKey)
                return;

            // Override hasn't changed
            if (overrideKey == Key)
                return;

            // The old key's listener must be removed before Initialise changes Key, or it would
            // stay subscribed to the old currency.
            if (false == manual && false == string.IsNullOrEmpty(Key))
                Services.User.Currency.RemoveListener(Key, OnCurrencyChanged);

            // Passing the wallet key itself, or an empty string as ClearOverrideAll does, stores
            // an empty override so Initialise falls back to walletKey.
            OverrideKey = overrideKey == walletKey ? string.Empty : overrideKey;
            Initialise();

            if (false == manual && false == string.IsNullOrEmpty(Key))
                Services.User.Currency.AddListener(Key, OnCurrencyChanged);
        }

        public void Show()
        {
            currencyUI.gameObject.SetActive(true);
        }

        public void Hide()
        {
            currencyUI.gameObject.SetActive(false);
        }
        #endregion
    }
    #endregion



    #region Variables
    [SerializeField] 
    private List<CurrencyData> currencyList = null;

    [SerializeField] 
    private bool manuallyControlled = false;

    [SerializeField]
    private bool configKeys = false;
    #endregion

    #region Properties
    /// <summary>
    /// Each API method except GetIndex and ContainsCurrency checks this first and does nothing on a
    /// null or empty list.
    /// </summary>
    private bool InvalidList =>
        currencyList == null ||
        currencyList.Count == 0;
    #endregion

    #region MonoBehaviour Lifecycle Methods
    public void Awake()
    {
        Initialise();
    }

    private void OnEnable()
    {
        if (InvalidList)
            return;

        foreach (CurrencyData data in currencyList)
        {
            data.Enable(manuallyControlled);
        }
    }

    private void OnDisable()
    {
        if (InvalidList)
            return;
        
        foreach (CurrencyData data in currencyList)
        {
            data.Disable(manuallyControlled);
        }
    }
    #endregion

    #region API
    public void SetBalance(string key, int amount, bool instant = false)
    {
        if (InvalidList)
            return;

        foreach (CurrencyData data in currencyList)
        {
            // Every entry whose current Key matches is updated, so two entries with the same key
            // both change.
            if (data.Key != key)
                continue;

            data.SetValue(amount, instant);
        }
    }

    public void UpdateBalance(bool instant = false)
    {
        if (InvalidList)
            return;

        foreach (CurrencyData data in currencyList)
        {
            data.Update(instant);
        }
    }

    /// <summary>
    /// index is a position in currencyList, unlike CurrencyData.index, which is the configuration
    /// lookup key.
    /// </summary>
    public void OverrideKey(int index, string overrideKey)
    {
        if (InvalidList)
            return;

        currencyList[index].SetOverride(overrideKey, manuallyControlled);
    }

    /// <summary>
    /// Reset all overrideKeys/currency so it uses the previous wallet keys
    /// </summary>
    public void ClearOverrideAll()
    {
        if (InvalidList)
            return;

        foreach (CurrencyData data in currencyList)
            data.SetOverride(string.Empty, manuallyControlled);
    }

    public void HideIndex(int index)
    {
        if (InvalidList)
            return;

        currencyList[index].Hide();
    }

    public void ShowIndex(int index)
    {
        if (InvalidList)
            return;
        
        currencyList[index].Show();
    }

    /// <summary>
    /// Matches against the current Key, so an entry with an override is found by its override key;
    /// returns -1 when none match.
    /// </summary>
    public int GetIndex(string key)
    {
        for (int i = 0; i < currencyList.Count; i++)
        {
            if (currencyList[i].Key == key)
                return i;
        }

        return -1;
    }

    public bool ContainsCurrency(string currencyName)
    {
        foreach (var c in currencyList)
        {
            if (c.Key == currencyName)
                return true;
        }
        
        return false;
    }
    #endregion

    #region Helpers
    private void Initialise()
    {
        if (InvalidList)
            return;

        Dictionary<string, object> currencyKeys = null;
        // When configKeys is off, or no dictionary comes back, each entry keeps its serialized
        // walletKey.
        if (configKeys)
            Services.Configuration.GetValue("CurrencyBalance", out currencyKeys);

        foreach (CurrencyData data in currencyList)
        {
            if (configKeys && currencyKeys != null)
                data.Configuration(currencyKeys);

            data.Initialise();
        }
    }
    #endregion
}
}
