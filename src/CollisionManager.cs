/*
 * Configures 2D collision filtering at two levels. Init rewrites Unity's global Physics2D
 * layer-collision matrix. SetUpCollisionMask tags one GameObject: it puts the object on the layer
 * equal to its CollisionTag value and stores, on its ComponentCollision, a bit mask of the tags it
 * reacts to. Callers reach both through the single shared Instance. Both treat each CollisionTag
 * value as a layer index and a bit position, so the values must stay within Unity's 32 layers.
 * Init's settings persist in the physics engine for every object, while each mask lives only on
 * the component it was written to.
 */
using UnityEngine;

public sealed class CollisionManager {
    private static readonly CollisionManager instance;

    /// <summary>
    /// Private, so no code outside the class can build a second manager, and Instance is the only
    /// way in.
    /// </summary>
    private CollisionManager() { }

    /// <summary>
    /// The explicit static constructor runs once, before the type is first used, and the runtime
    /// runs it exactly once even under concurrent access, so Instance never returns null or a
    /// second object.
    /// </summary>
    static CollisionManager() {
        instance = new CollisionManager();
    }

    public static CollisionManager Instance {
        get {
            return instance;
        }
    }

    // Use this for initialization
    public void Init() {
		// Starts by clearing the ignore flag between every two tag layers, including a layer with
		// itself, so repeat calls begin from the same state. The ignore settings that follow must
		// come after this loop, or it would undo them. Pairs where either layer isn't a
		// CollisionTag value are left as they were.
		foreach (CollisionTag outerLoopTag in System.Enum.GetValues(typeof(CollisionTag))) {
			foreach (CollisionTag innerLoopTag in System.Enum.GetValues(typeof(CollisionTag))) {
				Physics2D.IgnoreLayerCollision((int)outerLoopTag, (int)innerLoopTag, false);
			}
		}
		// Each tag layer then ignores its own layer, so two objects with the same tag never
		// physically touch. Physics2D.IgnoreLayerCollision applies to the pair in both orders, so
		// one call per pair is enough here and below.
		foreach (CollisionTag loopTag in System.Enum.GetValues(typeof(CollisionTag))) {
			Physics2D.IgnoreLayerCollision((int)loopTag, (int)loopTag, true);
			// Layer 28 is ignored against every tag layer, and it is named by number rather than
			// through the enum.
			Physics2D.IgnoreLayerCollision(28, (int)loopTag, true);
		}

		// The remaining pairs are given by raw layer number and override the reset above; any pair
		// not listed keeps colliding. Changing a CollisionTag's numeric value moves it away from
		// these fixed numbers without any compile error.
		Physics2D.IgnoreLayerCollision(10, 11, true);
		Physics2D.IgnoreLayerCollision(10, 20, true);
		Physics2D.IgnoreLayerCollision(10, 19, true);


		Physics2D.IgnoreLayerCollision(9, 8, true);
		Physics2D.IgnoreLayerCollision(9, 11, true);
		Physics2D.IgnoreLayerCollision(9, 19, true);
		Physics2D.IgnoreLayerCollision(9, 18, true);
		Physics2D.IgnoreLayerCollision(9, 16, true);
		Physics2D.IgnoreLayerCollision(9, 24, true);
		Physics2D.IgnoreLayerCollision(9, 22, true);
		Physics2D.IgnoreLayerCollision(9, 21, true);
        Physics2D.IgnoreLayerCollision(9, 27, true);
        Physics2D.IgnoreLayerCollision(11, 19, true);
        Physics2D.IgnoreLayerCollision(11, 18, true);
        Physics2D.IgnoreLayerCollision(11, 16, true);
        Physics2D.IgnoreLayerCollision(11, 22, true);
        Physics2D.IgnoreLayerCollision(11, 21, true);

        Physics2D.IgnoreLayerCollision(20, 19, true);
        Physics2D.IgnoreLayerCollision(20, 18, true);
        Physics2D.IgnoreLayerCollision(20, 16, true);
        Physics2D.IgnoreLayerCollision(20, 22, true);
        Physics2D.IgnoreLayerCollision(20, 21, true);

		// Layers 8 and 25 get the same ten ignored layers. Layers 17 and 26 share the first three
		// of that list (12, 14, 13), and 17 adds 27. An edit to one block doesn't carry over to
		// the others.
		Physics2D.IgnoreLayerCollision(8, 12, true);
		Physics2D.IgnoreLayerCollision(8, 14, true);
		Physics2D.IgnoreLayerCollision(8, 13, true);
        Physics2D.IgnoreLayerCollision(8, 27, true);

        Physics2D.IgnoreLayerCollision(8, 18, true);
		Physics2D.IgnoreLayerCollision(8, 16, true);
		Physics2D.IgnoreLayerCollision(8, 24, true);
		Physics2D.IgnoreLayerCollision(8, 22, true);
		Physics2D.IgnoreLayerCollision(8, 21, true);
		Physics2D.IgnoreLayerCollision(8, 19, true);

		Physics2D.IgnoreLayerCollision(25, 12, true);
		Physics2D.IgnoreLayerCollision(25, 14, true);
		Physics2D.IgnoreLayerCollision(25, 13, true);
        Physics2D.IgnoreLayerCollision(25, 27, true);

        Physics2D.IgnoreLayerCollision(25, 18, true);
		Physics2D.IgnoreLayerCollision(25, 16, true);
		Physics2D.IgnoreLayerCollision(25, 24, true);
		Physics2D.IgnoreLayerCollision(25, 22, true);
		Physics2D.IgnoreLayerCollision(25, 21, true);
		Physics2D.IgnoreLayerCollision(25, 19, true);


		Physics2D.IgnoreLayerCollision(17, 12, true);
		Physics2D.IgnoreLayerCollision(17, 14, true);
		Physics2D.IgnoreLayerCollision(17, 13, true);
        Physics2D.IgnoreLayerCollision(17, 27, true);

        Physics2D.IgnoreLayerCollision(26, 12, true);
		Physics2D.IgnoreLayerCollision(26, 14, true);
		Physics2D.IgnoreLayerCollision(26, 13, true);
    }

    /// <summary>
    /// Only forwards to SetUpCollisionMask with the same arguments, so both entry points behave
    /// identically.
    /// </summary>
    public void CollisionInit(GameObject collisionObject, CollisionTag tag) {
        SetUpCollisionMask(collisionObject, tag);
    }

    /// <summary>
    /// Gives the single-bit mask for a tag; for example, a tag with value 9 yields 1 &lt;&lt; 9 =
    /// 512. C# uses only the low five bits of an int shift count, so a value of 32 would wrap to 1,
    /// and 31 gives a negative int.
    /// </summary>
    public int ConvertToBitValue(CollisionTag enumTag) {
        return 1 << (int)enumTag;
    }

    /// <summary>
    /// Writes three things in order: the tag on the component, the GameObject's layer, then the
    /// mask. Each case ORs single-bit values, so listing a tag twice changes nothing and the order
    /// within a case doesn't matter.
    /// </summary>
    public void SetUpCollisionMask(GameObject collisionObject, CollisionTag tag) {

        // The object must carry a ComponentCollision; if GetComponent finds none, the next line
        // throws before the layer is changed.
        ComponentCollision col = collisionObject.GetComponent<ComponentCollision>();
        col.collisionTag = tag;
        // Setting the layer ties this object to the global matrix built by Init, so Init's ignored
        // pairs apply to it as well as its mask.
        collisionObject.layer = (int)tag;
        int mask;
        // The masks are one-sided. For example, ENEMY_PROJECTILE lists OBSTACLE_BUSH, but
        // OBSTACLE_BUSH's mask leaves out ENEMY_PROJECTILE, so whether a pair appears depends on
        // which object's tag is read.
        switch (tag) {

            case CollisionTag.ENEMY_UNIT:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE) | 
                    ConvertToBitValue(CollisionTag.PLAYER_UNIT);
                break;

            case CollisionTag.ENEMY_BOSS:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PLAYER_UNIT);
                break;

            case CollisionTag.ENEMY_PROJECTILE:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) | 
                    ConvertToBitValue(CollisionTag.OBSTACLE_BUSH) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_TREE) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_ROCK) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;

            case CollisionTag.PLAYER_UNIT:
                mask = ConvertToBitValue(CollisionTag.ENEMY_PROJECTILE) | 
                    ConvertToBitValue(CollisionTag.TRIGGER_KILLZONE) | 
                    ConvertToBitValue(CollisionTag.SPECIAL_TOP_KILLZONE) |
                    ConvertToBitValue(CollisionTag.ENEMY_UNIT) |
                    ConvertToBitValue(CollisionTag.SHOOTABLE_ONEUP);
                break;

            // Same as PLAYER_UNIT without ENEMY_PROJECTILE and ENEMY_UNIT, so a disabled player
            // still reaches both kill zones and the shootable one-up.
            case CollisionTag.DISABLED_PLAYER_UNIT:
                mask = ConvertToBitValue(CollisionTag.TRIGGER_KILLZONE) |
                    ConvertToBitValue(CollisionTag.SPECIAL_TOP_KILLZONE) |
                    ConvertToBitValue(CollisionTag.SHOOTABLE_ONEUP);
                break;

            case CollisionTag.PLAYER_PROJECTILE:
                mask = ConvertToBitValue(CollisionTag.ENEMY_UNIT) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_BUSH) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_TREE) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_ROCK) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_HURRICANE) |
                    ConvertToBitValue(CollisionTag.CRYSTAL) |
                    ConvertToBitValue(CollisionTag.SHOOTABLE_ONEUP) |
                    ConvertToBitValue(CollisionTag.ENEMY_BOSS)|
                    ConvertToBitValue(CollisionTag.TRIGGER_KILLZONE)|
                    ConvertToBitValue(CollisionTag.SPECIAL_TOP_KILLZONE);

                break;

            // Identical to the PLAYER_PROJECTILE mask with ENEMY_PROJECTILE added.
            case CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE:
                mask = ConvertToBitValue(CollisionTag.ENEMY_UNIT) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_BUSH) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_TREE) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_ROCK) |
                    ConvertToBitValue(CollisionTag.OBSTACLE_HURRICANE) |
                    ConvertToBitValue(CollisionTag.CRYSTAL) |
                    ConvertToBitValue(CollisionTag.SHOOTABLE_ONEUP) |
                    ConvertToBitValue(CollisionTag.ENEMY_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.ENEMY_BOSS) |
                    ConvertToBitValue(CollisionTag.TRIGGER_KILLZONE)|
                    ConvertToBitValue(CollisionTag.SPECIAL_TOP_KILLZONE);
                break;

            case CollisionTag.OBSTACLE_BUSH:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;

            case CollisionTag.OBSTACLE_TREE:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;

            case CollisionTag.OBSTACLE_ROCK:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);

                break;

            // OBSTACLE_HOLE and OBSTACLE_HURRICANE list the same three tags in a different order;
            // because OR ignores order, the two masks are equal.
            case CollisionTag.OBSTACLE_HOLE:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE);
                break;

            case CollisionTag.OBSTACLE_HURRICANE:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;

            // The three collectible cases and SWITCH all produce the same two-bit mask, made of
            // PLAYER_UNIT and DISABLED_PLAYER_UNIT.
            case CollisionTag.COLLECTIBLE_ONEUP:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT);
                break;

            case CollisionTag.COLLECTIBLE_GOLD:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT);
                break;

            case CollisionTag.COLLECTIBLE_ORB:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT);
                break;

            case CollisionTag.TRIGGER_KILLZONE:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.ENEMY_UNIT) |
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;

            case CollisionTag.SPECIAL_TOP_KILLZONE:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT) | 
                    ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;
            case CollisionTag.SWITCH:
                mask = ConvertToBitValue(CollisionTag.PLAYER_UNIT) |
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT);
                break;

            case CollisionTag.CRYSTAL:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE);
                break;

            case CollisionTag.SHOOTABLE_ONEUP:
                mask = ConvertToBitValue(CollisionTag.PLAYER_PROJECTILE) | 
                    ConvertToBitValue(CollisionTag.PROJECTILE_BLOCKING_PLAYER_PROJECTILE) |
                    ConvertToBitValue(CollisionTag.PLAYER_UNIT)|
                    ConvertToBitValue(CollisionTag.DISABLED_PLAYER_UNIT);
                break;

            // Any CollisionTag value without its own case gets mask 0, yet its layer has still
            // been set above.
            default:
                mask = 0;
                break;

        }

        // The mask is only stored here; nothing in this class reads it back.
        col.CollisionMask = mask;
    }

}
