/*
 * Drives one row of a two-button filter list in an EnhancedScroller, where the row's
 * FilterCellABData state records whether option A, option B, both or neither is selected.
 * Initialise binds the data, shows the divider line and localised labels, then redraws from the
 * stored state. Each button click moves the state to its next value, redraws, and reports a +1 or
 * -1 change to the data's Execute callback. The state is written back into m_Data, and every
 * redraw reads it from there.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;

public class ABFilterCell : EnhancedScrollerCellView
{
    /// <summary>
    /// Outline colour for a selected option; unselected outlines are reset to Color.white.
    /// </summary>
    private static readonly Color LightGreen = new Color(0f, 1f, 0.59f);
    
    private FilterCellABData m_Data;
    
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_Line;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_ABtn;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BBtn;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_BtnAText;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_BtnBText;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgAOutline;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgBOutline;


    #region LifeCycle
    
    private void OnDestroy()
    {
        Cleanup();
    }
    
    #endregion
    
    /// <summary>
    /// Must run before either click handler or StateChanged, since both read m_Data without a null
    /// check. Calling StateChanged here also fires UpdateActiveNames once with the labels matching
    /// the stored state, so the row starts out in step with it.
    /// </summary>
    public virtual void Initialise(FilterCellABData data)
    {
        m_Data = data;
        
        // data.Last turns the divider line on or off for this row.
        SetLine(data.Last);
        m_BtnAText.text = Brivator.Localisation.GetText(data.ABtnTextKey);
        m_BtnBText.text = Brivator.Localisation.GetText(data.BBtnTextKey);
        
        StateChanged(0);
    }

    public void SetLine(bool visible)
    {
        m_Line.enabled = visible;
    }
    
    protected virtual void Cleanup()
    {
    }
    
    #region UI Responsiveness
    
    /// <summary>
    /// Redraws both toggles and outlines from m_Data.state and passes the selected label text to
    /// UpdateActiveNames: one label for A or B, both labels joined by a comma and space for BOTH,
    /// and an empty string for DEFAULT. A state outside these four cases leaves the visuals and
    /// names untouched.
    /// </summary>
    private void StateChanged(int increase = 0)
    {
        switch (m_Data.state)
        {
            case ABFilterState.A:
                
                m_ABtn.SetToggle(true, false);
                m_BBtn.SetToggle(false, false);

                m_ImgAOutline.color = LightGreen;
                m_ImgBOutline.color = Color.white;
                
                m_Data.UpdateActiveNames.AttemptInvoke(m_BtnAText.text);
                
                break;
            
            case ABFilterState.B:
                
                m_ABtn.SetToggle(false, false);
                m_BBtn.SetToggle(true, false);

                m_ImgAOutline.color = Color.white;
                m_ImgBOutline.color = LightGreen;
                
                m_Data.UpdateActiveNames.AttemptInvoke(m_BtnBText.text);
                
                break;
            
            case ABFilterState.BOTH:
                
                m_ABtn.SetToggle(true, false);
                m_BBtn.SetToggle(true, false);
                
                m_ImgAOutline.color = LightGreen;
                m_ImgBOutline.color = LightGreen;
                
                // For example, with labels Red and Blue this passes "Red, Blue".
                m_Data.UpdateActiveNames.AttemptInvoke(m_BtnAText.text + ", "+ m_BtnBText.text);
                
                break;
            
            case ABFilterState.DEFAULT:
                
                m_ABtn.SetToggle(false, false);
                m_BBtn.SetToggle(false, false);
                
                m_ImgAOutline.color = Color.white;
                m_ImgBOutline.color = Color.white;
                
                m_Data.UpdateActiveNames.AttemptInvoke(string.Empty);
                
                break;
        }
    }
    
    #endregion
    
    #region UI CallBacks

    /// <summary>
    /// Flips option A while leaving B as it is: DEFAULT becomes A and B becomes BOTH, each with
    /// increase +1; A becomes DEFAULT and BOTH becomes B, each with increase -1.
    /// </summary>
    public void ABtnClick()
    {
        int increase = 0;
        
        switch (m_Data.state)
        {
            case ABFilterState.A:
                m_Data.state = ABFilterState.DEFAULT;
                increase = -1;
                break;
            case ABFilterState.B:
                m_Data.state = ABFilterState.BOTH;
                increase = 1;
                break;
            case ABFilterState.BOTH:
                m_Data.state = ABFilterState.B;
                increase = -1;
                break;
            case ABFilterState.DEFAULT:
                m_Data.state = ABFilterState.A;
                increase = 1;
                break;
        }
        
        // Visuals and UpdateActiveNames are refreshed before Execute is called, so Execute sees
        // the new state in m_Data along with the change in the selected count.
        StateChanged(increase);
        
        m_Data.Execute(m_Data, increase);
    }

    /// <summary>
    /// Mirror of ABtnClick for option B: for example, A goes to BOTH with +1, and BOTH goes to A
    /// with -1.
    /// </summary>
    public void BBtnClick()
    {
        int increase = 0;
        
        switch (m_Data.state)
        {
            case ABFilterState.A:
                m_Data.state = ABFilterState.BOTH;
                increase = 1;
                break;
            case ABFilterState.B:
                m_Data.state = ABFilterState.DEFAULT;
                increase = -1;
                break;
            case ABFilterState.BOTH:
                m_Data.state = ABFilterState.A;
                increase = -1;
                break;
            case ABFilterState.DEFAULT:
                m_Data.state = ABFilterState.B;
                increase = 1;
                break;
        }
        
        StateChanged(increase);
        
        m_Data.Execute(m_Data, increase);
    }

    #endregion
}
