namespace GARRAREX.Async.Tasks
{
    /// <summary>
    /// A named piece of work that runs when Execute is called.
    /// </summary>
    public interface ITask
    {
        string GetName();

        string OriginStackTrace { get; }

        void Execute();
    }
}
