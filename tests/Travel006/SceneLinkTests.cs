using System;
using DeepLinking.Routing;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// What a scene link (DeepLinkMessage's "scene" route, SceneHandler.FromDeeplink) turns into: a friend to join
    /// (by the friend, with his room's address), the place an invite names (its LifeGamePlayData), or nothing.
    /// </summary>
    public class SceneLinkTests
    {
        static string Link(string extraData) => "avakinlife://scene?extra_data=" + Uri.EscapeDataString(extraData) + "&expiry=1";

        [Fact]
        public void AFriendLinkJoinsByTheFriendAndAnInviteByItsPlace()
        {
            State_BeginTraveling.SceneJoinData friend = SceneHandler.FromDeeplink(Link("{\"Section\":\"Area\",\"Friend\":\"1002\",\"SFSAddr\":\"127.0.0.1:9600\"}"));
            Assert.Equal("1002", friend.OwnerId);
            Assert.Equal("127.0.0.1:9600", friend.SFSAddress);
            Assert.Null(friend.AreaData);

            State_BeginTraveling.SceneJoinData invite = SceneHandler.FromDeeplink(Link("{\"area_id\":3001,\"room_index\":2,\"owner\":\"1002\",\"requester\":\"1002\"}"));
            Assert.Equal(3001, invite.AreaData.m_AreaId);
            Assert.Equal(2, invite.AreaData.m_RoomIndex);
            Assert.Equal("1002", invite.AreaData.m_OwnerSouqaID);
            Assert.Equal("1002", invite.AreaData.m_Requester);
            Assert.Null(invite.SFSAddress);
        }

        [Fact]
        public void ALinkThatNamesNoFriendsRoomAndNoPlaceIsRefused()
        {
            // A friend whose room is not known, a place with neither area, room nor owner, no data, another route.
            Assert.Null(SceneHandler.FromDeeplink(Link("{\"Section\":\"Area\",\"Friend\":\"1002\"}")));
            Assert.Null(SceneHandler.FromDeeplink(Link("{\"room_index\":1}")));
            Assert.Null(SceneHandler.FromDeeplink("avakinlife://scene"));
            Assert.Null(SceneHandler.FromDeeplink("avakinlife://area/1?extra_data=" + Uri.EscapeDataString("{\"area_id\":1}")));
        }
    }
}
