/*
 * Reaches the parental gate that stands before the cartoons link in the map's options and answers
 * it. OpenGate walks there, and Answer reads the multiplication question to pick a right or wrong
 * button. A right answer records one opened link, and either answer closes the gate.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // The link to the cartoons app sits behind the parental gate: a sum a child is not meant to know.
    public class ParentalTests : PlayerTest
    {
        private const string Gate = "UiController/ParentalRoot/ParentalWindow(Clone)";

        private static GameHost OpenGate()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Level");
            game.Run("click UiController/Map(Clone)/Options");
            game.Run("click UiController/Map(Clone)/OptionsTab/Cartoons");
            return game;
        }

        private static string Answer(bool right)
        {
            // The question's first and third words are the factors. For example, words 6 and 7
            // give "42", which is then looked for among the three answer texts.
            var factors = UiGame.Find<Text>(Gate + "/question").text.Split(' ');
            var product = (int.Parse(factors[0]) * int.Parse(factors[2])).ToString();
            // First throws unless some button's text falls on the wanted side: equal to the
            // product for right, different for wrong.
            return new[] { "Answer1", "Answer2", "Answer3" }.First(a => (UiGame.Find<Text>(Gate + "/" + a + "/Text").text == product) == right);
        }

        [Fact]
        public void TheRightAnswerOpensTheCartoonsAppInTheStore()
        {
            var game = OpenGate();
            game.Run("click " + Gate + "/" + Answer(true));
            Assert.Equal("itms-apps://itunes.apple.com/app/example-cartoons/id0000000000?pt=000000&ct=ingame_showcase&mt=8", Assert.Single(StandInHost.OpenedUrls));
            Assert.Null(GameObject.Find(Gate));
        }

        [Fact]
        public void AWrongAnswerClosesTheGateAndOpensNothing()
        {
            var game = OpenGate();
            game.Run("click " + Gate + "/" + Answer(false));
            Assert.Empty(StandInHost.OpenedUrls);
            Assert.Null(GameObject.Find(Gate));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
