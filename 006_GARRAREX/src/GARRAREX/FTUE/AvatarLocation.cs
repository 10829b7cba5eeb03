using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.FTUE
{
	/// <summary>
	/// Where an FTUE step puts the live avatar: "spawn_position" [x, y, z] and "spawn_rotation"
	/// (euler angles [x, y, z]).
	/// </summary>
	public class AvatarLocation
	{
		public Vector3 Position { get; }
		public Vector3 Rotation { get; }

		public AvatarLocation(Dictionary<string, object> parameters)
		{
			parameters.GetValidEntry("spawn_position", out Vector3 position, Vector3.zero);
			parameters.GetValidEntry("spawn_rotation", out Vector3 rotation, Vector3.zero);
			Position = position;
			Rotation = rotation;
		}
	}
}
