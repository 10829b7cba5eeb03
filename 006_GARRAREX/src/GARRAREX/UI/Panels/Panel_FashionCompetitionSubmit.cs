/*
 * Contest entry card with two modes. Initialise with a texture shows a freshly taken photo ready
 * to submit, with the fee shown as "Free" when it is zero. Initialise with an image id shows an
 * existing entry: it downloads its picture as WebP and offers continue and inspect instead of
 * submit. Both modes fill the title, fee, voting and result countdowns, and pick a card background
 * by contest level. Share stays non-interactable on the download path until a download succeeds,
 * the downloaded texture is disposed when the panel is destroyed, and button clicks only raise the
 * matching actions.
 */
using System;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.UI.Fashion;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_FashionCompetitionSubmit : Panel
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtInfo;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtVotingDate;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtResultDate;
        [SerializeField] RawImage m_ImgPreview;
        [SerializeField] Image m_ImgCard;
        [SerializeField] Sprite[] m_SpriteCardList;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtCost;
        [SerializeField] GameObject m_Submit, m_Continue;
        [SerializeField] GARRAREXButton m_BtnShare;
        [SerializeField] GameObject m_BtnInspect;

        /// <summary>
        /// Created only by the image-id Initialise; null when the panel was set up from a texture.
        /// </summary>
        WebPImage m_ImageLoad;

        /// <summary>
        /// Null when the preview's main texture is not a Texture2D.
        /// </summary>
        public Texture2D ImageTexture => m_ImgPreview.mainTexture as Texture2D;
        public Action OnSubmitPressed, OnCancelPressed, OnContinuePressed, OnSharePressed, OnInspectPressed;
        
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Only the download path creates m_ImageLoad, so a texture-initialised panel has
            // nothing to release here.
            if (m_ImageLoad != null)
            {
                m_ImageLoad.DisposeTexture();
            }
        }

        public void Initialise(Texture2D tex, Contest contest)
        {
            m_ImgPreview.texture = tex;
            m_Submit.SetActive(true);
            m_Continue.SetActive(false);
            ToggleInspect(false);

            m_TxtTitle.text = contest.Title;
            m_BtnShare.gameObject.SetActive(false);
            // A zero fee shows the localised "Free" text; any other fee shows its number, e.g. 50.
            m_TxtCost.text = (contest.EntryFee == 0? Brivator.Localisation.GetText("Free") : contest.EntryFee.ToString());
            // The voting and result countdowns are formatted once here and are not refreshed later
            // in this class.
            m_TxtVotingDate.text = Services.FashionManager.GetTime(contest.VoteDate.TimeLeft(), "");
            m_TxtResultDate.text = Services.FashionManager.GetTime(contest.ResultDate.TimeLeft(), "");

            // Bronze, Silver and Gold pick sprites 0, 1 and 2; any other level leaves the card
            // sprite as it was.
            switch (contest.ContestLevel)
            {
                case eContestLevel.Bronze:
                    m_ImgCard.sprite = m_SpriteCardList[0];
                break;
                case eContestLevel.Silver:
                    m_ImgCard.sprite = m_SpriteCardList[1];
                break;
                case eContestLevel.Gold:
                    m_ImgCard.sprite = m_SpriteCardList[2];
                break;
            }
            
        }

        public void Initialise(string imageId, Contest contest)
        {
            // The picture is fetched from the image content address for imageId, cached under the
            // fashion manager's cache name, and hinted to load at half scale with a reduced colour
            // range.
            m_ImageLoad = new WebPImage(Globals.ImageContentURL(imageId), false, 2);
            m_ImageLoad.Options.SetCustomCache(Services.FashionManager.CACHE_NAME);
            m_ImageLoad.Options.SetColorRangeHint(GARRAREX.Data.Resources.ImageOptions.ColorRange.REDUCED);
            m_ImageLoad.Options.SetScaleHint(GARRAREX.Data.Resources.ImageOptions.Scale.HALF);
            // The result arrives later through LoadFashionPictureCallback; until then the preview
            // keeps whatever texture it already had.
            m_ImageLoad.LoadImage(LoadFashionPictureCallback);

            m_Submit.SetActive(false);
            m_Continue.SetActive(true);
            ToggleInspect(true);

            m_TxtTitle.text = contest.Title;
            m_TxtInfo.gameObject.SetActive(false);
            m_BtnShare.gameObject.SetActive(false);
            // Kept non-interactable until the picture arrives.
            ToggleShare(false);
            // Unlike the texture path, a zero fee is shown here as the number 0.
            m_TxtCost.text = contest.EntryFee.ToString();
            m_TxtVotingDate.text = Services.FashionManager.GetTime(contest.VoteDate.TimeLeft(), "");
            m_TxtResultDate.text = Services.FashionManager.GetTime(contest.ResultDate.TimeLeft(), "");
            
            switch (contest.ContestLevel)
            {
                case eContestLevel.Bronze:
                    m_ImgCard.sprite = m_SpriteCardList[0];
                break;
                case eContestLevel.Silver:
                    m_ImgCard.sprite = m_SpriteCardList[1];
                break;
                case eContestLevel.Gold:
                    m_ImgCard.sprite = m_SpriteCardList[2];
                break;
            }
        }

        private void LoadFashionPictureCallback(bool success, WebPImage image)
        {
            // A failed load leaves share disabled and the preview unchanged.
            if (success)
            {
                ToggleShare(true);
                m_ImgPreview.texture = image.Texture;
            }
        }

        public void HideAllButtons()
        {
            m_Submit.SetActive(false);
            m_Continue.SetActive(false);
        }

        public void ShowContinue()
        {
            m_Submit.SetActive(false);
            m_Continue.SetActive(true);
        }

        public void ToggleShare(bool state)
        {
            m_BtnShare.interactable = state;
        }
        
        public void ToggleInspect(bool state)
        {
            m_BtnInspect.SetActive(state);
        }
        
        public void OnBtnSubmit()
        {
            OnSubmitPressed.AttemptInvoke();
        }

        public void OnBtnContinue()
        {
            OnContinuePressed.AttemptInvoke();
        }

        public void OnBtnCancel()
        {
            OnCancelPressed.AttemptInvoke();
        }

        public void OnBtnShare()
        {
            OnSharePressed.AttemptInvoke();
        }
        
        public void OnBtnInspect()
        {
            OnInspectPressed.AttemptInvoke();
        }
    }
}
