using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using UnityEngine;
using UnityEngine.Rendering;

namespace Brivator
{
	/// <summary>
	/// An avakin generator (AvakinGenerator_V1 or AvakinGenerator_V2): it queues one request per
	/// avakin object, builds the avakin's meshes and textures from its config and hands them back
	/// as integration data; it also holds the shared who model and LoD models.
	/// </summary>
	public interface IAvatarGenerator
	{
		[Flags]
		public enum GenerationFlags
		{
			None = 0,
			BodyMorphs = 1 << 0,
			UseFullPbrTextureSize = 1 << 1,
			HighResNonPBR = 1 << 2,
			PrimaryAvatar = 1 << 3
		}

		AvakinTextureStreamSystem TextureStreamingSystem { get; }

		string[] RigMapCache { get; }

		void InitializeAssetVersionData(Dictionary<string, int> lData, Dictionary<string, uint> textureFormatData);

		void Shutdown();

		bool HasPendingRequest(GameObject gameObject);

		bool HasActiveRequestThatCanBeCancelled(GameObject gameObject);

		Future<AvakinIntegrationData> Generate(string lUserID, GameObject lGameObject, int lPriority, string lPrevConfigJson, AvakinConfig lNextConfigJson, int lTextureSize, float lDynamicTextureScale, float lMipmapBias, AvakinGraphicsManager.ResolutionType resType, AvakinIntegrationData lCurrentIntegrationData, Action<Future<AvakinIntegrationData>> lFinishedCallback, LightProbeUsage llightProbeUsage = LightProbeUsage.BlendProbes, int lShininess = 0, GenerationFlags flags = GenerationFlags.BodyMorphs);

		void CancelRequest(GameObject lGameObject);

		void CancelAll();

		AvakinGraphicsManager.ResolutionType DetermineWhatResolutionIsNeeded(string userID);

		IFuture PreLoadWho();

		IFuture PreLoadStaticLoDModel();

		IFuture PreLoadAnimatedLoDModel();

		bool LoadRig(GameObject lGameObject, bool lUseWhoModel = true);

		bool LoadWho(GameObject lGameObject);

		bool LoadStaticLoDModel(GameObject lGameObject);

		bool LoadAnimatedLoDModel(GameObject lGameObject);

		void CleanupWhoMeshMaterials(GameObject whoOwner);
	}
}
