using Match3;
using UnityEngine;
using Xunit;

namespace Tests.Match3
{
    public class ParticleSystemDestroyerTests : EngineTest
    {
        [Fact]
        public void StopsEmissionAfterItsTimeThenWaitsForTheLongestLifetime()
        {
            var burst = new GameObject("Burst");
            var outer = burst.AddComponent<ParticleSystem>();
            var main = outer.main; main.startLifetime = 0.5f;
            var sparks = new GameObject("Sparks");
            sparks.transform.SetParent(burst.transform);
            var inner = sparks.AddComponent<ParticleSystem>();
            var innerMain = inner.main; innerMain.startLifetime = 1.5f;
            var destroyer = burst.AddComponent<ParticleSystemDestroyer>();
            // Equal bounds fix the emission stop at exactly 2 s.
            destroyer.minDuration = destroyer.maxDuration = 2f;

            // At 1.9 s it is still emitting.
            EngineLoop.RunSeconds(1.9f);
            Assert.True(outer.emission.enabled);

            // 3.3 s in: emission stopped at 2 s, and the longest lifetime of 1.5 s keeps the burst
            // until 3.5 s.
            EngineLoop.RunSeconds(1.4f);
            Assert.True(burst != null);
            Assert.False(outer.emission.enabled);
            Assert.False(inner.emission.enabled);

            // 3.7 s is past 3.5 s, so the burst and its child are destroyed.
            EngineLoop.RunSeconds(0.4f);
            Assert.True(burst == null);
            Assert.True(inner == null);
        }
    }
}
