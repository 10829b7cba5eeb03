using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Networking;

namespace GARRAREX.UI
{
	/// <summary>
	/// The players' profile pictures, by Souqa id: each is fetched once from the CDN
	/// (profile/&lt;id&gt;_&lt;size&gt;.png), kept, and handed to every owner that asked for it while
	/// it loaded. The player's own picture is set by UpdateUserProfile when he makes it.
	/// </summary>
	[ServiceImplementation]
	public class ProfileImgManager
	{
		readonly Dictionary<string, Texture2D> m_Pictures = new Dictionary<string, Texture2D>();
		readonly Dictionary<string, List<(object Owner, Action<string, Texture2D> Callback)>> m_Waiting = new Dictionary<string, List<(object, Action<string, Texture2D>)>>();
		Texture2D m_DefaultPicture;

		/// <summary>The picture shown while none is loaded: a blank white one.</summary>
		public Texture2D GetDefaultPicture()
		{
			if (m_DefaultPicture == null)
			{
				m_DefaultPicture = new Texture2D(2, 2);
				m_DefaultPicture.SetPixels(new[] { Color.white, Color.white, Color.white, Color.white });
				m_DefaultPicture.Apply();
			}
			return m_DefaultPicture;
		}

		/// <summary>
		/// Hands the picture to the callback now when it is kept (false), or when it has loaded
		/// (true: show the default meanwhile). Nothing is asked for an empty id (true).
		/// </summary>
		public bool Load(object owner, string souqaId, Action<string, Texture2D> callback, ProfileImgData.eSize size)
		{
			if (string.IsNullOrEmpty(souqaId))
			{
				return true;
			}
			if (m_Pictures.TryGetValue(souqaId, out Texture2D picture))
			{
				callback?.Invoke(souqaId, picture);
				return false;
			}
			if (!m_Waiting.TryGetValue(souqaId, out var waiting))
			{
				waiting = new List<(object, Action<string, Texture2D>)>();
				m_Waiting[souqaId] = waiting;
				FetchAsync(souqaId, size).Forget();
			}
			waiting.Add((owner, callback));
			return true;
		}

		/// <summary>Forgets what this owner waits for under this id (with this callback, or all its callbacks).</summary>
		public void Unload(object owner, string souqaId, Action<string, Texture2D> callback = null)
		{
			if (souqaId != null && m_Waiting.TryGetValue(souqaId, out var waiting))
			{
				waiting.RemoveAll(w => w.Owner == owner && (callback == null || w.Callback == callback));
			}
		}

		/// <summary>
		/// Forgets every kept picture but the player's own (on entering a scene, whose players are
		/// others); one asked for again is fetched anew. Owners still waiting keep waiting.
		/// </summary>
		public void Unload()
		{
			string souqaId = Services.User?.CleanSouqaID;
			Texture2D own = null;
			bool hasOwn = !string.IsNullOrEmpty(souqaId) && m_Pictures.TryGetValue(souqaId, out own);
			m_Pictures.Clear();
			if (hasOwn)
			{
				m_Pictures[souqaId] = own;
			}
		}

		/// <summary>Keeps the player's new picture and hands it to whoever waits for it.</summary>
		public void UpdateUserProfile(Texture2D picture)
		{
			string souqaId = Services.User?.CleanSouqaID;
			if (string.IsNullOrEmpty(souqaId) || picture == null)
			{
				return;
			}
			m_Pictures[souqaId] = picture;
			Deliver(souqaId, picture);
		}

		async UniTaskVoid FetchAsync(string souqaId, ProfileImgData.eSize size)
		{
			string url = new Uri(new Uri(WebServices.Environment.APIEndpoint), "cdn/profile/" + UnityWebRequest.EscapeURL(souqaId) + "_" + (int)size + ".png").ToString();
			using (UnityWebRequest request = UnityWebRequest.Get(url))
			{
				await request.SendWebRequest();
				Texture2D picture = null;
				if (request.result == UnityWebRequest.Result.Success)
				{
					picture = new Texture2D(2, 2);
					if (!picture.LoadImage(request.downloadHandler.data))
					{
						picture = null;
					}
				}
				if (picture != null)
				{
					m_Pictures[souqaId] = picture;
				}
				Deliver(souqaId, picture);
			}
		}

		void Deliver(string souqaId, Texture2D picture)
		{
			if (!m_Waiting.TryGetValue(souqaId, out var waiting))
			{
				return;
			}
			m_Waiting.Remove(souqaId);
			foreach (var (_, callback) in waiting)
			{
				callback?.Invoke(souqaId, picture);
			}
		}
	}
}
