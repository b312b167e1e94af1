// Stand-in for the Unity engine's RectTransform: the Transform of a GUI object.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }
}
