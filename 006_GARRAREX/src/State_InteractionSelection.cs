/*
 * Game state that shows a grid of pickable interaction items for a target user, lets the player
 * select one, toggle wrapping and confirm. OnEnter checks that the target is still in the scene,
 * turns loose tooltip and cost dictionaries into typed lookups, fills the panel and wires its
 * callbacks. Each selection change starts an async rule check against the target's and the
 * player's configs, and applies the result only if the selection is unchanged when it arrives.
 * Confirming either hands the item to the caller's OnConfirmEvent or runs Purchase, which checks
 * the balance, sends the interaction and pops the state. OnExit fires the dismiss callback,
 * releases the panel's back and notification hooks, and destroys the atlas once the panel is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using Brivator;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UI.PanelStyles;
using Metrics = GARRAREX.Metrics;

public class State_InteractionSelection : GameState
{
    /// <summary>
    /// Shared by every cell and by the selected-item view, so their sprites land in the atlas that
    /// OnEnter registers under AtlasId.
    /// </summary>
    private static readonly GARRAREXImage.ImageSettings m_ImageSettings = new GARRAREXImage.ImageSettings() { DynamicAtlasId = AtlasId };

    /// <summary>
    /// Caller configuration given through AttachData; OnEnter reads it without a null check, so it
    /// must be attached before entering.
    /// </summary>
    public class StateData
    {
        /// <summary>
        /// Id to preselect on enter; it is matched only against pickable items, and with no match
        /// nothing is selected.
        /// </summary>
        public string SelectedID;
        /// <summary>
        /// When non-empty, the target's presence is checked on enter and again on every selection
        /// refresh.
        /// </summary>
        public string SouqaID;
        public string Nickname;

        public string TitleText;
        public string ButtonText;
        public bool DisplayPrices;
        public string NoItemsText;

        public string NoSelectionIcon;
        public string NoSelectionHeader;
        public string NoSelectionSubHeader;
        public string NoSelectionText;
        public string NoSelectionFooter;

        public List<InteractionDocument> Items;
        /// <summary>
        /// When set, the confirm button passes the selection here instead of running Purchase.
        /// </summary>
        public Action<InteractionDocument> OnConfirmEvent;
        public Action OnCancelEvent;
        /// <summary>
        /// Invoked from OnExit unless Purchase has cleared it.
        /// </summary>
        public Action OnDismissEvent;

        /// <summary>
        /// Keyed by an item's tooltip name; only values that are string-keyed dictionaries are
        /// converted, and other values are skipped.
        /// </summary>
        public Dictionary<string, object> TooltipDefs;
        public Dictionary<string, object> CostDefs;

        public Panel_InteractionSelection PanelOverride;

        public EPanelStyles Style;

        /// <summary>
        /// Currency names shown in the top bar while this state is active; OnExit clears the
        /// override.
        /// </summary>
        public string CurrencyTop = "coins";
        public string CurrencyBottom = "gems";
    }

    /// <summary>The item the player chose, kept for the net actor that asked.</summary>
    public InteractionDocument SelectedItem { get; set; }

    private struct FlagDef
    {
        public string IconUrl;
        public string TooltipButtonText;
        public string TooltipTitle;
        public string TooltipDesc;
    }

    private struct CostDef
    {
        public string ImgUrl;
    }

    private const string AtlasId = "InteractionSelectionAtlas";

    private Panel_InteractionSelection m_Panel;
    private StateData m_Data;
    private List<InteractionDocument> m_PickableItems;
    /// <summary>
    /// Both lookups stay null when their source definitions are null or empty, so every read checks
    /// for null first.
    /// </summary>
    private Dictionary<string, FlagDef> m_TooltipDefs;
    private Dictionary<string, CostDef> m_CostDefs;

    private InteractionDocument m_Selected;
    /// <summary>
    /// The wrap toggle is not reset when the selection changes, and it adds wrapCost only for
    /// wrappable items.
    /// </summary>
    private bool m_Wrap;

    /// <summary>
    /// Objects of any other type are ignored, and the earlier data is kept.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is StateData stateData)
        {
            m_Data = stateData;
        }
    }

    protected override void OnEnter()
    {
        // If the target is gone, a popup is shown and the method returns before the panel exists;
        // the popup's confirm button calls Dismiss, which pops this state.
        if (!string.IsNullOrEmpty(m_Data.SouqaID))
        {
            ActionController actionController = Services.LifeClient.GetActionController(m_Data.SouqaID);
            if (actionController == null)
            {
                // Can prevent interaction since they are no longer in the scene.
                UserLeft(m_Data.Nickname);
                return;
            }
            else
            {
                // Update their nickname, just in case.
                m_Data.Nickname = actionController.NickName;
            }
        }

        // Convert tooltip definitions from objects to cached FlagDefs.
        if (m_Data.TooltipDefs != null && m_Data.TooltipDefs.Count > 0)
        {
            m_TooltipDefs = new Dictionary<string, FlagDef>();
            foreach (KeyValuePair<string, object> keyValuePair in m_Data.TooltipDefs)
            {
                if (keyValuePair.Value is IDictionary<string, object> dict)
                {
                    FlagDef flagDef = new FlagDef();
                    dict.GetValidEntry("img_url", out flagDef.IconUrl);
                    dict.GetValidEntry("button_text", out flagDef.TooltipButtonText);
                    dict.GetValidEntry("title_text", out flagDef.TooltipTitle);
                    dict.GetValidEntry("description_text", out flagDef.TooltipDesc);
                    m_TooltipDefs.Add(keyValuePair.Key, flagDef);
                }
            }
        }

        // Convert cost type definitions from objects to cached CostDefs.
        if (m_Data.CostDefs != null && m_Data.CostDefs.Count > 0)
        {
            m_CostDefs = new Dictionary<string, CostDef>();
            foreach (KeyValuePair<string, object> keyValuePair in m_Data.CostDefs)
            {
                if (keyValuePair.Value is IDictionary<string, object> dict)
                {
                    CostDef flagDef = new CostDef();
                    dict.GetValidEntry("img_url", out flagDef.ImgUrl);
                    m_CostDefs.Add(keyValuePair.Key, flagDef);
                }
            }
        }

        // Register atlas handler
        Services.UIManager.DynamicSpriteAtlasManager.GetOrCreateAtlasHandler(AtlasId, new int[] { 256, 512, 1024 });

        // Process Items
        if (m_Data.Items != null)
        {   // Select pickable items
            // Cell callbacks index into this filtered list, not into m_Data.Items.
            m_PickableItems = m_Data.Items.FindAll(x => x.pickable);
        }

        // Push panel
        m_Panel = m_Data.PanelOverride != null ? m_Data.PanelOverride : Services.UIManager.Push<Panel_InteractionSelection>();
        m_Panel.Show(true);

        // Pooled cells report back by index into m_PickableItems through these callbacks.
        m_Panel.m_CellInitialise = CellInitialising;  // Pooled Cell Display Event
        m_Panel.m_CellSelectedState = CellSelectedState;    // Pooled Cell Selection Event
        m_Panel.m_OnConfirmCallback = OnConfirm;   // Confirm Button Event
        m_Panel.m_OnWrapPressedEvent = OnWrapSelected; // Wrap Button Press Event
        m_Panel.m_OnTooltipPressedEvent = OnTooltip;   // Tooltip Event
        m_Panel.m_OnClosePressedEvent = Dismiss;    // Close Event
        if (!string.IsNullOrEmpty(m_Data.SelectedID))
        {
            for (int index = 0; index < m_PickableItems.Count; ++index)
            {
                InteractionDocument doc = m_PickableItems[index];
                if (doc.id == m_Data.SelectedID)
                {
                    m_Selected = doc;
                    break;
                }
            }
        }

        // Set Panel Data
        m_Panel.SetStyle(m_Data.Style);
        m_Panel.SetTitle(m_Data.TitleText);
        m_Panel.SetGrid(m_PickableItems, m_Data.DisplayPrices);
        // Runs after the grid is set, because it refreshes the cells' selected state.
        RefreshSelected();
        Services.UIManager.TopBarManager.BalanceOverride(m_Data.CurrencyTop, m_Data.CurrencyBottom);
        // The back handler and notification lock are tied to the panel object; OnSuspend and
        // OnExit release them, and OnResume adds them back.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Dismiss);
        Services.UIManager.NotificationManager.Lock(m_Panel.gameObject);
    }

    protected override void OnExit()
    {
        if (m_Data != null)
        {
            // After a successful purchase this callback has been set to null, so it does not
            // report a dismiss.
            m_Data.OnDismissEvent.AttemptInvoke();
        }
        Services.UIManager.TopBarManager.BalanceOverrideClear();
        if (m_Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.NotificationManager.Unlock(m_Panel.gameObject);
            // Subscribing before Pop defers atlas teardown until the panel object is really
            // destroyed.
            m_Panel.destroyedEvent += (_) => { Services.UIManager.DynamicSpriteAtlasManager.DestroyAtlasHandler(AtlasId); };
            Services.UIManager.Pop(m_Panel);
            m_Panel = null;
        }
    }

    protected override void OnResume()
    {
        base.OnResume();
        if (m_Panel != null)
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Dismiss);
            Services.UIManager.NotificationManager.Lock(m_Panel.gameObject);
            m_Panel.Show(false);
        }
    }

    protected override void OnSuspend()
    {
        base.OnSuspend();
        if (m_Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.NotificationManager.Unlock(m_Panel.gameObject);
            m_Panel.Hide(false);
        }
    }

    private void CellInitialising(InteractionCell cell, int dataIdx)
    {
        // Only the upper bound of dataIdx is checked.
        if (cell != null && dataIdx < m_PickableItems.Count)
        {
            cell.m_OnPressedCallback = OnCellSelected;
            InteractionDocument document = m_PickableItems[dataIdx];
            string iconUrl = null;
            // A tooltip icon is shown only when the item names a tooltip that has a definition;
            // otherwise the cell gets null.
            if (!string.IsNullOrEmpty(document.tooltip) && m_TooltipDefs != null && m_TooltipDefs.TryGetValue(document.tooltip, out FlagDef flagDef))
            {
                iconUrl = flagDef.IconUrl;
            }

            string costImgUrl = null;
            if (!string.IsNullOrEmpty(document.itemCostType) && m_CostDefs != null && m_CostDefs.TryGetValue(document.itemCostType, out CostDef costDef))
            {
                costImgUrl = costDef.ImgUrl;
            }

            // The enabled state here ignores wrapping, because IsEnabled's wrap parameter defaults
            // to false.
            cell.Setup(document, IsEnabled(document), m_Data.DisplayPrices, iconUrl, costImgUrl, m_ImageSettings);
        }
    }
    private void CellSelectedState(InteractionCell cell, int dataIdx)
    {
        if (cell != null && dataIdx < m_PickableItems.Count)
        {
            // Matched by id, so every cell whose item has the selected id is highlighted.
            cell.Select(m_Selected != null && m_Selected.id == m_PickableItems[dataIdx].id);
        }
    }

    private void Purchase()
    {
        if (m_Selected == null)
        {
            return;
        }
        Services.SFXManager.PlaySound(SFXManager.eButtonType.Accept);

        // Example: itemCost 100, wrapCost 20, wrappable and wrap on gives 120; with a
        // non-wrappable item it stays 100 even when wrap is on.
        int cost = m_Selected.itemCost + (m_Selected.wrappable && m_Wrap ? m_Selected.wrapCost : 0);
        // Only the balance of the item's own cost type is compared.
        if (GARRAREX.Services.User.Currency.GetValue(m_Selected.itemCostType) >= cost)
        {
            new Metrics.GiftInteractionsBought(m_Selected.id, m_Data.SouqaID.ToLong()).Send();

            // Server message for user interactions
            if (m_Selected.CreatesServerInteraction)
            {
                Services.InteractionManager.Send(new List<string> { m_Data.SouqaID }, m_Selected, m_Wrap);
                Services.UIManager.ShowFeedback(LocalisationKeys.FeedbackGifted.LocaliseWithReplacement("<USERNAME>", m_Data.Nickname));
            }

            // Clearing both callbacks before the pop keeps OnExit from reporting a dismiss after a
            // purchase.
            m_Data.OnConfirmEvent?.Invoke(m_Selected);
            m_Data.OnConfirmEvent = null;
            m_Data.OnDismissEvent = null;

            // m_Selected is not cleared by the pop, so the switch below can still read it.
            m_OwningManager.PopExact<State_InteractionSelection>();

            // Only gift and animation types open a progression prompt; other types do nothing
            // here.
            switch (m_Selected.type)
            {
                case InteractionDocument.Type.Gift:
                    Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Gifting_Sent);
                    break;
                case InteractionDocument.Type.Animation:
                    Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Interaction_Sent);
                    break;
            }
        }
        else
        {
            // Insufficient Funds
            ShowInsufficient(m_Selected.itemCostType, cost);
        }
    }

    /// <summary>
    /// Maps cost-type names to the shop's cost enum; an unknown name shows no prompt, but the state
    /// still pops.
    /// </summary>
    private void ShowInsufficient(string costType, int cost)
    {
        switch(costType)
        {
            case "coins":
                InsufficientFunds.Show(cost, ShopItem.Types.eCostType.Coins);
                break;

            case "gems":
                InsufficientFunds.Show(cost, ShopItem.Types.eCostType.Gems);
                break;

            case "crowns":
                InsufficientFunds.Show(cost, ShopItem.Types.eCostType.Crowns);
                break;
        }
        m_OwningManager.PopExact<State_InteractionSelection>();
    }

    /// <summary>
    /// Rechecks that the target is present on every refresh; if the target has left, it shows the
    /// popup and leaves the panel as it was.
    /// </summary>
    private void RefreshSelected()
    {
        m_Panel.RefreshCellSelectedState();
        if (m_Selected != null)
        {
            AvakinConfig avakinConfig = null;
            if (!string.IsNullOrEmpty(m_Data.SouqaID))
            {
                ActionController actionController = Services.LifeClient.GetActionController(m_Data.SouqaID);
                if (actionController == null)
                {
                    // Can prevent interaction since they are no longer in the scene.
                    UserLeft(m_Data.Nickname);
                    return;
                }
                else
                {   // Provide their config for selection validation.
                    avakinConfig = actionController.AvakinController.m_AvakinConfig;
                }
            }

            // Captured so the async result can be thrown away if the selection changed meanwhile:
            // select A, then B before A's check finishes, and A's result is ignored.
            InteractionDocument selected = m_Selected;
            // The result arrives through the callback, and the returned future is not used here.
            IsSelectionAllowed(m_Selected.id, avakinConfig, m_Data.Nickname, future=>
            {
                if (m_Panel == null || m_Selected != selected)
                {
                    return;
                }
                (bool interactable, string interactionError) = future.Get();

                string buttonText = null;
                if (!string.IsNullOrEmpty(m_Selected.tooltip) && m_TooltipDefs != null && m_TooltipDefs.TryGetValue(m_Selected.tooltip, out FlagDef flagDef))
                {
                    buttonText = flagDef.TooltipButtonText;
                }

                string iconUrl = null;
                // The wrap icon comes from wrapCostType, while RefreshPrice uses itemCostType for
                // the item price.
                if (!string.IsNullOrEmpty(m_Selected.wrapCostType) && m_CostDefs != null && m_CostDefs.TryGetValue(m_Selected.wrapCostType, out CostDef costDef))
                {
                    iconUrl = costDef.ImgUrl;
                }

                // The caller's ButtonText is the main label, and the tooltip's button text is
                // passed separately.
                m_Panel.SetSelected(m_Selected, m_Data.DisplayPrices, interactable, interactionError, m_Data.ButtonText, buttonText, iconUrl, m_ImageSettings);
                m_Panel.SetWrap(m_Wrap);
                RefreshPrice();
            });
        }
        else
        {
            m_Panel.SetUnselected(m_Data.NoSelectionIcon, m_Data.NoSelectionHeader, m_Data.NoSelectionSubHeader, m_Data.NoSelectionText, m_Data.NoSelectionFooter);
        }
    }

    /// <summary>
    /// Dereferences m_Selected; it is reached from the selection callback and the wrap toggle.
    /// </summary>
    private void RefreshPrice()
    {
        string iconUrl = null;
        if (!string.IsNullOrEmpty(m_Selected.itemCostType) && m_CostDefs != null && m_CostDefs.TryGetValue(m_Selected.itemCostType, out CostDef costDef))
        {
            iconUrl = costDef.ImgUrl;
        }

        // The non-short-circuit & on two bools gives the same result as && here.
        var totalCost = m_Selected.itemCost + (m_Selected.wrappable & m_Wrap ? m_Selected.wrapCost : 0);
        m_Panel.SetItemPrice(m_Selected.itemCostType, totalCost, m_Selected.freeCostText, iconUrl);
        // Affordability with wrapping included decides whether the buy button is enabled.
        m_Panel.SetBuyButtonInteractble(IsEnabled(m_Selected, m_Wrap));
    }

    /// <summary>
    /// Resolves (true, null) when there is no target config, when the item has no existing rule, or
    /// when both configs pass; otherwise it resolves false with a localised reason. The target is
    /// checked first.
    /// </summary>
    private Future<(bool, string)> IsSelectionAllowed(string itemID, AvakinConfig config, string nickname, Action<Future<(bool, string)>> callback)
    {
        var task = new UnityCoroutineTaskRetVal<(bool, string), string, AvakinConfig, string>(IsSelectionAllowedCoroutine, itemID, config, nickname, callback);
        task.Begin();
        return task;

        IEnumerator IsSelectionAllowedCoroutine(UnityCoroutineTaskRetVal<(bool, string), string, AvakinConfig, string>.Context context)
        {
            string itemID = context.Arg1;
            AvakinConfig config = context.Arg2;
            string nickname = context.Arg3;

            if (config != null)
            {
                // Evaluate rules on the interaction first.
                Future<ShopItem> itemFuture = Services.Shop.GetItemAsync(itemID);
                yield return itemFuture;

                // A null shop item gives a null rule, which counts as allowed.
                string rule = itemFuture.Get()?.GetRuleSetID(ActionRuleSet.Types.eAction.AvatarInteraction);
                if (!string.IsNullOrEmpty(rule) && AvakinRuleValidator.DoesRuleExist(rule))
                {
                    // Check the target user against the rule
                    Future<AvakinRuleValidator.EvaluationResponse> resultFuture = AvakinRuleValidator.EvaluateConfig(rule, config);
                    yield return resultFuture;

                    if (!resultFuture.Get().success)
                    {
                        // The replacement is registered before GetText so that the message names
                        // the target.
                        Localisation.AddReplacement("<USERNAME>", nickname);
                        context.Resolve((false, Localisation.GetText("Interaction_OtherUnderdressed")));
                        yield break;
                    }
                    else
                    {   // Check the current user against the rule.
                        // Reached only after the target passes, so a failure here blames the
                        // player's own outfit.
                        AvakinConfig userConfig = Services.User.CurrentConfig.Config;
                        resultFuture = AvakinRuleValidator.EvaluateConfig(rule, userConfig);
                        yield return resultFuture;

                        if (!resultFuture.Get().success)
                        {
                            context.Resolve((false, Localisation.GetText("Interaction_SelfUnderdressed")));
                            yield break;
                        }
                    }
                }
            }

            context.Resolve((true, null));
        }
    }

    private void Dismiss()
    {
        m_OwningManager.PopExact<State_InteractionSelection>();
    }

    private void UserLeft(string nickName)
    {
        Localisation.AddReplacement("<USERNAME>", nickName);
        PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm,
            Localisation.GetText("Interaction_OtherLeftScene_Title"),
            Localisation.GetText("Interaction_OtherLeftScene_Body"),
            Dismiss,
            null);
    }

    /// <summary>
    /// A disabled document is never enabled; otherwise it is affordable when the cost is at most
    /// the balance, so cost 50 with balance 50 is enabled.
    /// </summary>
    private bool IsEnabled(InteractionDocument document, bool wrap=false)
    {
        if (!document.enabled)
        {
            return false;
        }
        else
        {
            return document.itemCost + (document.wrappable && wrap ? document.wrapCost : 0) <= GARRAREX.Services.User.Currency.GetValue(document.itemCostType);
        }
    }

    private void OnTooltip()
    {
        if (m_Panel != null && m_Selected != null && !string.IsNullOrEmpty(m_Selected.tooltip) && m_TooltipDefs != null
                            && m_TooltipDefs.TryGetValue(m_Selected.tooltip, out FlagDef flagDef))
        {
            m_Panel.OpenSubHeaderTooltip(flagDef.TooltipTitle, flagDef.TooltipDesc);
        }
    }

    private void OnConfirm()
    {
        // With a caller callback, no balance check, purchase or pop happens here; closing the
        // state is left to the caller.
        if (m_Data != null && m_Data.OnConfirmEvent != null)
        {
            m_Data.OnConfirmEvent.AttemptInvoke(m_Selected);
        }
        else
        {
            Purchase();
        }
    }

    private void OnCellSelected(InteractionDocument data)
    {
        // Reference comparison, so reselecting the same item sends no metric and does no refresh.
        if(m_Selected == data) { return; }

        m_Selected = data;
        new Metrics.GiftInteractionsSelected(m_Selected.title, m_Data.SouqaID.ToLong()).Send();
        RefreshSelected();
    }

    private void OnWrapSelected()
    {
        // Toggles even for non-wrappable items; the price then stays the same, because wrapCost is
        // added only when wrappable.
        m_Wrap = !m_Wrap;
        m_Panel.SetWrap(m_Wrap);

        RefreshPrice();
    }
}
