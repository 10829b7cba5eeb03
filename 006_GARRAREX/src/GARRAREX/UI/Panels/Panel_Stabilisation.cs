/*
 * Serves as a menu of stabilisation test screens. Awake first runs the base Panel setup, then
 * attaches one listener to each of eight serialized buttons. Each listener asks the shared UI
 * manager to push one specific test panel type, passing a PanelRelationships built from this
 * panel.
 */
using GARRAREX.UI.Components;
using MyBox;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_Stabilisation : Panel
    {
        [SerializeField] private GARRAREXButton m_ButtonPanel;
        [SerializeField] private GARRAREXButton m_ImagePanel;
        [SerializeField] private GARRAREXButton m_InputFieldPanel;
        [SerializeField] private GARRAREXButton m_MiscPanel;
        [SerializeField] private GARRAREXButton m_ModelViewerPanel;
        [SerializeField] private GARRAREXButton m_ScrollListPanel;
        [SerializeField] private GARRAREXButton m_TextPanel;
        [SerializeField] private GARRAREXButton m_LayoutGroupPanel;

        /// <summary>
        /// base.Awake runs before any listener is added, so Panel's own setup is in place first.
        /// All eight buttons must be assigned in the inspector, because each one is dereferenced
        /// without a null check.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_ButtonPanel.AddPersistentListener(LoadButtonTest);
            m_ImagePanel.AddPersistentListener(LoadImageTest);
            m_InputFieldPanel.AddPersistentListener(LoadInputFieldTest);
            m_MiscPanel.AddPersistentListener(LoadMiscTest);
            m_ModelViewerPanel.AddPersistentListener(LoadModelViewerTest);
            m_ScrollListPanel.AddPersistentListener(LoadScrollListTest);
            m_TextPanel.AddPersistentListener(LoadTextTest);
            m_LayoutGroupPanel.AddPersistentListener(LoadLayoutGroup);
        }

        /// <summary>
        /// Every Load method follows the same pattern: push one target panel type with this panel
        /// as the relationship source. Adding a test screen takes one more serialized button, one
        /// such method and one more listener line in Awake.
        /// </summary>
        private void LoadButtonTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_Button>(new PanelRelationships(this));
        }
        
        private void LoadLayoutGroup()
        {
            Services.UIManager.Push<Panel_Stabilisation_LayoutGroup>(new PanelRelationships(this));
        }

        private void LoadImageTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_Image>(new PanelRelationships(this));
        }

        private void LoadInputFieldTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_InputField>(new PanelRelationships(this));
        }

        private void LoadMiscTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_Misc>(new PanelRelationships(this));
        }

        private void LoadModelViewerTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_ModelViewer>(new PanelRelationships(this));
        }

        private void LoadScrollListTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_ScrollList>(new PanelRelationships(this));
        }
        
        private void LoadTextTest()
        {
            Services.UIManager.Push<Panel_Stabilisation_Text>(new PanelRelationships(this));
        }
    }
}
