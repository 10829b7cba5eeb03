using UnityEngine;

/// <summary>
/// Takes the music's eight band levels (0 to 1, written by the AudioProcessedTrack it is bound
/// to) and hands them to the visuals: each band drives the emission colour of its renderer,
/// from m_Low at silence to m_High at full level.
/// </summary>
public class AudioHandler : MonoBehaviour
{
    private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

    public float[] currentAudioBands = new float[8];

    [SerializeField] private Renderer[] m_BandRenderers = new Renderer[0];
    [SerializeField] private Color m_Low = Color.black;
    [SerializeField] private Color m_High = Color.white;

    private void LateUpdate()
    {
        int count = Mathf.Min(m_BandRenderers.Length, currentAudioBands.Length);
        for (int i = 0; i < count; i++)
        {
            if (m_BandRenderers[i] != null)
            {
                m_BandRenderers[i].material.SetColor(EmissionColor, Color.Lerp(m_Low, m_High, Mathf.Clamp01(currentAudioBands[i])));
            }
        }
    }
}
