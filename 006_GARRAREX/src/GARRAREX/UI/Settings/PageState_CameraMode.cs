/*
 * Camera-mode page that lists three LiveCameraData states as checkmark cells and stores the chosen
 * one as an int in LifeSettings.CameraMode. Cell keys carry the state's enum name, which
 * CellCallback parses back into the value.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Brivator;
using GARRAREX.UI.Settings;

namespace GARRAREX.UI.Settings
{
    public class PageState_CameraMode : PageState_Scroller
    {
        /// <summary>
        /// The order here is the order in which the cells appear.
        /// </summary>
        readonly LiveCameraData.State[] m_Modes = {LiveCameraData.State.Default, LiveCameraData.State.DefaultNewRot, LiveCameraData.State.DefaultNoRot };

        protected override void LoadCellData()
        {
            m_ScrollerCellDataList = new List<ScrollerCellData>();
            for (int i = 0; i < m_Modes.Length; i++)
            {
                m_ScrollerCellDataList.Add(CameraSelectionData(m_Modes[i]));
            }
        }

        protected override void CellCallback(string cellKey)
        {
            // Example: "CameraModeSettings_DefaultNoRot" becomes "DefaultNoRot", which Enum.Parse
            // turns back into the state; a name that is not a member makes Enum.Parse throw.
            string label = cellKey.Replace("CameraModeSettings_", string.Empty);
            int newMode = (int)Enum.Parse(typeof(LiveCameraData.State), label);
            LogService.Log("Pressed : " + newMode);

            // Pressing the mode that is already selected does nothing. Otherwise the live avatar's
            // camera is refreshed when one exists, and the reload rebuilds the cells so the
            // checkmark moves.
            if (newMode != LifeSettings.CameraMode)
            {
                LifeSettings.CameraMode = newMode;
                if (Services.LifeClient.LiveAvatar != null)
                    Services.LifeClient.LiveAvatar.RefreshCam();

                ReloadAndUpdateView();
            }
        }

        private ScrollerCellData_Checkmark CameraSelectionData(LiveCameraData.State cam)
        {
            string value = cam.ToString();
            // Builds the cell from the prefixed key, the localised CamMode<name> label, and a
            // checked state that is true when the stored mode equals this state's int value.
            return new ScrollerCellData_Checkmark(ZString.Format("CameraModeSettings_{0}", value),
                Localisation.GetText("CamMode" + value),
                LifeSettings.CameraMode.Equals((int)cam));
        }

        void PopupCallback(bool pressedOK)
        {
            PopCurrentState();
        }
    }
}
