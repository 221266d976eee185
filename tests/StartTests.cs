using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsTheLogoThenPlayLoadsTheBoatSceneWithTraining()
        {
            Game.Start();
            Assert.Equal("scene_logo", Application.loadedLevelName);
            Game.ToBoat();
            Assert.True(Game.Logged("Flurry: LogEvent tomenu"), string.Join("\n", Host.Log));
            Assert.True(Game.Active("Gui/Game/Training"));
        }
    }
}
