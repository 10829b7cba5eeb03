/*
 * Shows one travel game as a named button with a picture. Awake finds the child label, picture and
 * spinner by path, and the button on the same object, so it must run before Initialise. Initialise
 * shows the name, hides the picture behind the spinner and requests the image, and a press passes
 * the game data to the callback.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Travel
{
    public class TravelGamesItem : MonoBehaviour
    {
        const string NameKey = "TxtName";
        const string ImageKey = "ImageParent/Img";
        const string LoadingKey = "ImageParent/ImgLoading";

        GARRAREXTextMeshProUGUI m_TxtName;
        RawImage m_ImgPicture;
        GameObject m_TravelGameItemLoadingSpinner;
        GARRAREXButton m_Btn;

        private Action<TravelGameData> m_Callback;
        private TravelGameData m_Data;

        private void Awake()
        {
            m_TxtName = transform.FindComponent<GARRAREXTextMeshProUGUI>(NameKey);
            m_ImgPicture = transform.FindComponent<RawImage>(ImageKey);
            m_TravelGameItemLoadingSpinner = transform.FindGameObject(LoadingKey);
            m_Btn = transform.GetComponent<GARRAREXButton>();
        }

        public void Initialise(TravelGameData data, Action<TravelGameData> callback)
        {
            m_Data = data;
            m_Callback = callback;

            m_TxtName.text = m_Data.Name;
            m_ImgPicture.gameObject.SetActive(false);
            m_TravelGameItemLoadingSpinner.SetActive(true);
            m_Data.Cleanup();
            m_Data.GetImage(OnImageRetrieved);
            // Interactable state comes from the data, so a non-interactable game is still shown
            // but its button doesn't respond.
            m_Btn.interactable = m_Data.Interactable;
        }

        private void OnImageRetrieved(Texture2D texture)
        {
            m_TravelGameItemLoadingSpinner.SetActive(false);
            // A null texture leaves the picture hidden with the spinner off.
            if (texture != null)
            {
                m_ImgPicture.gameObject.SetActive(true);
                m_ImgPicture.texture = texture;
            }
        }

        public void OnBtnPressed()
        {
            m_Callback.AttemptInvoke(m_Data);
        }
    }
}
