// Stand-in for UnityEngine.LODGroup and LOD (the room group's part): the levels and their renderers are kept as set;
// the engine would switch them by screen size, and nothing renders here.
namespace UnityEngine
{
    public partial struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.fadeTransitionWidth = 0f;
            this.renderers = renderers;
        }
    }

    public partial class LODGroup : Component
    {
        private LOD[] m_LODs = new LOD[0];

        public bool enabled { get; set; } = true;
        public int lodCount => m_LODs.Length;

        public LOD[] GetLODs() => (LOD[])m_LODs.Clone();

        public void SetLODs(LOD[] lods) => m_LODs = lods != null ? (LOD[])lods.Clone() : new LOD[0];

        public void RecalculateBounds() { }
    }
}
