/*
 * Runs the panel for starting a new direct message or group chat. Initialise sets the header text
 * and which header controls are shown. The owner then pushes list rows through Reload, counts
 * through SetUserCount and SetSelectionCount, and the group-name icon state through SetInputState.
 * The scroller calls CellHandling for each cell view it shows; this passes the cell to
 * OnCellCreated and records each distinct view in m_Cells, so GetCell and GetActiveCell can find
 * cells by GameObject name. Button, input and icon events go out through the public Action fields,
 * and OnCellCreated must be assigned before any cells are built because it is invoked directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using LibChat.API;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_ConversationNew : Panel
{
    /// <summary>
    /// Picks which header controls SetupHeaderOptions turns on.
    /// </summary>
    public enum HeaderType
    {
        DMNew,
        GroupNew,
    }

    /// <summary>
    /// States of the icon beside the group-name input. Good and Bad are aliases with the same
    /// values as Edit and FailedValidation, so SetInputState treats each alias exactly like the
    /// state it shares a value with.
    /// </summary>
    public enum IconType
    {
        Hide,
        Edit,
        Validating,
        FailedValidation,
        Good = Edit,
        Bad = FailedValidation
    }
    
    //// CONSTS

    private const int SearchBarCount = 20;

    /// <summary>
    /// Sprite names looked up in m_SpriteCollection for the Validating and FailedValidation icons.
    /// </summary>
    private const string SpriteLoading = "Loading";
    private const string SpriteWarning = "warning_icon";

    //// SERIALIZED FIELDS

    [Header("Scroller")]
    [SerializeField] private ScreenHeaderSizeAdjuster m_HeaderAdjuster;
    /// <summary>
    /// Its rows come from GARRAREXSingleScrollData, which Reload fills.
    /// </summary>
    [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
    /// <summary>
    /// In a DM its offsetMax is zeroed, so its upper-right corner sits on its anchors.
    /// </summary>
    [SerializeField] private RectTransform m_RectFriendList;
    /// <summary>
    /// Only the DM setup hides this; GroupNew leaves it in whatever state it already has.
    /// </summary>
    [SerializeField] private GameObject m_GroupOption;

    [Header("Save Button")]
    [SerializeField] private GARRAREXButton m_BtnComplete;
    
    [Header("Header Options")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUserCount;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtGroupCount;
    
    [Header("Input Entries")]
    [SerializeField] private ChatThreadIcon m_ThreadIcon;
    [SerializeField] private LKWDTMPInputField m_InputGroupName;
    [SerializeField] private GARRAREXTextMeshProUGUI m_NameCharCount;
    [SerializeField] private GARRAREXImage m_ImgInputIcon;
    /// <summary>
    /// Resized by InputRectSize to the preferred width of the name text, or of the placeholder when
    /// the name is empty.
    /// </summary>
    [SerializeField] private RectTransform m_InputRectTransform;
    [SerializeField] private SpriteCollection m_SpriteCollection;

    [Space]
    [SerializeField] private GameObject m_SearchBox;

    //// VARIABLES

    private readonly List<SelectablePersonCell> m_Cells = new List<SelectablePersonCell>(8);
    
    /// <summary>
    /// Hooks assigned by the owning code; the button and input handlers at the end of the class
    /// forward to them.
    /// </summary>
    public Action OnCancelAction;
    public Action OnCreateConversation;
    public Action<SelectablePersonCell, int> OnCellCreated;
    public Action<string> OnFilterInputEnded;
    public Action<string> OnGroupNameInputEnded;
    public Action<string[]> ThreadIconChanged;

    /// <summary>
    /// Starts at Edit, so the first SetInputState(IconType.Edit) call, as made by Initialise for
    /// group chats, returns early and leaves the icon's sprite and colour as the scene set them.
    /// </summary>
    private IconType m_CurrentIconType = IconType.Edit;

    private static readonly Color EditColor = new Color(0.718f, 0.718f, 0.718f);
    private static readonly Color InvalidColor = new Color(1, 0.34f, 0);

    /// <summary>
    /// The endless spin while in Validating; every state change kills it.
    /// </summary>
    private Tweener m_LoadingTween;
    
    //// METHODS

	public void Initialise(ThreadType threadType)
    {
        // Setup the enhanced scroller,
        m_Scroller.CellHandling = CellHandling;
        
        // Only DM and GroupChat are handled; any other ThreadType throws.
        switch (threadType)
        {
            case ThreadType.DM:
                // Setup direct message options to be shown.
                m_HeaderAdjuster.SetText(Localisation.GetText("Chat_NewDM"));
                SetupHeaderOptions(HeaderType.DMNew);
                m_RectFriendList.offsetMax = Vector2.zero;
                break;
            case ThreadType.GroupChat:
                // Setup group header options.
                m_HeaderAdjuster.SetText(Localisation.GetText("Chat_NewGroupChat"));
                
                // A new group chat starts with its complete button disabled; the owner enables it
                // through SetContinueBtnInteractive.
                SetContinueBtnInteractive(false);

                // Colour edits on the icon reach the owner through OnThreadIconChanged and then
                // ThreadIconChanged.
                m_ThreadIcon.IconColorsChanged = OnThreadIconChanged;
                
                SetInputInteractive(true);
                SetInputState(IconType.Edit);
                
                SetupHeaderOptions(HeaderType.GroupNew);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(threadType), threadType, null);
        }
    }

    public void SetupHeaderOptions(HeaderType headerType)
    {
        switch (headerType)
        {
            case HeaderType.DMNew:
                m_SearchBox.SetActive(true);
                m_GroupOption.gameObject.SetActive(false);
                
                m_BtnComplete.gameObject.SetActive(false);
                m_TxtUserCount.gameObject.SetActive(true);
                m_TxtGroupCount.gameObject.SetActive(false);
                
                break;
            case HeaderType.GroupNew:
                m_SearchBox.SetActive(true);

                m_BtnComplete.gameObject.SetActive(true);
                m_TxtUserCount.gameObject.SetActive(true);
                m_TxtGroupCount.gameObject.SetActive(true);
                
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(headerType), headerType, null);
        }
    }

    public void SetContinueBtnInteractive(bool visible)
    {
        m_BtnComplete.SetInteractable(visible);
    }
    
    public void SetUserCount(int count, bool friends = true)
    {
        // The localised text has its <COUNT> token replaced. The friends flag picks the friends
        // wording or the members wording.
        m_TxtUserCount.text = friends 
            ? Localisation.GetTextWithReplacements("Chat_FriendsCount", new KeyValuePair<string, string>("<COUNT>", count.ToString()))
            : Localisation.GetTextWithReplacements("Chat_MemberCount", new KeyValuePair<string, string>("<COUNT>", count.ToString()));
    }

    public void SetSelectionCount(int count, int maximum)
    {
        // For example, 3 of 10 selected shows "3/10".
        m_TxtGroupCount.text = ZString.Format("{0}/{1}", count, maximum);
    }
    
    /// <summary>
    /// Updates the name field and the "(n/limit)" counter, then resizes the input box to fit. With
    /// characterLimit 20, an empty or null name gives "(0/20)" and the box is measured on the
    /// placeholder. A non-empty name uses the field's CharacterCount and is measured on the text
    /// component.
    /// </summary>
    public void SetGroupName(string str)
    {
        GARRAREXTextMeshProUGUI textMesh;

        if (string.IsNullOrEmpty(str))
        {
            m_InputGroupName.text = string.Empty;
            m_NameCharCount.text = ZString.Format("(0/{0})", m_InputGroupName.characterLimit);

            textMesh = (GARRAREXTextMeshProUGUI)m_InputGroupName.placeholder;
        }
        else
        {
            m_InputGroupName.text = str;
            m_NameCharCount.text = ZString.Format("({0}/{1})", m_InputGroupName.CharacterCount, m_InputGroupName.characterLimit);

            textMesh = (GARRAREXTextMeshProUGUI)m_InputGroupName.textComponent;
        }

        // The width is read at the end of the frame, after the new text has been laid out.
        StartCoroutine(InputRectSize(textMesh));
    }
	
    public void DefaultGroupColor()
    {
        m_ThreadIcon.DefaultGroupColor();
    }
        
    public void SetGroupIcon(string[] colors)
    {
        m_ThreadIcon.SetupGroup(colors);
    }
	
    public string[] GetGroupColors()
    {
        return m_ThreadIcon.Colors;
    }

    public void SetGroupIconInteractive(bool interactive)
    {
        m_ThreadIcon.EnableEditing(interactive);
    }

    public void SetInputInteractive(bool interactive)
    {
        m_InputGroupName.interactable = interactive;
    }

    /// <summary>
    /// Returns early if the state is unchanged, so repeated calls do not restart the spinner.
    /// </summary>
    public void SetInputState(IconType iconType)
    {
        if (m_CurrentIconType == iconType)
            return;

        m_CurrentIconType = iconType;

        // The spin tween leaves the icon at some angle, so the rotation is reset before the tween
        // is killed and the new look is set.
        m_ImgInputIcon.transform.localRotation = Quaternion.identity;
        
        if (m_LoadingTween != null)
        {
            m_LoadingTween.Kill();
            m_LoadingTween = null;
        }

        switch (iconType)
        {
            case IconType.Hide:
                // Hide turns off the icon, the counter and the input. No case in this switch turns
                // them back on.
                m_ImgInputIcon.gameObject.SetActive(false);
                m_NameCharCount.gameObject.SetActive(false);
                SetInputInteractive(false);
                break;
            case IconType.Edit:
                // With overrideSprite cleared, the Image falls back to its own sprite.
                m_ImgInputIcon.overrideSprite = null;
                m_ImgInputIcon.color = EditColor;
                break;
            case IconType.Validating:
                m_ImgInputIcon.overrideSprite = m_SpriteCollection.GetSprite(SpriteLoading);
                m_ImgInputIcon.color = Color.white;
                // Spins one full turn clockwise every 0.5 s at constant speed, looping forever
                // (-1). FastBeyond360 lets the full -360 turn happen instead of being read as
                // zero.
                m_LoadingTween = m_ImgInputIcon.transform.DOLocalRotate(new Vector3(0,0,-360f), .5f , RotateMode.FastBeyond360)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1);
                // The input stays non-interactive after leaving this state until
                // SetInputInteractive(true) is called.
                SetInputInteractive(false);
                break;
            case IconType.FailedValidation:
                m_ImgInputIcon.overrideSprite = m_SpriteCollection.GetSprite(SpriteWarning);
                m_ImgInputIcon.color = InvalidColor;
                break;
        }
    }

    public void SelectGroupNameInput()
    {
        m_InputGroupName.Select();
    }

    /// <summary>
    /// Hands the rows to the scroll data, updates the search box and count text, then rebuilds the
    /// scroller now or two frames later.
    /// </summary>
    public void Reload(List<iEnhancedScrollerCellInformation> data, bool instant, int totalUserCount)
    {
        m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
        
        if (m_SearchBox.activeInHierarchy)
        {
            // This only runs while the search box is active, and it hides the box unless
            // totalUserCount is over SearchBarCount (20). For example, 15 hides it and 25 keeps
            // it. Once hidden, later Reload calls skip this block, so the box stays hidden.
            m_SearchBox.SetActive(totalUserCount > SearchBarCount);
        }
        
        // The count text is hidden when there are no rows.
        m_TxtUserCount.gameObject.SetActive(data.Count > 0);

        // An empty list, or a request for an instant reload, rebuilds at once. Anything else goes
        // through ReloadDelay.
        if (instant || data.Count == 0)
        {
            m_Scroller.Reload(data.Count);
        }
        else
        {
            StartCoroutine(ReloadDelay(data.Count));
        }
    }

    private IEnumerator ReloadDelay(int count)
    {
        // Each yield of 0 waits one frame, so Reload runs two frames later.
        yield return 0;
        yield return 0;
        m_Scroller.Reload(count);
    }

    private IEnumerator InputRectSize(GARRAREXTextMeshProUGUI text)
    {
        // A null text component ends the coroutine without resizing.
        if (text == null)
            yield break;

        yield return new WaitForEndOfFrame();

        var sizeDelta = m_InputRectTransform.sizeDelta;
        // Only the width changes; the height is kept.
        sizeDelta.x = text.preferredWidth;

        m_InputRectTransform.sizeDelta = sizeDelta;
    }

    private void CellHandling(EnhancedScrollerCellView cell, int index)
    {
        // The as cast gives null for a view that is not a SelectablePersonCell.
        var selectableCell = cell as SelectablePersonCell;

        OnCellCreated.Invoke(selectableCell, index);

        // The scroller reuses cell views, so the same view comes back for other indices; this
        // check keeps each view in m_Cells only once.
        if (m_Cells.Contains(selectableCell))
            return;

        m_Cells.Add(selectableCell);
    }
    
    public T GetActiveCell<T>(string id) where T : SelectablePersonCell
    {
        // Matches on GameObject name and skips views that are inactive in the hierarchy, such as
        // recycled ones parked off-screen. It returns the first match, or null if there is none or
        // it is not a T.
        SelectablePersonCell cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);
        return cell != null ? cell as T : default;
    }

    public T GetCell<T>(string id) where T : SelectablePersonCell
    {
        // Same lookup as GetActiveCell but without the active check, so it can return a view that
        // is currently hidden.
        SelectablePersonCell cell = m_Cells.Find(c => c.name == id);
        return cell != null ? cell as T : default;
    }

    #region Callbacks

    public void OnBtnCancelPressed()
    {
        OnCancelAction.AttemptInvoke();
    }

    public void OnBtnCreatePressed()
    {
        OnCreateConversation.AttemptInvoke();
    }

    public void OnInputGroupNameValueChanged(string groupName)
    {
        // Typing resets the icon to Edit, clearing any spinner or warning, then refreshes the
        // counter and box width.
        SetInputState(IconType.Edit);
        SetGroupName(groupName);
    }

    public void OnInputGroupNameEndEdit(string groupName)
    {
        SetGroupName(groupName);
        // The final name is only reported to the owner when editing ends, not on each keystroke.
        OnGroupNameInputEnded.AttemptInvoke(groupName);
    }

    public void OnInputSearchEndEdit(string searchName)
    {
        OnFilterInputEnded.AttemptInvoke(searchName);
    }

    public void OnThreadIconChanged(string[] colors)
    {
        ThreadIconChanged.AttemptInvoke(colors);
    }

    #endregion
}
