using System;
using System.Collections.Generic;
using GARRAREX.Async.Tasks.Hidden;
using GARRAREX.Containers;
using GARRAREX.Graphics.WebP;
using Unity.Collections;
using UnityEngine;
using Valmetix;

namespace Brivator
{
	/// <summary>
	/// What one generation hands back: which parts changed, the model (when the plugin built one),
	/// the head scale and the expression images.
	/// </summary>
	public class AvakinGenerationData
	{
		public AvakinUpdateFlags m_UpdateFlags;
		public LockwoodModel m_Model;
		public float? m_HeadScale;
		public Image m_EyeImage;
		public Image m_EyebrowImage;
		public Image m_MouthImage;
		public List<NativeBuffer> m_EyeCompressedData = new List<NativeBuffer>();
		public List<NativeBuffer> m_EyebrowCompressedData = new List<NativeBuffer>();
		public List<NativeBuffer> m_MouthCompressedData = new List<NativeBuffer>();
	}

	/// <summary>
	/// One avakin generation, run off the main thread: it compares the previous config with the
	/// next to find what changed (a first generation changes everything), sets up the plugin's
	/// textures for it and builds the expression images.
	/// </summary>
	public class AvakinGenerateTask : FuncTaskBase<AvakinGenerationData>
	{
		private const int EXPRESSION_TEXTURE_SIZE = 128;
		private const int MAX_DYNAMIC_TEXTURES = 4;

		private static readonly string[] m_SkinSlots = { "skin", "makeup", "contour", "facepaint", "tattoos", "rhair", "facialhair" };

		private readonly string m_UserId;
		private readonly string m_PrevConfig;
		private readonly string m_NextConfig;
		private readonly int m_TextureSize;
		private readonly float m_TextureMemoryMultiplier;
		private readonly TextureFormat m_Format;
		private readonly int m_Shininess;
		private readonly bool m_UseFullPbrTextureSize;
		private readonly bool m_DisableBodyMorphs;
		private readonly bool m_HighResNonPBR;

		/// <summary>The hand items' plan (HandSlots.Plan), applied to the model the plugin builds.</summary>
		public HandPlan ValmetixHands { get; set; }

		private AvakinGenerateTask(string userId, string prevAssetFileConfig, string nextAssetFileConfig, int textureSize, float textureMemoryMultiplier, TextureFormat format, int shininess, bool useFullPbrTextureSize, bool disableBodyMorphs, bool highResNonPBR)
			: base("AvakinGenerateTask")
		{
			m_UserId = userId;
			m_PrevConfig = prevAssetFileConfig;
			m_NextConfig = nextAssetFileConfig;
			m_TextureSize = textureSize;
			m_TextureMemoryMultiplier = textureMemoryMultiplier;
			m_Format = format;
			m_Shininess = shininess;
			m_UseFullPbrTextureSize = useFullPbrTextureSize;
			m_DisableBodyMorphs = disableBodyMorphs;
			m_HighResNonPBR = highResNonPBR;
		}

		public static AvakinGenerateTask Create(string userId, string prevAssetFileConfig, string nextAssetFileConfig, int textureSize, float textureMemoryMultiplier, TextureFormat format, int shininess, bool useFullPbrTextureSize, bool disableBodyMorphs, bool highResNonPBR)
		{
			return new AvakinGenerateTask(userId, prevAssetFileConfig, nextAssetFileConfig, textureSize, textureMemoryMultiplier, format, shininess, useFullPbrTextureSize, disableBodyMorphs, highResNonPBR);
		}

		public override void Execute()
		{
			try
			{
				var next = new AvakinConfigJson(m_NextConfig);
				AvakinConfigJson prev = string.IsNullOrEmpty(m_PrevConfig) ? null : new AvakinConfigJson(m_PrevConfig);
				AvakinUpdateFlags flags = prev == null ? AvakinUpdateFlags.ALL : GetUpdateFlags(prev, next);

				int textureSize = m_UseFullPbrTextureSize || m_HighResNonPBR ? m_TextureSize : (int)(m_TextureSize * Mathf.Clamp01(m_TextureMemoryMultiplier <= 0f ? 1f : m_TextureMemoryMultiplier));
				AvakinUnityPlugin.AvakinGenerator_BeginGenerate(textureSize, Math.Min(next.GetUgcDetails().Count, MAX_DYNAMIC_TEXTURES));

				var data = new AvakinGenerationData { m_UpdateFlags = flags, m_HeadScale = next.HeadScale.x };
				if ((flags & AvakinUpdateFlags.EYE_TEXTURE) != 0)
				{
					data.m_EyeImage = CreateExpressionImage("eyes", next);
				}
				if ((flags & AvakinUpdateFlags.EYEBROW_TEXTURE) != 0)
				{
					data.m_EyebrowImage = CreateExpressionImage("eyebrows", next);
				}
				if ((flags & AvakinUpdateFlags.MOUTH_TEXTURE) != 0)
				{
					data.m_MouthImage = CreateExpressionImage("mouths", next);
				}
				// The hand plan and the home effects go onto the model the plugin built (none here: the native library is absent).
				HandSlots.Apply(data.m_Model, ValmetixHands);
				Resolve(data);
			}
			catch (Exception exception)
			{
				LogException(exception);
				Reject(exception);
			}
		}

		/// <summary>
		/// What differs between two configs: another character or a body morph rebuilds
		/// everything; the head scale; each expression slot its texture; skin, make-up and tattoos
		/// the skin; player-made items the dynamic textures; any other item the model, its
		/// materials and the skin under it; a colour alone the materials.
		/// </summary>
		public static AvakinUpdateFlags GetUpdateFlags(AvakinConfigJson prev, AvakinConfigJson next)
		{
			if (prev.Character != next.Character || prev.MorphingBody != next.MorphingBody)
			{
				return AvakinUpdateFlags.ALL;
			}
			AvakinUpdateFlags flags = AvakinUpdateFlags.NONE;
			if (prev.HeadScale != next.HeadScale)
			{
				flags |= AvakinUpdateFlags.HEAD_SCALE;
			}
			var slots = new HashSet<string>(prev.ItemDetails.Keys);
			slots.UnionWith(next.ItemDetails.Keys);
			foreach (string slot in slots)
			{
				prev.ItemDetails.TryGetValue(slot, out ItemDetails before);
				next.ItemDetails.TryGetValue(slot, out ItemDetails after);
				if (before != null && before.IsSameAs(after))
				{
					continue;
				}
				bool sameItem = before != null && after != null && before.BundleName == after.BundleName && before.ItemId == after.ItemId;
				switch (slot)
				{
					case "eyes":
						flags |= AvakinUpdateFlags.EYE_TEXTURE;
						break;
					case "eyebrows":
						flags |= AvakinUpdateFlags.EYEBROW_TEXTURE;
						break;
					case "mouths":
						flags |= AvakinUpdateFlags.MOUTH_TEXTURE;
						break;
					default:
						if (Array.IndexOf(m_SkinSlots, slot) >= 0)
						{
							flags |= AvakinUpdateFlags.SKIN_TEXTURE;
						}
						else if (Ugc.Core.Utils.IsUgcItem(before?.ItemId) || Ugc.Core.Utils.IsUgcItem(after?.ItemId))
						{
							flags |= AvakinUpdateFlags.DYNAMIC_TEXTURES | (sameItem ? 0 : AvakinUpdateFlags.MODEL | AvakinUpdateFlags.MATERIALS);
						}
						else
						{
							flags |= sameItem ? AvakinUpdateFlags.MATERIALS : AvakinUpdateFlags.MODEL | AvakinUpdateFlags.MATERIALS | AvakinUpdateFlags.SKIN_TEXTURE;
						}
						break;
				}
			}
			if (prev.HiddenUnderwear != next.HiddenUnderwear)
			{
				flags |= AvakinUpdateFlags.MODEL | AvakinUpdateFlags.MATERIALS | AvakinUpdateFlags.SKIN_TEXTURE;
			}
			return flags;
		}

		/// <summary>The slot's expression texture, flat in the slot's colour (white without one).</summary>
		private static Image CreateExpressionImage(string slot, AvakinConfigJson config)
		{
			Color32 colour = config.ItemDetails.TryGetValue(slot, out ItemDetails details) && details.HasColour ? (Color32)details.Color : new Color32(255, 255, 255, 255);
			var image = new Image(slot, EXPRESSION_TEXTURE_SIZE, EXPRESSION_TEXTURE_SIZE, TextureFormat.RGBA32, false, Allocator.Persistent);
			byte[] pixels = new byte[EXPRESSION_TEXTURE_SIZE * EXPRESSION_TEXTURE_SIZE * 4];
			for (int i = 0; i < pixels.Length; i += 4)
			{
				pixels[i] = colour.r;
				pixels[i + 1] = colour.g;
				pixels[i + 2] = colour.b;
				pixels[i + 3] = colour.a;
			}
			System.Runtime.InteropServices.Marshal.Copy(pixels, 0, image.m_Data.GetPtr(), Math.Min(pixels.Length, image.m_Data.GetCapcity()));
			return image;
		}
	}
}
