/*
 * Spawns, under this object, the reveal morph prefab that matches a shop rarity and keeps the
 * clone in CurrMorph; the three ray objects are only held as references here.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarkletRevealComp : MonoBehaviour
{
    public GameObject Ray1;
    public GameObject Ray2;
    public GameObject Ray3;
    public GameObject MorphCommon;
    public GameObject MorphUncommon;
    public GameObject MorphRare;
    public GameObject CurrMorph;

    public void CreatePrefab(GUIShopState state)
    {
        GameObject morph = null;

        // Only Common, Uncommon and Rare select a prefab, so callers need to pass one of these
        // three states.
        switch (state)
        {
            case GUIShopState.Common:
                morph = MorphCommon;
                break;
            case GUIShopState.Uncommon:
                morph = MorphUncommon;
                break;
            case GUIShopState.Rare:
                morph = MorphRare;
                break;
        }

        CurrMorph = Instantiate(morph, transform);
    }
}
