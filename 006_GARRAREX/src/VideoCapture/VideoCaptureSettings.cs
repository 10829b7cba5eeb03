/*
 * Carries the options VideoCaptureController.StartCapture reads: the owner who may later stop the
 * capture, which avatars and layers stay visible, the resolution and bitrate choices, audio, and
 * two result callbacks. Every field is readonly except the two callbacks, which the controller
 * sets to null after invoking them, so each callback fires at most once per capture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace VideoCapture
{
	public class VideoCaptureSettings
	{
		/// <summary>
		/// DEFAULT_BIT_RATE has the same value as BIT_RATE_LEVEL_1.
		/// </summary>
		public const uint DEFAULT_BIT_RATE = 4000000;
		public const uint BIT_RATE_LEVEL_0 = 500000;
		public const uint BIT_RATE_LEVEL_1 = 4000000;
		public const uint BIT_RATE_LEVEL_2 = 8000000;

		public readonly BitrateMode BitrateMode;
		/// <summary>
		/// Only used when BitrateMode is not Auto; in Auto mode the controller computes its own
		/// value instead.
		/// </summary>
		public readonly uint Bitrate;
		public readonly bool EnableAudioCapture;
		public readonly string Owner;
		/// <summary>
		/// The controller checks avatar ids against this set with Contains, so it must be non-null
		/// unless AllAvakinsVisible is true.
		/// </summary>
		public readonly HashSet<string> VisibleAvakins;
		/// <summary>
		/// A layer name that the controller resolves with LayerMask.NameToLayer; visible avatars
		/// are moved onto that layer during a capture.
		/// </summary>
		public readonly string TempLayer;
		public readonly string[] VisibleLayers;
		public readonly bool AllAvakinsVisible;
		public readonly ResolutionMode ResolutionMode;
		/// <summary>
		/// Only read when ResolutionMode is none of the auto or native cases, since those overwrite
		/// it; a null here reaches the capture manager as a zero vector through GetValueOrDefault.
		/// </summary>
		public readonly Vector2? CaptureResolution;
		public Action<bool, string, string> SaveResultCallback;
		public Action<bool, string> GallerySaveCallback;

		public VideoCaptureSettings(
			string owner,
			HashSet<string> visibleAvakins,
			string tempLayer,
			string[] visibleLayers,
			bool allAvakinsVisible = false,
			ResolutionMode resolutionMode = ResolutionMode.Auto,
			Vector2? captureResolution = null,
			BitrateMode bitrateMode = BitrateMode.Auto,
			uint bitrate = DEFAULT_BIT_RATE,
			bool enableAudioCapture = true,
			Action<bool, string, string> saveResultCallback = null,
			Action<bool, string> gallerySaveCallback = null)
		{
			Owner = owner;
			VisibleAvakins = visibleAvakins;
			TempLayer = tempLayer;
			VisibleLayers = visibleLayers;
			AllAvakinsVisible = allAvakinsVisible;
			ResolutionMode = resolutionMode;
			CaptureResolution = captureResolution;
			BitrateMode = bitrateMode;
			Bitrate = bitrate;
			EnableAudioCapture = enableAudioCapture;
			SaveResultCallback = saveResultCallback;
			GallerySaveCallback = gallerySaveCallback;
		}

		/// <summary>
		/// The bitrate mode alone: a fixed bitrate, where the mode asks for one, is the default.
		/// </summary>
		public VideoCaptureSettings(
			string owner,
			HashSet<string> visibleAvakins,
			string tempLayer,
			string[] visibleLayers,
			bool allAvakinsVisible,
			ResolutionMode resolutionMode,
			Vector2? captureResolution,
			BitrateMode bitrateMode,
			bool enableAudioCapture,
			Action<bool, string, string> saveResultCallback,
			Action<bool, string> gallerySaveCallback)
			: this(owner, visibleAvakins, tempLayer, visibleLayers, allAvakinsVisible, resolutionMode, captureResolution,
				bitrateMode, DEFAULT_BIT_RATE, enableAudioCapture, saveResultCallback, gallerySaveCallback)
		{
		}
	}
}
