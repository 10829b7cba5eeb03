using System.Collections.Generic;
using UnityEngine;

namespace Valmetix
{
    // The texts and formats of the hand slots, and the plan Plan makes for one generation.
    public static partial class HandSlots
    {
        // Picker labels; "R" is also the round-trip number format of a stored adjustment.
        public const string HandRight = "R";
        public const string HandLeft = "L";
        public const string TitleLeft = "Left Hand";
        public const string TitleRight = "Right Hand";
        // The stock title under the picker's detail button, hidden on the hand button.
        private const string TitleText = "TitleText";
        // The placement sliders' label on adjustable slots.
        private const string Width = "Width";
        private const string Separator = ",";
        private const string NumberFormat = "F3";
        private const string DepthFormat = "0.####";
        // The material of a mesh that a cutoff band cuts.
        private const string ShaderName = "HAI_Cutout";
        // The style of a config that names none.
        private const string StateJsonEmpty = "{}";
        private const string Tag = "HandSlots";
    }

    /// <summary>A slot's placement: texture rect offset and scale (x, y, scale, rotation) and depth.</summary>
    public class HandAdjust
    {
        public Vector4 Details;
        public float Depth;

        public bool IsNeutral => Details == Vector4.zero && Depth == 0f;
    }

    /// <summary>An accessory slot moved with its adjustment, and the meshes of its bundle.</summary>
    public class AccessoryPlan
    {
        public string Slot;
        public HandAdjust Adjust;
        public List<string> Meshes;
    }

    /// <summary>
    /// What HandSurgery does to the built model: carry a second hand (Right), move each hand and
    /// accessory by its adjustment; PluginJson is the config the plugin builds from instead.
    /// </summary>
    public class HandPlan
    {
        public bool Right;
        public HandAdjust LeftAdjust = new HandAdjust();
        public HandAdjust RightAdjust = new HandAdjust();
        public List<string> LeftMeshes;
        public List<string> RightMeshes;
        public List<AccessoryPlan> Accessories = new List<AccessoryPlan>();
        public string PluginJson;

        public bool HasWork => Right || !LeftAdjust.IsNeutral || !RightAdjust.IsNeutral || Accessories.Count > 0;
    }

    /// <summary>Keys of the template rows of an avakin config.</summary>
    public static class TemplageTool
    {
        /// <summary>A row's enabled flag; a row without it is enabled.</summary>
        public const string ValmetixKey = "valmetix_enabled";
    }
}
