using UnityEngine;
using Xunit;

namespace Tests.Ui
{
    // The parameter hint bubble stands over the bear at the height its age gives it.
    public class HintTests : PlayerTest
    {
        [Fact]
        public void TheHintBubbleOfAnOlderBearStandsHigher()
        {
            var game = UiGame.Returning(s =>
            {
                s.CharacterParams.Happiness.Value = 10;
                s.CharacterParams.Experience.Age = 4;
            });
            game.Run("wait 31");

            var hint = GameObject.Find("UiController/ParametrHint(Clone)").transform;
            Assert.Equal(new Vector3(0, 390, 0), hint.localPosition);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
