using Host;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Progress
{
    public class ScratchTests : ProgressTest
    {
        private readonly ITestOutputHelper _out;
        public ScratchTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Scratch()
        {
            Start(st => st.CharacterParams.Experience.Level = 3);
            new Rewards.ExperienceReward().ApplyRewar(100);
            Game.Run("wait 3");
            _out.WriteLine(GameHost.Tree(GameObject.Find("UiController").transform));
            Game.Run("wait 10");
            _out.WriteLine(GameHost.Tree(GameObject.Find("UiController").transform));
            _out.WriteLine(string.Join("\n", StandInHost.Errors));
        }
    }
}
