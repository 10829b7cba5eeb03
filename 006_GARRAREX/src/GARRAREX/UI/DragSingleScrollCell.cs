/*
 * Implements a scroller cell that shows one line of text and reports itself when its drag button
 * is pressed. Awake registers the press handler once. Initialise can be called again whenever the
 * scroller recycles the cell: each call replaces the callback, activates the object and sets the
 * text. Pressing the button passes this cell view to the current callback, which lets the owner
 * identify which row started a drag.
 */
using GARRAREX.UI.Components;
using UnityEngine.EventSystems;

using UnityEngine;

using System;

using GARRAREX.Utils.Extensions;

using TMPro;

namespace GARRAREX.UI
{
  public class DragSingleScrollCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
  {
    //------------------------------------------------------------------------------------------------------------//
    // [ SERIALIZED ]
    //------------------------------------------------------------------------------------------------------------//

    [SerializeField] private GARRAREXTextMeshProUGUI m_Txt = null;

    /// <summary>
    /// The press of this button, not an actual drag gesture, starts the handoff to OnDragSelected.
    /// </summary>
    [SerializeField] private GARRAREXButton m_DragElementButton = null;
    //------------------------------------------------------------------------------------------------------------//
    // [ PUBLIC DEFINITIONS ]
    //------------------------------------------------------------------------------------------------------------//

    public Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView> OnDragSelected = null;

    //------------------------------------------------------------------------------------------------------------//
    // [ PUBLIC GETTERS ]
    //------------------------------------------------------------------------------------------------------------//

    public string CellText { get { return m_Txt.text; } }

    //------------------------------------------------------------------------------------------------------------//
    // [ UNITY ]
    //------------------------------------------------------------------------------------------------------------//

    private void Awake()
    {
      // Registered only once per instance, so recycled cells keep a single press handler.
      m_DragElementButton.OnButtonPressAction(StartDragElement);
    }

    private void StartDragElement()
    {
      LogService.Log("DRAGGING");
      // The cell view itself is sent, so the receiver can look up its data index or position in
      // the scroller.
      OnDragSelected.AttemptInvoke(this);
    }
    
    private void Start()
    {

    }

    private void OnEnable()
    {

    }

    //------------------------------------------------------------------------------------------------------------//
    // [ SERVICE SETUP ]
    //------------------------------------------------------------------------------------------------------------//

    public void Initialise(string cellText, Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView> OnCellDrag)
    {
      // The callback is replaced rather than added to, so a recycled cell reports only to its
      // latest owner.
      OnDragSelected = OnCellDrag;
      // The object is activated here because a recycled cell may have been deactivated by the
      // scroller.
      gameObject.SetActive(true);

      m_Txt.text = cellText;
    }

    //------------------------------------------------------------------------------------------------------------//
    // [ PUBLIC CALLABLE ]
    //------------------------------------------------------------------------------------------------------------//



    //------------------------------------------------------------------------------------------------------------//
    // [ PRIVATE CALLABLE ]
    //------------------------------------------------------------------------------------------------------------//

    //------------------------------------------------------------------------------------------------------------//
    // [ COMPONENT CALLBACKS ]
    //------------------------------------------------------------------------------------------------------------//

    //------------------------------------------------------------------------------------------------------------//
    // [ UI CALLBACKS ]
    //------------------------------------------------------------------------------------------------------------//

    //------------------------------------------------------------------------------------------------------------//
    // [ S.E.R.V.I.C.E ]
    //------------------------------------------------------------------------------------------------------------//

    //------------------------------------------------------------------------------------------------------------//
    // [ BROWSER SERVICE CALLBACKS ]
    //------------------------------------------------------------------------------------------------------------//

    //------------------------------------------------------------------------------------------------------------//
    // [ DATABASE SERVICE CALLBACKS ]
    //------------------------------------------------------------------------------------------------------------//

    //------------------------------------------------------------------------------------------------------------//
    // [ CLASS RELATIONSHIP METHODS ]
    //------------------------------------------------------------------------------------------------------------//
  }
}
