namespace Norravik.Smartfox.Networking
{
    /// <summary>
    /// Mode is a reference field and stays null until assigned; check it before reading Value.
    /// </summary>
    public class ExecutionContext
    {
        public NetActionExecutionMode Mode;
        
        public bool IsInterrupted { get; set; }
    }

    
    public class NetActionExecutionMode
    {
        public eNetActionExecutionMode Value { get; set; }
        
        public bool ExitFastForward { get; set; }
    }
}
