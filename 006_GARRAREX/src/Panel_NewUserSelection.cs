/*
 * Runs the new-user avatar picker. Initialise stores the selection callback, resets to the
 * selection screen, rebuilds one cell per signup avakin in a female grid and a male grid, and at
 * once reports the first cell as selected. The preview model is loaded or swapped through
 * m_UIModel, and every load or reuse ends by playing the requested action in a happy mood. The
 * display methods switch between the selection, legal and username-confirmation views and set the
 * shared title and next-button text. An optional UsernameComponent controls the back and continue
 * buttons, and each button press is forwarded to a public Action.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using static GARRAREX.WebService.WebServices;
using Brivator;
using Unity;
using TMPro;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_NewUserSelection : Panel
{
    [Header("Background")]
    [SerializeField] private GameObject m_AnimatedBurstGO = null;

    [Header("Selection")]
    [SerializeField] private GameObject m_SelectionGo = null;
    /// <summary>
    /// Prefab instantiated once per avakin into one of the two grids below.
    /// </summary>
    [SerializeField] private EAConfigCell m_CellPrefab;
    [SerializeField] private Transform m_GridMale;
    [SerializeField] private Transform m_GridFemale;
    [SerializeField] private LKWDUIModel m_UIModel;

    [Header("Username")]
    [SerializeField] private UsernameComponent m_Username;

    [Header("Username")]
    [SerializeField] private GameObject m_UsernameConfirmationGo = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_UsernameTxt = null;

    [Header("Legal Screen")]
    [SerializeField] private GameObject m_LegalScreenGo = null;
    [Header("Customise Button")]
    [SerializeField] private GameObject m_BtnCustomiseGo = null;

    [Header("Text")]
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNext = null;

    [Header("Avakin Loading Components")]
    [SerializeField] private GARRAREXImage m_ImgFader = null;

    [Header("Buttons")]
    [SerializeField] private GARRAREXButton m_BtnBack = null;
    [SerializeField] private GARRAREXButton m_BtnContinue = null;

    /// <summary>
    /// Upper bound of cells per gender grid; avakins past index 7 in either list get no cell.
    /// </summary>
    private const int CellCount = 8;

    public Action OnBackPressed;
    public Action OnContinuePressed;
    public Action OnCustomisePressed;
    public Action OnTermsPressed;
    public Action OnPrivacyPressed;

    /// <summary>
    /// Receives a cell name, its DefaultAvakin and a flag; each cell is given it, and the automatic
    /// first selection in GenerateSelectionCells passes true.
    /// </summary>
    private Action<string, DefaultAvakin, bool> OnCellSelectedPressed;
    /// <summary>
    /// Cells of both genders interleaved in creation order, so SelectCell reaches all of them.
    /// </summary>
    private List<EAConfigCell> m_Cells;

    public UsernameData LastProcessedUsernameData => m_Username.LastProcessedUsernameData;

    public void Initialise(Action<string, DefaultAvakin, bool> onCellSelected, UsernameData usernameData, SignUpFlow signUpFlow)
    {
        // Must be stored before GenerateSelectionCells, which hands it to each cell and invokes it
        // for the default cell.
        OnCellSelectedPressed = onCellSelected;

        DisplaySelectionPanel(false);

        GenerateSelectionCells();

        // When the flow hides the username, its state callback is never hooked, so
        // OnUsernameStateChange does not run for this panel.
        if (signUpFlow.ShowUsername == true)
        {
            m_Username.gameObject.SetActive(true);
            m_Username.OnStateChanged = OnUsernameStateChange;
            m_Username.Initialise(usernameData);
        }
        else
        {
            m_Username.gameObject.SetActive(false);
        }

        m_BtnCustomiseGo.SetActive(signUpFlow.ShowCustomise);

        // The fader is activated and DOTween fades its alpha to 0 over 0.5 s after a 0.5 s delay,
        // so it has faded out about 1 s after Initialise.
        m_ImgFader.gameObject.SetActive(true);

        m_ImgFader.DOFade(0f, 0.5f).SetDelay(0.5f);
    }

    public void InitialiseUIModelWithConfig(AvakinConfig config, String avakinAnimationOnLoad)
    {
        // The burst background is only switched on here, once the first model has loaded;
        // ChangeUIModelToConfig leaves it as it is.
        m_UIModel.LoadAvakin(config, "NewUserPlaceholder", true, (a) => 
        {
            m_AnimatedBurstGO.SetActive(true);
            PlayNewAnimationWithMood(avakinAnimationOnLoad, eMood.Happy);
        });
    }
    
    public void ChangeUIModelToConfig(AvakinConfig config, String avakinAnimationOnLoad)
    {
        // Reloads only when the new config is not Equals to the loaded one; an equal config just
        // replays the animation on the current model.
        if(config.Equals(m_UIModel.AvakinController.m_AvakinConfig) == false)
        {
            //We make sure the avakin to be destroyed is active otherwise the program gets stuck
            m_UIModel.AvakinController.ActivateWho();
            m_UIModel.LoadAvakin(config, "NewUserPlaceholder", true, (a) => 
            {
                PlayNewAnimationWithMood(avakinAnimationOnLoad, eMood.Happy);
            });
        }
        else
        {
            PlayNewAnimationWithMood(avakinAnimationOnLoad, eMood.Happy);
        }
    }

    public void PlayNewAnimationWithMood(string animation, eMood mood)
    {
        // Shared by both load paths: the running action is stopped before the mood and the new
        // action are applied.
        m_UIModel.AvakinController.StopActionAnimation();
        m_UIModel.AvakinController.ChangeMood(mood);
        m_UIModel.AvakinController.PlayAction(animation, false, true);
    }

    public void DisplaySelectionPanel(bool confirmScreen)
    {
        m_LegalScreenGo.SetActive(false);
        m_UsernameConfirmationGo.SetActive(false);
        m_SelectionGo.SetActive(true);

        m_TxtTitle.text = Localisation.GetText("SignupMultiGenderSelect");
        // confirmScreen true gives the "Start" text; Initialise passes false, which gives
        // "SignupLetsGo".
        m_TxtNext.text = confirmScreen == true ? Localisation.GetText("Start") : Localisation.GetText("SignupLetsGo");
    }

    /// <summary>
    /// Leaves the username confirmation view as it was; only DisplaySelectionPanel hides it.
    /// </summary>
    public void DisplayLegalPanel()
    {
        m_LegalScreenGo.SetActive(true);
        m_SelectionGo.SetActive(false);

        m_TxtTitle.text = Localisation.GetText("SignupMultiGenderConfirm");
        m_TxtNext.text = Localisation.GetText("SignupLetsGo");
    }

    public void DisplayUsernameConfirmation(bool display, string username)
    {
        m_UsernameConfirmationGo.SetActive(display);
        // The text is updated even when display is false.
        m_UsernameTxt.text = username;
    }

    /// <summary>
    /// Passes the same avakin to every cell's CellSelected across both grids; this panel keeps no
    /// selected index of its own.
    /// </summary>
    public void SelectCell(DefaultAvakin avakin)
    {
        for(int i = 0; m_Cells.Count > i; i++)
        {
            EAConfigCell currentCell = m_Cells[i];
            currentCell.CellSelected(avakin);
        }
    }

    private void GenerateSelectionCells()
    {
        // Cells from an earlier Initialise are removed first so repeated calls do not stack them.
        DestroyChildrenInTransform(m_GridMale);
        DestroyChildrenInTransform(m_GridFemale);

        // Key true holds the female list and false the male list.
        var avakins = new Dictionary<bool, List<DefaultAvakin>>
        {
            { true, DefaultAvakinData.SignupFemaleAvakins },
            { false, DefaultAvakinData.SignupMaleAvakins },
        };

        // Capacity 16 is two grids of CellCount.
        m_Cells = new List<EAConfigCell>(16);

        // Cells are added in pairs per index, female before male: with three female and two male
        // avakins the order is female_00, male_00, female_01, male_01, female_02.
        for (int i = 0; i < CellCount; i++)
        {
            if (avakins[true].Count > i)
            {
                var femaleCell = Instantiate(m_CellPrefab, m_GridFemale);
                // The index is formatted with two digits, e.g. i = 3 gives "female_03"; this name
                // is what the callback receives.
                femaleCell.name = string.Format("female_{0:00}", i);
                femaleCell.Setup(avakins[true][i], i, OnCellSelectedPressed);
                m_Cells.Add(femaleCell);
            }

            if (avakins[false].Count > i)
            {
                var maleCell = Instantiate(m_CellPrefab, m_GridMale);
                maleCell.name = string.Format("male_{0:00}", i);
                maleCell.Setup(avakins[false][i], i, OnCellSelectedPressed);
                m_Cells.Add(maleCell);
            }
        }

        // m_Cells[0] is the first female cell when any female avakin exists, otherwise the first
        // male one; at least one signup avakin is needed or this index is out of range.
        var defaultCell = m_Cells[0];
        OnCellSelectedPressed.Invoke(defaultCell.name, defaultCell.Avakin, true);
    }

    /// <summary>
    /// Walks the children from last to first; Unity destroys them at the end of the frame, so
    /// childCount does not drop during the loop.
    /// </summary>
    private static void DestroyChildrenInTransform(Transform parent)
    {
        if (parent.childCount == 0)
            return;

        for (var i = parent.childCount - 1; i > -1; i--)
        {
            var child = parent.GetChild(i);
            if (child != null)
                Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The button entry points below each forward to the matching public action through
    /// AttemptInvoke.
    /// </summary>
    public void OnBtnBackPressed()
    {
        OnBackPressed.AttemptInvoke();
    }

    public void OnBtnRegisterPressed()
    {
        OnContinuePressed.AttemptInvoke();
    }

    public void OnBtnCustomisedPressed()
    {
        OnCustomisePressed.AttemptInvoke();
    }

    public void OnBtnTermsAndConditionPressed()
    {
        OnTermsPressed.AttemptInvoke();
    }

    public void OnBtnPrivacyPressed()
    {
        OnPrivacyPressed.AttemptInvoke();
    }

    /// <summary>
    /// Back-button visibility follows enable; continue is forced off when disableNext is set, and
    /// otherwise is enabled only if the last processed username exists and passes Validate.
    /// </summary>
    private void OnUsernameStateChange(bool enable, bool disableNext)
    {
        m_BtnBack.gameObject.SetActive(enable);

        if (disableNext == true)
        {
            m_BtnContinue.interactable = false;
        }
        else
        {
            m_BtnContinue.interactable = LastProcessedUsernameData != null && LastProcessedUsernameData.Validate() == true;
        }
    }
}
