using System;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using UnityEngine;

/// <summary>
/// Paints the apartment's walls and floors while editing: a click selects the surface under the
/// pointer, a paint item or a colour then goes on the selected surface (a dragged item on the
/// surface under the pointer). A selection left untouched for SELECTION_TIMEOUT seconds is
/// dropped. The paint sub-state hears of it through the m_…Event callbacks.
/// </summary>
public class PaintSystem : MonoBehaviour
{
	private const float SELECTION_TIMEOUT = 15f;
	/// <summary>A camera drag ends when no drag came for this long.</summary>
	private const float DRAG_END_TIME = 0.2f;
	private const float RAY_LENGTH = 1000f;

	public static PaintSystem Instance { get; private set; }

	public Action<ShopItem, Color> m_RefreshColorScrollerEvent;
	public Action<Color> m_RefreshSelectedColourEvent;
	public Action<bool> m_DisplayClearButtonEvent;
	public Action<bool> m_TogglePlacingModeUIEvent;
	public Action<string> m_TriggerCategoryChangeEvent;
	public Action<PaintableSurface> m_SelectedPaintableSurfaceEvent;
	public Action<bool> m_FadeUIEvent;

	private PaintableSurface m_Selected;
	private float m_SelectionTime;
	private float m_LastDragTime = -1f;
	private bool m_Active;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Begin()
	{
		m_Active = true;
	}

	public void End()
	{
		m_Active = false;
		if (m_LastDragTime >= 0f)
		{
			m_LastDragTime = -1f;
			m_FadeUIEvent?.Invoke(false);
		}
	}

	public void ResetSelectionTimer()
	{
		m_SelectionTime = Time.unscaledTime;
	}

	private static bool IsFloor(PaintableSurface surface)
	{
		return surface.m_Name != null && surface.m_Name.StartsWith("Floor", StringComparison.Ordinal);
	}

	private void Select(PaintableSurface surface)
	{
		m_Selected = surface;
		ResetSelectionTimer();
		m_SelectedPaintableSurfaceEvent?.Invoke(surface);
		m_TogglePlacingModeUIEvent?.Invoke(true);
		m_DisplayClearButtonEvent?.Invoke(surface.m_BrushShopItem != null);
		m_RefreshColorScrollerEvent?.Invoke(surface.m_BrushShopItem, surface.m_Tint);
		m_TriggerCategoryChangeEvent?.Invoke(IsFloor(surface) ? "Floors" : "Walls");
	}

	public void Deselect()
	{
		if (m_Selected == null)
		{
			return;
		}
		m_Selected = null;
		m_SelectedPaintableSurfaceEvent?.Invoke(null);
		m_DisplayClearButtonEvent?.Invoke(false);
		m_RefreshColorScrollerEvent?.Invoke(null, Color.white);
		m_TogglePlacingModeUIEvent?.Invoke(false);
	}

	private PaintableSurface SurfaceUnderPointer()
	{
		Camera camera = PlacementSystem.Instance != null ? PlacementSystem.Instance.Camera : Camera.main;
		RaycastHit hit;
		if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, RAY_LENGTH))
		{
			return null;
		}
		return hit.collider.GetComponentInParent<PaintableSurface>();
	}

	/// <summary>Selects the surface under the pointer; a click on nothing paintable drops the selection.</summary>
	public void OnClick()
	{
		if (!m_Active)
		{
			return;
		}
		PaintableSurface surface = SurfaceUnderPointer();
		if (surface == null)
		{
			Deselect();
		}
		else if (surface != m_Selected)
		{
			Select(surface);
		}
	}

	/// <summary>A drag moves the camera; the panel fades while it lasts.</summary>
	public void OnDrag()
	{
		if (!m_Active)
		{
			return;
		}
		if (m_LastDragTime < 0f)
		{
			m_FadeUIEvent?.Invoke(true);
		}
		m_LastDragTime = Time.unscaledTime;
	}

	/// <summary>
	/// Paints item on the selected surface (onSelected) or on the one under the pointer, keeping
	/// its tint. A floor item goes only on floors and a wall item only on walls.
	/// </summary>
	public void TriggerPaint(ShopItem item, bool onSelected = true)
	{
		if (!m_Active || item == null)
		{
			return;
		}
		PaintableSurface surface = onSelected ? m_Selected : SurfaceUnderPointer();
		if (surface == null)
		{
			return;
		}
		bool floorItem = item.Category == ShopItemIndex.FloorsCategory.Index();
		if (floorItem != IsFloor(surface))
		{
			return;
		}
		if (surface != m_Selected)
		{
			Select(surface);
		}

		string url = Globals.DataURL(ZString.Concat(item.BundlePathAsString, item.BundleName, item.BundleExtensionAsString));
		Services.ResourceManager.Get<AssetBundle>(url, ResourceOptions.Default().SetVersion(item.FileVersion).SetAllChannelMask(), (Future<AssetBundle> result) =>
		{
			Texture2D texture = result.IsSuccess && result.Get() != null ? result.Get().LoadAsset<Texture2D>("mainAsset") : null;
			if (texture == null || surface == null)
			{
				LogService.LogWarning(ZString.Format("PaintSystem: no paint texture for item {0}", item.ID));
				return;
			}
			surface.Set(item, texture, surface.m_Tint);
			PlacementSystem.MarkAsEdited();
			if (surface == m_Selected)
			{
				ResetSelectionTimer();
				m_DisplayClearButtonEvent?.Invoke(true);
				m_RefreshColorScrollerEvent?.Invoke(item, surface.m_Tint);
			}
		});
	}

	/// <summary>Tints the selected surface's paint.</summary>
	public void TriggerPaint(Color color)
	{
		if (!m_Active || m_Selected == null || m_Selected.m_BrushShopItem == null)
		{
			return;
		}
		Texture2D texture = m_Selected.m_SharedMaterial != null ? m_Selected.m_SharedMaterial.mainTexture as Texture2D : null;
		m_Selected.Set(m_Selected.m_BrushShopItem, texture, color);
		PlacementSystem.MarkAsEdited();
		ResetSelectionTimer();
		m_RefreshSelectedColourEvent?.Invoke(color);
	}

	/// <summary>Takes the paint off the selected surface.</summary>
	public void RevertCurrentSurface()
	{
		if (m_Selected == null)
		{
			return;
		}
		m_Selected.Set(null, null, Color.white);
		PlacementSystem.MarkAsEdited();
		ResetSelectionTimer();
		m_DisplayClearButtonEvent?.Invoke(false);
		m_RefreshColorScrollerEvent?.Invoke(null, Color.white);
	}

	private void Update()
	{
		if (!m_Active)
		{
			return;
		}
		if (m_LastDragTime >= 0f && Time.unscaledTime - m_LastDragTime > DRAG_END_TIME)
		{
			m_LastDragTime = -1f;
			m_FadeUIEvent?.Invoke(false);
		}
		if (m_Selected != null && Time.unscaledTime - m_SelectionTime > SELECTION_TIMEOUT)
		{
			Deselect();
		}
	}
}
