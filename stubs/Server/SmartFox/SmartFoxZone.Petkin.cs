// Stand-in for the game's SmartFox zone "Life": the pet that follows a player in a room. A player with a favourite petkin
// (the web API's user entry "favourite_petkin", a petkin item he owns) brings it into each room he enters, once his avatar
// is there (its "init", which his client sends once it has made and placed it; the pet's client looks its owner up
// once): the room's script creates its NetActor ("petkin_<user>", the game's "petkin" component with the owner, the
// pet's item and the "action_ref" "petkin/<user>" his client answers once the pet is built; its "navigation" component,
// told to follow the owner's avatar, "petkin/<user>/follow" answered with where the pet stands), kept and replayed like
// the others, and takes it away when he leaves.
using System;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        public const string PetkinComponent = "petkin";
        public const string NavigationComponent = "navigation";

        /// <summary>The petkin item a player brings into a room (his favourite); null when none.</summary>
        public Func<string, string> PetkinSource { get; set; }

        private static string PetkinActor(string userName) => "petkin_" + userName;

        /// <summary>Creates the player's pet in the room he entered, owned by him, for everyone there.</summary>
        private void BringPetkin(SfsUser user, SfsRoom room)
        {
            string petkin = PetkinSource?.Invoke(user.Name);
            if (string.IsNullOrEmpty(petkin) || room.Actors.ContainsKey(PetkinActor(user.Name)))
                return;
            NetActorActions(new SfsUser { Name = "server", Room = room }, new JsonObject
            {
                ["actor_id"] = PetkinActor(user.Name),
                ["actions"] = new JsonArray(new JsonObject
                {
                    ["c"] = NavigationComponent,
                    ["a"] = "add",
                    ["p"] = new JsonObject { ["walkSpeed"] = 1.5, ["walkTurnSpeed"] = 360, ["runSpeed"] = 4, ["runTurnSpeed"] = 720 },
                }, new JsonObject
                {
                    ["c"] = PetkinComponent,
                    ["a"] = "add",
                    ["p"] = new JsonObject { ["owner"] = user.Name, ["petkin_id"] = petkin, ["attach_animation"] = true, ["movement_type"] = "Navigation", ["action_ref"] = "petkin/" + user.Name },
                }, new JsonObject
                {
                    ["c"] = NavigationComponent,
                    ["a"] = "navigation_follow_target",
                    ["p"] = new JsonObject { ["target"] = user.Name, ["stop_distance"] = 1, ["rdt"] = 3, ["action_ref"] = "petkin/" + user.Name + "/follow" },
                }),
            });
        }

        /// <summary>The player's pet goes with him out of the room.</summary>
        private void TakePetkin(SfsUser user, SfsRoom room)
        {
            string actorId = PetkinActor(user.Name);
            if (room.Actors.Remove(actorId))
                Broadcast(room, XtRes(new JsonObject { ["r"] = "destroy_actors", ["actor_ids"] = new JsonArray(actorId) }), null);
        }
    }
}
