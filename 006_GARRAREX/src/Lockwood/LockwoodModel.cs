using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A model of the game's own format: its node rig, its meshes and the materials they use.
/// LoadModel reads it from a little-endian stream: a "L3D1" tag, the nodes (name, parent
/// index, local position, rotation and scale), the materials (name, shader name, diffuse
/// texture name, float properties) and the meshes (name, node index, material index, LoD
/// level, then each vertex channel as a count followed by its values), and optionally its meta
/// data as one JSON object text after the meshes.
/// </summary>
public class LockwoodModel
{
	public class LockwoodMesh
	{
		public string name;
		public int nodeIndex = -1;
		public int materialIndex = -1;
		public int lodLevel;
		public Vector3[] vertices;
		public Vector3[] normals;
		public Vector4[] tangents;
		public Color32[] colors32;
		public Vector2[] uv;
		public Vector2[] uv2;
		public Vector2[] uv3;
		public Vector2[] uv4;
		public int[] triangles;
		/// <summary>Triangles sorted for each of viewDirections; dropped when the geometry changes.</summary>
		public int[][] sortedTriangles;
		public Vector3[] viewDirections;
		public BoneWeight[] boneWeights;
		public Matrix4x4[] bindposes;
		/// <summary>The node index of each bone the bone weights refer to.</summary>
		public int[] meshBones;
		public Bounds bounds;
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

		public string name;
		public string shaderName;
		public string diffuseTextureName;
		public Property[] properties;
	}

	private class LockwoodNode
	{
		public string name;
		public int parent = -1;
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 scale = Vector3.one;
	}

	private const string k_Tag = "L3D1";

	private LockwoodNode[] m_Nodes = new LockwoodNode[0];
	private Dictionary<string, object> m_MetaData = new Dictionary<string, object>();

	public LockwoodMesh[] Meshes;

	public LockwoodMaterial[] Materials;

	public int ValmetixNodeCount => m_Nodes.Length;

	public string ValmetixNodeName(int index)
	{
		return index >= 0 && index < m_Nodes.Length ? m_Nodes[index].name : null;
	}

	public void ValmetixSetMeshes(LockwoodMesh[] meshes)
	{
		Meshes = meshes ?? new LockwoodMesh[0];
	}

	/// <summary>
	/// Reads the model from lStream; false (and the model left empty) when the data is not a
	/// model or ends early.
	/// </summary>
	public bool LoadModel(Stream lStream)
	{
		try
		{
			using (BinaryReader lReader = new BinaryReader(lStream, Encoding.UTF8, true))
			{
				if (Encoding.ASCII.GetString(lReader.ReadBytes(4)) != k_Tag)
				{
					return false;
				}

				LockwoodNode[] lNodes = new LockwoodNode[lReader.ReadInt32()];
				for (int i = 0; i < lNodes.Length; ++i)
				{
					lNodes[i] = new LockwoodNode
					{
						name = lReader.ReadString(),
						parent = lReader.ReadInt32(),
						position = ReadVector3(lReader),
						rotation = new Quaternion(lReader.ReadSingle(), lReader.ReadSingle(), lReader.ReadSingle(), lReader.ReadSingle()),
						scale = ReadVector3(lReader)
					};
				}

				LockwoodMaterial[] lMaterials = new LockwoodMaterial[lReader.ReadInt32()];
				for (int i = 0; i < lMaterials.Length; ++i)
				{
					LockwoodMaterial lMaterial = new LockwoodMaterial
					{
						name = lReader.ReadString(),
						shaderName = lReader.ReadString(),
						diffuseTextureName = lReader.ReadString(),
						properties = new LockwoodMaterial.Property[lReader.ReadInt32()]
					};
					for (int p = 0; p < lMaterial.properties.Length; ++p)
					{
						LockwoodMaterial.Property lProperty = new LockwoodMaterial.Property
						{
							type = LockwoodMaterial.Property.Type.FLOAT,
							name = lReader.ReadString(),
							values = ReadArray(lReader, r => new Vector4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()))
						};
						lMaterial.properties[p] = lProperty;
					}
					lMaterials[i] = lMaterial;
				}

				LockwoodMesh[] lMeshes = new LockwoodMesh[lReader.ReadInt32()];
				for (int i = 0; i < lMeshes.Length; ++i)
				{
					LockwoodMesh lMesh = new LockwoodMesh
					{
						name = lReader.ReadString(),
						nodeIndex = lReader.ReadInt32(),
						materialIndex = lReader.ReadInt32(),
						lodLevel = lReader.ReadInt32(),
						vertices = ReadArray(lReader, ReadVector3),
						normals = ReadArray(lReader, ReadVector3),
						tangents = ReadArray(lReader, r => new Vector4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle())),
						colors32 = ReadArray(lReader, r => new Color32(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte())),
						uv = ReadArray(lReader, ReadVector2),
						uv2 = ReadArray(lReader, ReadVector2),
						uv3 = ReadArray(lReader, ReadVector2),
						uv4 = ReadArray(lReader, ReadVector2),
						triangles = ReadArray(lReader, r => r.ReadInt32()),
						meshBones = ReadArray(lReader, r => r.ReadInt32()),
						bindposes = ReadArray(lReader, ReadMatrix),
						boneWeights = ReadArray(lReader, r => new BoneWeight
						{
							boneIndex0 = r.ReadInt32(), weight0 = r.ReadSingle(),
							boneIndex1 = r.ReadInt32(), weight1 = r.ReadSingle(),
							boneIndex2 = r.ReadInt32(), weight2 = r.ReadSingle(),
							boneIndex3 = r.ReadInt32(), weight3 = r.ReadSingle()
						})
					};
					lMesh.bounds = MeshBounds(lMesh.vertices);
					lMeshes[i] = lMesh;
				}

				Dictionary<string, object> lMetaData = null;
				if (lReader.BaseStream.Position < lReader.BaseStream.Length)
				{
					lMetaData = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(lReader.ReadString());
				}

				m_Nodes = lNodes;
				Materials = lMaterials;
				Meshes = lMeshes;
				m_MetaData = lMetaData ?? new Dictionary<string, object>();
				return true;
			}
		}
		catch (EndOfStreamException)
		{
			return false;
		}
	}

	/// <summary>The diffuse texture names the materials use, each once.</summary>
	public IEnumerable<string> GetDiffuseTextureNames()
	{
		HashSet<string> lNames = new HashSet<string>();
		if (Materials == null)
		{
			yield break;
		}
		foreach (LockwoodMaterial lMaterial in Materials)
		{
			if (!string.IsNullOrEmpty(lMaterial.diffuseTextureName) && lNames.Add(lMaterial.diffuseTextureName))
			{
				yield return lMaterial.diffuseTextureName;
			}
		}
	}

	/// <summary>The rig's node names by node index: the map animations bind their curves with.</summary>
	public string[] GenerateRigMap()
	{
		string[] lMap = new string[m_Nodes.Length];
		for (int i = 0; i < m_Nodes.Length; ++i)
		{
			lMap[i] = m_Nodes[i].name;
		}
		return lMap;
	}

	/// <summary>
	/// Builds the rig under lRoot, reusing the transforms already there by name, and returns
	/// the transform of each node.
	/// </summary>
	public Transform[] CopyRigToUnity(Transform lRoot)
	{
		Transform[] lBones = new Transform[m_Nodes.Length];
		for (int i = 0; i < m_Nodes.Length; ++i)
		{
			LockwoodNode lNode = m_Nodes[i];
			Transform lParent = lNode.parent >= 0 && lNode.parent < i ? lBones[lNode.parent] : lRoot;
			Transform lBone = lParent.Find(lNode.name);
			if (lBone == null)
			{
				lBone = new GameObject(lNode.name).transform;
				lBone.SetParent(lParent, false);
			}
			lBone.localPosition = lNode.position;
			lBone.localRotation = lNode.rotation;
			lBone.localScale = lNode.scale;
			lBones[i] = lBone;
		}
		return lBones;
	}

	/// <summary>
	/// Builds the rig under lRoot and one renderer per mesh under lMeshParent. Each mesh's
	/// material takes its shader from lShaders by shader name and its main texture from
	/// lTextures by diffuse texture name; lMaterials and lMeshes return what was created.
	/// </summary>
	public void CopyToUnity(Transform lRoot, Transform lMeshParent, Dictionary<string, Texture2D> lTextures, Dictionary<string, Shader> lShaders,
		out Material[] lMaterials, out List<Mesh> lMeshes, LightProbeUsage lLightProbeUsage = LightProbeUsage.BlendProbes)
	{
		Transform[] lBones = CopyRigToUnity(lRoot);

		lMaterials = null;
		UpdateMaterials(lTextures, lShaders, ref lMaterials);

		lMeshes = new List<Mesh>();
		if (Meshes == null)
		{
			return;
		}

		foreach (LockwoodMesh lSource in Meshes)
		{
			Mesh lMesh = ToMesh(lSource);
			lMeshes.Add(lMesh);

			GameObject lObject = new GameObject(lSource.name);
			lObject.transform.SetParent(lMeshParent, false);
			Material lMaterial = lSource.materialIndex >= 0 && lSource.materialIndex < lMaterials.Length ? lMaterials[lSource.materialIndex] : null;

			if (lSource.boneWeights != null && lSource.boneWeights.Length > 0 && lSource.meshBones != null)
			{
				lMesh.boneWeights = lSource.boneWeights;
				lMesh.bindposes = lSource.bindposes;
				SkinnedMeshRenderer lRenderer = lObject.AddComponent<SkinnedMeshRenderer>();
				Transform[] lMeshBones = new Transform[lSource.meshBones.Length];
				for (int b = 0; b < lMeshBones.Length; ++b)
				{
					int lNode = lSource.meshBones[b];
					lMeshBones[b] = lNode >= 0 && lNode < lBones.Length ? lBones[lNode] : lRoot;
				}
				lRenderer.bones = lMeshBones;
				lRenderer.rootBone = lRoot;
				lRenderer.sharedMesh = lMesh;
				lRenderer.sharedMaterial = lMaterial;
				lRenderer.lightProbeUsage = lLightProbeUsage;
			}
			else
			{
				lObject.AddComponent<MeshFilter>().sharedMesh = lMesh;
				MeshRenderer lRenderer = lObject.AddComponent<MeshRenderer>();
				lRenderer.sharedMaterial = lMaterial;
				lRenderer.lightProbeUsage = lLightProbeUsage;
			}
		}
	}

	/// <summary>
	/// Brings lMaterials in step with the model's materials: one per model material (made when
	/// missing), each with the shader named (from lShaders, else by name), the diffuse texture
	/// named (from lTextures) and the float properties.
	/// </summary>
	public void UpdateMaterials(Dictionary<string, Texture2D> lTextures, Dictionary<string, Shader> lShaders, ref Material[] lMaterials)
	{
		int lCount = Materials != null ? Materials.Length : 0;
		if (lMaterials == null || lMaterials.Length != lCount)
		{
			Material[] lResized = new Material[lCount];
			if (lMaterials != null)
			{
				Array.Copy(lMaterials, lResized, Math.Min(lMaterials.Length, lCount));
			}
			lMaterials = lResized;
		}

		for (int i = 0; i < lCount; ++i)
		{
			LockwoodMaterial lSource = Materials[i];
			Shader lShader = null;
			if (lSource.shaderName != null && lShaders != null)
			{
				lShaders.TryGetValue(lSource.shaderName, out lShader);
			}
			if (lShader == null)
			{
				lShader = Shader.Find(lSource.shaderName ?? string.Empty);
			}
			Material lMaterial = lMaterials[i];
			if (lMaterial == null)
			{
				lMaterial = new Material(lShader);
				lMaterials[i] = lMaterial;
			}
			else
			{
				lMaterial.shader = lShader;
			}
			lMaterial.name = lSource.name;
			Texture2D lTexture;
			if (lSource.diffuseTextureName != null && lTextures != null && lTextures.TryGetValue(lSource.diffuseTextureName, out lTexture))
			{
				lMaterial.mainTexture = lTexture;
			}
			if (lSource.properties != null)
			{
				foreach (LockwoodMaterial.Property lProperty in lSource.properties)
				{
					if (lProperty.values != null && lProperty.values.Length > 0)
					{
						lMaterial.SetFloat(lProperty.name, lProperty.values[0].x);
					}
				}
			}
		}
	}

	public IEnumerable<string> GetMaterialNames()
	{
		if (Materials == null)
		{
			yield break;
		}
		foreach (LockwoodMaterial lMaterial in Materials)
		{
			yield return lMaterial.name;
		}
	}

	public IEnumerable<string> GetMeshNames()
	{
		if (Meshes == null)
		{
			yield break;
		}
		foreach (LockwoodMesh lMesh in Meshes)
		{
			yield return lMesh.name;
		}
	}

	/// <summary>A material for the model material named lName (null when there is none).</summary>
	public Material GenerateUnityMaterial(string lName, Dictionary<string, Texture2D> lTextures)
	{
		int lIndex = Materials != null ? Array.FindIndex(Materials, m => m.name == lName) : -1;
		if (lIndex < 0)
		{
			return null;
		}
		Material[] lMaterials = new Material[Materials.Length];
		UpdateMaterials(lTextures, null, ref lMaterials);
		return lMaterials[lIndex];
	}

	/// <summary>A mesh of the model mesh named lName, unskinned (null when there is none).</summary>
	public Mesh GenerateUnityMesh(string lName)
	{
		LockwoodMesh lSource = Meshes != null ? Array.Find(Meshes, m => m.name == lName) : null;
		return lSource != null ? ToMesh(lSource) : null;
	}

	/// <summary>
	/// Builds the rig under lRoot and a renderer per model mesh with the meshes and materials
	/// given by name (a mesh or material missing from them is left out).
	/// </summary>
	public void IntegrateToUnity(Transform lRoot, Dictionary<string, Texture2D> lTextures, Dictionary<string, Material> lMaterials, Dictionary<string, Mesh> lMeshes)
	{
		CopyRigToUnity(lRoot);
		if (Meshes == null)
		{
			return;
		}
		foreach (LockwoodMesh lSource in Meshes)
		{
			if (lSource.name == null || !lMeshes.TryGetValue(lSource.name, out Mesh lMesh))
			{
				continue;
			}
			GameObject lObject = new GameObject(lSource.name);
			lObject.transform.SetParent(lRoot, false);
			lObject.AddComponent<MeshFilter>().sharedMesh = lMesh;
			MeshRenderer lRenderer = lObject.AddComponent<MeshRenderer>();
			string lMaterialName = lSource.materialIndex >= 0 && Materials != null && lSource.materialIndex < Materials.Length ? Materials[lSource.materialIndex].name : null;
			if (lMaterialName != null && lMaterials.TryGetValue(lMaterialName, out Material lMaterial))
			{
				lRenderer.sharedMaterial = lMaterial;
			}
		}
	}

	/// <summary>
	/// Adds the model's flat shape (its meshes' x and y, from 0 to 1) to a UI vertex helper,
	/// stretched by lScale from the drawing rectangle's corner and tinted lColour.
	/// </summary>
	public void PopulateVertexHelper(UnityEngine.UI.VertexHelper lHelper, Vector3 lScale, Vector4 lDrawingDimensions, Color lColour)
	{
		if (Meshes == null)
		{
			return;
		}
		foreach (LockwoodMesh lSource in Meshes)
		{
			if (lSource.vertices == null || lSource.triangles == null)
			{
				continue;
			}
			int lStart = lHelper.currentVertCount;
			for (int i = 0; i < lSource.vertices.Length; ++i)
			{
				Vector3 v = lSource.vertices[i];
				Vector2 uv = lSource.uv != null && i < lSource.uv.Length ? lSource.uv[i] : new Vector2(v.x, v.y);
				Color lVertexColour = lSource.colors32 != null && i < lSource.colors32.Length ? (Color)lSource.colors32[i] * lColour : lColour;
				lHelper.AddVert(new Vector3(lDrawingDimensions.x + v.x * lScale.x, lDrawingDimensions.y + v.y * lScale.y, 0f), lVertexColour, uv);
			}
			for (int t = 0; t + 2 < lSource.triangles.Length; t += 3)
			{
				lHelper.AddTriangle(lStart + lSource.triangles[t], lStart + lSource.triangles[t + 1], lStart + lSource.triangles[t + 2]);
			}
		}
	}

	/// <summary>The model's meta data (empty when the model carries none).</summary>
	public Dictionary<string, object> GetMetaData()
	{
		return m_MetaData;
	}

	private static Mesh ToMesh(LockwoodMesh lSource)
	{
		Mesh lMesh = new Mesh { name = lSource.name };
		lMesh.vertices = lSource.vertices;
		if (lSource.normals != null && lSource.normals.Length > 0) lMesh.normals = lSource.normals;
		if (lSource.tangents != null && lSource.tangents.Length > 0) lMesh.tangents = lSource.tangents;
		if (lSource.colors32 != null && lSource.colors32.Length > 0) lMesh.colors32 = lSource.colors32;
		if (lSource.uv != null && lSource.uv.Length > 0) lMesh.uv = lSource.uv;
		if (lSource.uv2 != null && lSource.uv2.Length > 0) lMesh.uv2 = lSource.uv2;
		if (lSource.uv3 != null && lSource.uv3.Length > 0) lMesh.uv3 = lSource.uv3;
		if (lSource.uv4 != null && lSource.uv4.Length > 0) lMesh.uv4 = lSource.uv4;
		lMesh.triangles = lSource.triangles;
		return lMesh;
	}

	private static Bounds MeshBounds(Vector3[] lVertices)
	{
		if (lVertices == null || lVertices.Length == 0)
		{
			return new Bounds();
		}
		Bounds lBounds = new Bounds(lVertices[0], Vector3.zero);
		for (int i = 1; i < lVertices.Length; ++i)
		{
			lBounds.Encapsulate(lVertices[i]);
		}
		return lBounds;
	}

	private static T[] ReadArray<T>(BinaryReader lReader, Func<BinaryReader, T> lRead)
	{
		T[] lValues = new T[lReader.ReadInt32()];
		for (int i = 0; i < lValues.Length; ++i)
		{
			lValues[i] = lRead(lReader);
		}
		return lValues;
	}

	private static Vector2 ReadVector2(BinaryReader lReader)
	{
		return new Vector2(lReader.ReadSingle(), lReader.ReadSingle());
	}

	private static Vector3 ReadVector3(BinaryReader lReader)
	{
		return new Vector3(lReader.ReadSingle(), lReader.ReadSingle(), lReader.ReadSingle());
	}

	private static Matrix4x4 ReadMatrix(BinaryReader lReader)
	{
		Matrix4x4 lMatrix = new Matrix4x4();
		for (int i = 0; i < 16; ++i)
		{
			lMatrix[i] = lReader.ReadSingle();
		}
		return lMatrix;
	}
}
