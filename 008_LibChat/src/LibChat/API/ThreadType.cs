namespace LibChat.API
{
    /// <summary>
    /// Kind of thread. The values follow Chat.Obj.Thread.Types.Spec.Types.Type, which is cast to
    /// this type.
    /// </summary>
    public enum ThreadType
    {
        None = 0,
        DirectMessage = 1,
        Public = 2,
        Group = 3,
        Test = 4,
        // Kinds the game's screens name; no thread of the server's types 0-4 has the last two.
        PrivateContent = 5,
        Limited = 6,
        DM = DirectMessage,
        Direct = DirectMessage,
        DIRECT = DirectMessage,
        Individual = DirectMessage,
        GroupChat = Group,
        PublicContent = Public
    }
}
