using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Norravik.Smartfox;
using Smartfox;

/// <summary>
/// LifeClient's area aux data: the named values the zone keeps for the current area beside its
/// scene ("me"/"aux" asks for them, "me"/"saux" sets one), and the room music's hooks into them:
/// the music manager sends its sync points through it, asks for the stored ones, hears those the
/// owner broadcasts, and counts the radios and visualisers placed in the apartment.
/// </summary>
public partial class LifeClient
{
	private void SetAuxDataProcessors(SmartFoxConnection lConnection)
	{
		lConnection.SetProcessor("aux", OnAreaAuxData);

		if (Services.Ref.AvaBeatsManager.Exists)
		{
			Services.AvaBeatsManager._SendAuxData = SendAreaAuxDataField;
			Services.AvaBeatsManager._ReceiveAuxData = lField =>
			{
				GetAreaAuxDataField();
				return m_CurrentArea != null;
			};
			Services.AvaBeatsManager.countAreaPlacementItemsWithCall = CountPlacedItemsWithTag;
			Services.AvaBeatsManager.getRadioTagShopItemsCall = PlacedItemsWithTag;
		}
	}

	/// <summary>
	/// Entering a scene, the room music is loaded before the room's radios are counted (an
	/// apartment's load counts them), so that its first initialisation does not reset the count.
	/// </summary>
	private static void PrepareRoomMusic()
	{
		if (Services.Ref.AvaBeatsManager.Exists)
		{
			Services.AvaBeatsManager.CheckInitialised();
		}
	}

	/// <summary>A user came or went: the room music's owner sends his state again for a newcomer.</summary>
	private static void RoomMusicUsersChanged()
	{
		if (Services.Ref.AvaBeatsManager.Exists)
		{
			Services.AvaBeatsManager.SceneUsersChanged();
		}
	}

	/// <summary>Sets one of the current area's values; broadcast, the others in the room get it too.</summary>
	private bool SendAreaAuxDataField(string lField, string lValue, bool lBroadcast = false)
	{
		if (m_CurrentArea == null)
		{
			return false;
		}

		SmartFoxWrapper.SendXt("me", "saux", new Hashtable { { "id", m_CurrentArea.areaId }, { "f", lField }, { "v", lValue }, { "b", lBroadcast } });
		return true;
	}

	/// <summary>
	/// The area's values ("d"), asked for or broadcast by its owner: the room music follows them, and
	/// the request radio (its "playlist") and drive mode are handed them too, and so are EvleNo's camera
	/// framing (with first person and avatar size/speed) and free camera, as its loader hands them on.
	/// </summary>
	private void OnAreaAuxData(Dictionary<string, object> lJsonData)
	{
		if (!lJsonData.GetValidEntry("d", out Dictionary<string, object> values))
		{
			return;
		}

		if (Services.Ref.AvaBeatsManager.Exists)
		{
			Services.AvaBeatsManager.CloudCallbackSyncData(values);
		}

		Valmetix.Radio.OnAuxData(values);
		Valmetix.Drive.OnAuxData(values);
		EvleNo.CameraFraming.OnAuxData(values);
		EvleNo.FreeCam.OnAuxData(values);
	}

	private static int CountPlacedItemsWithTag(int lTagIndex)
	{
		return PlacedItemsWithTag(lTagIndex).Count;
	}

	/// <summary>The ids of the apartment's placed items that carry the tag.</summary>
	private static List<string> PlacedItemsWithTag(int lTagIndex)
	{
		if (!Services.Ref.Apartment.Exists)
		{
			return new List<string>();
		}

		return Services.Apartment.GetPlacedObjects()
			.Select(lObject => lObject.GetShopItem())
			.Where(lItem => lItem != null && lItem.ContainsTag(lTagIndex))
			.Select(lItem => lItem.ID)
			.ToList();
	}
}
