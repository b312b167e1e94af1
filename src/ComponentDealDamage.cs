using UnityEngine;

/// <summary>
/// Component Deal damage Version 2: For damage that have been calculated.
/// </summary>
public class ComponentDealDamage : ComponentBase
{

	/// <summary>
	/// The flat damage dealt.
	/// </summary>
	public float Damage;

    /// <summary>
    /// damage per second
    /// </summary>
    public bool isDamagePerSecond;
	
	/// <summary>
	/// The element which the damage is associated to. 
	/// </summary>
    public ComponentSettings.EnumElements element;
	
	/// <summary>
	/// Is the deal damage component initiated by the player
	/// </summary>
	public bool isPlayer;
	
	/// <summary>
	/// Is the player trying to break an object (i.e. ignore buff)
	/// </summary>
	public bool isPlayerBreak;

    /// <summary>
    /// This message is listened from the collision component
    /// message to deal the damage to the intended target.
    /// </summary>
    public ComponentMessages MessageToDealDamage = ComponentMessages.NONE;

    /// <summary>
    /// This is the message which will be published on the object that dealt the damage.
    /// </summary>
    public ComponentMessages MessageOnDealDamage = ComponentMessages.NONE;

	/// <summary>
	/// Inits this component.
	/// Childs of this class must call this first
	/// </summary>
    public override void Init()
    {
        base.Init();

        Family = ComponentFamily.DAMAGE;
       CompMessenger.Listen(MessageToDealDamage, OnCollision);
		
    }
    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToDealDamage, OnCollision);
    }

	
	/// <summary>
	/// Dampens the initial constant power mod
	/// </summary>
	/// <param name="baseDamage">Base damage.</param>
	/// <returns>The dampen power value.</returns>
	public static float CalculateDampenedPower(float baseDamage) {

        // The mode decides how much is subtracted from the raw power; any other start mode applies
        // no dampening, only the floor of 5 below.
        if(LevelManager.Instance.StartMode == StartModeType.DRAW)
        {
            if (LevelManager.Instance.CurrentLevelElement != WorldElements.Tutorial)
            {
                // Ceil keeps the result whole, e.g. power 37 minus dampening 12.4 gives 25.
                baseDamage = Mathf.Ceil(baseDamage - ManagerSettings.CalculatePowerDampening(LevelManager.Instance.CurrentLevel));
            }
        }
        else if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
        {
            // Each boss already beaten in this run takes 6 more off, e.g. 3 defeats with power 40
            // gives 22.
            baseDamage = Mathf.Ceil(baseDamage - (BossRushManager.Instance.BossDefeatCount * 6f));
        }
        else if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
        {
            // The saved level indexes a 1-based table, so a stored level of 0 would read index -1
            // and throw.
            int l = SaveGameManager.Instance.SaveGame.PowerBossLevel[(int)ManagerSettings.World_CurrentElement];
            if (l > 10)
            {
                // Past level 10 the last table entry is reused and 20 more is subtracted per extra
                // level, e.g. level 12 takes off entry [9] plus 40.
                baseDamage = Mathf.Ceil(baseDamage - PowerBossSettings.PoweredBossDampening[9] - 20f * (l - 10));
            }
            else
            {
                baseDamage = Mathf.Ceil(baseDamage - PowerBossSettings.PoweredBossDampening[l - 1]);
            }
        }
        else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON) 
        {
            // Also indexed 1-based by the current level, so level 0 would be out of range.
            baseDamage = Mathf.Ceil(baseDamage - DailyDungeonSettings.DailyDungeonPowerDampening[LevelManager.Instance.CurrentLevel - 1]);   
        }

        // Floor of 5 so dampening can never drop a hit to zero or below.
        if (baseDamage < 5f)
            baseDamage = 5;

        return baseDamage;
	}

    public void OnCollision()
    {
        //Check the collided game object. We are going to deal damage towards it.
        GameObject CollidedWith = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH).Value;
        if (CollidedWith == null)
        {
            return;
        }

        // Non-player damage uses the flat Damage value as set; only player hits are recomputed
        // below.
        float damageDealt = Damage;
		
		// If the player is attacking, apply damage mod
		if(isPlayer){
			// Get the damage after dampening
			damageDealt = CalculateDampenedPower(DarkletTeamManager.Instance.GetTotalDamage(element));
			
			// If the player is not breaking the item, potentially critical
			if(!isPlayerBreak){

				// Random.value lies in [0,1], so a crit chance of 0.25 doubles roughly one hit in
				// four.
				float criticalRandom = Random.value;
				// Check for criticals
				if(criticalRandom < EquipmentSettings.CritChance[EquipmentManager.Instance.CritLevel[(int)element]]){
					damageDealt *= 2;
				}			
			}else{
				// Deal extra damage when breaking items
                switch (element)
                {
                    // Breaking multipliers apply after dampening, so the 5 floor can still be
                    // multiplied, e.g. Earth turns 5 into 300.
                    case ComponentSettings.EnumElements.Dark:
                        damageDealt = 2 * damageDealt;
                        break;
                    case ComponentSettings.EnumElements.Earth:
                        damageDealt = 60 * damageDealt;
                        break;
                    case ComponentSettings.EnumElements.Lightning:
                        damageDealt = 10 * damageDealt;
                        break;
                    // Fire gets no break bonus; any element not listed here also stays at 1x.
                    case ComponentSettings.EnumElements.Fire:
                        break;
                    case ComponentSettings.EnumElements.Mud:
                        damageDealt = 4 * damageDealt;
                        break;
                    case ComponentSettings.EnumElements.Magma:
                        damageDealt = 4 * damageDealt;
                        break;
                    case ComponentSettings.EnumElements.Water:
                        damageDealt = 20 * damageDealt;
                        break;
                    case ComponentSettings.EnumElements.Wind:
                        damageDealt = 8 * damageDealt;
                        break;
                }
			}
			// Truncates to two decimals, e.g. 12.3456 becomes 12.34, before any per-second
			// scaling.
			damageDealt = Mathf.Floor(damageDealt * 100) / 100f;
		}	
		
		// If the damage is "per second", increase damage based on delta time
		if(isDamagePerSecond)
			damageDealt *= Time.deltaTime;
		
		// Check if CollidedWith object has been destroyed
		if (CollidedWith == null && Debug.isDebugBuild) {
		
			// Unreachable after the null return above, as CollidedWith is not reassigned in
			// between.
			Debug.LogError("ComponentDealDamage Error: Collided with nothing!");
		}
		
		//send the damage to the collided game object.
        GameObjectManager.Instance.SetAttribute<float>(CollidedWith, AttributeKeys.DAMAGE_RECEIVED, damageDealt);
		
		// Attach the source of the damage as well (who deals it)
		GameObjectType sourceOfDamage = GetAttribute<GameObjectType>(AttributeKeys.OBJECT_TYPE).Value;
		
		// The damage amount and source are set before the message is published so handlers on the
		// target can read both.
		GameObjectManager.Instance.SetAttribute<GameObjectType>(CollidedWith, AttributeKeys.DAMAGE_SOURCE, sourceOfDamage);
		
		//publish the message which we should publish once dealing the damage.
        GameObjectManager.Instance.Publish(CollidedWith, MessageOnDealDamage);

    }
}
