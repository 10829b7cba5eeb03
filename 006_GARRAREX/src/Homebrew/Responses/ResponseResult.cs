/*
 * What a panel response returns: a server-notify flag, an error, and whether to continue or abort.
 */
namespace Homebrew.Responses
{
    public enum ResponseAction
    {
        Continue,
        Abort
    }

    public struct ResponseResult
    {
        public bool NotifyServer;
        public string Error;
        public ResponseAction Action;
    }
}
