using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Data;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// One entry of the travel configuration's games list ("Travel" → "Games" → "Data"), read by
/// TravelProcessor: its name, description, image and place in the list. The "Type" key picks the
/// subclass.
/// </summary>
public abstract class TravelGameData
{
	public string Name { get; private set; } = string.Empty;
	public string Description { get; private set; } = string.Empty;
	public string ImagePath { get; private set; }
	/// <summary>Lower values are listed first.</summary>
	public int Priority { get; private set; }

	/// <summary>Whether the entry can be pressed; ComingSoon entries cannot.</summary>
	public virtual bool Interactable => true;

	private Texture2D m_Image;
	private bool m_Cancelled;

	public virtual void Deserialise(Dictionary<string, object> data)
	{
		data.GetValidEntry("Name", out string name, string.Empty);
		data.GetValidEntry("Description", out string description, string.Empty);
		data.GetValidEntry("Image", out string imagePath, null);
		data.GetValidEntry("Priority", out int priority, 0);
		Name = name;
		Description = description;
		ImagePath = imagePath;
		Priority = priority;
	}

	/// <summary>Loads the entry's image (once, then kept); the callback gets null without one or on failure.</summary>
	public void GetImage(Action<Texture2D> callback)
	{
		m_Cancelled = false;
		if (m_Image != null || string.IsNullOrEmpty(ImagePath))
		{
			callback?.Invoke(m_Image);
			return;
		}
		Services.ResourceManager.Get<Texture2D>(Globals.EvaluateCDNUrl(ImagePath), null, result =>
		{
			if (m_Cancelled)
			{
				return;
			}
			m_Image = result.IsSuccess ? result.Get() : null;
			callback?.Invoke(m_Image);
		});
	}

	/// <summary>Drops an image load still running, so its callback does not reach a reused cell.</summary>
	public void Cleanup()
	{
		m_Cancelled = true;
	}
}

/// <summary>A game that is a scene: "AreaId" names the area it joins.</summary>
public class SceneTravelGameData : TravelGameData
{
	public SpaceInfoDataObject SceneData { get; private set; }

	public override void Deserialise(Dictionary<string, object> data)
	{
		base.Deserialise(data);
		data.GetValidEntry("AreaId", out int areaId, -1);
		SetArea(new Area { areaId = areaId, title = Name, header = new HeaderData() });
	}

	/// <summary>
	/// Takes the zone's data of its area (its players, capacity, gating), as a spot has it; its header names it as
	/// the zone's spots name themselves (the list's details and Enter read it), with the game's name and description.
	/// </summary>
	public void SetArea(Area area)
	{
		area.header.Title = area.header.nameOverride = Name;
		area.header.descriptionOverride = Description;
		SceneData = new SpaceInfoDataObject(area);
	}
}

/// <summary>A game reached by a deep link ("Link").</summary>
public class DeepLinkTravelGameData : TravelGameData
{
	public string Link { get; private set; }

	public override void Deserialise(Dictionary<string, object> data)
	{
		base.Deserialise(data);
		data.GetValidEntry("Link", out string link, string.Empty);
		Link = link;
	}
}

/// <summary>A game that is announced but cannot be played yet.</summary>
public class ComingSoonTravelGameData : TravelGameData
{
	public override bool Interactable => false;
}

/// <summary>
/// One featured apartment of the travel configuration ("OpenApartments" → "Featured" → "Data"):
/// its area id, its place in the list, and the date it must have been last updated before
/// ("UpdatedBefore", en-GB text) to be shown.
/// </summary>
public class SceneTravelApartmentData
{
	public int Id { get; private set; }
	public int Priority { get; private set; }
	public string UpdatedBefore { get; private set; }

	/// <summary>False when the entry has no area id.</summary>
	public bool Deserialise(Dictionary<string, object> data)
	{
		if (!data.GetValidEntry("Id", out int id) || id <= 0)
		{
			return false;
		}
		data.GetValidEntry("Priority", out int priority, 0);
		data.GetValidEntry("UpdatedBefore", out string updatedBefore, null);
		Id = id;
		Priority = priority;
		UpdatedBefore = updatedBefore;
		return true;
	}
}
