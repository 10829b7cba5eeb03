/*
 * Localised message box. Setup takes a text key and an optional callback; confirming, by button or
 * back, runs the callback and then pops the panel one frame later.
 */
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using System.Collections;
using System;

namespace GARRAREX.UI.Panels
{  
    public class Panel_Info : Panel 
    {
        public GARRAREXTextMeshProUGUI  m_TxtBody;

        private Action  m_ConfirmCallback;

        void OnEnable()
		{
			// The back button acts like the confirm button.
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnConfirm, false);
		}

		void OnDisable()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
		}

        public void Setup(string key, Action callback = null)
        {
            m_TxtBody.text      = Localisation.GetText(key);
            m_ConfirmCallback   = callback;
        }

        public void OnBtnConfirm()
        {
            m_ConfirmCallback.AttemptInvoke();
			StartCoroutine(DismissCR());
		}

		private IEnumerator DismissCR()
		{
			// The callback has already run, and the pop waits one frame.
			yield return null;
			Services.UIManager.Pop(this);
		}

    }
}
