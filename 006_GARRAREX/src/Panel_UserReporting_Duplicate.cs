/*
 * Shows the step reached when a report already exists, with one variant each for user, apartment,
 * group and marketplace reports. Each Initialise variant switches between a block-user button and
 * a stop-report button and sets the matching localised description. The marketplace variant always
 * shows stop-report. The four button handlers pass presses to public callbacks that the owner
 * assigns.
 */
using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using TMPro;

    public class Panel_UserReporting_Duplicate : GARRAREX.UI.Panels.Panel
    {
        public Action Action_BtnContinue = null;
        public Action Action_BtnStopReport = null;
        public Action Action_BtnBack = null;
        public Action Action_BtnBlocked = null;
        
        [UnityEngine.SerializeField] private GARRAREXTextMeshProUGUI m_Txt_Description = null;
        [UnityEngine.SerializeField] private GARRAREXButton m_BtnBlockUser = null;
        [UnityEngine.SerializeField] private GARRAREXButton m_BtnStopReport = null;

        public void InitialiseUserReport(bool userBlocked)
        {
            // If the user is already blocked, blocking is hidden and stopping the report is
            // offered instead, so exactly one of the two buttons is active. The apartment and
            // group variants below follow the same rule.
            m_BtnBlockUser.gameObject.SetActive(!userBlocked);
            m_BtnStopReport.gameObject.SetActive(userBlocked);
            m_Txt_Description.text = userBlocked
                ? LocalisationKeys.UserReportDuplicateBlockAlready.Localise()
                : LocalisationKeys.UserReportDuplicateDescription.Localise();
        }

        public void InitialiseApartmentReport(bool userBlocked)
        {
            m_BtnBlockUser.gameObject.SetActive(!userBlocked);
            m_BtnStopReport.gameObject.SetActive(userBlocked);
            m_Txt_Description.text = userBlocked
                ? LocalisationKeys.ApartmentReportDuplicateBlockAlready.Localise()
                : LocalisationKeys.ApartmentReportDuplicateDescription.Localise();
        }

        public void InitialiseGroupReport(bool userBlocked)
        {
            m_BtnBlockUser.gameObject.SetActive(!userBlocked);
            m_BtnStopReport.gameObject.SetActive(userBlocked);
            m_Txt_Description.text = userBlocked
                ? LocalisationKeys.GroupReportDuplicateBlockAlready.Localise()
                : LocalisationKeys.GroupReportDuplicateDescription.Localise();
        }
        
        public void InitialiseMarketplaceReport()
        {
            // Block is never offered here, so only the stop-report button shows, and no block
            // state is taken.
            m_BtnBlockUser.gameObject.SetActive(false);
            m_BtnStopReport.gameObject.SetActive(true);
            m_Txt_Description.text = LocalisationKeys.AvacraftReportDuplicateDescription.Localise();
        }

        public void OnBtnContinuePressed()
        {
            Action_BtnContinue.AttemptInvoke();
        }

        public void OnBtnBackPressed()
        {
            Action_BtnBack.AttemptInvoke();
        }

        public void OnBtnBlockUserPressed()
        {
            Action_BtnBlocked.AttemptInvoke();
        }

        public void OnBtnStopReportPressed()
        {
            Action_BtnStopReport.AttemptInvoke();
        }
    }
