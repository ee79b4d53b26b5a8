using System.Collections.Generic;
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
    /// <summary>The SoftMask sample scripts (T1–T6), their objects built as a sample scene holds them, driven by UI events.</summary>
    public class SoftMaskSampleTests : EngineTest
    {
        private static T Ui<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        private static PointerEventData Pointer(Vector2 delta = default) => new PointerEventData(EventSystem.current) { delta = delta };

        // T1: each sample scene's dropdown names the samples; choosing one loads it.
        [Fact]
        public void TheDropdownLoadsTheChosenSample()
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene("Inventory");
            EngineLoop.Frames(2);
            Assert.Equal(1, Object.FindObjectOfType<SoftMaskSampleChooser>().dropdown.value);

            Program.Run("pick Dropdown Minimap");
            EngineLoop.Frames(2);
            Assert.Equal("Minimap", SceneManager.GetActiveScene().name);
            Assert.Equal(0, Object.FindObjectOfType<SoftMaskSampleChooser>().dropdown.value);
        }

        // T2: a dragged panel follows the pointer.
        [Fact]
        public void ADraggedPanelFollowsThePointer()
        {
            var panel = Ui<Draggable>("Panel");
            EngineLoop.Frame();
            ExecuteEvents.Execute(panel.gameObject, Pointer(new Vector2(30, -12)), ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(panel.gameObject, Pointer(new Vector2(5, 2)), ExecuteEvents.dragHandler);
            Assert.Equal(new Vector2(35, -10), ((RectTransform)panel.transform).anchoredPosition);
        }

        // T3: the generate button fills the list with numbered items, replacing the last ones.
        [Fact]
        public void TheListIsFilledWithNumberedItems()
        {
            var generator = Ui<ItemsGenerator>("Generator");
            generator.target = (RectTransform)Ui<RectTransform>("Content").transform;
            generator.count = 3;
            generator.baseName = "Item";
            generator.image = global::Host.Scenes.Sprite("Gem");
            var item = EngineLoop.CreatePrefab("Item", typeof(RectTransform), typeof(Item)).GetComponent<Item>();
            item.title = Ui<Text>("Title", item.transform);
            item.image = Ui<Image>("Image", item.transform);
            item.healthBar = (RectTransform)Ui<RectTransform>("Health", item.transform).transform;
            generator.itemPrefab = item;
            var button = Ui<Button>("Generate");
            button.onClick.AddListener(generator.Generate);
            EngineLoop.Frame();

            EngineLoop.Click(button.gameObject);
            EngineLoop.Click(button.gameObject);
            var items = generator.target.GetComponentsInChildren<Item>();
            Assert.Equal(new[] { "Item 01", "Item 02", "Item 03" }, items.Select(i => i.title.text));
            Assert.All(items, i => Assert.Equal("Gem", i.image.sprite.name));
            Assert.All(items, i => Assert.InRange(i.healthBar.anchorMax.x, 0.4f, 1f));
            Assert.Equal(3, items.Select(i => i.image.color).Distinct().Count());
        }

        // T4: the toggle switches between the soft mask and the plain mask (with its image), one on at a time.
        [Fact]
        public void TheToggleSwitchesBetweenSoftAndPlainMask()
        {
            var mask = Ui<Image>("Mask").gameObject;
            mask.AddComponent<Mask>();
            mask.AddComponent<SoftMask>();
            var toggler = Ui<SoftMaskToggler>("Toggler");
            toggler.mask = mask;
            var toggle = Ui<Toggle>("Toggle");
            toggle.onValueChanged.AddListener(toggler.Toggle);

            toggle.isOn = false;
            toggle.isOn = true;
            Assert.True(mask.GetComponent<SoftMask>().enabled);
            Assert.False(mask.GetComponent<Mask>().enabled);
            Assert.False(mask.GetComponent<Image>().enabled);
            toggle.isOn = false;
            Assert.False(mask.GetComponent<SoftMask>().enabled);
            Assert.True(mask.GetComponent<Mask>().enabled);
            Assert.True(mask.GetComponent<Image>().enabled);
        }

        // T5: the tooltip shows over its target and follows the mouse, offset from it.
        [Fact]
        public void TheTooltipFollowsTheMouseOverItsTarget()
        {
            var canvas = Ui<Canvas>("Canvas");
            var target = Ui<Tooltip>("Target", canvas.transform);
            target.tooltip = (RectTransform)Ui<RectTransform>("Tip", canvas.transform).transform;
            target.tooltip.gameObject.SetActive(false);
            EngineLoop.Frame();

            ExecuteEvents.Execute(target.gameObject, Pointer(), ExecuteEvents.pointerEnterHandler);
            EngineLoop.MouseMove(new Vector3(300, 400));
            EngineLoop.Frame();
            Assert.True(target.tooltip.gameObject.activeSelf);
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)canvas.transform, new Vector2(300, 400), null, out var mouse);
            Assert.Equal(mouse + new Vector2(10, -20), target.tooltip.anchoredPosition);
            ExecuteEvents.Execute(target.gameObject, Pointer(), ExecuteEvents.pointerExitHandler);
            Assert.False(target.tooltip.gameObject.activeSelf);
        }

        // T6: the camera keeps its horizontal field of view as the screen turns.
        [Fact]
        public void TheCameraKeepsItsHorizontalFieldOfView()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.gameObject.AddComponent<HorizontalFovSetter>().horizontalFov = 90;
            EngineLoop.Frame();
            Assert.Equal(90 / camera.aspect, camera.fieldOfView, 3);
            Screen.SetResolution(1920, 1080, true);
            EngineLoop.Frame();
            Assert.Equal(50.625f, camera.fieldOfView, 3);
        }
    }
}
