/*
 * A directory standing where the disk buffer file goes keeps it from being created. The test
 * checks that loading, sending, backup and JSON writes end up off, that no data file exists, that
 * the slider is hidden, that only one scene is loaded and that the disk-full popup is open.
 */
using System.IO;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Framework
{
    public class PreloaderTests : FrameworkTest
    {
        [Fact]
        public void WithoutRoomForTheDiskBufferNothingIsSavedAndLoadingStops()
        {
            // Something the buffer file cannot be written over stands where it goes.
            Directory.CreateDirectory(Path.Combine(DataPath, "disk_buffer"));
            var dataManager = Get<DataManager>(StartProject());
            SceneManager.LoadScene("PreLoader");
            EngineLoop.Frame();
            var preloader = Object.FindObjectOfType<Preloader>();
            Assert.True(EngineLoop.RunUntil(dataManager.IsReady, 10));
            dataManager.SyncFluxData("Common", new FluxCommonData { Level = 2 });
            // Three seconds let any delayed save run, so the missing file shows the sync was
            // dropped rather than late.
            EngineLoop.RunSeconds(3);

            Assert.False(dataManager.enableLoadData || dataManager.enableSendData || dataManager.enableBackUp || JsonSupport.EnableWrite);
            Assert.False(File.Exists(Path.Combine(DataPath, "flux_data.json")));
            Assert.False(preloader.loadingSlider.gameObject.activeSelf);
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.True(Get<PopupManager>(Container).IsOpen<DiskFullPopup>());
        }
    }
}
