using Match3;
using Xunit;

namespace Tests.Match3
{
    public class ObstacleRuleTests
    {
        [Fact]
        public void StoneIsHitOnlyByPowerUps()
        {
            var stone = new StoneObstacleModel();
            Assert.True(stone.CheckTriggerSource(TriggerSource.PowerUp));
            Assert.False(stone.CheckTriggerSource(TriggerSource.Match));
            Assert.False(stone.CheckTriggerSource(TriggerSource.Neighbor));
        }
    }
}
