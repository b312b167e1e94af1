/*
 * Picks one type ID from a group uniformly, returning 0 for an empty group.
 */
using UnityEngine;

internal static class GroupsExtensions
{
    public static int GetRandomGacha(this GachaGroup grp)
    {
        if (grp.mList.Count == 0)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("No darklets for this group!");
            }
            return 0;
        }
        
        // Rounding a value in [-0.5, Count-0.5] gives each index an equal share, and the clamp
        // covers the endpoints.
        float val = UnityEngine.Random.Range(-0.5f, grp.mList.Count - 0.5f);
        int choice = (int)Mathf.Clamp(Mathf.Round(val), 0, grp.mList.Count - 1);
        return grp.mList[choice];
    }
}
