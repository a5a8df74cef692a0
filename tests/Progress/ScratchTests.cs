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
            Start();
            Game.Run("click Playroom/Album");
            Game.Run("click UiController/AlbumView(Clone)/Deck");
            _out.WriteLine(GameHost.Tree(GameObject.Find("UiController").transform));
            Game.Run("click UiController/StickerStoreView(Clone)/Single/ButtonBuy");
            _out.WriteLine(GameHost.Tree(GameObject.Find("UiController").transform));
            _out.WriteLine(string.Join("\n", StandInHost.Errors));
        }
    }
}
