/*
 * Shows a currency exchange confirmation that displays the exchange rate and the amounts, with an
 * icon for each currency. SetupPanel fills in the texts, stores the accept and cancel actions, and
 * starts two icon downloads. Each download callback makes one sprite and gives it to two displays.
 * Accept, cancel and the back action each run their stored action and then dismiss the panel. The
 * downloaded textures and sprites are released after the panel hides, and notifications stay
 * locked while the panel is enabled.
 */
using System;
using Brivator;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_ExchangeCurrency : Panel
	{
		/// <summary>
		/// Values passed to SetupPanel. The two exchange values fill the rate displays, and
		/// m_valueFrom and m_valueTo fill the amount displays.
		/// </summary>
		public class CurrencyPanelSetup
		{
			public string m_title;
			public string m_description;
			public string m_exchange;
			public string m_fromIconUrl;
			public string m_toIconUrl;
			
			public int m_exchangeFromValue;
			public int m_exchangeToValue;
			public int m_valueFrom;
			public int m_valueTo;
			public string m_acceptText;
			public Action m_acceptAction;
			public Action m_cancelAction;
		}
		
		public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Black; } }
		// Game to put it above other panels.
		public override ePanelLocation PanelLocation { get { return ePanelLocation.Game; } }

		/// <summary>
		/// Copied from the setup object; either may be null, and both are invoked with ?.
		/// </summary>
		Action m_acceptAction;
		Action m_cancelAction;
		
		[SerializeField] GARRAREXTextMeshProUGUI m_TextTitle;
		[SerializeField] GARRAREXTextMeshProUGUI m_TextDescription;
		[SerializeField] GARRAREXTextMeshProUGUI m_TextExchange;
		
		[SerializeField] Button m_ButtonCancel;
		[SerializeField] Button m_ButtonAccept;
		
		[SerializeField] ImageTextHandler m_ExchangeLeft;
		[SerializeField] ImageTextHandler m_ExchangeRight;
		[SerializeField] ImageTextHandler m_ValueFrom;
		[SerializeField] ImageTextHandler m_ValueTo;
		
		
		/// <summary>
		/// Icon downloads, kept so their textures can be disposed in DisposeTexture.
		/// </summary>
		WebPImage m_fromImage;
		WebPImage m_toImage;
		
		/// <summary>
		/// Sprites built from the downloaded textures; this panel creates them and destroys them.
		/// </summary>
		private Sprite m_fromSprite;
		private Sprite m_toSprite;

		
		protected override void Awake()
		{
			base.Awake();

			// The button listeners are added once in Awake, not in SetupPanel, so setting the
			// panel up again adds no duplicate listeners.
			m_ButtonAccept.onClick.AddListener(()=>
			{
				OnAcceptClicked();
			});
			
			m_ButtonCancel.onClick.AddListener(()=>
			{
				OnCancelClicked();
			});
		}

		void OnEnable()
		{
			// Notifications are blocked while this panel is active and released when it is
			// disabled.
			Services.UIManager.NotificationManager.Lock(gameObject);
		}
		void OnDisable()
		{
			Services.UIManager.NotificationManager.Unlock(gameObject);
		}
		

		public void SetupPanel( CurrencyPanelSetup setup )
		{
			// A null setup returns before any texts, actions or back delegate are set.
			if (setup == null)
			{
				return;
			}
			
			m_TextTitle.text = setup.m_title;
			m_TextDescription.text = setup.m_description;
			m_TextExchange.text = setup.m_exchange;

			m_acceptAction = setup.m_acceptAction;
			m_cancelAction = setup.m_cancelAction;

			// Each download reports to its own callback, which sets both the matching rate icon
			// and the matching amount icon.
			m_fromImage = new WebPImage(setup.m_fromIconUrl);
			m_fromImage.LoadImage(LoadFromIconsCallback);
			
			m_toImage = new WebPImage(setup.m_toIconUrl);
			m_toImage.LoadImage(LoadToIconsCallback);
			
			m_ExchangeLeft.SetText(setup.m_exchangeFromValue.ToString());
			m_ExchangeRight.SetText(setup.m_exchangeToValue.ToString());

			m_ValueFrom.SetText(setup.m_valueFrom.ToString());
			m_ValueTo.SetText(setup.m_valueTo.ToString());
			
			SetButtonText(m_ButtonAccept, setup.m_acceptText);
            
			// The back action is treated as cancel, so it runs the cancel action before
			// dismissing.
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnCancelClicked);
		}

		public void OnDismiss()
		{
			// Deregisters the back delegate, then pops the panel.
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            
			// Remove panel.
			Services.UIManager.Pop(this);
		}


		protected override void OnAfterHide()
		{
			base.OnAfterHide();
			// Textures and sprites are freed after the hide, once nothing still displays them.
			DisposeTexture();
		}
		
		private void DisposeTexture()
		{
			if( m_fromImage != null)
			{
				m_fromImage.DisposeTexture();
				m_fromImage = null;
			}

			if( m_toImage != null)
			{
				m_toImage.DisposeTexture();
				m_toImage = null;
			}

			if( m_fromSprite != null)
			{
				// Sprite.Create objects are not freed along with their texture, so they are
				// destroyed here.
				UnityEngine.Object.Destroy(m_fromSprite);
				m_fromSprite = null;
			}

			if( m_toSprite != null)
			{
				UnityEngine.Object.Destroy(m_toSprite);
				m_toSprite = null;
			}
		}
		
		private void SetButtonText( Button button, string message )
		{
			var textButton = button.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
			if( textButton != null )
			{
				textButton.text = message;
			}
		}
		
		private void LoadFromIconsCallback(bool successful, WebPImage image)
		{
			if (successful)
			{
				// Create a new sprite with the downloaded image
				m_fromSprite = Sprite.Create(image.Texture, new Rect(0, 0, image.Texture.width, image.Texture.height), new Vector2(0.5f, 0.5f));

				m_ExchangeLeft.SetImage(m_fromSprite);
                m_ValueFrom.SetImage(m_fromSprite);
			}
			else
			{
				// Whoops, something went wrong, do some memory clean up
				image.DisposeTexture();
			}
		}
		
		private void LoadToIconsCallback(bool successful, WebPImage image)
		{
			if (successful)
			{
				// Create a new sprite with the downloaded image
				m_toSprite = Sprite.Create(image.Texture, new Rect(0, 0, image.Texture.width, image.Texture.height), new Vector2(0.5f, 0.5f));

				m_ExchangeRight.SetImage(m_toSprite);
                m_ValueTo.SetImage(m_toSprite);
			}
			else
			{
				// Whoops, something went wrong, do some memory clean up
				image.DisposeTexture();
			}
		}
		
		/// <summary>
		/// The stored action runs before OnDismiss pops the panel.
		/// </summary>
		private void OnAcceptClicked()
		{
			m_acceptAction?.Invoke();

			OnDismiss();
		}
		
		private void OnCancelClicked()
		{
			m_cancelAction?.Invoke();

			OnDismiss();
		}

	}
}
