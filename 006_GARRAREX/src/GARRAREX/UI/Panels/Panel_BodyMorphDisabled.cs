/*
 * Popup showing a body-morph error image, loaded from a fixed CDN path on Start. Both the back
 * button (registered on Start, deregistered on destroy) and the select button run OnSelectClick.
 * OnSelectClick invokes the callback set through SetConfirmCallback and then pops the panel from
 * the UI manager.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_BodyMorphDisabled : Panel
	{
		private const string BodyMorphErrorImageURL = "cdn://content/popups/Live/Generic/bodymorph_error_popup_1024x512.webp";
		
		[Header("Scene References")]
		[SerializeField] private GameObject m_TextPanel;
		[SerializeField] private GameObject m_Background;
		[SerializeField] private GARRAREXImage m_MainImage;
		
		private System.Action m_Callback;
		
		void Start()
		{
			m_MainImage.LoadImage(BodyMorphErrorImageURL);
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnSelectClick);
		}
		
		protected override void OnDestroy()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
		}
		
		public void SetConfirmCallback(System.Action callback)
		{
			m_Callback = callback;
		}

		public void Setup()
		{
			SetupDefaultLayout();
		}

		public void OnSelectClick()
		{
			m_Callback.AttemptInvoke();
			Services.UIManager.Pop(this);
		}

		private void SetupDefaultLayout()
		{
			m_Background.SetActive(true);
			m_TextPanel.SetActive(true);
		}
	}
}
