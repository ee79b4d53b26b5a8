using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using Xunit;

namespace Tests.Map
{
    /// <summary>The cafe map's jobs (M5–M9): its items, its story-made state, its customers and story characters.</summary>
    public class MapJobTests : MapTest
    {
        // M5
        [Fact]
        public void ATapOnAnItemPressesItAndAHoldSaysItCannotBeChanged()
        {
            // The first task's story has put the counter in the cafe.
            StartGame();
            Claim(29);
            Restart();
            var look = Shown(Counter);
            Touch(look);
            EngineLoop.RunSeconds(0.05f);
            Assert.True(look.transform.position.y > 0.01f);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(0f, look.transform.position.y, 3);

            // The counter has no skin of the story's choosing yet.
            Touch(look, 0.5f);
            EngineLoop.Frame();
            var text = GameObject.Find("UINotSkinnableItemTextTween(Clone)");
            Assert.Equal("This item cannot be changed", text.GetComponent<UnityEngine.UI.Text>().text);
            EngineLoop.RunSeconds(0.8f);
            Assert.True(text != null);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(text == null);
        }

        // M6
        [Fact]
        public void AHeldItemOffersItsSkinsAndAnotherIsBoughtKept()
        {
            // The story has chosen the counter's first skin.
            StartGame();
            Claim(29, 30, 31);
            Restart();
            Inventory.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Coin, 300));

            Touch(Shown(Counter), 0.5f);
            var picker = Object.FindObjectOfType<SkinSelectionUIController>();
            EngineLoop.Frame();
            Assert.True(Get<SkinSelectionSignal>().IsInSelection());
            EngineLoop.Click(picker.skinItemControllerList[1].baseButton.gameObject);
            Assert.Equal(1, Counter.SkinController.ActiveSkinIndex);
            EngineLoop.Click(picker.confirmButton.gameObject);
            Assert.True(EngineLoop.RunUntil(() => picker == null, 2));
            Assert.False(Get<SkinSelectionSignal>().IsInSelection());
            Assert.Equal(0, Coins);

            Restart();
            Assert.Equal(1, Counter.SkinController.ActiveSkinIndex);
        }

        // M8
        [Fact]
        public void CustomersComeSitAtATableEatAndLeave()
        {
            // Tables take customers once their area's story is done.
            StartGame();
            Claim(29, 30, 31, 40);
            Restart();
            EngineLoop.FrameTime = 0.1f;
            var sits = Object.FindObjectsOfType<ItemSitMapLocator>();
            var dish = Object.FindObjectOfType<ItemDishLocator>().GetComponent<SpriteRenderer>();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CustomerAI>() != null, 30));
            var customer = Object.FindObjectOfType<CustomerAI>().transform;
            Assert.True(EngineLoop.RunUntil(() => System.Array.Exists(sits, s => s.IsReserved() && s.GetCharacter().transform == customer && s.transform.position == customer.position), 30));
            var eaten = false;
            Assert.True(EngineLoop.RunUntil(() => (eaten |= dish.enabled) && customer == null, 60));
        }

        // M9
        [Fact]
        public void StoryCharactersChainTheirIdlesAndComeBackWithTheirSpawnIdle()
        {
            const string idleLine = "What a lovely day at the cafe!";
            StartGame();
            // Meg's loop idle: her line, a wait, then the idle again.
            Assert.True(EngineLoop.RunUntil(() => Said("Meg") == idleLine, 5));
            EngineLoop.FrameTime = 0.1f;
            Assert.True(EngineLoop.RunUntil(() => Said("Meg") == null, 5));
            Assert.True(EngineLoop.RunUntil(() => Said("Meg") == idleLine, 15));

            // Back on the map after an easy win, her spawn idle comments on it.
            Get<Match3ResultTracker>().OnMatch3End(true, 4, 5);
            Get<LoadingManager>().LoadMainScene();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<CharacterControl>().Length == 1 && Said("Meg") == "That was easy for you!", 15));
        }

        // M7
        [Fact]
        public void TheMapIsBuiltFromTheStorysProgress()
        {
            StartGame();
            Claim(29, 30, 31);
            Restart();

            var counter = Counter;
            Assert.Equal(1, counter.GetItemData().id);
            // The finished quests' cutscenes replay at once: the counter's skin chosen in the story (none saved: the
            // first), the food and the characters they unlocked.
            Assert.Equal(0, counter.SkinController.ActiveSkinIndex);
            Assert.Equal("Skin0", Shown(counter).transform.parent.name);
            Assert.True(Get<FoodManager>().IsUnlocked("1"));
            Assert.True(Get<CharacterInfoManager>().IsUnlocked("2"));
        }
    }
}
