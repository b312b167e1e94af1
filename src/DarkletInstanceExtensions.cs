/*
 * Turns a darklet's static type data into live instance state, then derives gameplay numbers, GUI
 * objects and localized text from that state. Init has to run first, because it fills the rank,
 * elements, attributes, max level and leader skill that every other method reads. The attribute
 * totals are built the same way each time: walk Attributes, evaluate each one at the current
 * Level, and add it into slot arrays. There are nine elemental slots and three non-elemental slots
 * (shield 0, heal 1, breaker 2). GetHardDamage, GetPercentageDamage and GetNonElementalStats
 * return fresh arrays, while ApplyAttribute adds into the shared DarkletTeamManager arrays.
 * IncreaseExp changes Level and ToNextLevel, and the profile builders create SceneManager panels
 * that they nest under a root with GUILite.AddChild.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extension methods for DarkletInstance.
/// </summary>
internal static class DarkletInstanceExtensions
{
    /// <summary>
    /// Initializes the darklet from its type data.
    /// </summary>
    public static void Init(this DarkletInstance inst)
    {
        // Looks up the shared type record by the instance's DarkletTypeID. Everything copied below
        // comes from this record, so the instance's other fields are only valid once this lookup
        // succeeds.
        DarkletType darkletType = ResourcesManager.Instance.GetDarkletType(inst.DarkletTypeID);
        
        // If the type is unknown, the method returns before assigning anything, Slot included. The
        // instance keeps whatever values it had, and the error is logged only in debug builds.
        if (darkletType == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Darklet type " + inst.DarkletTypeID + " not found!");
            }
            
            return;
        }

        // Rank and the two elements decide the sacrifice experience, the sell price, the border
        // art and the element icons used by the methods below.
        inst.Rank = darkletType.Rank;
        inst.FirstElement = darkletType.FirstElement;
        inst.SecondElement = darkletType.SecondElement;
        // Name stores localized text resolved through NameID, not the ID itself.
        inst.Name = ResourcesManager.Instance.GetString(darkletType.NameID);
        
        // Used to pass localized desc
        inst.Descriptions = darkletType.Descriptions;
        
        // adds filepaths to sprite
        inst.SpriteNames = new string[darkletType.SpriteNames.Length];

        // Each sprite name is run through GetResourcePath, index for index, so SpriteNames[i] on
        // the instance is the resolved path for SpriteNames[i] on the type.
        for (int index = 0; index < (darkletType.SpriteNames.Length); index++)
        {
            inst.SpriteNames[index] = ResourcesManager.Instance.GetResourcePath(darkletType.SpriteNames[index]);
        }

        // IncreaseExp and GetDarkletNextLevelStats compare Level against MaxLevel to stop leveling
        // and to switch to the max-level text.
        inst.MaxLevel = darkletType.MaxLevel;

        // Attributes drives every stat method below, and LeaderSkill and SkillMagnitude feed
        // GetLeaderSkillString.
        inst.Attributes = darkletType.Attributes;
        inst.LeaderSkill = darkletType.LeaderSkill;
        inst.SkillMagnitude = darkletType.SkillMagnitude;

        // Slot 0 is the value GetProfile treats as leader, so setting -1 here means a freshly
        // initialized darklet is never drawn with the leader header.
        inst.Slot = -1;
    }

    /// <summary>
    /// Returns number of attributes equipped.
    /// </summary>
    public static int GetAttributeCount(this DarkletInstance inst)
    {
        // Used as the loop bound by the stat-summing methods. Attributes must be assigned, which
        // Init does when the type is found.
        return inst.Attributes.Count;
    }

    /// <summary>
    /// Returns array of hardAtk values.
    /// </summary> 
    public static float[] GetHardDamage(this DarkletInstance inst)
    {
        // There are nine elemental slots, indexed by the value ConvertToEnumElement returns. Slots
        // that no attribute touches stay 0.
        float[] value = new float[9];

        for (int i = 0; i < inst.GetAttributeCount(); i++)
        {
            DarkletAttribute att = inst.Attributes.Get(i);
            // Values are evaluated at the current Level, so the totals change after IncreaseExp.
            float attVal = att.CalculateAttrValue(inst.Level);

            // Only elementAddition attributes count here; every other effect is skipped. For
            // example, an All attribute worth 5 plus a Fire attribute worth 3 gives 5 in every
            // slot and 8 in the Fire slot.
            switch (att.GetEffect())
            {
                case Darklet_Data.Effects.elementAddition:
                    if (att.GetElement() == Darklet_Data.Elements.All)
                    {
                        // An All attribute adds its full value to each of the nine slots; it is
                        // not split between them.
                        for (int count = 0; count < 9; count++)
                        {
                            value[count] += attVal;
                        }
                    }
                    else
                    {
                        // A single element is mapped through ConvertToEnumElement to find its slot
                        // index.
                        value[(int)ComponentSettings.ConvertToEnumElement(att.GetElement())] += attVal;
                    }
                    break;
            }
        }

        return value;
    }

    /// <summary>
    /// Returns array of percentage increments.
    /// </summary>
    public static float[] GetPercentageDamage(this DarkletInstance inst)
    {
        // Same layout and summing as GetHardDamage, but this array collects elementPercentage
        // attributes instead of flat additions.
        float[] value = new float[9];

        for (int i = 0; i < inst.GetAttributeCount(); i++)
        {
            DarkletAttribute att = inst.Attributes.Get(i);
            float attVal = att.CalculateAttrValue(inst.Level);

            switch (att.GetEffect())
            {
                // Other effect types, elementAddition included, fall through the switch and add
                // nothing to this array.
                case Darklet_Data.Effects.elementPercentage:
                    if (att.GetElement() == Darklet_Data.Elements.All)
                    {
                        for (int count = 0; count < 9; count++)
                        {
                            value[count] += attVal;
                        }
                    }
                    else
                    {
                        value[(int)ComponentSettings.ConvertToEnumElement(att.GetElement())] += attVal;
                    }
                    break;
            }
        }
        
        return value;
    }

    /// <summary>
    /// Sums heal, shield and breaker attributes into a three-slot array: shield in 0, heal in 1,
    /// breaker in 2. This matches the indexes ApplyAttribute uses for mNonElementalTeamStats.
    /// </summary>
    public static float[] GetNonElementalStats(this DarkletInstance inst)
    {
        // Elemental effects are ignored here, so a darklet with only elemental attributes returns
        // all zeros.
        float[] value = new float[3];

        for (int i = 0; i < inst.GetAttributeCount(); i++)
        {
            DarkletAttribute att = inst.Attributes.Get(i);
            float attVal = att.CalculateAttrValue(inst.Level);

            switch (att.GetEffect())
            {
                case Darklet_Data.Effects.heal:
                    value[1] += attVal; 
                    break;
                case Darklet_Data.Effects.shield:
                    value[0] += attVal;
                    break;
                case Darklet_Data.Effects.breaker:
                    value[2] += attVal;
                    break;
            }
        }

        return value;
    }

    /// <summary>
    /// Applies the specified Darklet Attribute on the current darklet instance to DarkletTeam
    /// </summary>
    public static void ApplyAttribute(this DarkletInstance inst, int index)
    {
        // Applies one attribute, chosen by index, and adds its value into the team-wide arrays on
        // DarkletTeamManager instead of returning it. The index must be within 0 to
        // Attributes.Count - 1.
        DarkletAttribute att = inst.Attributes.Get(index);
        float attVal = att.CalculateAttrValue(inst.Level);

        // The team arrays use the same slot layouts as GetHardDamage, GetPercentageDamage and
        // GetNonElementalStats. Every write is +=, so calling this twice for the same attribute
        // adds its value twice.
        switch (att.GetEffect())
        {
            // Flat elemental bonus: All adds to each of the nine slots of mElementalAttackHard,
            // and a single element adds to its converted slot.
            case Darklet_Data.Effects.elementAddition:
                if (att.GetElement() == Darklet_Data.Elements.All)
                {
                    for (int count = 0; count < 9; count++)
                    {
                        DarkletTeamManager.Instance.mElementalAttackHard[count] += attVal;
                    }
                }
                else
                {
                    DarkletTeamManager.Instance.mElementalAttackHard[(int)ComponentSettings.ConvertToEnumElement(att.GetElement())] += attVal;
                }
                break;
            // Percentage bonus, with the same All-versus-single-element split, written to
            // mElementalAttackPercentage.
            case Darklet_Data.Effects.elementPercentage:
                if (att.GetElement() == Darklet_Data.Elements.All)
                {
                    for (int count = 0; count < 9; count++)
                    {
                        DarkletTeamManager.Instance.mElementalAttackPercentage[count] += attVal;
                    }
                }
                else
                {
                    DarkletTeamManager.Instance.mElementalAttackPercentage[(int)ComponentSettings.ConvertToEnumElement(att.GetElement())] += attVal;
                }
                break;
            // Non-elemental effects go to mNonElementalTeamStats, using the shield 0, heal 1,
            // breaker 2 layout from GetNonElementalStats. Effects not listed here change nothing.
            case Darklet_Data.Effects.heal: //Heal
                DarkletTeamManager.Instance.mNonElementalTeamStats[1] += attVal;
                break;
            case Darklet_Data.Effects.shield: //Shield
                DarkletTeamManager.Instance.mNonElementalTeamStats[0] += attVal;
                break;
            case Darklet_Data.Effects.breaker: //Breaker
                DarkletTeamManager.Instance.mNonElementalTeamStats[2] += attVal;
                break;
        }
    }

    /// <summary>
    /// Returns experiential value based on Darklet rarity, and compared element type.
    /// </summary>
    public static int GetExperienceValue(this DarkletInstance inst, DarkletInstance comparedDarklet)
    {
        // Scores this darklet against each of the other darklet's two elements and keeps the
        // higher value. One matching element is therefore enough to earn the 1.5x bonus.
        return Mathf.Max(inst.GetExperienceValue(comparedDarklet.FirstElement), inst.GetExperienceValue(comparedDarklet.SecondElement));
    }

    /// <summary>
    /// Returns experiential value based on Darklet rarity, and compared element type.
    /// </summary>
    public static int GetExperienceValue(this DarkletInstance inst, Darklet_Data.Elements comparedElem)
    {
        // Experience this darklet gives when sacrificed, with a possible bonus depending on the
        // element it is compared against.
        int exp;

        // Type IDs 201 through 224, both ends included, use a rank-only table. Every other type
        // reads a rank-and-level table instead.
        if (inst.DarkletTypeID >= 201 && inst.DarkletTypeID <= 224)
        {
            exp = PlayerSettings.XPDarkletSacExp[(int)inst.Rank];
        }
        else
        {
            // The level column is Level - 1, so Level must be at least 1 and no greater than the
            // table width for this rank.
            exp = PlayerSettings.SacrificeExp[(int)inst.Rank, inst.Level - 1];
        }

        // A comparison element of None never earns the bonus, not even for a Dark darklet.
        if (comparedElem != Darklet_Data.Elements.None)
        {
            // The bonus applies if this darklet has Dark in either slot, whatever the compared
            // element is. Otherwise the compared element must match one of this darklet's
            // elements, and All does not count as a match.
            if (inst.FirstElement == Darklet_Data.Elements.Dark || inst.SecondElement == Darklet_Data.Elements.Dark ||
                (comparedElem != Darklet_Data.Elements.All && (comparedElem == inst.FirstElement || comparedElem == inst.SecondElement)))
            {
                // Rounds up after scaling. For example, a base of 25 gives 37.5, which becomes 38.
                exp = Mathf.CeilToInt(exp * 1.5f);
            }
        }

        return exp;
    }

    /// <summary>
    /// Returns selling value.
    /// </summary>
    public static int GetSellValue(this DarkletInstance inst)
    {
        // Price grows linearly with level. For example, a rank base of 100 at level 3 sells for
        // 300.
        return PlayerSettings.SellPriceBase[(int)inst.Rank] * inst.Level;
    }

    /// <summary>
    /// Experiential value is added and required experience to next level decreases.
    /// </summary>
    public static void IncreaseExp(this DarkletInstance inst, int experience)
    {
        // No effect if Darklet is already max level.
        if (inst.Level == inst.MaxLevel)
        {
            // Returns with Level and ToNextLevel unchanged, so experience added at max level is
            // discarded.
            return;
        }

        // ToNextLevel is treated as experience already earned toward the current level, and the
        // new amount is added to it.
        int tempExp = experience + inst.ToNextLevel;

        // Levels up while the pool is strictly greater than the requirement for the current level,
        // so a pool exactly equal to it does not level up. For example, with requirements 100 then
        // 150, ToNextLevel 20 and 250 new experience: 270 becomes 170 at level 2, then 20 at level
        // 3.
        while (tempExp > PlayerSettings.LevelUpExpReq[(int)inst.Rank, inst.Level - 1])
        {
            tempExp -= PlayerSettings.LevelUpExpReq[(int)inst.Rank, inst.Level - 1];
            inst.Level++;

            // Stops at the cap even if experience is left over; the leftover is not kept.
            if (inst.Level == inst.MaxLevel) break;
        }

        // At max level ToNextLevel is left as it was. Otherwise it stores the remainder that did
        // not reach the next requirement.
        if (inst.Level != inst.MaxLevel)
        {
            inst.ToNextLevel = tempExp;
        }
    }

    /// <summary>
    /// Returns game object with darklet profile
    /// </summary>
    public static GameObject GetProfile(this DarkletInstance inst, bool isShowingLevel = true, bool hasButton = true)
    {
        // The thumbnail resource path is built from the type ID. Anything from the first '.'
        // onward is then cut off.
        string texture = "Gacha/" + inst.DarkletTypeID + "/thumbnail";
        
        if (texture.IndexOf('.') != -1)
        {
            texture = texture.Substring(0, texture.IndexOf('.'));
        }
	
        string borderTexture = null;

        // Chooses the frame art by rank. A rank outside C, B, A and S leaves borderTexture null,
        // and that null is still passed to CreatePanel.
        switch (inst.Rank)
        {
            case Darklet_Data.Ranks.C:
                borderTexture = "Textures/GUI/Gacha/Inventory/common";
                break;
            case Darklet_Data.Ranks.B:
                borderTexture = "Textures/GUI/Gacha/Inventory/bronze";
                break;
            case Darklet_Data.Ranks.A:
                borderTexture = "Textures/GUI/Gacha/Inventory/silver";
                break;
            case Darklet_Data.Ranks.S:
                borderTexture = "Textures/GUI/Gacha/Inventory/gold";
                break;
        }

        //Create parent panel, with image set to thmb
        GameObject darklet = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletPortrait-" + inst.UID, Vector2.zero, texture,
                                                               1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, true);
        
        //If darklet is new, flag it as NEW
        if (inst.New)
        {
            // Sets NewAmount to -1 on the panel when the instance is marked New.
            darklet.GetComponent<GUILitePanel>().NewAmount = -1;
        }

        //If darklet is Leader
        if (inst.Slot == 0)
        {
            // Slot 0 is the leader slot. The header panel is attached to the portrait, and the
            // uppercased localized label is attached to the header.
            GameObject leader = SceneManager.Instance.CreatePanel("GUI-Panel-LeaderHeader", new Vector2(-15, -20), 
                                                                  "Textures/GUI/Gacha/Common/mini_header_green", 
                                                                  5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false);

            darklet.GetComponent<GUILite>().AddChild(leader);

            // The label is white with a 1.5-pixel black outline, the same outline the level text
            // uses.
            GameObject text = SceneManager.Instance.CreateText("GUI-Text-LeaderHeader", SceneText.Localized.Gacha_Leader.ToUpper(), new Vector2(0, 2.5f), SceneText.DefaultFont,
                                                                1, 22, GUIAnchorPoint.MIDDLE_MIDDLE, Color.white);
            text.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

            leader.GetComponent<GUILite>().AddChild(text);
        }
        

        //Create border panel
        GameObject border = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletBorder-" + inst.UID, Vector2.zero, borderTexture, 
                                                              2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

        darklet.GetComponent<GUILite>().AddChild(border);

        //If showing level, then create level text
        if (isShowingLevel)
        {
            // The level label sits at the bottom left and reads "LVL " plus the number, which is
            // not localized.
            GameObject label = SceneManager.Instance.CreateText("GUI-Text-Level-" + inst.UID, "LVL " + inst.Level, new Vector2(0, -6),
                                                                SceneText.DefaultFont, 3, 24, GUIAnchorPoint.BOTTOM_LEFT, false);
            label.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

            darklet.GetComponent<GUILite>().AddChild(label);
        }

        // Maps the first element to the suffix of its mini icon texture. Elements outside the
        // listed cases, None for example, leave the string empty.
        string firstElement = string.Empty;

        switch (inst.FirstElement)
        {
            case Darklet_Data.Elements.Air:
                firstElement = "air";
                break;
            case Darklet_Data.Elements.All:
                firstElement = "all";
                break;
            case Darklet_Data.Elements.Dark:
                firstElement = "dark";
                break;
            case Darklet_Data.Elements.Earth:
                firstElement = "earth";
                break;
            case Darklet_Data.Elements.Fire:
                firstElement = "fire";
                break;
            case Darklet_Data.Elements.Ice:
                firstElement = "ice";
                break;
            case Darklet_Data.Elements.Lightning:
                firstElement = "lightning";
                break;
            case Darklet_Data.Elements.Magma:
                firstElement = "magma";
                break;
            case Darklet_Data.Elements.Mud:
                firstElement = "mud";
                break;
            case Darklet_Data.Elements.Water:
                firstElement = "water";
                break;
            case Darklet_Data.Elements.Shield:
                firstElement = "shield";
                break;
            case Darklet_Data.Elements.Breaker:
                firstElement = "breaker";
                break;
        }

        // With two elements, the panel at (15, -10) shows the first element's icon. The variable
        // is then reused for the second element, so the panel added below at (-15, -10) shows the
        // second element. With one element, only the (-15, -10) panel is created, and it shows the
        // first element.
        if (inst.SecondElement != Darklet_Data.Elements.None)
        {
            string secondElement = string.Empty;

            switch (inst.SecondElement)
            {
                case Darklet_Data.Elements.Air:
                    secondElement = "air";
                    break;
                case Darklet_Data.Elements.All:
                    secondElement = "all";
                    break;
                case Darklet_Data.Elements.Dark:
                    secondElement = "dark";
                    break;
                case Darklet_Data.Elements.Earth:
                    secondElement = "earth";
                    break;
                case Darklet_Data.Elements.Fire:
                    secondElement = "fire";
                    break;
                case Darklet_Data.Elements.Ice:
                    secondElement = "ice";
                    break;
                case Darklet_Data.Elements.Lightning:
                    secondElement = "lightning";
                    break;
                case Darklet_Data.Elements.Magma:
                    secondElement = "magma";
                    break;
                case Darklet_Data.Elements.Mud:
                    secondElement = "mud";
                    break;
                case Darklet_Data.Elements.Water:
                    secondElement = "water";
                    break;
                case Darklet_Data.Elements.Shield:
                    secondElement = "shield";
                    break;
                case Darklet_Data.Elements.Breaker:
                    secondElement = "breaker";
                    break;
            }

            // This panel's texture is built from firstElement, not secondElement. Both icons are
            // scaled to 0.75 after being attached.
            GameObject second = SceneManager.Instance.CreatePanel(
                "GUI-Panel-SecondElem-" + inst.UID,
                new Vector2(15f, -10f), "Textures/GUI/Gacha/Profile/mini_" + firstElement, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_RIGHT, false);
            darklet.GetComponent<GUILite>().AddChild(second);
            second.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            // Reassigning here is what makes the shared block below draw the second element
            // instead of the first.
            firstElement = secondElement;
        }

        //Add element
        if (firstElement != string.Empty)
        {
            GameObject first = SceneManager.Instance.CreatePanel("GUI-Panel-Elem-" + inst.UID,
                                                                 new Vector2(-15, -10), "Textures/GUI/Gacha/Profile/mini_" + firstElement, 
                                                                 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_RIGHT, false);

            darklet.GetComponent<GUILite>().AddChild(first);
            first.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        }

        //Add button is user wants
        if (hasButton)
        {
            // The transparent cover button spans the whole portrait and is attached last of all
            // the portrait's children.
            GameObject profileButton = SceneManager.Instance.CreateButton("GUI-Button-DarkletProfile-" + inst.UID,
                                                                          Vector2.zero, "Textures/GUI/Gacha/Inventory/portrait_cover", 
                                                                          4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

            Button button = profileButton.GetComponent<Button>();
            ColorBlock cb = button.colors;
            // The button is invisible normally and on highlight, turns half-transparent white when
            // pressed or disabled, and changes color instantly because fadeDuration is 0.
            cb.pressedColor = new Color(1, 1, 1, 0.5f);
            cb.normalColor = new Color(1, 1, 1, 0);
            cb.highlightedColor = cb.normalColor;
            cb.disabledColor = new Color(1, 1, 1, 0.5f);
            cb.fadeDuration = 0f;
            button.colors = cb;


            darklet.GetComponent<GUILite>().AddChild(profileButton);
        }

        return darklet;
    }

    /// <summary>
    /// Fills an existing parent image with the thumbnail and adds a rank border as its child,
    /// instead of building a full profile. The border's name has no UID, unlike in GetProfile.
    /// </summary>
    public static void GetPurchaseAnimation(this DarkletInstance inst, GameObject parent)
    {
        string texture = "Gacha/" + inst.DarkletTypeID + "/thumbnail";
        
        if (texture.IndexOf('.') != -1)
        {
            texture = texture.Substring(0, texture.IndexOf('.'));
        }

        string borderTexture = null;
        
        switch (inst.Rank)
        {
            case Darklet_Data.Ranks.C:
                borderTexture = "Textures/GUI/Gacha/Inventory/common";
                break;
            case Darklet_Data.Ranks.B:
                borderTexture = "Textures/GUI/Gacha/Inventory/bronze";
                break;
            case Darklet_Data.Ranks.A:
                borderTexture = "Textures/GUI/Gacha/Inventory/silver";
                break;
            case Darklet_Data.Ranks.S:
                borderTexture = "Textures/GUI/Gacha/Inventory/gold";
                break;
        }

        // The thumbnail is loaded into the parent's own GUILiteImage, so the parent must carry
        // that component as well as GUILite.
        parent.GetComponent<GUILiteImage>().LoadTexture(texture, true);
        
        //Create border panel
        GameObject border = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletBorder", Vector2.zero, borderTexture, 
                                                              2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

        parent.GetComponent<GUILite>().AddChild(border);
    }

    /// <summary>
    /// Get attribute names.
    /// </summary>
    public static string GetDarkletAttrNames(this DarkletInstance inst)
    {
        // Builds the label column: a localized level header, then one or more lines per attribute.
        string value = SceneText.Localized.Gacha_LVL + "\n";
        
        for (int i = 0; i < inst.Attributes.Count; i++)
        {
            DarkletAttribute att = inst.Attributes.Get(i);
            Darklet_Data.Elements elem = att.GetElement();
            
            switch (elem)
            {
                // Attributes without an element are labeled by their effect. An element-less
                // effect other than heal, shield or breaker adds no line.
                case Darklet_Data.Elements.None:
                    switch (att.GetEffect())
                    {
                        case Darklet_Data.Effects.heal:
                            value += SceneText.Localized.Attribute_Heal + "\n";
                            break;
                        case Darklet_Data.Effects.shield:
                            value += SceneText.Localized.Attribute_Shield + "\n";
                            break;
                        case Darklet_Data.Effects.breaker:
                            value += SceneText.Localized.Attribute_Breaker + "\n";
                            break;
                    }
                    break;
                // The Air element is labeled using WorldElements.Wind.
                case Darklet_Data.Elements.Air:
                    value += SceneText.GetLocalizedElemName(WorldElements.Wind) + "\n";
                    break;
                case Darklet_Data.Elements.Dark:
                    value += SceneText.GetLocalizedElemName(WorldElements.Dark) + "\n";
                    break;
                case Darklet_Data.Elements.Earth:
                    value += SceneText.GetLocalizedElemName(WorldElements.Earth) + "\n";
                    break;
                case Darklet_Data.Elements.Fire:
                    value += SceneText.GetLocalizedElemName(WorldElements.Fire) + "\n";
                    break;
                case Darklet_Data.Elements.Ice:
                    value += SceneText.GetLocalizedElemName(WorldElements.Ice) + "\n";
                    break;
                case Darklet_Data.Elements.Lightning:
                    value += SceneText.GetLocalizedElemName(WorldElements.Lightning) + "\n";
                    break;
                case Darklet_Data.Elements.Magma:
                    value += SceneText.GetLocalizedElemName(WorldElements.Magma) + "\n";
                    break;
                case Darklet_Data.Elements.Mud:
                    value += SceneText.GetLocalizedElemName(WorldElements.Mud) + "\n";
                    break;
                case Darklet_Data.Elements.Water:
                    break;
                // All expands to nine labels, matching the nine value lines GetDarkletCurrStats
                // writes for an All attribute.
                case Darklet_Data.Elements.All:
                    value += SceneText.GetLocalizedElemName(WorldElements.Dark) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Wind) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Earth) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Fire) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Water) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Lightning) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Magma) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Mud) + "\n";
                    value += SceneText.GetLocalizedElemName(WorldElements.Ice) + "\n";
                    break;
            }
        }

        return value;
    }

    /// <summary>
    /// Get current stats.
    /// </summary>
    public static string GetDarkletCurrStats(this DarkletInstance inst)
    {
        // Builds the value column: a "Level / MaxLevel" line first, then each attribute's value at
        // the current level.
        string value = inst.Level + " / " + inst.MaxLevel + "\n";
        
        for (int count = 0; count < inst.Attributes.Count; count++)
        {
            DarkletAttribute att = inst.Attributes.Get(count);
            float attVal = att.CalculateAttrValue(inst.Level);

            // An All attribute repeats its single value on nine lines, one for each element.
            if (att.GetElement() == Darklet_Data.Elements.All)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Values use two decimals. Percentage and breaker effects end in "%", so 12.5
                    // is shown as "12.50%".
                    value += attVal.ToString("0.00");

                    if (att.GetEffect() == Darklet_Data.Effects.elementPercentage || att.GetEffect() == Darklet_Data.Effects.breaker)
                    {
                        value += "%\n";
                    }
                    else
                    {
                        value += "\n";
                    }
                }
            }
            else
            {
                value += attVal.ToString("0.00");

                if (att.GetEffect() == Darklet_Data.Effects.elementPercentage || att.GetEffect() == Darklet_Data.Effects.breaker)
                {
                    value += "%\n";
                }
                else
                {
                    value += "\n";
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Get stats for upgrading.
    /// </summary>
    public static string GetDarkletNextLevelStats(this DarkletInstance inst)
    {
        string value = string.Empty;

        // Shows the level the darklet would reach next, or the localized max-level text once Level
        // + 1 would pass MaxLevel.
        if (inst.Level + 1 <= inst.MaxLevel)
        {
            value += (inst.Level + 1) + " / " + inst.MaxLevel + "\n";
        }
        else
        {
            value += SceneText.Localized.Gacha_MaxLevel + "\n";
        }

        for (int count = 0; count < inst.Attributes.Count; count++)
        {
            // At max level the check fails for every attribute, so the result is only the
            // max-level line with no value lines.
            if (inst.Level + 1 <= inst.MaxLevel)
            {
                DarkletAttribute att = inst.Attributes.Get(count);
                // Values are evaluated at Level + 1, using the same line and percent formatting as
                // GetDarkletCurrStats.
                float attVal = att.CalculateAttrValue(inst.Level + 1);

                if (att.GetElement() == Darklet_Data.Elements.All)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        value += attVal.ToString("0.00");

                        if (att.GetEffect() == Darklet_Data.Effects.elementPercentage || att.GetEffect() == Darklet_Data.Effects.breaker)
                        {
                            value += "%\n";
                        }
                        else
                        {
                            value += "\n";
                        }
                    }
                }
                else
                {
                    value += attVal.ToString("0.00");

                    if (att.GetEffect() == Darklet_Data.Effects.elementPercentage || att.GetEffect() == Darklet_Data.Effects.breaker)
                    {
                        value += "%\n";
                    }
                    else
                    {
                        value += "\n";
                    }
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Return attribute names and current value.
    /// </summary>
    public static string[] GetDarkletProfileStats(this DarkletInstance inst)
    {
        // Splits the attribute strings into two columns that fill alternately.
        string[] att = new string[2];
        
        for (int i = 0; i < inst.Attributes.Count; i++)
        {
            DarkletAttribute dAtt = inst.Attributes.Get(i);
            // Even-indexed attributes go to column 0 and odd ones to column 1. For example, five
            // attributes put indexes 0, 2 and 4 in column 0 and 1 and 3 in column 1. Appending to
            // a null entry starts it as that string.
            att[i % 2] += DarkletAttributeExtensions.GetAttrString(dAtt, inst.Level) + "\n";
        }

        // Removes the single trailing newline from column 0.
        att[0] = att[0].Remove(att[0].Length - 1);

        // With exactly one attribute, column 1 is never written and is returned as null.
        if (att[1] != null)
        {
            att[1] = att[1].Remove(att[1].Length - 1);
        }

        return att;
    }

    /// <summary>
    /// Return leader skill and its magnitude.
    /// </summary>
    public static string GetLeaderSkillString(this DarkletInstance inst)
    {
        // Picks the localized template for leader skill codes 1 to 12. Any other code keeps the
        // no-leader-skill text, and the formatting switch below leaves it unchanged.
        string skillName = SceneText.Localized.Gacha_NoLeaderSkill;

        switch (inst.LeaderSkill)
        {
            case 1:
                skillName = SceneText.Localized.Gacha_LeaderSkillSingleElem;
                break;
            case 2:
                skillName = SceneText.Localized.Gacha_LeaderSkillMultiElem;
                break;
            case 3:
                skillName = SceneText.Localized.Gacha_LeaderSkillAllElem;
                break;
            case 4:
                skillName = SceneText.Localized.Gacha_LeaderSkillBreaker;
                break;
            case 5:
                skillName = SceneText.Localized.Gacha_LeaderSkillShieldAtStart;
                break;
            case 6:
                skillName = SceneText.Localized.Gacha_LeaderSkillShieldOnBreak;
                break;
            case 7:
                skillName = SceneText.Localized.Gacha_LeaderSkillDualElem;
                break;
            case 8:
                skillName = SceneText.Localized.Gacha_LeaderSkillPandarklet;
                break;
            case 9:
                skillName = SceneText.Localized.Gacha_LeaderSkillResurrection;
                break;
            case 10:
                skillName = SceneText.Localized.Gacha_LeaderSkillHealDarklets;
                break;
            case 11:
                skillName = SceneText.Localized.Gacha_LeaderSkillAddShieldsAll;
                break;
            case 12:
                skillName = SceneText.Localized.Gacha_LeaderSkillShieldOnBreakAll;
                break;
        }

        // Localized name of the first element. Elements not listed, such as Dark, All or None,
        // keep the Dark name.
        string first = SceneText.Localized.Element_Dark;

        switch (inst.FirstElement)
        {
            case Darklet_Data.Elements.Air:
                first = SceneText.Localized.Element_Air;
                break;
            case Darklet_Data.Elements.Earth:
                first = SceneText.Localized.Element_Earth;
                break;
            case Darklet_Data.Elements.Fire:
                first = SceneText.Localized.Element_Fire;
                break;
            case Darklet_Data.Elements.Ice:
                first = SceneText.Localized.Element_Ice;
                break;
            case Darklet_Data.Elements.Lightning:
                first = SceneText.Localized.Element_Lightning;
                break;
            case Darklet_Data.Elements.Magma:
                first = SceneText.Localized.Element_Magma;
                break;
            case Darklet_Data.Elements.Mud:
                first = SceneText.Localized.Element_Mud;
                break;
            case Darklet_Data.Elements.Water:
                first = SceneText.Localized.Element_Water;
                break;
            default:
                break;
        }

        switch (inst.LeaderSkill)
        {
            case 1: //single elem
                // Template arguments are the magnitude followed by the element name.
                skillName = string.Format(skillName, inst.SkillMagnitude.ToString(), first);
                break;
            case 2: //multi elem
                // Five template arguments: double the magnitude, the element name, the magnitude,
                // and two other element names. For example, magnitude 10 on Fire gives "20", Fire,
                // "10", Lightning and Magma.
                string[] multiElems = new string[5];
                multiElems[0] = (inst.SkillMagnitude * 2).ToString();
                multiElems[1] = first;
                multiElems[2] = inst.SkillMagnitude.ToString();

                // The pairs follow the ring Air, Lightning, Fire, Magma, Earth, Mud, Water, Ice
                // and back to Air, and each element names its two neighbors. Any other first
                // element leaves slots 3 and 4 null, which string.Format writes as empty text.
                switch (inst.FirstElement)
                {
                    case Darklet_Data.Elements.Air:
                        multiElems[3] = SceneText.Localized.Element_Ice;
                        multiElems[4] = SceneText.Localized.Element_Lightning;
                        break;
                    case Darklet_Data.Elements.Lightning:
                        multiElems[3] = SceneText.Localized.Element_Air;
                        multiElems[4] = SceneText.Localized.Element_Fire;
                        break;
                    case Darklet_Data.Elements.Fire:
                        multiElems[3] = SceneText.Localized.Element_Lightning;
                        multiElems[4] = SceneText.Localized.Element_Magma;
                        break;
                    case Darklet_Data.Elements.Magma:
                        multiElems[3] = SceneText.Localized.Element_Fire;
                        multiElems[4] = SceneText.Localized.Element_Earth;
                        break;
                    case Darklet_Data.Elements.Earth:
                        multiElems[3] = SceneText.Localized.Element_Magma;
                        multiElems[4] = SceneText.Localized.Element_Mud;
                        break;
                    case Darklet_Data.Elements.Mud:
                        multiElems[3] = SceneText.Localized.Element_Earth;
                        multiElems[4] = SceneText.Localized.Element_Water;
                        break;
                    case Darklet_Data.Elements.Water:
                        multiElems[3] = SceneText.Localized.Element_Mud;
                        multiElems[4] = SceneText.Localized.Element_Ice;
                        break;
                    case Darklet_Data.Elements.Ice:
                        multiElems[3] = SceneText.Localized.Element_Water;
                        multiElems[4] = SceneText.Localized.Element_Air;
                        break;
                    default:
                        break;
                }

                skillName = string.Format(skillName, multiElems[0], multiElems[1], multiElems[2], multiElems[3], multiElems[4]);
                break;
            case 3:
                // The rank is turned into a number by adding 1 to its integer value, so an
                // underlying value of 2 is shown as "3".
                skillName = string.Format(skillName, inst.SkillMagnitude.ToString(), ((int)inst.Rank + 1).ToString()); //formatted with multiplier and MINIMUM rank required
                break;
            case 7:
                // Uses the enum member names of both elements, so this text is not localized.
                skillName = string.Format(skillName, inst.FirstElement.ToString(), inst.SecondElement.ToString());
                break;
            case 4:
            case 5:
            case 6:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                // These templates take only the magnitude, as their single argument.
                skillName = string.Format(skillName, inst.SkillMagnitude.ToString()); //formatted with multiplier
                break;
            default:
                break;
        }

        return skillName;
    }
}
