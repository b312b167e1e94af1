/*
 * Tests that GameModeManager switches modes in order, ending the old mode before starting the new
 * one, and that it forwards each frame's delta to the current mode. It also checks the int and
 * float key store on GameModeBase. RecordingMode logs each call it receives so that the order can
 * be asserted.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>GameModeManager hands the frame to the mode that Main sets (level, editor, boss rush).</summary>
    public class GameModeTests
    {
        private class RecordingMode : GameModeBase
        {
            public readonly List<string> Calls = new List<string>();

            public RecordingMode(string name) : base(name) { }
            public override void Init() { Calls.Add("Init"); }
            public override void Deinit() { Calls.Add("Deinit"); }
            public override void Update(float deltaTime) { Calls.Add("Update " + deltaTime); }
        }

        [Fact]
        public void SettingAModeEndsTheOldOneAndStartsTheNew()
        {
            var first = new RecordingMode("first");
            var second = new RecordingMode("second");
            // The mode is set to null first so that a mode left by another test is ended before
            // first is recorded.
            GameModeManager.Instance.GameMode = null;
            GameModeManager.Instance.GameMode = first;
            GameModeManager.Instance.GameMode = second;

            // Installing second called Deinit on first after the Init it got when it was
            // installed.
            Assert.Equal(new[] { "Init", "Deinit" }, first.Calls);
            GameModeManager.Instance.DoUpdate(0.5f);
            Assert.Equal(new[] { "Init", "Update 0.5" }, second.Calls);
            Assert.Same(second, GameModeManager.Instance.GameMode);

            GameModeManager.Instance.GameMode = null;
            // A null mode is replaced by a default mode named "base", so GameMode is never null
            // afterwards.
            Assert.Equal("base", GameModeManager.Instance.GameMode.Name);
            Assert.Equal(new[] { "Init", "Update 0.5", "Deinit" }, second.Calls);
        }

        [Fact]
        public void ModeDataReadsBackAndMissingOrBadValuesReadAsZero()
        {
            var mode = new GameModeBase("data");
            mode.setInt("level", 7);
            // A second setInt on the same key overwrites the first value, so reading "level" gives
            // 9.
            mode.setInt("level", 9);
            mode.setFloat("speed", 1.5f);

            Assert.Equal(9, mode.getInt("level"));
            Assert.Equal(1.5f, mode.getFloat("speed"));
            Assert.Equal(0, mode.getInt("missing"));
            // Reading a key that was stored as a float through getInt returns 0, the same as a
            // missing key.
            Assert.Equal(0, mode.getInt("speed"));
        }
    }
}
