using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Petkins (avapets): their models, built from their bundles, and their data, loaded from and
	/// saved to the server.
	/// </summary>
	public static class Petkin
	{
		/// <summary>A state of the pet's animation and the clips it picks from (by weight).</summary>
		public class AnimState
		{
			public enum eAnimState
			{
				none,
				idle,
				walk,
				run,
				lay
			}

			public eAnimState m_Name;
			public float m_MinTwitchTime;
			public float m_MaxTwitchTime;
			public List<AnimEntry> m_BaseAnimations;
			public List<AnimEntry> m_TwitchAnimations;
		}

		public class AnimEntry
		{
			public string m_Name;
			public float m_Weight;
		}

		/// <summary>The petkin bundles' version (configuration "Versions").</summary>
		public static int FileVersion = 1;

		/// <summary>The actor name of a player's petkin in the live session.</summary>
		public static string GeneratePetkinName(string ownerSouqaId, string petkinDbId)
		{
			return ZString.Format("Petkin_{0}_{1}", ownerSouqaId, petkinDbId);
		}

		/// <summary>
		/// Builds a petkin model from its bundle (skin and animation set name its variants) under a
		/// new game object; the callback hears Finshed with the model, or Failed.
		/// </summary>
		public static PetkinController CreateFromBundleName(string bundleName, string skin, string animationSet,
			Action<GameObject, PetkinController.eStateProgress, object> callback, ShopItem item = null)
		{
			GameObject root = new GameObject(ZString.Concat("Petkin_", bundleName));
			root.SetActive(false);
			PetkinController controller = root.AddComponent<PetkinController>();
			// The platform's Petkin folder, as the room's PetkinComponent addresses a petkin's bundle.
			string url = ZString.Concat(Globals.DataURL("Petkin/", true, ""), bundleName, ".pkn");
			controller.Load(bundleName, skin, animationSet, url, callback);
			return controller;
		}

		/// <summary>Loads a player's petkin data; the callback hears whether it came and the data.</summary>
		public static void LoadPetkin(string ownerSouqaId, string petkinId, Action<bool, PetkinAttributeData> callback)
		{
			WebServices.PetkinGet(ownerSouqaId, petkinId).OnFinished += request =>
			{
				Dictionary<string, object> avapet = null;
				bool success = request.IsSuccess && request.ResponseData != null &&
					request.ResponseData.GetValidEntry("avapet", out avapet);
				callback?.Invoke(success, success ? PetkinAttributeData.FromJson(avapet) : null);
			};
		}

		/// <summary>
		/// Saves the petkin; with refresh the answer's levels are taken back into data. The callback
		/// hears whether it was saved.
		/// </summary>
		public static IWebRequest SavePetkin(PetkinAttributeData data, bool refresh, Action<bool, PetkinAttributeData> callback)
		{
			IWebRequest request = WebServices.PetkinSet(data.ToJson());
			request.OnFinished += finished =>
			{
				Dictionary<string, object> avapet = null;
				if (refresh && finished.IsSuccess && finished.ResponseData != null &&
					finished.ResponseData.GetValidEntry("avapet", out avapet))
				{
					data.Read(avapet);
				}
				callback?.Invoke(finished.IsSuccess, data);
			};
			return request;
		}
	}
}
