using Cysharp.Text;
using UnityEngine;

namespace GARRAREX.UI.Components
{
    /// <summary>
    /// A number that counts up or down to each new value over a short time (or jumps there), shown
    /// in the game's number format inside an optional display string ("{0}" marks the number).
    /// </summary>
    public class IncrementingCounter : MonoBehaviour
    {
        private const float CountDuration = 0.5f;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtValue;

        private string m_DisplayString = string.Empty;
        private long m_From;
        private long m_Target;
        private long m_Shown;
        private float m_Elapsed = CountDuration;

        public GARRAREXTextMeshProUGUI TxtValue => m_TxtValue;

        /// <summary>The text the number is shown in; empty shows the number alone.</summary>
        public void SetDisplayString(string displayString)
        {
            m_DisplayString = displayString ?? string.Empty;
            Show(m_Shown);
        }

        public void Set(long value, bool animate = true)
        {
            m_From = m_Shown;
            m_Target = value;
            m_Elapsed = animate ? 0f : CountDuration;
            if (!animate)
            {
                Show(value);
            }
        }

        private void Update()
        {
            if (m_Elapsed >= CountDuration)
            {
                return;
            }

            m_Elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(m_Elapsed / CountDuration);
            Show(m_From + (long)Mathf.Round((m_Target - m_From) * t));
        }

        private void Show(long value)
        {
            m_Shown = value;
            string number = Brivator.Localisation.ConvertNumber(value);
            m_TxtValue.text = m_DisplayString.Contains("{0}") ? ZString.Format(m_DisplayString, number) : number;
        }
    }
}
