/*
 * A row that shows a spinner and, after a short delay, asks for older history through the bound
 * data's OnLoadHistory callback.
 */
using System.Collections;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.LibChat
{
    public class ChatCell_History : ChatCell_Base
    {
        [SerializeField] private GARRAREXImage m_ImgSpinner;
        private ChatCellLoadHistoryData _data;

        /// <summary>
        /// Data of any other type is ignored, and any earlier data is kept. The coroutine starts
        /// only while the object is active, because Unity cannot start coroutines on inactive
        /// objects.
        /// </summary>
        public override void Initialise(ChatBaseCellData data)
        {
            if (data != null && data is ChatCellLoadHistoryData)
            {
                _data = data as ChatCellLoadHistoryData;
                if (gameObject.activeInHierarchy)
                    StartCoroutine(LoadHistoryCoroutine());
            }
        }

        public void OnDisable()
        {
            // Hides the spinner so a reused cell starts without it.
            m_ImgSpinner.gameObject.SetActive(false);
            StopCoroutine(LoadHistoryCoroutine());
        }

        private IEnumerator LoadHistoryCoroutine()
        {
            // Waits for the end of the frame before showing the spinner, then waits 0.2 s more
            // before requesting history at LoadTsn.
            yield return new WaitForEndOfFrame();
            m_ImgSpinner.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f); //ensure the spinner displays :)
            _data?.OnLoadHistory.AttemptInvoke(_data.LoadTsn);
        }
    }
}
