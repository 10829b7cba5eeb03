/*
 * Drives the comment composer under a news-feed post. The add button opens an input panel; each
 * edit collapses repeated line breaks, enables submit only for non-empty text under the newline
 * limit and recolours the remaining-character counter. Submitting closes the panel, raises the
 * feed blocker and sends the text. Success records a metric and shows the comments; failure shows
 * the status code and lowers the blocker. Start gates the add button by the user's XP level.
 */
using System;
using System.Text.RegularExpressions;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX;

public class NewsFeedCommentBottomBar : MonoBehaviour
{
	private static readonly Color LimitAtColor = new Color(1, 0, 0);
	private static readonly Color LimitNearColor = new Color(0.8f, 0.37f, 0.05f);
	private static readonly Color LimitNormalColor = new Color(1, 1, 1);
	private static readonly Regex NewLineRegex = new Regex("\\n", RegexOptions.Multiline | RegexOptions.Compiled);
	/// <summary>
	/// Matches two or more identical consecutive line breaks; replacing with $1 keeps one, so
	/// "a\n\n\nb" becomes "a\nb".
	/// </summary>
	private static readonly Regex CommentRegex = new Regex("(\\r?\\n)\\1+", RegexOptions.Multiline | RegexOptions.Compiled);
	/// <summary>
	/// Text with this many or more newline characters cannot be submitted.
	/// </summary>
	private const int NewLineLimit = 5;
	/// <summary>
	/// At or below 15 remaining characters the counter is red; at or below 40 it is orange.
	/// </summary>
	private const int TextLowerBound = 15;
	private const int TextMiddleBound = 40;

	private GameObject m_CommentPanel;
	private LKWDTMPInputField m_TxtInput;
	private GARRAREXButton m_BtnSubmit;
	private GARRAREXTextMeshProUGUI m_TxtLimit;

	private GARRAREXButton m_BtnAddComment;
	private GARRAREXTextMeshProUGUI m_TxtAddComment;

	private GARRAREXButton m_BtnComment;

	/// <summary>
	/// m_BtnAddComment and m_BtnComment are looked up at the same path, so both refer to the button
	/// found there.
	/// </summary>
	private void Awake()
	{
		m_CommentPanel = transform.FindGameObject("Comment");
		m_TxtInput = m_CommentPanel.transform.FindComponent<LKWDTMPInputField>("Body/TxtInput");
		m_BtnSubmit = m_CommentPanel.transform.FindComponent<GARRAREXButton>("Footer/BtnSubmit");
		m_TxtLimit = m_CommentPanel.transform.FindComponent<GARRAREXTextMeshProUGUI>("Footer/TxtLimit");

		m_BtnAddComment = transform.FindComponent<GARRAREXButton>("BtnComment");
		m_TxtAddComment = transform.FindComponent<GARRAREXTextMeshProUGUI>("BtnComment/Txt");

		m_BtnComment = transform.FindComponent<GARRAREXButton>("BtnComment");
	}

	private void Start()
	{
		m_CommentPanel.SetActive(false);

		int minLevel = NewsFeedManager.NewsFeedPostCommentingMinXPLevel;
		if (Services.User.XPLevel < minLevel)
		{
			m_BtnAddComment.interactable = false;
			// The level replacement is registered before the text is fetched, so it can fill the
			// <LEVEL> placeholder.
			Localisation.AddReplacement("<LEVEL>", minLevel.ToString());
			m_TxtAddComment.text = Localisation.GetText("NF_XPComment");
		}
		else
		{
			m_BtnAddComment.interactable = true;
			m_TxtAddComment.text = Localisation.GetText("NF_AddComment");
		}
	}

	/// <summary>
	/// Returns the bar to its closed state whenever it is disabled.
	/// </summary>
	private void OnDisable()
	{
		m_BtnComment.gameObject.SetActive(true);
		m_CommentPanel.SetActive(false);
	}

	/// <summary>
	/// Opens with empty text and submit disabled; passing false paints the counter red.
	/// </summary>
	public void OnBtnAddComment()
	{
		m_BtnComment.gameObject.SetActive(false);
		m_CommentPanel.SetActive(true);
		m_TxtInput.text = string.Empty;
		m_BtnSubmit.enabled = false;
		UpdateTextCounter(false);

		m_TxtInput.ActivateInputField();
	}

	public void OnBtnCancel()
	{
		m_BtnComment.gameObject.SetActive(true);
		m_CommentPanel.SetActive(false);
	}

	public void OnBtnSubmit()
	{
		// The blocker stays up until OnSubmitted; only the failure branch lowers it here.
		FeedController.ToggleBlocker(true);

		m_BtnComment.gameObject.SetActive(true);
		m_CommentPanel.SetActive(false);

		Services.NewsFeedManager.AddComment(m_TxtInput.text, OnSubmitted);
	}

	private void OnSubmitted(bool success, int statusCode)
	{
		if(success)
		{
			LogService.Log("Comment Added");
			new GARRAREX.Metrics.FeedNewsFeedCreatedComment(Services.NewsFeedManager.CurrentPostId).Send();
			FeedController.ShowComments();
			FeedController.ShowInfo(LocalisationKeys.NewsFeedAddCommentSuccess);
		}
		else
		{
			FeedController.ShowInfo(LocalisationKeys.NewsFeedAddCommentError.LocaliseWithReplacement("<ERROR>", statusCode.ToString()));
			FeedController.ToggleBlocker(false);
		}
	}

	/// <summary>
	/// With 4 newlines submit stays enabled; with 5 it is disabled and the counter turns red.
	/// </summary>
	public void OnInputValueChange(UnityEngine.Object source)
	{
		m_TxtInput.text = string.IsNullOrEmpty(m_TxtInput.text) ? string.Empty : CommentRegex.Replace(m_TxtInput.text, "$1");

		// Disable button as soon as number of new lines are enough
		bool buttonValid = false;
		if(!string.IsNullOrEmpty(m_TxtInput.text))
		{
			buttonValid = NewLineRegex.Matches(m_TxtInput.text).Count < NewLineLimit;
		}
		m_BtnSubmit.enabled = buttonValid;
		UpdateTextCounter(buttonValid);
	}

	/// <summary>
	/// Remaining is the input's character limit minus the text length. For a limit of 200, 170
	/// characters leave 30 (orange) and 190 leave 10 (red). Invalid text is always red.
	/// </summary>
	private void UpdateTextCounter(bool valid = true)
	{
		int remaining = m_TxtInput.characterLimit - m_TxtInput.text.Length;
		m_TxtLimit.text = remaining.ToString();
		if(remaining <= TextLowerBound || valid == false)
		{
			m_TxtLimit.color = LimitAtColor;
		}
		else if(remaining <= TextMiddleBound)
		{
			m_TxtLimit.color = LimitNearColor;
		}
		else
		{
			m_TxtLimit.color = LimitNormalColor;
		}
	}
}
