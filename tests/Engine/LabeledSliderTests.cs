using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Engine
{
    public class LabeledSliderTests : EngineTest
    {
        [Fact]
        public void SceneSliderLabelFollowsTheValue()
        {
            EngineLoop.RegisterScene("LabeledSliderTestScene", () => new GameObject("Volume").AddComponent<LabeledSlider>());
            SceneManager.LoadScene("LabeledSliderTestScene");
            EngineLoop.Frames(2);

            // The scene's unwritten references are placeholder children carrying a Slider and a Text.
            var labeled = GameObject.Find("Volume").GetComponent<LabeledSlider>();
            Assert.Equal("0", labeled.Value.text);

            float heard = -1f;
            labeled.AddListener(v => heard = v);
            labeled.Slider.value = 0.25f;
            Assert.Equal("0.25", labeled.Value.text);
            Assert.Equal(0.25f, heard);
        }
    }
}
