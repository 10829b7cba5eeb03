// Stand-in for UnityEngine.Shader.GetPropertyType (UnityEngine.CoreModule): shaders here declare no properties, so every index is out of range.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class Shader
    {
        public ShaderPropertyType GetPropertyType(int propertyIndex)
        {
            if (propertyIndex < 0 || propertyIndex >= GetPropertyCount())
            {
                throw new ArgumentOutOfRangeException(nameof(propertyIndex), "Property index is out of bounds.");
            }
            return ShaderPropertyType.Float;
        }
    }
}
