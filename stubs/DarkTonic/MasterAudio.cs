// Stand-in for the Master Audio plugin (DarkTonic.MasterAudio), which some scenes import; the game
// plays its sounds through its own AudioManager.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
    }
}
