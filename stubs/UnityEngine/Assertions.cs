// Stand-in for the Unity engine's UnityEngine.Assertions namespace, which ItemSettings.cs imports;
// the game calls none of its checks.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
