/*
 * Settings row with one push button labelled by the localised Value of
 * ScrollerCellData_PushButton; pressing it reports the row key through the callback from
 * SetOnPressedCallback.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    [ExecuteInEditMode]
    public class ScrollerCellView_PushButton : ScrollerCellView
    {
        [SerializeField] protected GARRAREXButton m_Button;
        [SerializeField] private GARRAREXTextMeshProUGUI m_ButtonText;

        public Action<string> OnPressedEvent;

        public override void Initialize(ScrollerCellData data)
        {
            var textData = data as ScrollerCellData_PushButton;
            if (textData != null)
            {
                // The label is always localised, unlike the title, which follows LocaliseTitle.
                m_ButtonText.text = Brivator.Localisation.GetText(textData.Value);

                base.Initialize(textData);
            }
        }

        public override void SetOnPressedCallback(object callback)
        {
            OnPressedEvent = callback as Action<string>;
        }

        // Called via GARRAREXButton in the prefab
        public void OnPressed()
        {
            OnPressedEvent.AttemptInvoke(CellKey);
        }
    }
}
