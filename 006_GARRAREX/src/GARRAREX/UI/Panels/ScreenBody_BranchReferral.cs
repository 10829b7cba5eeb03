/*
 * Fills the referral welcome screen's body from a ScreenData_BranchReferral: the title, message
 * and referrer name go into text fields, and the referrer's profile picture loads at 128 size.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Body of the referral welcome: the title, the message and the referring player's name and
    /// profile picture.
    /// </summary>
    public class ScreenBody_BranchReferral : ScreenBodyBase
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtTitle = null;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtMessage = null;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtReferrerName = null;
        [SerializeField] GARRAREXProfilePicture m_ReferrerPicture = null;

        public override void Setup(ScreenData data)
        {
            // Any other ScreenData type leaves the body unchanged, showing whatever it showed
            // before.
            if (data is ScreenData_BranchReferral referral)
            {
                m_TxtTitle.text = referral.Title;
                m_TxtMessage.text = referral.Message;
                m_TxtReferrerName.text = referral.ReferrerName;
                // Only the picture is guarded; with no user id it is left as it was.
                if (m_ReferrerPicture != null && !string.IsNullOrEmpty(referral.ReferrerUserId))
                {
                    m_ReferrerPicture.Load(referral.ReferrerUserId, ProfileImgData.eSize.x128);
                }
            }
        }
    }
}
