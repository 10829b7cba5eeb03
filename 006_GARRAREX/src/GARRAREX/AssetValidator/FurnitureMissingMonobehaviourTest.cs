/*
 * Finds missing script references in an asset's hierarchy by looking for null entries among its
 * components. Inactive children are included. The future resolves "PASS" when none are null, and
 * otherwise rejects with one "Component is missing;" per null entry.
 */
using GARRAREX.Async;
using System;
using System.Text;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class FurnitureMissingMonobehaviourTest : IAssetTest
    {
        private readonly StringBuilder m_FailureString = new StringBuilder();
        public string Name { get { return "Missing Monobehaviour"; } }

        public Future<string> Run(GameObject lAsset)
        {
            var op = Future<string>.Create();
            var lResult = true;
            m_FailureString.Clear();

            // Unity returns a null entry in this array for each component whose script cannot be
            // loaded.
            Component[] lMeshes = lAsset.GetComponentsInChildren<Component>(true);

            for (int i = 0; i < lMeshes.Length; ++i)
            {
                lResult = lResult && (lMeshes[i] != null);

                if (lMeshes[i] == null)
                {
                    // A null entry has no GameObject to name, so the message only counts
                    // occurrences.
                    m_FailureString.Append("Component is missing;");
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
