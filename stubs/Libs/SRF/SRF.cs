// Stand-in for SRF (SRDebugger's support library, namespace SRF): State_FrontEnd imports the namespace and calls none of its members.
namespace SRF
{
    /// <summary>SRF's MonoBehaviour base (nothing of it is called).</summary>
    public abstract partial class SRMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
