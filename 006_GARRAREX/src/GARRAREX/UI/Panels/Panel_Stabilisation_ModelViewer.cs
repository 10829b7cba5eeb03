/*
 * Loads models into one LKWDUIModel through its LoadPreset, LoadAvakin, LoadPetkin and
 * LoadShopItem calls, and reports through a callback whether a model object appeared. Each Test
 * method stores its callback, subscribes OnModelLoaded to the model's load event and starts the
 * load. OnModelLoaded reports once and then unsubscribes. The pet and shop item loads first fetch
 * a ShopItem in a coroutine. TestZDepth runs at once against whatever model is loaded and spawns a
 * popup to compare depth.
 */
namespace GARRAREX.UI.Panels
{
    using System;
    using System.Collections;
    using GARRAREX.Async;
    using GARRAREX.UI.Components;
    using UnityEngine;

    public class Panel_Stabilisation_ModelViewer : Panel
    {
        const string COIN_MODEL = "UI/Overhaul/UnitTests/Coin";
        const string AVAKIN_MODEL = "rita";
        const string PETKIN = "hv761g4oVrQaDbrq";
        const string SHOP_ITEM = "FCe6KQnW8hwQJKX6";
        [SerializeField]
        LKWDUIModel m_UIModel;
        [SerializeField]
        GARRAREXButton m_BackButton;

        /// <summary>
        /// Holds a single callback. A test started before the previous load finishes replaces the
        /// earlier callback and adds the OnModelLoaded subscription a second time.
        /// </summary>
        Action<bool, string> m_OnModelLoaded;
        Panel_Popup m_Popup;
        public void TestCoin(Action<bool, string> callback)
        {
            m_OnModelLoaded = callback;
            m_UIModel.modelLoadedCallback += OnModelLoaded;
            LoadCoinModel();
        }
        public void TestAvakin(Action<bool, string> callback)
        {
            m_OnModelLoaded = callback;
            m_UIModel.modelLoadedCallback += OnModelLoaded;
            LoadAvakinModel();
        }
        public void TestPetkin(Action<bool, string> callback)
        {
            m_OnModelLoaded = callback;
            m_UIModel.modelLoadedCallback += OnModelLoaded;
            LoadPetkinModel();
        }
        public void TestShopItem(Action<bool, string> callback)
        {
            m_OnModelLoaded = callback;
            m_UIModel.modelLoadedCallback += OnModelLoaded;
            LoadShopItemModel();
        }
        /// <summary>
        /// Fails when SizeZ is smaller than the world z distance to the model. A model at z 100 and
        /// a panel at 0 give 100, so SizeZ 80 fails. The popup must then not sit at a larger local
        /// z than this panel.
        /// </summary>
        public bool TestZDepth(out string msg)
        {
            msg = string.Empty;
            
            if (m_UIModel == null || m_UIModel.ModelGameObject == null)
            {
                msg = "No UI Model loaded";
                return false;
            }
            
            if (!HasMesh)
            {
                msg = "Failed to update size z";
                return false;
            }

            if (SizeZ < Mathf.Abs(m_UIModel.ModelGameObject.transform.position.z - transform.position.z))
            {
                msg = "Size Z is incorrect";
                return false;
            }
            
            SpawnPopup();
            if (m_Popup == null)
            {
                msg = "Failed to spawn popup";
                return false;
            }

            if (m_Popup.CachedTrans.localPosition.z > CachedTrans.localPosition.z)
            {
                msg = "Popup spawned at incorrect position";
                return false;
            }
            
            return true;
        }
        /// <summary>
        /// Success means only that ModelGameObject is set. The callback runs before the handler
        /// removes itself, and each call removes one subscription.
        /// </summary>
        void OnModelLoaded()
        {
            bool success = m_UIModel.ModelGameObject != null;
            string result = success ? "" : "Failed to load model";
            
            m_OnModelLoaded?.Invoke(success, result);
            m_UIModel.modelLoadedCallback -= OnModelLoaded;
        }
        /// <summary>
        /// base.Awake runs before the back button is wired.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_BackButton.AddPersistentListener(OnBack);

        }
        private void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
        }

        public void LoadCoinModel()
        {
            m_UIModel.LoadPreset(COIN_MODEL);
        }
        public void LoadAvakinModel()
        {
            m_UIModel.LoadAvakin(ConfigData.eConfigType.Preset, AVAKIN_MODEL);
        }
        public void LoadPetkinModel()
        {
            StartCoroutine(LoadPetkinModelCoroutine());
        }
        /// <summary>
        /// Waits on the shop future, then passes whatever Get returns to LoadPetkin; the outcome
        /// arrives through the load event and OnModelLoaded.
        /// </summary>
        IEnumerator LoadPetkinModelCoroutine()
        {
            Future<ShopItem> shopItemFuture = Services.Shop.GetItemAsync(PETKIN);
            yield return shopItemFuture;
            
            ShopItem petkin = shopItemFuture.Get();
            m_UIModel.LoadPetkin(petkin);
        }
        public void LoadShopItemModel()
        {
            StartCoroutine(LoadShopItemModelCoroutine());
        }
        /// <summary>
        /// Same flow as the pet coroutine, ending in LoadShopItem.
        /// </summary>
        IEnumerator LoadShopItemModelCoroutine()
        {
            Future<ShopItem> shopItemFuture = Services.Shop.GetItemAsync(SHOP_ITEM);
            yield return shopItemFuture;

            ShopItem shopItem = shopItemFuture.Get();
            m_UIModel.LoadShopItem(shopItem);
        }
        /// <summary>
        /// Dismissal clears m_Popup, so TestZDepth's null test shows whether the popup is still
        /// open; the popup is shown without a background.
        /// </summary>
        public void SpawnPopup()
        {
            PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, "Z Depth Test", 
                "The popup should completely cover the model", null, null);
            popup.OnDismissEvent = () =>
            {
                m_Popup = null;
            };
            popup.UseBackground = false;
            m_Popup = PopupController.Show(popup);
        }
    }
}
