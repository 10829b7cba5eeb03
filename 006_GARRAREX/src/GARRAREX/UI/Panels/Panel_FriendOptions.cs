/*
 * Switches the add-friend panel between four pages (initial, QR, local network, add via code)
 * through the Enable methods, each hiding the others and choosing between Back and Close. Button
 * presses are forwarded through public Action fields assigned from outside, so the panel itself
 * holds no friend logic. Start replaces m_List with the scroller under the network page and routes
 * its cell setup to m_CellSetup, so list calls depend on it having run. The add-via-code input is
 * filtered per character by OnChar and regrouped with dashes by OnValueChanged, which also enables
 * the send button.
 */
using System;
using System.Text;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;

namespace GARRAREX.UI.Panels
{
	public class Panel_FriendOptions : Panel
	{
		[SerializeField]
		private GARRAREXTextMeshProUGUI                             m_Title;
		[SerializeField]
		private GameObject                                      m_InitialPage;
		[SerializeField]
		private GameObject                                      m_QRPage;
		[SerializeField]
		private GameObject                                      m_NetworkPage;
		[SerializeField]
		private GameObject                                      m_AddViaCodePage;
		[SerializeField]
		private GARRAREXEnhancedScroller                            m_List;
		[SerializeField]
		private GARRAREXTextMeshProUGUI                             m_TxtFriendCode;
		[SerializeField]
		private GameObject                                      m_CopyButton;
		[SerializeField]
		private GARRAREXTextMeshProUGUI 							m_NetJoinTitle;
		[SerializeField]
		private Image 											m_NetJoinIcon;
		[SerializeField]
		private LKWDTMPInputField								m_AddQuickLinkInput;
		[SerializeField]
		private GARRAREXButton                                      m_AddQuickLinkButton;
		[SerializeField]
		private GARRAREXTextMeshProUGUI                             m_RequestSentStatus;
		[SerializeField]
		private GARRAREXTextMeshProUGUI                             m_OpenScannerButtonCaption;
		[SerializeField]
		private RawImage                                        m_QrImage;
		[SerializeField]
		private RectTransform                                   m_QrImageSpinner;
		[SerializeField]
		private GARRAREXImage                                       m_MainPageQrImage;
		[SerializeField]
		private GARRAREXImage										m_MainPageSocialImage;
		[SerializeField]
		private GARRAREXImage										m_MainPageWifiImage;
		[SerializeField]
        private GARRAREXButton                                      m_BtnBack;
		[SerializeField]
        private GARRAREXButton                                      m_BtnClose;
		[SerializeField]
		private GARRAREXTextMeshProUGUI                             m_SSIDText;
		[SerializeField]
		private GameObject 										m_SocialMediaButton;
		[SerializeField]
		private GameObject 										m_SocialMediaBottomBarButton;
		[SerializeField]
		private GameObject 										m_QRButton;
		[SerializeField]
		private GameObject 										m_WifiButton;

		public override ePanelLocation PanelLocation           => ePanelLocation.All;

		/// <summary>
		/// Write-only: the value goes straight into the SSID label.
		/// </summary>
		public String SSID { set {m_SSIDText.text = value;} }

		/// <summary>
		/// Label colour ShowMsg applies on success; m_IssueColor below is used for every listed
		/// failure status.
		/// </summary>
		private readonly Color m_SuccessColor = new Color( 0f, 255f / 255f, 0.541f );
		private readonly Color m_IssueColor   = new Color( 210f / 255, 130f / 255, 10f / 255f );
		/// <summary>
		/// Most of these callbacks are invoked without a null check, so each must be assigned
		/// before its button can fire. m_OnBackPressed goes through AttemptInvoke, while
		/// m_OnBeginEnterCode and m_CellSetup use ?.Invoke.
		/// </summary>
		public Action          m_OnBackPressed;
		public Action          m_OnExitPressed;
		public Action          m_ConnectViaBranchButtonPressed;
		public Action          m_ConnectViaQRButtonPressed;
		public Action          m_ScanQRButtonPressed;
		public Action          m_ConnectViaNetworkButtonPressed;
		public Action          m_CopyFCToClipboardButtonPressed;
		public Action          m_CopySSIDToClipboardButtonPressed;
		public Action<String>  m_AddCodePressed;
		public Action<State_FriendOptions.NetListItem, Action> m_NetNodePressed;
		public Action<PlayerNetworkNode, int>					m_CellSetup;
		public Action          m_OnAddViaCodePressed;
		public Action			m_OnBeginEnterCode;

		/// <summary>
		/// Set while OnValueChanged rewrites the input text, so a nested change notification from
		/// that write returns at once.
		/// </summary>
		bool                   m_OnValueChangedLock;
		/// <summary>
		/// Raw length of the input text seen by the previous OnValueChanged call, used to tell
		/// typing from deleting.
		/// </summary>
		int                    m_PreviousTextLen;

		/// <summary>
		/// Reused buffer for regrouping the code; it is emptied by setting Length to 0 on each
		/// change.
		/// </summary>
		private StringBuilder m_StringBuilder = new StringBuilder();

		public void OnExit_Press()
		{
			m_OnExitPressed();
		}
		public void OnAddCode_Press()
		{
			// Sends the text as displayed, with its dashes included.
			m_AddCodePressed(m_AddQuickLinkInput.text);
		}

		public void OnQuickLink_Press()
		{
			m_OnAddViaCodePressed();
		}

		public void OnBranchLink_Press() {
			m_ConnectViaBranchButtonPressed();
		}

		public void OnQRCode_Press() {
			m_ConnectViaQRButtonPressed();
		}

		public void OnLocalNetwork_Press() {
			m_ConnectViaNetworkButtonPressed();
		}

		public void OnBtnBack()
		{
			m_OnBackPressed.AttemptInvoke();
		}

		public void OnCopyFriendCode_Press()
		{
			m_CopyFCToClipboardButtonPressed();
		}

		public void OnCopySSID_Press()
		{
			m_CopySSIDToClipboardButtonPressed();
		}

		public void OnOpenScanner_Press()
		{
			m_ScanQRButtonPressed();
		}

		/// <summary>
		/// The initial page is the only one that shows the copy button and Close instead of Back.
		/// </summary>
		public void EnablePage1Controls()
		{
			m_Title.text = Brivator.Localisation.GetText( "InviteYourFriends" );
			m_InitialPage.gameObject.SetActive( true );
			m_QRPage.gameObject.SetActive( false );
			m_NetworkPage.gameObject.SetActive( false );
			m_AddViaCodePage.gameObject.SetActive( false );
			m_CopyButton.gameObject.SetActive( true );

			SetAddControlState( false );

			m_BtnBack.gameObject.SetActive( false );
			m_BtnClose.gameObject.SetActive( true );
		}

		public void EnablePage2Controls()
		{
			m_Title.text = Brivator.Localisation.GetText( "MyAvakinQRCode" );
			m_OpenScannerButtonCaption.text = Brivator.Localisation.GetText( "StartQRScanner" );

			m_InitialPage.gameObject.SetActive( false );
			m_QRPage.gameObject.SetActive( true );
			m_NetworkPage.gameObject.SetActive( false );
			m_AddViaCodePage.gameObject.SetActive( false );
			m_CopyButton.gameObject.SetActive( false );

			SetAddControlState( false );

			m_BtnBack.gameObject.SetActive( true );
			m_BtnClose.gameObject.SetActive( false );
		}

		public void EnablePage3Controls()
		{
			m_Title.text = Brivator.Localisation.GetText( "ConnectSharedWifi" );
			m_InitialPage.gameObject.SetActive( false );
			m_QRPage.gameObject.SetActive( false );
			m_NetworkPage.gameObject.SetActive( true );
			m_AddViaCodePage.gameObject.SetActive( false );
			m_CopyButton.gameObject.SetActive( false );

			SetAddControlState( false );

			m_BtnBack.gameObject.SetActive( true );
			m_BtnClose.gameObject.SetActive( false );
		}

		/// <summary>
		/// Clears any earlier input and shows the code input and send button that the other pages
		/// hide.
		/// </summary>
		public void EnableAddCodeControls()
		{
			m_Title.text = string.Empty;
			m_InitialPage.gameObject.SetActive( false );
			m_QRPage.gameObject.SetActive( false );
			m_NetworkPage.gameObject.SetActive( false );
			m_CopyButton.gameObject.SetActive( false );
			m_AddViaCodePage.gameObject.SetActive( true );

			m_AddQuickLinkInput.text = string.Empty;

			SetAddControlState( true );

			m_BtnBack.gameObject.SetActive( true );
			m_BtnClose.gameObject.SetActive( false );
		}

		/// <summary>
		/// Only retitles the panel; page visibility is left as it was.
		/// </summary>
		public void EnablePage5Controls()
		{
			m_Title.text = Brivator.Localisation.GetText( "ScanQRCode" );
		}

		/// <summary>
		/// A texture shows the QR image both on the QR page and on the main page and stops the
		/// spinner. Null hides both images and starts the spinner turning -360 degrees per second,
		/// linearly, looping without end (SetLoops(-1)).
		/// </summary>
		public void SetQrCode( Texture2D tex )
		{
			m_MainPageQrImage.SetLoadingState(false, true);
			if( tex != null )
			{
				m_QrImage.enabled = true;
				m_QrImage.texture = tex;
				// Kills the rotation without completing it, so the spinner stays at its current
				// angle before it is hidden.
				m_QrImageSpinner.DOKill(false);
				m_QrImageSpinner.gameObject.SetActive( false );
				m_MainPageQrImage.enabled = true;
				m_MainPageQrImage.SetTexture(tex);
			}
			else
			{
				Vector3 spinnerEuler	= new Vector3( 0, 0, -360 );
				float	spinnerTime		= 1f;
				m_QrImage.enabled = false;
				m_QrImage.texture = null;
				m_QrImageSpinner.gameObject.SetActive( true );
				m_QrImageSpinner.DOLocalRotate( spinnerEuler, spinnerTime, RotateMode.FastBeyond360 )
								.SetEase( Ease.Linear )
								.SetLoops( -1 );

				m_MainPageQrImage.enabled = false;
				m_MainPageQrImage.SetTexture(null);
			}
		}

		/// <summary>
		/// Statuses not named in the switch keep whatever colour the label already had; the text is
		/// set and shown either way.
		/// </summary>
		public void ShowMsg( State_FriendOptions.StatusMsgs status, string statustext )
		{
			switch( status )
			{
				case State_FriendOptions.StatusMsgs.success:
					m_RequestSentStatus.color = m_SuccessColor;
					break;
				case State_FriendOptions.StatusMsgs.generalFailure:
				case State_FriendOptions.StatusMsgs.alreadyFriends:
				case State_FriendOptions.StatusMsgs.pending:
				case State_FriendOptions.StatusMsgs.blockedUser:
				case State_FriendOptions.StatusMsgs.ownCode:
					m_RequestSentStatus.color = m_IssueColor;
					break;
			}

			m_RequestSentStatus.text = statustext;
			m_RequestSentStatus.gameObject.SetActive( true );
		}

		public void HideMsg()
		{
			// Hiding the message also empties the code input.
			m_RequestSentStatus.gameObject.SetActive( false );
			m_AddQuickLinkInput.text = string.Empty;
		}

		public void DisableSocialOption()
		{
			// The social button stays visible with its button component disabled, while its
			// bottom-bar counterpart is hidden outright.
			m_SocialMediaButton.GetComponent<GARRAREXButton>().enabled = false;
			m_SocialMediaBottomBarButton.SetActive( false );
		}

		public void DisableQROption()
		{
			m_QRButton.SetActive( false );
		}

		public void DisableWifiOption()
		{
			m_WifiButton.SetActive( false );
		}

		/// <summary>
		/// Returns the same delegate held in m_NetNodePressed.
		/// </summary>
		public Action<State_FriendOptions.NetListItem, Action> GetListHandler()
		{
			return m_NetNodePressed;
		}

		/// <summary>
		/// The join icon shows only for an empty list (count &lt; 1) and the title only for a
		/// non-empty one. The scroller reloads, keeping its scroll position, only when modified is
		/// true.
		/// </summary>
		public void RefreshList( Boolean modified, int count )
		{
			m_NetJoinIcon.gameObject.SetActive( count < 1 );
			m_NetJoinTitle.gameObject.SetActive( count > 0 );
			if( modified )
				m_List.ReloadKeepPosition( count );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Checked first so that no deregistration is attempted when the back handler service
			// is absent.
			if( Services.Ref.ApplicationBackHandler.Exists )
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate( gameObject );
			}
		}

        void Start()
        {
			UpdateFriendCode(true);

			// The serialized scroller reference is replaced by the one found under the network
			// page (hidden already: the state shows the first page before this first frame).
			m_List = m_NetworkPage.GetComponentInChildren<GARRAREXEnhancedScroller>(true);
            m_List.CellHandling = CellHandling;
            // The network page is active only around Reload(0), so the empty list is built on an
            // active hierarchy and the page is hidden again.
            m_NetworkPage.gameObject.SetActive( true );
            m_List.Reload( 0 );
            m_NetworkPage.gameObject.SetActive( false );

            m_RequestSentStatus.gameObject.SetActive( false );

			// Setup add via code screen.
            m_AddQuickLinkInput.onValueChanged.AddListener(OnValueChanged, false );
            // Each typed character is filtered by OnChar. The send button starts disabled until
            // OnValueChanged sees a long enough code.
            m_AddQuickLinkInput.onValidateInput = OnChar;
            m_AddQuickLinkButton.interactable = false;
            
            m_MainPageWifiImage.LoadImage(Globals.ContentDataURL("addfriends/icon_samewifi2_cutout.webp"));
            m_MainPageSocialImage.LoadImage(Globals.ContentDataURL("addfriends/icon_social-add_cutout.webp"));
        }

        /// <summary>
        /// Strips dashes, then walks back from the end inserting a dash after every third character
        /// except the last. Example: "abcdefg" arrives as "ABCDEFG" because OnChar upper-cases it,
        /// and becomes "ABC-DEF-G". "ABCDEF" becomes "ABC-DEF" with no trailing dash.
        /// </summary>
        void OnValueChanged( string text )
        {
			if( m_OnValueChangedLock )
				return;

			m_OnValueChangedLock = true;

			m_OnBeginEnterCode?.Invoke();
			m_RequestSentStatus.gameObject.SetActive( false );

			m_StringBuilder.Length = 0;
			m_StringBuilder.Append( text );
            m_StringBuilder.Replace( "-", "" ); 
            // Each insert goes at i + 1, to the right of the loop index, so positions still to
            // visit are unaffected. Comparing i with the current Length - 1 keeps a dash from
            // following the final character.
            for ( int i = (m_StringBuilder.Length - 1); i >= 0; i-- )
            {
                if ( i != (m_StringBuilder.Length - 1) &&  (i + 1) % 3 == 0 ) m_StringBuilder.Insert( i + 1, '-' );
            }

            m_AddQuickLinkInput.text = m_StringBuilder.ToString();

			// Seven formatted characters means six code characters, e.g. "ABC-DEF".
			m_AddQuickLinkButton.interactable =  (m_StringBuilder.Length >= 7);
			m_OnValueChangedLock = false;


            // When the formatted text grows to 5 ("ABC-D") or 9 ("ABC-DEF-G"), a dash has just
            // been inserted. Caret and selection then move one place right if the caret is at or
            // beyond that dash.
            if ( m_StringBuilder.Length > m_PreviousTextLen )
            {
				if ( m_StringBuilder.Length == 5 )
				{
					if ( m_AddQuickLinkInput.caretPosition >= 3 )
					{
						m_AddQuickLinkInput.selectionStringAnchorPosition++;
						m_AddQuickLinkInput.selectionStringFocusPosition++;
						m_AddQuickLinkInput.caretPosition++;
					}
				} 
				else if ( m_StringBuilder.Length == 9 )
				{
					if ( m_AddQuickLinkInput.caretPosition >= 7 )
					{
						m_AddQuickLinkInput.selectionStringAnchorPosition++;
						m_AddQuickLinkInput.selectionStringFocusPosition++;
						m_AddQuickLinkInput.caretPosition++;
					}
				}
            } 

			// On deletion this compares the raw incoming length with the previous one. At lengths
			// 3 and 6 the caret and selection move one place left if they sit beyond the dash
			// position.
			if ( text.Length < m_PreviousTextLen )
			{
				if ( text.Length == 3 )
				{
					if ( m_AddQuickLinkInput.caretPosition >= 4 )
					{
						m_AddQuickLinkInput.selectionStringAnchorPosition--;
						m_AddQuickLinkInput.selectionStringFocusPosition--;
						m_AddQuickLinkInput.caretPosition--;
					}
				} 
				else if ( text.Length == 6 )
				{
					if ( m_AddQuickLinkInput.caretPosition >= 7 )
					{
						m_AddQuickLinkInput.selectionStringAnchorPosition--;
						m_AddQuickLinkInput.selectionStringFocusPosition--;
						m_AddQuickLinkInput.caretPosition--;
					}
				}
			}
            // Stores the raw incoming length, not the formatted one.
            m_PreviousTextLen = text.Length;
        }

        /// <summary>
        /// Input validator: letters are upper-cased, and digits and dashes pass unchanged. Any
        /// other character maps to the zero character.
        /// </summary>
        char OnChar( string text, int index, char c )
        {
			if( char.IsLetterOrDigit( c ) || (c == '-'))
			{
				if( char.IsLower( c ) )
				{
					c = char.ToUpper( c );
				}
				return c;
			}
            return (char)0;
        }

        /// <summary>
        /// Shows or hides the code input's parent object together with the send button.
        /// </summary>
        void SetAddControlState( bool state )
        {
            m_AddQuickLinkInput.transform.parent.gameObject.SetActive(state);
            m_AddQuickLinkButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// A false result leaves the displayed code unchanged.
        /// </summary>
        public void UpdateFriendCode( bool success )
        {
            if ( success ) m_TxtFriendCode.text = Services.User.FriendCode;
        }

        /// <summary>
        /// Null cell views are skipped. Otherwise the view's PlayerNetworkNode component and the
        /// data index go to m_CellSetup, if it is set.
        /// </summary>
        private void CellHandling(EnhancedScrollerCellView element, int index )
        {
			if( element != null )
				m_CellSetup?.Invoke(element.GetComponent<PlayerNetworkNode>(), index);
        }
    }
}
