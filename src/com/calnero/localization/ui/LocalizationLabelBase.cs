using UnityEngine;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// A label that shows the text of its localization key (with its replacement list) in the
    /// active language and shows it again when the language changes. Subclasses wrap the text
    /// component: Init finds it and sets isInitialized.
    /// </summary>
    public abstract class LocalizationLabelBase : MonoBehaviour, ILocalizationSubscriber
    {
        public string localizationKey;

        private string[] _replacements;
        private Font _defaultFont;
        private bool _subscribed;
        private bool _shown;

        public bool isInitialized { get; protected set; }

        public abstract string GetText();

        protected abstract void SetText(string text);

        protected abstract Font GetFont();

        protected abstract void SetFont(Font font);

        /// <summary>
        /// Subscribes to language changes; subclasses find their text component after calling it.
        /// </summary>
        protected virtual void Init()
        {
            if (!_subscribed)
            {
                LocalizationManager.Instance.AddDelegate(this);
                _subscribed = true;
            }
        }

        public void SetLocalizationTextKey(string key, string[] replacements = null)
        {
            EnsureInit();
            localizationKey = key;
            _replacements = replacements;
            Refresh();
        }

        /// <summary>
        /// Name and value pairs for the [[name]] marks of the text.
        /// </summary>
        public void SetReplacementList(params string[] replacements)
        {
            EnsureInit();
            _replacements = replacements;
            Refresh();
        }

        public void LanguageChanged(string languageCode)
        {
            Refresh();
        }

        /// <summary>
        /// Shows the key's text unless a setter did already: a writer that followed it on the same
        /// Text (the HUD's life countdown) keeps the Text.
        /// </summary>
        protected virtual void Start()
        {
            if (!_shown)
            {
                EnsureInit();
                Refresh();
            }
        }

        protected virtual void OnDestroy()
        {
            if (_subscribed && LocalizationManager.IsManagerActiveAndReady())
            {
                LocalizationManager.Instance.RemoveDelegate(this);
            }
        }

        private void EnsureInit()
        {
            if (!isInitialized)
            {
                Init();
                if (isInitialized)
                {
                    _defaultFont = GetFont();
                }
            }
        }

        /// <summary>
        /// Waits for the manager when it is not ready yet: its first language counts as a change.
        /// </summary>
        private void Refresh()
        {
            var manager = LocalizationManager.Instance;
            if (!isInitialized)
            {
                return;
            }

            if (!manager.IsReady())
            {
                if (isActiveAndEnabled)
                {
                    StartCoroutine(LocalizationManager.WaitForActivation(Refresh));
                }

                return;
            }

            var font = manager.GetActiveFont();
            SetFont(font != null ? font : _defaultFont);
            SetText(manager.GetLocalizedString(localizationKey, _replacements));
            _shown = true;
        }
    }
}
