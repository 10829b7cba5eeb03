using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Body of a message screen: the title and message of a ScreenData_Message.
    /// </summary>
    public class ScreenBody_Message : ScreenBodyBase
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtTitle = null;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtMessage = null;

        public override void Setup(ScreenData data)
        {
            if (data is ScreenData_Message message)
            {
                m_TxtTitle.text = message.Title;
                m_TxtMessage.text = message.Message;
            }
        }
    }
}
