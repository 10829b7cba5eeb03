/*
 * Holds three checks for a test panel: the particle system's material and texture, loading a
 * prefab from Resources under a spawn anchor, and the z depth of this panel against a cube and
 * against a popup it spawns. Each check returns a bool with a reason in message.
 * LoadResourceButton and SpawnPopup store what they create in fields, and the checks then read
 * those fields.
 */
using GARRAREX.Utils.Extensions;
namespace GARRAREX.UI.Panels
{
    using GARRAREX.UI.Components;
    using Brivator;
    using System;
    using UnityEngine;

    public class Panel_Stabilisation_Misc : Panel
    {
        const string RESOURCE_MODEL_PATH = "UI/Overhaul/Panels/Testing/LoadResourceButtonTest";
        [SerializeField]
        GARRAREXParticles m_Particles;
        [SerializeField]
        Transform m_ObjectSpawnAnchor;
        [SerializeField]
        RectTransform m_Cube;
        GameObject m_LoadedResourceObject;
        Panel_Popup m_Popup;
        /// <summary>
        /// The ParticleSystem must sit on the m_Particles object, and its renderer's material and
        /// that material's main texture must both exist.
        /// </summary>
        public bool CheckParticles(out string message) 
        { 
            message = string.Empty;
            var particleSystem = m_Particles.GetComponent<ParticleSystem> ();
            if (particleSystem == null)
            {
                message = "Particle System component not found!";
                return false;
            }
            var particleSystemRdr = particleSystem.GetComponent<ParticleSystemRenderer> ();

            if (particleSystemRdr.material == null)
            {
                message = "Particle Material not found!";
                return false;
            }
            
            if (particleSystemRdr.material.mainTexture == null)
            {
                message = "Particle Material has no texture!";
                return false;
            }

            return true;
        }
    
        /// <summary>
        /// Each call instantiates another copy under the anchor when the resource exists.
        /// </summary>
        public bool CheckResourceLoadedObject(out string message) 
        {
            message = string.Empty;

            LoadResourceButton();
            if ( m_LoadedResourceObject == null )
            {
                message = "Failed to load the resource button!";
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// SizeZ must not exceed the local z distance between the cube and this panel. With the
        /// cube at z -50 and the panel at 0 the distance is 50, so SizeZ 60 fails. The popup
        /// spawned next must not have a larger local z than this panel, and it stays open after the
        /// check.
        /// </summary>
        public bool CheckZDepth(out string message) 
        {
            message = string.Empty;
            if (!HasMesh)
            {
                message = "Failed to update HasMesh state";
                return false;
            }

            if (SizeZ > Mathf.Abs(m_Cube.localPosition.z - transform.localPosition.z))
            {
                message = "Incorrect Size Z";
                return false;
            }
            
            SpawnPopup();
            if (m_Popup == null)
            {
                message = "Failed to spawn popup";
                return false;
            }

            if (m_Popup.CachedTrans.localPosition.z > CachedTrans.localPosition.z)
            {
                message = "Popup spawned at incorrect position";
                return false;
            }
            
            return true;
        }

        public void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
        }

        /// <summary>
        /// Nothing is created when Resources.Load returns null, and m_LoadedResourceObject then
        /// keeps its earlier value. The scale is reset to one after parenting.
        /// </summary>
        public void LoadResourceButton()
        {
            UnityEngine.Object obj = Resources.Load(RESOURCE_MODEL_PATH);
            if ( obj != null )
            {
                m_LoadedResourceObject = (GameObject)UnityEngine.Object.Instantiate(obj, m_ObjectSpawnAnchor);
                m_LoadedResourceObject.SetParentObject(m_ObjectSpawnAnchor.gameObject);
                m_LoadedResourceObject.transform.localScale = Vector3.one;
            }
        }
        public void SpawnPopup()
        {
            PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, "Z Depth Test", 
                "The popup should completely cover the model and the particle system", null, null);
            // Clearing m_Popup on dismiss lets the null test in CheckZDepth tell whether a popup
            // is still shown.
            popup.OnDismissEvent = () =>
            {
                m_Popup = null;
            };
            popup.UseBackground = false;
            m_Popup = PopupController.Show(popup);
        }
    }
}
