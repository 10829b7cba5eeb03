/*
 * Runs a pick-a-gift-box bonus screen. Boxes pop in with sparkle particles. When the player taps
 * one, the reward passed to SetBonus is revealed in that slot and randomly rolled rewards fill the
 * other slots. SetBonus must run before any box is clicked, because it creates the reward list
 * that AnimateBonusBox inserts into and reads. After the reveal the continue button appears, and
 * its click is forwarded through OnContinueAction. Particles spawned here get fixed name keys, so
 * OnBeforeDestroy can remove each one by the same key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.Fashion;
using GARRAREX.UI.Components;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_FashionBonus : Panel
    {
        [SerializeField]
        private GameObject m_TextDescription = default;

        /// <summary>
        /// The index passed to OnButtonBonusClicked picks a box here and a prize slot in
        /// m_PrizeList, so both arrays must share slot order.
        /// </summary>
        [SerializeField]
        private GARRAREXButton[] m_GiftBoxList = default;

        [Header("Prize Info")]
        [SerializeField]
        private GameObject[] m_PrizeList = default;

        [Header("Button")]
        [SerializeField]
        private GameObject m_ButtonContinue = default;

        /// <summary>
        /// Indexed by the integer value of eBonusType, so the sprite order must follow the enum's
        /// numeric order.
        /// </summary>
        [Header("Prize Sprite List")]
        [SerializeField]
        private Sprite[] m_SpriteList = default;

        /// <summary>
        /// Tells callers whether the reveal has finished, since AnimateBonusBox activates the
        /// continue button only at its end.
        /// </summary>
        public bool ContinueActive => m_ButtonContinue.activeInHierarchy;

        public Action OnContinueAction;

        private List<RewardBonus> m_BonusList;

        /// <summary>
        /// Holds the caller's reward from SetBonus until a box is tapped, when it is inserted into
        /// the tapped slot.
        /// </summary>
        private RewardBonus m_UserReward;

        protected override void OnBeforeShow(bool showAnimation)
        {
            RefreshSizeZ();
            LockSizeZ(true);
            
            for (int i = 0; i < m_GiftBoxList.Length; i++)
            {
                m_GiftBoxList[i].transform.localScale = Vector3.zero;
                m_GiftBoxList[i].gameObject.SetActive(true);
                // Each box grows from zero to full size over half a second with an overshoot ease.
                m_GiftBoxList[i].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                // The particle key carries the box index, e.g. "giftBox_0", so OnBeforeDestroy can
                // remove the same instance.
                ParticleManager.Spawn(ZString.Format("giftBox_{0}", i), "Fashion/GiftBoxSparkle", m_GiftBoxList[i].transform);
            }
            
            ParticleManager.Spawn("BaseParticle", "Fashion/BackgroundStars", transform);
            
            base.OnBeforeShow(showAnimation);
        }

        protected override void OnBeforeDestroy()
        {
            ParticleManager.Remove("BaseParticle");
            // Removed here as well because it exists only once a box has been opened.
            ParticleManager.Remove("SelectionParticles");

            for (int i = 0; i < m_GiftBoxList.Length; i++)
            {
                ParticleManager.Remove(ZString.Format("giftBox_{0}", i));
            }
            
            base.OnBeforeDestroy();
        }
        
        public void SetBonus(int value, FashionManager.eBonusType type)
        {
            // A fresh list replaces any earlier one; it holds two rolled rewards now and the
            // player's reward later, three in all.
            m_BonusList = new List<RewardBonus>(3);

            // Stays hidden until the reveal coroutine reaches its end.
            m_ButtonContinue.SetActive(false);
            
            m_UserReward.m_Value = value;
            m_UserReward.m_Type = type;
            
            m_BonusList.Add(GenerateBonusReward());
            m_BonusList.Add(GenerateBonusReward());
        }

        private RewardBonus GenerateBonusReward()
        {
            // Unity's integer Range excludes the maximum, so both rolls lie in 0 to 998, giving
            // 999 equally likely values; val picks the reward type, rand the amount or token kind.
            int val = Random.Range(0, 999);
            
            int rand = Random.Range(0, 999);
            
            RewardBonus reward = new RewardBonus();
            
            // val 0 to 700 (701 of 999 values) gives FXP, 701 to 850 (150 values) gives Gems, and
            // 851 to 998 (148 values) gives a single token.
            if (val <= 700) // FXP
            {
                reward.m_Type = FashionManager.eBonusType.FXP;

                // rand bands: 0 to 450 gives 10, 451 to 600 gives 25, 601 to 700 gives 30, 701 to
                // 900 gives 50, 901 to 990 gives 75, and only 991 to 998 (8 values) gives 100.
                if (rand <= 450)
                {
                    reward.m_Value = 10;
                }
                else if (rand <= 600)
                {
                    reward.m_Value = 25;
                }
                else if (rand <= 700)
                {
                    reward.m_Value = 30;
                }
                else if (rand <= 900)
                {
                    reward.m_Value = 50;
                }          
                else if (rand <= 990)
                {
                    reward.m_Value = 75;
                }   
                else 
                {
                    reward.m_Value = 100;
                } 
            }
            else if (val <= 850) 
            {
                reward.m_Type = FashionManager.eBonusType.Gems;

                // rand 0 to 400 gives 5, 401 to 750 gives 10, 751 to 998 gives 15.
                if (rand <= 400)
                {
                    reward.m_Value = 5;
                }
                else if (rand <= 750)
                {
                    reward.m_Value = 10;
                }
                else
                {
                    reward.m_Value = 15;
                }
            }
            else
            {
                reward.m_Value = 1;

                // 801 of the 999 values give regular build tokens, the other 198 give super ones.
                if (rand <= 800)
                {
                    reward.m_Type = FashionManager.eBonusType.BuildTokens;
                }
                else
                {
                    reward.m_Type = FashionManager.eBonusType.SuperBuildTokens;
                }         
            }
            
            return reward;
        }
        
        /// <summary>
        /// Shrinks the tapped box, swaps every box for its prize slot, fills all slots from
        /// m_BonusList and finally shows the continue button, with about 0.75 seconds of waits in
        /// all.
        /// </summary>
        private IEnumerator AnimateBonusBox(int index)
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
            
            // Every box is made non-interactable at once, before the first wait.
            for (int i = 0; i < m_GiftBoxList.Length; i++)
                m_GiftBoxList[i].interactable = false;

            // With two rolled rewards already in the list, index must be 0, 1 or 2; e.g. index 1
            // yields rolled, player, rolled.
            m_BonusList.Insert(index, m_UserReward);

            m_TextDescription.SetActive(false);

            m_GiftBoxList[index].transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
            
            // Matches the 0.25 second shrink, so the boxes are hidden only after it ends.
            yield return new WaitForSeconds(0.25f);

            for (int i = 0; i < m_GiftBoxList.Length; i++)
            {
                m_GiftBoxList[i].gameObject.SetActive(false);
            }
            
            Sequence seq = DOTween.Sequence();

            var tween = m_PrizeList[index].transform.DOScale(1f, 0.25f);

            tween.SetEase(Ease.OutBack);
            
            GameObject parts = ParticleManager.Spawn("SelectionParticles", "Fashion/PrizeSelection", transform);
            parts.transform.position = m_PrizeList[index].transform.position;
            parts.transform.localScale = Vector3.zero;
            parts.transform.DOScale(1f, 0.25f);
            
            Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseSuccess);
            
            // seq waits 0.25 seconds and starts the other prizes 0.25 seconds into it, so they pop
            // to 0.7 scale after the picked prize has grown to full size.
            seq.SetDelay(0.25f);
            
            for (int i = 0; i < m_PrizeList.Length; i++)
            {
                m_PrizeList[i].transform.localScale = Vector3.zero;
                m_PrizeList[i].SetActive(true);

                if (i != index)
                {
                    tween = m_PrizeList[i].transform.DOScale(0.7f, 0.25f);
                    tween.SetEase(Ease.OutBack);
                    seq.Insert(0.25f, tween);
                }

                var img = m_PrizeList[i].GetComponentOfChild<Image>("Image");
                if (img != null)
                {
                    // m_BonusList is read by slot, so each prize slot index must be below its
                    // three entries.
                    img.sprite = m_SpriteList[(int) m_BonusList[i].m_Type];
                }

                var txt = m_PrizeList[i].GetComponentOfChild<GARRAREXTextMeshProUGUI>("Text");
                if (txt != null)
                {
                    txt.text = m_BonusList[i].m_Value.ToString();
                }
            }
            
            seq.Play();

            // Marks the tapped slot as the player's pick.
            m_PrizeList[index].transform.FindGameObject("Text_Picked").SetActive(true);
            
            yield return new WaitForSeconds(0.5f);
            
            m_ButtonContinue.SetActive(true);
            
        }
        
        public void OnButtonBonusClicked(int index)
        {
            StartCoroutine(AnimateBonusBox(index));
        }

        public void OnButtonContinueClicked()
        {
            OnContinueAction.AttemptInvoke();
        }

        /// <summary>
        /// As a value type, m_UserReward's fields can be set without creating it first, and each
        /// insert into m_BonusList stores a copy.
        /// </summary>
        private struct RewardBonus
        {
            public int m_Value;
            public FashionManager.eBonusType m_Type;
        }
    }
}
