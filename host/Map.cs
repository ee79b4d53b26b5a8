using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The cafe map's Resources prefabs, each as the short list of objects the map code needs: area
    /// 1's room as its editor preprocessing saved it (the counter, item 1, with its plain look (a
    /// stool at it) and its two skins; a table with two seats and a dish spot), the area's locators
    /// (the door customers come in and leave by, the cutscenes' named points) and the skin picker
    /// with a row per skin; area 3's room, not yet reached (its floor, art that is no item, drawn
    /// from the map atlases); the marker a running timed task puts over its item; the items'
    /// animations.
    /// </summary>
    public static class Map
    {
        public static void Register()
        {
            EngineLoop.RegisterPrefab("Prefabs/Rooms/Area_1_processed", Room);
            EngineLoop.RegisterPrefab("Prefabs/Rooms/Locators/Area_1_processed_Locators", Locators);
            EngineLoop.RegisterPrefab("Prefabs/MapUI/SkinSelectionUI", SkinSelection);
            EngineLoop.RegisterPrefab("Prefabs/MapUI/ItemHoldArrow", HoldArrow);
            EngineLoop.RegisterPrefab("Prefabs/Rooms/Area_3_processed", LockedRoom);
            EngineLoop.RegisterPrefab("TimedQuestMapIndicator", () => Project.Prefab("TimedQuestMapIndicator", typeof(RectTransform), typeof(TimedQuestMapIndicator)));
            EngineLoop.RegisterAsset("Animations/MapItemAnimations/itemAnimController", ItemAnimations);
        }

        /// <summary>
        /// The map items' animations: an item's look appears by fading its sprites in (the colour
        /// the look's helper copies to them), disappears by fading them out, and tips; each clip
        /// tells the helper at its end.
        /// </summary>
        private static RuntimeAnimatorController ItemAnimations()
        {
            AnimationClip Fade(string name, float from, float to)
            {
                var clip = Scenes.Clip(name, 0.5f, "AnimationCompleteEvent");
                foreach (var channel in new[] { "r", "g", "b" })
                {
                    clip.SetCurve("", typeof(SpriteItemVisualAnimationComponent), "color." + channel, new AnimationCurve(new Keyframe(0, 1)));
                }

                clip.SetCurve("", typeof(SpriteItemVisualAnimationComponent), "color.a", new AnimationCurve(new Keyframe(0, from), new Keyframe(0.4f, to)));
                return clip;
            }

            return EngineLoop.CreateAnimatorController(Fade("AppearAnimation", 0, 1), Fade("DisappearAnimation", 1, 0), Scenes.Clip("TipAnimation", 0.5f, "AnimationCompleteEvent"));
        }

        private static GameObject Room()
        {
            var room = Project.Prefab("Area_1_processed", typeof(MapAreaComponent), typeof(Area));
            var counter = Node<MapItemBase>("Counter", Node<Transform>("Items", room.transform), Vector3.zero);
            var visual = Node<MapItemVisualController>("Visual", counter.transform);
            // The counter's plain look shows once the story puts it there.
            var plain = Node<MapItemBaseVisualController>("Base", visual.transform);
            Look(plain.transform);
            // A stool at the plain counter's look (the spot a character walks to, the seat, a place
            // to stand) and a dish spot.
            var stool = Node<MapLocatorGroupComponent>("Stool", plain.transform.GetChild(0), new Vector3(0, 0, -1));
            Node<ItemPreSitMapLocator>("PreSit", stool.transform, new Vector3(0, 0, -1.5f));
            Node<ItemSitMapLocator>("Sit", stool.transform);
            Node<ItemStandMapLocator>("Stand", stool.transform, new Vector3(0.5f, 0, -1.5f));
            Node<ItemDishLocator>("CounterDish", room.transform, new Vector3(0, 0.5f, -0.5f));
            var skins = Node<MapItemSkinController>("Skins", visual.transform);
            for (var i = 0; i < 2; i++)
            {
                var skin = Node<MapItemSkinComponent>("Skin" + i, skins.transform);
                Look(skin.transform);
                skin.gameObject.SetActive(false);
            }

            var table = Node<Table>("Table", room.transform, new Vector3(3, 0, 0));
            table.ChairGroup = Node<ChairGroup>("Chairs", table.transform);
            table.ChairGroup.Table = table;
            table.ChairGroup.LocatorGroups = new List<MapLocatorGroupComponent> { Seat(table, -0.5f), Seat(table, 0.5f) };
            Node<ItemDishLocator>("Dish", table.transform, new Vector3(3, 0.5f, -0.5f));

            var area = room.GetComponent<Area>();
            area.AreaId = 1;
            area.Tables = new List<Table> { table };
            foreach (var look in room.GetComponentsInChildren<ItemVisualBase>(true))
            {
                look.PreProcess();
            }

            plain.gameObject.SetActive(false);
            room.GetComponent<MapAreaComponent>().PreProcess();
            // What the room has none of: a repair look, locators on the counter's skins.
            EngineLoop.FillPlaceholders(room);
            foreach (var item in room.GetComponentsInChildren<MapItemVisualController>(true))
            {
                Project.None(item.RepairController, () => item.RepairController = null);
            }

            foreach (var look in room.GetComponentsInChildren<ItemVisualBase>(true).Where(l => l.LocatorGroup != stool))
            {
                Project.None(look.LocatorGroup, () => Project.Set(look, "_locatorGroup", null));
            }

            return room;
        }

        /// <summary>
        /// Area 3's room: its floor, a sprite the editor showed, which the game draws from the
        /// atlas of its path.
        /// </summary>
        private static GameObject LockedRoom()
        {
            var room = Project.Prefab("Area_3_processed", typeof(MapAreaComponent));
            var floor = Node<NonItemSpriteVisual>("Floor", room.transform);
            floor.gameObject.AddComponent<SpriteRenderer>().sprite = Scenes.Sprite("Floor");
            floor.spritePaths.Add("Area_3/Area_3_items/Floor");
            floor.PreProcess();
            room.GetComponent<MapAreaComponent>().PreProcess();
            return room;
        }

        /// <summary>
        /// An item look: its sprite with its collider, what a tap hits, on a child of the look,
        /// which the look's appear animation moves.
        /// </summary>
        private static void Look(Transform parent)
        {
            var sprite = Node<SpriteRenderer>("Sprite", Node<SpriteItemVisual>("Look", parent).transform);
            sprite.sprite = Scenes.Sprite(parent.name);
            sprite.gameObject.AddComponent<BoxCollider>();
        }

        /// <summary>
        /// A seat at the table: the spot a customer walks to, then the one it sits on.
        /// </summary>
        private static MapLocatorGroupComponent Seat(Table table, float x)
        {
            var seat = Node<MapLocatorGroupComponent>("Seat", table.transform, table.transform.position + new Vector3(x, 0, -1));
            Node<ItemPreSitMapLocator>("PreSit", seat.transform, seat.transform.position + new Vector3(0, 0, -0.5f));
            Node<ItemSitMapLocator>("Sit", seat.transform, seat.transform.position);
            return seat;
        }

        /// <summary>
        /// The named points the cutscenes set characters at and walk them to.
        /// </summary>
        private static readonly Dictionary<string, Vector3> CutscenePoints = new Dictionary<string, Vector3>
        {
            { "Door", new Vector3(-4f, 0f, 0f) }, { "Counter", new Vector3(2f, 0f, 1f) }, { "Window", new Vector3(0f, 0f, 4f) },
        };

        private static GameObject Locators()
        {
            var locators = EngineLoop.CreatePrefab("Area_1_processed_Locators", typeof(MapAreaLocatorController));
            var door = Node<MapLocatorGroupComponent>("Door", Node<Transform>("AISpawnLocators", locators.transform), new Vector3(-3, 0, -3));
            Node<Transform>("Point", door.transform, door.transform.position);
            var cutscene = Node<Transform>("CutsceneLocators", locators.transform);
            foreach (var point in CutscenePoints)
            {
                Node<MapLocator>(point.Key, cutscene, point.Value);
            }

            return locators;
        }

        /// <summary>
        /// The arrow over a held item: its parts, faded out until the hold fades them in in turn.
        /// </summary>
        private static GameObject HoldArrow()
        {
            var arrow = Project.Prefab("ItemHoldArrow", typeof(RectTransform), typeof(ItemHoldArrowController)).GetComponent<ItemHoldArrowController>();
            for (var i = 0; i < 3; i++)
            {
                var part = Content.Part<Image>("Part" + i, arrow);
                part.color = new Color(1, 1, 1, 0);
                arrow.partList.Add(part);
            }

            return arrow.gameObject;
        }

        /// <summary>
        /// The skin picker: its panel, cancel and confirm buttons and one row (a button) per skin.
        /// </summary>
        private static GameObject SkinSelection()
        {
            var picker = Project.Prefab("SkinSelectionUI", typeof(RectTransform), typeof(SkinSelectionUIController)).GetComponent<SkinSelectionUIController>();
            picker.selectionBase = Scenes.Child("SelectionBase", picker.transform).gameObject;
            picker.cancelButton = Content.Part<Button>("CancelButton", picker);
            picker.confirmButton = Content.Part<Button>("ConfirmButton", picker);
            for (var i = 0; i < 2; i++)
            {
                var row = Content.Part<SkinSelectionSkinItemUIController>("Skin" + i, picker);
                row.baseButton = row.gameObject.AddComponent<Button>();
                picker.skinItemControllerList.Add(row);
            }

            return picker.gameObject;
        }

        private static T Node<T>(string name, Transform parent, Vector3? position = null) where T : Component
        {
            var node = EngineLoop.CreatePrefab(name, typeof(T) == typeof(Transform) ? new System.Type[0] : new[] { typeof(T) }).transform;
            node.SetParent(parent, false);
            node.position = position ?? parent.position;
            return node.GetComponent<T>();
        }
    }
}
