/*
 * Reporting panel that shows a configurable UI model and, for developer accounts, a score line.
 * EnableGARRAREXModel selects a model configuration, starts loading and subscribes
 * ModelLoadedCallback. That callback loads an animation behaviour bundle and switches the model to
 * its idle behaviour. Close presses are forwarded through Action_BtnClosed.
 */
using GARRAREX.Data;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using Cysharp.Text;
using Brivator;

public class Panel_UserReporting_Base : Panel
{
    public Action Action_BtnClosed = null;

    [SerializeField]
    private LKWDUIModel m_UIModel = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtScore = null;

    #region Enable Methods

    public void EnableGARRAREXModel(string configID)
    {
        // An empty or null config ID falls back to a fixed default ID.
        if(!string.IsNullOrEmpty(configID))
        {
            m_UIModel.m_ConfigID = configID;
        }
        else
        {
            m_UIModel.m_ConfigID = "rita";
        }

        m_UIModel.Load();

        m_UIModel.modelLoadedCallback += ModelLoadedCallback;
    }

    #endregion

    #region Callback Methods

    private void ModelLoadedCallback()
    {
        //setup idle animation and behaviour
        if (m_UIModel.AvakinController != null)
        {
            // Uses the bundle of the config's "set" animation when it has one, otherwise the
            // default animation path, before switching to the idle behaviour.
            AnimationDetails item = m_UIModel.AvakinController.m_AvakinConfig.TryGetAnimation("set");

            m_UIModel.AvakinController.LoadBehaviourBundle(
                item.HasAnimation
                ? item.BundleName
                : AnimationStore.GetDefaultAnimPath());

            PlayAnimation("idle",true);
        }
    }

    #endregion

    #region Animation Methods

    /// <summary>
    /// A true flag changes the controller's behaviour, and false plays the name as an action; empty
    /// names are ignored.
    /// </summary>
    private void PlayAnimation(string animation, bool behaviour)
    {
        if(!string.IsNullOrEmpty(animation))
        {
            if (behaviour)
            {
                m_UIModel.AvakinController.ChangeBehaviour(animation);
            }
            else
            {
                m_UIModel.AvakinController.PlayAction(animation, false);
            }
        }
    }

    #endregion

    #region Set Methods

    public void SetDeveloperScore(int score)
    {
        if (GARRAREX.Services.User.DeveloperAccount)
        {
            // The score is hidden when it is zero or negative, and non-developer accounts leave
            // the text untouched.
            m_TxtScore.gameObject.SetActive(score > 0);
            m_TxtScore.text = ZString.Format("Total: {0}", score);
        }
    }

    #endregion

    #region Button Callback Methods

    public void OnBtnClosedPressed()
    {
        Action_BtnClosed.AttemptInvoke();
    }

    #endregion
}
