/*
 * Checks every material slot on every renderer in the asset, inactive ones included, for a null
 * material and, where a material exists, for a null shader. Each problem adds a message naming the
 * slot index and GameObject. The future resolves "PASS" only if there are no problems.
 */
using GARRAREX.Async;
using System;
using System.Text;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class FurnitureMissingShaderTest : IAssetTest
    {
        private readonly StringBuilder m_FailureString = new StringBuilder();
        public string Name { get { return "Missing Shaders"; } }

        public Future<string> Run(GameObject lAsset)
        {
            var op = Future<string>.Create();
            var lResult = true;
            m_FailureString.Clear();

            Renderer[] lRenderers = lAsset.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < lRenderers.Length; ++i)
            {
                var lRenderer = lRenderers[i];
                // sharedMaterials is read, so no per-renderer material instances are created.
                Material[] lMaterials = lRenderer.sharedMaterials;
                for (int j = 0; j < lMaterials.Length; ++j)
                {
                    lResult = lResult && (lMaterials[j] != null);

                    if (lMaterials[j] == null)
                    {
                        // A typical entry reads "Material slot [1] is null on gameobject : Seat;".
                        m_FailureString.Append("Material slot [").Append(j).Append("] is null on gameobject : ").Append(lRenderers[i].gameObject.name).Append(";");
                    }

                    // The shader is checked only for non-null materials, so a null slot produces
                    // one message, not two.
                    if (lMaterials[j] != null)
                    {
                        lResult = lResult && (lMaterials[j].shader != null);

                        if (lMaterials[j].shader == null)
                        {
                            m_FailureString.Append("Shader for Material slot [").Append(j).Append("] is null on gameobject : ").Append(lRenderers[i].gameObject.name).Append(";");
                        }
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
