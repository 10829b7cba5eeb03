using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

/// <summary>
/// The invite-friends screen (Panel_FriendOptions): share the invite link, show or scan the
/// player's QR code, add players seen on the same Wi-Fi network, or send a request by typing a
/// friend code. Back returns to the first page; from there it closes the screen.
/// </summary>
public class State_FriendOptions : State
{
	private const string IdKey = "State_FriendOptions";
	private const int QrResolution = 256;

	/// <summary>
	/// The outcome of a friend request sent by code, as the panel colours its status line.
	/// </summary>
	public enum StatusMsgs
	{
		success,
		generalFailure,
		alreadyFriends,
		pending,
		blockedUser,
		ownCode
	}

	/// <summary>
	/// A player seen on the same Wi-Fi network, listed on the network page.
	/// </summary>
	public class NetListItem
	{
		public string SouqaId;
		public string Nickname;
	}

	private enum ePage
	{
		Initial,
		QR,
		Network,
		AddViaCode
	}

	private Panel_FriendOptions m_Panel;
	private Panel_CaptureQrCode m_Capture;
	private ePage m_Page = ePage.Initial;
	private Texture2D m_QrTexture;

	/// <summary>
	/// Nothing on this build finds players on the local network, so the list stays empty.
	/// </summary>
	private readonly List<NetListItem> m_NetList = new List<NetListItem>();

	public State_FriendOptions()
	{
		Id = IdKey;
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_FriendOptions>();
		m_Panel.m_OnBackPressed = OnBackPressed;
		m_Panel.m_OnExitPressed = Close;
		m_Panel.m_ConnectViaBranchButtonPressed = ReferralManager.ShareLink;
		m_Panel.m_ConnectViaQRButtonPressed = OnQRPressed;
		m_Panel.m_ScanQRButtonPressed = OnScanPressed;
		m_Panel.m_ConnectViaNetworkButtonPressed = OnNetworkPressed;
		m_Panel.m_CopyFCToClipboardButtonPressed = () => UniClipboard.SetText(Services.User.FriendCode);
		m_Panel.m_CopySSIDToClipboardButtonPressed = () => UniClipboard.SetText(string.Empty);
		m_Panel.m_AddCodePressed = SendRequestByCode;
		m_Panel.m_NetNodePressed = OnNetNodePressed;
		m_Panel.m_CellSetup = OnNetCellSetup;
		m_Panel.m_OnAddViaCodePressed = OnAddViaCodePressed;
		m_Panel.m_OnBeginEnterCode = null;

		m_Panel.EnablePage1Controls();
		m_Panel.SSID = string.Empty;

		// The code shown on the first page comes with the profile; it is asked for when missing.
		if (!Services.User.HasFriendCode)
		{
			Services.User.GetFriendCode(OnFriendCodeLoaded);
		}

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}

	protected override void OnExit()
	{
		CloseScanner();
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}

		if (m_QrTexture != null)
		{
			Object.Destroy(m_QrTexture);
			m_QrTexture = null;
		}
	}

	private void OnFriendCodeLoaded(bool success)
	{
		if (m_Panel != null)
		{
			m_Panel.UpdateFriendCode(success);
		}
	}

	private void OnBackPressed()
	{
		if (m_Capture != null)
		{
			CloseScanner();
			return;
		}

		if (m_Page == ePage.Initial)
		{
			Close();
			return;
		}

		m_Page = ePage.Initial;
		m_Panel.HideMsg();
		m_Panel.EnablePage1Controls();
	}

	private void Close()
	{
		m_OwningManager.PopExact<State_FriendOptions>();
	}

	#region QR code

	private void OnQRPressed()
	{
		m_Page = ePage.QR;
		m_Panel.EnablePage2Controls();

		if (m_QrTexture == null && Services.User.HasFriendCode)
		{
			m_QrTexture = EncodeQr(Services.User.FriendCode);
		}

		// A null texture keeps the spinner turning until the code is known.
		m_Panel.SetQrCode(m_QrTexture);
	}

	/// <summary>
	/// The friend code drawn as a QR code, which the scanner of another player reads back.
	/// </summary>
	private static Texture2D EncodeQr(string text)
	{
		var writer = new BarcodeWriter
		{
			Format = BarcodeFormat.QR_CODE,
			Options = new QrCodeEncodingOptions
			{
				Width = QrResolution,
				Height = QrResolution,
				ErrorCorrection = ErrorCorrectionLevel.L
			}
		};

		var texture = new Texture2D(QrResolution, QrResolution, TextureFormat.RGB565, false);
		texture.SetPixels32(writer.Write(text));
		texture.Apply();
		return texture;
	}

	private void OnScanPressed()
	{
		WebCamDevice[] devices = WebCamTexture.devices;
		if (devices.Length == 0)
		{
			LogService.LogWarning("State_FriendOptions - no camera to scan a QR code with.");
			return;
		}

		m_Panel.EnablePage5Controls();
		m_Capture = Services.UIManager.Push<Panel_CaptureQrCode>();
		m_Capture.OnBackPressed = CloseScanner;
		m_Capture.OnExitPressed = CloseScanner;
		m_Capture.DecodeData = OnQrScanned;
		m_Capture.CreateBuffer(devices[0].name);
		m_Capture.StartCapture();
	}

	private void OnQrScanned(Result result)
	{
		CloseScanner();
		if (result != null && !string.IsNullOrEmpty(result.Text))
		{
			SendRequestByCode(result.Text);
		}
	}

	private void CloseScanner()
	{
		if (m_Capture == null)
		{
			return;
		}

		Services.UIManager.Pop(m_Capture, true);
		m_Capture = null;
		if (m_Panel != null)
		{
			m_Panel.EnablePage2Controls();
		}
	}

	#endregion

	#region Network

	private void OnNetworkPressed()
	{
		m_Page = ePage.Network;
		m_Panel.EnablePage3Controls();
		m_Panel.RefreshList(true, m_NetList.Count);
	}

	private void OnNetCellSetup(PlayerNetworkNode node, int index)
	{
		if (node != null && index >= 0 && index < m_NetList.Count)
		{
			node.name = m_NetList[index].Nickname;
		}
	}

	private void OnNetNodePressed(NetListItem item, System.Action done)
	{
		if (item == null || string.IsNullOrEmpty(item.SouqaId))
		{
			done?.Invoke();
			return;
		}

		Friend friend = FriendsManager.GetPerson(item.SouqaId) ?? new Friend(item.SouqaId);
		SendRequest(friend, done);
	}

	#endregion

	#region Friend code

	private void OnAddViaCodePressed()
	{
		m_Page = ePage.AddViaCode;
		m_Panel.HideMsg();
		m_Panel.EnableAddCodeControls();
	}

	/// <summary>
	/// Looks the code up on the server and sends that player a request, unless the code is the
	/// player's own or the two already stand in some relation.
	/// </summary>
	private void SendRequestByCode(string code)
	{
		string typed = Normalise(code);
		if (string.IsNullOrEmpty(typed))
		{
			return;
		}

		if (typed == Normalise(Services.User.FriendCode))
		{
			ShowStatus(StatusMsgs.ownCode);
			return;
		}

		WebServices.FriendFindByCode(typed).OnFinished = request =>
		{
			Dictionary<string, object> entry = null;
			if (!request.IsSuccess || request.ResponseData == null || !request.ResponseData.GetValidEntry("friend", out entry))
			{
				ShowStatus(StatusMsgs.generalFailure);
				return;
			}

			var found = new Friend();
			found.LoadProfile(entry);
			Friend friend = FriendsManager.GetPerson(found.SouqaID) ?? found;
			switch (found.Friendship)
			{
				case Friend.eState.friend:
					ShowStatus(StatusMsgs.alreadyFriends);
					return;
				case Friend.eState.request:
					ShowStatus(StatusMsgs.pending);
					return;
				case Friend.eState.blocked:
					ShowStatus(StatusMsgs.blockedUser);
					return;
			}

			SendRequest(friend, null);
		};
	}

	private void SendRequest(Friend friend, System.Action done)
	{
		FriendsManager.SendRequest(friend, state =>
		{
			switch (state)
			{
				case FriendsManager.UIResponseState.Success:
					ShowStatus(StatusMsgs.success);
					break;
				case FriendsManager.UIResponseState.FailedDisabled:
					ShowStatus(StatusMsgs.blockedUser);
					break;
				default:
					ShowStatus(StatusMsgs.generalFailure);
					break;
			}

			done?.Invoke();
		});
	}

	private void ShowStatus(StatusMsgs status)
	{
		if (m_Panel == null)
		{
			return;
		}

		string text;
		switch (status)
		{
			case StatusMsgs.success:
				text = LocalisationKeys.FeedbackFriendRequestSent.Localise();
				break;
			case StatusMsgs.alreadyFriends:
				text = LocalisationKeys.AlreadyFriends.Localise();
				break;
			case StatusMsgs.blockedUser:
				text = LocalisationKeys.FriendRequestDisabled.Localise();
				break;
			case StatusMsgs.pending:
				text = Localisation.GetText("FriendRequestPending");
				break;
			case StatusMsgs.ownCode:
				text = Localisation.GetText("FriendCodeOwn");
				break;
			default:
				text = LocalisationKeys.GenericError.Localise();
				break;
		}

		m_Panel.ShowMsg(status, text);
	}

	/// <summary>
	/// Codes are compared without their dashes and case: "abc-def" is "ABCDEF".
	/// </summary>
	private static string Normalise(string code)
	{
		return code?.Replace("-", string.Empty).Trim().ToUpperInvariant();
	}

	#endregion
}
