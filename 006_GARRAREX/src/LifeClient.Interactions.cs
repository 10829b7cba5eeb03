using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;

/// <summary>
/// LifeClient's side of avatar-to-avatar interactions (gifts, paired animations): the offers the
/// server passes on ("io"), and how each offer ended ("if").
/// </summary>
public partial class LifeClient
{
	public enum eInteractionResponse
	{
		ACCEPT,
		DECLINE,
	}

	/// <summary>Why an offer was answered.</summary>
	public enum eInteractionResponseReason
	{
		UNDEFINED,
		MANUALLY,
		TIMEOUT,
		BLOCKED,
	}

	public enum eInteractionResult
	{
		SUCCESS,
		FAILURE,
	}

	/// <summary>
	/// An offer from another player, from the server's "io": "o" offer id, "u" sender, "t"
	/// document type, "d" the document, "w" wrapped (a gift not yet opened), "p" prompt, "ti"
	/// inbox title, "av"/"rv" the accept and reject verbs, "ca"/"cr" whether each is allowed,
	/// "e"/"tim"/"tsf" the error toast with its picture and sound.
	/// </summary>
	public class InteractionOfferedArgs : EventArgs
	{
		public string offerID;
		public string senderSouqaID;
		public InteractionDocument interactionDoc;
		public bool wrapped;
		public string prompt;
		public string inboxTitle;
		public string acceptVerb;
		public string rejectVerb;
		public bool canAccept = true;
		public bool canReject = true;
		public InteractionDocument.Type type;
		/// <summary>The toast to show if the offer can no longer be answered, with its picture and sound.</summary>
		public string errorToast;
		public string toastImg;
		public string toastSFX;

		public InteractionOfferedArgs(Dictionary<string, object> json)
		{
			json.GetValidEntry("o", out offerID);
			json.GetValidEntry("u", out senderSouqaID);
			json.GetValidEntry("t", out int type, 0);
			json.GetValidEntry("d", out Dictionary<string, object> document);
			this.type = (InteractionDocument.Type)type;
			interactionDoc = new InteractionDocument(this.type, document);
			json.GetValidEntry("w", out wrapped, false);
			json.GetValidEntry("p", out prompt);
			json.GetValidEntry("ti", out inboxTitle);
			json.GetValidEntry("av", out acceptVerb);
			json.GetValidEntry("rv", out rejectVerb);
			json.GetValidEntry("ca", out canAccept, true);
			json.GetValidEntry("cr", out canReject, true);
			json.GetValidEntry("e", out errorToast);
			json.GetValidEntry("tim", out toastImg);
			json.GetValidEntry("tsf", out toastSFX);
		}
	}

	/// <summary>
	/// How an offer ended, from the server's "if": "o" offer id, "res" result ("r" holds the
	/// command), "t" document type, "u" the other player, "ri" the item a wrapped gift revealed,
	/// "e" the error toast, "ti"/"ts" its picture and sound.
	/// </summary>
	public class InteractionFinalisedArgs : EventArgs
	{
		public string offerID;
		public eInteractionResult result;
		public InteractionDocument.Type type;
		public string otherSouqaID;
		public string revealedItemID;
		public string errorToast;
		public string toastImg;
		public string toastSFX;

		public InteractionFinalisedArgs(Dictionary<string, object> json)
		{
			json.GetValidEntry("o", out offerID);
			json.GetValidEntry("res", out int lResult, (int)eInteractionResult.FAILURE);
			result = (eInteractionResult)lResult;
			json.GetValidEntry("t", out int lType, 0);
			type = (InteractionDocument.Type)lType;
			json.GetValidEntry("u", out otherSouqaID);
			json.GetValidEntry("ri", out revealedItemID);
			json.GetValidEntry("e", out errorToast);
			json.GetValidEntry("ti", out toastImg);
			json.GetValidEntry("ts", out toastSFX);
		}
	}

	public event EventHandler<InteractionOfferedArgs> OnInteractionOffered;
	public event EventHandler<InteractionFinalisedArgs> OnInteractionFinalised;

	private void OnInteractionOfferedReceived(Dictionary<string, object> lJsonData)
	{
		var offer = new InteractionOfferedArgs(lJsonData);
		Services.InteractionManager?.OnOfferReceived(offer);
		OnInteractionOffered?.Invoke(this, offer);
	}

	private void OnInteractionFinalisedReceived(Dictionary<string, object> lJsonData)
	{
		var result = new InteractionFinalisedArgs(lJsonData);
		OnInteractionFinalised?.Invoke(this, result);
		Services.InteractionManager?.OnResultReceived(result);
	}
}
