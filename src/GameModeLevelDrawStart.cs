using UnityEngine;

/// <summary>
/// The game mode of a level being played: each frame it runs the updating components, the enemy
/// spawners, the flock and the drawing; a drag on the game draws a shape, and letting go morphs
/// the flock into it. It keeps the level's score, gold and cleared chargers, and ends the level:
/// won when the game state says so or a boss is removed, lost when the flock dies. A pause stops
/// the level and the camera's scrolling until the game resumes. Once the level has loaded, its
/// dialogue is loaded, and a tutorial level gets its TutorialHelper, updated every frame.
/// </summary>
public class GameModeLevelDrawStart : GameModeBase
{
    private bool m_isLevelDrawn;
    private bool m_isOver;
    private bool m_isPaused;
    private TutorialHelper m_tutorial;
    private ulong m_score;
    private int m_multiplier = 1;
    private int m_gold;
    private int m_chargersCleared;

    public GameModeLevelDrawStart() : base("LevelDrawStart")
    {
    }

    public override void Init()
    {
        base.Init();

        new MessageGameGUI(GameGUIEvents.GAME_START);

        Messenger.Listen(typeof(MessageGameDragStart), OnDragStart);
        Messenger.Listen(typeof(MessageGameDragStop), OnDragStop);
        Messenger.Listen(typeof(MessageGameScore), OnScore);
        Messenger.Listen(typeof(MessageGameGold), OnGold);
        Messenger.Listen(typeof(MessageChargerFullClear), OnChargerCleared);
        Messenger.Listen(typeof(MessageGameState), OnGameState);
        Messenger.Listen(typeof(MessageObjectMessageReceived), OnObjectMessage);
        Messenger.Listen(typeof(MessageFlockDead), OnFlockDead);
        Messenger.Listen(typeof(MessageGameGUI), OnGameGUI);
        Messenger.Listen(typeof(MessageDarkPowerUpdate), OnDarkPower);
    }

    public override void Deinit()
    {
        base.Deinit();

        Messenger.Remove(typeof(MessageGameDragStart), OnDragStart);
        Messenger.Remove(typeof(MessageGameDragStop), OnDragStop);
        Messenger.Remove(typeof(MessageGameScore), OnScore);
        Messenger.Remove(typeof(MessageGameGold), OnGold);
        Messenger.Remove(typeof(MessageChargerFullClear), OnChargerCleared);
        Messenger.Remove(typeof(MessageGameState), OnGameState);
        Messenger.Remove(typeof(MessageObjectMessageReceived), OnObjectMessage);
        Messenger.Remove(typeof(MessageFlockDead), OnFlockDead);
        Messenger.Remove(typeof(MessageGameGUI), OnGameGUI);
        Messenger.Remove(typeof(MessageDarkPowerUpdate), OnDarkPower);
    }

    /// <summary>
    /// A score's multiplier adds to the level's, and its points count that many times.
    /// </summary>
    private void OnScore(Message m)
    {
        MessageGameScore score = (MessageGameScore)m;
        m_multiplier += score.ScoreMultiplier;
        m_score += (ulong)(score.ScorePoints * m_multiplier);
        new MessageScoreUpdate(m_multiplier, m_score);
    }

    private void OnGold(Message m)
    {
        m_gold += ((MessageGameGold)m).Value;
    }

    private void OnChargerCleared(Message m)
    {
        m_chargersCleared++;
    }

    private void OnGameState(Message m)
    {
        GameState state = ((MessageGameState)m).State;
        if (state != GameState.PLAY)
        {
            End(state == GameState.WIN);
        }
    }

    /// <summary>
    /// A boss (object types 701 to 743, but for the crystals) removed from the game wins the level.
    /// </summary>
    private void OnObjectMessage(Message m)
    {
        MessageObjectMessageReceived message = (MessageObjectMessageReceived)m;
        int type = (int)message.ObjectType;
        if (message.ComponentMessage == ComponentMessages.REMOVE_SELF && type >= 701 && type <= 743
            && !message.ObjectType.ToString().Contains("AGENT_ENEMY_CRYSTAL"))
        {
            End(true);
        }
    }

    /// <summary>
    /// The game paused or resumed: the level stops or goes on, and the camera, whose pause message
    /// toggles its scrolling, is told once for each change.
    /// </summary>
    private void OnGameGUI(Message m)
    {
        GameGUIEvents e = ((MessageGameGUI)m).GameEvent;
        if ((e == GameGUIEvents.GAME_PAUSE && !m_isPaused) || (e == GameGUIEvents.GAME_UNPAUSE && m_isPaused))
        {
            m_isPaused = !m_isPaused;
            new MessagePauseGame();
            if (m_tutorial != null)
            {
                m_tutorial.SetPause(m_isPaused);
            }
        }
    }

    /// <summary>The tutorial's darkness break step waits for the power to fill.</summary>
    private void OnDarkPower(Message m)
    {
        if (m_tutorial != null)
        {
            m_tutorial.SetPower(((MessageDarkPowerUpdate)m).DarkPower);
        }
    }

    private void OnFlockDead(Message m)
    {
        End(false);
    }

    /// <summary>
    /// Ends the level once: a win hands the final tally on before the victory.
    /// </summary>
    private void End(bool isWon)
    {
        if (m_isOver)
        {
            return;
        }
        m_isOver = true;
        CleanUpTutorial();
        if (isWon)
        {
            GameObject flock = FlockManager.Instance.GetFlock();
            int dotsAlive = flock != null ? flock.GetComponent<ComponentFlockController>().NumOfActiveAgents : 0;
            new MessageGameCompleteScore(dotsAlive, m_chargersCleared, m_score, m_gold);
        }
        new MessageGameGUI(isWon ? GameGUIEvents.GAME_VICTORY : GameGUIEvents.GAME_DEFEAT);
    }

    /// <summary>
    /// Called once the level has loaded: the drawing line is made, ready for the first stroke, the
    /// level's dialogue is loaded, and a tutorial level's helper starts.
    /// </summary>
    public void InitLevelDraw()
    {
        DrawingManager.Instance.Init();
        DialogueManager.Instance.LoadDialogue();
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
        {
            m_tutorial = new TutorialHelper();
        }
        m_isLevelDrawn = true;
    }

    private void CleanUpTutorial()
    {
        if (m_tutorial != null)
        {
            m_tutorial.CleanUp();
            m_tutorial = null;
        }
    }

    private void OnDragStart(Message m)
    {
        MessageGameDragStart drag = (MessageGameDragStart)m;
        // A tutorial level takes no stroke until its helper says drawing is ready.
        if (DrawingManager.Instance.isSampling || (m_tutorial != null && !m_tutorial.IsDrawReady))
        {
            return;
        }
        DrawingManager.Instance.ClearPoints();
        DrawingManager.Instance.TouchID = drag.ID;
        DrawingManager.Instance.StartSampling();
    }

    private void OnDragStop(Message m)
    {
        MessageGameDragStop drag = (MessageGameDragStop)m;
        if (!DrawingManager.Instance.isSampling || drag.ID != DrawingManager.Instance.TouchID)
        {
            return;
        }
        DrawingManager.Instance.StopSampling();
        if (DrawingManager.Instance.Points.Count > 2)
        {
            FlockManager.Instance.MorphToFlock(DrawingManager.Instance.Points);
        }
        DrawingManager.Instance.ClearPoints();
    }

    /// <summary>
    /// Nothing of the level runs until it has loaded and InitLevelDraw has been called, nor while
    /// the game is paused.
    /// </summary>
    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        // The tutorial's own steps go on while the game is paused for its dialogue.
        if (m_tutorial != null)
        {
            m_tutorial.Update();
        }
        if (!m_isLevelDrawn || m_isPaused)
        {
            return;
        }

        UpdateManager.Instance.DoUpdate(deltaTime);
        EnemyManager.Instance.DoUpdate(deltaTime);
        FlockEngine.Instance.Update(deltaTime);
        // The stroke is sampled while its finger is on the screen; the drag's stop reaches this
        // mode a frame after the finger lifts.
        if (InputManager.Instance.GetDragTouch(DrawingManager.Instance.TouchID) != null)
        {
            DrawingManager.Instance.DoUpdate();
        }
        if (DrawingManager.Instance.isSampling)
        {
            DrawingManager.Instance.Draw();
        }
    }

    public override void CleanUp()
    {
        base.CleanUp();

        CleanUpTutorial();
        DrawingManager.Instance.CleanUp();
        EnemyManager.Instance.CleanUp();
        UpdateManager.Instance.CleanUp();
    }
}
