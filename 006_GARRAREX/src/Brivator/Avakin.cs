using System;
using System.Collections.Generic;
using GARRAREX;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Brivator
{
	/// <summary>
	/// Creates avakin objects: one built from a config, or the plain "who" mannequin. Holds the
	/// CDN root of the avakin assets and the named generation settings (texture size, shininess)
	/// that creators choose by name.
	/// </summary>
	public static partial class Avakin
	{
		/// <summary>One named set of generation settings.</summary>
		public class AvakinSetting
		{
			public string m_Name;
			public int m_TextureResolution;
			public int m_ForceShininessLevel;
			public bool m_UseFullPbrTextureSize;
			public float m_DynamicTextureScale = 1f;
			public float m_MipmapBias;

			public AvakinSetting(string name, int textureResolution)
			{
				m_Name = name;
				m_TextureResolution = textureResolution;
			}
		}

		public const string DEFAULT_SETTINGS = "Default";
		public const string MOVEMENT_PREFAB = "Movement/MovementPrefab";

		/// <summary>The avakin assets' root URL, ending in '/'.</summary>
		public static string CustomAssetURL = string.Empty;

		/// <summary>
		/// The generation settings by name; the first is used for a name not listed. The quality
		/// settings and the server's graphics overrides change them in place.
		/// </summary>
		public static readonly List<AvakinSetting> AvakinSettings = new List<AvakinSetting>
		{
			new AvakinSetting(DEFAULT_SETTINGS, 512),
			new AvakinSetting("FrontEnd", 1024),
			new AvakinSetting("LiveSelf", 512),
			new AvakinSetting("LiveOthers", 256)
		};

		public static AvakinSetting GetSettings(string name)
		{
			AvakinSetting setting = AvakinSettings.Find(x => x.m_Name == name);
			return setting ?? AvakinSettings[0];
		}

		/// <summary>
		/// A new object named goName with an AvakinController that builds config (as souqaId);
		/// finishedCallback reports the build's progress. The object is returned at once.
		/// </summary>
		public static GameObject CreateFromConfig(AvakinController.eAvatarType type, AvakinConfig config, string souqaId, string qualitySettings, string effect, int generatePriority, AvakinController.FinishedCallback finishedCallback, bool debugMode = false, string goName = "avakin")
		{
			var avakin = new GameObject(goName);
			AvakinController controller = avakin.AddComponent<AvakinController>();
			// The legacy Animation the avakin's clips (behaviours, actions) are played on.
			avakin.AddComponent<Animation>();
			controller.SetControllerType(type);
			controller.Initialise(souqaId, GetSettings(qualitySettings), effect, generatePriority, debugMode);
			controller.SetConfig(config, false);
			controller.Regenerate(finishedCallback).Forget();
			return avakin;
		}

		/// <summary>A new object named name with the who mannequin loaded, for previews.</summary>
		public static GameObject CreateWho(string name, string qualitySettings, string effect = "Default")
		{
			var who = new GameObject(name);
			AvakinController controller = who.AddComponent<AvakinController>();
			controller.SetControllerType(AvakinController.eAvatarType.NonScene);
			controller.Initialise(string.Empty, GetSettings(qualitySettings), effect, 0, false);
			controller.ActivateWho();
			return who;
		}

		/// <summary>
		/// The player's avakin in a scene that moves avatars over UDP needs the movement prefab;
		/// it is added once.
		/// </summary>
		public static void CheckRequiresMovementPrefabAdding(AvakinController controller, bool requiresMovement)
		{
			if (!requiresMovement || controller == null || controller.GetComponentInChildren<MovementSystem.Movement>() != null)
			{
				return;
			}
			GameObject prefab = Resources.Load<GameObject>(MOVEMENT_PREFAB);
			if (prefab == null)
			{
				LogService.LogError("Avakin: movement prefab missing: " + MOVEMENT_PREFAB);
				return;
			}
			GameObject movement = Object.Instantiate(prefab, controller.transform, false);
			// The movement moves the avakin itself (the live avatar's root), not its own object.
			movement.GetComponent<MovementSystem.MovementTransformAdaptor>()?.SetTransform(controller.transform);
		}

		/// <summary>
		/// The transform at path ('/'-separated names) under root, each step searched depth first;
		/// null when a step is missing.
		/// </summary>
		public static Transform FindChildRecursive(Transform root, string path)
		{
			Transform current = root;
			foreach (string step in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				current = FindDescendant(current, step);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		private static Transform FindDescendant(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}
			}
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform found = FindDescendant(parent.GetChild(i), name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
