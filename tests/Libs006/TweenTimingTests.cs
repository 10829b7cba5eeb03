/*
 * Builds a throbber object with a child spinner and hands the spinner to the component's
 * non-public m_Throbber field by reflection. It then steps the engine loop in fixed 0.05 s frames
 * to check that the spinner's rotation follows loop time and keeps tweening, and that it freezes
 * once the throbber is deactivated.
 */
using System.Reflection;
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;
using Xunit;

namespace Tests.Libs006
{
    /// <summary>The game's tweens (here its loading throbber) move with the player loop's time and stop when killed.</summary>
    [Collection("Engine")]
    public class TweenTimingTests
    {
        [Fact]
        public void ThrobberTurnsWithLoopTimeRestartsEachTurnAndStopsWhenHidden()
        {
            EngineLoop.Reset();
            var go = new GameObject("Throbber", typeof(RectTransform));
            var child = new GameObject("Spinner", typeof(RectTransform));
            child.transform.SetParent(go.transform, false);
            var throbber = go.AddComponent<LoadingThrobber>();
            typeof(LoadingThrobber).GetField("m_Throbber", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(throbber, child.transform as RectTransform);

            // Five frames of 0.05 s give 0.25 s of loop time, after which the spinner must sit
            // within 0.5 degrees of -90 about z.
            EngineLoop.Frames(5, 0.05f);
            Assert.True(Quaternion.Angle(child.transform.localRotation, Quaternion.Euler(0f, 0f, -90f)) < 0.5f);

            EngineLoop.Frames(20, 0.05f);
            Assert.True(Quaternion.Angle(child.transform.localRotation, Quaternion.Euler(0f, 0f, -90f)) < 0.5f);
            Assert.True(DOTween.IsTweening(child.transform));

            throbber.SetActive(false);
            // Capturing the rotation right after hiding lets the exact comparison below prove that
            // the spinner did not move during the later frames.
            Quaternion stopped = child.transform.localRotation;
            EngineLoop.Frames(5, 0.05f);
            Assert.False(DOTween.IsTweening(child.transform));
            Assert.Equal(stopped, child.transform.localRotation);
        }
    }
}
