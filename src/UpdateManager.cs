/*
 * Singleton that ticks registered components, grouped by ComponentFamily and keyed by component
 * ID, and runs deferred create and destroy jobs. Components join through RegisterUpdater and leave
 * through UnregisterUpdater; creations and destructions queue in two fixed 64-slot lists that each
 * update drains after ticking, creation before destruction. DoUpdate(deltaTime) ticks every family
 * and, while frozen, skips objects tagged Enemy or Boss; DoUpdate(deltaTime, family) ticks one
 * family, or with INVALID only drains the queues. SetSlowMo only sets TimeScaleFactor, which this
 * class stores but does not use itself.
 */
using UnityEngine;
using System.Collections.Generic;


public sealed class UpdateManager
{
	static UpdateManager m_instance = new UpdateManager();
	
	/// <summary>
	/// One ID-to-component map per family except INVALID, built in Awake.
	/// </summary>
	Dictionary<ComponentFamily, Dictionary<int, ComponentBase>> m_updaterRegistry = new Dictionary<ComponentFamily, Dictionary<int, ComponentBase>>();
	
	/// <summary>
	/// Job queues: each index is the last filled slot, -1 when empty.
	/// </summary>
	ComponentBase[] m_creationJobList;
	ComponentBase[] m_destructionJobList;
	int m_creationJobIndex;
	int m_destructionJobIndex;
	
	/// <summary>
	/// Reset to 0 by Awake and CleanUp; nothing else here changes it.
	/// </summary>
	public int m_nextID;
	
	float m_timeScaleFactor = 1.0f;
	bool m_isFrozen;
	
	UpdateManager() { Awake(); }
	
	public static UpdateManager Instance
	{
		get { return m_instance; }
	}
	
	public float TimeScaleFactor
	{
		get { return m_timeScaleFactor; }
	}
	
	public bool IsFrozen
	{
		set { m_isFrozen = value; }
	}
	
	/// <summary>
	/// CleanUp calls this too: it drops every registration and replaces both queues, so pending
	/// jobs are discarded without running.
	/// </summary>
	void Awake()
	{
		m_nextID = 0;
		m_updaterRegistry.Clear();
		
		// Starts at 1 so the value 0 (INVALID) gets no registry.
		int count = ComponentFamily.GetValues(typeof(ComponentFamily)).Length;
		for (int i=1; i<count; ++i)
		{
			Dictionary<int, ComponentBase> ComponentDictionary = new Dictionary<int, ComponentBase>();
			m_updaterRegistry.Add((ComponentFamily)i, ComponentDictionary);
		}
		
		m_creationJobList = new ComponentBase[64];
		m_destructionJobList = new ComponentBase[64];
		m_creationJobIndex = -1;
		m_destructionJobIndex = -1;
		
		m_isFrozen = false;
	}
	
	public void CleanUp()
	{
		Awake();
	}
	
	public void DoUpdate(float deltaTime, ComponentFamily family)
	{
		// INVALID does not update anything; it only flushes the creation then destruction
		// queues.
		if (family == ComponentFamily.INVALID)
		{
			// Create new components in UpdateManager
			if(m_creationJobIndex >= 0)
			{
				for(int i = 0; i <= m_creationJobIndex; ++i)
				{
					m_creationJobList[i].DoCreate();
					m_creationJobList[i] = null;
				}
				m_creationJobIndex = -1;
			}
			
			// Destroy components in UpdateManager
			if(m_destructionJobIndex >= 0)
			{
				for(int i = 0; i <= m_destructionJobIndex; ++i)
				{
					m_destructionJobList[i].DoDestroy();
					m_destructionJobList[i] = null;
				}
				m_destructionJobIndex = -1;
			}				
			return;
		}
		Dictionary<int, ComponentBase> ComponentDictionary = m_updaterRegistry[family];
		// Iterates a copy of the keys so components may register or unregister while ticking;
		// ContainsKey skips one removed earlier in the pass, and one added during the pass waits
		// for the next call.
		List<int> keyList = new List<int>(ComponentDictionary.Keys);
		foreach(var i in keyList)
		{
			
			if(ComponentDictionary.ContainsKey(i))
				ComponentDictionary[i].DoUpdate(deltaTime);
		}
	}
	
	public void DoUpdate(float deltaTime)
	{
		List<ComponentFamily> keyList = new List<ComponentFamily>(m_updaterRegistry.Keys);
		foreach(var family in keyList)
		{
			Dictionary<int, ComponentBase> ComponentDictionary = m_updaterRegistry[family];
			List<int> keyList2 = new List<int>(ComponentDictionary.Keys);
			foreach(var i in keyList2)
			{
				if(ComponentDictionary.ContainsKey(i))
				{
					ComponentBase currComponent = ComponentDictionary[i];
					// While frozen, only objects tagged Enemy or Boss are skipped; everything else
					// still ticks.
					if (m_isFrozen && 
							((currComponent.gameObject.tag == "Enemy") || (currComponent.gameObject.tag == "Boss")))
					  continue;					
					currComponent.DoUpdate(deltaTime);				
				}	
			}
		}
		
		// Create new components in UpdateManager
		if(m_creationJobIndex >= 0)
		{
			// The bound is re-read on each pass, so a job queued by a DoCreate call during this
			// drain also runs before the index resets.
			for(int i = 0; i <= m_creationJobIndex; ++i)
			{
				m_creationJobList[i].DoCreate();
				m_creationJobList[i] = null;
			}
			m_creationJobIndex = -1;
		}
		
		// Destroy components in UpdateManager
		if(m_destructionJobIndex >= 0)
		{
			for(int i = 0; i <= m_destructionJobIndex; ++i)
			{
				m_destructionJobList[i].DoDestroy();
				m_destructionJobList[i] = null;
			}
			m_destructionJobIndex = -1;
		}			
	}
	
	public void AddCreationJob(ComponentBase creator)
	{
		// Accepts 64 jobs (indices 0 to 63) between drains; any more are dropped without notice.
		if(m_creationJobIndex < 63)
			m_creationJobList[++m_creationJobIndex] = creator;
	}
	
	public void AddDestructionJob(ComponentBase destructor)
	{
		if(m_destructionJobIndex < 63)
			m_destructionJobList[++m_destructionJobIndex] = destructor;
	}
	
	/// <summary>
	/// The first component registered under an ID is kept; a later one with the same ID is ignored.
	/// </summary>
	public void RegisterUpdater(ComponentFamily family, ComponentBase comp)
	{
		if (family == ComponentFamily.INVALID)
		{
			if (Debug.isDebugBuild)
				Debug.LogError("Attempting to register updater with component from invalid family!");
			return;
		}
		Dictionary<int, ComponentBase> ComponentDictionary;
		if (m_updaterRegistry.TryGetValue(family, out ComponentDictionary))
		{
			if(ComponentDictionary.ContainsKey(comp.ID))
				return;
			ComponentDictionary.Add(comp.ID, comp);
		}
	}
	
	/// <summary>
	/// Removing an ID that is not registered changes nothing.
	/// </summary>
	public void UnregisterUpdater(ComponentFamily family, ComponentBase comp)
	{
		Dictionary<int, ComponentBase> ComponentDictionary;
		if (m_updaterRegistry.TryGetValue(family, out ComponentDictionary))
		{
			ComponentDictionary.Remove(comp.ID);
		}
	}
	
	/// <summary>
	/// Slow motion is a fixed factor of 0.1; otherwise the factor is 1.
	/// </summary>
	public void SetSlowMo(bool isSlow)
	{
		if (isSlow)
			m_timeScaleFactor = 0.1f;
		else
			m_timeScaleFactor = 1;
	}
}
