/*
 * Once messageTrigger arrives, this component spawns a `type` object at a random point near this
 * object every interval seconds. When duration has passed it publishes messageOnEnd. Spawning is
 * queued with UpdateManager.AddCreationJob, which later calls DoCreate, so the object is created
 * outside the timer update.
 */
using UnityEngine;

public class ComponentRandomExplosion : ComponentBase {
	public ComponentMessages messageTrigger;
	public ComponentMessages messageOnExplode;
	public ComponentMessages messageOnEnd;
	public GameObjectType type;
	
	public Vector2 spawnOffset = new Vector2(0f,0f);
	public float radius = 0.5f;
	public float duration = 0.5f;
	public float interval = 0.1f;
	
	private float m_timeOut = 0.0f;
	private float m_timer = 0.0f;
	private bool m_bEnabled;
	
	// Use this for initialization
	public override void Init () {
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	public void OnEnable()
	{
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(messageTrigger, OnMessage);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	public void OnMessage()
	{
		// A repeated trigger resets both timers, which starts a fresh burst of full length.
		m_timeOut = 0f;
		m_timer = 0f;
		m_bEnabled = true;
	}
	
	public override void DoUpdate (float deltaTime)
	{
		if (!m_bEnabled)
		{
			return;
		}
		
		m_timer += deltaTime;
		m_timeOut += deltaTime;
		// The timer is set to zero rather than reduced by interval, so leftover time is dropped
		// and at most one spawn is queued per update.
		if (m_timer >= interval)
		{
			UpdateManager.Instance.AddCreationJob(this);
			m_timer = 0f;
		}
		
		// The interval check runs before this one, so the update that ends the burst can still
		// queue one last spawn.
		if (m_timeOut >= duration)
		{
			m_bEnabled = false;
			CompMessenger.Publish(messageOnEnd);
		}
	}
	
	public override void DoCreate ()
	{
		// A random point inside a circle of the given radius, centred on spawnOffset; the new
		// object keeps this object's z.
		Vector2 offset = Random.insideUnitCircle * radius + spawnOffset;
		Vector3 pos = transform.position + new Vector3(offset.x, offset.y, 0f);
		CompMessenger.Publish(messageOnExplode);
		// create the explosion
		CreateExplosion(pos);
	}
	
	public void CreateExplosion(Vector3 pos)
	{
		// With GameObjectType.NULL nothing is created, but messageOnExplode has already been
		// published in DoCreate.
		if (type != GameObjectType.NULL)
		{
			GameObject objectToCreate = GameObjectManager.Instance.CreateGameObject(type, false);
			Transform trans = objectToCreate.transform;
			Transform thisTransform = transform;
			Utility.SetPosition(trans, pos);
			// The new object is told about its position after it is moved; its rotation is then
			// copied from this object.
			GameObjectManager.Instance.Publish(objectToCreate, ComponentMessages.POSITION_UPDATED);
			
			trans.rotation = thisTransform.rotation;
		}
	}
}
