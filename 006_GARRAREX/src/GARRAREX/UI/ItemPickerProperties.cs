/*
 * Shows the properties panel for one avatar slot: either a colour palette for the first or second
 * colour, or a set of sliders for details. Setup records the slot, mode, avatar and colour
 * settings, activates the panel and fills the chosen sub-panel. Refresh later re-reads the
 * avatar's values for the same mode without touching the title. The back button only raises
 * OnBackPressed.
 */
using System;
using Inventory.Interfaces;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using static EAConstants;

namespace GARRAREX.UI
{
    public class ItemPickerProperties : MonoBehaviour
    {
        public enum State
        {
            None,
            ColourOne,
            ColourTwo,
            Detail
        }

        private State m_Type;

        [SerializeField] private GARRAREXTextMeshProUGUI m_Title;
        [SerializeField] private Panel_EASliders m_SliderParent;
        [SerializeField] private Panel_EAColours m_ColourParent;

        public Action OnBackPressed;
        public Action<ItemDetails> OnAddToUndo;
        public Action<Color> OnColourPressed;
        private EditableAvakin m_EditableAvakin;
        public ColorSettings ColourSettings { get; private set; }
        public Color32 DefaultColour { get; private set; }

        /// <summary>
        /// Holds _MAX until Setup assigns a slot.
        /// </summary>
        public AvakinBody.AvakinEnums.eSlots Slot { get; private set; } =
            AvakinBody.AvakinEnums.eSlots._MAX;

        public void Setup(string title, AvakinBody.AvakinEnums.eSlots slot, State type,
            EditableAvakin avakin, ColorSettings colourSettings, Color32 defaultColor)
        {
            gameObject.SetActive(true);

            m_Type = type;
            m_EditableAvakin = avakin;
            Slot = slot;
            ColourSettings = colourSettings;
            DefaultColour = defaultColor;

            m_Title.text = title;

            switch (m_Type)
            {
                // None leaves both sub-panels in whatever visibility they already had.
                case State.None:
                {
                    break;
                }
                case State.ColourOne:
                case State.ColourTwo:
                {
                    // The delegate is copied here, so OnColourPressed, like OnAddToUndo for
                    // sliders, must be assigned before Setup. Reassigning it afterwards does not
                    // reach the sub-panel.
                    m_ColourParent.OnColourPressed = OnColourPressed;
                    // The palette starts from the slot's current colour, looked up by the slot
                    // enum's name, and also gets the default colour.
                    m_ColourParent.Setup(colourSettings,
                        m_EditableAvakin.ModifiableConfig.GetColour(slot.ToString()),
                        (Color32?)DefaultColour, true);
                    m_ColourParent.gameObject.SetActive(true);
                    m_SliderParent.gameObject.SetActive(false);
                    break;
                }
                case State.Detail:
                {
                    m_SliderParent.OnAddToUndo = OnAddToUndo;
                    // Sliders use the body setting for the avatar's gender and the slot's enum
                    // name.
                    m_SliderParent.Initialise(m_EditableAvakin, Slot,
                        GetBodySetting(
                            m_EditableAvakin.AvakinGender == EditableAvakin.eGender.female,
                            AvakinBody.AvakinEnums.GetName(Slot)));
                    m_ColourParent.gameObject.SetActive(false);
                    m_SliderParent.gameObject.SetActive(true);
                    break;
                }
            }

            // Runs for every mode, after the sub-panel is set up.
            Valmetix.HandSlots.OnProperties(this, slot, m_Title);
        }

        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }

        public void Refresh()
        {
            switch (m_Type)
            {
                case State.None:
                {
                    break;
                }
                case State.ColourOne:
                case State.ColourTwo:
                {
                    // Value needs the slot to have a colour in the config; a null colour throws
                    // InvalidOperationException. Refresh relies on the avatar and slot stored by
                    // Setup, so Setup must run first.
                    m_ColourParent.SetCurrentColour(m_EditableAvakin.ModifiableConfig.GetColour(Slot.ToString()).Value);
                    break;
                }
                case State.Detail:
                {
                    // Detail mode repeats the slider setup from Setup with the same arguments.
                    m_SliderParent.Initialise(m_EditableAvakin, Slot,
                        GetBodySetting(
                            m_EditableAvakin.AvakinGender == EditableAvakin.eGender.female,
                            AvakinBody.AvakinEnums.GetName(Slot)));
                    break;
                }
            }
        }
    }
}
