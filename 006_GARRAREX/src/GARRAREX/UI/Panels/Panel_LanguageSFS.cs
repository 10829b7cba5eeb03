/*
 * Lets the user choose chat languages from the list held by LifeClient.LanguageSelection, in a
 * panel that slides up from the bottom. OnBeforeShow builds one cell data entry per language,
 * shows the current choice in the header, may open a one-time hint, then loads the scroller and
 * jumps to the selected row. With a MaxCount of one, a press replaces the choice and saves at
 * once. Otherwise presses toggle languages and set m_SaveOnExit, so closing saves. Save shows a
 * spinner and waits for platform data to change before Close pops the spinner, fires OnClose and
 * removes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using static Brivator.Localisation;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_LanguageSFS : Panel
    {
        [SerializeField] private GARRAREXEnhancedScroller m_Scroller;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLanguage;
        [SerializeField] private RectTransform m_PanelParent;
        
        private LifeLanguages m_Languages;
        private List<TypedCellData<LifeLanguages.LanguageSFS>> m_CurrentData;
        /// <summary>
        /// Cell views the scroller has bound, each listed once; GetCell searches them by name.
        /// </summary>
        private List<EnhancedScrollerCellView> m_Cells = new List<EnhancedScrollerCellView>();

        public Action OnClose;

        /// <summary>
        /// Set by any multi-choice press, so that OnBtnClose saves instead of only closing.
        /// </summary>
        private bool m_SaveOnExit = false;

        public override ePanelLocation PanelLocation => ePanelLocation.Menu;

        private void OnEnable()
        {
            // The back button runs OnBtnClose, so it saves or closes exactly like the close
            // button; both registrations here are undone in OnDisable.
            Services.ApplicationBackHandler.RegisterBackDelegate(this.gameObject, OnBtnClose, false);
            Services.UIManager.NotificationManager.Lock(this.gameObject);
        }
        
        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(this.gameObject);
            Services.UIManager.NotificationManager.Unlock(this.gameObject);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            m_Scroller.CellHandling = CellHandling;

            m_Languages = Services.LifeClient.LanguageSelection;
            m_CurrentData = new List<TypedCellData<LifeLanguages.LanguageSFS>>();

            // Stays 0 when no language is selected; if several are, the last one in list order
            // sets both this index and the header text.
            var dataIndex = 0;
            if (m_Languages != null && m_Languages.List != null)
            {
                for (int i = 0; i < m_Languages.List.Count; i++)
                {
                    // The iso code becomes the data's Id, which CellHandling copies into the
                    // cell's name so GetCell can find the cell later.
                    var addedData = new TypedCellData<LifeLanguages.LanguageSFS>(m_Languages.List[i].isoCode, 96, "Language");
                    addedData.SetData(m_Languages.List[i]);
                    addedData.OnPressed = OnCellPressed;
                    m_CurrentData.Add(addedData);
                    
                    if (m_Languages.SelectedUserLanguage(m_Languages.List[i].isoCode))
                    {
                        m_TxtLanguage.text = GetName(m_Languages.List[i]);
                        dataIndex = i;
                    }
                }

                // OnNUXFinished force-finishes this progression whatever the completed flag, so
                // the hint opens only until it has been shown once.
                if (!Services.NUXManager.HasFinishedActive(NUXManager.eActiveProgression.PreferredChat))
                {
                    string multiCountry = string.Empty;
                    // With MaxCount 1 the single-language text is used; otherwise the count
                    // replaces <COUNT>, so a MaxCount of 3 puts 3 into the text.
                    if (m_Languages.MaxCount == 1)
                    {
                        multiCountry = LocalisationKeys.PreferredChatSingle.Localise();
                    }
                    else
                    {
                        multiCountry = LocalisationKeys.PreferredChatMulti.LocaliseWithReplacement("<COUNT>",m_Languages.MaxCount.ToString());
                    }
                    
                    Services.NUXManager.OpenNUX(new[] { multiCountry }, null, null, null, OnNUXFinished);
                    
                }
                
            }

            // Runs even when there is no language list, loading an empty scroller at index 0.
            Reload(GARRAREXAbstractScrollData.CastToInterface(m_CurrentData), dataIndex);
        }

        protected override void OnTweenShow(Action finishedCallback)
        {
            // Starts 966 units below its rest position and slides to 0 over 0.25 seconds;
            // finishedCallback runs only when the tween completes, and OnTweenHide plays the same
            // move in reverse.
            m_PanelParent.anchoredPosition = new Vector2(0.0f, -966.0f);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
            m_PanelParent.DOAnchorPosY(0, 0.25f)
                .OnComplete(() =>
                {
                    finishedCallback();
                });
        }

        protected override void OnTweenHide(Action finishedCallback)
        {
            m_PanelParent.anchoredPosition = Vector2.zero;
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);
            m_PanelParent.DOAnchorPosY(-966f, 0.25f)
                .OnComplete(() =>
                {
                    finishedCallback();
                });
        }
        
        private void Reload(List<iEnhancedScrollerCellInformation> data, int index)
        {
            // The cell data is added before Reload so the row count passed to it matches the data
            // that CellHandling reads.
            m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
            m_Scroller.Reload(data.Count);
            m_Scroller.JumpToData(index, -0.5f);
        }
        
        private T GetCell<T>(string id) where T : MonoBehaviour
        {
            // Matches the iso code stored as the cell's name; cells whose GameObject is inactive
            // are skipped, so the result is null for a language that has no active cell.
            var cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
            if (cell != null)
            {
                return cell as T;
            }
            else
            {
                return null;
            }
        }
        
        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            var languageCell = cell as SocialLanguageCell;
            if(languageCell != null)
            {
                languageCell.name = m_CurrentData[index].Id;
                languageCell.Initialise(m_CurrentData[index]);
                languageCell.SetText(GetName(m_CurrentData[index].Data));
                // Selection is read from m_Languages each time a cell is bound, so a reused cell
                // shows changes made while its row was off screen.
                languageCell.SetSelected(m_Languages.SelectedUserLanguage(m_CurrentData[index].Data.isoCode));
                languageCell.gameObject.SetActive(true);
            }

            // Every bound cell is recorded here, even one that is not a SocialLanguageCell.
            if (!m_Cells.Contains(cell))
            {
                m_Cells.Add(cell);
            }
        }

        private string GetName(LifeLanguages.LanguageSFS language)
        {
            // Only the Hindi name goes through ChangeHindiGlyph; all other names are returned
            // unchanged.
            if (language.isoCode == "hi")
            {
                return Brivator.Localisation.ChangeHindiGlyph(language.locaName);
            }

            return language.locaName;
        }

        private void OnNUXFinished(bool completed)
        {
            Services.NUXManager.ForceFinishActiveProgression(NUXManager.eActiveProgression.PreferredChat);
        }

        private void OnCellPressed(LifeLanguages.LanguageSFS language)
        {
            if (m_Languages.MaxCount == 1)
            {
                // Pressing the language already chosen closes the panel without saving.
                if (m_Languages.Selection.Contains(language.isoCode))
                {
                    Close();
                    return;
                }
                
                for (int i = 0; i < m_Languages.SelectionCount; i++)
                {
                    m_Languages.RemoveUserLanguage(m_Languages.Selection[i]);
                }
                // Once the old choice is removed, the new one is added, shown in the header and
                // saved at once, and Save closes the panel when it finishes.
                m_Languages.AddUserLanguage(language.isoCode);
                m_TxtLanguage.text = GetName(language);
                Save();
                return;
            }

            // Multi-choice mode: the cell is null when the row has no active cell, and then only
            // the selection data changes.
            var item = GetCell<SocialLanguageCell>(language.isoCode);
            if (!m_Languages.SelectedUserLanguage(language.isoCode))
            {
                // The cell is highlighted only when AddUserLanguage reports success.
                if (m_Languages.AddUserLanguage(language.isoCode) && item != null)
                {
                    item.SetSelected(true);
                }
            }
            else
            {
                m_Languages.RemoveUserLanguage(language.isoCode);
                
                if (item != null)
                {
                    item.SetSelected(false);
                }
            }

            // Nothing is saved here; saving waits until the panel is closed through OnBtnClose.
            m_SaveOnExit = true;
        }

        public void OnBtnClose()
        {
            if (m_SaveOnExit)
            {
                Save();
                return;
            }

            Close();
        }
        
        private void Save()
        {
            // The spinner is tied to this GameObject and removed in Close, which runs as the
            // OnPlatformDataChanged callback after SaveSettings.
            Services.UIManager.PushSpinner(this.gameObject, "");
            Services.LifeClient.SaveSettings();
            Services.LifeClient.OnPlatformDataChanged(Close);
        }
        
        private void Close()
        {
            Services.UIManager.PopSpinner(this.gameObject);
            OnClose.AttemptInvoke();
            // Cleared after the call, so the listener runs once per assignment.
            OnClose = null;
            Services.UIManager.Pop(this);
        }
    }
}
