using System.Collections.Generic;

namespace Brivator
{
	public partial class AvakinConfig
	{
		/// <summary>
		/// Dresses the avakin in a stored outfit: each outfit slot takes the outfit's item, or is
		/// emptied when the outfit leaves it empty. The body slots stay as they are.
		/// </summary>
		public void ApplyOutfit(BaseConfig outfit)
		{
			if (outfit == null)
			{
				return;
			}
			foreach (string slot in AvakinConfigJson.OutfitSlots)
			{
				ItemDetails item = outfit.Items.Find(x => x.SlotName == slot);
				if (item != null && (item.HasItem || item.HasColour))
				{
					Json.ItemDetails[slot] = item.Clone();
				}
				else
				{
					Json.ItemDetails.Remove(slot);
				}
			}
		}
	}
}
