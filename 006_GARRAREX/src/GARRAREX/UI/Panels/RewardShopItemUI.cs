/*
 * Plays the reward reveal for a shop claim. Initialise stores the reward and options, tints the
 * particles and sparkle, then starts one of three coroutines. A bundle is shown alone, shrunk away
 * and followed by a list of the remaining items; a single item is shown alone; any other reward is
 * laid out as a row of item cells revealed one by one, scrolling when they overflow. The paths
 * finish by invoking the finished callback. Reset destroys the spawned cells and undoes the
 * viewport offset so the object can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class RewardShopItemUI : MonoBehaviour
    {
        [SerializeField] private Prefab_ClaimItem      m_PrefabClaimSingleItem = null;
        [SerializeField] private Prefab_ClaimItem      m_PrefabClaimBundle     = null;
        [SerializeField] private RectTransform         m_ViewportRect          = null;
        [SerializeField] private HorizontalLayoutGroup m_LayoutGroup           = null;
        [SerializeField] private ScrollRect            m_ScrollRect            = null;
        [SerializeField] private Scrollbar             m_Scrollbar             = null;
        [SerializeField] private Image                 m_ImageSparkle          = null;
        [SerializeField] private ParticleSystem        m_Particles             = null;
        [SerializeField] private GameObject            m_ButtonContinue        = null;

        /// <summary>
        /// Padding and item width are in the viewport's layout units. OffsetPostion uses them to
        /// work out how many cells fit and how far to shift a short row to centre it.
        /// </summary>
        private const int m_Padding                 = 50;
        private const int m_ItemWidth               = 370;
        private const float m_EffectColourDuration  = 0.5f;
        private const float m_ItemScaleUpDuration   = 0.3f;
        private const float m_BundleItemExitScale   = 0.5f;
        private const float m_BundleItemExitDuration= 0.5f;

        /// <summary>
        /// The reward's Items list is changed in place: the bundle path removes its first entry
        /// before listing the rest.
        /// </summary>
        private ShopClaimData m_Reward               = null;
        private GameObject    m_ObjectToAnimateFrom  = null;
        private GARRAREXTextMeshProUGUI m_ItemNameText   = null;
        private Action        m_OnFinishedCallback   = null;
        /// <summary>
        /// Optional backgrounds keyed by item tag; GetCustomBackgroundForItem chooses one per item.
        /// </summary>
        private List<Panel_AwardItem.CustomSingleItemBackgroundData> m_CustomBackgroundData = null;

        /// <summary>
        /// IsBundle takes precedence. Otherwise exactly one item gets the single reveal, and any
        /// other count, zero included, goes to the list. The object is activated before
        /// StartCoroutine because Unity cannot start a coroutine on an inactive GameObject.
        /// </summary>
        public void Initialise(ShopClaimData reward, GARRAREXTextMeshProUGUI itemNameText, Action onFinishedCallback = null, GameObject objectToAnimateFrom = null, List<Panel_AwardItem.CustomSingleItemBackgroundData> customBackgroundData = null)
        {
            m_CustomBackgroundData  = customBackgroundData;

            gameObject.SetActive(true);

            m_Reward                = reward;
            m_ItemNameText          = itemNameText;
            m_ObjectToAnimateFrom   = objectToAnimateFrom;
            m_OnFinishedCallback    = onFinishedCallback;

            // Without RewardDataUI the particles and sparkle keep their current colour, and the
            // particle object is not activated here.
            if (reward.RewardDataUI != null)
            {
                var lMain           = m_Particles.main;
                lMain.startColor    = reward.RewardDataUI.EffectColour;
                m_Particles.gameObject.SetActive(true);
                m_ImageSparkle.color= reward.RewardDataUI.EffectColour;
            }

            if(m_Reward.IsBundle)
            {
                StartCoroutine(AnimateOneItem(true));
            }
            else
            {
                if(m_Reward.Items.Count == 1)
                    StartCoroutine(AnimateOneItem(false));
                else
                    StartCoroutine(AnimateList());
            }
        }

        /// <summary>
        /// Resets the scroll rect position, Deactives this object, kills all duplicate items and clears the reward shop item data
        /// </summary>
        public void Reset()
        {
            // Undoes OffsetPostion's shift so the next reward starts from an unshifted viewport.
            m_ViewportRect.offsetMin    = Vector2.zero;
            m_ViewportRect.offsetMax    = Vector2.zero;
            gameObject.SetActive(false);
            m_Particles.gameObject.SetActive(false);

            m_Reward                    = null;
            m_ObjectToAnimateFrom       = null;

            //kill any children
            var singleItem              = transform.Find("single");
            // Only the single-item reveal is left as a direct child; the bundle cell is destroyed
            // inside AnimateOneItem.
            if (singleItem != null)
                Destroy(singleItem.gameObject);
            if (m_LayoutGroup.transform.childCount > 0)
            {
                // Destroy is deferred until the end of the frame, so childCount stays fixed during
                // this loop and every list cell is removed.
                for (int i = 0; i < m_LayoutGroup.transform.childCount; ++i)
                {
                    Destroy(m_LayoutGroup.transform.GetChild(i).gameObject);
                }
            }
        }

        #region - Unity Update

        void Awake()
        {
            Brivator.Generic.VerifyObjects($"Not all objects are present within {name} ({typeof(RewardShopItemUI)})!", m_PrefabClaimSingleItem, m_PrefabClaimBundle, m_ViewportRect, m_LayoutGroup, m_ScrollRect, m_Scrollbar, m_ImageSparkle, m_Particles);
        }

        void OnDestroy()
        {
            // Kills tweens aimed at these objects, including the scrollbar tween in AnimateList,
            // which SetTarget ties to m_Scrollbar.
            m_ImageSparkle.DOKill();
            m_Scrollbar.DOKill();
            if (m_ItemNameText != null)
            {
                m_ItemNameText.DOKill();
                m_ItemNameText.transform.DOKill();
            }
        }

        #endregion

        #region - Helper Functions

        /// <summary>
        /// Returns true and centres the row when fewer items than fit are present. With a viewport
        /// width of 1000, widthWithPadding is 950 and totalViewable is about 2.57. Two items then
        /// give an offset of (950 − 740) / 2 = 105, moving the viewport's left edge right by 105.
        /// Three items return false and leave the offsets unchanged.
        /// </summary>
        private bool OffsetPostion(out float totalViewable)
        {
            var widthWithPadding    = m_ViewportRect.rect.width - m_Padding;
            totalViewable           = Math.Abs(widthWithPadding/m_ItemWidth);
            if (m_Reward.Items.Count < totalViewable)
            {
                var offset          = widthWithPadding - m_Reward.Items.Count * m_ItemWidth;
                offset              /= 2;

                m_ViewportRect.offsetMin    = new Vector2(offset, 0);
                m_ViewportRect.offsetMax    = Vector2.zero;

                return true;
            }

            return false;
        }

        #endregion Helper Functions

        #region - Routines

        /// <summary>
        /// Reveals one item. It fades the sparkle from transparent to opaque, spawns the bundle or
        /// single cell under this transform, then either moves it in from m_ObjectToAnimateFrom's
        /// position and size or scales it up from zero, and waits for that to finish. The wait
        /// flags are set in tween completion callbacks.
        /// </summary>
        private IEnumerator AnimateOneItem(bool isBundle)
        {
            bool finishedEffectAnimation    = false;
            Color col                       = m_ImageSparkle.color;
            col.a                   = 1f;
            Color clear                     = m_ImageSparkle.color;
            clear.a                 = 0f;
            m_ImageSparkle.color    = clear ;
            m_ImageSparkle.DOColor(col, m_EffectColourDuration).OnComplete(() =>
            {
                finishedEffectAnimation = true;
            });

            //wait for the particles/colour to play for half a second
            yield return new WaitUntil(() =>
            {
                return finishedEffectAnimation;
            });

            //instantiate the bundle or single item prefab and animate it in
            ShopItem currentItem            = m_Reward.GetFirstItem();
            var item                        = Instantiate(isBundle ? m_PrefabClaimBundle : m_PrefabClaimSingleItem, this.transform );
            item.gameObject.SetActive(true);
            // The name "single" is what Reset looks up to destroy this cell.
            item.name                       = isBundle ? "bundle" : "single";
            item.Setup(currentItem, false, null, customBackgroundData: GetCustomBackgroundForItem(currentItem));
            item.Show();
            SetAndAnimateItemText(currentItem);

            bool onFinished                 = false;

            if (m_ObjectToAnimateFrom != null)
            {
                var size                    = m_ObjectToAnimateFrom.transform.GetComponent<RectTransform>();
                if(size != null)
                    item.AnimatePosition(m_ObjectToAnimateFrom.transform.position, size.sizeDelta, () =>
                    {
                        onFinished          = true;
                    });
            }
            else
            {
                item.transform.localScale   = Vector3.zero;
                item.transform.DOScale(Vector3.one, m_ItemScaleUpDuration).OnComplete(() =>
                {
                    onFinished              = true;
                });
            }

            if (isBundle)
            {
                Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusBundle);
            }
            else
            {
                Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusSingle);
            }

            yield return new WaitUntil(() =>
            {
                return onFinished;
            });

            //if this object is a bundle, disappear it and then call show list
            if(isBundle)
            {

                // A bundle stays on screen for 1.75 seconds, then hides and shrinks to half size.
                // The next wait matches the shrink duration, so the cell is destroyed only after
                // the shrink ends.
                yield return new WaitForSeconds(1.75f);
                item.Hide();
                item.transform
                    .DOScale(m_BundleItemExitScale, m_BundleItemExitDuration);
                     
                yield return new WaitForSeconds(m_BundleItemExitDuration);
                Destroy(item.gameObject);

                // Removes the first entry before AnimateList reveals the remaining items. Yielding
                // the enumerator runs the whole list reveal inside this coroutine.
                m_Reward.Items.RemoveAt(0);
                yield return AnimateList();
            }
            else
            {
                // Moving the continue button to the last sibling draws it above the spawned cell.
                m_ButtonContinue.transform.SetAsLastSibling();
                m_OnFinishedCallback.AttemptInvoke();
            }
        }

        /// <summary>
        /// Spawns one cell per item, then shows them every 0.2 seconds with a bounce and a sound. A
        /// row that fits is centred and clamped, and the continue button is raised at once. A
        /// longer row stays elastic and its scrollbar is tweened to the end during the reveal.
        /// </summary>
        private IEnumerator AnimateList()
        {
            var scrollType      = ScrollRect.MovementType.Elastic;
            var scrollAnimate   = false;
            var totalViewable   = 0f;
            m_Scrollbar.value   = 0;
            if (!OffsetPostion(out totalViewable))
            {
                scrollAnimate = true;
            }
            else
            {
                scrollType      = ScrollRect.MovementType.Clamped;
                m_ButtonContinue.transform.SetAsLastSibling();
            }

            var instantiatedItems   = new List<Prefab_ClaimItem>(m_Reward.Items.Count);
            for (var i = 0; i < m_Reward.Items.Count; ++i)
            {
                var reward = Instantiate(m_PrefabClaimSingleItem, m_LayoutGroup.transform);
                reward.gameObject.SetActive(true);
                // Cells are named by index with three digits (000, 001, …), and the delay passed
                // to Setup grows by 0.05 seconds per index.
                reward.name = i.ToString("D3");

                var time= 0.05f * i;
                reward.Setup(m_Reward.Items[i], true, null, time, GetCustomBackgroundForItem(m_Reward.Items[i]));
                instantiatedItems.Add(reward);
            }

            for (var i = 0; i < instantiatedItems.Count; ++i)
            {
                instantiatedItems[i].Show();
                instantiatedItems[i].AnimateBounce();
                Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusSlide);
                yield return new WaitForSeconds(0.2f);

                //if scrollbar is active
                if(scrollAnimate && i >= Math.Floor(totalViewable))
                {
                    // Once the reveal reaches the first cell past the visible count, the scrollbar
                    // tweens to the end over (count − i) × 0.2 seconds, the time left for the
                    // remaining reveals. For example, 6 cells with totalViewable 2.57 start the
                    // tween at i = 2 with 0.8 seconds. It starts only once.
                    scrollAnimate = false;
                    DOTween.To(() => m_Scrollbar.value, (float x) => m_Scrollbar.value = x,  1, (instantiatedItems.Count-i)*0.2f).SetEase(Ease.Linear).SetTarget(m_Scrollbar);
                }
            }

            // Movement type is set only after every cell is revealed: Clamped when the row fit and
            // was centred, Elastic when it overflows.
            m_ScrollRect.movementType   = scrollType;
            m_OnFinishedCallback.AttemptInvoke();
        }

        /// <summary>
        /// Shows the item's name by fading it in from transparent white while it shrinks from 5x to
        /// normal size over 0.25 seconds. A null item or an empty name hides the label instead, and
        /// nothing happens without a name label.
        /// </summary>
        private void SetAndAnimateItemText(ShopItem currentItem)
        {
            if (m_ItemNameText == null)
                return;
            
            if (currentItem != null)
            {
                m_ItemNameText.text = currentItem.Name;
            }
            else
            {
                m_ItemNameText.text = string.Empty;
            }
            //fade it in
            if (!string.IsNullOrEmpty(m_ItemNameText.text))
            {
                m_ItemNameText.gameObject.SetActive(true);
                m_ItemNameText.color = new Color(1f, 1f, 1f, 0f);
                m_ItemNameText.DOFade(1f, 0.25f);
                m_ItemNameText.transform.SetLocalScale(5f, 5f, 1f);
                m_ItemNameText.transform.DOScale(1f, 0.25f);
            }
            else
            {
                m_ItemNameText.gameObject.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// Returns the first entry whose non-empty ItemTag the item carries, so list order decides
        /// between several matches. Null entries are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        private Panel_AwardItem.CustomSingleItemBackgroundData GetCustomBackgroundForItem(ShopItem item)
        {
            if (item == null || m_CustomBackgroundData == null || m_CustomBackgroundData.Count == 0)
                return null;

            for (int i = 0; i < m_CustomBackgroundData.Count; i++)
            {
                if (m_CustomBackgroundData[i] != null &&
                    !string.IsNullOrEmpty(m_CustomBackgroundData[i].ItemTag) &&
                    item.ContainsTag(m_CustomBackgroundData[i].ItemTag))
                {
                    return m_CustomBackgroundData[i];
                }
            }

            return null;
        }
    }
}
