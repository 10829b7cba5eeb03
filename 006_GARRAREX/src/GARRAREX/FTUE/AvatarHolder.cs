using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.FTUE
{
	/// <summary>
	/// One candidate avatar of the FTUE's avatar select, built from the server's entry
	/// ({"id", "config": the avakin's config}; without "config" the entry itself is the config)
	/// under the given parent, hidden until built. IsReady once its build has finished.
	/// </summary>
	public class AvatarHolder : IDisposable
	{
		public UIAvakin UIAvatar { get; private set; }

		/// <summary>The avatar's id and its body and outfit, as the player would take them.</summary>
		public DefaultAvakin AvakinData { get; private set; }

		public bool IsReady { get; private set; }

		public AvatarHolder(Dictionary<string, object> config, Transform parent)
		{
			config.GetValidEntry("id", out string id, string.Empty);
			if (!config.GetValidEntry("config", out Dictionary<string, object> avakinJson) || avakinJson == null)
			{
				avakinJson = config;
			}
			AvakinConfig avakinConfig = new AvakinConfig(new AvakinConfigJson(avakinJson));
			AvakinData = new DefaultAvakin(id, new ConfigHolder(new RootConfig(avakinConfig), new OutfitConfig(avakinConfig)));

			UIAvatar = new UIAvakin();
			UIAvatar.GenerateAvakin(avakinConfig.IsFemale, false, OnGenerated, avakinConfig, hideUntilGenerated: true);
			if (UIAvatar.GObject != null && parent != null)
			{
				UIAvatar.GObject.transform.SetParent(parent, false);
			}
			if (UIAvatar.GObject != null)
			{
				// The collider on the avakin's own object that the avatar select's tap ray meets
				// (its hit's AvakinController), as the avakin's art would bring it (see
				// AvakinController.ActivateCollider); a capsule around it, as the photo-mode one.
				// Only the candidates get it here: the placement and paint rays take no layer mask.
				CapsuleCollider collider = UIAvatar.GObject.AddComponent<CapsuleCollider>();
				collider.height = 2f;
				collider.radius = 0.4f;
				collider.center = new Vector3(0f, 1f, 0f);
			}
		}

		private void OnGenerated(GameObject avakin, AvakinController.eStateProgress progress)
		{
			if (progress == AvakinController.eStateProgress.Finished)
			{
				IsReady = true;
			}
		}

		public void Dispose()
		{
			UIAvatar?.DeleteAvakin();
			IsReady = false;
		}
	}
}
