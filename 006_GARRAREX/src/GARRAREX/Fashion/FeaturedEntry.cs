/*
 * Reads a featured entry from a parsed dictionary. LoadData reports at once whether a name is
 * present, then fetches both pictures, each reporting success or failure through m_LoadAction with
 * its eLoaded tag. DestoryData cancels fetches still pending and unloads any pictures received.
 * m_LoadAction must be set before LoadData, or nothing is reported.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The featured fashion entry the contest list names ("featured": "username",
	/// "processed_username", "profile_image_url", "image_url"). LoadData reports the name at once
	/// and each picture as it arrives through m_LoadAction; DestoryData lets the pictures go.
	/// </summary>
	public class FeaturedEntry
	{
		/// <summary>
		/// Says which part a report is about; Username is reported during LoadData itself, the
		/// pictures only once their fetch ends.
		/// </summary>
		public enum eLoaded
		{
			Username,
			Profile,
			Contest
		}

		public Action<eLoaded, bool> m_LoadAction;

		public string Username { get; }
		public string ProcessedUsername { get; }
		public Texture2D ProfileTexture { get; private set; }
		public Texture2D ContestTexture { get; private set; }

		private readonly string m_ProfileImageURL;
		private readonly string m_ContestImageURL;
		private Future<Texture2D> m_ProfileRequest;
		private Future<Texture2D> m_ContestRequest;

		public FeaturedEntry(Dictionary<string, object> data)
		{
			data.GetValidEntry("username", out string username);
			data.GetValidEntry("processed_username", out string processedUsername);
			data.GetValidEntry("profile_image_url", out m_ProfileImageURL);
			data.GetValidEntry("image_url", out m_ContestImageURL);
			Username = username;
			ProcessedUsername = processedUsername;
		}

		public void LoadData()
		{
			// An empty or missing name is reported as not loaded.
			m_LoadAction?.Invoke(eLoaded.Username, !string.IsNullOrEmpty(Username));
			m_ProfileRequest = LoadTexture(m_ProfileImageURL, eLoaded.Profile, texture => ProfileTexture = texture);
			m_ContestRequest = LoadTexture(m_ContestImageURL, eLoaded.Contest, texture => ContestTexture = texture);
		}

		public void DestoryData()
		{
			// Pending fetches are cancelled, then received pictures are unloaded and cleared, so a
			// second call does nothing more.
			m_ProfileRequest?.AttemptCancel();
			m_ContestRequest?.AttemptCancel();
			m_ProfileRequest = null;
			m_ContestRequest = null;
			if (ProfileTexture != null)
			{
				Services.ResourceManager.Unload(ProfileTexture);
				ProfileTexture = null;
			}
			if (ContestTexture != null)
			{
				Services.ResourceManager.Unload(ContestTexture);
				ContestTexture = null;
			}
		}

		private Future<Texture2D> LoadTexture(string url, eLoaded loaded, Action<Texture2D> store)
		{
			// With no URL the failure is reported at once and no request is made, so the matching
			// request field stays null.
			if (string.IsNullOrEmpty(url))
			{
				m_LoadAction?.Invoke(loaded, false);
				return null;
			}

			// On success the picture is stored before the report, so a handler of m_LoadAction can
			// already read ProfileTexture or ContestTexture.
			return Services.ResourceManager.Get<Texture2D>(global::Globals.EvaluateCDNUrl(url), null, result =>
			{
				if (result.IsSuccess)
				{
					store(result.Get());
				}
				m_LoadAction?.Invoke(loaded, result.IsSuccess);
			});
		}
	}
}
