using Host;
using System.Linq;
using SoftMasking;
using SoftMasking.Samples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Samples
{
    /// <summary>The SoftMask sample scripts (T1–T6) in their scenes, driven by UI events.</summary>
    public class SoftMaskSampleTests : EngineTest
    {
        /// <summary>The sample scene loaded, and its object driven by the script.</summary>
        private static T Load<T>(string scene) where T : Object
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(scene);
            EngineLoop.Frames(2);
            return Object.FindObjectOfType<T>();
        }

        private static PointerEventData Pointer(Vector2 delta = default) => new PointerEventData(EventSystem.current) { delta = delta };

        // T1: each sample scene's dropdown names the samples; choosing one loads it.
        [Fact]
        public void TheDropdownLoadsTheChosenSample()
        {
            Assert.Equal(1, Load<SoftMaskSampleChooser>("Inventory").dropdown.value);

            Program.Run("pick Dropdown Minimap");
            EngineLoop.Frames(2);
            Assert.Equal("Minimap", SceneManager.GetActiveScene().name);
            Assert.Equal(0, Object.FindObjectOfType<SoftMaskSampleChooser>().dropdown.value);
        }

        // T2: the dragged panel follows the pointer.
        [Fact]
        public void ADraggedPanelFollowsThePointer()
        {
            var panel = Load<Draggable>("Inventory");
            ExecuteEvents.Execute(panel.gameObject, Pointer(new Vector2(30, -12)), ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(panel.gameObject, Pointer(new Vector2(5, 2)), ExecuteEvents.dragHandler);
            Assert.Equal(new Vector2(35, -10), ((RectTransform)panel.transform).anchoredPosition);
        }

        // T3: the generate button fills the list with numbered items, replacing the last ones.
        [Fact]
        public void TheListIsFilledWithNumberedItems()
        {
            var generator = Load<ItemsGenerator>("Inventory");
            Program.Run("press GenerateButton");
            Program.Run("press GenerateButton");
            var items = generator.target.GetComponentsInChildren<Item>();
            Assert.Equal(new[] { "Item 01", "Item 02", "Item 03", "Item 04", "Item 05" }, items.Select(i => i.title.text));
            Assert.All(items, i => Assert.Equal("Gem", i.image.sprite.name));
            Assert.All(items, i => Assert.InRange(i.healthBar.anchorMax.x, 0.4f, 1f));
            Assert.Equal(5, items.Select(i => i.image.color).Distinct().Count());
        }

        // T4: the toggle switches between the soft mask and the plain mask (with its image), one on at a time.
        [Fact]
        public void TheToggleSwitchesBetweenSoftAndPlainMask()
        {
            var mask = Load<SoftMaskToggler>("Inventory").mask;
            Program.Run("press SoftMaskToggle");
            Assert.False(mask.GetComponent<SoftMask>().enabled);
            Assert.True(mask.GetComponent<Mask>().enabled);
            Assert.True(mask.GetComponent<Image>().enabled);
            Program.Run("press SoftMaskToggle");
            Assert.True(mask.GetComponent<SoftMask>().enabled);
            Assert.False(mask.GetComponent<Mask>().enabled);
            Assert.False(mask.GetComponent<Image>().enabled);
        }

        // T5: the tooltip shows over its target and follows the mouse, offset from it.
        [Fact]
        public void TheTooltipFollowsTheMouseOverItsTarget()
        {
            var target = Load<Tooltip>("Inventory");
            ExecuteEvents.Execute(target.gameObject, Pointer(), ExecuteEvents.pointerEnterHandler);
            EngineLoop.MouseMove(new Vector3(300, 400));
            EngineLoop.Frame();
            Assert.True(target.tooltip.gameObject.activeSelf);
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)target.tooltip.parent, new Vector2(300, 400), null, out var mouse);
            Assert.Equal(mouse + new Vector2(10, -20), target.tooltip.anchoredPosition);
            ExecuteEvents.Execute(target.gameObject, Pointer(), ExecuteEvents.pointerExitHandler);
            Assert.False(target.tooltip.gameObject.activeSelf);
        }

        // T6: the camera keeps its horizontal field of view as the screen turns.
        [Fact]
        public void TheCameraKeepsItsHorizontalFieldOfView()
        {
            var camera = Load<HorizontalFovSetter>("Minimap").GetComponent<Camera>();
            // 90 degrees across a 9:16 screen is 121.284 degrees high, across 16:9 58.716.
            Assert.Equal(121.284f, camera.fieldOfView, 3);
            Screen.SetResolution(1920, 1080, true);
            EngineLoop.Frame();
            Assert.Equal(58.716f, camera.fieldOfView, 3);
        }
    }
}
