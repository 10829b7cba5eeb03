using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GARRAREX
{
	/// <summary>
	/// Spawns particle effects: UI effects from the prefabs under Resources "Particles/UI", kept by
	/// an id until removed; one-shot world effects described by net action data ("particle"
	/// entries); and the VFX systems that games-framework bundles describe in JSON.
	/// </summary>
	public class ParticleManager
	{
		private const string UI_PARTICLE_PATH = "Particles/UI/";
		private const string PARTICLE_PATH = "Particles/";

		/// <summary>
		/// What a "particle" entry of a net action asks for: the prefab (under Resources
		/// "Particles"), the transform it follows, an offset from it, a uniform scale and how long
		/// it lives (0 or less: until its systems stop).
		/// </summary>
		public class ParticleSpawnParams
		{
			public string PrefabName;
			public Transform Parent;
			public Vector3 Offset;
			public float Scale = 1f;
			public float Duration;
		}

		private static readonly Dictionary<string, GameObject> s_Spawned = new Dictionary<string, GameObject>();

		/// <summary>
		/// Instantiates the UI effect at lPath under lParent (at its origin) and keeps it under lID;
		/// an effect already kept under lID is removed first. Returns the effect, or null when its
		/// prefab is not found.
		/// </summary>
		public static GameObject Spawn(string lID, string lPath, Transform lParent)
		{
			Remove(lID);
			GameObject lPrefab = Resources.Load<GameObject>(UI_PARTICLE_PATH + lPath);
			if (lPrefab == null)
			{
				LogService.LogError("ParticleManager could not find particle: " + lPath);
				return null;
			}

			GameObject lParticle = Object.Instantiate(lPrefab, lParent, false);
			lParticle.transform.localPosition = Vector3.zero;
			s_Spawned[lID] = lParticle;
			return lParticle;
		}

		/// <summary>
		/// Destroys the effect kept under lID, if any.
		/// </summary>
		public static void Remove(string lID)
		{
			if (s_Spawned.TryGetValue(lID, out GameObject lParticle))
			{
				s_Spawned.Remove(lID);
				if (lParticle != null)
				{
					Object.Destroy(lParticle);
				}
			}
		}

		/// <summary>
		/// Reads a "particle" entry: "prefab" (required), "offset" ([x, y, z]), "scale" and
		/// "duration". Returns null when the entry names no prefab or no parent is given.
		/// </summary>
		public static ParticleSpawnParams CreateParticleSpawnParams(Transform lParent, Dictionary<string, object> lData)
		{
			if (lParent == null || lData == null || !lData.GetValidEntry("prefab", out string lPrefabName) || string.IsNullOrEmpty(lPrefabName))
			{
				return null;
			}

			ParticleSpawnParams lParams = new ParticleSpawnParams
			{
				PrefabName = lPrefabName,
				Parent = lParent
			};
			lData.GetValidEntry("offset", out lParams.Offset, Vector3.zero);
			lData.GetValidEntry("scale", out lParams.Scale, 1f);
			lData.GetValidEntry("duration", out lParams.Duration, 0f);
			return lParams;
		}

		/// <summary>
		/// Plays a one-shot effect: instantiated under the parent at the offset, started, and
		/// destroyed after its duration (or its systems' own length when none is given).
		/// </summary>
		public static GameObject Spawn(ParticleSpawnParams lParams)
		{
			GameObject lPrefab = Resources.Load<GameObject>(PARTICLE_PATH + lParams.PrefabName);
			if (lPrefab == null)
			{
				LogService.LogError("ParticleManager could not find particle: " + lParams.PrefabName);
				return null;
			}

			GameObject lParticle = Object.Instantiate(lPrefab, lParams.Parent, false);
			lParticle.transform.localPosition = lParams.Offset;
			lParticle.transform.localScale = Vector3.one * lParams.Scale;

			float lLifetime = lParams.Duration;
			foreach (ParticleSystem lSystem in lParticle.GetComponentsInChildren<ParticleSystem>())
			{
				lSystem.Play(false);
				if (lParams.Duration <= 0f)
				{
					lLifetime = Mathf.Max(lLifetime, lSystem.main.duration + lSystem.main.startLifetime.constant);
				}
			}
			Object.Destroy(lParticle, lLifetime);
			return lParticle;
		}

		/// <summary>
		/// Builds the VFX system a bundle describes: one child per entry of its "systems" list,
		/// each a particle system whose "material" names one of lMaterials (or whose "texture"
		/// names one of lTextures, given a plain material), with its "duration", "loop",
		/// "lifetime", "speed", "size", "max_particles" and "rate" when given. Returns null when
		/// the description has no systems.
		/// </summary>
		public GameObject CreateVFXSystem(Dictionary<string, object> lSystemData, string lName, Dictionary<string, Material> lMaterials, Dictionary<string, Texture2D> lTextures)
		{
			if (!lSystemData.GetValidEntry("systems", out Dictionary<string, object>[] lSystems) || lSystems.Length == 0)
			{
				LogService.LogError("ParticleManager VFX system has no systems: " + lName);
				return null;
			}

			GameObject lRoot = new GameObject(lName);
			for (int i = 0; i < lSystems.Length; i++)
			{
				Dictionary<string, object> lEntry = lSystems[i];
				lEntry.GetValidEntry("name", out string lSystemName, lName + "_" + i);
				GameObject lSystemObject = new GameObject(lSystemName);
				lSystemObject.transform.SetParent(lRoot.transform, false);
				if (lEntry.GetValidEntry("position", out Vector3 lPosition))
				{
					lSystemObject.transform.localPosition = lPosition;
				}

				ParticleSystem lSystem = lSystemObject.AddComponent<ParticleSystem>();
				ParticleSystem.MainModule lMain = lSystem.main;
				if (lEntry.GetValidEntry("duration", out float lDuration))
				{
					lMain.duration = lDuration;
				}
				if (lEntry.GetValidEntry("loop", out bool lLoop))
				{
					lMain.loop = lLoop;
				}
				if (lEntry.GetValidEntry("lifetime", out float lLifetime))
				{
					lMain.startLifetime = lLifetime;
				}
				if (lEntry.GetValidEntry("speed", out float lSpeed))
				{
					lMain.startSpeed = lSpeed;
				}
				if (lEntry.GetValidEntry("size", out float lSize))
				{
					lMain.startSize = lSize;
				}
				if (lEntry.GetValidEntry("max_particles", out int lMaxParticles))
				{
					lMain.maxParticles = lMaxParticles;
				}
				if (lEntry.GetValidEntry("rate", out float lRate))
				{
					ParticleSystem.EmissionModule lEmission = lSystem.emission;
					lEmission.rateOverTime = lRate;
				}

				ParticleSystemRenderer lRenderer = lSystemObject.AddComponent<ParticleSystemRenderer>();
				if (lEntry.GetValidEntry("material", out string lMaterialName) && lMaterials.TryGetValue(lMaterialName, out Material lMaterial))
				{
					lRenderer.sharedMaterial = lMaterial;
				}
				else if (lEntry.GetValidEntry("texture", out string lTextureName) && lTextures.TryGetValue(lTextureName, out Texture2D lTexture))
				{
					lRenderer.sharedMaterial = new Material(Shader.Find("Particles/Standard Unlit")) { mainTexture = lTexture };
				}
			}
			return lRoot;
		}
	}
}
