using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the animations of Lockwood bundles into clips bound to a rig's node names (the map
/// LockwoodModel.GenerateRigMap gives). Layout, little-endian: a "LAN1" tag, the frame rate,
/// the curve count, then per curve its node index, its Transform property name and its keys
/// (count, then time and value each).
/// </summary>
public static class LockwoodAnimation
{
	private const string k_Tag = "LAN1";

	/// <summary>The clip in lStream, or null when it is not an animation; curves of nodes outside lRigMap are skipped.</summary>
	public static AnimationClip LoadAnimationClip(Stream lStream, string[] lRigMap)
	{
		using (BinaryReader lReader = new BinaryReader(lStream, Encoding.UTF8, true))
		{
			try
			{
				if (Encoding.ASCII.GetString(lReader.ReadBytes(k_Tag.Length)) != k_Tag)
				{
					return null;
				}

				AnimationClip lClip = new AnimationClip();
				lClip.frameRate = lReader.ReadSingle();
				int lCurveCount = lReader.ReadInt32();
				for (int i = 0; i < lCurveCount; ++i)
				{
					int lNode = lReader.ReadInt32();
					string lProperty = lReader.ReadString();
					Keyframe[] lKeys = new Keyframe[lReader.ReadInt32()];
					for (int k = 0; k < lKeys.Length; ++k)
					{
						lKeys[k] = new Keyframe(lReader.ReadSingle(), lReader.ReadSingle());
					}
					if (lRigMap != null && lNode >= 0 && lNode < lRigMap.Length)
					{
						lClip.SetCurve(lRigMap[lNode], typeof(Transform), lProperty, new AnimationCurve(lKeys));
					}
				}
				return lClip;
			}
			catch (EndOfStreamException)
			{
				return null;
			}
		}
	}
}
