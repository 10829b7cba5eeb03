using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI
{
    /// <summary>
    /// One brand of a brand list: its logo and name, and a tick while it is chosen; pressing it
    /// hands the brand on.
    /// </summary>
    public class BrandCell : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXImage m_ImgLogo;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private GameObject m_Selected;

        private BrandItem m_Data;
        private Action<BrandItem> m_OnPressed;

        public BrandItem Data => m_Data;

        public void Initialise(BrandItem brand, Action<BrandItem> onPressed)
        {
            m_Data = brand;
            m_OnPressed = onPressed;
            m_TxtName.text = brand.Name;
            m_ImgLogo.LoadImage(brand);
        }

        public void ToggleSelection(bool selected)
        {
            m_Selected.SetActive(selected);
        }

        public void OnBtnPressed()
        {
            m_OnPressed.AttemptInvoke(m_Data);
        }
    }
}
