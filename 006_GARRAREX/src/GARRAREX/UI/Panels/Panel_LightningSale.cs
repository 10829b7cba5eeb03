/*
 * Lists the current flash sale's items as purchase buttons spread over two grids and shows a
 * countdown to the sale's expiry. Initialise builds the buttons, sets the subtitle from the
 * largest discount, records the remaining time against server time and starts the countdown
 * coroutine. OnEnable and OnDisable restart and stop the countdown. When it reaches zero an
 * explanation NUX opens, and the NUX callback runs the close action, as the close button and an
 * empty item list also do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.Sales;
using GARRAREX.WebService;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_LightningSale : Panel
    {
        [Header("Prefabs")]
        [SerializeField] private Button_LGTSale m_PrefabSmall;
        [SerializeField] private Button_LGTSale m_PrefabLarge;

        [Header("Grids")]
        [SerializeField] private RectTransform m_GridTop;
        [SerializeField] private RectTransform m_GridBottom;

        [Header("Titles")]
        [SerializeField] GARRAREXTextMeshProUGUI m_TextTitleSub;
        [SerializeField] GARRAREXTextMeshProUGUI m_TextCloseTime;

        private Action OnCloseAction;
        private Action OnStoreAction;

        private Coroutine m_ExpiryCoroutine;
        private FlashSaleData m_SaleData;
        /// <summary>
        /// Time left at Initialise, measured against server time; it stays null when the sale has
        /// no expiry, which keeps the countdown from ever starting.
        /// </summary>
        private TimeSpan? m_TimeRemaining;
        /// <summary>
        /// Real-time clock at Initialise. Elapsed real time since then is subtracted from
        /// m_TimeRemaining, so the count resumes correctly after disable and enable cycles and
        /// ignores timeScale.
        /// </summary>
        private float m_TimeSinceStart;
        
        public override ePanelLocation PanelLocation => ePanelLocation.All;

        private void OnEnable()
        {
            StartExpiryTimer();
        }

        private void OnDisable()
        {
            DisableExpiryTimer();
        }

        public void Initialise(FlashSaleData saleData, Action<Button_LGTSale> onPurchaseItem, Action onCloseAction, Action onStoreAction)
        {
            OnCloseAction = onCloseAction;
            OnStoreAction = onStoreAction;

            m_SaleData = saleData;
            var list = m_SaleData.List;
            if (list != null && list.Count > 0)
            {
                int highestDiscount = 0;
                
                int flashSaleItemCount = list.Count;
                for (int i = 0; i < flashSaleItemCount; ++i)
                {
                    // Three or more items use the small prefab; one or two use the large one.
                    Button_LGTSale buttonInstance = Instantiate(GetButtonTemplateType(flashSaleItemCount), GetGridTransform(i, flashSaleItemCount));
                    buttonInstance.Initialise(i, list[i], onPurchaseItem);

                    if (list[i].SalePercentage > highestDiscount)
                    {
                        highestDiscount = list[i].SalePercentage;
                    }
                }

                if (m_SaleData.ExpiryDate != null 
                    && m_SaleData.ExpiryDate.HasValue)
                {
                    m_TimeRemaining = m_SaleData.ExpiryDate.Value.Subtract(WebServices.ServerTime);
                    m_TimeSinceStart = Time.realtimeSinceStartup;
                }

                RefreshCanvases();
                // OnEnable may have run before this data existed, so the timer is started here as
                // well; the guard in StartExpiryTimer stops a second coroutine from starting.
                StartExpiryTimer();

                m_TextTitleSub.text = Brivator.Localisation.GetTextWithReplacements(
                    flashSaleItemCount == 1 ? "FlashSale_TitleSub_Singular" : "FlashSale_TitleSub",
                    new KeyValuePair<string, string>("<PERCENT>", $"{highestDiscount}%"));
            }
            else
            {
                OnCloseAction.AttemptInvoke();
            }
        }

        /// <summary>
        /// Layout by count: 1 to 3 all go on top, 4 splits 2 and 2, 5 splits 3 and 2, and 6 splits
        /// 3 and 3. Any other count logs an error and goes to the bottom grid.
        /// </summary>
        private Transform GetGridTransform(int index, int count)
        {
            switch (count)
            {
                case 1:
                case 2:
                case 3:
                    return m_GridTop;
                case 4:
                    return index < 2 ? m_GridTop : m_GridBottom;
                case 5:
                case 6:
                    return index < 3 ? m_GridTop : m_GridBottom;
                default:
                    LogService.LogError("Error: Panel_LightningSale : incorrect count");
                    return m_GridBottom;
            }
        }

        private Button_LGTSale GetButtonTemplateType(int count)
        {
            return count > 2 ? m_PrefabSmall : m_PrefabLarge;    
        }

        private IEnumerator ExpiryTimerCoroutine()
        {
            TimeSpan timeElapsed = TimeSpan.FromSeconds(Time.realtimeSinceStartup - m_TimeSinceStart);
            TimeSpan remaining = m_TimeRemaining.Value.Subtract(timeElapsed);

            // While more than 300 s remain, the countdown text is hidden and the coroutine sleeps
            // until 300 s are left; for example, with 420 s remaining it waits 120 s.
            const float debugInScreenTime = 300;
            if (remaining.TotalSeconds > debugInScreenTime)
            {
                m_TextCloseTime.gameObject.SetActive(false);
                yield return new WaitForSeconds((float)(remaining.TotalSeconds - debugInScreenTime));
            }

            m_TextCloseTime.gameObject.SetActive(true);

            WaitForSeconds waitFor = new WaitForSeconds(.25f);
            while (remaining.TotalMilliseconds > 0)
            {
                timeElapsed = TimeSpan.FromSeconds(Time.realtimeSinceStartup - m_TimeSinceStart);
                remaining = m_TimeRemaining.Value.Subtract(timeElapsed);

                // Uses the minutes component rather than total minutes, which is the full count
                // once under 300 s; for example, 125 s shows 2:05. Negative values at the end are
                // clamped to 0.
                int minutes = Math.Max(remaining.Minutes, 0);
                int seconds = Math.Max(remaining.Seconds, 0);
                m_TextCloseTime.text = 
                    LocalisationKeys.FlashSaleExpiryTime.LocaliseWithReplacement(
                        "<TIME>",
                        ZString.Format("{0}:{1}", minutes, seconds.ToString("00")));

                yield return waitFor;
            }

            m_TextCloseTime.text = LocalisationKeys.FlashSaleExpiryTime.LocaliseWithReplacement("<TIME>", "0:00");
            // Clearing the handle marks the countdown as finished, so DisableExpiryTimer has
            // nothing to stop and StartExpiryTimer's guard no longer blocks.
            m_ExpiryCoroutine = null;

            Services.NUXManager.OpenNUX(new string[]{LocalisationKeys.FlashSaleExpiryExplanation.Localise()}, callback:OnNUXFinished);
        }

        public void StartExpiryTimer()
        {
            if (m_TimeRemaining != null 
                && m_ExpiryCoroutine == null)
            {
                m_ExpiryCoroutine = StartCoroutine(ExpiryTimerCoroutine());
            }
        }

        public void DisableExpiryTimer()
        {
            if (m_ExpiryCoroutine != null)
            {
                // The countdown text is hidden while stopped; on restart the coroutine decides
                // again whether to show it.
                m_TextCloseTime.gameObject.SetActive(false);
                StopCoroutine(m_ExpiryCoroutine);
                m_ExpiryCoroutine = null;
            }
        }

        private void OnNUXFinished(bool completed)
        {
            OnCloseAction.AttemptInvoke();
        }

        public void OnStorePressed()
        {
            OnStoreAction.AttemptInvoke();
        }

        public void OnClosePressed()
        {
            OnCloseAction.AttemptInvoke();
        }
    }
}
