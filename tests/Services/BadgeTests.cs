using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class BadgeTests : ServicesTest
    {
        private static Badge MakeBadge(string key)
        {
            var prefab = EngineLoop.CreatePrefab("Badge", typeof(Badge));
            Set(prefab.GetComponent<Badge>(), "BadgeName", key);
            return Object.Instantiate(prefab).GetComponent<Badge>();
        }

        [Fact]
        public void BadgeStaysAcrossARestartUntilItsTabIsOpened()
        {
            Start();
            var asset = MakeBadge("taskpopup.asset");
            var inbox = MakeBadge("taskpopup.inbox");
            EngineLoop.Frame();
            Assert.False(asset.gameObject.activeSelf);

            // What a first-time food or character unlock does (FoodManager, CharacterInfoManager).
            Get<BadgeManager>().AddBadge("taskpopup.asset");
            Assert.True(asset.gameObject.activeSelf);
            Assert.False(inbox.gameObject.activeSelf);

            // The unlock is replayed as not new after a restart: the badge itself is kept.
            Start(restart: true);
            asset = MakeBadge("taskpopup.asset");
            EngineLoop.Frame();
            Assert.True(asset.gameObject.activeSelf);

            // The collection tab opens (its contacts and cookbook pages stay closed here).
            var prefab = EngineLoop.CreatePrefab("AssetTab", typeof(AssetTab));
            foreach (Transform page in prefab.transform)
            {
                page.gameObject.SetActive(false);
            }

            var tab = Object.Instantiate(prefab).GetComponent<AssetTab>();
            Container.Inject(tab);
            EngineLoop.Frame();
            Assert.False(asset.gameObject.activeSelf);
            Assert.False(Get<BadgeManager>().HasBadge("taskpopup.asset"));
        }
    }
}
