using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
	/// <summary>
	/// A player's profile picture on screen: shows the default picture while ProfileImgManager
	/// loads the player's one, then that; forgets its request when unloaded or loaded again.
	/// </summary>
	public class GARRAREXProfilePicture : RawImage
	{
		private string m_SouqaId;

		public void Load(string souqaId, ProfileImgData.eSize size)
		{
			Unload();
			m_SouqaId = souqaId;
			if (Services.ProfileImgManager.Load(this, souqaId, OnPictureLoaded, size))
			{
				LoadDefault();
			}
		}

		public void Load(Person person, ProfileImgData.eSize size)
		{
			Load(person?.CleanSouqaID, size);
		}

		/// <summary>The signed-in player's own picture.</summary>
		public void LoadUser(ProfileImgData.eSize size)
		{
			Load(Services.User, size);
		}

		public void LoadDefault()
		{
			texture = Services.ProfileImgManager.GetDefaultPicture();
		}

		public void Unload()
		{
			if (m_SouqaId != null && Services.Ref.ProfileImgManager.Exists)
			{
				Services.ProfileImgManager.Unload(this, m_SouqaId, OnPictureLoaded);
			}
			m_SouqaId = null;
		}

		private void OnPictureLoaded(string souqaId, Texture2D picture)
		{
			if (souqaId == m_SouqaId && picture != null)
			{
				texture = picture;
			}
		}
	}
}
