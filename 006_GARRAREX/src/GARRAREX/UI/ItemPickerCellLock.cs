/*
 * Styles and shows a lock overlay on an item picker cell. Initialise disables the cell's button
 * whenever the item is locked and shows the overlay only in that case. In the Fashion picker state
 * it picks a silver or gold sprite, localised text and tint from the item's tags. Every other
 * locked state gets a translucent black sliced panel with the text hidden.
 */
using System;
using System.Collections.Generic;
using Inventory.Interfaces;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
    public class ItemPickerCellLock : MonoBehaviour
    {
        [SerializeField] private Components.GARRAREXButton m_Btn;
        [SerializeField] private Image m_Img;
        [SerializeField] private Components.GARRAREXTextMeshProUGUI m_Txt;
        [SerializeField] private Image m_ImgLock;
        [SerializeField] private List<Sprite> m_Sprites;
        /// <summary>
        /// Tints used by the lock styles: the translucent black is for the non-fashion panel, while
        /// silver and gold colour both the text and the padlock icon of their fashion lock.
        /// </summary>
        private static readonly Color BlackAlpha = new Color(0f, 0f, 0f, 0.75f);
        private static readonly Color SilverColour = new Color(0.49f, 0.49f, 0.49f, 1f);
        private static readonly Color GoldColour = new Color(0.65f, 0.52f, 0.05f, 1f);
        /// <summary>
        /// Maps each lock kind to the name of its sprite in m_Sprites. Lookups match on
        /// Sprite.name, so if a sprite asset is renamed, List.Find returns null for that lookup.
        /// </summary>
        private static readonly Dictionary<string, string> Paths = new Dictionary<string, string>()
        {
            { ItemPickerCellLock.None, ItemPickerCellLock.NonePath },
            { ItemPickerCellLock.Silver, ItemPickerCellLock.SilverPath },
            { ItemPickerCellLock.Gold, ItemPickerCellLock.GoldPath },
        };

        private const string None = "None";
        private const string Silver = "FEATURE_Fashion_Game_Silver";
        private const string Gold = "FEATURE_Fashion_Game_Gold";

        private const string NonePath = "button";
        private const string SilverPath = "LockedSilver";
        private const string GoldPath = "LockedGold";
        private const string SilverLockTextKey = "ItemPicker_LockedSilver";
        private const string GoldLockTextKey = "ItemPicker_LockedGold";

        public void Initialise(bool locked, IItemPickerItem item, ItemPickerState type)
        {
            m_Btn.enabled = !locked;

            if (locked)
            {
                if (type != ItemPickerState.Design && type == ItemPickerState.Fashion)
                {
                    // Silver is checked first, so an item tagged both silver and gold shows the
                    // silver lock. An item with neither tag keeps the sprite, text and colours the
                    // overlay had from its previous use.
                    if (item.ContainsTag(ShopItemIndex.FashionSilverTag.Index()))
                    {
                        m_Img.overrideSprite = m_Sprites.Find((Sprite s) => s.name == Paths[ItemPickerCellLock.Silver]);
                        m_Txt.text = Brivator.Localisation.GetText(SilverLockTextKey);
                        m_Txt.color = SilverColour;
                        m_ImgLock.color = SilverColour;
                    }
                    else if (item.ContainsTag(ShopItemIndex.FashionGoldTag.Index()))
                    {
                        m_Img.overrideSprite = m_Sprites.Find((Sprite s) => s.name == Paths[ItemPickerCellLock.Gold]);
                        m_Txt.text = Brivator.Localisation.GetText(GoldLockTextKey);
                        m_Txt.color = GoldColour;
                        m_ImgLock.color = GoldColour;
                    }

                    // White and Simple draw the tier sprite unchanged, replacing the black tint
                    // and sliced mode that the other branch sets on this same Image.
                    m_Img.color = Color.white;
                    m_Img.type = Image.Type.Simple;
                    m_Txt.gameObject.SetActive(true);
                }
                else
                {
                    m_Txt.gameObject.SetActive(false);
                    m_Img.overrideSprite = m_Sprites.Find((Sprite s) => s.name == Paths[ItemPickerCellLock.None]);
                    m_Img.color = BlackAlpha;
                    m_Img.type = Image.Type.Sliced;
                    m_ImgLock.color = Color.black;
                }
            }

            // Unlocked cells hide the overlay entirely and leave its earlier styling in place.
            gameObject.SetActive(locked);
        }
    }
}
