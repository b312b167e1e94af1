/*
 * While IsActive is true, spawns a `type` object every interval seconds, starting when
 * messageToEnable arrives and ending when messageToDisable arrives. Each position is a random
 * point in either a circle or a centred rectangle around this object, shifted by offset. Spawns
 * are queued through UpdateManager.AddCreationJob, which calls DoCreate.
 */
using UnityEngine;

public class ComponentRandomSpawnInRegion : ComponentBase {
	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	public GameObjectType type;
	public float radius = 0.5f;
	public bool isRadius = true; // region is circle if true, else it's rectangle
	/// <summary>
	/// When false, both the start and stop messages are ignored and DoUpdate does nothing, so a
	/// running spawn freezes rather than being reset.
	/// </summary>
	public bool IsActive;
	public Vector2 spawnArea;
	public Vector3 offset;
	public float interval = 0.1f;
		
	private float m_timeOut = 0.0f;
	private float m_timer = 0.0f;
	private bool m_bEnabled;
	
	// Use this for initialization
	public override void Init () {
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageToEnable, OnMessage);
		CompMessenger.Listen(messageToDisable, OnStop);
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
		CompMessenger.Remove(messageToEnable, OnMessage);
		CompMessenger.Remove(messageToDisable, OnStop);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	public void OnMessage()
	{
		if (!IsActive)
		{
			return;
		}
		m_timeOut = 0f;
		m_timer = 0f;
		m_bEnabled = true;
	}
	
	public void OnStop()
	{
		if (!IsActive)
		{
			return;
		}
		m_timeOut = 0f;
		m_timer = 0f;
		m_bEnabled = false;
	}
	
	public override void DoUpdate (float deltaTime)
	{
		if (!m_bEnabled || !IsActive)
		{
			return;
		}
		
		m_timer += deltaTime;
		m_timeOut += deltaTime;
		
		// The timer is set to zero, so leftover time is dropped and at most one spawn is queued
		// per update.
		if (m_timer >= interval)
		{
			UpdateManager.Instance.AddCreationJob(this);
			m_timer = 0f;
		}
	}
	
	public override void DoCreate ()
	{
		Vector3 pos;
		if (isRadius)
		{
			// This local shadows the offset field, which is why the field is written as
			// this.offset on the next line.
			Vector2 offset = Random.insideUnitCircle * radius;
			pos = transform.position + this.offset + new Vector3(offset.x, offset.y);
		}
		else
		{
			// Random.value lies in 0..1, so the result is centred on the object: spawnArea (4,2)
			// gives x in -2..2 and y in -1..1.
			pos = transform.position + offset + 
					new Vector3(Random.value * spawnArea.x - spawnArea.x/2,
								Random.value * spawnArea.y - spawnArea.y/2);
		}
		
		// create the explosion
		CreateExplosion(pos);
	}
	
	public void CreateExplosion(Vector3 pos)
	{
		// With GameObjectType.NULL nothing is created; otherwise the object is moved, told
		// POSITION_UPDATED, and given this object's rotation.
		if (type != GameObjectType.NULL)
		{
			GameObject objectToCreate = GameObjectManager.Instance.CreateGameObject(type, false);
			Transform trans = objectToCreate.transform;
			Transform thisTransform = transform;
			Utility.SetPosition(trans, pos);
			GameObjectManager.Instance.Publish(objectToCreate, ComponentMessages.POSITION_UPDATED);
			
			trans.rotation = thisTransform.rotation;
		}
	}
}
