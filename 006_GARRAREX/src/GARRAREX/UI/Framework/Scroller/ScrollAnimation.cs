using System;
using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// How a scroll list's sections come into view: they fade in and slide from Offset to their
    /// place over Duration, each section Delay seconds after the one before. A list without one
    /// shows its sections at once.
    /// </summary>
    [Serializable]
    public class ScrollAnimation
    {
        public float Duration = 0.25f;
        public float Delay = 0.05f;
        public Vector2 Offset = new Vector2(0f, -50f);
        public bool Fade = true;
        public Ease Ease = Ease.OutQuad;
    }
}
