/*
 * Extends the TextMeshPro input field with emoji limits, trimming that avoids splitting an emoji,
 * caret clamping, and a state snapshot that remote tests can read. Typed text passes through
 * PostValidate and TrimText, which consult the UI manager's emoji handler, while OnTextSet,
 * OnInsert and OnDelete mark the cached emoji count dirty. Selecting the field disables tabbing,
 * camera keyboard controls and button prompts. Deselecting restores them after a 0.2 second delay,
 * which returning focus cancels. OnSelectedEvent passes the selected state to the back-button
 * lock, and the event properties hide the base events behind cached tracker wrappers.
 */
using System;
using System.Collections;
using Cysharp.Text;
using Homebrew.Elements;
using GARRAREX.Testing;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Input = UnityEngine.Input;

namespace GARRAREX.UI.Components {
  [SelectionBase]
  public class LKWDTMPInputField : TMPro.TMP_InputField, iGARRAREXComponentID, IRemoteTestableComponent, IOwnableComponent {
    /// <summary>
    /// Holds the field's settings and event trackers as they were at construction; PopulateFields
    /// writes enums as their names and the trackers as nested status dictionaries.
    /// </summary>
    public class Status : SelectableComponentStatus {
      public string Text;
      public string PlaceholderText;
      public int CharacterLimit;
      public bool ReadOnly;
      public bool RichText;
      public TMPro.TMP_InputField.ContentType ContentType;
      public TMPro.TMP_InputField.InputType InputType;
      public TMPro.TMP_InputField.LineType LineType;
      public TMPro.TMP_InputField.CharacterValidation CharacterValidation;
      public bool LockBackButton;
      public int EmojiLimit;
      public bool AllowEmoji;
      public bool SubmitOnlyOnEnter;
      public UnityEventTracker<TMPro.TMP_InputField.OnChangeEvent, string> OnValueChanged;
      public UnityEventTracker<TMPro.TMP_InputField.SubmitEvent, string> OnEndEdit;

      public Status(LKWDTMPInputField component) : base(component) {
        Text = component.text;
        // Null when the placeholder is missing or is not an GARRAREXTextMeshProUGUI.
        PlaceholderText = (component.placeholder as GARRAREXTextMeshProUGUI)?.text;
        CharacterLimit = component.characterLimit;
        ReadOnly = component.readOnly;
        RichText = component.richText;
        ContentType = component.contentType;
        InputType = component.inputType;
        LineType = component.lineType;
        CharacterValidation = component.characterValidation;
        LockBackButton = component.m_LockBackButton;
        AllowEmoji = component.m_AllowEmoji;
        EmojiLimit = component.EmojiLimit;
        SubmitOnlyOnEnter = component.SubmitOnlyOnEnter;
        OnValueChanged = component.onValueChanged;
        OnEndEdit = component.onEndEdit;
      }

      protected override void PopulateFields(System.Collections.Generic.IDictionary<string, object> dict, bool detailed) {
        base.PopulateFields(dict, detailed);
        dict["Text"] = Text;
        dict["PlaceholderText"] = PlaceholderText;
        dict["CharacterLimit"] = CharacterLimit;
        dict["ReadOnly"] = ReadOnly;
        dict["RichText"] = RichText;
        dict["ContentType"] = ContentType.ToString();
        dict["InputType"] = InputType.ToString();
        dict["LineType"] = LineType.ToString();
        dict["CharacterValidation"] = CharacterValidation.ToString();
        dict["LockBackButton"] = LockBackButton;
        dict["AllowEmoji"] = AllowEmoji;
        dict["EmojiLimit"] = EmojiLimit;
        dict["SubmitOnlyOnEnter"] = SubmitOnlyOnEnter;
        dict["OnValueChanged"] = OnValueChanged.GetStatusDictionary();
        dict["OnEndEdit"] = OnEndEdit.GetStatusDictionary();
      }
    }

    [SerializeField] string m_Auid = "";

    public string AUID {
      get => m_Auid;
      set => m_Auid = value;
    }

    string _lastInputValue;

    public GARRAREX.Testing.IComponentStatus GetComponentStatus() {
      return new Status(this);
    }

    /// <summary>
    /// Applies element data to the field, creating the text parts first if they are absent. Empty
    /// text, a null placeholder string and Color.clear colors leave the current values in place,
    /// and the best-fit range is applied only when auto sizing is on.
    /// </summary>
    public void SetHomebrewValues(GARRAREXInputFieldElement inputData) {
      if (textComponent == null) {
        this.CreateLKWDTMPInputField(false);
      }

      if (!string.IsNullOrEmpty(inputData.Text)) {
        text = inputData.Text;
      }

      textComponent.fontSize = inputData.FontSize;
      PlaceholderTextComponent.fontSize = inputData.FontSize;

      textComponent.enableAutoSizing = inputData.AutoSize;
      PlaceholderTextComponent.enableAutoSizing = inputData.AutoSize;
      if (inputData.AutoSize) {
        Vector2 range = inputData.BestFitRange;
        textComponent.fontSizeMin = range.x;
        textComponent.fontSizeMax = range.y;
        PlaceholderTextComponent.fontSizeMin = range.x;
        PlaceholderTextComponent.fontSizeMax = range.y;
      }

      if (inputData.TextColor != Color.clear) {
        textComponent.color = inputData.TextColor;
      }

      if (inputData.PlaceholderText != null) {
        PlaceholderTextComponent.text = inputData.PlaceholderText;
      }

      // A supplied TargetGraphic replaces the current one with its GARRAREXImage, which is null if
      // that object has none.
      if (inputData.TargetGraphic != null) {
        targetGraphic = inputData.TargetGraphic.GetComponent<GARRAREXImage>();
      }
      else if (targetGraphic == null) {
        // An existing Graphic is reused before an GARRAREXImage is added. BackgroundImage is only
        // non-null when the target graphic is an GARRAREXImage.
        targetGraphic = gameObject.GetComponent<Graphic>() ?? gameObject.AddComponent<GARRAREXImage>();
      }

      if (inputData.BackgroundColor != Color.clear && BackgroundImage != null) {
        BackgroundImage.color = inputData.BackgroundColor;
      }

      contentType = ConvertUnityContentType(inputData.ContentType);
      characterLimit = inputData.CharacterLimit;
      caretColor = inputData.CustomCaratColor;
      transition = inputData.Transition;
      // The new Navigation carries only the mode, so any explicit select targets set earlier are
      // dropped.
      navigation = new Navigation {
        mode = inputData.NavigationMode
      };
      interactable = inputData.Interactable;
      lineType = ConvertUnityLineType(inputData.LineType);
      caretBlinkRate = inputData.BlinkRate;
      caretWidth = inputData.CaretWidth;
      customCaretColor = inputData.UseCaretColor;
      selectionColor = inputData.SelectionColor;
    }

    /// <summary>
    /// Returns true only when the value differs from the one passed last time; _lastInputValue
    /// starts null, so a first call with null returns false and any first non-null value returns
    /// true.
    /// </summary>
    public bool UpdateInputValue(string inputValue) {
      if (inputValue != _lastInputValue) {
        _lastInputValue = inputValue;
        return true;
      }

      return false;
    }

    public GARRAREXTextMeshProUGUI PlaceholderTextComponent => placeholder as GARRAREXTextMeshProUGUI;

    public GARRAREXImage BackgroundImage => targetGraphic as GARRAREXImage;

    public UnityEngine.Transform ComponentTransform => transform;

    public Component OwnerComponent { get; set; }

    #region UnityEvents
    UnityEventTracker<OnChangeEvent, string> m_OnValueChangedTracker;
    /// <summary>
    /// Hides the base property, so callers holding a TMP_InputField reference still get the raw
    /// event. The wrapper is cached and rebuilt only when the base event it wraps no longer equals
    /// the current one.
    /// </summary>
    public new UnityEventTracker<OnChangeEvent, string> onValueChanged {
      get {
        if (m_OnValueChangedTracker == null || !m_OnValueChangedTracker.Event.Equals(base.onValueChanged)) {
          m_OnValueChangedTracker = new UnityEventTracker<OnChangeEvent, string>(base.onValueChanged);
        }

        return m_OnValueChangedTracker;
      }
    }

    UnityEventTracker<SubmitEvent, string> m_OnEndEditTracker;
    public new UnityEventTracker<SubmitEvent, string> onEndEdit {
      get {
        if (m_OnEndEditTracker == null || !m_OnEndEditTracker.Event.Equals(base.onEndEdit)) {
          m_OnEndEditTracker = new UnityEventTracker<SubmitEvent, string>(base.onEndEdit);
        }

        return m_OnEndEditTracker;
      }
    }

    UnityEventTracker<SubmitEvent, string> m_OnSubmitTracker;
    public new UnityEventTracker<SubmitEvent, string> onSubmit {
      get {
        if (m_OnSubmitTracker == null || !m_OnSubmitTracker.Event.Equals(base.onSubmit)) {
          m_OnSubmitTracker = new UnityEventTracker<SubmitEvent, string>(base.onSubmit);
        }

        return m_OnSubmitTracker;
      }
    }

    UnityEventTracker<SelectionEvent, string> m_OnSelectTracker;
    public new UnityEventTracker<SelectionEvent, string> onSelect {
      get {
        if (m_OnSelectTracker == null || !m_OnSelectTracker.Event.Equals(base.onSelect)) {
          m_OnSelectTracker = new UnityEventTracker<SelectionEvent, string>(base.onSelect);
        }

        return m_OnSelectTracker;
      }
    }

    UnityEventTracker<SelectionEvent, string> m_OnDeselectTracker;
    public new UnityEventTracker<SelectionEvent, string> onDeselect {
      get {
        if (m_OnDeselectTracker == null || !m_OnDeselectTracker.Event.Equals(base.onDeselect)) {
          m_OnDeselectTracker = new UnityEventTracker<SelectionEvent, string>(base.onDeselect);
        }

        return m_OnDeselectTracker;
      }
    }
    #endregion

    [SerializeField]
    GARRAREXButton m_ContinueButton;
    [SerializeField]
    bool m_LockBackButton;
    [SerializeField]
    bool m_AllowEmoji;
    [SerializeField]
    int m_EmojiLimit;
    [SerializeField]
    bool m_SubmitOnlyOnEnter;

    int m_EmojiCount;
    /// <summary>
    /// While the dirty flag is set, the count is recomputed from m_Text through the emoji handler;
    /// OnTextSet, OnInsert and OnDelete set the flag.
    /// </summary>
    public int EmojiCount {
      get {
        if (m_IsEmojiCountDirty) {
          m_EmojiCount = GetEmojiCount(m_Text);
        }

        return m_EmojiCount;
      }
    }

    /// <summary>
    /// False when the UI manager is absent or its emoji handler is null, uninitialized or disabled.
    /// </summary>
    static bool EmojiReady {
      get {
        if (!Services.Ref.UIManager.Exists) {
          return false;
        }

        EmojiHandler handler = Services.UIManager.EmojiHandler;
        return handler != null && handler.IsInitialized && handler.IsEnabled;
      }
    }

    public bool AllowEmoji {
      get => m_AllowEmoji;
      set => m_AllowEmoji = value;
    }

    public int EmojiLimit {
      get => m_EmojiLimit;
      set => m_EmojiLimit = value;
    }

    public bool SubmitOnlyOnEnter {
      get => m_SubmitOnlyOnEnter;
      set => m_SubmitOnlyOnEnter = value;
    }

    /// <summary>
    /// Counts the UTF-16 units of m_Text, so one emoji made of several code units adds more than
    /// one.
    /// </summary>
    public int CharacterCount => m_Text.Length;

    public bool IsSelected { get; private set; }

    Coroutine DeselectCoroutine { get; set; }
    public Action<bool> OnSelectedEvent { get; set; }

    bool m_IsEmojiCountDirty = true;
    Coroutine m_InputFocusedCoroutine;

    /// <summary>
    /// Turns on CheckRTL only when the assigned text component is an GARRAREXTextMeshProUGUI.
    /// </summary>
    protected override void Awake() {
      base.Awake();
      if (m_TextComponent != null) {
        if (m_TextComponent is GARRAREXTextMeshProUGUI text) {
          text.CheckRTL = true;
        }
      }
    }

    /// <summary>
    /// Restores what OnSelected turns off, checking first that each service exists.
    /// OnLockBackButton(false) always re-allows the back press, and camera keyboard controls are
    /// re-enabled only if the field was still selected.
    /// </summary>
    protected override void OnDestroy() {
      OnLockBackButton(false);

      if (Services.Ref.ApplicationTabHandler.Exists) {
        Services.ApplicationTabHandler.EnableTabbing(this);
      }

      if (Services.Ref.PromptManager.Exists) {
        Services.PromptManager.EnableButtonPrompts(this);
      }

      if (IsSelected && Services.Ref.CameraManager.Exists) {
        Services.CameraManager.EnableKeyboardControls();
      }

      base.OnDestroy();
    }

    protected override void Start() {
      base.Start();
      if (m_TextComponent != null) {
        // Moving the text object to the last sibling makes it render above the other children.
        m_TextComponent.gameObject.transform.SetAsLastSibling();
      }

      // Listeners run in registration order, so on end edit the continue button is selected before
      // OnDeselected starts the delayed release. Both onDeselect and onEndEdit reach OnDeselected,
      // and its null check stops the second call from starting another coroutine.
      onEndEdit.AddListener(SelectContinueButton);
      onEndEdit.AddListener(OnSubmitPressed);
      onSelect.AddListener(OnSelected);
      onDeselect.AddListener(OnDeselected);
      onEndEdit.AddListener(OnDeselected);

      // From here on, back-button locking follows every selection change reported through
      // OnSelectedEvent.
      OnSelectedEvent += OnLockBackButton;
    }

    protected override void OnEnable() {
      base.OnEnable();
      // Added to make sure any Inputs once disabled it gets
      // resets their focus status properly.
      if (Services.Ref.UIManager.Exists) {
        Services.UIManager.AddInputField(this);
      }
    }

    protected override void OnDisable() {
      base.OnDisable();

      // Removed to make sure any Inputs once disabled it gets
      // resets their focus status properly.
      if (Services.Ref.UIManager.Exists) {
        Services.UIManager.RemoveInputField(this);
      }

      ActivateFocusCoroutine(false);

      // A pending delayed deselect finishes at once here: tabbing, camera controls and prompts are
      // released and false is reported to OnSelectedEvent.
      if (DeselectCoroutine != null) {
        DeselectCoroutine = null;
        Services.ApplicationTabHandler.EnableTabbing(this);
        Services.CameraManager.EnableKeyboardControls();
        Services.PromptManager.EnableButtonPrompts(this);
        IsSelected = false;
        OnSelectedEvent.AttemptInvoke(false);
      }
    }

    /// <summary>
    /// After the base handling, the selection is also reported to the UI manager when it exists.
    /// </summary>
    public override void OnSelect(BaseEventData eventData) {
      base.OnSelect(eventData);
      if (Services.Ref.UIManager.Exists) {
        Services.UIManager.SelectInputField(this);
      }
    }

    protected override void OnActivateKeyboard(bool activate) {
      // Emoji filtering is turned off only when the keyboard is activating, the handler is ready
      // and emoji are allowed; any other combination turns it on.
      GARRAREX.Tech.IOSPlatform.SetFilterEmojis(!activate || !EmojiReady || !m_AllowEmoji);
    }

    protected override void PostValidate(System.Text.StringBuilder stringBuilder, bool isInsert) {
      if (!Services.Ref.UIManager.Exists) {
        return;
      }

      EmojiHandler handler = Services.UIManager.EmojiHandler;
      if (handler == null || !handler.IsInitialized || !handler.IsEnabled) {
        return;
      }

      // With emoji allowed and a positive limit, an insert may add only the unused part of the
      // limit, while a full validation checks the whole text against it. For a limit of 3 with 2
      // emoji present, inserting two emoji keeps the first and removes the second. A limit of 0
      // leaves emoji unrestricted; when emoji are not allowed, all of them are removed.
      if (m_AllowEmoji) {
        if (EmojiLimit > 0) {
          int emojiLimit = isInsert ? EmojiLimit - EmojiCount : EmojiLimit;
          RemoveEmojis(handler, stringBuilder, emojiLimit);
        }
      }
      else {
        RemoveEmojis(handler, stringBuilder, 0);
      }
    }

    /// <summary>
    /// When emoji are allowed and ready, scans back from limit - 1, no further than the handler's
    /// longest emoji length, for an emoji at the cut. For limit 10, a 4-unit emoji at index 8 would
    /// end at 12, so the text is cut to length 8 and the base trim is skipped. One at index 6 ends
    /// at 10, so the base trim runs as usual.
    /// </summary>
    protected override void TrimText(System.Text.StringBuilder stringBuilder, int limit) {
      if (m_AllowEmoji && EmojiReady) {
        bool isRtl = Brivator.Localisation.IsRTLText(stringBuilder.ToString(), false);
        EmojiHandler emojiHandler = Services.UIManager.EmojiHandler;
        int minIdx = Mathf.Max(0, limit - emojiHandler.MaxCharCount);
        int currIdx = limit - 1;
        while (currIdx >= minIdx) {
          if (emojiHandler.FindNextEmoji(stringBuilder, currIdx, out _, out int charCount, true)) {
            if (limit < currIdx + charCount) { // If the combo goes over the character limit, cut it off
              stringBuilder.Remove(currIdx, stringBuilder.Length - currIdx);
              return;
            }

            break;
          }

          currIdx--;
        }
      }

      base.TrimText(stringBuilder, limit);
    }

    protected override void OnTextSet() {
      m_IsEmojiCountDirty = true;

      // Emergency clamp: TMP's caret-blink coroutine can read characters[stringPos]
      // when the Unity coroutine is running while text is being mutated (e.g. RTL
      // character injection into multi-line fields). Clamping here prevents out-of-bounds
      // access across all input field instances without per-site null guards.
      if (m_StringPosition > m_Text.Length) {
        LogService.LogError(ZString.Format("[GARRAREX_KB] OUT-OF-BOUNDS m_StringPosition — field:{0}  textLen:{1}  strPos:{2}  strSelPos:{3}  kbNull:{4}  os:{5}",
          name, m_Text.Length, m_StringPosition, m_StringSelectPosition, m_SoftKeyboard == null, SystemInfo.operatingSystem),
          null);
        // With a 5-character text and m_StringPosition at 8, both positions become 5; when only
        // the select position is past the end, only that position is clamped.
        m_StringPosition = m_StringSelectPosition = m_Text.Length;
      } else if (m_StringSelectPosition > m_Text.Length) {
        LogService.LogError(ZString.Format("[GARRAREX_KB] OUT-OF-BOUNDS m_StringSelectPosition — field:{0}  textLen:{1}  strPos:{2}  strSelPos:{3}  kbNull:{4}  os:{5}",
          name, m_Text.Length, m_StringPosition, m_StringSelectPosition, m_SoftKeyboard == null, SystemInfo.operatingSystem),
          null);
        m_StringSelectPosition = m_Text.Length;
      }
    }

    protected override void OnInsert(System.Text.StringBuilder stringBuilder) {
      m_IsEmojiCountDirty = true;
    }

    protected override void OnDelete() {
      m_IsEmojiCountDirty = true;
    }

    /// <summary>
    /// Returns 0 when the emoji handler is missing, uninitialized or disabled; otherwise the
    /// handler counts the emoji, told whether the text is right-to-left.
    /// </summary>
    int GetEmojiCount(string text) {
      EmojiHandler handler = Services.UIManager.EmojiHandler;
      if (handler == null || !handler.IsInitialized || !handler.IsEnabled) {
        return 0;
      }

      bool isRtl = Brivator.Localisation.IsRTLText(text);
      return handler.GetEmojiCount(text, isRtl);
    }

    /// <summary>
    /// Keeps the first emojiLimit emoji found from left to right and removes every later one; a
    /// limit of zero or less removes them all.
    /// </summary>
    void RemoveEmojis(EmojiHandler handler, System.Text.StringBuilder stringBuilder, int emojiLimit) {
      if (stringBuilder.Length == 0) {
        return;
      }

      for (int i = 0; i < stringBuilder.Length; i++) {
        if (handler.FindNextEmoji(stringBuilder, i, out _, out int charCount)) {
          if (emojiLimit > 0) {
            emojiLimit--;
          }
          else {
            stringBuilder.Remove(i, charCount);
            // Stepping back makes the loop look at index i again, which now holds the character
            // that followed the removed emoji.
            i--;
          }
        }
      }
    }

    void OnSubmitPressed(string text) {
    }

    void SelectContinueButton(string text) {
      if (m_ContinueButton != null) {
        m_ContinueButton.Select();
      }
    }

    /// <summary>
    /// Each converter maps a UnityEngine.UI value to the TextMeshPro value of the same name, and
    /// values without a case fall back to the default listed last.
    /// </summary>
    TMPro.TMP_InputField.CharacterValidation ConvertUnityCharacterValidation(InputField.CharacterValidation characterValidation) {
      switch (characterValidation) {
        case InputField.CharacterValidation.Alphanumeric: return TMPro.TMP_InputField.CharacterValidation.Alphanumeric;
        case InputField.CharacterValidation.Integer: return TMPro.TMP_InputField.CharacterValidation.Integer;
        case InputField.CharacterValidation.Name: return TMPro.TMP_InputField.CharacterValidation.Name;
        case InputField.CharacterValidation.Decimal: return TMPro.TMP_InputField.CharacterValidation.Decimal;
        case InputField.CharacterValidation.EmailAddress: return TMPro.TMP_InputField.CharacterValidation.EmailAddress;
        default: return TMPro.TMP_InputField.CharacterValidation.None;
      }
    }

    TMPro.TMP_InputField.ContentType ConvertUnityContentType(InputField.ContentType contentType) {
      switch (contentType) {
        case InputField.ContentType.Standard: return TMPro.TMP_InputField.ContentType.Standard;
        case InputField.ContentType.Autocorrected: return TMPro.TMP_InputField.ContentType.Autocorrected;
        case InputField.ContentType.IntegerNumber: return TMPro.TMP_InputField.ContentType.IntegerNumber;
        case InputField.ContentType.DecimalNumber: return TMPro.TMP_InputField.ContentType.DecimalNumber;
        case InputField.ContentType.Alphanumeric: return TMPro.TMP_InputField.ContentType.Alphanumeric;
        case InputField.ContentType.Name: return TMPro.TMP_InputField.ContentType.Name;
        case InputField.ContentType.EmailAddress: return TMPro.TMP_InputField.ContentType.EmailAddress;
        case InputField.ContentType.Password: return TMPro.TMP_InputField.ContentType.Password;
        case InputField.ContentType.Pin: return TMPro.TMP_InputField.ContentType.Pin;
        case InputField.ContentType.Custom: return TMPro.TMP_InputField.ContentType.Custom;
        default: return TMPro.TMP_InputField.ContentType.Standard;
      }
    }

    TMPro.TMP_InputField.InputType ConvertUnityInputType(InputField.InputType inputType) {
      switch (inputType) {
        case InputField.InputType.AutoCorrect: return TMPro.TMP_InputField.InputType.AutoCorrect;
        case InputField.InputType.Password: return TMPro.TMP_InputField.InputType.Password;
        default: return TMPro.TMP_InputField.InputType.Standard;
      }
    }

    TMPro.TMP_InputField.LineType ConvertUnityLineType(InputField.LineType lineType) {
      switch (lineType) {
        case InputField.LineType.MultiLineNewline: return TMPro.TMP_InputField.LineType.MultiLineNewline;
        case InputField.LineType.MultiLineSubmit: return TMPro.TMP_InputField.LineType.MultiLineSubmit;
        default: return TMPro.TMP_InputField.LineType.SingleLine;
      }
    }

    /// <summary>
    /// Stopping the focus wait and any pending delayed deselect keeps a quick reselection from
    /// being followed by an outdated release.
    /// </summary>
    void OnSelected(string value) {
      Services.ApplicationTabHandler.DisableTabbing(this);
      Services.CameraManager.DisableKeyboardControls();
      Services.PromptManager.DisableButtonPrompts(this);
      IsSelected = true;
      OnSelectedEvent.AttemptInvoke(true);

      ActivateFocusCoroutine(false);
      StopDeselectCoroutine();
    }

    void OnDeselected(string value) {
      if (DeselectCoroutine == null) {
        DeselectCoroutine = StartCoroutine(DelayDeselectCoroutine());
      }
    }

    void StopDeselectCoroutine() {
      if (DeselectCoroutine != null) {
        StopCoroutine(DeselectCoroutine);
        DeselectCoroutine = null;
      }
    }

    /// <summary>
    /// Begins waiting for focus to return, then after 0.2 seconds releases the services and reports
    /// false. If focus returns first, FocusCoroutine calls OnSelected, which stops this coroutine
    /// before the release happens.
    /// </summary>
    IEnumerator DelayDeselectCoroutine() {
      ActivateFocusCoroutine(true);
      yield return new WaitForSeconds(0.2f);
      Services.ApplicationTabHandler.EnableTabbing(this);
      Services.CameraManager.EnableKeyboardControls();
      Services.PromptManager.EnableButtonPrompts(this);
      IsSelected = false;
      OnSelectedEvent.AttemptInvoke(false);
      DeselectCoroutine = null;
    }

    /// <summary>
    /// Stops the current focus wait before starting a new one, so at most one FocusCoroutine runs.
    /// </summary>
    void ActivateFocusCoroutine(bool activate) {
      if (m_InputFocusedCoroutine != null) {
        StopCoroutine(m_InputFocusedCoroutine);
        m_InputFocusedCoroutine = null;
      }

      if (activate) {
        m_InputFocusedCoroutine = StartCoroutine(FocusCoroutine());
      }
    }

    /// <summary>
    /// Polls once per frame until isFocused is true, or until it is stopped through
    /// ActivateFocusCoroutine.
    /// </summary>
    IEnumerator FocusCoroutine() {
      while (!isFocused) {
        yield return null;
      }

      OnSelected(text);
    }

    /// <summary>
    /// Runs on every OnSelectedEvent change; the back press is blocked only while the field is
    /// selected with m_LockBackButton set, and every other call allows it.
    /// </summary>
    void OnLockBackButton(bool inputSelected) {
      if (m_LockBackButton && inputSelected) {
        Services.ApplicationBackHandler.PressAllowed = false;
      }
      else {
        Services.ApplicationBackHandler.PressAllowed = true;
      }
    }
  }
}
