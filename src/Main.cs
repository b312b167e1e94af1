/*
 * Drives the game from one scene object. On start it begins pool creation and either level or
 * boss-rush loading as coroutines, then picks the game mode. Each frame it forwards a scaled time
 * step to the managers. Enabling and disabling call the game mode manager's Init and DeInit, and
 * destruction releases every manager's resources.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    private float m_deltaTime;

    void OnEnable()
    {
        GameModeManager.Instance.Init();
    }



    void OnDisable()
    {
        GameModeManager.Instance.DeInit();
    }

    void OnDestroy()
    {
        CleanUp();
    }

    void CleanUp()
    {
        CameraManager.Instance.CleanUp();

        DialogueManager.Instance.CleanUp();

        GameModeManager.Instance.CleanUp();

        GameObjectManager.Instance.CleanUp();

        Messenger.CleanUp();

        FlockManager.Instance.CleanUp();

    }
    // Use this for initialization
    void Start()
    {
        //Pool initialization has been moved to a co-routine so that the game initialization can be spread across mutiple frames,
        //instead of being tied to one. 
        StartCoroutine(GameObjectManager.Instance.InitPools());

        // The boss-rush path is taken only outside edit mode, so in edit mode a boss-rush start
        // still loads a normal level.
        if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && LevelManager.Instance.Mode == EditMode.NONE)
        {

            ConsumablesManager.Instance.NotifyPreRushLoad();

            StartCoroutine(BossRushManager.Instance.Init());
        }
        else
        {
            StartCoroutine(LevelManager.Instance.Load());
        }


        DialogueManager.Instance.Init();

        // Any edit mode other than NONE gets the editor game mode instead of normal play.
        if (LevelManager.Instance.Mode == EditMode.NONE)
        {
            GameModeManager.Instance.GameMode = new GameModeLevelDrawStart();
        }
        else
        {
            GameModeManager.Instance.GameMode = new GameModeEditor();
        }

        
    }

    // Update is called once per frame
    void Update()
    {
        // Example: a 0.016 s frame with TimeScaleFactor 0.5 gives 0.008 s to each manager below.
        m_deltaTime = Time.deltaTime * UpdateManager.Instance.TimeScaleFactor;
        GameModeManager.Instance.DoUpdate(m_deltaTime);


        CameraManager.Instance.DoUpdate(m_deltaTime);

        Messenger.Update(m_deltaTime);

    }

    void FixedUpdate()
    {

        // Physics steps use the same factor, so fixed updates stay in step with the scaled frame
        // time.
        CameraManager.Instance.DoFixedUpdate(Time.fixedDeltaTime * UpdateManager.Instance.TimeScaleFactor);

        GameModeManager.Instance.DoFixedUpdate(Time.fixedDeltaTime * UpdateManager.Instance.TimeScaleFactor);
    }
}
