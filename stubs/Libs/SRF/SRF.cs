// Stand-in for SRF (SRDebugger's support library, namespace SRF): its MonoBehaviour base and the string Fmt extension.
namespace SRF
{
    /// <summary>SRF's MonoBehaviour base (nothing of it is called).</summary>
    public abstract partial class SRMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }

    /// <summary>SRF's string extensions.</summary>
    public static class SRFStringExtensions
    {
        /// <summary>string.Format with the text as the format.</summary>
        public static string Fmt(this string formatString, params object[] args)
        {
            return string.Format(formatString, args);
        }
    }
}
