/*
 * Adapts a Unity UI Text to the localization label base, which reads and writes the label's text
 * and font through these overrides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.localization.ui
{
    [RequireComponent(typeof(Text))]
    public class LocalizedLabelUI : LocalizationLabelBase
    {
        public bool clearBbcodes;
        private Text _targetLabel;


        public override string GetText()
        {
            return _targetLabel != null ? _targetLabel.text : string.Empty;
        }


        /// <summary>
        /// Unlike GetText, this and SetFont assume Init found a Text and throw if it did not.
        /// </summary>
        protected override UnityEngine.Font GetFont()
        {
            return _targetLabel.font;
        }


        /// <summary>
        /// Takes the Text from this object if none is set; without one it logs a critical error and
        /// returns with isInitialized still false. The label's current text becomes the
        /// localization key when no key was given.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (_targetLabel == null)
            {
                _targetLabel = gameObject.GetComponent<Text>();
            }

            if (_targetLabel == null)
            {
                global::LogManager.sendLogErrorEvent("TargetLabel is null", FluxCore.LogPriority.Critical);
                return;
            }

            if (string.IsNullOrEmpty(localizationKey))
            {
                localizationKey = _targetLabel.text;
            }

            isInitialized = true;
        }


        protected override void SetFont(UnityEngine.Font font)
        {
            _targetLabel.font = font;
        }


        protected override void SetText(string text)
        {
            _targetLabel.text = text;
        }
    }
}
