/*
 * Displays one leaderboard entry's fashion picture with its owner's name and rank. Initialise or
 * OnEnable puts the card back to a placeholder look and starts LoadImagesCoroutine. That coroutine
 * requests the picture, looks up the username, then waits for the picture before switching to the
 * finished look. A failed picture stops the coroutine, so the card keeps its placeholder and never
 * shows the name or rank.
 */
using System.Collections;
using Brivator;
using GARRAREX.Contests;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Fashion
{
    public class FashionImageEntry : MonoBehaviour
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextRank;
        [SerializeField] private bool m_ShowTopBar = true;
        [SerializeField] private GameObject m_TopBarGo;
        [SerializeField] private GameObject m_RankGo;
        [SerializeField] private RawImage m_FashionImage;
        [SerializeField] private Sprite m_BorderSprite;
        [SerializeField] private Image m_BorderImage;
        [SerializeField] private Image m_CrownImage;

        /// <summary>
        /// Filled by LoadUsernameCoroutine; the plain name is passed alongside the processed one
        /// when the title is set.
        /// </summary>
        private string m_UserName = string.Empty;
        private string m_ProcessedUsername = string.Empty;
        private LeaderboardEntry m_Entry;
        private WebPImage m_WebPImage;
        /// <summary>
        /// True while the picture request is outstanding; LoadImagesCoroutine waits for it to
        /// clear.
        /// </summary>
        private bool m_LoadingImage;
        
        public void Initialise(LeaderboardEntry entry)
        {
            m_TextTitle.text = string.Empty;
            m_Entry = entry;

            RemoveImages();

            if (m_Entry != null)
            {
                StartCoroutine(LoadImagesCoroutine());
            }
        }

        /// <summary>
        /// Besides being callable directly, a method with this name is also run by Unity in the
        /// editor when the component is reset.
        /// </summary>
        public void Reset()
        {
            RemoveImages();
        }

        public void SetCardSprite(Sprite bgSprite, Sprite crownSprite)
        {
            m_BorderImage.sprite = bgSprite;
            m_CrownImage.sprite = crownSprite;
        }

        private void OnEnable()
        {
            // Coroutines stop when the object is disabled, so re-enabling restarts the load from a
            // cleared state.
            RemoveImages();

            if (m_Entry != null)
            {
                StartCoroutine(LoadImagesCoroutine());
            }
        }

        private void OnDestroy()
        {
            RemoveImages();
        }

        private void RemoveImages()
        {
            // Stopping coroutines first keeps an earlier load from finishing into the cleared
            // card.
            StopAllCoroutines();

            if (m_WebPImage != null)
            {
                m_WebPImage.DisposeTexture();
                m_WebPImage = null;
            }

            m_FashionImage.texture = null;

            m_BorderImage.overrideSprite = null;
            // 0.45 is the placeholder border scale; the finished look uses 1.0.
            m_BorderImage.pixelsPerUnitMultiplier = 0.45f;
            m_CrownImage.gameObject.SetActive(true);
            m_TopBarGo.gameObject.SetActive(false);
        }

        private IEnumerator LoadImagesCoroutine()
        {
            yield return new WaitForSeconds(0.1f);

            // Load fashion image
            {
                m_WebPImage = new WebPImage(Globals.ImageContentURL(m_Entry.ImageUUID), false);
                m_WebPImage.Options.SetCustomCache(Services.FashionManager.CACHE_NAME);
                m_WebPImage.LoadImage(LoadFashionPictureCallback);
            }

            // LoadFashionPictureCallback clears this flag on both success and failure.
            m_LoadingImage = true;
            yield return StartCoroutine(LoadUsernameCoroutine(m_Entry));

            yield return new WaitUntil(() => (!m_LoadingImage));

            m_BorderImage.overrideSprite = m_BorderSprite;
            m_BorderImage.pixelsPerUnitMultiplier = 1.0f;
            m_CrownImage.gameObject.SetActive(false);
            m_TextTitle.SetProcessedText(m_ProcessedUsername, null, false, m_UserName);
            // Only positive ranks are shown; a rank of 0 or less hides the rank badge.
            if (m_Entry.Rank > 0)
            {
                m_TextRank.text = Services.FashionManager.GetRankText(m_Entry.Rank);
                m_RankGo.SetActive(true);
            }
            else m_RankGo.SetActive(false);
            m_TopBarGo.gameObject.SetActive(m_ShowTopBar);
            m_FashionImage.texture = m_WebPImage.Texture;
            m_FashionImage.color = Color.white;
        }

        private IEnumerator LoadUsernameCoroutine(LeaderboardEntry entry)
        {
            var usernameLookup = Services.Username.LookUp(entry.UserID.ToString());
            yield return usernameLookup;

            if (usernameLookup.IsSuccess)
            {
                m_UserName = usernameLookup.Get().Name;
                m_ProcessedUsername = usernameLookup.Get().ProcessedName;
            }
            else
            {
                // When the lookup fails, both fields use the localised unknown name, with the
                // processed form built for the current text direction.
                m_UserName = Localisation.GetText("Region_unknown_Title");
                m_ProcessedUsername = ProcessedTextFactory.GetProcessedText(m_UserName, Localisation.IsRTLLanguage).Text;
            }
        }

        private void LoadFashionPictureCallback(bool success, WebPImage image)
        {
            if (success && image.Texture != null)
            {
                m_FashionImage.texture = image.Texture;
                m_FashionImage.color = Color.white;
            }
            else
            {
                // On failure or a missing texture, stopping all coroutines ends
                // LoadImagesCoroutine at its wait, so the placeholder border and crown stay.
                StopAllCoroutines();
                m_BorderImage.overrideSprite = null;
                m_BorderImage.pixelsPerUnitMultiplier = 0.45f;
                m_CrownImage.gameObject.SetActive(true);
            }

            m_LoadingImage = false;
        }
    }
}
