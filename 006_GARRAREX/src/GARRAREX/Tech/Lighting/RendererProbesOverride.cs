using UnityEngine;

namespace GARRAREX.Tech.Lighting
{
	/// <summary>
	/// Lights an avatar by its scene's own values instead of the light and reflection probes: an
	/// ambient colour, a light colour and strength coming from a direction, and a reflection
	/// cubemap, handed to every renderer below it each frame. The direction is this object's
	/// (Static), turns slowly (AutoReflectionRotation), or follows another transform
	/// (TransformOverride).
	/// </summary>
	public class RendererProbesOverride : MonoBehaviour
	{
		public enum ProbeAnimationMode
		{
			Static,
			AutoReflectionRotation,
			TransformOverride
		}

		/// <summary>Degrees per second of the automatic rotation.</summary>
		private const float k_AutoRotationSpeed = 10f;

		public bool mLightProbesOverride;
		public bool mReflectionProbesOverride;
		public Cubemap mSpecCubeMap;
		public Color mAmbientColor = Color.gray;
		public Color mLightColor = Color.white;
		public float mLightIntensity = 1f;
		public Transform mProbeDirectionTransform;
		public ProbeAnimationMode mProbeAnimationMode = ProbeAnimationMode.Static;

		private readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
		private float m_AutoAngle;

		private void LateUpdate()
		{
			Vector3 direction = transform.forward;
			switch (mProbeAnimationMode)
			{
				case ProbeAnimationMode.AutoReflectionRotation:
					m_AutoAngle = Mathf.Repeat(m_AutoAngle + k_AutoRotationSpeed * Time.deltaTime, 360f);
					direction = Quaternion.Euler(0f, m_AutoAngle, 0f) * Vector3.forward;
					break;
				case ProbeAnimationMode.TransformOverride:
					if (mProbeDirectionTransform != null)
					{
						direction = mProbeDirectionTransform.forward;
					}
					break;
			}

			foreach (Renderer lRenderer in GetComponentsInChildren<Renderer>())
			{
				lRenderer.GetPropertyBlock(m_Block);
				if (mLightProbesOverride)
				{
					m_Block.SetColor("_AmbientColor", mAmbientColor);
					m_Block.SetColor("_LightColor", mLightColor * mLightIntensity);
					m_Block.SetVector("_LightDirection", direction);
				}
				if (mReflectionProbesOverride && mSpecCubeMap != null)
				{
					m_Block.SetTexture("_SpecCube", mSpecCubeMap);
				}
				lRenderer.SetPropertyBlock(m_Block);
			}
		}
	}
}
