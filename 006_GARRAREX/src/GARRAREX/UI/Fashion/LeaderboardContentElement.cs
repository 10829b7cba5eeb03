/*
 * Scroller cell for one contest. Initialise stores the contest and two callbacks, sets the title
 * and tier colour, and loads the contest group's icon either from Resources or over the web. The
 * select button hands this cell back through one callback, and the leaderboard button hands the
 * contest through the other. ToggleHighlight marks the chosen cell, and the previous icon is
 * released before each new load and on destroy.
 */
using System;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

namespace GARRAREX.UI.Fashion
{
    public class LeaderboardContentElement : EnhancedScrollerCellView
    {
        private Action<LeaderboardContentElement> m_OnSelectAction;
        private Action<Contest> m_OnLeaderboardAction;
        private Contest m_Contest;

        [SerializeField] private GARRAREXButton m_GARRAREXButton;
        [SerializeField] private Image m_ImageBackground;
        [SerializeField] private RawImage m_ImageContest;
        [SerializeField] private GameObject m_RewardGo;
        [SerializeField] private GameObject m_BtnLeaderboard;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextTitle;
        [SerializeField] private Image m_Hightlight;
        [SerializeField] private GameObject m_LoadingGo;
        /// <summary>
        /// Indexed by ContestLevel minus one, so level 1 uses element 0 and the array needs an
        /// entry for the highest level.
        /// </summary>
        [SerializeField] private Color[] m_TierColor;

        private Texture2D m_LoadedIcon;
        private WebPImage m_WebpImage;

        public Contest SelectedContest { get { return m_Contest; } }

        public void Initialise(Contest contest, Action<LeaderboardContentElement> selectAction, Action<Contest> leaderboardAction)
        {
            m_Contest = contest;
            m_OnSelectAction = selectAction;
            m_OnLeaderboardAction = leaderboardAction;

            // A null contest keeps the new callbacks but leaves the title, colour, icon and reward
            // marker as they were.
            if (m_Contest == null)
                return;

            m_TextTitle.text = m_Contest.Title;
            m_ImageBackground.color = m_TierColor[(int)(m_Contest.ContestLevel - 1)];

            // Cells are reused by the scroller, so the previous icon is released before another is
            // loaded.
            DisposeImages();
            var iconPath = Services.FashionManager.GetContestGroup(contest.ContestGroup).ImageURL;
            if (!string.IsNullOrEmpty(iconPath))
            {
                if (iconPath.Contains("res://"))
                {
                    m_LoadingGo.SetActive(true);
                    string[] res = iconPath.Split(new string[] { "res://" }, StringSplitOptions.None);
                    // Resources.Load returns null when nothing is found at that path, and the cast
                    // gives null for an asset that is not a texture; OnTextureLoaded is called
                    // either way.
                    m_LoadedIcon = Resources.Load(res[1]) as Texture2D;
                    OnTextureLoaded(m_LoadedIcon);
                }
                else if (iconPath.Contains("http://")
                         || iconPath.Contains("https://")
                         || iconPath.Contains("cdn://"))
                {
                    m_LoadingGo.SetActive(true);
                    m_WebpImage = new WebPImage(iconPath, false);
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

            RefreshClaimReward();
        }

        public void OnButtonClicked()
        {
            m_OnSelectAction.AttemptInvoke(this);
        }

        public void OnBtnLeaderboardClicked()
        {
            m_OnLeaderboardAction.AttemptInvoke(m_Contest);
        }

        public void ToggleHighlight(bool enabled)
        {
            m_Hightlight.gameObject.SetActive(enabled);
            // A highlighted cell cannot be pressed again, and highlighting is the only state in
            // which the leaderboard button shows.
            m_GARRAREXButton.interactable = !enabled;
            m_BtnLeaderboard.SetActive(enabled);
        }

        public void RefreshClaimReward()
        {
            // The reward marker mirrors HasRewardWaiting and can be refreshed without calling
            // Initialise again.
            m_RewardGo.SetActive(m_Contest.HasRewardWaiting);
        }

        private void OnDestroy()
        {
            DisposeImages();
        }

        private void DisposeImages()
        {
            if (m_WebpImage != null)
            {
                m_WebpImage.DisposeTexture();
                m_WebpImage = null;
            }

            if (m_LoadedIcon != null)
            {
                // Assets from Resources.Load are released with Resources.UnloadAsset rather than
                // destroyed.
                Resources.UnloadAsset(m_LoadedIcon);
                m_LoadedIcon = null;
            }

            m_ImageContest.gameObject.SetActive(false);
        }

        private void OnWebpLoaded(bool success, WebPImage image)
        {
            if (success == true)
            {
                OnTextureLoaded(image.Texture);
            }
            else
            {
                // On failure, both the icon and the spinner are hidden.
                m_ImageContest.gameObject.SetActive(false);
                m_LoadingGo.SetActive(false);
            }
        }

        private void OnTextureLoaded(Texture2D texture)
        {
            m_LoadingGo.SetActive(false);
            m_ImageContest.gameObject.SetActive(true);
            m_ImageContest.texture = texture;
        }
    }
}
