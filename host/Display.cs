using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the user sees: the active objects of the loaded scenes, by path
    /// ("MainCanvas/Hud/PlayButton"; "Name#2" is the second child of that name under its parent),
    /// with their texts.
    /// </summary>
    public static class Display
    {
        /// <summary>
        /// The shown objects under the scenes (or under the object named), one a line, indented by
        /// depth, and the open popups.
        /// </summary>
        public static string Print(string under = "")
        {
            var text = new StringBuilder();
            var root = string.IsNullOrEmpty(under) ? null : Find(under);
            if (root != null)
            {
                Write(text, root, PathOf(root), 0);
                return text.ToString();
            }

            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                text.AppendLine("== " + scene.name + (scene == SceneManager.GetActiveScene() ? " (active)" : ""));
                foreach (var go in scene.GetRootGameObjects().Where(g => g.activeSelf))
                {
                    Write(text, go, Label(go), 1);
                }
            }

            var popups = Object.FindObjectsOfType<BasePopup>().Select(p => p.name).ToList();
            text.AppendLine("Popups: " + (popups.Count == 0 ? "none" : string.Join(", ", popups)));
            return text.ToString();
        }

        /// <summary>
        /// The shown object the name or path end points to; one inside the newest popup first, else
        /// the last one.
        /// </summary>
        public static GameObject Find(string name)
        {
            var found = Shown().Where(p => p.Path == name || p.Path.EndsWith("/" + name)).Select(p => p.Object).ToList();
            return found.LastOrDefault(go => go.GetComponentsInParent<BasePopup>(true).Length > 0) ?? found.LastOrDefault();
        }

        /// <summary>
        /// What a dropdown's option shows: its text, else the name of its picture.
        /// </summary>
        public static string Option(Dropdown.OptionData option) => string.IsNullOrEmpty(option.text) && option.image != null ? option.image.name : option.text;

        public static string PathOf(GameObject go) =>
            go.transform.parent == null ? Label(go) : PathOf(go.transform.parent.gameObject) + "/" + Label(go);

        /// <summary>
        /// Where the object is on the screen: objects on a canvas sit in screen space, others are
        /// seen through the main camera.
        /// </summary>
        public static Vector3 PointOf(GameObject go) =>
            go.GetComponentsInParent<Canvas>(true).Length > 0 || Camera.main == null ? go.transform.position : Camera.main.WorldToScreenPoint(go.transform.position);

        private static IEnumerable<(GameObject Object, string Path)> Shown()
        {
            var stack = new Stack<(GameObject, string)>();
            for (var i = SceneManager.sceneCount - 1; i >= 0; i--)
            {
                foreach (var go in SceneManager.GetSceneAt(i).GetRootGameObjects().Where(g => g.activeSelf).Reverse())
                {
                    stack.Push((go, Label(go)));
                }
            }

            while (stack.Count > 0)
            {
                var (go, path) = stack.Pop();
                yield return (go, path);
                foreach (Transform child in go.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).Reverse())
                {
                    stack.Push((child.gameObject, path + "/" + Label(child.gameObject)));
                }
            }
        }

        /// <summary>
        /// The object's name, with #n when its parent holds more than one of that name.
        /// </summary>
        private static string Label(GameObject go)
        {
            var parent = go.transform.parent;
            var same = parent == null ? go.scene.GetRootGameObjects().Where(g => g.name == go.name).ToList()
                : parent.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == go.name).ToList();
            return same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
        }

        /// <summary>
        /// The component the object has (GetComponent would give a placeholder object a new one).
        /// </summary>
        private static T Get<T>(GameObject go) => go.GetComponents<T>().FirstOrDefault();

        private static void Write(StringBuilder text, GameObject go, string label, int depth)
        {
            text.Append(' ', depth * 2).Append(label);
            var shown = Get<Text>(go);
            if (shown != null && shown.enabled) text.Append(" \"").Append(shown.text).Append('"');
            var input = Get<InputField>(go);
            if (input != null) text.Append(" [").Append(input.text).Append(']');
            var list = Get<Dropdown>(go);
            if (list != null && list.options.Count > 0) text.Append(" [").Append(list.IsExpanded ? string.Join(" | ", list.options.Select(Option)) : Option(list.options[Mathf.Clamp(list.value, 0, list.options.Count - 1)])).Append(']');
            var slider = Get<Slider>(go);
            if (slider != null) text.Append(" [").Append(slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
            var button = Get<Button>(go);
            if (button != null) text.Append(button.interactable ? " (button)" : " (button, off)");
            var toggle = Get<Toggle>(go);
            if (toggle != null) text.Append(toggle.isOn ? " [on]" : " [off]");
            foreach (var mask in go.GetComponents<UnityEngine.EventSystems.UIBehaviour>().Where(m => (m is Mask || m is SoftMasking.SoftMask) && m.enabled))
            {
                text.Append(" (").Append(mask.GetType().Name).Append(')');
            }

            var camera = Get<Camera>(go);
            if (camera != null && !camera.orthographic) text.Append(" fov ").Append(camera.fieldOfView.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            var animator = Get<Animator>(go);
            var clip = animator?.runtimeAnimatorController?.animationClips.FirstOrDefault(c => animator.GetCurrentAnimatorStateInfo(0).IsName(c.name));
            if (clip != null) text.Append(" {").Append(clip.name).Append('}');
            var sprite = Get<SpriteRenderer>(go);
            var named = sprite != null && sprite.sprite != null && !string.IsNullOrEmpty(sprite.sprite.name);
            if (named) text.Append(" <").Append(sprite.sprite.name).Append('>');
            // Where world objects and the panels a drag moves are on the screen.
            if (named || Get<Collider>(go) != null || Get<SoftMasking.Samples.Draggable>(go) != null)
            {
                var point = PointOf(go);
                text.Append(" @").Append(Mathf.RoundToInt(point.x)).Append(',').Append(Mathf.RoundToInt(point.y));
            }

            text.AppendLine();
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Write(text, child.gameObject, Label(child.gameObject), depth + 1);
                }
            }
        }
    }
}
