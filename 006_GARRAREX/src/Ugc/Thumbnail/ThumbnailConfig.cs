/*
 * Holds an item's thumbnail placement, camera position and pose name, all worked out once in the
 * constructor.
 */
using Cysharp.Text;
using UnityEngine;

namespace Ugc.Thumbnail
{
	public class ThumbnailConfig
	{
		private const string PosePrefix = "pose_";
		private const string PoseSuffix = "-bundle";
		
		private static readonly Vector3 _defaultModelRotation = new Vector3(0, 180, 0);
		
		public readonly Vector3 ModelPosition;
		public readonly Vector3 CameraPosition;
		public readonly string Pose;
		public readonly bool RemoveHead;
		public readonly Quaternion ModelRotation;
		public readonly int FinalSize;

		/// <summary>
		/// Base yaw of 180 degrees: ModelRotation adds the given angles to it, so (0, 30, 0)
		/// becomes (0, 210, 0).
		/// </summary>
		public static readonly Quaternion DefaultModelRotation = Quaternion.Euler(_defaultModelRotation);
		
		public ThumbnailConfig(Vector3 modelPosition, Vector3 cameraOffset, Vector3 itemOffset, 
			string pose, bool removeHead, Vector3 modelRotation, int finalSize)
		{
			ModelPosition = modelPosition;
			// The camera position is absolute: model (0,0,0) with camera offset (0,1,2) and item
			// offset (0,0.5,0) gives (0,1.5,2).
			CameraPosition = modelPosition + cameraOffset + itemOffset;

			// The pose name is normalised to the pose_ prefix and -bundle suffix, so wave,
			// pose_wave and wave-bundle all become pose_wave-bundle; a null pose throws here.
			var poseSuffixed = pose.EndsWith(PoseSuffix) ? pose : pose + PoseSuffix;
			Pose = poseSuffixed.StartsWith(PosePrefix) ? poseSuffixed : PosePrefix + poseSuffixed;
			
			RemoveHead = removeHead;
			ModelRotation = Quaternion.Euler(modelRotation + _defaultModelRotation);
			FinalSize = finalSize;
		}
	}
}
