using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// Lists the levels on the content server by level number, type, group and owner, opens one in
    /// the editor, and saves the board as a new level or over the level being edited.
    /// </summary>
    public class ServerLoadPanel : MonoBehaviour
    {
        [SerializeField] private EditorLevelManager EditorLevelManager;
        [SerializeField] private InputField LevelNoInput;
        [SerializeField] private InputField TypeInput;
        [SerializeField] private InputField GroupInput;
        [SerializeField] private InputField OwnerInput;
        [SerializeField] private InputField DifficultyInput;
        [SerializeField] private Button SearchButton;
        [SerializeField] private Button SaveButton;
        [SerializeField] private Button SaveAsNewButton;
        [SerializeField] private Button CloseButton;
        [SerializeField] private Text StatusText;
        /// <summary>
        /// One row per listed level, under ListContent; a click opens that level.
        /// </summary>
        [SerializeField] private Button LevelRowPrefab;
        [SerializeField] private Transform ListContent;

        private readonly LevelApiRequester _requester = new LevelApiRequester();
        private readonly List<Button> _rows = new List<Button>();

        private void Start()
        {
            SearchButton.onClick.AddListener(Search);
            SaveButton.onClick.AddListener(() => SaveOrUpdate(EditorLevelManager.GetLevel() ?? new Level()));
            SaveAsNewButton.onClick.AddListener(() => SaveOrUpdate(new Level()));
            CloseButton.onClick.AddListener(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// Shortcuts and drawing are off while the panel takes typing.
        /// </summary>
        private void OnEnable()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = false;
            ServiceLocator.Instance.ToolManager.TurnOff();
        }

        private void OnDisable()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = true;
            ServiceLocator.Instance.ToolManager.TurnOn();
        }

        /// <summary>
        /// A level that is on the server fills the fields, so the list shows its versions; then the
        /// list is fetched.
        /// </summary>
        public void Init(Level level = null)
        {
            if (level != null && level.id > 0)
            {
                LevelNoInput.text = string.Empty + level.levelNo;
                TypeInput.text = level.type;
                GroupInput.text = level.group;
                OwnerInput.text = level.owner;
                DifficultyInput.text = level.difficulty;
            }
            Search();
        }

        /// <summary>
        /// The board is saved into the level: over it when it is on the server, otherwise as a new
        /// level named by the fields. The saved level becomes the one being edited.
        /// </summary>
        public void SaveOrUpdate(Level level)
        {
            level.data = EditorLevelManager.GenerateLevel();
            StatusText.text = "Saving...";
            if (level.id > 0)
            {
                _requester.Update(level.id, level, Saved);
            }
            else
            {
                _requester.Create(LevelNoInput.text, TypeInput.text, GroupInput.text, OwnerInput.text, DifficultyInput.text, level.data, Saved);
            }
        }

        private void Saved(Level level)
        {
            EditorLevelManager.SetLevel(level);
            StatusText.text = $"Saved, panel id:{level.id}";
        }

        private void Search()
        {
            StatusText.text = "Loading...";
            _requester.Read(LevelNoInput.text, TypeInput.text, GroupInput.text, OwnerInput.text, DifficultyInput.text, ShowList);
        }

        private void ShowList(List<Level> levels)
        {
            foreach (var row in _rows)
            {
                Destroy(row.gameObject);
            }
            _rows.Clear();
            foreach (var level in levels)
            {
                var row = Instantiate(LevelRowPrefab, ListContent, false);
                row.GetComponentInChildren<Text>().text = $"id:{level.id} no:{level.levelNo} {level.type} {level.group} {level.owner} {level.difficulty}";
                var id = level.id;
                row.onClick.AddListener(() => Open(id));
                _rows.Add(row);
            }
            StatusText.text = levels.Count + " levels";
        }

        /// <summary>
        /// The level is read whole by its id and opened with the one-cell border the editor works
        /// with.
        /// </summary>
        private void Open(int id)
        {
            _requester.Read(id, level =>
            {
                gameObject.SetActive(false);
                EditorLevelManager.New(level, true);
            });
        }
    }
}
