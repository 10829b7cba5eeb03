/*
 * Maps element data onto a Unity Scrollbar: interactability, direction, transition, navigation
 * mode, value, handle size and step count. SetupElementData fills the fields, and
 * PopulateComponent copies them onto the component and keeps it. SetComponentsFromIDs then wires
 * up the target graphic and the handle, which needs the component kept by PopulateComponent.
 * UpdateElement re-applies every field to the kept component after the base update.
 */
using System;
using System.Collections.Generic;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class ScrollBarElement : AbstractHomebrewElement
    {
        /// <summary>
        /// These defaults apply when a key is absent, e.g. a handle covering a tenth of the track
        /// (0.1) and continuous movement (0 steps).
        /// </summary>
        public bool m_Interactable = true;
        public Scrollbar.Direction m_ScrollDirection = Scrollbar.Direction.LeftToRight;
        public float m_ScrollValue = 0f;
        public Selectable.Transition m_Transition = Selectable.Transition.ColorTint;
        public Navigation.Mode m_Navigation = Navigation.Mode.Automatic;
        public float m_HandleSize = 0.1f;
        public int m_NumberSteps = 0;
        public GARRAREXImageElement m_BackgroundImage;
        /// <summary>
        /// Prefixed with a clone ID to find the handle among the panel's references.
        /// </summary>
        public string m_HandleImageID;

        /// <summary>
        /// Null until PopulateComponent runs, and SetActive and SetComponentsFromIDs both
        /// dereference it.
        /// </summary>
        private Scrollbar m_ScrollBarElement = null;

        public ScrollBarElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(Scrollbar), parentID, panelRef, elementData)
        {

        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var kvp in elementData)
            {
                switch (kvp.Key)
                {
                    case "Interactable":
                        m_Interactable = Convert.ToBoolean(elementData[kvp.Key]);
                        break;

                    case "Direction":
                        // Enum.Parse is case-sensitive here and throws on an unknown name, e.g.
                        // "leftToRight". Transition and Navigation behave the same way.
                        m_ScrollDirection = (Scrollbar.Direction)Enum.Parse(typeof(Scrollbar.Direction), elementData[kvp.Key].ToString());
                        break;

                    case "Transition":
                        m_Transition = (Selectable.Transition)Enum.Parse(typeof(Selectable.Transition), elementData[kvp.Key].ToString());
                        break;

                    case "Navigation":
                        m_Navigation = (Navigation.Mode)Enum.Parse(typeof(Navigation.Mode), elementData[kvp.Key].ToString());
                        break;

                    case "ScrollValue":
                        m_ScrollValue = Convert.ToSingle(elementData[kvp.Key]);
                        break;

                    case "HandleSize":
                        m_HandleSize = Convert.ToSingle(elementData[kvp.Key]);
                        break;

                    case "NumberOfSteps":
                        // In Unity a value of 0 keeps the scrollbar continuous, while values above
                        // 1 snap it to that many positions.
                        m_NumberSteps = Convert.ToInt32(elementData[kvp.Key]);
                        break;

                    case "HandleImageID":
                        m_HandleImageID = elementData[kvp.Key].ToString();
                        break;
                }
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            m_ScrollBarElement = (Scrollbar)componentObject;
            m_ScrollBarElement.interactable = m_Interactable;
            m_ScrollBarElement.transition = m_Transition;

            // A fresh Navigation carries only the mode, so its other fields take their defaults
            // and replace any explicit navigation set earlier.
            Navigation nav = new Navigation { mode = m_Navigation };
            m_ScrollBarElement.navigation = nav;

            m_ScrollBarElement.direction = m_ScrollDirection;
            m_ScrollBarElement.value = m_ScrollValue;
            m_ScrollBarElement.size = m_HandleSize;
            m_ScrollBarElement.numberOfSteps = m_NumberSteps;
            return m_ScrollBarElement;
        }

        public override void SetActive(bool active)
        {
            m_ScrollBarElement.gameObject.SetActive(active);
        }

        public override void SetComponentsFromIDs(string cloneID = "")
        {
            // The target graphic comes from a GARRAREXImage on the scrollbar's own object. Without
            // one, the existing target graphic stays.
            GARRAREXImage image = m_ScrollBarElement.gameObject.GetComponent<GARRAREXImage>();
            if (image != null)
            {
                m_ScrollBarElement.targetGraphic = image;
            }

            // The handle ID is prefixed with cloneID, so for example clone "A_" with handle
            // "Handle" looks up "A_Handle". If no reference is found, handleRect is left
            // unchanged.
            RectTransform handle = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<RectTransform>(cloneID + m_HandleImageID);
            if (handle != null)
            {
                m_ScrollBarElement.handleRect = handle;
            }
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            // Rewrites every field on the component, so any runtime change to those properties is
            // overwritten.
            if (m_ScrollBarElement != null)
                PopulateComponent(m_ScrollBarElement);
        }
    }
}
