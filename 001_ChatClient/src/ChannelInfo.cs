/*
 * Immutable description of a chat channel, holding its ID, name, age-verification flag and last
 * event ID, with a readable ToString for logging.
 */
namespace ChatClient
{
    public sealed class ChannelInfo
    {
        public readonly string ID;
        public readonly string Name;
        public readonly bool AgeVerified;
        public readonly string LastEventID;

        public ChannelInfo(string id, string name, bool ageVerified, string lastEventID)
        {
            ID = id;
            Name = name;
            AgeVerified = ageVerified;
            LastEventID = lastEventID;
        }

        public override string ToString()
        {
            return $"ChannelInfo(ID: {ID}, Name: \"{Name}\", AgeVerified: {AgeVerified}, LastEventID: {LastEventID})";
        }
    }
}
