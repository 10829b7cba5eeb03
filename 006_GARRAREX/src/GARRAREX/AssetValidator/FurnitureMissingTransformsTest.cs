/*
 * Checks that the asset's root has direct children named "LODS", "CENTER", "Colliders" and
 * "InteractionNodes". It records a message for each one that is absent, so several can be reported
 * together. The future resolves "PASS" only when all four are found.
 */
using GARRAREX.Async;
using System;
using System.Text;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class FurnitureMissingTransformsTest : IAssetTest
    {
        public string Name { get { return "Missing Transforms"; } }

        public Future<string> Run(GameObject lAsset)
        {
            var op = Future<string>.Create();
            var lResult = true;

            // Unlike the other tests, the builder is local, so each run starts with an empty
            // message and nothing needs clearing.
            var lFailureString = new StringBuilder();

            // Transform.Find with a plain name searches only the immediate children, so a "LODS"
            // nested deeper is reported as missing.
            Transform lLODTransform = lAsset.transform.Find("LODS");
            lResult = lResult && (lLODTransform != null);
            if (lLODTransform == null)
            {
                lFailureString.Append("LOD transform is missing;");
            }
            Transform lCenterTransform = lAsset.transform.Find("CENTER");
            lResult = lResult && (lCenterTransform != null);
            if (lCenterTransform == null)
            {
                lFailureString.Append("CENTER transform is missing;");
            }
            Transform lColliderTransform = lAsset.transform.Find("Colliders");
            lResult = lResult && (lColliderTransform != null);
            if (lColliderTransform == null)
            {
                lFailureString.Append("Colliders transform is missing;");
            }
            Transform lInteractionNodeTransform = lAsset.transform.Find("InteractionNodes");
            lResult = lResult && (lInteractionNodeTransform != null);
            if (lInteractionNodeTransform == null)
            {
                lFailureString.Append("InteractionNode transform is missing;");
            }

            if (lResult)
                op.Resolve("PASS");
            else
                op.Reject(new Exception(lFailureString.ToString()));

            return op;
        }
    }
}
