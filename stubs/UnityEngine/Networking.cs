// Stand-in for the Unity engine's UnityEngine.Networking namespace, which the asset bundle code
// imports. No web request is made here; see WWW.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
