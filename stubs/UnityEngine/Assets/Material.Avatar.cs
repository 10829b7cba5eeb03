// Stand-in for Material.GetMatrix by property id: the matrix set under that property's name.
namespace UnityEngine
{
    public partial class Material
    {
        public Matrix4x4 GetMatrix(int nameID) => GetMatrix(Shader.NameOf(nameID));
    }
}
