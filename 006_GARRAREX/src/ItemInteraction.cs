using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

/// <summary>
/// Makes an object of the scene (an avatar, a furniture item, a screen) have a context menu: its
/// name and picture, and its actions (Events). While enabled it is registered with the
/// ContextInteractionManager, which builds the menu entries from it.
/// </summary>
public class ItemInteraction : MonoBehaviour
{
	/// <summary>What kind of action an event is.</summary>
	public enum eInteraction
	{
		Default,
		AppTravel
	}

	private readonly List<BaseInteractionEvent> m_Events = new List<BaseInteractionEvent>();
	private string m_OverrideName;
	private string m_OverrideImage;
	private GameObject m_RootGameObject;

	public List<BaseInteractionEvent> Events => m_Events;

	/// <summary>The object the menu stands for; this object when not set.</summary>
	public GameObject RootGameObject
	{
		get => m_RootGameObject != null ? m_RootGameObject : gameObject;
		set => m_RootGameObject = value;
	}

	/// <summary>The shop item the object is, if any.</summary>
	public ShopItem Item { get; set; }

	/// <summary>The menu's title: the override, else the item's name, else the object's.</summary>
	public string DisplayName => !string.IsNullOrEmpty(m_OverrideName) ? m_OverrideName : Item != null ? Item.Name : RootGameObject.name;

	/// <summary>The menu's picture: the override, else the item's id (its thumbnail).</summary>
	public string SpriteName => !string.IsNullOrEmpty(m_OverrideImage) ? m_OverrideImage : Item?.ID;

	public void SetOverrideName(string name)
	{
		m_OverrideName = name;
		Services.ContextInteractionManager?.Refresh(this);
	}

	public void SetOverrideImage(string image)
	{
		m_OverrideImage = image;
		Services.ContextInteractionManager?.Refresh(this);
	}

	private void OnEnable()
	{
		Services.ContextInteractionManager?.Register(this);
	}

	private void OnDisable()
	{
		Services.ContextInteractionManager?.Unregister(this);
	}
}
