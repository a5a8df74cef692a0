/*
 * Opens the debug panel from its button and taps its Soft100 button. It checks that soft currency
 * rises by exactly 100 from whatever the returning save held, and that the panel's currency text
 * shows the new total.
 */
using MyBear.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // The debug button over the UI opens the debug panel, whose money tab gives money.
    public class DebugPanelTests : PlayerTest
    {
        [Fact]
        public void TheDebugButtonOpensThePanelAndItsMoneyButtonGivesSoftMoney()
        {
            var game = UiGame.Returning(s => { });
            var soft = UiGame.Provider.Money.GetMoneyVal(Currencies.Soft);
            game.Run("click UiController/DebugButton");
            game.Run("click UiController/DebugPanel(Clone)/Money/Soft100");

            Assert.Equal(soft + 100, UiGame.Provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal((soft + 100).ToString(), UiGame.Find<Text>("UiController/DebugPanel(Clone)/Currency(Clone)/Soft").text);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
