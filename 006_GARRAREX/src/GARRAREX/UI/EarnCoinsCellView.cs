/*
 * Shows one earn-coins entry in a scroller: texts, optional entry and reward images loaded on
 * demand behind spinning loaders, a new tag, and grey styling when not interactable. Cells are
 * recycled, so Setup stores the bound data, and both the image callbacks and the data's
 * interactability callback compare it before touching the cell. TriggerAnimation slides the cell
 * in with a per-index delay, keeping the button disabled until the slide ends; OnPressed passes
 * the bound data to the callback given to Setup.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using TMPro;
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI
{
    public class EarnCoinsCellView : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private GameObject m_NewTag;
        [SerializeField] private Transform m_CachedTrans;

        [Header("Entry")]
        [SerializeField] private GARRAREXImage m_ImgEntry;
        [SerializeField] private RectTransform m_RTEntryLoading;

        [Header("Reward")]
        [SerializeField] private GameObject m_RewardParent;
        [SerializeField] private RectTransform m_RTRewardLoading;
        [SerializeField] private GARRAREXImage m_ImgReward;

        [Header("Text")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtBottomDescription;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRewardAmount;

        private const float TWEEN_DELAY_BETWEEN_CELLS = 0.05f;
        private const float TWEEN_DURATION = 0.6f;

        private EarnCoinsCellData m_Data;

        private System.Action<EarnCoinsCellData> OnPressedEvent;

        private bool m_Interactable = true;
        /// <summary>
        /// Acts only on a change while m_Button is assigned; without a button the stored value
        /// never changes. Tints texts and both images white or grey to match.
        /// </summary>
        private bool Interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable != value && m_Button != null)
                {
                    m_Interactable = value;

                    m_Button.interactable = m_Interactable;

                    Color uiColor = m_Interactable == true ? Color.white : Color.grey;

                    m_TxtTitle.color = uiColor;
                    m_TxtDescription.color = uiColor;
                    m_TxtBottomDescription.color = uiColor;
                    m_TxtRewardAmount.color = uiColor;
                    m_ImgEntry.color = uiColor;
                    m_ImgReward.color = uiColor;
                }
            }
        }

        /// <summary>
        /// The handler assigned to data compares m_Data with data because the old data may still
        /// call it after this cell is rebound to other data.
        /// </summary>
        public void Setup(EarnCoinsCellData data, float loadingTweenStartPoint, Action<EarnCoinsCellData> onPressed)
        {
            m_Data = data;
            OnPressedEvent = onPressed;

            m_TxtTitle.text = data.TitleText;
            m_TxtDescription.text = data.DescriptionText;
            m_TxtBottomDescription.text = data.BottomDescriptionText;
            m_TxtRewardAmount.text = data.RewardAmount;

            // The reward amount text is hidden when empty.
            m_TxtRewardAmount.gameObject.SetActive(!string.IsNullOrEmpty(data.RewardAmount));

            if (data.HasEntryImage == true)
            {
                SetImage(m_ImgEntry, m_RTEntryLoading, data.EntryImageTexture, data.LoadEntryImage, loadingTweenStartPoint);
            }
            else
            {
                m_ImgEntry.gameObject.SetActive(false);
                m_RTEntryLoading.gameObject.SetActive(false);
            }

            if (data.HasRewardImage == true)
            {
                m_RewardParent.SetActive(true);

                SetImage(m_ImgReward, m_RTRewardLoading, data.RewardImageTexture, data.LoadRewardImage, loadingTweenStartPoint);
            }
            else
            {
                m_RewardParent.SetActive(false);

                m_ImgReward.gameObject.SetActive(false);
                m_RTRewardLoading.gameObject.SetActive(false);
            }

            m_NewTag.SetActive(data.IsNew);

            Interactable = data.Interactable;
            data.OnInteractabilityChanged = () =>
            {
                if (m_Data == data)
                {
                    Interactable = data.Interactable;
                }
            };
        }

        /// <summary>
        /// Puts the cell two screen widths left, then eases local x to 0 over 0.6 s with OutBack
        /// after orderIndex * 0.05 s, so index 4 starts after 0.2 s. The button then returns to the
        /// stored interactability, not to true.
        /// </summary>
        public void TriggerAnimation(int orderIndex, System.Action OnAnimationComplete = null)
        {
            m_CachedTrans.localPosition = new Vector3(-Screen.width * 2, 0f, 0f);

            m_Button.interactable = false;

            m_CachedTrans.DOLocalMoveX(0f, TWEEN_DURATION).SetEase(Ease.OutBack).SetDelay(orderIndex * TWEEN_DELAY_BETWEEN_CELLS).OnComplete(() =>
            {
                m_Button.interactable = m_Interactable;

                OnAnimationComplete.AttemptInvoke();
            });
        }

        /// <summary>
        /// Without a texture, shows the loader, starts its spin only if nothing is tweening it,
        /// jumps it to loadingTweenStartPoint, and asks LoadImageDelegate for the texture. The
        /// callback drops results once the cell holds other data. On success it re-enters with the
        /// texture, showing the image and stopping the loader; on failure it hides both and kills
        /// the loader's tweens without completing them.
        /// </summary>
        private void SetImage(GARRAREXImage rawImage, RectTransform loadingRT, Texture2D texture, Action<Action<Texture2D, bool>> LoadImageDelegate, float loadingTweenStartPoint)
        {
            if (texture == null)
            {
                rawImage.gameObject.SetActive(false);
                loadingRT.gameObject.SetActive(true);

                //If the spinning tween hasnt already played, kick it off
                if (DOTween.IsTweening(loadingRT) == false)
                {
                    loadingRT.localRotation = Quaternion.identity;
                    loadingRT.DOSpin(2f).Goto(loadingTweenStartPoint);
                }

                EarnCoinsCellData requestData = m_Data;
                LoadImageDelegate?.Invoke((Texture2D _texture, bool _success) =>
                {
                    if (m_Data != requestData)
                    {
                        return;
                    }

                    if (_success == true)
                    {
                        SetImage(rawImage, loadingRT, _texture, LoadImageDelegate, loadingTweenStartPoint);
                    }
                    else
                    {
                        rawImage.gameObject.SetActive(false);
                        loadingRT.gameObject.SetActive(false);

                        loadingRT.DOKill(false);
                    }
                });
            }
            else
            {
                rawImage.gameObject.SetActive(true);
                rawImage.SetTexture(texture);

                loadingRT.gameObject.SetActive(false);
                loadingRT.DOKill(false);
            }
        }

        public void OnPressed()
        {
            OnPressedEvent.AttemptInvoke(m_Data);
        }
    }
}
