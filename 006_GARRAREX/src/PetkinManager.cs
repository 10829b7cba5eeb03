using System.Collections.Generic;
using Brivator;
using GARRAREX;
using UnityEngine;

/// <summary>
/// The petkins placed in the apartment: how many each room has, their models (built under
/// their placed objects) and the petkin tutorial, held back while a scene is being joined.
/// </summary>
public static class PetkinManager
{
	private const string PETKIN_NUX_KEY = "PetkinNUX";

	/// <summary>Set while a scene is joined; ForceShowPetkinNUX lifts it.</summary>
	public static bool BlockNUX;

	private static bool IsPetkin(PlacementObject placementObject)
	{
		ShopItem item = placementObject.GetShopItem();
		return item != null && item.PetkinParams != null && !string.IsNullOrEmpty(item.PetkinParams.Petkin);
	}

	private static List<PlacementObject> GetPlacedPetkins()
	{
		List<PlacementObject> petkins = new List<PlacementObject>();
		if (!Services.Ref.Apartment.Exists)
		{
			return petkins;
		}
		foreach (PlacementObject placementObject in Services.Apartment.GetPlacedObjects())
		{
			if (IsPetkin(placementObject))
			{
				petkins.Add(placementObject);
			}
		}
		return petkins;
	}

	/// <summary>How many petkins are placed in a room.</summary>
	public static int GetPetkinSpawnCount(int roomIndex)
	{
		int count = 0;
		foreach (PlacementObject petkin in GetPlacedPetkins())
		{
			if (petkin.m_PlacementZone == null || petkin.m_PlacementZone.GetRoomIndex() == roomIndex)
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>Builds the model of each placed petkin that has none yet, idling, under its placed object.</summary>
	public static void GeneratePetkins()
	{
		foreach (PlacementObject placed in GetPlacedPetkins())
		{
			if (placed.GetComponentInChildren<PetkinController>(true) != null)
			{
				continue;
			}
			ShopItem item = placed.GetShopItem();
			PetkinController controller = Petkin.CreateFromBundleName(item.PetkinParams.Petkin, "default", "default", (petkin, progress, bundle) =>
			{
				if (progress == PetkinController.eStateProgress.Finshed && petkin != null)
				{
					petkin.SetActive(true);
					PetkinController created = petkin.GetComponent<PetkinController>();
					created.ChangeAnimationState(Petkin.AnimState.eAnimState.idle);
					petkin.AddComponent<PetLogicController>();
				}
			}, item);
			controller.transform.SetParent(placed.transform, false);
		}
	}

	/// <summary>Lifts the join-time block and shows the petkin tutorial when the room has a petkin.</summary>
	public static void ForceShowPetkinNUX()
	{
		BlockNUX = false;
		if (Services.Ref.Apartment.Exists && GetPetkinSpawnCount(Services.Apartment.RoomIndex) > 0 && Services.Ref.NUXManager.Exists)
		{
			Services.NUXManager.OpenNUX(PETKIN_NUX_KEY);
		}
	}
}
