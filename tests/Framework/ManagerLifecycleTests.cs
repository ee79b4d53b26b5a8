/*
 * Checks that AreaDataManager reports ready only after frames have read its collection, and that
 * it is the same object SingletonComponent exposes.
 */
using FluxCore;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class ManagerLifecycleTests : FrameworkTest
    {
        [Fact]
        public void ManagerIsReadyOnlyOnceItsCollectionIsRead()
        {
            var areas = Get<AreaDataManager>(StartProject());
            EngineLoop.Frame();
            Assert.False(areas.IsReady());

            Assert.True(EngineLoop.RunUntil(areas.IsReady, 10));
            // Ready means the "Areas" collection (src/AssetBundles/collections/Areas.json) is in.
            var first = areas.GetAreaList()[0];
            // Template-name lookup returns the very list entry, not a copy.
            Assert.Same(first, areas.GetAreaByTemplateName(first.templateName));
            Assert.True(SingletonComponent<AreaDataManager>.Instance == areas);
        }
    }
}
