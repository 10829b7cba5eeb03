/*
 * Base class for settings pages built from input fields. On enter it casts the page view to
 * PageView_InputFieldForm, and it routes the back and exit buttons through a close check. When
 * IsCloseAllowed denies closing (subclasses override it; here it always allows), a CancelOK popup
 * warns about unsaved changes. OK leaves anyway and Cancel dismisses the popup.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Settings
{
    public abstract class PageState_InputFieldForm : PageState
    {
        protected PageView_InputFieldForm qem;

        protected override PageView.eType m_PageViewType => PageView.eType.InputFieldForm;
        private List<ErrorMessage> m_ErrorMessageList;

        protected override void OnEnter()
        {
            base.OnEnter();
            // The as cast leaves qem null unless the created view is a PageView_InputFieldForm,
            // which is the type m_PageViewType requests.
            qem = m_PageView as PageView_InputFieldForm;
            m_ErrorMessageList = new List<ErrorMessage>(3);
        }

        protected override void OnBackButtonPressed()
        {
            AttemptBack();
        }

        protected override void OnExitButtonPressed()
        {
            AttemptExit();
        }

        protected virtual void AttemptBack()
        {
            if (IsCloseAllowed())
            {
                PopCurrentState();
            }
            else
            {
                // OK pops this page just as if closing had been allowed; Cancel keeps the form
                // open.
                var data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, null, Brivator.Localisation.GetText("ExitWithUnsavedChanges"), PopCurrentState, DismissExistingPopup);
                data.SetSizeToExtraSmall();
                data.VisualStyle = PopupData.Style.eTheme.White;
                data.AutoDismiss = false;
                data.TopData = null;
                m_Popup = PopupController.Show(data);
            }
        }

        protected virtual void AttemptExit()
        {
            if (IsCloseAllowed())
            {
                ExitSettings();
            }
            else
            {
                // Same warning as AttemptBack, but OK leaves the whole settings flow through
                // ExitSettings.
                var data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, null, Brivator.Localisation.GetText("ExitWithUnsavedChanges"), ExitSettings, DismissExistingPopup);
                data.SetSizeToExtraSmall();
                data.VisualStyle = PopupData.Style.eTheme.White;
                data.AutoDismiss = false;
                data.TopData = null;
                m_Popup = PopupController.Show(data);
            }
        }

        protected virtual bool IsCloseAllowed()
        {
            return true;
        }
    }
}
