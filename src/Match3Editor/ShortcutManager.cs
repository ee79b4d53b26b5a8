using UnityEngine;

namespace Match3Editor
{
    /// <summary>
    /// Keyboard shortcuts for the tool groups: a group's key picks its first tool, and pressing it
    /// again steps to the next tool of that group, wrapping round. Panels that take typing disable
    /// this component.
    /// </summary>
    public class ShortcutManager : MonoBehaviour
    {
        private ToolButtonGroup[] _groups;
        private ToolButtonGroup _group;
        private int _index;

        private void Start()
        {
            _groups = FindObjectsOfType<ToolButtonGroup>();
        }

        private void Update()
        {
            foreach (var group in _groups)
            {
                if (group.Count() > 0 && Input.GetKeyDown(group.Key))
                {
                    var index = group == _group ? (_index + 1) % group.Count() : 0;
                    // The click goes through the tool button, which reports back by
                    // SetGroupAndIndex.
                    group.GetButton(index).onClick.Invoke();
                    return;
                }
            }
        }

        /// <summary>
        /// Remembers the last chosen tool: its group and its place in the group.
        /// </summary>
        public void SetGroupAndIndex(ToolButtonGroup group, int index)
        {
            _group = group;
            _index = index;
        }
    }
}
