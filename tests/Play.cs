// Test helper: a game on its own temporary data folder, started at Bootstrap.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class Play
    {
        public readonly string Data;
        public Host.Game Game;

        public Play(string data = null)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Game = new Host.Game(Data, 1);
            Game.Load("Bootstrap");
            Game.Wait(1);
        }

        /// <summary>A new start on the same data folder.</summary>
        public Play Restart() { return new Play(Data); }

        public string Screen { get { return Game.Screen(); } }
        public void NoErrors() { Assert.Empty(Engine.Errors.Select(e => e.ToString())); }
        public static T Get<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }
    }
}

namespace Game.Tests
{
    public static class PlayExtensions
    {
        /// <summary>From the menu into the world scene.</summary>
        public static Play ToWorld(this Play play)
        {
            play.Game.Call("MainMenuManager.Play");
            play.Game.Wait(1);
            Assert.Equal("Scene", play.Game.SceneName);
            return play;
        }
    }
}
