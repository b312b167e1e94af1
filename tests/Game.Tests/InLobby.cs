namespace Game.Tests
{
    /// <summary>A test that begins in the lobby of a saved player whose tutorial is done.</summary>
    public abstract class InLobby : GameTest
    {
        protected InLobby()
        {
            GameRun.NewFolder(("DarkDotPlayer_TutorialCompleted", "1"));
            GameRun.StartInto<SceneLobby>();
        }
    }
}
