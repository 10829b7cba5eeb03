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
        Test = 4
    }
}
