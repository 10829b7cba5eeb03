using System;
using UnityEngine;

namespace GARRAREX.UI
{
    /// <summary>
    /// A shop cell for an apartment or other space: its main picture rather than a thumbnail, and an
    /// owned flag.
    /// </summary>
    public class ShopApartmentCell : ShopBaseCell
    {
        [SerializeField] private GameObject m_OwnedFlag;

        public override void Initialise(ShopItem item, Action<ShopBaseCell> callback)
        {
            base.Initialise(item, callback);
            UpdateFlags(item);
        }

        public void UpdateFlags(ShopItem item)
        {
            if (item != null)
            {
                m_OwnedFlag.SetActive(Services.User.IsItemIdOwned(item.ID));
            }
        }
    }
}
