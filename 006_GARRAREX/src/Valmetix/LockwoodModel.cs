using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmetix
{
	/// <summary>
	/// A model of the game's own format: its meshes and the materials they use.
	/// </summary>
	public class LockwoodModel
	{
		public class LockwoodMesh
		{
			public string name;
			public int materialIndex = -1;
			public Vector2[] uv;
		}

		public class LockwoodMaterial
		{
			public class Property
			{
				public enum Type
				{
					FLOAT
				}

				public Type type;
				public string name;
				public Vector4[] values;
			}

			public string shaderName;
			public Property[] properties;
		}

		public LockwoodMesh[] Meshes;

		public LockwoodMaterial[] Materials;
	}
}
