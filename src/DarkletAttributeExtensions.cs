/*
 * Builds a display line for a darklet attribute at a given level. The line starts with a localized
 * label taken from the attribute's element, or from its effect when it has no element. The bonus
 * for that level follows, with two decimals, and shields get a percent sign.
 */
using UnityEngine;

internal static class DarkletAttributeExtensions {
    public static string GetAttrString(this DarkletAttribute attr, int level) {
        var str = string.Empty;

        // mEffectElement is cast to the element enum. Element values with no case below add no
        // label.
        var elem = (Darklet_Data.Elements)attr.mEffectElement;
        switch (elem) {
            case Darklet_Data.Elements.Air:
                str += SceneText.GetLocalizedElemName(WorldElements.Wind) + "\t\t";
            break;
            case Darklet_Data.Elements.Dark:
                str += SceneText.GetLocalizedElemName(WorldElements.Dark) + "\t\t";
            break;
            case Darklet_Data.Elements.Earth:
                str += SceneText.GetLocalizedElemName(WorldElements.Earth) + "\t\t";
            break;
            case Darklet_Data.Elements.Fire:
                str += SceneText.GetLocalizedElemName(WorldElements.Fire) + "\t\t";
            break;
            case Darklet_Data.Elements.Ice:
                str += SceneText.GetLocalizedElemName(WorldElements.Ice) + "\t\t";
            break;
            case Darklet_Data.Elements.Lightning:
                str += SceneText.GetLocalizedElemName(WorldElements.Lightning) + "\t\t";
            break;
            case Darklet_Data.Elements.Magma:
                str += SceneText.GetLocalizedElemName(WorldElements.Magma) + "\t\t";
            break;
            case Darklet_Data.Elements.Mud:
                str += SceneText.GetLocalizedElemName(WorldElements.Mud) + "\t\t";
            break;
            case Darklet_Data.Elements.Water:
                str += SceneText.GetLocalizedElemName(WorldElements.Water) + "\t\t";
            break;
            // This label is a fixed literal rather than a localized name.
            case Darklet_Data.Elements.All:
                str += "ALL" + "\t\t";
            break;
            // With no element, the effect picks the label. Breaker ends its label with a newline
            // instead of tabs, and other effects add no label.
            case Darklet_Data.Elements.None: {
                switch (attr.GetEffect()) {
                    case Darklet_Data.Effects.heal: {
                        str += SceneText.Localized.Attribute_Heal + "\t\t";

                        break;
                    }
                    case Darklet_Data.Effects.shield: {
                        str += SceneText.Localized.Attribute_Shield + "\t\t";

                        break;
                    }
                    case Darklet_Data.Effects.breaker: {
                        str += SceneText.Localized.Attribute_Breaker + "\n";
                        break;
                    }
                }
            }
            break;
        }
        // Without a progression table the bonus is linear: with base 2, increment 0.5 and level 3,
        // it is 3.5, shown as "+3.50". The table is read 1-based, so level 1 reads entry 0.
        var levelBonus = (attr.mLevelProgression == null) ?
                                 attr.mBase + level * attr.mLinearIncrement :
                                 attr.mLevelProgression[level - 1];
        str += "+" + levelBonus.ToString("0.00");

        // The percent sign depends only on the effect, whatever the element.
        if (attr.GetEffect() == Darklet_Data.Effects.shield)
            str += "%";

        return str;
    }
}
