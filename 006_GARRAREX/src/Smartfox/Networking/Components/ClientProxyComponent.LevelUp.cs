/*
 * Holds three action callbacks of ClientProxyComponent, each a coroutine that reads its settings
 * from lAction.m_Params, with a default for each missing entry. On success each one pushes a panel
 * through NetActorController and records the action's m_ID in _currentActions, which is shared
 * with the rest of the class. The level-up callback starts every image download at once and yields
 * frame by frame until none is loading before it builds the panel. The salon teleport and work
 * rota callbacks instead create ServerVariable bindings that they add to the shared
 * _disposableItems, and they register any localisation_map as a localisation bucket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Norravik.Smartfox;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;

using Cysharp.Text;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Fashion;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;

using UnityEngine;

namespace Smartfox.Networking.Components
{
	public partial class ClientProxyComponent : NetActorComponent
	{
		#region action_callacks
		
		/// <summary>
		/// The panel is pushed only when the background, character and every currency image end
		/// READY. On any other outcome this logs the image states and ends with no panel and no
		/// _currentActions entry.
		/// </summary>
		private IEnumerator UIPanelLevelUp(ExecutionContext a, LifeAction lAction)
		{
			string title;
			lAction.m_Params.GetValidEntry("title_text", out title, null);
			
			string titleTextColour;
			lAction.m_Params.GetValidEntry("titleTextColour", out titleTextColour, "#ffffff");
			// Falls back to white "#ffffff" when the server sends no colour.
			Color titleTC = titleTextColour.FromHexString();

			string subtitle;
			lAction.m_Params.GetValidEntry("subtitle_text", out subtitle, null);

			string body;
			lAction.m_Params.GetValidEntry("body_text", out body, null);
				
			string pageTwoTitle;
			lAction.m_Params.GetValidEntry("page_two_title_text", out pageTwoTitle, null);

			string pageTwoTitleTextColour;
			lAction.m_Params.GetValidEntry("pageTwoTitleTextColour", out pageTwoTitleTextColour, "#ffffff");
			Color pageTwoTitleTC = pageTwoTitleTextColour.FromHexString();
			
			string pageTwoSubTitle;
			lAction.m_Params.GetValidEntry("page_two_subtitle_text", out pageTwoSubTitle, null);

			int level;
			// Defaults to 0 when "level" is absent.
			lAction.m_Params.GetValidEntry("level", out level, 0);

			Vector2 levelPosOffset = default;
			lAction.m_Params.GetValidVector2("levelPositionOffset", ref levelPosOffset);
				
			int levelTextSize;
			// Default level text size is 80.
			lAction.m_Params.GetValidEntry("levelTextSize", out levelTextSize, 80);

			string bgImgUrl;
			lAction.m_Params.GetValidEntry("backgroundImageUrl", out bgImgUrl, null);

			// Background and character images are created whatever the URL, unlike badge and level
			// surround, which exist only when their URL is given.
			WebPImage bgImg = new WebPImage(bgImgUrl, false, 2);
			bgImg.LoadImage();
				
			string characterImgUrl;
			lAction.m_Params.GetValidEntry("characterImgURL", out characterImgUrl, null);
				
			WebPImage characterImg = new WebPImage(characterImgUrl, false, 2);
			characterImg.LoadImage();			

			string badgeImgURL;
			lAction.m_Params.GetValidEntry("badgeImgURL", out badgeImgURL, null);

			// Stays null without a URL, so the wait loop below and the panel data both use null
			// checks for it.
			WebPImage badgeImg = null;
			if (badgeImgURL != null)
			{
				badgeImg = new WebPImage(badgeImgURL, false, 2);
				badgeImg.LoadImage();
			}

			string lvlSurroundImgURL;
			lAction.m_Params.GetValidEntry("lvlSurroundImgURL", out lvlSurroundImgURL, null);

			WebPImage lvlSurroundImg = null;
			if (lvlSurroundImgURL != null)
			{
				lvlSurroundImg = new WebPImage(lvlSurroundImgURL, false, 2);
				lvlSurroundImg.LoadImage();
			}
			
			Vector3 lvlSurroundImgScale = new Vector3(1,1,1);
			if (!lAction.m_Params.GetValidVector3("levelSurroundImageSize", ref lvlSurroundImgScale))
			{
				lvlSurroundImgScale = new Vector3(1,1,1);//ensure we get a valid scale Vector3
			}
			
			Vector2 lvlSurroundPositionOffset = default;
			lAction.m_Params.GetValidVector2("levelSurroundPositionOffset", ref lvlSurroundPositionOffset);
			
			string[] rewardCurrencyImageUrlList;
			// Defaults to an empty array so the loop and the later Any/All checks work with zero
			// currency images; All on an empty list is true.
			lAction.m_Params.GetValidEntry("currencyRewardImagesURLs", out rewardCurrencyImageUrlList, Array.Empty<string>());
				
			List<WebPImage> rewardCurrencyImgs = new List<WebPImage>(rewardCurrencyImageUrlList.Length);
			foreach (string rewardImgUrl in rewardCurrencyImageUrlList)
			{
				WebPImage rewardCurrencyImage = new WebPImage(rewardImgUrl, false, 2);
				rewardCurrencyImage.LoadImage();
				rewardCurrencyImgs.Add(rewardCurrencyImage);
			}
				
			// Stays null when rewardItems is absent, and that null decides both whether thumbnails
			// are awaited and whether they are appended to the rewards.
			Dictionary<string, Texture2D> rewardItemThumbs = null;
			List<ShopItem> foundShopItems = new List<ShopItem>();
			if (lAction.m_Params.GetValidEntry("rewardItems", out string[] rewardItems, null))
			{
				rewardItemThumbs = new Dictionary<string, Texture2D>();

				//load all from item library and retrieve thumbnails
				foreach (string rItemNew in rewardItems)
				{
					// Ids that GetItemSync cannot find are skipped silently, so they get neither
					// an image nor a reward slot.
					ShopItem currItem = GARRAREX.Services.Shop.GetItemSync(rItemNew);
					if (currItem != null)
					{
						foundShopItems.Add(currItem);
						// The callback fills rewardItemThumbs asynchronously; the wait loop below
						// polls IsThumbnailLoading rather than counting callbacks.
						currItem.GetThumbnail(this, (pIthumbnail) => {
							if(pIthumbnail?.Thumbnail is Texture2D tex2D)
							{
								// Keyed by the item ID, so each reward item id must appear only once
								// in rewardItems.
								rewardItemThumbs.Add(pIthumbnail.ID, tex2D);
							}
							else
							{
								// A failed thumbnail only drops that item from the rewards; the
								// panel is still shown.
								LogService.LogError($"UIPanelLevelUp - Failed to find thumbnail using souqaId='{pIthumbnail.ID}'");
							}
						}, ShopItem.ThumbnailSize.REGULAR);
					}
				}
			}
			
			
			// Amount i pairs with rewardImages[i] once the images are combined below.
			lAction.m_Params.GetValidEntry("rewardsAmounts", out int[] rewardAmountsArr, null);
			
			List<int> rewardsAmounts = new List<int>();
			if (rewardAmountsArr != null)
				rewardsAmounts = rewardAmountsArr.ToList();

			bool dropShadow;
			lAction.m_Params.GetValidEntry("dropShadow", out dropShadow, false);
			
			bool rewardsBorder;
			lAction.m_Params.GetValidEntry("rewardsBorder", out rewardsBorder, true);
			
			// Polls once per frame with no time limit, so the coroutine keeps running while any of
			// these images stays LOADING.
			while (bgImg.State == WebPImage.eState.LOADING ||
			       characterImg.State == WebPImage.eState.LOADING ||
			       rewardCurrencyImgs.Any(webPImg => webPImg.State == WebPImage.eState.LOADING))
			{
				yield return null;
			}
				
			// Optional images are waited for separately; a null one passes immediately.
			while(lvlSurroundImg != null && lvlSurroundImg.State == WebPImage.eState.LOADING)
			{
				yield return null;
			}
				
			while(badgeImg != null && badgeImg.State == WebPImage.eState.LOADING)
			{
				yield return null;
			}
			
			// Waits on foundShopItems, not on rewardItems, because ids that were not found never
			// start a load.
			while(rewardItemThumbs != null && foundShopItems.Any(item => item.IsThumbnailLoading))
			{
				yield return null;
			}

			// Only these two and the currency images gate the panel; the badge and level surround
			// states are not checked on this path.
			if (bgImg.State == WebPImage.eState.READY && characterImg.State == WebPImage.eState.READY)
			{
				if (rewardCurrencyImgs.All(webPImg => webPImg.State == WebPImage.eState.READY))
				{
					// Currency images come first and item thumbnails follow in the order of
					// rewardItems, so rewardsAmounts must be sent in that same order.
					Texture2D[] rewardImages = rewardCurrencyImgs.Select(webPImg => webPImg.Texture).ToArray();
						
					if (rewardItemThumbs != null)
						rewardImages = rewardImages.Concat(foundShopItems.Where(item => rewardItemThumbs.ContainsKey(item.ID)).Select(item => rewardItemThumbs[item.ID])).ToArray();

					// Makes the amount count match the image count so indexing below stays in
					// range. With 3 images and amounts [5], diff is 2 and the list becomes
					// [5,0,0]. With 2 images and 4 amounts, diff is -2 and the list is cleared to
					// [0,0], discarding every given amount.
					if (rewardImages.Length != rewardsAmounts.Count)
					{
						var diff = rewardImages.Length - rewardsAmounts.Count;
						if (diff >= 0)
						{
							for (int i = 0; i < diff; i++)
							{
								rewardsAmounts.Add(0);
							}
						}
						else
						{
							rewardsAmounts.Clear();
							for (int i = 0; i < rewardImages.Length; i++)
							{
								rewardsAmounts.Add(0);
							}
						}
					}
					
					// Stays null when there are no images, so the panel receives a null m_Rewards
					// rather than an empty array.
					Panel_LevelUp.RewardItem[] rewardArray = null;

					if (rewardImages.Length > 0)
					{
						rewardArray = new Panel_LevelUp.RewardItem[rewardImages.Length];

						for (int i = 0; i < rewardImages.Length; ++i)
						{
							rewardArray[i].m_Texture = rewardImages[i];
							// Every reward gets eBonusType.Unknown; only the texture and amount
							// vary between entries.
							rewardArray[i].m_Type = FashionManager.eBonusType.Unknown;
							rewardArray[i].m_Value = rewardsAmounts[i];
						}
					}

					// The action id serves as the panel id and as the key stored in
					// _currentActions.
					int panelId = lAction.m_ID;

					GARRAREX.Services.UIManager.NetActorController.PushPanel<Panel_LevelUp>(panelId, this.ParentActor.ID, (panel) =>
					{
						// The register_item component is optional; SetItems runs only when
						// LoadComponent returns a RegisterItemComponent.
						if (this.ParentActor.LoadComponent("register_item") as RegisterItemComponent is {} registerComp)
						{	
							Panel_LevelUp levelUpPanel = panel as Panel_LevelUp;
							levelUpPanel.SetItems(registerComp);
						}
						
						// The drop shadow colour is black when dropShadow is set and clear
						// otherwise.
						panel.SetStaticData(new PanelLevelUpData()
						{
							m_LeftTitleText = title,
							m_TitleColour = titleTC,
							m_SubTitleText = subtitle,
							m_BodyText = body,
							m_PageTwoTitle = pageTwoTitle,
							m_PageTwoTitleColour = pageTwoTitleTC,
							m_PageTwoSubTitle = pageTwoSubTitle,
							m_LevelText = level,
							m_LevelPosOffset = levelPosOffset,
							m_LevelTextSize = levelTextSize,
							m_BackgroundImg = bgImg.Texture,
							m_BadgeImage = badgeImg?.Texture,
							m_LevelSurroundImage = lvlSurroundImg?.Texture,
							m_CharacterImg = characterImg.Texture,
							m_DropShadow = dropShadow,
							m_DropShadowColour = dropShadow ? Color.black : Color.clear,
							m_RewardsBorder = rewardsBorder,
							m_Rewards = rewardArray,
							m_ProxyId = this.ParentActor.CoProxy.ID,
							m_LevelSurroundOffset = lvlSurroundPositionOffset,
							m_LevelSurroundScale = lvlSurroundImgScale,
						});
					}, eShowType.HIDE);

					// Recorded only on success; yield break skips the failure logging below.
					_currentActions.Add(panelId);
					yield break;
				}
			}
			
			// Reached when the background, the character image or any currency image is not READY.
			LogService.LogError($"UIPanelLevelUp - One or more images failed to load...\n{$"background state: {bgImg.State}"}\n{$"character state: {characterImg.State}"}");
			
			if(lvlSurroundImg != null)
			{
				if (lvlSurroundImg.State != WebPImage.eState.READY)
					LogService.LogError($"UIPanelLevelUp - One image failed to load...\n{$"level surround state: {lvlSurroundImg.State}"}");
			}

			if(badgeImg != null)
			{
				if (badgeImg.State != WebPImage.eState.READY)
					LogService.LogError($"UIPanelLevelUp - One image failed to load...\n{$"badge image state: {badgeImg.State}"}");
			}
		}
		
		/// <summary>
		/// Ends immediately with no panel when title_text is missing; every other entry is optional
		/// and defaults to null.
		/// </summary>
		private IEnumerator UIPanelSalonTeleport(ExecutionContext a, LifeAction lAction)
		{
			if(!lAction.m_Params.GetValidEntry("title_text", out string titleText, null))
				yield break;
			
			//User data
			lAction.m_Params.GetValidEntry("user_id", out string userID, null);
			lAction.m_Params.GetValidEntry("username", out string playerCardUsername, null);
			lAction.m_Params.GetValidEntry("career_title", out string playerCardCareerTitle, null);
			
			lAction.m_Params.GetValidEntry("decline_ref", out string declineRef, null);
			lAction.m_Params.GetValidEntry("accept_ref", out string acceptRef, null);
			lAction.m_Params.GetValidEntry("destroy_ref", out string destroyRef, null);
			
			lAction.m_Params.GetValidEntry("info_text", out string infoText, null);
			lAction.m_Params.GetValidEntry("decline_text", out string declineText, null);
			lAction.m_Params.GetValidEntry("accept_text", out string acceptText, null);
			
			lAction.m_Params.GetValidEntry("start_time_binding", out string startTimeBinding, null);
			
			int actionID = lAction.m_ID;

			// Values are turned into strings with Convert.ToString and stored under a bucket name
			// built from this action's id, so each teleport dialog keeps its own translations.
			if (lAction.m_Params.GetValidEntry("localization_map",
				    out Dictionary<string, object> translationMap, null))
			{
				Dictionary<string, string> stringTranslationMap = new Dictionary<string, string>();
				foreach ((string entryKey, object entryValue) in translationMap)
				{
					stringTranslationMap.Add(entryKey, Convert.ToString(entryValue));
				}

				Brivator.Localisation.AddLocalizationBucket(CreateLocaBucketName(actionID), stringTranslationMap);
			}

			// -1 stands for a missing server time.
			lAction.m_Params.GetValidEntry("time_now", out long timeNow, -1);
			
			LifeClient lc = GARRAREX.Services.LifeClient;
			ServerVariable startTimeVariable = null;
			if (startTimeBinding != null)
			{
				// Binds the start time variable on the current user's SouqaID.
				startTimeVariable = lc.CreateUserVariableBinding(GARRAREX.Services.User.SouqaID, startTimeBinding);
			}
			_disposableItems.Add(startTimeVariable);
			
			// The panel gets the live binding rather than a value, so it can read the start time
			// as the variable changes.
			GARRAREX.Services.UIManager.NetActorController.PushPanel<Panel_SalonTeleport>(actionID, this.ParentActor.ID, (panel) =>
			{
				panel.SetStaticData(new PanelSalonTeleportData(userID, playerCardUsername, playerCardCareerTitle,
					titleText, infoText, declineText, acceptText, declineRef, acceptRef, timeNow, startTimeVariable, actionID));
			});
			
			// Marks this action as having an open panel.
			_currentActions.Add(actionID);
		}
		
		/// <summary>
		/// Ends immediately when title_text is missing. The start time is bound on the current
		/// user, while the active and waiting lists are bound on binding_target; each binding is
		/// created only when all the names it needs are present.
		/// </summary>
		private IEnumerator UIPanelWorkRotaDialog(ExecutionContext context, LifeAction lAction)
		{
			if(!lAction.m_Params.GetValidEntry("title_text", out string titleText, null))
				yield break;
			
			lAction.m_Params.GetValidEntry("column_user", out string usernameText, null);
			lAction.m_Params.GetValidEntry("column_role", out string roleText, null);
			lAction.m_Params.GetValidEntry("column_status", out string statusText, null);
			
			lAction.m_Params.GetValidEntry("finish_ref", out string finishRef, null);
			
			//target binding contains the start time, waiting user list and active user list
			lAction.m_Params.GetValidEntry("binding_target", out string bindingTargetUserID, null);
				
			lAction.m_Params.GetValidEntry("waiting_user_list_title", out string waitingUserListTitle, null);
			
			//variable keys within binding target
			lAction.m_Params.GetValidEntry("start_time_binding", out string startTimeBinding, null);
			lAction.m_Params.GetValidEntry("active_user_list_binding", out string activeUserListBinding, null);
			lAction.m_Params.GetValidEntry("waiting_user_list_binding", out string waitingUserListBinding, null);

			if (lAction.m_Params.GetValidEntry("localization_map",
				    out Dictionary<string, object> translationMap, null))
			{
				Dictionary<string, string> stringTranslationMap = new Dictionary<string, string>();
				foreach ((string entryKey, object entryValue) in translationMap)
				{
					stringTranslationMap.Add(entryKey, Convert.ToString(entryValue));
				}

				// Uses the fixed bucket name "temp", so every work rota dialog writes into the
				// same bucket, unlike the per-action name used by the salon teleport.
				Brivator.Localisation.AddLocalizationBucket("temp", stringTranslationMap);
			}

			lAction.m_Params.GetValidEntry("time_now", out long timeNow, -1);
			
			LifeClient lc = GARRAREX.Services.LifeClient;
			ServerVariable startTimeVariable = (startTimeBinding == null) ? null : lc.CreateUserVariableBinding(GARRAREX.Services.User.SouqaID, startTimeBinding);
			ServerVariable activeUserListVariable = (bindingTargetUserID == null || activeUserListBinding == null) ? null : lc.CreateUserVariableBinding(bindingTargetUserID, activeUserListBinding);
			ServerVariable waitingUserListVariable = (bindingTargetUserID == null || waitingUserListBinding == null) ? null : lc.CreateUserVariableBinding(bindingTargetUserID, waitingUserListBinding);

			// Grouped so the loop below can add only the bindings that were actually created to
			// _disposableItems.
			ServerVariable[] serverVariables = new [] {startTimeVariable, activeUserListVariable, waitingUserListVariable};

			foreach (ServerVariable serverVariable in serverVariables)
			{
				if(serverVariable != null)
					_disposableItems.Add(serverVariable);
			}
			
			int actionID = lAction.m_ID;

			GARRAREX.Services.UIManager.NetActorController.PushPanel<Panel_WorkRota>(actionID, this.ParentActor.ID, (panel) =>
			{
				// Passes the three bindings, each possibly null, together with the static texts
				// and the action id to the panel.
				panel.SetStaticData(new PanelWorkRotaData(titleText, usernameText, roleText, statusText, waitingUserListTitle, finishRef, timeNow, startTimeVariable, activeUserListVariable, waitingUserListVariable, actionID));
			});

			// Marks this action as having an open panel.
			_currentActions.Add(actionID);
		}
		
		#endregion
	}
}
