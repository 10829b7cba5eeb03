using System;
using System.Collections.Generic;

namespace AvakinBody
{
	/// <summary>
	/// The avakin's slots: body parts, clothes and accessories, the tattoo zones and the animation
	/// slots. A slot's name is its shop subcategory (State_ShopItemViewer parses one into the
	/// other), so the names stay as the data writes them.
	/// </summary>
	public static class AvakinEnums
	{
		public enum eSlots
		{
			_INVALID = -1,
			skin,
			head,
			hair,
			hair2,
			rhair,
			ears,
			eyes,
			eyebrows,
			mouths,
			contour,
			makeup,
			facepaint,
			facialhair,
			hands,
			fingernails,
			torso,
			legs,
			feet,
			socks,
			underwear,
			outfit,
			hat,
			headwear,
			glasses,
			neck,
			back,
			handacc,
			bodymorphs,
			tattoos,
			LockedBodyPartTattoos,
			BodyZtattoos,
			UpperNeckZtattoos,
			ChestZtattoos,
			StomachZtattoos,
			UpperBackZtattoos,
			LowerBackZtattoos,
			BackZtattoos,
			ShoulderLeftZtattoos,
			ShoulderRightZtattoos,
			UpperArmLeftZtattoos,
			UpperArmRightZtattoos,
			ForeArmLeftZtattoos,
			ForeArmRightZtattoos,
			HandLeftZtattoos,
			HandRightZtattoos,
			MidSideLeftZtattoos,
			MidSideRightZtattoos,
			PelvisLeftZtattoos,
			PelvisRightZtattoos,
			UpperLegLeftZtattoos,
			UpperLegRightZtattoos,
			LowerLegLeftZtattoos,
			LowerLegRightZtattoos,
			FeetZtattoos,
			set,
			idle,
			walk,
			run,
			sit,
			interaction,
			interdance,
			interpose,
			_MAX
		}

		private static readonly Dictionary<eSlots, string> s_Names = BuildNames();

		private static Dictionary<eSlots, string> BuildNames()
		{
			var names = new Dictionary<eSlots, string>();
			foreach (eSlots slot in Enum.GetValues(typeof(eSlots)))
			{
				names[slot] = slot.ToString();
			}

			return names;
		}

		/// <summary>The slot's name, as its shop subcategory writes it.</summary>
		public static string GetName(eSlots slot)
		{
			return s_Names.TryGetValue(slot, out string name) ? name : slot.ToString();
		}
	}
}
