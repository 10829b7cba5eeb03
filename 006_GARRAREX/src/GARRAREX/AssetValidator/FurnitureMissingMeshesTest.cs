/*
 * Checks that every MeshFilter in the asset's hierarchy, inactive ones included, has a shared
 * mesh. The future resolves "PASS" when all do; otherwise it rejects with one "Mesh is null" entry
 * per offending GameObject name.
 */
using GARRAREX.Async;
using System;
using System.Text;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class FurnitureMissingMeshesTest : IAssetTest
    {
        private readonly StringBuilder m_FailureString = new StringBuilder();
        public string Name { get { return "Missing Meshes"; } }

        public Future<string> Run(GameObject lAsset)
        {
            var op = Future<string>.Create();
            var lResult = true;
            // The builder is a field reused between runs, so it is cleared first to keep earlier
            // failures out of this message.
            m_FailureString.Clear();

            MeshFilter[] lMeshFilters = lAsset.GetComponentsInChildren<MeshFilter>(true);

            if (lMeshFilters != null)
            {
                for (int i = 0; i < lMeshFilters.Length; ++i)
                {
                    // Once a missing mesh is found the result stays false, but the loop keeps
                    // going so every offender is listed.
                    lResult = lResult && (lMeshFilters[i].sharedMesh != null);

                    if (lMeshFilters[i].sharedMesh == null)
                    {
                        m_FailureString.Append("Mesh is null on gameobject : ").Append(lMeshFilters[i].gameObject.name).Append(";");
                    }
                }
            }

            if (lResult)
                op.Resolve("PASS");
            else
                op.Reject(new Exception(m_FailureString.ToString()));

            return op;
        }
    }
}
