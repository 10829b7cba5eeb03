/*
 * Turns server-sent life actions into three interactive UI screens: an item picker, an
 * item-replacement confirmation popup and a customer-queue dialog. Each coroutine reads its
 * options from lAction.m_Params, falling back to defaults, and may yield while Services.Shop looks
 * items up. It then pushes a panel or game state keyed by the action id and records that id in
 * _currentActions. The coroutine ends once the screen is pushed; the action itself ends later,
 * when a callback calls context.Completed(). Most callbacks report the user's choice through
 * PostEvent as a ProtocolMessage that starts with 10001 and an integer flag and carries the action
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Async;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UI.PanelStyles;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    public partial class ClientProxyComponent : NetActorComponent
    {
        /// <summary>
        /// Builds an InteractionDocument per supplied item, enriching it from the shop, then pushes
        /// a State_InteractionSelection whose confirm, cancel and dismiss callbacks finish the
        /// action and remove the panel.
        /// </summary>
        IEnumerator UIPanelItemPicker(ExecutionContext context, LifeAction lAction)
        {
            lAction.m_Params.GetValidEntry("ok_ref", out string okRef);
            lAction.m_Params.GetValidEntry("cancel_ref", out string cancelRef);
            // Missing title, button and no-selection texts fall back to localised defaults;
            // display_prices defaults to true.
            lAction.m_Params.GetValidEntry("title_text", out string titleText, Brivator.Localisation.GetText("InteractionSelectOrder"));
            lAction.m_Params.GetValidEntry("choose_button_text", out string buttonText, Brivator.Localisation.GetText("Order"));
            lAction.m_Params.GetValidEntry("display_prices", out bool displayPrices, true);
            lAction.m_Params.GetValidEntry("feedback_text", out string feedbackText, string.Empty);
            lAction.m_Params.GetValidEntry("select_item_text", out string noSelectionText, Brivator.Localisation.GetText("InteractionNoSelectionMiniGame"));
            lAction.m_Params.GetValidEntry("select_item_header", out string noSelectionHeader);
            lAction.m_Params.GetValidEntry("select_item_subheader", out string noSelectionSubHeader);
            lAction.m_Params.GetValidEntry("select_item_footer", out string noSelectionFooter);
            lAction.m_Params.GetValidEntry("select_item_icon_url", out string noSelectionIcon);
            lAction.m_Params.GetValidEntry("selected_item", out string selectedID);
            lAction.m_Params.GetValidEntry("tooltip_defs", out Dictionary<string, object> tooltipDefs);
            lAction.m_Params.GetValidEntry("cost_defs", out Dictionary<string, object> costDefs);
            lAction.m_Params.GetValidEntry("style", out string strPanelStyle, "dark");

            // Parsing ignores case, so "DARK" or "Dark" both give EPanelStyles.Dark; any text that
            // names no enum member also ends up as Dark.
            if (!Enum.TryParse(strPanelStyle, true, out EPanelStyles panelStyle))
                panelStyle = EPanelStyles.Dark;

            List<InteractionDocument> items = new List<InteractionDocument>();
            // Without an items array the coroutine logs an error and stops before any state is
            // pushed or any action id is recorded.
            if (lAction.m_Params.GetValidEntry("items", out Dictionary<string, object>[] miniGameItems))
            {
                foreach (Dictionary<string, object> itemCollection in miniGameItems)
                {
                    // An entry without a uuid skips the shop lookup but is still added below with
                    // only the fields the server sent.
                    if (itemCollection.GetValidEntry("uuid", out string uuid))
                    {
                        Future<ShopItem> itemReq = Services.Shop.GetItemAsync(uuid);
                        // Lookups run one after another: each yield waits for that item's Future
                        // before the loop moves on, so five items mean five sequential shop
                        // requests.
                        yield return itemReq;

                        ShopItem item = itemReq.Get();
                        // A uuid the shop cannot resolve is only logged; its entry is still added
                        // to the list unchanged.
                        if (item != null)
                        {
                            // The parameter dictionaries are filled in place, and only where a key
                            // is missing, so server-supplied name, desc, img and cost always take
                            // precedence over shop data.
                            if (!itemCollection.HasValidKey("name"))
                                itemCollection.Add("name", item.Name);

                            if (!itemCollection.HasValidKey("desc"))
                                itemCollection.Add("desc", item.Description);

                            if (!itemCollection.HasValidKey("img"))
                                itemCollection.Add("img", item.GetThumbnailURL(ShopItem.ThumbnailSize.REGULAR));

                            // Free items get no cost entry. For a paid item only the matching
                            // currency carries the sale price, e.g. a Gems item with SaleCost 50
                            // gives coins 0 and gems 50.
                            if (!itemCollection.HasValidKey("cost") && !item.IsFree)
                            {
                                itemCollection.Add("cost", new Dictionary<string, object>
                                {
                                    { "coins", item.CostType == ShopItem.Types.eCostType.Coins ? item.SaleCost : 0 },
                                    { "gems", item.CostType == ShopItem.Types.eCostType.Gems ? item.SaleCost : 0 }
                                });
                            }
                        }
                        else
                            LogService.LogError($"UIPanelItemPicker - ShopItem not found (uuid: {uuid})");
                    }

                    items.Add(new InteractionDocument(InteractionDocument.Type.MiniGameItem, itemCollection));
                }
            }
            else
            {
                LogService.LogError("UIPanelItemPicker - no items supplied");
                yield break;
            }

            // The two balance displays default to coins on top and gems below.
            lAction.m_Params.GetValidEntry("balance_currency_top", out string currencyTop, "coins");
            lAction.m_Params.GetValidEntry("balance_currency_bottom", out string currencyBottom, "gems");

            // Copied into a local so every callback below closes over the same id.
            var actionId = lAction.m_ID;

            var stateData = new State_InteractionSelection.StateData()
            {
                TitleText = titleText,
                ButtonText = buttonText,
                DisplayPrices = displayPrices,
                NoSelectionText = noSelectionText,
                NoSelectionHeader = noSelectionHeader,
                NoSelectionSubHeader = noSelectionSubHeader,
                NoSelectionFooter = noSelectionFooter,
                NoSelectionIcon = noSelectionIcon,
                Items = items,
                SelectedID = selectedID,
                TooltipDefs = tooltipDefs,
                CostDefs = costDefs,
                CurrencyTop = currencyTop,
                CurrencyBottom = currencyBottom,
                Style = panelStyle,
                OnConfirmEvent = item =>
                {
                    // Confirm sends 10001, flag 1 and the action id, with no reference string
                    // between them.
                    var outgoingMessageNotify = new ProtocolMessage();
                    outgoingMessageNotify.AddInt(10001);
                    outgoingMessageNotify.AddInt(1);
                    outgoingMessageNotify.AddString(actionId);
                    PostEvent(context.RequestID, outgoingMessageNotify);

                    // cache selected item
                    var state = UIManager.NetActorController.GetActiveState() as State_InteractionSelection;
                    // Read before RemovePanel runs, while the selection state is still the active
                    // one; the as-cast yields null if a different state is active.
                    state.SelectedItem = item;

                    context.Completed();

                    UIManager.NetActorController.RemovePanel(actionId);
                },
                OnCancelEvent = () =>
                {
                    // The server hears about a cancel only when cancel_ref was supplied; the
                    // action completes and the panel closes either way.
                    if (cancelRef != null)
                    {
                        var outgoingMessageNotify = new ProtocolMessage();
                        outgoingMessageNotify.AddInt(10001);
                        outgoingMessageNotify.AddInt(0);
                        outgoingMessageNotify.AddString(cancelRef);
                        outgoingMessageNotify.AddString(actionId);
                        PostEvent(context.RequestID, outgoingMessageNotify);
                    }

                    context.Completed();

                    UIManager.NetActorController.RemovePanel(actionId);
                },
                OnDismissEvent = () =>
                {
                    // Dismissal sends nothing to the server; it only finishes the action and
                    // removes the panel.
                    context.Completed();

                    UIManager.NetActorController.RemovePanel(actionId);
                }
            };

            // Pushed as a game state rather than a plain panel, tied to the parent actor; all user
            // input comes back through the StateData callbacks.
            UIManager.NetActorController.PushGameState<State_InteractionSelection>(actionId, ParentActor.ID, stateData);

            // Recorded so the action id stays tracked by the component while the state is open.
            _currentActions.Add(actionId);
        }

        /// <summary>
        /// Shows a popup comparing an old and a new shop item with a price, and reports close,
        /// back, confirm or dismiss to the server under the references given in the parameters.
        /// </summary>
        IEnumerator UIPanelItemReplacementDialog(ExecutionContext context, LifeAction lAction)
        {
            // The close button is always shown, but it only gets a callback when cancel_ref is
            // non-empty.
            var topData = new PopupTopData_Generic()
            {
                ShowCloseButton = true
            };

            lAction.m_Params.GetValidEntry("title_text", out topData.Title);
            lAction.m_Params.GetValidEntry("cancel_ref", out string cancelRef);

            var popupData = new PopupData();
            var actionId = lAction.m_ID;

            if(!string.IsNullOrEmpty(cancelRef))
            {
                topData.CloseButtonCallback = () =>
                {
                    var outgoingMessage = new ProtocolMessage();
                    outgoingMessage.AddInt(10001);
                    outgoingMessage.AddInt(1);
                    outgoingMessage.AddString(cancelRef);
                    outgoingMessage.AddString(actionId);
                    PostEvent(context.RequestID, outgoingMessage);

                    UIManager.NetActorController.RemovePanel(actionId);
                    context.Completed();
                };

                // Back press sends flag 0, while the close button above sends flag 1 for the same
                // cancel_ref.
                popupData.OnDeviceBackPressedEvent = () =>
                {
                    var outgoingMessageNotify = new ProtocolMessage();
                    outgoingMessageNotify.AddInt(10001);
                    outgoingMessageNotify.AddInt(0);
                    outgoingMessageNotify.AddString(cancelRef);
                    outgoingMessageNotify.AddString(actionId);
                    PostEvent(context.RequestID, outgoingMessageNotify);

                    UIManager.NetActorController.RemovePanel(actionId);
                    context.Completed();
                };
            }

            // Starts as free at price 0; the item lookups and the currency and cost parameters
            // below may each overwrite this.
            var bodyData = new PopupBodyData_ReplaceConfirmation()
            {
                CostType = ShopItem.Types.eCostType.Free,
                Price = 0
            };

            lAction.m_Params.GetValidEntry("body_text", out bodyData.DescriptionText);

            // Price source order is old item, then new item, then the explicit parameters. For
            // example, old item Coins 100 and new item Gems 20 with no currency or cost parameter
            // end as Gems 20.
            if (lAction.m_Params.GetValidEntry("item_old_uuid", out string oldItemUuid))
            {
                Future<ShopItem> oldItemReq = Services.Shop.GetItemAsync(oldItemUuid);
                yield return oldItemReq;

                bodyData.OldItem = oldItemReq.Get();

                // A failed lookup leaves OldItem null and keeps whatever cost type and price were
                // set before.
                if (bodyData.OldItem != null)
                {
                    bodyData.CostType = bodyData.OldItem.CostType;
                    bodyData.Price = bodyData.OldItem.Cost;
                }
            }

            lAction.m_Params.GetValidEntry("item_old_img_url", out bodyData.OldItemImgUrl);

            if (lAction.m_Params.GetValidEntry("item_new_uuid", out string newItemUuid))
            {
                Future<ShopItem> newItemReq = Services.Shop.GetItemAsync(newItemUuid);
                yield return newItemReq;

                bodyData.NewItem = newItemReq.Get();

                if (bodyData.NewItem != null)
                {
                    bodyData.CostType = bodyData.NewItem.CostType;
                    bodyData.Price = bodyData.NewItem.Cost;
                }
            }

            lAction.m_Params.GetValidEntry("item_new_img_url", out bodyData.NewItemImgUrl);

            // Only "coins", "gems" and "free" change the cost type; any other value keeps the type
            // taken from the items.
            if (lAction.m_Params.GetValidEntry("currency", out string currency))
            {
                switch (currency)
                {
                    case "coins":
                        bodyData.CostType = ShopItem.Types.eCostType.Coins;
                        break;
                    case "gems":
                        bodyData.CostType = ShopItem.Types.eCostType.Gems;
                        break;
                    case "free":
                        bodyData.CostType = ShopItem.Types.eCostType.Free;
                        break;
                    default:
                        break;
                }
            }

            lAction.m_Params.GetValidEntry("currency_img_url", out bodyData.CustomCurrencyImgUrl);
            // The current Price is passed as the default, so a missing cost parameter keeps the
            // price derived above.
            lAction.m_Params.GetValidEntry("cost", out bodyData.Price, bodyData.Price);

            var bottomData = new PopupBottomData_ColoredButton();

            // The confirm button is added only when both ok_text and ok_ref are present; otherwise
            // the bottom section gets no button list.
            if (lAction.m_Params.GetValidEntry("ok_text", out string okText) && lAction.m_Params.GetValidEntry("ok_ref", out string okRef))
            {
                bottomData.ButtonDataList = new List<PopupBottomData_ColoredButton.ColoredButtonData>  {
                            new PopupBottomData_ColoredButton.ColoredButtonData(okText, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, () =>
                            {
                                var outgoingMessage = new ProtocolMessage();
                                outgoingMessage.AddInt(10001);
                                outgoingMessage.AddInt(1);
                                outgoingMessage.AddString(okRef);
                                outgoingMessage.AddString(actionId);
                                PostEvent(context.RequestID, outgoingMessage);

                                UIManager.NetActorController.RemovePanel(actionId);

                                context.Completed();
                            })
                };
            }

            // The popup has no background and a fixed preferred size of 1286 by 856.
            popupData.UseBackground = false;
            popupData.PreferedWidth = 1286;
            popupData.PreferedHeight = 856;

            // A missing style gives White, while an unrecognised style gives Default, so the two
            // cases look different.
            if(lAction.m_Params.GetValidEntry("style", out string style))
            {
                switch (style)
                {
                    case "white":
                    {
                        popupData.VisualStyle = PopupData.Style.eTheme.White;
                        break;
                    }
                    case "dark":
                    {
                        popupData.VisualStyle = PopupData.Style.eTheme.Dark;
                        break;
                    }
                    default:
                    {
                        popupData.VisualStyle = PopupData.Style.eTheme.Default;
                        break;
                    }
                }
            }
            else popupData.VisualStyle = PopupData.Style.eTheme.White;

            // Dismissal is reported, with flag 1, only when destroy_ref is supplied; without it
            // OnDismissEvent stays unset here.
            if(lAction.m_Params.GetValidEntry("destroy_ref", out string dismissRef))
            {
                popupData.OnDismissEvent = () =>
                {
                    var outgoingMessage = new ProtocolMessage();
                    outgoingMessage.AddInt(10001);
                    outgoingMessage.AddInt(1);
                    outgoingMessage.AddString(dismissRef);
                    outgoingMessage.AddString(actionId);
                    PostEvent(context.RequestID, outgoingMessage);

                    UIManager.NetActorController.RemovePanel(actionId);

                    context.Completed();
                };
            }

            // All three sections are attached only after every parameter and lookup has been
            // applied, because the setup lambda below reads popupData.
            popupData.TopData = topData;
            popupData.BodyData = bodyData;
            popupData.BottomData = bottomData;

            // Setup runs through the callback, with the same popupData instance the callbacks
            // above were attached to.
            UIManager.NetActorController.PushPanel<Panel_Popup>(actionId, ParentActor.ID, (panel) => (panel as Panel_Popup).Setup(popupData), eShowType.HIDE, eLetterboxStyle.NONE);

            _currentActions.Add(actionId);
        }

        /// <summary>
        /// Opens a customer-queue panel whose active and waiting lists can be bound to server user
        /// variables, and reports to the server when the queue is finished.
        /// </summary>
        IEnumerator UIPanelCustomerQueueDialog(ExecutionContext context, LifeAction lAction)
        {
            // title_text is the only required parameter; without it an error is logged and no
            // panel is pushed.
            if (!lAction.m_Params.GetValidEntry("title_text", out string titleText))
            {
                LogService.LogError("UIPanelCustomerQueueDialog - Required parameter 'title_text' not found.");
                yield break;
            }

            lAction.m_Params.GetValidEntry("column_user", out string usernameText);
            lAction.m_Params.GetValidEntry("column_status", out string statusText);
            lAction.m_Params.GetValidEntry("finish_ref", out string finishRef);
            lAction.m_Params.GetValidEntry("binding_target", out string bindingTarget);
            lAction.m_Params.GetValidEntry("waiting_user_list_title", out string waitingUserListTitle);
            lAction.m_Params.GetValidEntry("active_user_list_binding", out string activeUserListKey);
            lAction.m_Params.GetValidEntry("waiting_user_list_binding", out string waitingUserListKey);

            var actionId = lAction.m_ID;

            // Every map value is turned into a string with Convert.ToString and stored under a
            // bucket name derived from the action id, so each action gets its own bucket.
            if (lAction.m_Params.GetValidEntry("localization_map", out Dictionary<string, object> localizationMap))
            {
                var localizationPairs = new Dictionary<string, string>();

                foreach (var (key, value) in localizationMap)
                {
                    localizationPairs.Add(key, Convert.ToString(value));
                }

                Brivator.Localisation.AddLocalizationBucket(CreateLocaBucketName(actionId), localizationPairs);
            }

            var lifeClient = Services.LifeClient;
            // A binding is created only when binding_target and its list key are both given;
            // otherwise that list variable stays null.
            ServerVariable activeUserListVariable = (bindingTarget != null && activeUserListKey != null) ? lifeClient.CreateUserVariableBinding(bindingTarget, activeUserListKey) : null;
            ServerVariable waitingUserListVariable = (bindingTarget != null && waitingUserListKey != null) ? lifeClient.CreateUserVariableBinding(bindingTarget, waitingUserListKey) : null;
            var serverVariables = new ServerVariable[] { activeUserListVariable, waitingUserListVariable };

            // Only bindings that were actually created are registered in _disposableItems.
            foreach(var serverVariable in serverVariables)
            {
                if(serverVariable != null)
                    _disposableItems.Add(serverVariable);
            }

            // The settings object passes the captured binding variables to the panel together with
            // the text values set above.
            UIManager.NetActorController.PushPanel<Panel_CustomerQueue>(actionId, ParentActor.ID, (basePanel) => 
            {
                var panel = basePanel as Panel_CustomerQueue;
                panel.SetCharacterUUID(ParentActor.ID);
                panel.SetActionId(actionId);
                panel.DialogTitle = titleText;
                panel.UserText = usernameText;
                panel.StatusText = statusText;
                panel.WaitingUserListTitle = waitingUserListTitle;
                // Mend: the bindings made above never reached the panel, so its lists stayed empty.
                panel.SetupPanel(new Panel_CustomerQueue.CustomerQueuePanelSettings { TitleText = titleText, UsernameText = usernameText, StatusText = statusText, WaitingListText = waitingUserListTitle, ActiveListVariable = activeUserListVariable, WaitingListVariable = waitingUserListVariable });
                // When the queue finishes, a message with flag 0 and finish_ref is sent only if
                // finish_ref was given, and the bindings are then destroyed.
                panel.OnFinished = (userId) =>
                {
                    if (finishRef != null)
                    {
                        ProtocolMessage outgoingMessage = new ProtocolMessage();
                        outgoingMessage.AddInt(10001);
                        outgoingMessage.AddInt(0);
                        outgoingMessage.AddString(finishRef);
                        outgoingMessage.AddString(actionId);
                        PostEvent(context.RequestID, outgoingMessage);
                    }

                    if (serverVariables != null)
                    {
                        foreach (var serverVariable in serverVariables)
                        {
                            if (serverVariable != null)
                            {
                                // Each binding is destroyed through the same LifeClient that
                                // created it, then removed from _disposableItems, so the list
                                // keeps only bindings that have not been destroyed yet.
                                lifeClient.DestroyServerVariable(serverVariable);

                                // FindIndex compares with ==, so it matches this exact binding; an
                                // index of -1 means it is no longer in the list and nothing is
                                // removed.
                                var index = _disposableItems.FindIndex(item => item == serverVariable);

                                if (index >= 0)
                                    _disposableItems.RemoveAt(index);
                            }
                        }
                    }
                };
            }, eShowType.SHOW, eLetterboxStyle.NONE);

            // Recorded after the push so the action id stays tracked by the component while the
            // panel is open.
            _currentActions.Add(actionId);
        }
    }
}
