using UnityEngine;

/// <summary>Where the front end shows the player's favourite petkin; m_FavouritePetkinId is the one shown.</summary>
public class PetkinFEContainer : MonoBehaviour
{
	public static string m_FavouritePetkinId = string.Empty;
}
