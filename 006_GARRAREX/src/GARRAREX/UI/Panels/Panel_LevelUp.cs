/*
 * Shows a full-screen, two-page level-up celebration: the first page has the narrator, badge and
 * titles, and the second lists reward tiles. Setup fills the texts and textures, builds the reward
 * tiles and starts the spinning starburst. SetStaticData builds the same call from a
 * PanelLevelUpData, adds thumbnails from shop items passed earlier to SetItems, and then asks the
 * UI manager to show the panel. Showing the panel runs WaitToPageCR, which plays the timed intro
 * and swaps the pages. OnPress, bound to the back action, pops the panel and fires the close
 * callback only after the last intro tween completes.
 */
using DG.Tweening;
using GARRAREX.Fashion;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_LevelUp : Panel
    {
        [Header("Common")]
        [SerializeField]
        private RectTransform m_Starburst;

        [SerializeField]
        private GameObject m_PageOne;

        [SerializeField]
        private GameObject m_PageTwo;

        [SerializeField]
        private GameObject m_RewardsRoot;

        [Header("Specific")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtSubTitle;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtLevel;

        [SerializeField]
        private RawImage m_RawBackground;

        [SerializeField]
        private GARRAREXImage m_RawNarrator;

        [SerializeField]
        private RawImage m_RawBadge;

        [SerializeField]
        private RawImage m_LevelSurroundBadge;

        [Header("Reward Sprites")]
        [SerializeField]
        private List<Sprite> m_RewardSprites;

        public override bool IsFullScreen => true;

        /// <summary>
        /// Reward tile clones built by Setup; WaitToPageCR sets each to zero scale and appends a
        /// scale-up tween for it.
        /// </summary>
        private List<GameObject> m_Rewards;
        private RectTransform m_BadgeTrans;
        /// <summary>
        /// Set only by the completion callback of the intro's final subtitle fade, and until then
        /// OnPress ignores input; nothing sets it back to false.
        /// </summary>
        private bool m_Animated = false;
        /// <summary>
        /// Run after the panel is popped; SetStaticData passes null here, so a panel opened that
        /// way fires no callback.
        /// </summary>
        private Action m_onPanelClosed;

        private GARRAREXTextMeshProUGUI m_TxtPageOneTitle;
        private RectTransform m_RewardBackgroundTrans;
        private GameObject m_RawReward;
        private GARRAREXTextMeshProUGUI m_TxtPageTwoTitle;
        private GARRAREXTextMeshProUGUI m_TxtPageTwoSubTitle;
        /// <summary>
        /// Filled by SetItems, which must be called before SetStaticData for these thumbnails to be
        /// included in the rewards.
        /// </summary>
        private List<ShopItem> m_RegisteredItems;

        protected override void Awake()
        {
            base.Awake();

            m_Rewards = new List<GameObject>();
            // Children that are not serialized fields are found by hierarchy path; if a child is
            // renamed or moved, Find returns null and the GetComponent call throws during Awake.
            m_BadgeTrans = CachedTrans.Find("Badge").GetComponent<RectTransform>();
            m_RewardBackgroundTrans = CachedTrans.Find("Page2/Rewards/Background").GetComponent<RectTransform>();
            m_TxtPageOneTitle = CachedTrans.Find("Page1/TxtTitle").GetComponent<GARRAREXTextMeshProUGUI>();
            m_TxtPageTwoTitle = CachedTrans.Find("Page2/Rewards/TxtTitle").GetComponent<GARRAREXTextMeshProUGUI>();
            m_TxtPageTwoSubTitle = CachedTrans.Find("Page2/TxtSubTitle").GetComponent<GARRAREXTextMeshProUGUI>();
            m_RawReward = CachedTrans.Find("Page2/Rewards/Rewards/RawReward").gameObject;

            // Routes the device back action to OnPress for as long as this object is registered;
            // OnDestroy removes the registration.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnPress);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // During teardown the back handler may already be gone, so deregistration only happens
            // while it still exists.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            }

            DOTween.Kill(m_Starburst);
            // Kills the three intro sequences, which are tagged with SetTarget(this); the other
            // kills stop tweens whose target is the tweened transform itself.
            DOTween.Kill(this);
            DOTween.Kill(m_TxtTitle.transform);
            DOTween.Kill(m_TxtSubTitle.transform);
            DOTween.Kill(m_TxtPageOneTitle.transform);
        }

        /// <summary>
        /// One reward tile: either a texture, whose type is then Unknown, or a bonus type whose
        /// icon is looked up in m_RewardSprites by enum value. An m_Value above zero is shown as a
        /// count.
        /// </summary>
        public struct RewardItem
        {
            public Texture2D m_Texture;
            public FashionManager.eBonusType m_Type;
            public int m_Value;

            public RewardItem(FashionManager.eBonusType type, int value)
            {
                m_Texture = null;
                m_Type = type;
                m_Value = value;
            }

            public RewardItem(Texture2D texture, int value)
            {
                m_Texture = texture;
                m_Type = FashionManager.eBonusType.Unknown;
                m_Value = value;
            }
        }

        /// <summary>
        /// Fills both pages and builds one tile per usable reward into m_Rewards. Omitted optional
        /// arguments fall back to white text, no offset, the prefab font size and unit scale. Call
        /// this before the panel shows, because WaitToPageCR animates the tiles built here.
        /// </summary>
        public void Setup(string title, string subtitle, string pageOneTitle, string pageTwoTitle, string pageTwoSubTitle,
            int level, Texture2D background, Texture2D narrator, Texture2D badge, RewardItem[] rewards, Action onPanelClosed, 
            Color? titleTextColour = null, Color? pageTwoTitleTextColour = null, Vector2? levelPositionOffset = null, int levelTextSize = 0, 
            Texture2D surroundLvlImg = null, Vector2? surroundLvlPositionOffset = null, Vector3? surroundLvlImgScale = null, bool dropShadow = false, bool rewardsBorder = true)
        {
            m_TxtTitle.text = title;
            m_TxtTitle.color = titleTextColour ?? Color.white;
            m_TxtSubTitle.text = subtitle;
            m_TxtPageOneTitle.text = pageOneTitle;
            m_TxtPageTwoTitle.text = pageTwoTitle;
            m_TxtPageTwoTitle.color = pageTwoTitleTextColour ?? Color.white;
            m_TxtPageTwoSubTitle.text = pageTwoSubTitle;
            // High levels might cause overflow in the badge, cap this off at 99 rendered values
            m_TxtLevel.text = level > 99 ? "99+" : level.ToString();

            if (levelPositionOffset == null)
            {
                levelPositionOffset = Vector2.zero;
            }

            // The offset is added to the current anchored position, so it is relative to the
            // prefab layout, and a second Setup call would add it again.
            m_TxtLevel.rectTransform.anchoredPosition += new Vector2(levelPositionOffset.Value.x, levelPositionOffset.Value.y);

            // A size of zero or less keeps the font size set in the prefab.
            if (levelTextSize > 0)
            {
                m_TxtLevel.fontSize = levelTextSize;
            }
            
            // Relies on Unity's object truthiness, so a null or destroyed texture leaves the
            // surround badge exactly as laid out in the prefab.
            if (surroundLvlImg)
            {
                m_LevelSurroundBadge.texture = surroundLvlImg;
                if (surroundLvlPositionOffset == null)
                {
                    surroundLvlPositionOffset = Vector2.zero;
                }

                m_LevelSurroundBadge.rectTransform.anchoredPosition += new Vector2(surroundLvlPositionOffset.Value.x, surroundLvlPositionOffset.Value.y);
                
                Vector3 toSet;
                if (surroundLvlImgScale == null)
                {
                    toSet = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    toSet = surroundLvlImgScale.Value;
                }

                m_LevelSurroundBadge.transform.localScale = toSet;
            }
            
            m_RawBackground.texture = background;
            m_RawNarrator.SetTexture(narrator);

            if (badge != null)
            {
                m_RawBadge.texture = badge;
            }
            else
            {
                // Without a badge texture, the badge image is hidden instead of being shown blank.
                m_RawBadge.gameObject.SetActive(false);
            }

            if (rewards == null || rewards.Length == 0)
            {
                m_RawReward.gameObject.SetActive(false);
                m_RewardsRoot.SetActive(false);
            }
            else
            {
                // The template is activated before cloning so every copy starts active; it is
                // hidden again after the loop, leaving only the clones visible.
                m_RawReward.gameObject.SetActive(true);
                m_RewardsRoot.SetActive(true);

                GARRAREXImage rawItem = null;
                Image imageItem = null;
                GARRAREXTextMeshProUGUI txtValue = null;

                for (int i = 0; i < rewards.Length; i++)
                {
                    // Entries with neither a texture nor a known bonus type are skipped and get no
                    // tile.
                    if (rewards[i].m_Texture != null || rewards[i].m_Type != FashionManager.eBonusType.Unknown)
                    {
                        GameObject reward = Instantiate(m_RawReward, m_RawReward.transform.parent);
                        rawItem = reward.GetComponentOfChild<GARRAREXImage>("Graphics/RawItem");

                        if (rawItem != null)
                        {
                            // A texture reward shows the raw image, with its border switched on or
                            // off by rewardsBorder; otherwise the raw image is hidden.
                            if (rewards[i].m_Texture != null)
                            {
                                rawItem.SetTexture(rewards[i].m_Texture);
                                rawItem.gameObject.GetComponentOfChild<Image>("Border").enabled = rewardsBorder;
                            }
                            else
                            {
                                rawItem.gameObject.SetActive(false);
                            }
                        }

                        imageItem = reward.GetComponentOfChild<Image>("Graphics/ImageItem");

                        if (imageItem != null)
                        {
                            if (rewards[i].m_Type != FashionManager.eBonusType.Unknown)
                            {
                                // The enum's integer value indexes the sprite list, so the list
                                // order must line up with the eBonusType values.
                                imageItem.sprite = m_RewardSprites[(int)rewards[i].m_Type];
                            }
                            else
                            {
                                imageItem.gameObject.SetActive(false);
                            }
                        }

                        txtValue = reward.GetComponentOfChild<GARRAREXTextMeshProUGUI>("Graphics/TxtValue");
                        // A value of zero or less hides the count text; registered shop items are
                        // added with 0, so their tiles show no number.
                        if (rewards[i].m_Value > 0)
                        {
                            txtValue.text = rewards[i].m_Value.ToString();
                        }
                        else
                        {
                            txtValue.gameObject.SetActive(false);
                        }

                        // Stores RawItem's parent, the Graphics node, which is what WaitToPageCR
                        // scales in.
                        m_Rewards.Add(rawItem.transform.parent.gameObject);
                    }
                }

                m_RawReward.gameObject.SetActive(false);
            }

            // Spins the starburst one full turn every 2 seconds at constant speed; a loop count of
            // -1 repeats it until OnDestroy kills it.
            m_Starburst.DOLocalRotate(new Vector3(0f, 0f, -360f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

            m_onPanelClosed = onPanelClosed;
        }

        /// <summary>
        /// The shop items a net actor registered for this level-up; the ones whose thumbnail is
        /// loaded join the rewards when the panel's data is set.
        /// </summary>
        public void SetItems(global::Smartfox.Networking.Components.RegisterItemComponent registerItems)
        {
            m_RegisteredItems = registerItems != null ? registerItems.Items : null;
        }

        /// <summary>
        /// A net actor opens the panel with a PanelLevelUpData: it pushed the panel hidden, so the
        /// pages are set up from the data before the panel shows and its intro starts.
        /// </summary>
        public override void SetStaticData(object data)
        {
            base.SetStaticData(data);
            // Data of any other type leaves the panel unconfigured, and this method does not show
            // it.
            if (!(data is PanelLevelUpData levelUp))
            {
                return;
            }

            List<RewardItem> rewards = new List<RewardItem>();
            if (levelUp.m_Rewards != null)
            {
                rewards.AddRange(levelUp.m_Rewards);
            }
            if (m_RegisteredItems != null)
            {
                foreach (ShopItem item in m_RegisteredItems)
                {
                    if (item.IsThumbnailLoaded)
                    {
                        // Thumbnails that have not finished loading are left out.
                        rewards.Add(new RewardItem(item.Thumbnail, 0));
                    }
                }
            }

            Setup(levelUp.m_LeftTitleText, levelUp.m_SubTitleText, levelUp.m_BodyText, levelUp.m_PageTwoTitle, levelUp.m_PageTwoSubTitle,
                levelUp.m_LevelText, levelUp.m_BackgroundImg, levelUp.m_CharacterImg, levelUp.m_BadgeImage, rewards.ToArray(), null,
                levelUp.m_TitleColour, levelUp.m_PageTwoTitleColour, levelUp.m_LevelPosOffset, levelUp.m_LevelTextSize,
                levelUp.m_LevelSurroundImage, levelUp.m_LevelSurroundOffset, levelUp.m_LevelSurroundScale, levelUp.m_DropShadow, levelUp.m_RewardsBorder);
            // The panel was pushed hidden; showing it here leads to OnBeforeShow and the intro.
            Services.UIManager.SetPanelVisibility(this, null, eShowType.SHOW);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);
            StartCoroutine(WaitToPageCR());
        }

        /// <summary>
        /// Timeline from the start: after 0.25 s the narrator slides and fades in while the badge
        /// scales up; at 1.25 s the badge moves up and shrinks to 0.6 while page one's title fades;
        /// at 1.5 s the pages swap and the reward background and title tweens are appended; at 2.0
        /// s the reward pops are appended, and at 3.0 s the subtitle fade.
        /// </summary>
        private IEnumerator WaitToPageCR()
        {
            // Each element that animates in is first reset to its start state: the narrator
            // transparent and 500 units to the left, the badge and page-one texts at zero scale.
            m_PageOne.SetActive(true);
            m_PageTwo.SetActive(false);
            m_RawNarrator.color = new Color(1f, 1f, 1f, 0f);

            RectTransform narratorTrans = m_RawNarrator.GetComponent<RectTransform>();
            narratorTrans.anchoredPosition = new Vector3(-500f, 0f, 0f);
            m_BadgeTrans.localScale = Vector3.zero;
            m_TxtTitle.transform.localScale = Vector3.zero;
            m_TxtSubTitle.transform.localScale = Vector3.zero;
            m_TxtPageOneTitle.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.25f);

            Sequence sequenceOne = DOTween.Sequence();
            sequenceOne.Insert(0f, m_RawNarrator.DOFade(1f, 0.25f));
            sequenceOne.Insert(0f, narratorTrans.DOAnchorPosX(0f, 0.25f).SetEase(Ease.Linear));
            sequenceOne.Insert(0.2f, m_BadgeTrans.DOScale(1f, 0.5f));
            sequenceOne.SetTarget(this);

            m_BadgeTrans.Find("Particles").GetComponent<ParticleSystem>().Play();
            m_TxtTitle.transform.DOScale(1f, 0.25f);
            m_TxtSubTitle.transform.DOScale(1f, 0.25f);
            m_TxtPageOneTitle.transform.DOScale(1f, 0.25f);
            
            yield return new WaitForSeconds(1f);

            RectTransform badgeParentTrans = m_RawBadge.transform.parent.GetComponent<RectTransform>();
            Sequence sequenceTwo = DOTween.Sequence();
            sequenceTwo.Insert(0f, badgeParentTrans.DOLocalMove(new Vector3(0f, 180f, 0f), 0.25f));
            sequenceTwo.Insert(0f, badgeParentTrans.DOScale(0.6f, 0.25f));
            sequenceTwo.Insert(0.1f, m_TxtPageOneTitle.DOFade(0f, 0.15f));
            sequenceTwo.SetTarget(this);

            yield return new WaitForSeconds(0.25f);
            m_PageOne.SetActive(false);
            m_PageTwo.SetActive(true);

            // An x scale of 0 collapses the background horizontally so that scaling to one widens
            // it; the page-two texts keep their colour but start at alpha 0.
            m_RewardBackgroundTrans.localScale = new Vector3(0f, 1f, 1f);
            m_TxtPageTwoTitle.color = new Color(m_TxtPageTwoTitle.color.r, m_TxtPageTwoTitle.color.g, m_TxtPageTwoTitle.color.b, 0f);
            m_TxtPageTwoSubTitle.color = new Color(m_TxtPageTwoSubTitle.color.r, m_TxtPageTwoSubTitle.color.g, m_TxtPageTwoSubTitle.color.b, 0f);

            for (int i = 0; i < m_Rewards.Count; i++)
            {
                m_Rewards[i].transform.localScale = Vector3.zero;
            }

            Sequence sequenceThree = DOTween.Sequence();
            sequenceThree.Append(m_RewardBackgroundTrans.DOScale(Vector3.one, 0.25f)).SetEase(Ease.Linear);
            sequenceThree.SetTarget(this);
            sequenceThree.Append(m_TxtPageTwoTitle.DOFade(1f, 0.25f));

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < m_Rewards.Count; i++)
            {
                sequenceThree.Append(m_Rewards[i].transform.DOScale(1f, 0.25f));
            }

            yield return new WaitForSeconds(1f);
            // m_Animated becomes true only when this fade completes, and that is what allows
            // OnPress to close the panel.
            sequenceThree.Append(m_TxtPageTwoSubTitle.DOFade(1f, 0.25f).OnComplete(() => m_Animated = true));
        }

        public void OnPress()
        {
            // Presses before the intro has finished are ignored.
            if (m_Animated)
            {
                // The panel is popped before the callback is invoked.
                Services.UIManager.Pop(this);

                m_onPanelClosed?.Invoke();
            }
        }
    }
}
