using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using Match3;
using Xunit;

namespace Tests.Economy
{
    /// <summary>The rules of E10 through the project's handlers.</summary>
    public class ExchangeRuleTests : EconomyTest
    {
        [Fact]
        public void NoBalanceGoesBelowZero()
        {
            StartProject();
            Assert.True(Inventory.Process(Score(ScoreType.Coin, 100), 200001));

            Assert.False(Inventory.Process(Score(ScoreType.Coin, -150), 200001));
            Assert.Equal(100, Coins);
            // A task's star price is checked before it is paid (TaskItem).
            Assert.False(Exchange.CheckExchangeValidity(Score(ScoreType.Star, -1)).isValid);
            // A booster used in a level (Match3 BoosterManager).
            Assert.False(Inventory.Process(new ExchangeData(ExchangeType.item, (int)BoosterType.Hammer, -1), 100014));
            Assert.Equal(0, Inventory.GetValue(ExchangeType.Booster, BoosterType.Hammer));
        }

        [Fact]
        public void LivesStayWithinFiveAndPreLevelBoostersWithin99()
        {
            StartProject();
            Inventory.Process(Score(ScoreType.Life, 7));
            Inventory.Process(new ExchangeData(ExchangeType.Booster, (int)BoosterType.Rainbow, 150));
            Inventory.Process(new ExchangeData(ExchangeType.Booster, (int)BoosterType.Hammer, 150));

            Assert.Equal(5, Lives.GetLife());
            Assert.Equal(99, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            Assert.Equal(150, Inventory.GetValue(ExchangeType.Booster, BoosterType.Hammer));
        }

        [Fact]
        public void ACommitChangesTheAmountAtOnceAndItsSubmitShowsIt()
        {
            StartProject();
            Lives.SpendLife(5, 0);
            var shown = 0;
            Lives.OnLifeUpdate += () => shown++;

            // Life gifts accepted in the inbox (InboxItemLifeReceived): shown as each heart lands.
            var gift = new ExchangeData(ExchangeType.Currency, (int)CurrencyType.FreeLife, 1);
            Exchange.CommitExchange(gift);
            Assert.Equal(0, Lives.GetLife());
            Assert.Equal(0, shown);
            Exchange.SubmitExchange(gift);
            Assert.Equal(1, Lives.GetLife());
            Assert.Equal(1, shown);

            // A committed gift is kept even when the program ends before its submit.
            Exchange.CommitExchange(new ExchangeData(ExchangeType.Currency, (int)CurrencyType.FreeLife, 1));
            Restart();
            Assert.Equal(2, Lives.GetLife());
        }

        [Fact]
        public void AnAtomicListAppliesAllOrNone()
        {
            StartProject();
            Inventory.Process(Score(ScoreType.Coin, 100));

            Assert.False(Exchange.ProcessExchangesAtomic(new List<ExchangeData> { Score(ScoreType.Coin, 500), Score(ScoreType.Star, -1) }, 0, 0));
            Assert.Equal(100, Coins);
            // Each spend alone is allowed, both together are not: the first is rolled back.
            Assert.False(Exchange.ProcessExchangesAtomic(new List<ExchangeData> { Score(ScoreType.Coin, -80), Score(ScoreType.Coin, -80) }, 0, 0));
            Assert.Equal(100, Coins);

            Assert.True(Exchange.ProcessExchangesAtomic(new List<ExchangeData> { Score(ScoreType.Coin, 500), new ExchangeData(ExchangeType.Booster, (int)BoosterType.Hammer, 1) }, 0, 0));
            Assert.Equal(600, Coins);
            Assert.Equal(1, Inventory.GetValue(ExchangeType.Booster, BoosterType.Hammer));
        }
    }
}
