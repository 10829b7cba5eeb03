/*
 * Shows a dialog with a bundle image drawn through a material of its own, and closes itself on
 * either button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_ItemWithinBundle: DialogPanel
    {
        [SerializeField] private RawImage BundleImage;
        
        private Material m_BundleItemMaterial;
        
        protected override void Awake()
        {
            base.Awake();
            // The material is created here from the Unlit/Texture shader and destroyed in
            // OnDestroy, because a Material made with new is not freed with the GameObject.
            m_BundleItemMaterial = new Material(Services.ShaderLibrary.GetShader("Unlit/Texture"));
            BundleImage.material = m_BundleItemMaterial;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (m_BundleItemMaterial != null)
            {
                Destroy(m_BundleItemMaterial);
                m_BundleItemMaterial = null;
            }
        }

        public void OnNoClick()
        {
            Services.UIManager.Pop(this);
        }
        /// <summary>
        /// Does the same as OnNoClick: it only pops this panel.
        /// </summary>
        public void OnYesClick()
        {
            Services.UIManager.Pop(this);
        }
    }
}
