/*
 * Drives one contest tile in the fashion contest overview. Setup fills in the tier art and label,
 * the entry fee or free badge, the entered state, and the prize text and icon, then calls
 * UpdateLock to show or hide the tier lock from the live FashionContest configuration. The prize
 * icon comes either from Resources or from a WebP download. Whichever texture is held is released
 * by DisposeImage, both before a new Setup loads another icon and when the object is destroyed.
 * Setup must run before UpdateLock or either press handler, since they all use the stored contest.
 */
using UnityEngine;
using UnityEngine.UI;

using GARRAREX.UI.Components;
using GARRAREX.Async;
using GARRAREX.Contests;
using GARRAREX.Utils.Extensions;
using Brivator;
using GARRAREX.ConfigurationClasses;

using TMPro;
using Cysharp.Text;

namespace GARRAREX.UI.Fashion
{
    /// <summary>
    /// Fashion Contest button on the Contest overview panel
    /// </summary>
    public class Button_FashionContest : MonoBehaviour
    {
        [SerializeField]
        private Image m_ImageTier = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextTier = null;

        [Header("Prize")]
        [SerializeField]
        private GameObject m_Prize = null;
        [SerializeField]
        private RawImage m_ImagePrize = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextPrize = null;

        [Header("Cost")]
        [SerializeField]
        private GARRAREXCost m_GARRAREXCost = null;
        [SerializeField]
        private GameObject m_Cost = null;
        [SerializeField]
        private GameObject m_Free = null;

        [Header("Entered")]
        [SerializeField]
        private GameObject m_EnteredGo = null;
        [SerializeField]
        private Image m_ImgEntered = null;
        [SerializeField]
        private Sprite[] m_EnteredSpriteList = null;
        [SerializeField]
        private Sprite[] m_TierSpriteList = null;

        [Header("Locked")]
        [SerializeField]
        private GameObject m_Lock = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtLockInfo = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtLockLevel = null;

        [Space]
        [SerializeField]
        private GameObject m_BtnView = null;

        private Texture2D m_LoadedIcon = null;

        private WebPImage m_WebpImage = null;

        public System.Action<Contest> OnPressed = null;
        public System.Action<Contest> OnViewPressed = null;

        private Contest m_Contest = null;

        private void OnDestroy()
        {
            DisposeImage();
        }

        /// <summary>
        /// Releases whichever prize texture is held and nulls the reference, so a second call does
        /// nothing; the prize image is hidden only in the WebP case.
        /// </summary>
        private void DisposeImage()
        {
            if (m_WebpImage != null)
            {
                m_WebpImage.DisposeTexture();
                m_WebpImage = null;
                m_ImagePrize.gameObject.SetActive(false);
            }

            if (m_LoadedIcon != null)
            {
                Resources.UnloadAsset(m_LoadedIcon);
                m_LoadedIcon = null;
            }
        }

        public void Setup(Contest contest)
        {
            m_Contest = contest;
            // The level's integer value minus one picks the sprite, so a level with value 1 uses
            // element 0; the tier and entered sprite arrays need one entry per level, in level
            // order.
            m_ImageTier.overrideSprite = m_TierSpriteList[((int)contest.ContestLevel) - 1];
            // The key is built from the level's name, so a level named Gold looks up Fashion_Gold.
            m_TextTier.text = Brivator.Localisation.GetText(ZString.Format("Fashion_{0}", contest.ContestLevel.ToString()));

            if (contest.EntryFee > 0)
            {
                m_Cost.SetActive(true);
                m_GARRAREXCost.Initialise(ShopItem.Types.eCostType.Coins, contest.EntryFee, false);
            }
            else
            {
                m_Cost.SetActive(false);
            }
            // A positive fee shows the coin cost, zero shows the free marker, and a negative fee
            // would show neither.
            m_Free.SetActive(contest.EntryFee == 0);

            if (Brivator.Localisation.IsRTLLanguage)
            {
                // In right-to-left languages the fee text child, when present, is moved to the end
                // of its parent's child order, so its place among its siblings flips.
                Transform txtCost = m_Cost.transform.Find("TxtFee");
                if (txtCost != null)
                {
                    txtCost.SetAsLastSibling();
                }
            }

            m_EnteredGo.SetActive(contest.HasEntryData);
            m_BtnView.SetActive(contest.HasEntryData);
            m_ImgEntered.overrideSprite = m_EnteredSpriteList[((int)contest.ContestLevel) - 1];

            // Any icon from an earlier Setup is released before the new one loads, so a reused
            // tile does not keep the old texture.
            DisposeImage();
            if (contest.Prize != null)
            {
                m_Prize.SetActive(true);
                m_TextPrize.text = contest.Prize.Description;
                m_ImagePrize.gameObject.SetActive(false);

                if (!string.IsNullOrEmpty(contest.Prize.Icon))
                {
                    if (contest.Prize.Icon.Contains("res://"))
                    {
                        string[] des = contest.Prize.Icon.Split(new string[] { "res://" }, System.StringSplitOptions.None);
                        m_LoadedIcon = (Resources.Load(des[1]) as Texture2D);
                        OnTextureLoaded(m_LoadedIcon);
                    }
                    else if (contest.Prize.Icon.Contains("http://") || contest.Prize.Icon.Contains("https://") || contest.Prize.Icon.Contains("cdn://"))
                    {
                        // The loader is kept in a field so DisposeImage can release its texture;
                        // on a failed load the image stays hidden.
                        m_WebpImage = new WebPImage(contest.Prize.Icon);
                        m_WebpImage.LoadImage(OnWebpLoaded);
                    }
                    else
                    {
                        LogService.LogError("Invalid format");
                    }
                }
                else
                {
                    LogService.LogError("Empty Path");
                }
            }
            else
            {
                m_Prize.SetActive(false);
            }

            UpdateLock();
        }

        /// <summary>
        /// Reads the tier lock for the stored contest's level from the FashionContest
        /// configuration; the overlay and required fashion level show only when an entry exists and
        /// reports locked.
        /// </summary>
        public void UpdateLock()
        {
            FashionContest liveContest;
            Services.Configuration.GetValue<FashionContest>("FashionContest", out liveContest);
            FashionTierLocking locking = null;
            if (liveContest.fashionData.TierLocks.TryGetValue(m_Contest.ContestLevel, out locking))
            {
                if (locking.IsLocked())
                {
                    m_Lock.SetActive(true);
                    // The <FLEVEL> placeholder in the localised text is replaced by the required
                    // fashion level.
                    m_TxtLockInfo.text = LocalisationKeys.FashionTierLockInfo.LocaliseWithReplacement("<FLEVEL>", locking.FashionLevel.ToString());
                    m_TxtLockLevel.text = locking.FashionLevel.ToString();
                }
                else
                {
                    m_Lock.SetActive(false);
                }
            }
            else
            {
                m_Lock.SetActive(false);
            }
        }

        private void OnWebpLoaded(bool success, WebPImage image)
        {
            if(success)
            {
                OnTextureLoaded(image.Texture);
            }
        }

        private void OnTextureLoaded(Texture2D texture)
        {
            m_ImagePrize.gameObject.SetActive(true);
            m_ImagePrize.texture = texture;
        }

        public void OnBtnPressed()
        {
            OnPressed.AttemptInvoke(m_Contest);
        }

        public void OnBtnView()
        {
            OnViewPressed.AttemptInvoke(m_Contest);
        }
    }
}
