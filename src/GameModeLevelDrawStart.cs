using UnityEngine;

/// <summary>
/// The game mode of a level being played: each frame it runs the updating components, the enemy
/// spawners, the flock and the drawing; a drag on the game draws a shape, and letting go morphs
/// the flock into it.
/// </summary>
public class GameModeLevelDrawStart : GameModeBase
{
    private bool m_isLevelDrawn;

    public GameModeLevelDrawStart() : base("LevelDrawStart")
    {
    }

    public override void Init()
    {
        base.Init();

        new MessageGameGUI(GameGUIEvents.GAME_START);

        Messenger.Listen(typeof(MessageGameDragStart), OnDragStart);
        Messenger.Listen(typeof(MessageGameDragStop), OnDragStop);
    }

    public override void Deinit()
    {
        base.Deinit();

        Messenger.Remove(typeof(MessageGameDragStart), OnDragStart);
        Messenger.Remove(typeof(MessageGameDragStop), OnDragStop);
    }

    /// <summary>
    /// Called once the level has loaded: the drawing line is made, ready for the first stroke.
    /// </summary>
    public void InitLevelDraw()
    {
        DrawingManager.Instance.Init();
        m_isLevelDrawn = true;
    }

    private void OnDragStart(Message m)
    {
        MessageGameDragStart drag = (MessageGameDragStart)m;
        if (DrawingManager.Instance.isSampling)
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
    /// Nothing of the level runs until it has loaded and InitLevelDraw has been called.
    /// </summary>
    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (!m_isLevelDrawn)
        {
            return;
        }

        UpdateManager.Instance.DoUpdate(deltaTime);
        EnemyManager.Instance.DoUpdate(deltaTime);
        FlockEngine.Instance.Update(deltaTime);
        DrawingManager.Instance.DoUpdate();
        if (DrawingManager.Instance.isSampling)
        {
            DrawingManager.Instance.Draw();
        }
    }

    public override void CleanUp()
    {
        base.CleanUp();

        DrawingManager.Instance.CleanUp();
        EnemyManager.Instance.CleanUp();
        UpdateManager.Instance.CleanUp();
    }
}
