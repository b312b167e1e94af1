/*
 * Checks three things from the lobby: that a confirm box's button reaches its listener through the
 * Messenger, that GoToScene steps through its states in order, and that text ids resolve from the
 * shipped data in English and in Simplified Chinese.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The screens' widgets, the scene manager and the shown text.</summary>
    public class GuiTests : InLobby
    {
        [Fact]
        public void ATappedConfirmBoxButtonReachesTheScenesHandlerAndAnswersItsListener()
        {
            var answers = new List<string>();
            // The listener records the id carried by each confirm message. The box's button name
            // is formed from that id.
            Messenger.Listen(typeof(MessageConfirmBoxConfirm), m => answers.Add(((MessageConfirmBoxConfirm)m).ID));
            // Creating the box is enough to register it with SceneManager. The object itself is
            // not kept.
            new ConfirmationBox("Quit the game?", true, "Quit");
            Assert.True(SceneManager.Instance.HasConfirmBoxes);

            Assert.True(TouchScreen.Tap("GUI-Button-Confirm-Quit"));
            Engine.Frame();

            Assert.Contains("Quit", answers);
            Assert.False(SceneManager.Instance.HasConfirmBoxes);
            Assert.Null(TouchScreen.FindActive("GUI-Button-Confirm-Quit"));
        }

        [Fact]
        public void GoToSceneExitsUnloadsAndLoadsTheNamedScene()
        {
            SceneLobby before = UnityEngine.Object.FindObjectOfType<SceneLobby>();
            SceneManager.Instance.GoToScene("SceneLobby", true);
            var states = new List<SceneManager.SCENESTATE>();
            for (int frame = 0; frame < 60; frame++)
            {
                Engine.Frame();
                // A state is recorded only when it differs from the last one, so the list holds
                // the order of the transitions rather than how many frames each lasted.
                if (states.Count == 0 || states[states.Count - 1] != SceneManager.Instance.m_currentState)
                    states.Add(SceneManager.Instance.m_currentState);
            }

            Assert.Equal(new[] { SceneManager.SCENESTATE.SCENE_EXITING, SceneManager.SCENESTATE.SCENE_UNLOADED,
                SceneManager.SCENESTATE.SCENE_LOADING, SceneManager.SCENESTATE.SCENE_IDLE, SceneManager.SCENESTATE.SCENE_PLAYING }, states);
            // == is used rather than Assert.Null because Unity's overloaded equality makes a
            // destroyed object compare equal to null, while the C# reference itself stays
            // non-null.
            Assert.True(before == null);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SceneLobby>());
            Assert.Equal("SceneLobby", SceneManager.Instance.SceneName);
        }

        [Fact]
        public void ATextIdReadsFromTheShippedDataInBothLanguages()
        {
            Assert.Equal("Dark Darklet 1", ResourcesManager.Instance.GetString(1001));

            // Switching the language changes both ResourcesManager's strings and SceneText's
            // localized fields.
            SceneText.SetLocalization(Localizations.Chinese_Simplified, true);

            Assert.Equal("暗小黑点 1", ResourcesManager.Instance.GetString(1001));
            Assert.Equal("设置", SceneText.Localized.MenuHUD_Settings);
        }
    }
}
