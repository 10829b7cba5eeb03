using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Core006
{
    /// <summary>
    /// Rules the avatars rest on: an avakin plays the animation set of the highest priority (the
    /// latest of equals) and falls back as sets are taken out.
    /// </summary>
    public class StartLayerTests
    {
        [Fact]
        public void AnimationSetStack_PlaysHighestPriority_LatestOfEquals_AndFallsBack()
        {
            var controller = new GameObject("avakin").AddComponent<AnimationController>();
            var changes = new List<string>();
            controller.AnimationSetChanged += (previous, current) => changes.Add(previous + ">" + current);

            int zone = controller.PushAnimationSet("set_zone", 10);
            int emote = controller.PushAnimationSet("set_emote", 50);
            int later = controller.PushAnimationSet("set_later", 50);
            Assert.Equal("set_later", controller.m_CurrentAnimSet);

            controller.PopAnimationSet(later);
            Assert.Equal("set_emote", controller.m_CurrentAnimSet);

            // Taking out a set below the current one changes nothing.
            controller.PopAnimationSet(zone);
            Assert.Equal("set_emote", controller.m_CurrentAnimSet);

            controller.PopAnimationSet(emote);
            Assert.Null(controller.m_CurrentAnimSet);
            Assert.Equal(new[] { ">set_zone", "set_zone>set_emote", "set_emote>set_later", "set_later>set_emote", "set_emote>" }, changes);
        }
    }
}
