/*
 * Scroll cell for one selectable option. It shows text, a tick and a background shade for the
 * selected state, and forwards presses to its TypedCellData.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class GroupSelectionCell : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_Txt;
        [SerializeField] private GARRAREXImage m_ImgBg;
        [SerializeField] private GameObject m_Tick;
        
        private TypedCellData<BaseData> _data;
        
        public void Initialise(TypedCellData<BaseData> data)
        {
            _data = data;
        }
        
        public void SetText(string text)
        {
            m_Txt.text = text;
        }
        
        public void SetSelected(bool state)
        {
            m_Tick.SetActive(state);
            // Selected rows get the lighter background; the text stays white either way.
            m_ImgBg.color = state ? LightGrey : DarkGrey;
            m_Txt.color = Color.white;
        }
        
        public void RotateSelected(bool state)
        {
            var localrot = m_Tick.transform.localRotation;
            // Assigning eulerAngles replaces the whole rotation: the tick sits at 90 degrees about
            // z when state is true and at -90 when false.
            localrot.eulerAngles = state ? RotateOn : RotateOff;
            m_Tick.transform.localRotation = localrot;
        }
        
        private static readonly Color LightGrey = new Color(r: 0.24f, g: 0.24f, b: 0.24f);
        private static readonly Color DarkGrey = new Color(r: 0.19f, g: 0.19f, b: 0.19f);

        private static Vector3 RotateOn = new Vector3(x: 0.0f, y: 0.0f, z: 90.0f);
        private static Vector3 RotateOff = new Vector3(x: 0.0f, y: 0.0f, z: -90.0f);

        public void OnBtnPressed()
        {
	        // A cell pressed before Initialise does nothing.
	        _data?.TriggerPress();
        }
    }
}
