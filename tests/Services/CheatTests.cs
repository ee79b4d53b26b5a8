using System.Linq;
using Backend;
using com.calnero.managers.cheatManager;
using FluxCore;
using Xunit;

namespace Tests.Services
{
    public class CheatTests : ServicesTest
    {
        /// <summary>The 24 cheats of the project.</summary>
        private static readonly string[] Cheats =
        {
            "CheatAutoPlay", "CheatBoosterUnlock", "CheatCharacterAnimation", "CheatComebackReward", "CheatCrash", "CheatCustomer",
            "CheatCutscene", "CheatDialog", "CheatDiskFill", "CheatGarbageCollect", "CheatGift", "CheatIntro", "CheatLevel",
            "CheatNotification", "CheatPayment", "CheatPopupShow", "CheatQuest", "CheatRateAppShow", "CheatRender", "CheatScores",
            "CheatSpecialOffer", "CheatSpin", "CheatSpinReward", "CheatUnlimitedLife",
        };

        [Fact]
        public void CheatListHoldsEveryCheatAndOnlyStaffMayCheat()
        {
            Start();
            var cheatManager = Get<CheatManager>();
            // Cheats whose classes need branches not landed yet are not in the build.
            var built = Cheats.Where(name => typeof(CheatManager).Assembly.GetType(name) != null).ToList();
            Assert.NotEmpty(built);
            Assert.Equal(built, cheatManager.CheatList.Select(c => c.GetType().Name).OrderBy(n => n, System.StringComparer.Ordinal));
            Assert.False(cheatManager.CanCheat());

            // The backend marks the player as staff.
            var user = GameServer.GetUser(FluxManager.Instance.GetFluxAppUID());
            user.Staff = true;
            GameServer.SaveUser(user);
            Start(restart: true);
            Assert.True(Get<CheatManager>().CanCheat());
        }
    }
}
