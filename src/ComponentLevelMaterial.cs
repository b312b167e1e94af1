/*
 * Picks one of nine sprite sets for the sibling ComponentPlaneSpriteRenderer from the total damage
 * DarkletTeamManager reports for this element, and reinitialises the renderer only when the level
 * changes. Init caches the renderer, so UpdateMaterialLevel needs Init to have run.
 */
using UnityEngine;

public class ComponentLevelMaterial : ComponentBase
{
    /// <summary>
    /// Damage per level step.
    /// </summary>
    public int LevelCoefficient=4;
    public Sprite[] LevelOneMaterials;
    public Sprite[] LevelTwoMaterials;
    public Sprite[] LevelThreeMaterials;
    public Sprite[] LevelFourMaterials;
    public Sprite[] LevelFiveMaterials;
    public Sprite[] LevelSixMaterials;
    public Sprite[] LevelSevenMaterials;
    public Sprite[] LevelEightMaterials;
    public Sprite[] LevelNineMaterials;

    public ComponentSettings.EnumElements element;
    /// <summary>
    /// Starts at 1, so a first result of 1 swaps nothing and the renderer keeps whatever sprites it
    /// already had.
    /// </summary>
    int level=1;
    ComponentPlaneSpriteRenderer m_spriteRenderer;

	public override void Init()
    {
		base.Init();
        m_spriteRenderer = GetComponent<ComponentPlaneSpriteRenderer>();
        Family = ComponentFamily.RENDERING;
	}

    public void OnEnable()
    {
        Family = ComponentFamily.RENDERING;
    }
    public void OnDisable()
    {
    }

    public void OnMessage()
    {
    }

    public void UpdateMaterialLevel()
    {
        // Damage divided by the coefficient and floored, then clamped to 1–9: 22 damage with the
        // default 4 gives 5, and 36 or more gives 9.
        int newLevel = Mathf.FloorToInt(DarkletTeamManager.Instance.GetTotalDamage(element) / LevelCoefficient);

        if (newLevel > 9)
        {
            newLevel = 9;
        }
        else if (newLevel < 1)
        {
            newLevel = 1;
        }

        // Equal levels skip the swap, so repeated calls cost only the lookup.
        if (newLevel != level)
        {
            level = newLevel;

            if (level > 9 || level < 1)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("ERROR: Level " + level + " does not have a registered material");
                }
                return;
            }

            // Each level from 1 to 9 has its own array, set in the inspector.
            Sprite[] materials = null;
            switch (level)
            {
                case 1:
                    materials = LevelOneMaterials;
                    break;
                case 2:
                    materials = LevelTwoMaterials;
                    break;
                case 3:
                    materials = LevelThreeMaterials;
                    break;
                case 4:
                    materials = LevelFourMaterials;
                    break;
                case 5:
                    materials = LevelFiveMaterials;
                    break;
                case 6:
                    materials = LevelSixMaterials;
                    break;
                case 7:
                    materials = LevelSevenMaterials;
                    break;
                case 8:
                    materials = LevelEightMaterials;
                    break;
                case 9:
                    materials = LevelNineMaterials;
                    break;
            }

            // update renderer
            m_spriteRenderer.Sprites = materials;
            m_spriteRenderer.InitRenderer();
        }
    }
}
