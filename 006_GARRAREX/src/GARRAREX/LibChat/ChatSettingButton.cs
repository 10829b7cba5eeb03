/*
 * One row in a chat settings list. Initialise sets its icon, title and spacer visibility and
 * stores the action that OnBtnPress runs, replacing any action from an earlier Initialise.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.LibChat
{
    public class ChatSettingButton : MonoBehaviour
    {
        [SerializeField] private GARRAREXImage m_ImgIcon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GARRAREXImage m_ImgSpacer;

        private Action OnPressAction;

        public void Initialise(Sprite sprite, string text, bool spacer, Action pressAction)
        {
            m_ImgIcon.SetSprite(sprite);
            m_TxtTitle.text = text;
            m_ImgSpacer.gameObject.SetActive(spacer);

            OnPressAction = pressAction;
        }

        public void OnBtnPress()
        {
            OnPressAction.AttemptInvoke();
        }
    }
}
