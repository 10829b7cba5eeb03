/*
 * Turns a daily bonus reward into a list of claim entries and animates them into view. Initialise
 * stores the exit callback and the daily bonus button, then starts InitaliseAsync. InitaliseAsync
 * waits for GenerateList, which may wait on shop lookups, and then picks one of three animation
 * paths. m_ClaimList is shared state across these steps: AnimateOneItem removes its first entry,
 * so when a bundle is followed by AnimateList, only the remaining entries appear in the row. Exit
 * is held back until the continue button is shown, and an empty list calls the exit action at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Brivator;
using GARRAREX.Async;
using GARRAREX.DailyBonus;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_DailyBonusClaim : Panel_BaseMiniGame
    {
        /// <summary>
        /// Used by OffsetPostion to work out how many entries fit across the viewport.
        /// </summary>
        public const int PADDING = 50;
        public const int ITEM_WIDTH = 370;

        [SerializeField]
        private Prefab_ClaimItem m_PrefabClaim;

        [SerializeField]
        private RectTransform m_ViewportRect;

        [SerializeField]
        private HorizontalLayoutGroup m_LayoutGroup;

        [SerializeField]
        private GameObject m_ButtonContinue;

        [SerializeField]
        private Image m_ImgSparkle;

        [SerializeField]
        private Transform m_ParticleSpawn;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextOveride;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        [SerializeField]
        private Scrollbar m_Scrollbar;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_Title;

        /// <summary>
        /// Invoked by OnExitPressed, or directly when the reward produced no entries.
        /// </summary>
        private Action m_OnExitAction;
        /// <summary>
        /// Filled by GenerateList; AnimateOneItem takes its first entry off and AnimateList shows
        /// what remains.
        /// </summary>
        private List<sClaimData> m_ClaimList;
        /// <summary>
        /// Set by AnimateOneItem and read by GenerateTitleText.
        /// </summary>
        private sClaimData m_CurrentItem;
        /// <summary>
        /// May be null; it is hidden while the claim plays and shown again by OnExitPressed.
        /// </summary>
        private Button_DailyBonus m_Button;


        protected override void Awake()
        {
            base.Awake();

            // The key "BaseParticle" is what OnDestroy passes to Remove.
            ParticleManager.Spawn("BaseParticle", "DailyBonus/BackgroundStars", m_ParticleSpawn);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            ParticleManager.Remove("BaseParticle");

            // The back delegate is only registered when there was something to show, and the
            // service is checked for existence before deregistering.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(this.gameObject);
            }
        }

        public void Initialise(Button_DailyBonus button, DailyBonusReward reward, string title, Action onExitAction)
        {
            m_OnExitAction = onExitAction;
            m_Button = button;

            m_Title.text = title;
            // The caption stays hidden until GenerateTitleText fills it after an item animation.
            m_TextOveride.gameObject.SetActive(false);

            StartCoroutine(InitaliseAsync(button, reward, onExitAction));
        }


        private IEnumerator InitaliseAsync(Button_DailyBonus button, DailyBonusReward reward, Action onExitAction)
        {
            // With no button, every balance entry and bundle gets a null image URL.
            yield return GenerateList(reward, button != null ? button.Data.ImageURL : null);

            if (m_ClaimList != null && m_ClaimList.Count > 0)
            {
                // OnExitPressed ignores presses until this button is active again at the end of an
                // animation.
                m_ButtonContinue.SetActive(false);

                if (m_Button != null)
                {
                    m_Button.gameObject.SetActive(false);
                }

                // Fades the sparkle to 0.4 alpha over 2s, then back to 1 over 2s, repeating
                // forever (-1 loops).
                Sequence sparkleLoop = DOTween.Sequence();
                sparkleLoop.Append(m_ImgSparkle.DOFade(0.4f, 2f));
                sparkleLoop.Append(m_ImgSparkle.DOFade(1f, 2f));
                sparkleLoop.SetLoops(-1);
                sparkleLoop.Play();

                // Only the first entry is checked for a bundle. Because GenerateList adds balance
                // amounts first, the first entry is a shop item only when the reward carried no
                // positive balance. Examples: coins only gives one entry and the single path;
                // coins plus gems gives the list path.
                if (m_ClaimList[0].Item != null && m_ClaimList[0].Item.IsBundle)
                {
                    StartCoroutine(AnimateOneItem(true));
                }
                else
                {
                    if (m_ClaimList.Count == 1)
                    {
                        StartCoroutine(AnimateOneItem(false));
                    }
                    else
                    {
                        StartCoroutine(AnimateList());
                    }
                }

                // Routes the device back action to OnExitPressed, which still waits for the
                // continue button.
                Services.ApplicationBackHandler.RegisterBackDelegate(this.gameObject, OnExitPressed);
            }
            else
            {
                // With nothing to animate, the panel exits without registering a back delegate.
                m_OnExitAction.AttemptInvoke();
            }
        }

        /// <summary>
        /// The caption uses the shop item name when there is one. Otherwise it formats the amount
        /// by value type, and None gives an empty caption, which hides the text.
        /// </summary>
        void GenerateTitleText()
        {
            if (m_CurrentItem.Item != null)
            {
                m_TextOveride.text = m_CurrentItem.Item.Name;
            }
            else
            {
                switch (m_CurrentItem.ValueType)
                {
                    case sClaimData.valueType.Coins:
                        // The Coins and Gems suffixes are literal strings, while the token names
                        // come from Localisation.GetText.
                        m_TextOveride.text = ZString.Format("{0} Avacoins", Localisation.ConvertNumber(m_CurrentItem.Value));
                        break;

                    case sClaimData.valueType.Gems:
                        m_TextOveride.text = ZString.Format("{0} Gems", Localisation.ConvertNumber(m_CurrentItem.Value));
                        break;

                    case sClaimData.valueType.BuildMachineNormal:
                        m_TextOveride.text = ZString.Format("{0} {1}", Localisation.ConvertNumber(m_CurrentItem.Value), Localisation.GetText("BoostToken"));
                        break;

                    case sClaimData.valueType.BuildMachineSuper:
                        m_TextOveride.text = ZString.Format("{0} {1}", Localisation.ConvertNumber(m_CurrentItem.Value), Localisation.GetText("SuperBoostToken"));
                        break;

                    case sClaimData.valueType.None:
                        m_TextOveride.text = string.Empty;
                        break;
                }
            }

            if (!string.IsNullOrEmpty(m_TextOveride.text))
            {
                m_TextOveride.gameObject.SetActive(true);
                // The caption starts transparent at 5x scale and settles to opaque at 1x over
                // 0.25s; OutBack gives a slight overshoot.
                m_TextOveride.color = new Color(1, 1, 1, 0);
                m_TextOveride.DOFade(1f, 0.25f);

                m_TextOveride.transform.SetLocalScale(5f, 5f, 1f);
                m_TextOveride.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
            }
            else
            {
                m_TextOveride.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Entry order is coins, gems, normal tokens, super tokens, then shop items in ItemList
        /// order. Amounts of zero or less are skipped.
        /// </summary>
        IEnumerator GenerateList(DailyBonusReward data, string imageURL)
        {
            m_ClaimList = new List<sClaimData>();

            if (data.HasBalance)
            {
                if (data.Balance.Coins > 0)
                {
                    m_ClaimList.Add(new sClaimData(data.Balance.Coins, sClaimData.valueType.Coins, null, imageURL));
                }

                if (data.Balance.Gems > 0)
                {
                    m_ClaimList.Add(new sClaimData(data.Balance.Gems, sClaimData.valueType.Gems, null, imageURL));
                }

                if (data.Balance.BuildMachineNormal > 0)
                {
                    m_ClaimList.Add(new sClaimData(data.Balance.BuildMachineNormal, sClaimData.valueType.BuildMachineNormal, null, imageURL));
                }

                if (data.Balance.BuildMachineSuper > 0)
                {
                    m_ClaimList.Add(new sClaimData(data.Balance.BuildMachineSuper, sClaimData.valueType.BuildMachineSuper, null, imageURL));
                }
            }

            if (!data.HasItemList)
            {
                yield break;
            }

            for (int i = 0; i < data.ItemList.Count; i++)
            {
                // Empty ids are skipped. Each id is looked up in turn, waiting for its future
                // before the next request.
                if (!String.IsNullOrEmpty(data.ItemList[i]))
                {
                    Future<ShopItem> itemFuture = Services.Shop.GetItemAsync(data.ItemList[i]);
                    yield return itemFuture;

                    ShopItem item = itemFuture.Get();

                    if (item != null)
                    {
                        // Shop items carry no amount. Only bundles get the button's image URL;
                        // other items get an empty string.
                        m_ClaimList.Add(new sClaimData(0, sClaimData.valueType.None, item, item.IsBundle ? imageURL : string.Empty));
                    }
                    else
                    {
                        // An unknown id is logged and left out of the list.
                        LogService.LogError(ZString.Format("Unknown item : {0}", data.ItemList[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first entry and animates it toward the daily bonus button, matching its
        /// position and size. Afterwards a bundle scales away and hands over to AnimateList; a
        /// single item just reveals the continue button.
        /// </summary>
        IEnumerator AnimateOneItem(bool bundleItem)
        {
            m_CurrentItem = m_ClaimList[0];
            m_ClaimList.RemoveAt(0);

            Prefab_ClaimItem item = Instantiate(m_PrefabClaim, this.transform);
            item.gameObject.SetActive(true);
            item.name = bundleItem ? "bundle" : "single";
            item.Setup(m_CurrentItem, false);
            item.Show();

            // Set by the AnimatePosition completion callback, or at once when there is no button
            // to fly to.
            bool onFinished = false;

            if (m_Button != null)
            {
                RectTransform rectTransform = m_Button.transform.GetComponent<RectTransform>();

                if (rectTransform != null)
                {
                    item.AnimatePosition(m_Button.transform.position, rectTransform.sizeDelta, () =>
                    {
                        onFinished = true;
                    });

                    if (bundleItem)
                    {
                        Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusBundle);
                    }
                    else
                    {
                        Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusSingle);
                    }
                }
            }
            else
            {
                onFinished = true;
            }

            yield return new WaitUntil(() => { return onFinished; });
            GenerateTitleText();

            if (bundleItem)
            {
                // The bundle stays for 1.75s, then hides and grows to 5x over 0.5s before it is
                // destroyed and the rest of the list plays inside this coroutine.
                yield return new WaitForSeconds(1.75f);

                item.Hide();
                item.transform.DOScale(5f, 0.5f);

                yield return new WaitForSeconds(0.5f);

                GameObject.Destroy(item.gameObject);
                yield return AnimateList();
            }
            else
            {
                yield return new WaitForSeconds(0.5f);

                // Moved to the last sibling so it draws above the instantiated item.
                m_ButtonContinue.transform.SetAsLastSibling();
                m_ButtonContinue.SetActive(true);
            }
        }

        /// <summary>
        /// When OffsetPostion reports that every entry fits, the row is centred and scrolling is
        /// clamped. Otherwise the scrollbar is tweened toward the end as entries appear, and
        /// scrolling stays elastic.
        /// </summary>
        IEnumerator AnimateList()
        {
            ScrollRect.MovementType scrollType = ScrollRect.MovementType.Elastic;
            bool scrollAnimate = false;
            float totalViewable = 0;
            m_Scrollbar.value = 0;

            if (!OffsetPostion(out totalViewable))
            {
                scrollAnimate = true;
            }
            else
            {
                scrollType = ScrollRect.MovementType.Clamped;
                m_ButtonContinue.transform.SetAsLastSibling();
            }

            List<Prefab_ClaimItem> items = new List<Prefab_ClaimItem>(m_ClaimList.Count);

            for (int i = 0; i < m_ClaimList.Count; ++i)
            {
                // Every entry is instantiated before any is shown. The zero-padded names ("000",
                // "001") keep the hierarchy names in the same order as the list.
                Prefab_ClaimItem item = Instantiate(m_PrefabClaim, m_LayoutGroup.transform);
                item.gameObject.SetActive(true);
                item.name = i.ToString("D3");
                item.Setup(m_ClaimList[i], true);
                items.Add(item);
            }

            for (int i = 0; i < items.Count; ++i)
            {
                items[i].Show();
                items[i].AnimateBounce();

                Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusSlide);

                yield return new WaitForSeconds(0.2f);

                // Scrolling starts once the index reaches the number of whole entries that fit,
                // and it lasts as long as the remaining reveals. Example: a viewport 1200 wide
                // gives (1200-50)/370 = 3.11, floor 3. With 6 entries, the tween starts at i=3 and
                // runs for (6-3)*0.2 = 0.6s.
                if (scrollAnimate && i >= System.Math.Floor(totalViewable))
                {
                    scrollAnimate = false;
                    DOTween.To(
                        () => { return m_Scrollbar.value; },
                        x => { m_Scrollbar.value = x; },
                        1,
                        (items.Count - i) * 0.2f).SetEase(Ease.Linear);
                }
            }

            // Applied only after the reveal, so the row stays elastic while the tween drives the
            // scrollbar.
            m_ScrollRect.movementType = scrollType;

            yield return new WaitForSeconds(0.5f);

            m_ButtonContinue.SetActive(true);
        }

        /// <summary>
        /// Returns true and centres the row when the entry count is below the number of item widths
        /// that fit. Example: width 1250 gives fullSpace 1200 and 3.24 viewable. Two entries give
        /// offsetMin.x = (1200-740)/2 = 230; three give (1200-1110)/2 = 45. When the row does not
        /// fit, it returns false and the viewport is left unchanged.
        /// </summary>
        bool OffsetPostion(out float totalViewable)
        {
            float fullSpace = m_ViewportRect.rect.width - PADDING;
            totalViewable = System.Math.Abs(fullSpace / ITEM_WIDTH);

            if (m_ClaimList.Count < totalViewable)
            {
                float amount = fullSpace - m_ClaimList.Count * ITEM_WIDTH;

                amount /= 2f;

                m_ViewportRect.offsetMin = new Vector2(amount, 0f);
                m_ViewportRect.offsetMax = Vector2.zero;

                return true;
            }

            return false;
        }

        public void OnExitPressed()
        {
            // Presses before the continue button appears do nothing; activeInHierarchy also needs
            // the panel itself to be active.
            if (m_ButtonContinue.activeInHierarchy)
            {
                if (m_Button != null)
                {
                    m_Button.gameObject.SetActive(true);
                }

                m_OnExitAction.AttemptInvoke();
            }
        }

        /// <summary>
        /// A balance entry holds an amount and its type. A shop item entry holds the item with type
        /// None and a value of 0.
        /// </summary>
        public struct sClaimData
        {
            public int Value { get; private set; }
            public valueType ValueType { get; private set; }
            public ShopItem Item { get; private set; }
            public string ImageURL { get; private set; }

            public sClaimData(int value, valueType type, ShopItem item, string url)
            {
                Value = value;
                ValueType = type;
                Item = item;
                ImageURL = url;
            }

            public enum valueType
            {
                Coins,
                Gems,
                BuildMachineNormal,
                BuildMachineSuper,
                None,
            }
        }
    }
}
