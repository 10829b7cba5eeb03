using Brivator;
using GARRAREX;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Where the front end shows the player's favourite petkin (m_FavouritePetkinId, when owned and the
/// settings show it): its model is the child "Petkin" that FrontendController shows and hides.
/// Pressing it opens the petkin's tab (State_PetkinTab).
/// </summary>
public class PetkinFEContainer : MonoBehaviour, IPointerClickHandler
{
	public static string m_FavouritePetkinId = string.Empty;

	private const string PETKIN_NAME = "Petkin";

	private ShopItem m_Petkin;
	private string m_ShownId;

	private void Update()
	{
		string id = LifeSettings.FavouritePetkin ? m_FavouritePetkinId : string.Empty;
		if (id == m_ShownId || !Services.Ref.Shop.Exists || !Services.Ref.User.Exists)
		{
			return;
		}
		m_ShownId = id;
		Transform shown = transform.Find(PETKIN_NAME);
		if (shown != null)
		{
			Destroy(shown.gameObject);
		}
		m_Petkin = string.IsNullOrEmpty(id) ? null : Services.Shop.GetItemSync(id);
		if (m_Petkin == null || !Services.User.IsItemOwned(m_Petkin))
		{
			m_Petkin = null;
			return;
		}
		PetkinController petkin = Petkin.CreateFromBundleName(m_Petkin.BundleName, "default", "default", (go, progress, bundle) =>
		{
			if (progress == PetkinController.eStateProgress.Finshed && go != null)
			{
				go.GetComponent<PetkinController>().ChangeAnimationState(Petkin.AnimState.eAnimState.idle);
				FrontendController.RefreshPetkin();
			}
		}, m_Petkin);
		petkin.name = PETKIN_NAME;
		petkin.transform.SetParent(transform, false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_Petkin != null)
		{
			Services.GameStateManager.Push<State_PetkinTab>(new State_PetkinTab.StateData { m_SouqaID = Services.User.SouqaID, m_Petkin = m_Petkin });
		}
	}
}
