/*
 * Settings row with a stepped slider, a label for the current step and one stop marker per step.
 * Initialize resets a bad starting value to 0, sizes the slider, sets its range and value, shows
 * the matching label and rebuilds the stops. OnSliderUpdated rounds each slider value to a step
 * and, only when the step changes, updates the label, plays a sound and reports the row key with
 * the new step. m_SettingValue holds the last step and prevents repeats.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    [ExecuteInEditMode]
    public class ScrollerCellView_Slider : ScrollerCellView
    {
        [SerializeField] protected GARRAREXSlider m_Slider;
        [SerializeField] protected GARRAREXImage m_SliderImage;
        [SerializeField] private GARRAREXTextMeshProUGUI m_LabelText;
        [SerializeField] private GameObject m_StopHolder;
        [SerializeField] private GameObject m_StopPrefab;

        List<string> LabelKeys;
        public Action<string, int> OnPressedEvent;
        private int m_SettingValue;
        private bool m_TranslateLabels = true;
        private readonly List<GameObject> m_Stops = new List<GameObject>();

        public override void Initialize(ScrollerCellData cellData)
        {
            var data = cellData as ScrollerCellData_Slider;
            if (data != null)
            {
                #region Early Outs
                // A value outside the label list would index past LabelKeys below, so the data
                // itself is reset to 0; for example, value 5 with three labels becomes 0.
                if (data.Value < 0 || data.Value >= data.labelKeys.Count)
                {
                    DebugAssert.Message($"ScrollerCellView_Slider: Value {data.Value} is out of range for LabelKeys with count {data.labelKeys.Count}");
                    data.SetValue(0);
                }
                #endregion

                // Recording the starting value first makes a slider event with the same step
                // return early in OnSliderUpdated, without a sound or callback.
                m_SettingValue = data.Value;
                LabelKeys = data.labelKeys;
                m_CellKey = data.CellKey;

                RectTransform rTslider = m_Slider.GetComponent<RectTransform>();
                if (rTslider != null)
                {
                    rTslider.SetWidth(data.ScrollWidth);
                }                
                // The slider runs from 0 to maxValue in whole steps. Labels exist only for values
                // below labelKeys.Count. A recycled cell still holds its last row's value, which the
                // new maxValue would clamp and report under this row's key, so it is set quietly first.
                m_Slider.SetValueWithoutNotify(data.Value);
                m_Slider.maxValue = data.maxValue;
                m_Slider.value = data.Value;
                m_TranslateLabels = data.TranslateLabels;

                if (m_TranslateLabels)
                {
                    // Translated labels go through the text's localisation key; otherwise the
                    // label string is shown as is.
                    m_LabelText.LocalisationKey = LabelKeys[data.Value];
                }
                else
                {
                    m_LabelText.text = LabelKeys[data.Value];
                }



                if (data.Value == 0)
                {
                    // Step 0 hides the fill image; OnSliderUpdated shows it again for any other
                    // value.
                    m_SliderImage.gameObject.SetActive(false);
                }

                // The range 0 to maxValue holds maxValue + 1 positions, one stop each.
                AddStops(data.maxValue + 1);

                base.Initialize(data);
            }
        }

        void AddStops(int numStops)
        {
            // Old stops go first, with Destroy in play mode and DestroyImmediate in the editor, so
            // a reused row keeps no extra stops.
            foreach (GameObject oldStop in m_Stops)
            {
                if (oldStop == null) continue;
                if (Application.isPlaying) Destroy(oldStop); else DestroyImmediate(oldStop);
            }
            m_Stops.Clear();

            RectTransform slideHolderRect = m_StopHolder.GetComponent<RectTransform>();

            float width = slideHolderRect.rect.width;
            float height = slideHolderRect.rect.height;

            // Removing the height leaves half a height of margin at each end; for a 400 by 40
            // holder and 5 stops, width becomes 360, interval 90, and stops sit at -180, -90, 0,
            // 90 and 180.
            width -= height;

            float interval = width / (numStops - 1);
            float currentPos = -width / 2f;

            for (int i = 0; i < numStops; i++)
            {
                GameObject obj = GameObject.Instantiate(m_StopPrefab, m_StopHolder.transform);
                m_Stops.Add(obj);
                obj.transform.localScale = new Vector3(0.5f, 0.5f, 0);
                obj.transform.localPosition = new Vector3(currentPos, 0, 0);

                currentPos += interval;
            }
        }

        public override void SetOnPressedCallback(object callback)
        {
            OnPressedEvent = callback as Action<string, int>;
        }

        public void OnSliderUpdated(float value)
        {
            if(value == 0)
            {
                m_SliderImage.gameObject.SetActive(false);
            }
            else
            {
                m_SliderImage.gameObject.SetActive(true);
            }

            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            int intValue = (int)Math.Round(value, 0); // We must convert from a float to an int
            if (m_SettingValue == intValue)
            {
                return;
            }

            // Update index and play noise
            m_SettingValue = intValue;
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Settings);

            // The label changes only for steps that have a key, but the callback below still fires
            // for steps past the end of LabelKeys.
            if (LabelKeys != null && intValue >= 0 && intValue <= LabelKeys.Count - 1)
            {
                if (m_TranslateLabels)
                {
                    m_LabelText.LocalisationKey = LabelKeys[intValue];
                }
                else
                {
                    m_LabelText.text = LabelKeys[intValue];
                }
            }

            OnPressedEvent.AttemptInvoke(CellKey, intValue);
        }
    }
}
