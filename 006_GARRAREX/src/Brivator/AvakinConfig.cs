using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// An avakin's whole config (body and outfit) as the game edits and generates it, with the
	/// visibility state that decides which of its items are shown.
	/// </summary>
	public class AvakinConfig
	{
		public enum VisibilityState
		{
			/// <summary>Everything the config holds is shown.</summary>
			Default,
			/// <summary>Back to everything shown, after a preview or undressing.</summary>
			Reset,
			/// <summary>Only the body: the outfit slots are hidden, underwear stays.</summary>
			Naked,
			/// <summary>As prepared for a preview or photo: the hidden slots stay hidden.</summary>
			Preview
		}

		public AvakinConfigJson Json { get; private set; }

		public VisibilityState CurrentState { get; private set; } = VisibilityState.Default;

		/// <summary>Set when slots were reverted, so the next equip pass tidies the config.</summary>
		public bool RequiresCleaning { get; set; }

		public AvakinConfig(AvakinConfigJson json)
		{
			Json = json ?? new AvakinConfigJson(AvakinConfigJson.FEMALE_CHARACTER);
		}

		/// <summary>The character, "female01" or "male01".</summary>
		public string Gender => Json.Character;

		public bool IsFemale => Json.IsFemale;

		/// <summary>The avakin's name.</summary>
		public string Name => Json.Name;

		public AvakinConfig Clone()
		{
			return new AvakinConfig(Json.Clone()) { CurrentState = CurrentState, RequiresCleaning = RequiresCleaning };
		}

		public List<ItemDetails> GetDetails()
		{
			return Json.GetDetails();
		}

		public ItemDetails TryGetDetails(string slot)
		{
			return Json.TryGetDetails(slot);
		}

		/// <summary>The animation in an animation slot ("set", "idle", ...); its values are empty when the slot has none.</summary>
		public AnimationDetails TryGetAnimation(string slot)
		{
			ItemDetails details = Json.TryGetDetails(slot);
			return new AnimationDetails(slot) { ItemId = details.ItemId, BundleName = details.BundleName };
		}

		/// <summary>An avakin object built from this config on the given layer (see Avakin.CreateFromConfig).</summary>
		public GameObject AvakinCreate(AvakinController.eAvatarType type, string souqaId, string qualitySettings, string effect, int layer, AvakinController.FinishedCallback finishedCallback)
		{
			GameObject avakin = Avakin.CreateFromConfig(type, this, souqaId, qualitySettings, effect, 0, finishedCallback);
			avakin.layer = layer;
			return avakin;
		}

		/// <summary>The slot's colour; null when the slot has none.</summary>
		public Color? GetColour(string slot)
		{
			return Json.ItemDetails.TryGetValue(slot, out ItemDetails details) && details.HasColour ? details.Color : null;
		}

		public void SetState(VisibilityState state)
		{
			CurrentState = state;
			switch (state)
			{
				case VisibilityState.Default:
				case VisibilityState.Reset:
					foreach (ItemDetails details in Json.ItemDetails.Values)
					{
						details.Hidden = false;
					}
					break;

				case VisibilityState.Naked:
					foreach (ItemDetails details in Json.ItemDetails.Values)
					{
						details.Hidden = OutfitConfig.IsOutfitSlot(details.SlotName) && details.SlotName != "underwear";
					}
					break;
			}
		}

		/// <summary>The ids of the items shown.</summary>
		public List<string> VisibleItemArray()
		{
			return Json.ItemDetails.Values.Where(x => x.HasActiveItem && !string.IsNullOrEmpty(x.ItemId)).Select(x => x.ItemId).ToList();
		}

		/// <summary>The config JSON; visibleOnly leaves hidden items out, withDetails writes placements.</summary>
		public string CreateJsonAvakin(bool visibleOnly, bool withDetails)
		{
			return Json.CreateJson(visibleOnly, withDetails);
		}

		/// <summary>Puts the gender's default item back in the slot, or empties it when it has none.</summary>
		public void RevertToDefault(string slot)
		{
			ItemDetails details = Json.TryGetDetails(slot);
			details.Clear();
			string bundle = AvakinConfigJson.GetDefaultItem(slot, IsFemale);
			if (!string.IsNullOrEmpty(bundle))
			{
				details.BundleName = bundle;
				details.ItemId = AvakinConfigJson.GetDefaultShopItem(slot, IsFemale)?.ID;
			}
		}

		/// <summary>The outfit's items in the given slots; a slot the outfit leaves empty is emptied.</summary>
		public void ApplyBaseConfig(OutfitConfig outfit, IEnumerable<string> slots)
		{
			foreach (string slot in slots)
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
			Json.HiddenUnderwear = outfit.HiddenUnderwear;
		}

		/// <summary>The outfit's items in the outfit slots; a slot the outfit leaves empty is emptied.</summary>
		public void ApplyOutfit(BaseConfig outfit)
		{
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

		/// <summary>
		/// Puts the default item back in each slot holding a player-made (UGC) item the player no
		/// longer owns; true when any slot changed.
		/// </summary>
		public UniTask<bool> RemoveUnownedItems()
		{
			bool removed = false;
			foreach (ItemDetails details in Json.ItemDetails.Values.ToList())
			{
				if (details.HasItemId && Ugc.Core.Utils.IsUgcItem(details.ItemId) && !GARRAREX.Services.User.IsItemIdOwned(details.ItemId))
				{
					RevertToDefault(details.SlotName);
					removed = true;
				}
			}
			return new UniTask<bool>(removed);
		}

		/// <summary>True when the config wears the look: the same item in each outfit slot, nothing more.</summary>
		public bool DoesOutfitMatch(OutfitConfig look)
		{
			if (look == null || look.Gender != Gender)
			{
				return false;
			}
			foreach (string slot in AvakinConfigJson.OutfitSlots)
			{
				ItemDetails worn = Json.ItemDetails.TryGetValue(slot, out ItemDetails details) && details.HasItem ? details : null;
				ItemDetails saved = look.Items.Find(x => x.SlotName == slot && x.HasItem);
				if ((worn == null) != (saved == null) || worn != null && (worn.ItemId != saved.ItemId || worn.BundleName != saved.BundleName))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Hides the excluded slots for the outfit's photo, then calls onReady.</summary>
		public void GetReadyForOutfitPhoto(IEnumerable<string> excludedSlots, Action onReady)
		{
			foreach (string slot in excludedSlots ?? Enumerable.Empty<string>())
			{
				if (Json.ItemDetails.TryGetValue(slot, out ItemDetails details))
				{
					details.Hidden = true;
				}
			}
			CurrentState = VisibilityState.Preview;
			onReady?.Invoke();
		}

		public override bool Equals(object obj)
		{
			return obj is AvakinConfig other && other.CreateJsonAvakin(false, true) == CreateJsonAvakin(false, true);
		}

		public override int GetHashCode()
		{
			return CreateJsonAvakin(false, true).GetHashCode();
		}
	}
}
