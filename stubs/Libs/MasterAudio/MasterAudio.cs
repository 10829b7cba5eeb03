// Stand-in for Master Audio (DarkTonic.MasterAudio): the generic panel settings import the namespace and call none of its members.
namespace DarkTonic.MasterAudio
{
    /// <summary>Master Audio's inspector attribute for a sound-group name (nothing at run time).</summary>
    public sealed class SoundGroupAttribute : UnityEngine.PropertyAttribute
    {
    }
}
