using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// A petkin's needs as the server keeps them ("avapet"): thirst, hunger and affection each
/// stored as a level (0 to 1) and the time (Unix seconds) it was last raised; each drains over
/// DRAIN_SECONDS and can be raised again once its cooldown is over. Attention follows the
/// most recent care of any kind. The mood is the mean of the four.
/// </summary>
public class PetkinAttributeData
{
	public enum eAttribute
	{
		Thirst,
		Hunger,
		Affection,
		Attention
	}

	public enum eMood
	{
		Happy,
		Content,
		Sad
	}

	private const long DRAIN_SECONDS = 24 * 60 * 60;
	private const long COOLDOWN_SECONDS = 4 * 60 * 60;
	private const float RAISE = 0.5f;
	private static readonly string[] KEYS = { "thirst", "hunger", "affection" };

	private readonly float[] m_Levels = new float[3];
	private readonly long[] m_RaisedAt = new long[3];

	public event Action<PetkinAttributeData> AttributesUpdatedEventHandler;

	public string OwnerSouqaId { get; private set; }
	public string PetkinDbId { get; private set; }
	public string ItemId { get; private set; }
	public string Name { get; set; }
	/// <summary>Unix seconds.</summary>
	public long DateOfAdoption { get; private set; }

	private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

	/// <summary>The pet in a server answer's "avapet" document.</summary>
	public static PetkinAttributeData FromJson(Dictionary<string, object> json)
	{
		PetkinAttributeData data = new PetkinAttributeData();
		json.GetValidEntry("owner_id", out string owner, string.Empty);
		json.GetValidEntry("avapet_id", out string id, string.Empty);
		json.GetValidEntry("item_id", out string item, string.Empty);
		json.GetValidEntry("name", out string name, string.Empty);
		json.GetValidEntry("adopted", out long adopted, 0L);
		data.OwnerSouqaId = owner;
		data.PetkinDbId = id;
		data.ItemId = item;
		data.Name = name;
		data.DateOfAdoption = adopted;
		data.Read(json);
		return data;
	}

	/// <summary>Takes the levels of a server answer and tells the listeners.</summary>
	public void Read(Dictionary<string, object> json)
	{
		for (int i = 0; i < KEYS.Length; ++i)
		{
			if (json.GetValidEntry(KEYS[i], out Dictionary<string, object> attribute))
			{
				attribute.GetValidEntry("level", out m_Levels[i], 0f);
				attribute.GetValidEntry("raised", out m_RaisedAt[i], 0L);
			}
		}
		AttributesUpdatedEventHandler?.Invoke(this);
	}

	/// <summary>The document the server keeps: name, levels and times.</summary>
	public Dictionary<string, object> ToJson()
	{
		Dictionary<string, object> json = new Dictionary<string, object>
		{
			{ "owner_id", OwnerSouqaId },
			{ "avapet_id", PetkinDbId },
			{ "item_id", ItemId },
			{ "name", Name },
			{ "adopted", DateOfAdoption }
		};
		for (int i = 0; i < KEYS.Length; ++i)
		{
			json[KEYS[i]] = new Dictionary<string, object> { { "level", m_Levels[i] }, { "raised", m_RaisedAt[i] } };
		}
		return json;
	}

	/// <summary>The level now, after draining since it was last raised.</summary>
	public float GetAttributeValue01(eAttribute attribute)
	{
		if (attribute == eAttribute.Attention)
		{
			long last = Math.Max(m_RaisedAt[0], Math.Max(m_RaisedAt[1], m_RaisedAt[2]));
			return Math.Clamp(1f - (float)(Now - last) / DRAIN_SECONDS, 0f, 1f);
		}
		int i = (int)attribute;
		return Math.Clamp(m_Levels[i] - (float)(Now - m_RaisedAt[i]) / DRAIN_SECONDS, 0f, 1f);
	}

	/// <summary>Seconds until the attribute can be raised again; 0 when it can now.</summary>
	public long GetCurrentCooldown(eAttribute attribute)
	{
		if (attribute == eAttribute.Attention)
		{
			return 0;
		}
		return Math.Max(0, m_RaisedAt[(int)attribute] + COOLDOWN_SECONDS - Now);
	}

	/// <summary>
	/// Raises an attribute whose cooldown is over, tells the listeners and saves the pet;
	/// ignored while cooling down.
	/// </summary>
	public void IncreaseActiveAttribute(eAttribute attribute)
	{
		if (attribute == eAttribute.Attention || GetCurrentCooldown(attribute) > 0)
		{
			return;
		}
		int i = (int)attribute;
		m_Levels[i] = Math.Min(1f, GetAttributeValue01(attribute) + RAISE);
		m_RaisedAt[i] = Now;
		AttributesUpdatedEventHandler?.Invoke(this);
		Brivator.Petkin.SavePetkin(this, false, null);
	}

	public eMood MoodType
	{
		get
		{
			float sum = 0f;
			foreach (eAttribute attribute in Enum.GetValues(typeof(eAttribute)))
			{
				sum += GetAttributeValue01(attribute);
			}
			float mean = sum / 4f;
			return mean > 0.66f ? eMood.Happy : mean > 0.33f ? eMood.Content : eMood.Sad;
		}
	}
}
