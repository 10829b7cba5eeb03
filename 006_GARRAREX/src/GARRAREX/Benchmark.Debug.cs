using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Brivator;
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.Sales;
using GARRAREX.Snapshot;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The debug panel's actions for the front end (sales, shop availability, reviews, alerts,
	/// textures, the radio, video recording) and for the live game (locks, audio adverts, the
	/// welcome message, the frame benchmark). Each runs one thing of the game and logs what it did.
	/// </summary>
	public partial class Benchmark
	{
		/// <summary>How long "Developer/Benchmark" measures frames for.</summary>
		const float k_BenchmarkSeconds = 5f;

		/// <summary>How long a local flash sale lasts.</summary>
		const int k_LocalFlashSaleSeconds = 300;

		/// <summary>The owner of the locks the lock actions set.</summary>
		const string k_DebugLockOwner = "Benchmark";

		Coroutine m_BenchmarkCoroutine;

		/// <summary>Shows the achievement popup as a completed challenge would.</summary>
		private void ShowAchievementPopup()
		{
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK,
				Localisation.GetText("Achievement"), "Debug achievement unlocked"));
		}

		/// <summary>The next front end shows the password-reset sign-in notice (State_FrontEnd's PasswordReset).</summary>
		private void SetPasswordReset()
		{
			Services.Main.SaveSettingsData("password_updated", true);
			LogService.Log("FTUE: password reset notice set for the next front end");
		}

		/// <summary>Logs the photo filters this device offers.</summary>
		private void DeviceFilterAvailable()
		{
			List<CaptureSnapshot.eCameraPostProcessFX> filters = CaptureSnapshot.GetAvailableFilters(false, true);
			var builder = new StringBuilder("Snapshot filters available: ").Append(filters.Count);
			foreach (CaptureSnapshot.eCameraPostProcessFX filter in filters)
			{
				builder.Append('\n').Append(filter).Append(' ').Append(CaptureSnapshot.GetFilterName(filter));
			}
			LogService.Log(builder.ToString());
		}

		/// <summary>
		/// A flash sale made here, without the server: one item (small) or four (large) from the
		/// single items list, at three quarters of their price, for five minutes.
		/// </summary>
		private void FlashSaleLocal(bool small)
		{
			StartCoroutine(FlashSaleLocalCoroutine(small ? 1 : 4));
		}

		private IEnumerator FlashSaleLocalCoroutine(int count)
		{
			long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + k_LocalFlashSaleSeconds;
			var sales = new List<Dictionary<string, object>>();
			for (int i = 0; i < SingleItems.Count && sales.Count < count; ++i)
			{
				Future<ShopItem> itemFuture = Services.Shop.GetItemAsync(SingleItems[i]);
				yield return itemFuture;
				ShopItem item = itemFuture.Get();
				if (item == null || item.Hidden || item.IsBundle || item.Cost <= 0)
				{
					continue;
				}
				sales.Add(new Dictionary<string, object>
				{
					{ "itemID", item.ID },
					{ "price", new Dictionary<string, object> { { "coins", Mathf.Max(1, item.Cost * 3 / 4) } } },
					{ "exp", end },
				});
			}

			var data = new FlashSaleData();
			yield return data.InitialiseAsync(new Dictionary<string, object> { { FlashSaleData.JsonKey, sales.ToArray() } }, null);
			if (data.HasList)
			{
				Services.GameStateManager.Push<State_LightningSale>(data);
			}
			else
			{
				LogService.LogError("Sales: no item for a local flash sale");
			}
		}

		/// <summary>Asks the server for a flash sale, as a purchase or the shop would.</summary>
		private void FlashSaleWeb()
		{
			Services.PurchaseManager.FlashSale.Show(FlashSale.eScope.Test);
		}

		/// <summary>Today's sales end now: tomorrow's set takes their place (the midnight swap).</summary>
		private void ExpireSalesData()
		{
			SalesData.ForceFutureSaleData();
			LogService.Log("Sales: today's sales expired, sale items: " + SalesData.HasSaleItems);
		}

		/// <summary>Makes up a set of sales on the client and puts it in place.</summary>
		private void MockSalesData()
		{
			SalesData.MockSaleData().Forget();
		}

		/// <summary>Works the category discount banners out again and tells the shop.</summary>
		private void RefreshSalesBanners()
		{
			RefreshSalesBannersAsync().Forget();
		}

		private async UniTask RefreshSalesBannersAsync()
		{
			SalesData.RefreshSaleBanners = true;
			await SalesData.CalculateDiscountBanner();
			SalesData.OnSaleDataRefresh?.Invoke();
			LogService.Log("Sales: banners refreshed, discount data: " + SalesData.HasSaleDiscountData);
		}

		/// <summary>Logs the shop items that are only on sale for a time, with their start and end.</summary>
		private IEnumerator AvailabilityCoroutine()
		{
			Future<List<ShopItem>> itemsFuture = Services.Shop.GetItemListAsync();
			yield return itemsFuture;
			if (!itemsFuture.IsSuccess)
			{
				LogService.LogError("Shop Items: the item list could not be read");
				yield break;
			}

			var builder = new StringBuilder("Shop item availability:");
			int timed = 0;
			foreach (ShopItem item in itemsFuture.Get())
			{
				AvailabilityParams availability = item.Availability;
				if (availability == null || (availability.StartTimestamp == 0 && availability.EndTimestamp == 0))
				{
					continue;
				}
				++timed;
				builder.Append('\n').Append(item.ID).Append(' ')
					.Append(DateTimeOffset.FromUnixTimeSeconds(availability.StartTimestamp).UtcDateTime.ToString("u")).Append(" - ")
					.Append(DateTimeOffset.FromUnixTimeSeconds(availability.EndTimestamp).UtcDateTime.ToString("u"));
			}
			builder.Append("\ntimed items: ").Append(timed);
			LogService.Log(builder.ToString());
		}

		/// <summary>
		/// Switches on the scene's benchmark camera when it has one, and measures the frame rate
		/// for a few seconds and logs it; pressed again, the measurement starts over.
		/// </summary>
		private void ActivateBenchmark()
		{
			if (BenchmarkCamera.Instance != null)
			{
				BenchmarkCamera.Instance.Activate();
			}
			if (m_BenchmarkCoroutine != null)
			{
				StopCoroutine(m_BenchmarkCoroutine);
			}
			m_BenchmarkCoroutine = StartCoroutine(BenchmarkCoroutine());
		}

		private IEnumerator BenchmarkCoroutine()
		{
			int frames = 0;
			float elapsed = 0f;
			float slowest = 0f;
			float fastest = float.MaxValue;
			while (elapsed < k_BenchmarkSeconds)
			{
				yield return null;
				float delta = Time.unscaledDeltaTime;
				elapsed += delta;
				++frames;
				slowest = Mathf.Max(slowest, delta);
				fastest = Mathf.Min(fastest, delta);
			}
			m_BenchmarkCoroutine = null;
			LogService.Log(string.Format("Benchmark: {0} frames in {1:F1} s, {2:F1} fps, frame {3:F1} - {4:F1} ms",
				frames, elapsed, frames / Mathf.Max(elapsed, 0.0001f), fastest * 1000f, slowest * 1000f));
		}

		/// <summary>Logs the loaded textures, largest first, with their sizes.</summary>
		private void TextureChecker()
		{
			Texture2D[] textures = Resources.FindObjectsOfTypeAll<Texture2D>();
			Array.Sort(textures, (a, b) => (b.width * b.height).CompareTo(a.width * a.height));
			var builder = new StringBuilder("Textures loaded: ").Append(textures.Length);
			foreach (Texture2D texture in textures)
			{
				builder.Append('\n').Append(texture.name).Append(' ').Append(texture.width).Append('x').Append(texture.height)
					.Append(' ').Append(texture.format);
			}
			LogService.Log(builder.ToString());
		}

		/// <summary>Turns the streaming radio on or off, as the audio settings do.</summary>
		private void StreamingRadio()
		{
			Valmetix.Radio.SetWanted(!Valmetix.Radio.Wanted);
			LogService.Log("Radio: wanted " + Valmetix.Radio.Wanted + ", on air " + Valmetix.Radio.OnAir);
		}

		/// <summary>Logs why video recording can or can't be used on this device.</summary>
		private void DebugVideoRecErrors()
		{
			if (!Services.Ref.VideoCaptureController.Exists)
			{
				LogService.LogError("Video recording: no VideoCaptureController");
				return;
			}
			LogService.Log("Video recording: device supports capture " + Services.VideoCaptureController.DeviceSupportsVideoCapture()
				+ ", video media on device " + Services.VideoCaptureController.VideoMediaIsAvailableOnDevice());
		}

		/// <summary>Shows the app rating prompt even when it was answered.</summary>
		private void ForceReviewPanel()
		{
			PostLevelUpPanelController.ShowAppRate();
		}

		/// <summary>Asks the app store for its review prompt.</summary>
		private void StoreAppReviewHandler()
		{
			PostLevelUpPanelController.RequestStoreReview();
		}

		/// <summary>Shows a one-button alert popup.</summary>
		private void ShowAlert()
		{
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, "Alert", "Debug alert"));
		}

		/// <summary>Actions for the audio adverts: their debug panel, the test adverts and no fill.</summary>
		private void AddAudioMobDebugFunctions()
		{
			DebugPanel.AddAction("AudioMob/Debug Panel", () => Services.UIManager.Push<Panel_AudioMobDebug>());
			DebugPanel.AddAction("AudioMob/Play Skippable Test",
				() => Services.AudioMobManager.PlayAd(Adverts.AudioMobManager.AdType.SkippableTest, success => LogService.Log("AudioMob skippable test: " + success)));
			DebugPanel.AddAction("AudioMob/Play Rewarded Test",
				() => Services.AudioMobManager.PlayAd(Adverts.AudioMobManager.AdType.RewardedTest, success => LogService.Log("AudioMob rewarded test: " + success)));
			DebugPanel.AddAction("AudioMob/Toggle No Fill", () =>
			{
				Adverts.AudioMobManager.FORCE_NO_FILL = !Adverts.AudioMobManager.FORCE_NO_FILL;
				LogService.Log("AudioMob no fill: " + Adverts.AudioMobManager.FORCE_NO_FILL);
			});
		}

		/// <summary>Actions that set and clear the control and scene locks, as a minigame or a panel would.</summary>
		private void AddLockDebugVUFunctions()
		{
			DebugPanel.AddAction("Locks/Lock Movement", () => SetDebugLock(global::UI.Framework.ControlLockManager.Movement, true));
			DebugPanel.AddAction("Locks/Unlock Movement", () => SetDebugLock(global::UI.Framework.ControlLockManager.Movement, false));
			DebugPanel.AddAction("Locks/Lock World Input", () => SetDebugLock(global::UI.Framework.ControlLockManager.WorldInput, true));
			DebugPanel.AddAction("Locks/Unlock World Input", () => SetDebugLock(global::UI.Framework.ControlLockManager.WorldInput, false));
			DebugPanel.AddAction("Locks/Lock Chat", () => SetDebugLock(global::UI.Framework.ControlLockManager.ChatEnable, true));
			DebugPanel.AddAction("Locks/Unlock Chat", () => SetDebugLock(global::UI.Framework.ControlLockManager.ChatEnable, false));
			DebugPanel.AddAction("Locks/Lock Scene", () => Services.UIManager.SceneLockManager.Lock(k_DebugLockOwner));
			DebugPanel.AddAction("Locks/Unlock Scene", () => Services.UIManager.SceneLockManager.Unlock(k_DebugLockOwner));
			DebugPanel.AddAction("Locks/Clear Debug Locks", () =>
			{
				Services.UIManager.ControlLockManager.ClearLocks(k_DebugLockOwner);
				Services.UIManager.SceneLockManager.Unlock(k_DebugLockOwner);
			});
		}

		private static void SetDebugLock(string lockName, bool locked)
		{
			if (locked)
			{
				Services.UIManager.ControlLockManager.SetLock(lockName, k_DebugLockOwner);
			}
			else
			{
				Services.UIManager.ControlLockManager.UnsetLock(lockName, k_DebugLockOwner);
			}
			LogService.Log("Lock " + lockName + ": " + Services.UIManager.ControlLockManager.IsLocked(lockName));
		}

		/// <summary>Shows the room's welcome message panel with test texts.</summary>
		private void ShowWelcomeMessage()
		{
			Panel_Welcome panel = Services.UIManager.Push<Panel_Welcome>();
			panel?.SetupPanel(new Panel_Welcome.WelcomePanelSetup
			{
				m_spaceNameLabel = "Debug Space",
				m_welcomeMessageLabel = "Welcome to the debug space!",
				m_thumbnailImageURL = string.Empty,
				m_acceptText = LocalisationKeys.Ok.Localise(),
			});
		}
	}
}
