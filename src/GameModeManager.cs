/*
 * Owns the current GameModeBase and forwards lifecycle and update calls to it. Assigning GameMode
 * deinitialises the old mode before initialising the new one. After CleanUp the mode is null until
 * Init or the GameMode setter installs one, so one of those must run before DoUpdate,
 * DoFixedUpdate or DeInit.
 */
using UnityEngine;

public sealed class GameModeManager
{
    private static readonly GameModeManager instance = new GameModeManager();

	private GameModeManager() 
	{ 
		Awake();
	}

    public static GameModeManager Instance
    {
        get
        {
            return instance;
        }
    }

	private GameModeBase m_gameMode;
	public GameModeBase GameMode
	{
		get{ return m_gameMode; }
		set
		{
			// Assigning null installs a fresh GameModeBase without calling Init.
			if(m_gameMode != null)
			{
				m_gameMode.Deinit();
			}
			if(value != null)
			{
				m_gameMode = value;
				m_gameMode.Init();
			}
			else
			{
				Awake();
			}
		}
	}

	public void CleanUp() {
		m_gameMode.CleanUp();
		m_gameMode=null;
    }

	private void Awake() {
		m_gameMode = new GameModeBase();
	}
	
	public void Init()
	{
		// After CleanUp this only installs a fresh GameModeBase and does not call its Init.
		if(m_gameMode == null)
		{
			Awake();
		}
		else
		{
			m_gameMode.Init();
		}
	}


	public void DeInit()
	{
		m_gameMode.Deinit();
	}

	public void DoUpdate(float deltaTime)
	{
		m_gameMode.Update(deltaTime);
	}
	public void DoFixedUpdate(float deltaTime)
	{
		m_gameMode.FixedUpdate(deltaTime);
	}

}
