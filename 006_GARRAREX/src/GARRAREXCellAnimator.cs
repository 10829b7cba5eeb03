/*
 * Base class for per-cell animation. Initialise must be called with the owning handler first.
 * AnimateCellState then picks a tween from the handler's current state. Subclasses override the
 * creation and recycling hooks, which return null in this class.
 */
using DG.Tweening;
using GARRAREX.UI.Framework.Scroller;
using UnityEngine;

public class GARRAREXCellAnimator : MonoBehaviour
{
    protected GARRAREXHandlerCell m_ParentCellHandler;
    public void Initialise(GARRAREXHandlerCell parentHandler)
    {
        m_ParentCellHandler = parentHandler;
    }

    public Tweener AnimateCellState()
    {
        var currentState = m_ParentCellHandler.CurrentState;
        switch (currentState)
        {
            case GARRAREXHandlerCell.HandlerCellState.Created:
                return AnimateCreation();
            case GARRAREXHandlerCell.HandlerCellState.Recycled:
                return AnimateRecycling();
            // Any state other than Created or Recycled resets the cell's scale to one and returns
            // null, so callers must accept a null tweener.
            default:
            {
                SetDefault();
                return null;
            }
        }
    }

    private void SetDefault()
    {
        m_ParentCellHandler.m_Cell.CachedTransform.localScale = Vector3.one;
    }

    protected virtual Tweener AnimateCreation()
    {
        return null;
    }

    protected virtual Tweener AnimateRecycling()
    {
        return null;
    }
}
