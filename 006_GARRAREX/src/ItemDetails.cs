using System;
using System.Collections.Generic;
using System.Globalization;
using AvakinBody;
using UnityEngine;

/// <summary>
/// One slot of an avakin config: the item in it (id and bundle), its colours and its placement
/// (x, y, scale, rotation in Details, plus the hand depth). In the config JSON it is one row of
/// "FaceDetails": key, id, filename, colour, colour2, details and the hand depth (HandSlots);
/// the rows the plugin builds from name the slot "fileKey" and the placement "Texture_RECT".
/// </summary>
public class ItemDetails
{
	public const string KEY_SLOT = "key";
	public const string KEY_ID = "id";
	public const string KEY_BUNDLE = "filename";
	public const string KEY_COLOUR = "colour";
	public const string KEY_COLOUR_TWO = "colour2";
	public const string KEY_DETAILS = "details";
	/// <summary>The plugin's row keys for the slot and the placement.</summary>
	public const string KEY_PLUGIN_SLOT = "fileKey";
	public const string KEY_PLUGIN_DETAILS = "Texture_RECT";

	public string SlotName { get; private set; }
	public string ItemId { get; set; }
	public string BundleName { get; set; }
	public float ValmetixDepth { get; set; }

	/// <summary>Kept in the config but not shown (a visibility state or an outfit photo hides it).</summary>
	public bool Hidden { get; set; }

	private Vector4 m_Details;
	private Color m_Color;
	private Color m_ColorTwo;

	public ItemDetails(string slotName)
	{
		SlotName = slotName;
	}

	public bool HasItem => !string.IsNullOrEmpty(BundleName);

	public bool HasActiveItem => HasItem && !Hidden;

	public bool HasItemId => !string.IsNullOrEmpty(ItemId);

	public bool HasColour { get; private set; }

	public bool HasColourTwo { get; private set; }

	/// <summary>The item's colour; setting it gives the slot a colour (HasColour).</summary>
	public Color Color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			HasColour = true;
		}
	}

	/// <summary>The second colour of a two-colour item (EAConstants.ItemsWithTwoColours).</summary>
	public Color ColorTwo
	{
		get { return m_ColorTwo; }
		set
		{
			m_ColorTwo = value;
			HasColourTwo = true;
		}
	}

	/// <summary>The slot takes placement details (EAConstants.ModifableSlots lists it).</summary>
	public bool AllowDetails => Enum.TryParse(SlotName, out AvakinEnums.eSlots slot) && EAConstants.ModifableSlots != null && EAConstants.ModifableSlots.ContainsKey(slot);

	/// <summary>x, y, scale, rotation.</summary>
	public Vector4 GetDetails()
	{
		return m_Details;
	}

	public void SetDetails(Vector4 details)
	{
		m_Details = details;
	}

	public void Clear()
	{
		ItemId = null;
		BundleName = null;
		m_Details = Vector4.zero;
		ValmetixDepth = 0f;
	}

	public ItemDetails Clone()
	{
		return (ItemDetails)MemberwiseClone();
	}

	public bool IsSameAs(ItemDetails other)
	{
		return other != null
			&& SlotName == other.SlotName
			&& ItemId == other.ItemId
			&& BundleName == other.BundleName
			&& HasColour == other.HasColour && (!HasColour || m_Color == other.m_Color)
			&& HasColourTwo == other.HasColourTwo && (!HasColourTwo || m_ColorTwo == other.m_ColorTwo)
			&& m_Details == other.m_Details
			&& ValmetixDepth == other.ValmetixDepth;
	}

	/// <summary>The row; withDetails writes the placement, forPlugin the plugin's keys.</summary>
	public Dictionary<string, object> ToJson(bool withDetails, bool forPlugin = false)
	{
		var json = new Dictionary<string, object> { { forPlugin ? KEY_PLUGIN_SLOT : KEY_SLOT, SlotName } };
		if (!string.IsNullOrEmpty(ItemId))
		{
			json[KEY_ID] = ItemId;
		}
		if (!string.IsNullOrEmpty(BundleName))
		{
			json[KEY_BUNDLE] = BundleName;
		}
		if (HasColour)
		{
			json[KEY_COLOUR] = ColourToString(m_Color);
		}
		if (HasColourTwo)
		{
			json[KEY_COLOUR_TWO] = ColourToString(m_ColorTwo);
		}
		if (withDetails && m_Details != Vector4.zero)
		{
			json[forPlugin ? KEY_PLUGIN_DETAILS : KEY_DETAILS] = string.Format(CultureInfo.InvariantCulture, "({0:F3},{1:F3},{2:F3},{3:F3})", m_Details.x, m_Details.y, m_Details.z, m_Details.w);
		}
		if (withDetails)
		{
			Valmetix.HandSlots.WriteDepth(json, SlotName, ValmetixDepth);
		}
		return json;
	}

	/// <summary>Reads one "FaceDetails" entry; null when it names no slot.</summary>
	public static ItemDetails FromJson(Dictionary<string, object> json)
	{
		if (json == null || !((json.TryGetValue(KEY_SLOT, out object slot) || json.TryGetValue(KEY_PLUGIN_SLOT, out slot)) && slot is string slotName) || string.IsNullOrEmpty(slotName))
		{
			return null;
		}
		var details = new ItemDetails(slotName)
		{
			ItemId = json.TryGetValue(KEY_ID, out object id) ? id as string : null,
			BundleName = json.TryGetValue(KEY_BUNDLE, out object bundle) ? bundle as string : null,
			ValmetixDepth = Valmetix.HandSlots.ReadDepth(json, Valmetix.HandSlots.IsAdjustable(slotName)),
		};
		if (json.TryGetValue(KEY_COLOUR, out object colour) && TryParseColour(colour as string, out Color parsed))
		{
			details.Color = parsed;
		}
		if (json.TryGetValue(KEY_COLOUR_TWO, out object colourTwo) && TryParseColour(colourTwo as string, out Color parsedTwo))
		{
			details.ColorTwo = parsedTwo;
		}
		if ((json.TryGetValue(KEY_DETAILS, out object placement) || json.TryGetValue(KEY_PLUGIN_DETAILS, out placement)) && TryParseVector4(placement as string, out Vector4 vector))
		{
			details.m_Details = vector;
		}
		return details;
	}

	/// <summary>"r, g, b, a" with 0-255 channels.</summary>
	public static string ColourToString(Color colour)
	{
		Color32 c = colour;
		return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", c.r, c.g, c.b, c.a);
	}

	public static bool TryParseColour(string text, out Color colour)
	{
		colour = default;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string[] parts = text.Split(',');
		if (parts.Length < 3)
		{
			return false;
		}
		byte[] channels = { 255, 255, 255, 255 };
		for (int i = 0; i < parts.Length && i < 4; ++i)
		{
			if (!byte.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out channels[i]))
			{
				return false;
			}
		}
		colour = new Color32(channels[0], channels[1], channels[2], channels[3]);
		return true;
	}

	/// <summary>"(x,y,z,w)"; also reads "(x,y,z)" with w 0.</summary>
	public static bool TryParseVector4(string text, out Vector4 vector)
	{
		vector = Vector4.zero;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
		if (parts.Length < 3)
		{
			return false;
		}
		for (int i = 0; i < parts.Length && i < 4; ++i)
		{
			if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
			{
				return false;
			}
			vector[i] = value;
		}
		return true;
	}
}
