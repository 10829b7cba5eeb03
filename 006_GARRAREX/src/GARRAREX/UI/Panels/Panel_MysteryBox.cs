/*
 * Runs the mystery-box screen. It slides in up to two option views, and after PushReward it keeps
 * spinning the box until a delay has passed, then spins it fast, opens the lid and hands the
 * reward to a reward view. Tweens are built on first use with auto-kill turned off and restarted
 * on later runs. The reward view's dismiss event calls ShowMBoxAnim again, so the open sequence
 * can repeat for each new reward. The shown balance is lowered by the cost as soon as the reward
 * is pushed, and FinaliseBalance brings it back in line with the currency component's own value.
 */
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.MysteryBox;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_MysteryBox : Panel
    {
        /// <summary>
        /// Its MysteryBoxData is passed with each reward to the reward view's Setup.
        /// </summary>
        [SerializeField] private MysteryBoxTheme m_MysteryBoxTheme;

        /// <summary>
        /// The body is scaled and spun about Y, while the top is turned on its local X to open the
        /// lid and is reset to identity afterwards.
        /// </summary>
        [SerializeField] private Transform m_TranBoxBody;
        [SerializeField] private Transform m_TranBoxTop;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GARRAREXCurrency m_CurrencyBalance;

        [Header("Description")]
        [SerializeField] private GameObject m_GoDescription;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;

        [Header("Option")]
        [SerializeField] private Transform m_OptionViewHolder;
        [SerializeField] private MysteryBoxOptionView m_OptionViewPrefab;

        [Header("Reward")]
        [SerializeField] private Transform m_RewardViewHolder;
        [SerializeField] private MysteryBoxRewardView m_RewardViewPrefab;

        [Header("Buttons")]
        [SerializeField] private GARRAREXButton m_BtnBack;
        [SerializeField] private GARRAREXButton m_BtnInfo;
        [SerializeField] private GameObject m_ObjBtnInfoNew;

        // Misc
        private MysteryBoxOptionData m_OptionDataLeft = null;
        /// <summary>
        /// Which of the two data fields is non-null decides which option views appear and how far
        /// each slides.
        /// </summary>
        private MysteryBoxOptionData m_OptionDataRight = null;

        /// <summary>
        /// Created from the prefab on first use and reused by later pushes.
        /// </summary>
        private MysteryBoxOptionView m_OptionViewLeft = null;
        private MysteryBoxOptionView m_OptionViewRight = null;

        private MysteryBoxRewardView m_RewardView = null;

        // Tweeners
        private Tween m_TweenMBoxScaleUp = null;
        /// <summary>
        /// Kept so the same tween can be restarted instead of rebuilt; auto-kill is disabled on
        /// each one.
        /// </summary>
        private Tween m_TweenMBoxRotateLoop = null;
        private Tween m_TweenMBoxRapidRotate = null;
        private Tween m_TweenMBoxOpenCover = null;
        /// <summary>
        /// Captured in Awake; both spin tweens target this plus -360 on Y, so every spin ends where
        /// it began.
        /// </summary>
        private Vector3 m_MboxOriginalRotation = Vector3.zero;

        private const string LOCALISATION_KEY_TITLE = "MysteryBoxTitle";
        private const string LOCALISATION_KEY_DESCRIPTION = "MysteryBoxText1";

        public Action OnPopupDismissEvent; 
        public Action OnBackPressedEvent;
        public Action OnInfoPressedEvent;

        public MysteryBoxTheme MysteryBoxTheme => m_MysteryBoxTheme;
        public override bool IsFullScreen => true;
        public override ePanelLocation PanelLocation => ePanelLocation.All;

        /// <summary>
        /// Non-null only between PushReward and the lid opening, which lets the spin loop know a
        /// reward is waiting.
        /// </summary>
        private MysteryBoxRewardData m_RewardData = null;
        /// <summary>
        /// An absolute time on the realtimeSinceStartup clock, so game time scale does not delay or
        /// hasten it.
        /// </summary>
        private float m_DelayOpenTime = 0.0f;
        /// <summary>
        /// SizeZ as recorded by SetInitialSizeZ, written back into m_SizeZ each time the scale-up
        /// tween completes.
        /// </summary>
        private float m_BoxSizeZ = 0.0f;
        private int price;
        
        protected override void Awake()
        {
            base.Awake();

            m_TxtTitle.text = Localisation.GetText(LOCALISATION_KEY_TITLE);
            m_TxtDescription.text = Localisation.GetText(LOCALISATION_KEY_DESCRIPTION);
            // Read before any tween runs so the base angle is not caught mid-spin.
            m_MboxOriginalRotation = m_TranBoxBody.eulerAngles;
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // With auto-kill off these tweens are never freed by DOTween on completion, so they
            // are killed here.
            DOTween.Kill(m_TweenMBoxScaleUp);
            DOTween.Kill(m_TweenMBoxRotateLoop);
            DOTween.Kill(m_TweenMBoxRapidRotate);
            DOTween.Kill(m_TweenMBoxOpenCover);

            // Also stops the untracked shrink tween started in OnMBoxOpenCoverFinished.
            m_TranBoxBody.DOKill();

            m_TxtTitle.rectTransform.DOKill();
        }

        /// <summary>
        /// Refreshes and locks the base panel size, then records the result so later animations can
        /// restore it.
        /// </summary>
        public void SetInitialSizeZ()
        {
            RefreshSizeZ();
            LockSizeZ();
            m_BoxSizeZ = SizeZ;
        }

        /// <summary>
        /// With both options the left slides from -325 and the right from 325. With only one, its
        /// offset is 0. Each view ends at the x of its CenterLeft or CenterRight side position.
        /// </summary>
        public void PushMysteryBoxOptions(MysteryBoxOptionData dataLeft, MysteryBoxOptionData dataRight)
        {
            m_OptionDataLeft = dataLeft;
            m_OptionDataRight = dataRight;

            if (m_OptionDataLeft != null)
            {
                if (m_OptionViewLeft == null)
                {
                    m_OptionViewLeft = Instantiate(m_OptionViewPrefab, m_OptionViewHolder);
                }
                m_OptionViewLeft.Setup(m_OptionDataLeft);

                float offset = (m_OptionDataRight != null) ? -325 : 0;
                m_OptionViewLeft.TweenIn(offset, GetPositionFromSide(eSide.CenterLeft).x);
            }

            if (m_OptionDataRight != null)
            {
                if (m_OptionViewRight == null)
                {
                    m_OptionViewRight = Instantiate(m_OptionViewPrefab, m_OptionViewHolder);
                }
                m_OptionViewRight.Setup(m_OptionDataRight);

                float offset = (m_OptionDataLeft != null) ? 325 : 0;
                m_OptionViewRight.TweenIn(offset, GetPositionFromSide(eSide.CenterRight).x);
            }
        }

        /// <summary>
        /// Example: waitTime 2 at realtime 10 allows opening at 12. The loop only checks at the end
        /// of each 0.85 s spin, so opening starts when the first spin that ends after 12 finishes.
        /// </summary>
        public void PushReward(MysteryBoxRewardData data, float waitTime, bool isCoinCost, int cost)
        {
            TweenOutOptions();
            
            m_RewardData = data;
            m_DelayOpenTime = Time.realtimeSinceStartup + waitTime;
            
            // A cost of 0 leaves the display unchanged. Otherwise the shown amount is the user's
            // coins or gems minus the cost, for example 500 coins with cost 150 shows 350.
            if (cost != 0)
            {
                if (isCoinCost)
                {
                    m_CurrencyBalance.SetBalance("coins",Services.User.Currency.Coins - cost);
                }
                else
                {
                    m_CurrencyBalance.SetBalance("gems", Services.User.Currency.Gems - cost);
                }
            }
        }
        
        public void FinaliseBalance()
        {
            m_CurrencyBalance.UpdateBalance();
        }
        
        public void TweenTitle()
        {
            // From() animates both texts up from zero to their current scale over 0.4 s.
            m_TxtTitle.rectTransform.DOScale(Vector3.zero, 0.4f).From();
            m_TxtDescription.rectTransform.DOScale(Vector3.zero, 0.4f).From();
        }

        private void TweenOutOptions()
        {
            if (m_OptionViewLeft != null)
            {
                // The buttons are locked before sliding out so no second option can be picked
                // during the exit.
                m_OptionViewLeft.SetLockButton(true);
                m_OptionViewLeft.TweenOut();
            }

            if (m_OptionViewRight != null)
            {
                m_OptionViewRight.SetLockButton(true);
                m_OptionViewRight.TweenOut();
            }
        }

        public void ShowMBoxAnim()
        {
            // The first call builds the tweens; later calls restart the cached ones.
            if (m_TweenMBoxScaleUp == null)
            {
                // Grows from 0.6 to the body's scale over 0.3 s, then restores the recorded SizeZ.
                m_TweenMBoxScaleUp = m_TranBoxBody.DOScale(0.6f, 0.3f).From().SetEase(Ease.Linear).OnComplete(() =>
                {
                    m_SizeZ = m_BoxSizeZ;
                }).SetAutoKill(false);
            }
            else
            {
                m_TweenMBoxScaleUp.Restart(true);
            }

            if (m_TweenMBoxRotateLoop == null)
            {
                // One full linear turn in 0.85 s that ends by calling MBoxRotateLoop.
                m_TweenMBoxRotateLoop = m_TranBoxBody.DORotate(m_MboxOriginalRotation + new Vector3(0, -360, 0), 0.85f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(MBoxRotateLoop).SetAutoKill(false);
            }
            else
            {
                m_TweenMBoxRotateLoop.Restart(true);
            }
        }
        
        /// <summary>
        /// Runs after each slow spin and either moves on to opening or restarts the same spin for
        /// another turn.
        /// </summary>
        private void MBoxRotateLoop()
        {
            if (CanOpenReward())
            {
                MBoxRapidRotation();
            }
            else
            {
                m_TweenMBoxRotateLoop.Restart(true);
            }
        }

        private bool CanOpenReward()
        {
            // Without a pushed reward the box keeps spinning however long it waits.
            if (m_RewardData == null)
            {
                return false;
            }

            return Time.realtimeSinceStartup >= m_DelayOpenTime;
        }
        
        private void MBoxRapidRotation()
        {
            if (m_TweenMBoxRapidRotate == null)
            {
                // A shorter 0.5 s turn that eases out, leading straight into opening the lid.
                m_TweenMBoxRapidRotate = m_TranBoxBody.DORotate(m_MboxOriginalRotation + new Vector3(0, -360, 0), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutSine).OnComplete(MBoxOpenCover).SetAutoKill(false);
            }
            else
            {
                m_TweenMBoxRapidRotate.Restart(true);
            }
        }
        
        private void MBoxOpenCover()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.BoxOpen);
            if (m_TweenMBoxOpenCover == null)
            {
                // The lid swings to -160 on local X in 0.35 s and speeds up toward the end.
                m_TweenMBoxOpenCover = m_TranBoxTop.DOLocalRotate(new Vector3(-160, 0, 0), 0.35f, RotateMode.FastBeyond360).SetEase(Ease.InCubic).OnComplete(OnMBoxOpenCoverFinished).SetAutoKill(false);
            }
            else
            {
                m_TweenMBoxOpenCover.Restart(true);
            }
        }

        private void OnMBoxOpenCoverFinished()
        {
            // Shrinks the body to 0.6 and puts the lid back once the shrink ends, ready for the
            // next round.
            m_TranBoxBody.DOScale(0.6f, 0.3f).OnComplete(() => { m_TranBoxTop.localRotation = Quaternion.identity; });
            
            if (m_RewardView == null)
            {
                m_RewardView = Instantiate(m_RewardViewPrefab, m_RewardViewHolder);
            }
            
            // The handlers are assigned rather than added, so repeated rewards do not stack
            // callbacks. Before showing, the size lock is lifted, the size recomputed and panels
            // repositioned, then the lock is set again.
            m_RewardView.OnPrepareShowEvent = () =>
            {
                LockSizeZ(false);
                RefreshSizeZ();
                Services.UIManager.RepositionPanels(this);
                LockSizeZ();
            };
            m_RewardView.OnDismissEvent = ShowMBoxAnim;
            m_RewardView.Setup(m_RewardData, MysteryBoxTheme.MysteryBoxData);

            // Clearing the reward means the next ShowMBoxAnim loops idly until another PushReward.
            m_RewardData = null;
        }

        /// <summary>
        /// The left view is checked first, so if both views share an id only the left one changes,
        /// and an id matching neither does nothing. SetOptionViewLoading and SetOptionViewText
        /// follow the same rule.
        /// </summary>
        public void SetOptionViewLocked(string id, bool locked)
        {
            if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
            {
                m_OptionViewLeft.SetLockButton(locked);
            }
            else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
            {
                m_OptionViewRight.SetLockButton(locked);
            }
        }

        public void SetOptionViewLoading(string id, bool loading)
        {
            if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
            {
                m_OptionViewLeft.SetLoading(loading);
            }
            else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
            {
                m_OptionViewRight.SetLoading(loading);
            }
        }

        public void SetOptionViewText(string id, string text)
        {
            if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
            {
                m_OptionViewLeft.SetButtonText(text);
            }
            else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
            {
                m_OptionViewRight.SetButtonText(text);
            }
        }

        public void LockBackButton(bool lockButton)
        {
            m_BtnBack.interactable = !lockButton;
        }

        public void ShowInfoButton(bool show)
        {
            m_BtnInfo.gameObject.SetActive(show);
        }

        public void ShowNewOnInfoButton(bool show)
        {
            m_ObjBtnInfoNew.SetActive(show);
        }
        
        /// <summary>
        /// The flag goes straight to SetActive, so true makes the description visible and false
        /// hides it.
        /// </summary>
        public void HideDescription(bool show)
        {
            m_GoDescription.SetActive(show);
        }

        #region OnButtonClick 

        public void OnBackPressed()
        {
            OnBackPressedEvent.AttemptInvoke();
        }

        public void OnInfoPressed()
        {
            OnInfoPressedEvent.AttemptInvoke();
        }

        #endregion
    }
}
