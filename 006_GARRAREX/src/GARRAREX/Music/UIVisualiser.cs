/*
 * Animated spectrum visualiser made of 32 equaliser bars. Start instantiates the bars from a
 * prefab, grades their colours from the start colour to the end colour, and marks the component
 * ready. The coroutine started in OnEnable waits for that flag. It then repeatedly samples the
 * streaming audio source's spectrum, or the whole listener's if no source was found, and writes
 * decaying peak heights to the bars. While the player is paused or the service is absent, the
 * peaks only decay.
 */
using Cysharp.Text;
using GARRAREX.UI;
using System.Collections;
using UnityEngine;

namespace GARRAREX.Music
{
    public class UIVisualiser : MonoBehaviour
    {
        [Header("Visualiser Values")]
        [SerializeField] private float SpectrumScaler = 20000f;
        [SerializeField] private float SpectrumFalloff = 0.214f;
        [SerializeField] private float MaxEQHeight = 800f;
        /// <summary>
        /// Bars read every SpectrumStep-th bin, starting at that step. With 4, that is bins 4, 8
        /// and so on up to 128 of the 256 samples. The step must stay at 7 or less, or the last bar
        /// reads past the array.
        /// </summary>
        [SerializeField] private int SpectrumStep = 4;

        [Header("Prefab")]
        [SerializeField] private UIEQElement EQPrefab;

        [Header("Color Range")]
        [SerializeField] private Color EQColorStart;
        [SerializeField] private Color EQColorEnd;

        /// <summary>
        /// Unity's GetSpectrumData needs a power-of-two sample count between 64 and 8192; 256 meets
        /// that.
        /// </summary>
        private const int EQCount = 32;
        private const int MaxSamples = 256;
        private const FFTWindow SpectrumFftWindow = FFTWindow.BlackmanHarris;
        private readonly float[] m_Spectrum = new float[MaxSamples];
        private readonly float[] m_EQPeaks = new float[EQCount];

        private bool IsInitialise { get; set; }

        private System.Collections.Generic.List<UIEQElement> EQImageList;

        private AudioSource StreamingAudioSource { get; set; }

        private Coroutine UpdateCoroutine { get; set; }

        void Start()
        {
            if (!IsInitialise)
            {
                if (EQPrefab != null)
                {
                    StreamingAudioSource = Services.StreamingMusicAvaBeats.GetComponent<AudioSource>();

                    EQImageList = new System.Collections.Generic.List<UIEQElement>(EQCount);

                    for (int barCount = 0; barCount < EQCount; ++barCount)
                    {
                        UIEQElement eqElement = Instantiate(EQPrefab, transform);
                        eqElement.name = ZString.Format("EQ_{0}", barCount.ToString("D2"));
                        eqElement.gameObject.SetActive(true);
                        // barCount / 32 runs from 0 to 31/32, so the last bar stays just short of
                        // EQColorEnd.
                        eqElement.SetColor(Color.Lerp(EQColorStart, EQColorEnd, barCount / (float)EQCount));

                        EQImageList.Add(eqElement);
                    }

                    // Only a full set of bars marks the visualiser ready. Without a prefab it
                    // never becomes ready, and the coroutine keeps waiting.
                    if (EQImageList.Count == EQCount)
                    {
                        IsInitialise = true;
                    }
                }
            }
        }

        private void OnEnable()
        {
            // Stops any previous loop before starting a new one, so re-enabling never leaves two
            // loops running.
            if (UpdateCoroutine != null)
            {
                StopCoroutine(UpdateCoroutine);
            }

            UpdateCoroutine = StartCoroutine(CoroutineUpdate());
        }

        private void OnDisable()
        {
            StopCoroutine(UpdateCoroutine);
            UpdateCoroutine = null;
        }

        private IEnumerator CoroutineUpdate()
        {
            while (!IsInitialise)
            {
                yield return null;
            }

            // Devices reporting 3 or less for CpuMemory refresh about 15 times a second; all
            // others refresh about 30 times.
            var refreshTime = (int)DeviceIdentifier.Info.CpuMemory <= 3 ? 0.066f : 0.033f;
            WaitForSeconds refreshWait = new WaitForSeconds(refreshTime);

            float timeStamp = 0f;
            while (true)
            {
                // This is a decay factor, not a time: SpectrumFalloff raised to the seconds since
                // the last pass. With 0.214 and a 0.033 s wait it is about 0.95, so peaks lose
                // about 5% each pass. The first pass uses the whole time since startup, which
                // gives nearly 0.
                float deltaTime = Mathf.Pow(SpectrumFalloff, Time.realtimeSinceStartup - timeStamp);
                timeStamp = Time.realtimeSinceStartup;

                if (Services.Ref.AvaBeatsManager.Exists && !Services.AvaBeatsManager.IsPaused)
                {
                    if (StreamingAudioSource == null)
                    {
                        // Falls back to the mix heard by the listener when Start found no
                        // streaming audio source.
                        AudioListener.GetSpectrumData(m_Spectrum, 0, SpectrumFftWindow);
                    }
                    else
                    {
                        StreamingAudioSource.GetSpectrumData(m_Spectrum, 0, SpectrumFftWindow);
                    }
                    
                    int index = SpectrumStep;
                    for (int i = 0; i < m_EQPeaks.Length; ++i)
                    {
                        m_EQPeaks[i] *= deltaTime;

                        // Values are divided by MaxEQHeight and clamped to 0..1, and the bar uses
                        // the result directly as its Y scale. For example, a bin of 0.02 gives
                        // 0.02 * 20000 / 800 = 0.5.
                        float rawValue = m_Spectrum[index] * SpectrumScaler / MaxEQHeight;
                        // A new sample replaces the decayed peak only when it is higher, so bars
                        // jump up at once and fall smoothly.
                        if (rawValue > m_EQPeaks[i])
                        {
                            m_EQPeaks[i] = rawValue;
                        }

                        m_EQPeaks[i] = Mathf.Clamp01(m_EQPeaks[i]);
                        index += SpectrumStep;
                    }
                }
                else
                {
                    // When paused or without the service, bars keep sinking towards zero instead
                    // of freezing.
                    for (int i = 0; i < m_EQPeaks.Length; ++i)
                    {
                        m_EQPeaks[i] = Mathf.Clamp01(m_EQPeaks[i] * deltaTime);
                    }
                }

                // Once ready, EQImageList and m_EQPeaks both hold 32 entries, so the indices line
                // up.
                for (int count = 0; count < EQImageList.Count; ++count)
                {
                    EQImageList[count].SetValue(m_EQPeaks[count]);
                }

                yield return refreshWait;
            }
        }
    }
}
