namespace Norravik.Smartfox.Networking
{
    /// <summary>
    /// Mode is a reference field and stays null until assigned; check it before reading Value.
    /// </summary>
    public class ExecutionContext
    {
        public NetActionExecutionMode Mode;
        
        public bool IsInterrupted { get; set; }

        /// <summary>The server's id of the request the action answers; events posted for it carry it.</summary>
        public int RequestID { get; set; }

        /// <summary>Set once the action's work (e.g. the panel it opened) is done.</summary>
        public bool IsCompleted { get; private set; }

        public void Completed()
        {
            IsCompleted = true;
        }
    }

    
    public class NetActionExecutionMode
    {
        public eNetActionExecutionMode Value { get; set; }
        
        public bool ExitFastForward { get; set; }
    }
}
