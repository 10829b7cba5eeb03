/*
 * Pairs a message text with a priority. Both are set once by the constructor, since their setters
 * are private.
 */
namespace GARRAREX.UI.Settings
{
    public class ErrorMessage
    {
        /// <summary>Kinds of error whose number a message shows.</summary>
        public enum eType
        {
            CouldNotDecodeRecordName,
        }

        public int Priority { get; private set; }
        public string MainText { get; private set; }

        public ErrorMessage(string message, int priority)
        {
            MainText = message;
            Priority = priority;
        }
    }
}
