/*
 * Shows the featured fashion entry taken from the fashion manager: its contest picture, its
 * profile picture and a caption that alternates between the entrant's name and a fixed featured
 * text. OnEnable subscribes to the entry's load events and asks the entry to load. OnLoadAction
 * fills in each image as it arrives and starts the caption loop once the username is known.
 * OnDisable unsubscribes, releases the entry's data and clears it, so the next enable fetches the
 * current featured entry again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Brivator;
using GARRAREX.Fashion;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Fashion
{
    public class Cell_FashionFeatured : MonoBehaviour
    {
        /// <summary>
        /// Each caption stays fully visible for SWITCH_TIME after fading in over FADE_TIME, so one
        /// name-then-text cycle lasts 2 × (0.25 + 5) = 10.5 seconds.
        /// </summary>
        const float SWITCH_TIME = 5.0f;
        const float FADE_TIME = 0.25f;
        
        [SerializeField] private RawImage m_FashionImage;
        [SerializeField] private RawImage m_ProfileImage;
        [SerializeField] private Image m_CardImage;
        [SerializeField] private Image m_CardFrameImage;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextName;
        [SerializeField] private Shadow m_TextShadow;

        private FeaturedEntry m_Entry;
        private Coroutine m_UpdateCoroutine;

        public void OnEnable()
        {
            // When the manager has no featured entry either, the cell hides itself.
            if (m_Entry == null)
                m_Entry = Services.FashionManager._FeaturedEntry;

            if (m_Entry != null)
            {
                // The card sprite stands in on the frame until the contest picture arrives; the
                // override is then cleared.
                m_CardFrameImage.overrideSprite = m_CardImage.sprite;
                m_TextName.text = Localisation.GetText("Fashion_FeaturedEntry_02");
                // Removing the handler before adding it keeps a single subscription, even if
                // OnEnable runs again while already subscribed.
                m_Entry.m_LoadAction -= OnLoadAction;
                m_Entry.m_LoadAction += OnLoadAction;
                m_Entry.LoadData();
            }
            else gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            if (m_Entry != null)
            {
                m_Entry.m_LoadAction -= OnLoadAction;
                m_Entry.DestoryData();
                // Clearing m_Entry makes the next OnEnable pick up whatever the manager holds as
                // featured at that time.
                m_Entry = null;
            }

            if (m_UpdateCoroutine != null)
            {
                StopCoroutine(m_UpdateCoroutine);
                m_UpdateCoroutine = null;
            }
        }

        private void OnLoadAction(FeaturedEntry.eLoaded loaded, bool success)
        {
            switch (loaded)
            {
                case FeaturedEntry.eLoaded.Username:
                {
                    // The null check stops a repeated username event from starting a second
                    // caption loop.
                    if (m_UpdateCoroutine == null)
                        m_UpdateCoroutine = StartCoroutine(UpdateUsernameCoroutine());
                    break;
                }
                case FeaturedEntry.eLoaded.Profile:
                {
                    // The profile texture is assigned whatever the success flag says.
                    m_ProfileImage.texture = m_Entry.ProfileTexture;
                    break;
                }
                case FeaturedEntry.eLoaded.Contest:
                {
                    if (success)
                    {
                        m_FashionImage.texture = m_Entry.ContestTexture;
                        m_CardFrameImage.overrideSprite = null;
                    }
                    break;
                }
            }
        }

        private IEnumerator UpdateUsernameCoroutine()
        {
            // With no username the caption stays on the fixed featured text.
            if (string.IsNullOrEmpty(m_Entry.Username))
                yield break;
            
            // The waits are created once and reused on every pass of the endless loop.
            var yieldSwtich = new WaitForSeconds(SWITCH_TIME);
            var yieldFade = new WaitForSeconds(FADE_TIME);
            var textColour = m_TextName.color;
            var shadowColour = m_TextShadow.effectColor;

            while (true)
            {
                // Clears any stored <NAME> replacement, then builds the caption with this entry's
                // name, falling back to the raw username when no processed one exists.
                Localisation.RemoveReplacement("<NAME>");
                var result = GARRAREX.UI.Data.ProcessedTextFactory.GetProcessedTextWithReplacements(
                    Localisation.GetText("Fashion_FeaturedEntry_01"), 
                    new KeyValuePair<string, string>("<NAME>", m_Entry.ProcessedUsername ?? m_Entry.Username));
                m_TextName.SetProcessedText(result);
                
                textColour.a = 1.0f;
                m_TextName.DOColor(textColour, FADE_TIME);
                shadowColour.a = 1.0f;
                DOTween.To(() => m_TextShadow.effectColor, x => m_TextShadow.effectColor = x, shadowColour, FADE_TIME);
                yield return yieldFade;

                yield return yieldSwtich;
                
                // Alpha is snapped to zero before the text changes, so the swap is hidden before
                // the new text fades back in.
                textColour.a = 0.0f;
                m_TextName.color = textColour;
                shadowColour.a = 0.0f;
                m_TextShadow.effectColor = shadowColour;
                m_TextName.text = Localisation.GetText("Fashion_FeaturedEntry_02");
                
                textColour.a = 1.0f;
                m_TextName.DOColor(textColour, FADE_TIME);
                shadowColour.a = 1.0f;
                DOTween.To(() => m_TextShadow.effectColor, x => m_TextShadow.effectColor = x, shadowColour, FADE_TIME);
                yield return yieldFade;
           
                yield return yieldSwtich;
                
                textColour.a = 0.0f;
                m_TextName.color = textColour;
                shadowColour.a = 0.0f;
                m_TextShadow.effectColor = shadowColour;
            }
        }
    }
}
