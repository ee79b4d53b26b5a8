using System.Collections.Generic;
using System.Reflection;
using SoftMasking;
using SoftMasking.Samples;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The sample and test scenes: the SoftMask samples (no SceneContext), each with its sample
    /// chooser and the objects its sample scripts drive, and the animation test scene.
    /// </summary>
    public static class SampleScenes
    {
        /// <summary>
        /// The scene of TestSceneUI (its name is not in the code).
        /// </summary>
        public const string Test = "TestScene";

        /// <summary>
        /// "Inventory": a draggable panel with a masked list that GenerateButton fills with items,
        /// the toggle that switches the list's soft mask for a plain one, and an info icon whose
        /// tooltip shows while the pointer is over it.
        /// </summary>
        public static void BuildInventory()
        {
            var canvas = Chooser();
            var panel = Ui<Draggable>("Panel", canvas).transform;
            var viewport = Ui<Image>("Viewport", panel);
            viewport.enabled = false;
            viewport.gameObject.AddComponent<Mask>().enabled = false;
            viewport.gameObject.AddComponent<SoftMask>();
            var generator = Ui<ItemsGenerator>("ItemsGenerator", panel);
            generator.target = Ui<RectTransform>("Content", viewport.transform);
            generator.count = 5;
            generator.baseName = "Item";
            generator.image = Scenes.Sprite("Gem");
            generator.itemPrefab = ItemPrefab();
            Ui<Button>("GenerateButton", panel).onClick.AddListener(generator.Generate);
            var toggler = Ui<SoftMaskToggler>("SoftMaskToggler", panel);
            toggler.mask = viewport.gameObject;
            var toggle = Ui<Toggle>("SoftMaskToggle", panel);
            toggle.isOn = true;
            toggle.onValueChanged.AddListener(toggler.Toggle);
            var info = Ui<Tooltip>("InfoIcon", panel);
            info.transform.localPosition = new Vector3(300, 300);
            info.tooltip = Ui<RectTransform>("Tooltip", canvas);
            Ui<Text>("Text", info.tooltip).text = "Soft masks fade the list's edges";
            info.tooltip.gameObject.SetActive(false);
        }

        /// <summary>
        /// "Minimap": its camera keeps a horizontal field of view of 90 degrees, whatever the
        /// screen's shape.
        /// </summary>
        public static void BuildMinimap()
        {
            Chooser();
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.gameObject.AddComponent<HorizontalFovSetter>().horizontalFov = 90;
        }

        /// <summary>
        /// "TestScene": its SceneContext (the character is injected), a character with the
        /// characters' animator, and on the canvas TestSceneUI with its input field, jump button
        /// and the template of its buttons, one made per animation clip.
        /// </summary>
        public static void BuildTest()
        {
            Scenes.Context();
            var character = Object.Instantiate(Character());
            character.name = "Character";
            var ui = Ui<TestSceneUI>("TestSceneUI", Scenes.MainCanvas().transform);
            ui.CharacterControl = character;
            ui.JumpInputField = Ui<InputField>("JumpInput", ui.transform);
            ui.TextJumpButton = Ui<Button>("JumpButton", ui.transform);
            ui.DirectJumpButton = Ui<Button>("AnimationButton", Ui<RectTransform>("AnimationButtons", ui.transform));
            Ui<Text>("Label", ui.DirectJumpButton.transform);
        }

        /// <summary>
        /// The test character's prefab: its agent, animator (the characters' controller), body and
        /// item holder on its own object, as the game's characters have them; it takes no part in
        /// dialogs, so it has no dialog animation.
        /// </summary>
        private static CharacterControl Character()
        {
            var control = EngineLoop.CreatePrefab("Character", typeof(NavMeshAgent), typeof(Animator), typeof(Rigidbody), typeof(CharacterItemController), typeof(CharacterControl)).GetComponent<CharacterControl>();
            control.GetComponent<Animator>().runtimeAnimatorController = Content.CharacterAnimator();
            Project.Own(control, "Agent", "Animator", "Rigidbody", "CharacterItemController");
            EngineLoop.FillPlaceholders(control.gameObject);
            var dialog = typeof(CharacterControl).GetField("CharacterAnimateOnDialog", BindingFlags.Instance | BindingFlags.NonPublic);
            Project.None((Component)dialog.GetValue(control), () => dialog.SetValue(control, null));
            return control;
        }

        /// <summary>
        /// A SoftMask sample's canvas with its chooser, a dropdown of the samples that loads the
        /// one picked.
        /// </summary>
        private static Transform Chooser()
        {
            var chooser = Scenes.Add<SoftMaskSampleChooser>("SampleChooser", Scenes.Add<Canvas>("Canvas").transform);
            chooser.dropdown = Scenes.Add<Dropdown>("Dropdown", chooser.transform);
            // The chooser sits at the top of the screen, above the sample.
            chooser.transform.localPosition = new Vector3(0, 800);
            chooser.dropdown.AddOptions(new List<string>(Scenes.Samples));
            return chooser.transform.parent;
        }

        /// <summary>
        /// The list's item prefab: its title, picture and health bar.
        /// </summary>
        private static Item ItemPrefab()
        {
            var item = EngineLoop.CreatePrefab("Item", typeof(RectTransform), typeof(Item)).GetComponent<Item>();
            item.title = Ui<Text>("Title", item.transform);
            item.image = Ui<Image>("Image", item.transform);
            item.healthBar = Ui<RectTransform>("Health", item.transform);
            return item;
        }

        /// <summary>
        /// A UI object (with its RectTransform) carrying the component.
        /// </summary>
        private static T Ui<T>(string name, Transform parent) where T : Component
        {
            var child = Scenes.Child(name, parent);
            return child.GetComponent<T>() ?? child.gameObject.AddComponent<T>();
        }
    }
}
