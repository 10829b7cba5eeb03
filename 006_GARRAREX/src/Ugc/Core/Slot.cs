/*
 * Holds one paintable slot of a template variant: its id, type, blend area and two mask images,
 * with null arguments replaced by empty defaults.
 */
namespace Ugc.Core
{
    public class Slot
    {
        private const string DECAL_TYPE = "decal";
        private const string BASE_TYPE = "base";

        public readonly string ID;
        public readonly string SlotType;

        public readonly float[] BlendArea;
        public readonly ByteData BlendMask;
        public readonly ByteData ProjectionMask;
        public readonly bool IsDecal;
        
        public Slot(string id, string type, float[] blendArea = null, ByteData blendMask = null, ByteData projectionMask = null)
        {
            ID = id;
            SlotType = type;

            // A null blend area becomes four zeros, unlike the full 0,0,1,1 area that
            // TemplateVariant gives slots with no blend_area.
            BlendArea = blendArea ?? new float[4];
            BlendMask = blendMask ?? new ByteData();
            ProjectionMask = projectionMask ?? new ByteData();
            IsDecal = type == DECAL_TYPE;
        }
    }
}
