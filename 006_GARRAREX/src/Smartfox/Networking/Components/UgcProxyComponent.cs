/*
 * Handles remote actions for one actor, named by the "ugc_proxy" entry in the init data: adding
 * and removing outfits, hiding underwear, looking up shop-item details, forwarding item refresh
 * requests, and rendering and uploading item thumbnails. The framework's Initialize coroutine
 * polls the async Init each frame. Init keeps the actor id and creates the shared
 * UgcOutfitController only once an action controller for that id arrives. The outfit and underwear
 * handlers set up that controller's data watcher from a 'data_bucket' parameter if it is not yet
 * watching. Replies go back through LifeClient.NotifyRemote under a reference string taken from
 * the action, with an "error" entry on failure.
 */
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using BestHTTP;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory;
using Ugc.Core;
using Ugc.Thumbnail;
using Ugc;
using UnityEngine;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX;

namespace Smartfox.Networking.Components
{
    /// <summary>
    /// Registered under the same "ugc_proxy" key that Init reads from the init data as the target
    /// actor id.
    /// </summary>
    [NetActorComponent("ugc_proxy", 1)]
    public class UgcProxyComponent : NetActorComponent
    {
        // Ugc Proxy actions
        private const string ACTION_ADD_OUTFIT = "ugc_add_outfit";
        private const string ACTION_REMOVE_OUTFIT = "ugc_remove_outfit";
        private const string ACTION_ADD_DYNAMIC_OUTFIT = "ugc_add_dynamic_outfit";
        private const string ACTION_GENERATE_THUMBNAIL = "ugc_generate_thumbnail";
        private const string ACTION_GET_DETAILS = "ugc_get_details";
        private const string ACTION_NOTIFY_ITEM = "ugc_notify_item";
        private const string ACTION_HIDE_UNDERWEAR_DATAPATH = "ugc_hide_underwear_datapath";
        private const string ACTION_HIDE_UNDERWEAR = "ugc_hide_underwear";
        
        /// <summary>
        /// Passed to AwaitActionController in Init as the wait limit. A null result there leaves
        /// the outfit controller unset.
        /// </summary>
        private const float WAIT_FOR_AVAKIN_TIMEOUT = 8.0f;
        
        /// <summary>
        /// Actor id taken from the init data. It is used for the action-controller lookup and given
        /// to the outfit controller.
        /// </summary>
        private string _avakinID;
        /// <summary>
        /// Stays null until the first thumbnail action sets it up. Later thumbnail actions reuse
        /// it, and OnDestroy tears it down.
        /// </summary>
        private JobRunner _jobRunner;
        /// <summary>
        /// Created in Init only after an action controller is found. The outfit, dynamic outfit and
        /// underwear handlers all share it.
        /// </summary>
        private UgcOutfitController _outfitController;

        #region System
        /// <summary>
        /// Adapts the framework's coroutine init to the async Init. The coroutine starts the
        /// UniTask and yields one frame at a time while it is Pending. A faulted task simply ends
        /// the loop without surfacing the error.
        /// </summary>
        protected override IEnumerator Initialize(System.Collections.Generic.Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            var task = Init(lJsonData);
            while (task.Status is UniTaskStatus.Pending)
                yield return null;
        }

        private async UniTask Init(System.Collections.Generic.Dictionary<string, object> lJsonData)
        {
            // With no id there is nothing to target, so Init returns early and no outfit
            // controller is created.
            if (!lJsonData.GetValidEntry("ugc_proxy", out _avakinID))
            {
                LogService.LogError("UGC proxy requires 'ugc_proxy' to identify target Avakin.");
                return;
            }

            // Waits up to WAIT_FOR_AVAKIN_TIMEOUT for the actor's action controller before
            // building anything that depends on that actor.
            var actionController = await Services.LifeClient.AwaitActionController(_avakinID, WAIT_FOR_AVAKIN_TIMEOUT);
            if (actionController == null)
            {
                // A null controller is logged as an error unless IsSouqaBot returns true for this
                // id. Init ends without a controller either way.
                if (!Brivator.Hub.IsSouqaBot(_avakinID))
                {
                    LogService.LogError("UgcProxyComponent failed to fetch ActionController: " + _avakinID);
                }
                return;
            }

            _outfitController = new UgcOutfitController(_avakinID);
        }

        /// <summary>
        /// Both fields may never have been set: Init can return early, and _jobRunner exists only
        /// after a thumbnail action. The null-conditional calls cover both cases.
        /// </summary>
        private void OnDestroy()
        {
            _outfitController?.Destroy();
            _jobRunner?.Destroy();
        }
        #endregion
        
        #region Actions
        /// <summary>
        /// Requires 'id'. The optional parameters are 'action_ref', 'priority' (defaults to 1),
        /// 'items', and 'apply_exclusions' (defaults to true). The data watcher is set up here only
        /// when 'enabled_datapath' is given. A reply is sent only if 'action_ref' was supplied.
        /// </summary>
        [NetActionProcessor(ACTION_ADD_OUTFIT)]
        private IEnumerator ActionAddOutfit(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("id", out string outfitId))
            {
                LogService.LogError("UGC proxy component cannot add outfit, requires 'id'.");
                yield break;
            }

            action.m_Params.GetValidEntry("action_ref", out string actionRef);
            action.m_Params.GetValidEntry("priority", out int priority, 1);
            action.m_Params.GetValidEntry("items", out System.Collections.Generic.Dictionary<string, object> iItems);
            action.m_Params.GetValidEntry("apply_exclusions", out bool applyExclusions, true);
            
            // datapath specific
            if (action.m_Params.GetValidEntry("enabled_datapath", out string dpEnable))
            {
                // 'data_bucket' is read only while the controller is not yet watching. Either a
                // missing bucket or a failed InitDataWatcher stops the action before any outfit is
                // added.
                if (!_outfitController.IsDataWatcher)
                {
                    // Datapath required initialisation and it wasn't already set up via enabled_datapath or hide_underwear_datapath
                    if (!action.m_Params.GetValidEntry("data_bucket", out string bucketId))
                    {
                        LogService.LogError(ZString.Format("UGC proxy component cannot add outfit enabled by datapath, requires 'data_bucket' for first use for outfit '{0}'.", outfitId));
                        yield break;
                    }
                    
                    if (!_outfitController.InitDataWatcher(bucketId))
                    {
                        LogService.LogError(ZString.Format("UGC proxy component failed to initialise adding outfit enabled by datapath for outfit '{0}'.", outfitId));
                        yield break;
                    }
                }
            }

            string[] mItems = null;
            System.Collections.Generic.Dictionary<string, object> mOutfit = null;
            string mOutfitJwt = null;
            UniTask task;
            // These locals are declared outside the conditions and start as null. Both operands
            // of each | always run, so the female and male entries are both read. Inputs are tried
            // in order: item lists, then outfit dictionaries, then JWT strings.
            if (action.m_Params.GetValidEntry("female_items", out string[] feItems) |
                action.m_Params.GetValidEntry("male_items",  out mItems))
            {
                // Either list may be null. For example, if only 'male_items' is present, feItems
                // is null and mItems is set, and this branch still runs. dpEnable is null when
                // 'enabled_datapath' was absent.
                task = _outfitController.AddOutfit(outfitId, feItems, mItems, priority, iItems, applyExclusions, dpEnable);
            }
            else if (action.m_Params.GetValidEntry("female_outfit", out System.Collections.Generic.Dictionary<string, object> feOutfit) |
                     action.m_Params.GetValidEntry("male_outfit",   out mOutfit))
            {
                task = _outfitController.AddOutfit(outfitId, feOutfit, mOutfit, priority, iItems, applyExclusions, dpEnable);
            }
            else if (action.m_Params.GetValidEntry("female_outfit_jwt", out string feOutfitJwt) |
                     action.m_Params.GetValidEntry("male_outfit_jwt",   out mOutfitJwt))
            {
                task = _outfitController.AddOutfit(outfitId, feOutfitJwt, mOutfitJwt, priority, iItems, applyExclusions, dpEnable);
            }
            else
            {
                LogService.LogError(ZString.Format("UGC proxy component cannot add outfit, requires one from 'female_outfit_jwt', 'male_outfit_jwt', 'female_outfit', 'male_outfit', 'female_items', or 'male_items' for outfit '{0}'.", outfitId));
                yield break;
            }
            
            // Polls the outfit task once per frame, so the coroutine ends only after the add has
            // succeeded, faulted or been cancelled.
            while (task.Status is UniTaskStatus.Pending)
                yield return null;

            // The payload stays empty on success. Only a faulted task adds an "error" entry, so a
            // cancelled task is reported like a success.
            var dict = new System.Collections.Generic.Dictionary<string, object>();
            if (task.Status is UniTaskStatus.Faulted)
            {
                var error = ZString.Format("UGC proxy component failed to add outfit '{0}'", outfitId);
                LogService.LogError(error);
                dict["error"] = error;
            }

            // The reply is optional: without 'action_ref' the result, including any error, is only
            // logged.
            if (!string.IsNullOrEmpty(actionRef))
            {
                Services.LifeClient.NotifyRemote(actionRef, dict);
            }
        }

        /// <summary>
        /// Removes the outfit by id with no datapath setup and no reply to the caller.
        /// </summary>
        [NetActionProcessor(ACTION_REMOVE_OUTFIT)]
        private IEnumerator ActionRemoveOutfit(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("id", out string outfitId))
            {
                LogService.LogError("UGC proxy component cannot remove outfit, requires 'id'.");
                yield break;
            }

            _outfitController.RemoveOutfit(outfitId);
        }
        
        /// <summary>
        /// Unlike ActionAddOutfit, 'items' is required here. The data watcher is also set up
        /// whether or not 'enabled_datapath' is given. There is no 'action_ref' reply, and a fault
        /// is only logged.
        /// </summary>
        [NetActionProcessor(ACTION_ADD_DYNAMIC_OUTFIT)]
        private IEnumerator ActionAddDynamicOutfit(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("id", out string outfitId))
            {
                LogService.LogError("UGC proxy component cannot add outfit, requires 'id'.");
                yield break;
            }

            action.m_Params.GetValidEntry("priority", out int priority, 1);
            if (!action.m_Params.GetValidEntry("items", out System.Collections.Generic.Dictionary<string, object> iItems))
            {
                LogService.LogError(ZString.Format("UGC proxy component cannot add dynamic outfit, requires 'items' for outfit '{0}'.", outfitId));
                yield break;
            }
            action.m_Params.GetValidEntry("apply_exclusions", out bool applyExclusions, true);
            action.m_Params.GetValidEntry("enabled_datapath", out string dpEnable);
 
            // datapath specific
            if (!_outfitController.IsDataWatcher)
            {
                // Datapath required initialisation and it wasn't already set up via enabled_datapath or hide_underwear_datapath
                if (!action.m_Params.GetValidEntry("data_bucket", out string bucketId))
                {
                    LogService.LogError(ZString.Format("UGC proxy component cannot add dynamic outfit, requires 'data_bucket' for first use for outfit '{0}'.", outfitId));
                    yield break;
                }
            
                if (!_outfitController.InitDataWatcher(bucketId))
                {
                    LogService.LogError(ZString.Format("UGC proxy component failed to initialise for adding dynamic outfit for outfit '{0}'.", outfitId));
                    yield break;
                }
            }
            
            string[] mItems = null;
            System.Collections.Generic.Dictionary<string, object> mOutfit = null;
            string mOutfitJwt = null;
            UniTask task;
            // Uses the same source order as ActionAddOutfit: item lists, then outfit dictionaries,
            // then JWT strings. With `|`, both gender entries are read in each pair.
            if (action.m_Params.GetValidEntry("female_items", out string[] feItems) |
                action.m_Params.GetValidEntry("male_items",  out mItems))
            {
                task = _outfitController.AddDynamicOutfit(outfitId, feItems, mItems, priority, iItems, applyExclusions, dpEnable);
            }
            else if (action.m_Params.GetValidEntry("female_outfit", out System.Collections.Generic.Dictionary<string, object> feOutfit) |
                     action.m_Params.GetValidEntry("male_outfit",   out mOutfit))
            {
                task = _outfitController.AddDynamicOutfit(outfitId, feOutfit, mOutfit, priority, iItems, applyExclusions, dpEnable);
            }
            else if (action.m_Params.GetValidEntry("female_outfit_jwt", out string feOutfitJwt) |
                     action.m_Params.GetValidEntry("male_outfit_jwt",   out mOutfitJwt))
            {
                task = _outfitController.AddDynamicOutfit(outfitId, feOutfitJwt, mOutfitJwt, priority, iItems, applyExclusions, dpEnable);
            }
            else
            {
                LogService.LogError(ZString.Format("UGC proxy component cannot add dynamic outfit, requires one from 'female_outfit_jwt', 'male_outfit_jwt', 'female_outfit', 'male_outfit', 'female_items', or 'male_items' for outfit '{0}'.", outfitId));
                yield break;
            }

            while (task.Status is UniTaskStatus.Pending)
                yield return null;

            if (task.Status is UniTaskStatus.Faulted)
            {
                LogService.LogError(ZString.Format("UGC proxy component failed to add dynamic outfit '{0}'", outfitId));
            }
        }
        
        /// <summary>
        /// Both 'shop_item' and 'action_ref' are required. Once 'action_ref' is known, every later
        /// outcome sends a reply, so the caller is not left waiting.
        /// </summary>
        [NetActionProcessor(ACTION_GET_DETAILS)]
        private IEnumerator ActionGetDetails(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("shop_item", out string shopItemId))
            {
                LogService.LogError("UGC proxy component cannot get details, requires 'shop_item'.");
                yield break;
            }
            
            if (!action.m_Params.GetValidEntry("action_ref", out string actionRef))
            {
                LogService.LogError("UGC proxy component cannot get details, requires 'action_ref'.");
                yield break;
            }
            
            // Don't have to account for UGC items as they are created on client
            if (shopItemId.IsUgcItem())
            {
                // The error is sent back to the caller before ending, rather than only logged.
                var error = "UGC proxy component cannot get details for UGC item: " + shopItemId;
                LogService.LogError(error);
                var returnPayload = new System.Collections.Generic.Dictionary<string, object> { { "error", error } };
                Services.LifeClient.NotifyRemote(actionRef, returnPayload);
                yield break;
            }

            // GetItem is asynchronous. The coroutine returns at once, and the reply is sent from
            // the continuation when the item lookup finishes. Any result that is not a ShopItem,
            // including null, gets an "error" reply.
            ItemManager.GetItem(shopItemId)
                .ContinueWith(iItem =>
                    {
                        var returnPayload = new System.Collections.Generic.Dictionary<string, object>();
                        if (iItem is ShopItem shopItem)
                        {
                            var (itemDetails, otherDetails) = GetItemDetails(shopItem);
                            returnPayload["details"] = itemDetails;
                            returnPayload["additional"] = otherDetails;
                        }
                        else
                        {
                            var error = "UGC proxy component failed to find a Shop Item for non-UGC item: " + shopItemId;
                            LogService.LogError(error);
                            returnPayload["error"] = error;
                        }

                        Services.LifeClient.NotifyRemote(actionRef, returnPayload);
                    }
                );
        }

        /// <summary>
        /// Splits a shop item into two dictionaries: "details" holds the raw tag, type, category,
        /// subcategory and exclusion values, and "additional" holds their string forms plus bundle
        /// name and display name. It is public and static, so it can be used without a component
        /// instance.
        /// </summary>
        public static (System.Collections.Generic.Dictionary<string, object> details, System.Collections.Generic.Dictionary<string, object> additional) GetItemDetails(ShopItem shopItem)
        {
            var details = new System.Collections.Generic.Dictionary<string, object>
            {
                { "tags", shopItem.Tags },
                { "type", shopItem.Type },
                { "category", shopItem.Category },
                { "subcategory", shopItem.Subcategory },
                { "item_excludes", shopItem.ItemExcludes }
            };
            var additionalDetails = new System.Collections.Generic.Dictionary<string, object>
            {
                { "type_as_string", shopItem.TypeAsString },
                { "category_as_string", shopItem.CategoryAsString },
                { "subcategory_as_string", shopItem.SubcategoryAsString },
                { "bundle_name", shopItem.BundleName },
                { "name", shopItem.Name }
            };
            return (details, additionalDetails);
        }
        
        /// <summary>
        /// Only 'action_ref' is needed before a reply can be sent. A missing 'avakin_id' becomes an
        /// error reply instead of a silent stop.
        /// </summary>
        [NetActionProcessor(ACTION_NOTIFY_ITEM)]
        private IEnumerator ActionNotifyItem(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("action_ref", out string actionRef))
            {
                LogService.LogError("UGC proxy component cannot notify item, requires 'action_ref'.");
                yield break;
            }
            
            string errorMessage = null;
            if (!action.m_Params.GetValidEntry("avakin_id", out string valmetixId))
            {
                errorMessage = "UGC proxy component cannot notify item, requires 'avakin_id'.";
                LogService.LogError(errorMessage);
            }
            action.m_Params.GetValidEntry("force_refresh", out bool forceRefresh);

            // The "error" key is always present, with a null value on success. A receiver has to
            // check the value, not just whether the key exists.
            var returnPayload = new System.Collections.Generic.Dictionary<string, object> { { "error", errorMessage } };
            if (errorMessage == null)
            {
                // The reply waits for NotifyRefreshRequired to complete, so the caller hears back
                // only after the refresh request has been handled.
                Services.UgcItemController.NotifyRefreshRequired(valmetixId, forceRefresh)
                    .ContinueWith(() => Services.LifeClient.NotifyRemote(actionRef, returnPayload));
            }
            else
            {
                Services.LifeClient.NotifyRemote(actionRef, returnPayload);
            }
        }
        
        /// <summary>
        /// Sets up the data watcher first, even when no 'hide_underwear_datapath' is given. In that
        /// case the watcher is ready but nothing is tracked.
        /// </summary>
        [NetActionProcessor(ACTION_HIDE_UNDERWEAR_DATAPATH)]
        private IEnumerator ActionHideUnderwearDatapath(ExecutionContext context, LifeAction action)
        {
            if (!_outfitController.IsDataWatcher)
            {
                if (!action.m_Params.GetValidEntry("data_bucket", out string bucketId))
                {
                    LogService.LogError("UGC proxy component cannot hide underwear by datapath, requires 'data_bucket'");
                    yield break;
                }
            
                if (!_outfitController.InitDataWatcher(bucketId))
                {
                    LogService.LogError("UGC proxy component failed to initialise for hiding underwear by datapath");
                    yield break;
                }
            }

            if (action.m_Params.GetValidEntry("hide_underwear_datapath", out string dpHide))
            {
                _outfitController.TrackUnderwearHidden(dpHide);
            }
        }
        
        /// <summary>
        /// Direct toggle with no datapath involvement and no reply. A missing 'hide_underwear'
        /// stops the action without changing anything.
        /// </summary>
        [NetActionProcessor(ACTION_HIDE_UNDERWEAR)]
        private IEnumerator ActionHideUnderwear(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("hide_underwear", out bool hide))
            {
                LogService.LogError("UGC proxy component cannot toggle underwear, requires 'hide_underwear'");
                yield break;
            }

            _outfitController.HideUnderwear(hide);
        }

        /// <summary>
        /// 'complete_ref' is checked first because every later error and the final success are
        /// reported through it. The flow is: read the parameters, make sure the job runner exists,
        /// build the outfit job, then upload the texture it produces with an HTTP PUT to
        /// 'upload_url'.
        /// </summary>
        [NetActionProcessor(ACTION_GENERATE_THUMBNAIL)]
        private IEnumerator ActionGenerateThumbnail(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("complete_ref", out string completeRef))
            {
                LogService.LogError("UGC proxy component cannot generate thumbnail, requires 'complete_ref'.");
                yield break;
            }
            // Local helper that captures completeRef, so each failure path below can send an error
            // reply with one call.
            void OnError(string value)
            {
                var payload = new System.Collections.Generic.Dictionary<string, object> { { "error", value } };
                Services.LifeClient.NotifyRemote(completeRef, payload);
            }
            
            if (!action.m_Params.GetValidEntry("item_id", out string itemId))
            {
                LogService.LogError("UGC proxy component cannot generate thumbnail, requires 'item_id'.");
                OnError("UGC proxy component cannot generate thumbnail, requires 'item_id'.");
                yield break;
            }
            if (!action.m_Params.GetValidEntry("upload_url", out string uploadUrl))
            {
                LogService.LogError("UGC proxy component cannot generate thumbnail, requires 'upload_url'.");
                OnError("UGC proxy component cannot generate thumbnail, requires 'upload_url'.");
                yield break;
            }

            // Model Parameters
            Vector3 modelPos = default;
            Vector3 cameraOffset = default;
            Vector3 itemOffset = default;
            Vector3 modelRotation = default;
            // The fallbacks are assigned only when GetValidVector3 returns false. 'item_offset'
            // and 'model_rot' get no fallback, and their return values are ignored.
            if (!action.m_Params.GetValidVector3("model_pos", ref modelPos))
            {
                modelPos = new Vector3(0, -10000, 0);
            }
            if (!action.m_Params.GetValidVector3("camera_offset", ref cameraOffset))
            {
                cameraOffset = new Vector3(0, 0.95f, -1.25f);
            }
            action.m_Params.GetValidVector3("item_offset", ref itemOffset);
            // Defaults when the parameters are absent: this pose name, remove_head true, and a
            // thumbnail_size of 256.
            action.m_Params.GetValidEntry("pose", out string pose, "pose_fashionpose01-bundle");
            action.m_Params.GetValidEntry("remove_head", out bool removeHead, true);

            // Image Parameters
            action.m_Params.GetValidVector3("model_rot", ref modelRotation);
            action.m_Params.GetValidEntry("thumbnail_size", out int size, 256);

            // Build configs
            var thumbnailConfig = new ThumbnailConfig(modelPos, cameraOffset, itemOffset, pose, removeHead, modelRotation, size);
            // Sets up the job runner once and keeps it for later requests. If setup faults, the
            // caller gets an error and _jobRunner stays null, so the next request tries setup
            // again.
            if (_jobRunner == null)
            {
                var task = JobRunner.Setup();
                while (task.Status is UniTaskStatus.Pending)
                    yield return null;

                if (task.Status is UniTaskStatus.Faulted)
                {
                    var error = ZString.Format("UGC proxy component failed to setup thumbnail generation '{0}'", itemId);
                    LogService.LogError(error);
                    OnError(error);
                    yield break;
                }
                // The result is read only after the loop has left the Pending state and the
                // Faulted case has returned.
                _jobRunner = task.GetAwaiter().GetResult();
            }

            // OnTextureCreated is handed to the job as the callback for the rendered bytes. A null
            // job from Setup is reported as a failed generation instead of being queued.
            OutfitItemJob.Setup(itemId, thumbnailConfig, OnTextureCreated)
                .ContinueWith(outfitItemJob =>
                {
                    if (outfitItemJob != null)
                    {
                        _jobRunner.AddJob(outfitItemJob);
                    }
                    else
                    {
                        var error = ZString.Format("UGC proxy component failed to generate thumbnail '{0}'", itemId);
                        LogService.LogError(error);
                        OnError(error);
                    }
                });
            // Ends the coroutine. The local functions below are declarations, so the callbacks
            // registered above can still call them later.
            yield break;

            // Runs when the job delivers image bytes. It sends them as the raw body of a PUT
            // request with the given content type. An exception while building or sending the
            // request, such as an invalid 'upload_url' for System.Uri, is reported through
            // OnError.
            void OnTextureCreated(byte[] textureData, string contentType)
            {
                try
                {
                    var request = new HTTPRequest(new System.Uri(uploadUrl), HTTPMethods.Put, OnUploadFinish);
                    request.AddHeader("Content-Type", contentType);
                    request.RawData = textureData;
                    request.Send();
                }
                catch (System.Exception e)
                {
                    var error = ZString.Format("UGC proxy component had an exception storing thumbnail '{0}'", e.Message);
                    OnError(error);
                    LogService.LogError(error);
                }
            }
            
            void OnUploadFinish(HTTPRequest req, HTTPResponse res)
            {
                // A response with a status under 400 counts as success. For example, 200 or 204
                // sends an empty payload to completeRef, while 403 or a null response falls
                // through to the error reply.
                if (res != null && res.StatusCode < 400)
                {
                    // Notify completion
                    var payload = new System.Collections.Generic.Dictionary<string, object>();
                    Services.LifeClient.NotifyRemote(completeRef, payload);
                    LogService.Log(ZString.Format("UGC proxy component completed thumbnail generation '{0}'", itemId));
                    return;
                }
                
                // Uses the response message when a response exists, otherwise the text "Null
                // response".
                var error = ZString.Format("UGC proxy component had an exception storing thumbnail '{0}'", res != null ? res.Message : "Null response");
                OnError(error);
                LogService.LogError(error);
            }
        }
        #endregion
    }
}
