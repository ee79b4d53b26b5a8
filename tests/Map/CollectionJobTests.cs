/*
 * Drives the tasks popup's collection tab through three cases: a cookbook food whose tip opens on
 * a click, a contacts list where clicking one entry opens a bio and clicking another does not, and
 * a cutscene that unlocks a food and leaves red-dot badges. Story progress is set up first with
 * the inherited StartGame, Claim and Restart helpers. OpenCollection then shows the popup. A badge
 * added before the tab is opened, and found gone afterwards, shows that opening a place clears its
 * dot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Map
{
    /// <summary>The tasks popup's collection tab (M16–M18): the cookbook and the contacts, and a food the story unlocks.</summary>
    public class CollectionJobTests : MapTest
    {
        /// <summary>The tasks popup opened on its collection tab, whose cookbook shows first.</summary>
        private AssetTab OpenCollection()
        {
            var popup = Popups.Show<TasksPopup>(new TasksPopupData("TasksPopup", "AssetTab"));
            // Half a second of engine time passes before the popup's children are searched, so the
            // tab is there to be found.
            EngineLoop.RunSeconds(0.5f);
            return popup.GetComponentInChildren<AssetTab>();
        }

        /// <summary>
        /// Single throws when no Text, or more than one, has the name, so a missing or duplicated
        /// label fails the test here.
        /// </summary>
        private static string Text(Component page, string name) => page.GetComponentsInChildren<Text>().Single(t => t.name == name).text;

        // M16
        [Fact]
        public void TheCookbookListsTheFoodsAndShowsAnUnlockedOnesTips()
        {
            // Bruno's bread was unlocked by the timed task's story.
            StartGame();
            Claim(29, 30);
            Restart();
            // Added just before opening, so the later HasBadge check shows that opening the
            // cookbook removed it.
            Get<BadgeManager>().AddBadge("taskpopup.cookbook");
            var cookbook = OpenCollection().GetComponentInChildren<CookbookTab>();
            var bread = cookbook.GetComponentInChildren<CookbookItem>();
            Assert.True(bread.Unlocked);
            Assert.Equal("Bread", bread.GetComponentsInChildren<Image>().Single(i => i.name == "FoodImage").sprite.name);
            Assert.False(Get<BadgeManager>().HasBadge("taskpopup.cookbook"));

            // Frame lets the click take effect before the tip is looked up.
            EngineLoop.Click(bread.GetComponentsInChildren<Button>().Single(b => b.name == "Button").gameObject);
            EngineLoop.Frame();
            var tip = cookbook.GetComponentInChildren<CookbookTip>();
            Assert.Equal("Fresh bread", Text(tip, "FoodTitleKey"));
            Assert.Equal("Let the dough rise twice.", tip.GetComponentInChildren<CookbookTipItem>().GetComponentInChildren<Text>().text);
        }

        // M17
        [Fact]
        public void TheContactsListTheCharactersAndShowAnUnlockedOnesBio()
        {
            // Meg and Bruno came with the first tasks.
            StartGame();
            Claim(29);
            Restart();
            Get<BadgeManager>().AddBadge("taskpopup.contacts");
            var tab = OpenCollection();
            global::Host.Program.Run("press AssetTab/ContactButton");
            EngineLoop.Frame();
            Assert.False(Get<BadgeManager>().HasBadge("taskpopup.contacts"));
            var items = tab.GetComponentsInChildren<ContactItem>();
            Assert.Equal(3, items.Length);
            // GetComponentsInChildren(true) also finds an inactive button; this third entry's
            // click must open no bio.
            EngineLoop.Click(items[2].GetComponentsInChildren<Button>(true).Single().gameObject);
            var bio = tab.GetComponentInChildren<ContactBio>();
            Assert.Null(bio);

            EngineLoop.Click(items[0].GetComponentsInChildren<Button>().Single().gameObject);
            bio = tab.GetComponentInChildren<ContactBio>();
            Assert.Equal(new[] { "Meg", "Cafe owner" }, new[] { Text(bio, "CharacterNameKey"), Text(bio, "CharacterJobKey") });
        }

        // M18
        [Fact]
        public void AFoodTheStoryUnlocksFliesIntoTheCookbookAndIsMarkedNew()
        {
            StartGame();
            Get<CutsceneManager>().PlayCutsceneByName("task3_post");
            EngineLoop.RunSeconds(0.5f);
            var bread = Object.FindObjectOfType<CookbookItem>();
            Assert.True(bread.Unlocked);
            // The cookbook item already shows as unlocked while FoodManager does not yet count
            // food "1"; it is counted only once the cutscene has ended.
            Assert.False(Get<FoodManager>().IsUnlocked("1"));

            // The polaroid flies, the popup closes and the food counts.
            EngineLoop.FrameTime = 0.1f;
            // RunUntil gives up after 15 seconds, which fails the assertion.
            Assert.True(EngineLoop.RunUntil(() => !Get<CutsceneManager>().IsAnyCutsceneRunning(), 15));
            Assert.False(Popups.IsOpen<TasksPopup>());
            Assert.True(Get<FoodManager>().IsUnlocked("1"));
            var badges = new[] { "taskpopup.asset", "taskpopup.cookbook", "taskpopup.cookbook.food1" };
            // Each of the three badges must be set, not just one.
            Assert.True(badges.All(Get<BadgeManager>().HasBadge));
            // The red dots stay until their place is opened, also over a restart.
            Restart();
            // The same three badges are checked again after the restart.
            Assert.True(badges.All(Get<BadgeManager>().HasBadge));
        }
    }
}
