// Stand-in for UnityEngine's UIVertex (the Unity engine is not here): the vertex type of UI meshes, which are not built here.
namespace UnityEngine
{
    public struct UIVertex
    {
    }
}
