using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using System;
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace UI.Overhaul.Panel.Dialogue
{
	/// <summary>
	/// Character dialogue with a speaker, speech text and response buttons laid out two per layer.
	/// </summary>
	public class Panel_Dialogue : GARRAREX.UI.Panels.Panel
	{
		#region Interactable Objects
		[Header("Button Components")]
		[SerializeField] private GameObject BackButton;
		[SerializeField] private GameObject ConfirmButton;
		[SerializeField] private GameObject CloseButton;

		[Header("Confirm Button Components")]
		[SerializeField] private GameObject ConfirmIcon;
		[SerializeField] private GameObject ConfirmText;
		#endregion

		#region AI Instructor Objects
		[Header("Dialogue Components")]
		[SerializeField] private GameObject Instructor;
		[SerializeField] private GARRAREXTextMeshProUGUI CharacterSpeechTMP;
		[SerializeField] private GARRAREXTextMeshProUGUI CharacterNameTMP;
		[SerializeField] private GARRAREXImage CharacterImage;
		[SerializeField] private GARRAREXImage BackgroundFade; //For emphasis on the Icon and Text Boxes (white images interfere with responses)
		#endregion

		#region Response Prefabs (to replicate)
		[Header("Response Components")]
		[SerializeField] private GameObject ResponseLayerPrefab;
		[SerializeField] private DialogueResponse ResponseDialoguePrefab;
		[SerializeField] private GameObject ResponseContainer;
		#endregion
		public Action OnBackPressedAction;
		public Action OnConfirmPressedAction;
		public Action OnClosePressedAction;
		
		public bool ShowBackButton { set => BackButton.SetActive(value); }
		public bool ShowConfirmButton { set => ConfirmButton.SetActive(value); }
		public bool ShowCloseButton { set => CloseButton.SetActive(value); }
		
		public bool ShowBackgroundFade { set => BackgroundFade.gameObject.SetActive(value); }

		public string Speech { set => CharacterSpeechTMP.text = value; }
		public string Name { set => CharacterNameTMP.text = value; }
		public string CharacterImageURL { set => CharacterImage.LoadImage(value); }
		public delegate void ResponseDelegate(string responseId, bool close);
		public ResponseDelegate DidRespond;

		/// <summary>
		/// The intention of this method is to be able to dynamically add however many layers and responses should be needed in a dialogue stream
		/// 
		/// It logically would be best to split the processes of generating layers and resposnes before instatiation to more easily adjust as needed
		/// </summary>
		/// <param name="responseList">The list of responses, each holding its text, id and an optional close flag. They are laid out two per layer</param>
		public void InitialiseResponses(Dictionary<string, object>[] responseList)
		{
			// True when the next valid response needs a new layer. It starts true so that the
			// first response creates one.
			bool isLayer1 = true; //Indicate which rotational direction side we are on (left = true, right = false)
			GameObject layerParent = null;

			foreach (Dictionary<string, object> response in responseList)
			{
				if (isLayer1) //We're either making the initial Dialogue End Point
				{
					layerParent = Instantiate(ResponseLayerPrefab, ResponseContainer.transform); //Spawn a new parent layer of 2 reponses
					layerParent.SetActive(true);
				}
				// The "text" and "id" keys must exist, or the indexer throws. Values that are not
				// strings become empty, and the response is skipped.
				string text = response["text"] as string ?? string.Empty;
				string id = response["id"] as string ?? string.Empty;
				// If "close" is present, it must hold a bool, or the cast throws.
				bool close = response.ContainsKey("close") && (bool)response["close"];
				// Responses with empty text or id are not spawned and take no slot in a layer.
				if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(id))
				{
					DialogueResponse playerResponse = Instantiate(ResponseDialoguePrefab, layerParent.transform); //Spawn in the response (left or right)
					playerResponse.Initialise(text, id, close, DidRespond);
					// childCount counts every child, so the layer prefab must start with none.
					// Five valid responses give layers of 2, 2 and 1.
					isLayer1 = layerParent.transform.childCount == 2 ? true : false; //If there's two we're full, go to next branch
				}
			}
			// Once responses are shown, the confirm button shows its text rather than its icon.
			SetConfirmIconActive(false);
		}

		/// <summary>
		/// The icon and the text are always shown one at a time.
		/// </summary>
		public void SetConfirmIconActive(bool isActive)
		{
			ConfirmIcon.SetActive(isActive);
			ConfirmText.SetActive(!isActive);
		}

		public void HideCharacter()
		{
			Instructor.SetActive(false);
		}

		public void OnBackPressed()
		{
			OnBackPressedAction?.Invoke();
		}

		public void OnConfirmPressed()
		{
			OnConfirmPressedAction?.Invoke();
		}

		public void OnClosePressed()
		{
			OnClosePressedAction?.Invoke();
		}
	}
}
