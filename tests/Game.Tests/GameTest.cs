using System;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A test of the running game: the engine and the messages end with it.</summary>
    public abstract class GameTest : IDisposable
    {
        public virtual void Dispose()
        {
            Engine.Reset();
            Messenger.CleanUp();
        }
    }
}
